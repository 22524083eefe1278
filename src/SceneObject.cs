using UnityEngine;

/// <summary>
/// Base of everything SceneManager, BulletManager, GoldManager and FloatItemManager drive in a
/// battle. OnLoad is the prefab-loaded callback: it clones the prefab under the battle parent, finds
/// or adds the Collider2DToSobj that relays its triggers, marks the object loaded and calls OnInit.
/// Close calls OnClose, which destroys the clone; m_gameObject is kept so callers can still read
/// its instance ID.
/// </summary>
public class SceneObject
{
    private int m_id;
    private bool m_isLoad;

    public string abName;
    public GameObject m_gameObject;
    public Transform m_trans;
    public Collider2DToSobj m_collider;

    public int ID
    {
        get { return m_id; }
        set { m_id = value; }
    }

    public bool IsLoad
    {
        get { return m_isLoad; }
    }

    /// <summary>
    /// True while the clone exists and is active.
    /// </summary>
    public bool IsShow
    {
        get { return m_gameObject != null && m_gameObject.activeSelf; }
    }

    public virtual void OnInit()
    {
    }

    public virtual void OnLoad(Object[] objs)
    {
        m_gameObject = Object.Instantiate(objs[0]) as GameObject;
        m_trans = m_gameObject.transform;
        m_trans.SetParent(Singleton<SceneManager>.instance.Parent);
        m_trans.localPosition = Vector3.zero;
        m_trans.localScale = Vector3.one;
        m_collider = m_gameObject.GetComponent<Collider2DToSobj>();
        if (m_collider == null)
        {
            m_collider = m_gameObject.AddComponent<Collider2DToSobj>();
        }
        m_isLoad = true;
        OnInit();
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnLateUpdate()
    {
    }

    public virtual void Close()
    {
        OnClose();
    }

    public virtual void OnClose()
    {
        if (m_gameObject != null)
        {
            Object.Destroy(m_gameObject);
        }
    }
}
