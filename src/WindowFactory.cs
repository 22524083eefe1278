using System;

/// <summary>
/// Creates windows: the window of a WindowType is the class of the same name. A window that is
/// already live is not built again. With isShow it is shown with args (which reach its OnShow),
/// otherwise it stays hidden until its own Show; callback then runs with the same args.
/// </summary>
public class WindowFactory : Singleton<WindowFactory>
{
    public void CreateWindow(WindowType type, Action<object[]> callback = null, bool isShow = true, params object[] args)
    {
        Create(typeof(WindowFactory).Assembly.GetType(type.ToString()), callback, isShow, args);
    }

    /// <summary>
    /// The same for the windows that have no WindowType (the confirm, tip and long-press windows).
    /// </summary>
    public T CreateWindow<T>(bool isShow, params object[] args) where T : Window
    {
        return (T)Create(typeof(T), null, isShow, args);
    }

    private Window Create(Type type, Action<object[]> callback, bool isShow, object[] args)
    {
        if (args == null)
        {
            args = new object[0];
        }
        Window window = Singleton<WindowManager>.instance.GetWindowTypeByName(type.Name);
        if (window == null)
        {
            window = (Window)Activator.CreateInstance(type);
            window.Create();
        }
        if (isShow)
        {
            window.Show(args);
        }
        if (callback != null)
        {
            callback(args);
        }
        return window;
    }
}
