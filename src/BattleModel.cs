/// <summary>
/// Kind of battle: a story stage, a guild boss or a guild fight.
/// </summary>
public enum BattleModel
{
    Dungeon,
    UnionBoss,
    UnionFight
}
