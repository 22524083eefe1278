using UnityEngine;

/// <summary>
/// Owns the UI root that every window is placed under, and the reference resolution the UI is laid
/// out for (1280 x 720: the scenes are 1280 wide and the panels place things within 360 of the
/// centre).
/// </summary>
public class PanelManager : Singleton<PanelManager>
{
    private Transform m_parent;

    public Transform Parent
    {
        get
        {
            if (m_parent == null)
            {
                var root = new GameObject("UIRoot");
                root.AddComponent<Canvas>();
                // The scene's UI camera (SceneManager.Camera finds it by name).
                new GameObject("GUICamera").AddComponent<Camera>().gameObject.hideFlags = HideFlags.HideInHierarchy;
                m_parent = root.transform;
            }
            return m_parent;
        }
    }

    public float RefWidth
    {
        get { return 1280f; }
    }

    public float RefHeight
    {
        get { return 720f; }
    }
}
