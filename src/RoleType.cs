// RoleBase.RoleType, as SceneManager.LoadRole reads them: 1 hero, 2 boss, 3 summon/twin,
// 4 transform skin, 5 cooperating monster.
public enum RoleType
{
    MAIN = 1,
    RoleType_MonsterDying = 2,
    RoleType_HealMonster = 3,
    TRANSFORM = 4,
    Cooperation = 5,
}
