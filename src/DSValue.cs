/// <summary>
/// ConstConfig key of the effect played as a special skill wears off (0 plays none).
/// </summary>
public enum DSValue
{
    SkillEffectDis = 25
}
