// Currency of a purchase, sent as BuyRoleContract.Type.
public enum MoneyType
{
    Gold = 1,
    Diamond = 2,
}
