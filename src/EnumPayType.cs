/// <summary>
/// How MarketMgr.ReqBuy pays: the first relive with gold, later ones with diamonds (MoneyType values).
/// </summary>
public enum EnumPayType
{
    Gold = 1,
    Money = 2
}
