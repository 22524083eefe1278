/// <summary>
/// Coin kinds; the values of BIG, MIDDLE and POIISON come from ConstConfig 15, 16 and 17.
/// </summary>
public enum GOLDTYPE
{
    SMALL,
    MIDDLE,
    BIG,
    POIISON
}
