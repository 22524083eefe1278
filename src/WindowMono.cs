using UnityEngine;

/// <summary>
/// The component on a window's root: runs the window's coroutines and, while the window is shown,
/// its per-frame methods.
/// </summary>
public class WindowMono : MonoBehaviour
{
    public Window window;

    void Update()
    {
        if (window.IsShow)
        {
            window.OnUpdate();
        }
    }

    void LateUpdate()
    {
        if (window.IsShow)
        {
            window.OnLateUpdate();
        }
    }

    void FixedUpdate()
    {
        if (window.IsShow)
        {
            window.OnFixedUpdate();
        }
    }
}
