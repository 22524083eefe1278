// SwapBase.ConsumeType / ObtainType. As the shop uses them, COIN is the diamond currency and DIAMON
// is real money (a diamond top-up spends DIAMON and obtains COIN).
public enum PropType
{
    COIN = 1,
    GOLD = 2,
    STRENGTH = 3,
    DIAMON = 4,
}
