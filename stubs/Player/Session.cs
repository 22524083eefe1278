// The host's part: stands in for the Unity player running the built game, driven by typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
    public class Session
    {
        public const float FrameTime = 1f / 30;
        readonly bool m_realTime;
        public bool Quit => EngineHost.QuitRequested || m_quit;
        bool m_quit;

        // log receives what the game logs; realTime makes each frame last 1/30 s, else a frame pauses 2 ms.
        public Session(TextWriter log, bool realTime = false)
        {
            m_realTime = realTime;
            EngineHost.LogHandler = line => { lock (log) log.WriteLine(line); };
            var main = typeof(Singleton<>).Assembly.GetType("Main") ?? throw new InvalidOperationException("Game.dll holds no Main component");
            // Only one GameObject named Main is built here, holding the game's Main component,
            // whereas the Unity player starts by loading the build's first scene with all the
            // objects in it.
            new GameObject("Main").AddComponent(main);
            Step(1);
        }

        public void Step(int frames)
        {
            for (int i = 0; i < frames && !Quit; i++)
            {
                var start = DateTime.UtcNow;
                // Each frame moves the game on by exactly FrameTime, however long the step really
                // took, whereas in the Unity player a frame's delta time follows the real clock.
                // The sleep that follows only paces this loop.
                EngineHost.Step(FrameTime);
                var rest = (m_realTime ? TimeSpan.FromSeconds(FrameTime) : TimeSpan.FromMilliseconds(2)) - (DateTime.UtcNow - start);
                if (rest > TimeSpan.Zero) Thread.Sleep(rest);
            }
        }

        public void Wait(float seconds) => Step(Math.Max(1, (int)Math.Round(seconds / FrameTime)));

        // Runs one typed command; returns what it prints (empty when nothing).
        public string Run(string command)
        {
            var parts = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "click":
                        {
                            var go = EngineHost.Resolve(arg);
                            if (go == null) return "no such path: " + arg;
                            EngineHost.Click(go);
                            Step(1);
                            return "";
                        }
                    case "type":
                        {
                            var a = arg.Split(' ', 2);
                            var go = EngineHost.Resolve(a[0]);
                            if (go == null) return "no such path: " + a[0];
                            if (!EngineHost.Type(go, a.Length > 1 ? a[1] : "")) return "no InputField at " + a[0];
                            Step(1);
                            return "";
                        }
                    case "touch":
                        {
                            var n = Numbers(arg, 2);
                            EngineHost.SetPointer(new Vector2(n[0], n[1]));
                            Step(1);
                            EngineHost.SetPointer(null);
                            Step(1);
                            return "";
                        }
                    case "drag": return Drag(arg);
                    case "key":
                        EngineHost.TapKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                        Step(2);
                        return "";
                    case "wait":
                        Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                        return "";
                    case "show":
                        {
                            if (arg == "") return EngineHost.Show(null);
                            var go = EngineHost.Resolve(arg);
                            return go == null ? "no such path: " + arg : EngineHost.Show(go);
                        }
                    case "quit":
                        m_quit = true;
                        return "";
                    default:
                        return "unknown command: " + parts[0];
                }
            }
            catch (Exception e)
            {
                return "error: " + e.Message;
            }
        }

        // drag [path] x y x2 y2: the finger moves from (x,y) to (x2,y2) over a few frames; with a path, the object gets the pointer drag events.
        string Drag(string arg)
        {
            var a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            GameObject go = null;
            if (a.Length == 5)
            {
                go = EngineHost.Resolve(a[0]);
                if (go == null) return "no such path: " + a[0];
                arg = string.Join(' ', a, 1, 4);
            }
            var n = Numbers(arg, 4);
            Vector2 from = new Vector2(n[0], n[1]), to = new Vector2(n[2], n[3]);
            const int moves = 5;
            EngineHost.SetPointer(from);
            if (go == null)
            {
                Step(1);
                for (int i = 1; i <= moves; i++) { EngineHost.SetPointer(from + (to - from) * ((float)i / moves)); Step(1); }
            }
            else
                foreach (int i in EngineHost.Drag(go, from, to, moves))
                {
                    Step(1);
                    EngineHost.SetPointer(from + (to - from) * ((float)i / moves));
                }
            EngineHost.SetPointer(null);
            Step(1);
            return "";
        }

        static float[] Numbers(string arg, int count)
        {
            var a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length != count) throw new FormatException("expected " + count + " numbers");
            return Array.ConvertAll(a, s => float.Parse(s, CultureInfo.InvariantCulture));
        }
    }
}
