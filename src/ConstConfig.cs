/// <summary>
/// ConstConfig key of the boss whose guide battle hides the bomb and pause buttons.
/// </summary>
public enum ConstConfig
{
    FORBidHeroMoveBossid = 24
}
