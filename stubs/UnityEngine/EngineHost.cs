// Stands in for the Unity player's side of the engine: the host steps frames, feeds input, clicks and reads the screen.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Action<string> LogHandler = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }
        internal static void Log(string line) => LogHandler?.Invoke(line);

        public static void Step(float dt) => Engine.Step(dt);

        // The finger (and mouse button) for the next frames: a screen position while down, null when up.
        public static void SetPointer(Vector2? position) => Input.s_next = position;
        public static void TapKey(KeyCode key) => Input.s_tapped.Add(key);

        public static void Click(GameObject go) => Pointer.Click(go, go.transform.position);
        // Pointer down and begin drag now, one drag per item the caller takes (step a frame between), then up and end drag.
        public static IEnumerable<int> Drag(GameObject go, Vector2 from, Vector2 to, int moves) => Pointer.Drag(go, from, to, moves);

        // An active object by its path from the root ("/A/b") or by the end of its path ("b/c"), preferring the most recently shown.
        public static GameObject Resolve(string path)
        {
            string end = path.StartsWith("/") ? path : "/" + path;
            GameObject best = null;
            long bestScore = -1;
            foreach (var go in Engine.s_objects)
            {
                if (!go.activeInHierarchy) continue;
                string p = Engine.PathOf(go);
                if (!(path.StartsWith("/") ? p == end : p.EndsWith(end))) continue;
                long score = 0;
                for (var t = go.transform; t != null; t = t.m_parent) score = Math.Max(score, t.m_go.m_shown);
                if (score >= bestScore) { best = go; bestScore = score; }
            }
            return best;
        }

        // The active hierarchy under go (all roots when null), one object a line, with the values the player sees.
        public static string Show(GameObject go)
        {
            var sb = new StringBuilder();
            if (go != null) Show(go, 0, sb);
            else foreach (var root in Engine.s_objects.ToArray()) if (root.transform.m_parent == null && root.activeInHierarchy && (root.hideFlags & HideFlags.HideInHierarchy) == 0) Show(root, 0, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (var c in go.m_components)
                switch (c)
                {
                    case Text t: sb.Append(" [Text \"").Append(t.text.Replace("\n", "\\n")).Append("\"]"); break;
                    case InputField f: sb.Append(" [InputField \"").Append(f.text).Append("\"]"); break;
                    case Toggle t: sb.Append(t.isOn ? " [Toggle on]" : " [Toggle off]"); break;
                    case Slider s: sb.Append(" [Slider ").Append(s.value.ToString("0.###")).Append(']'); break;
                    case Dropdown d: sb.Append(" [Dropdown ").Append(d.value).Append(']'); break;
                    case Image i when i.overrideSprite != null: sb.Append(" [Image ").Append(i.overrideSprite.name).Append(']'); break;
                    case Button b: sb.Append(b.interactable ? " [Button]" : " [Button disabled]"); break;
                }
            sb.Append('\n');
            foreach (var ch in go.transform.m_children)
                if (ch.m_go.m_activeSelf) Show(ch.m_go, depth + 1, sb);
        }

        // What typing into an InputField and leaving it does: the new text, then the end of the edit.
        public static bool Type(GameObject go, string text)
        {
            if (!(go.Find(typeof(InputField)) is InputField f)) return false;
            f.text = text;
            f.onEndEdit.Invoke(f.text);
            return true;
        }
    }
}
