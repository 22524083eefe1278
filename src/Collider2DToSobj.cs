using System;
using UnityEngine;

/// <summary>
/// Hands the trigger messages of its GameObject to a plain scene object. Each Register replaces the
/// earlier handler, so pooled objects can register again; Close drops all of them. The other
/// party is passed as its GameObject. While the component is disabled nothing is handed on.
/// </summary>
public class Collider2DToSobj : MonoBehaviour
{
    private Action<UnityEngine.Object, UnityEngine.Object> m_enter;
    private Action<UnityEngine.Object> m_stay;
    private Action<UnityEngine.Object> m_exit;
    private Action<UnityEngine.Object> m_collEnter;

    public void RegisterTriggerEnterFunc(Action<UnityEngine.Object, UnityEngine.Object> func)
    {
        m_enter = func;
    }

    public void RegisterTriggerStayFunc(Action<UnityEngine.Object> func)
    {
        m_stay = func;
    }

    public void RegisterTriggerExitFunc(Action<UnityEngine.Object> func)
    {
        m_exit = func;
    }

    public void RegisterColliderEnterFunc(Action<UnityEngine.Object> func)
    {
        m_collEnter = func;
    }

    public void Close()
    {
        m_enter = null;
        m_stay = null;
        m_exit = null;
        m_collEnter = null;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (enabled && m_enter != null)
        {
            m_enter(gameObject, coll.gameObject);
        }
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (enabled && m_stay != null)
        {
            m_stay(coll.gameObject);
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (enabled && m_exit != null)
        {
            m_exit(coll.gameObject);
        }
    }
}
