/*
 * Base of every window. WindowFactory builds a window from the prefab named by its bundle, places
 * it under the UI root (its root object is named bundle + "Panel", the form of the paths that
 * mission guidance clicks through), gives it the sorting order of the SortingOrder table (OnInit
 * may set another), runs OnInit and RegistEvents once, and Show opens it. Close destroys the
 * window and drops its event handlers; a window whose m_wndType is TypeCache is only hidden
 * instead. While a window is shown its OnUpdate, OnLateUpdate and OnFixedUpdate run every frame
 * through the WindowMono component on its root, which also runs its coroutines (m_mono).
 */
using UnityEngine;

public class Window
{
    public GameObject m_gameObject;
    public MonoBehaviour m_mono;
    public winType m_wndType = winType.TypeNormal;

    private int m_sortingOrder;
    private bool m_isShow;
    private bool m_created;

    public virtual string bundle
    {
        get
        {
            return GetType().Name;
        }
    }

    public bool IsShow
    {
        get { return m_isShow; }
    }

    public int SortingOrder
    {
        get
        {
            return m_sortingOrder;
        }
        set
        {
            m_sortingOrder = value;
            var canvas = m_gameObject.GetComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = value;
        }
    }

    public virtual void OnInit()
    {
    }

    public virtual void RegistEvents()
    {
    }

    public virtual void OnShow(params object[] param)
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnLateUpdate()
    {
    }

    public virtual void OnFixedUpdate()
    {
    }

    public virtual void OnHide()
    {
    }

    public virtual void OnClose()
    {
    }

    /// <summary>
    /// Builds the window's objects and runs OnInit and RegistEvents; it is left hidden.
    /// </summary>
    public void Create()
    {
        GameObject prefab = null;
        Main.ResManager.LoadPrefab(bundle, bundle, objs => prefab = objs[0] as GameObject);
        m_gameObject = Object.Instantiate(prefab, Singleton<PanelManager>.instance.Parent, false);
        m_gameObject.name = bundle + "Panel";
        var mono = m_gameObject.AddComponent<WindowMono>();
        mono.window = this;
        m_mono = mono;

        SortingOrderBase row = Singleton<SortingOrderBaseManager>.instance.Find(GetType().Name);
        SortingOrder = row != null ? row.SortingOrder : 0;

        m_created = true;
        SetInstance(true);
        Singleton<WindowManager>.instance.Add(this);
        OnInit();
        RegistEvents();
        m_gameObject.SetActive(false);
    }

    public void Show(params object[] args)
    {
        m_gameObject.SetActive(true);
        m_gameObject.transform.SetAsLastSibling();
        m_isShow = true;
        OnShow(args);
        // Mission guidance goes on with the Forward paths under the window that just opened.
        if (SingletonManager<MissionMgr>.instance.IsGuiding) SingletonManager<MissionMgr>.instance.Guide(m_gameObject.name);
    }

    public void Hide()
    {
        m_isShow = false;
        m_gameObject.SetActive(false);
        OnHide();
    }

    public void Close()
    {
        if (m_wndType == winType.TypeCache)
        {
            Hide();
            return;
        }
        if (!m_created)
        {
            return;
        }
        m_created = false;
        m_isShow = false;
        OnClose();
        Singleton<EventManager>.instance.UnRegistEvent(this);
        Singleton<WindowManager>.instance.Remove(this);
        SetInstance(false);
        m_gameObject.SetActive(false);
        Object.Destroy(m_gameObject);
    }

    /// <summary>
    /// The object at path under the window's root (looked up as Transform.Find does); null once the window is destroyed.
    /// </summary>
    public GameObject Find(string path)
    {
        Transform t = m_gameObject == null ? null : m_gameObject.transform.Find(path);
        return t == null ? null : t.gameObject;
    }

    public T Find<T>(string path) where T : Component
    {
        Transform t = m_gameObject == null ? null : m_gameObject.transform.Find(path);
        return t == null ? null : t.GetComponent<T>();
    }

    /// <summary>
    /// The click listener of go (added on first use); with playSound its clicks play the
    /// listener's ClickButtnSound.
    /// </summary>
    public UIEventListener Register(GameObject go, bool playSound = false)
    {
        UIEventListener listener = UIEventListener.Get(go);
        listener.playSound = playSound;
        return listener;
    }

    /// <summary>
    /// Listens for a UI event until the window closes.
    /// </summary>
    public void RegistEvent(UIEventType type, EventManager.VoidHandle handler)
    {
        Singleton<EventManager>.instance.RegistEvent(type, this, handler);
    }

    protected virtual void SetInstance(bool alive)
    {
    }
}
