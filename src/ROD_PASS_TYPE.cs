/// <summary>
/// HurdleLevelBase.Type: 1 normal stage, 2 elite stage (as the table says), 3 challenge.
/// </summary>
public enum ROD_PASS_TYPE
{
    ROD_PASS_TYPE_ORDINARY = 1,
    ROD_PASS_TYPE_ELITE = 2,
    ROD_PASS_TYPE_CHALLENGE = 3
}
