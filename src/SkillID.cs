// Special skill ids, as RoleBase.SpecialSkill lists them ("a|b", two per main role). Bomb.cs treats 50002
// as the damage circle, which is WUKONG1's branch.
public enum SkillID
{
    WUKONG1 = 50002,
    WUKONG2 = 50001,
    BAJIE1 = 50003,
    BAJIE2 = 50004,
    SHASENG1 = 50005,
    SHASENG2 = 50006,
}
