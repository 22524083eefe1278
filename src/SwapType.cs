// Kinds of swap; the value is the ObtainType of a diamonds-for-strength row.
public enum SwapType
{
    SwapType_Diamond2Strength = 3,
}
