using System.Collections.Generic;

/// <summary>
/// Keeps the live windows by class name, in the order they were created, and closes them.
/// </summary>
public class WindowManager : Singleton<WindowManager>
{
    private List<Window> m_windows = new List<Window>();

    public void Add(Window window)
    {
        m_windows.Add(window);
    }

    public void Remove(Window window)
    {
        m_windows.Remove(window);
    }

    /// <summary>
    /// The live window whose class is named windowClassName, or null.
    /// </summary>
    public Window GetWindowTypeByName(string windowClassName)
    {
        return m_windows.Find(w => w.GetType().Name == windowClassName);
    }

    public void CloseWindow(WindowType type)
    {
        Window window = GetWindowTypeByName(type.ToString());
        if (window != null)
        {
            window.Close();
        }
    }

    /// <summary>
    /// Closes every live window (a cached window is hidden and stays).
    /// </summary>
    public void CloseAllWindows()
    {
        foreach (var window in m_windows.ToArray())
        {
            window.Close();
        }
    }
}
