using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands an object's pointer events to the handlers set on it: onClick for a click, OnDown and
/// OnUp for a press and its release. With playSound a click first plays ClickButtnSound. While
/// Util.DisActiveTouch is in force the player's own pointer events are ignored; a click raised
/// from code (OnPointerClick(null)) still goes through.
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public delegate void VoidHandle(GameObject go, PointerEventData data);

    public static bool touchActive = true;

    public VoidHandle onClick;
    public VoidHandle OnDown;
    public VoidHandle OnUp;
    public int ClickButtnSound = SoundID.Click;
    public bool playSound;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick == null || (eventData != null && !touchActive))
        {
            return;
        }
        if (playSound)
        {
            Main.AudioManager.Play(ClickButtnSound);
        }
        onClick(gameObject, eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnDown != null && (eventData == null || touchActive))
        {
            OnDown(gameObject, eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (OnUp != null && (eventData == null || touchActive))
        {
            OnUp(gameObject, eventData);
        }
    }
}
