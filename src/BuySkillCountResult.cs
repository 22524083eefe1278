// Result of ResultBuySkillCountContract.
public enum BuySkillCountResult
{
    /// <summary>
    /// Numbers are explicit, so NOT_ENOUGH_GOLD is 4 though listed last.
    /// </summary>
    SUCCESS = 0,
    NOT_HAS_ROLE = 1,
    NOT_ENOUGH_DIAMOND = 2,
    LIMITED = 3,
    NOT_ENOUGH_GOLD = 4,
}
