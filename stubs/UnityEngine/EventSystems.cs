// Stands in for UnityEngine.EventSystems: pointer event data, the handler interfaces and their delivery order.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position, delta, pressPosition;
        public GameObject pointerPress, pointerDrag;
        public int clickCount;
        internal PointerEventData() { }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    internal static class Pointer
    {
        static GameObject Handler<T>(GameObject go)
        {
            // Unity's handler lookup also accepts a matching component that is not a Behaviour;
            // here only active, enabled Behaviours count.
            for (var t = go.transform; t != null; t = t.m_parent)
                foreach (var c in t.m_go.m_components)
                    if (c is T && c is Behaviour b && b.isActiveAndEnabled) return t.m_go;
            return null;
        }

        static bool Execute<T>(GameObject go, Action<T> call)
        {
            if (go == null) return false;
            foreach (var c in go.m_components.ToArray())
                if (c is T h && c is Behaviour b && b.isActiveAndEnabled)
                    try { call(h); } catch (Exception e) { Debug.LogException(e); }
            // Returns true for any non-null object, even with no handler; Unity's Execute reports
            // whether a handler ran.
            return true;
        }

        // What the EventSystem does for a press and release over go without moving: down, up, click.
        internal static void Click(GameObject go, Vector2 pos)
        {
            var data = new PointerEventData { position = pos, pressPosition = pos, clickCount = 1 };
            var press = Handler<IPointerDownHandler>(go);
            Execute<IPointerDownHandler>(press, h => h.OnPointerDown(data));
            var click = Handler<IPointerClickHandler>(go);
            data.pointerPress = press ?? click;
            Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            if (click != null && data.pointerPress == click) Execute<IPointerClickHandler>(click, h => h.OnPointerClick(data));
        }

        // A drag from a to b over the given number of moves: down, begin drag, drags, up, end drag.
        internal static IEnumerable<int> Drag(GameObject go, Vector2 a, Vector2 b, int moves)
        {
            var data = new PointerEventData { position = a, pressPosition = a };
            data.pointerPress = Handler<IPointerDownHandler>(go);
            Execute<IPointerDownHandler>(data.pointerPress, h => h.OnPointerDown(data));
            data.pointerDrag = Handler<IDragHandler>(go);
            // Begin drag fires with the press, before any move; Unity waits for the pointer to
            // pass its drag threshold.
            Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
            for (int i = 1; i <= moves; i++)
            {
                yield return i;
                var p = a + (b - a) * ((float)i / moves);
                data.delta = p - data.position;
                data.position = p;
                Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            }
            Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
        }
    }
}
