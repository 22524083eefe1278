/// <summary>
/// ConstConfig key of the guide boss whose skills raise OnBossSkillGuide (the same key DyingControl reads).
/// </summary>
public enum ConstConfigType
{
    BossID = 20
}
