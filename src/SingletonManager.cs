using System;

/// <summary>
/// Base of the game's managers: one instance per type, built when the type is first used. Main
/// finds every manager at start and calls its OnInit once; the manager registers its network
/// listeners and events there.
/// </summary>
public class SingletonManager<T> where T : SingletonManager<T>
{
    protected static readonly T ms_instance = Activator.CreateInstance<T>();

    public static T instance
    {
        get
        {
            return ms_instance;
        }
    }

    public virtual void OnInit()
    {
    }

    public virtual void OnDestory()
    {
    }

    /// <summary>
    /// Listens for a network event on behalf of this manager.
    /// </summary>
    public void Register(NetEventType type, EventManager.VoidHandle handler)
    {
        Singleton<EventManager>.instance.RegistEvent(type, this, handler);
    }
}
