/// <summary>
/// How a bullet deals damage: gone on hit, lasting through hits, or a laser that ticks.
/// </summary>
public enum BulletType
{
    NORMAL,
    LASTDAMAGE,
    LASER
}
