/// <summary>
/// How a bullet is drawn: a Spine skeleton child or an Image on its root.
/// </summary>
public enum BulletWorkType
{
    Skeleton,
    Image
}
