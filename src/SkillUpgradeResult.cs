// Result of ResultSkillUpgradeContract; Type 1 pays gold, 2 diamonds.
public enum SkillUpgradeResult
{
    SUCCESS = 0,
    GOLD_ERR = 1,
    DIAMOND_ERR = 2,
    LIMITED = 3,
}
