/// <summary>
/// How a window goes away: a normal window is destroyed by Close, a cached one is only hidden, so
/// its instance and its objects stay for the next Show.
/// </summary>
public enum winType
{
    TypeNormal,
    TypeCache,
}
