/// <summary>
/// A window of which one exists at a time: instance is the live window, or null until
/// WindowFactory creates it and again after it is closed (a cached window keeps it).
/// </summary>
public class SingletonWindow<T> : Window where T : SingletonWindow<T>
{
    private static T ms_instance;

    public static T instance
    {
        get
        {
            return ms_instance;
        }
    }

    protected override void SetInstance(bool alive)
    {
        ms_instance = alive ? (T)this : null;
    }
}
