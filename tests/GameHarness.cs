// The test harness: a game server stand-in in-process and the game run through the Player host, fresh for each test.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

// The settings are environment variables and each test has its own server, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameHarness : IDisposable
{
    // The game's assemblies: every test loads its own copies, so the engine's and the game's statics start fresh.
    static readonly string[] GameAssemblies = { "Game", "Player", "UnityEngine", "DOTween", "Spine", "PDollar", "TalkingData", "protobuf-net", "protobuf-net.Core" };

    public static readonly string Root = RootOf();
    public readonly Server Server;
    public readonly string DataFile, PrefsFile;
    readonly StringWriter m_log = new StringWriter();
    readonly Assembly m_game, m_engine;
    readonly object m_session;
    readonly MethodInfo m_run, m_step;
    readonly bool m_ownData, m_ownServer;

    /// <summary>
    /// Starts the server and the game; prefs are PlayerPrefs the game finds at start (string or int values); dataFile
    /// (kept afterwards) lets a second game find the accounts of the first; server (left running) lets two games play at once.
    /// </summary>
    public GameHarness(IDictionary<string, object> prefs = null, string dataFile = null, Server server = null)
    {
        m_ownData = dataFile == null;
        m_ownServer = server == null;
        DataFile = dataFile ?? Path.GetTempFileName();
        if (m_ownData) File.Delete(DataFile);
        PrefsFile = Path.GetTempFileName();
        File.WriteAllText(PrefsFile, JsonSerializer.Serialize(prefs ?? new Dictionary<string, object>()));
        Environment.SetEnvironmentVariable("STREAMING_ASSETS", Path.Combine(Root, "StreamingAssets"));
        Environment.SetEnvironmentVariable("PLAYER_PREFS", PrefsFile);
        Server = server ?? new Server(0, DataFile);
        if (m_ownServer) Server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
        Environment.SetEnvironmentVariable("GAME_SERVER_PORT", Server.Port.ToString());

        var context = new GameContext(AppContext.BaseDirectory);
        using (context.EnterContextualReflection())
        {
            var player = context.LoadFromAssemblyName(new AssemblyName("Player"));
            m_game = context.LoadFromAssemblyName(new AssemblyName("Game"));
            m_engine = context.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
            var session = player.GetType("Player.Session");
            m_run = session.GetMethod("Run");
            m_step = session.GetMethod("Step");
            m_session = Activator.CreateInstance(session, m_log, false);
        }
    }

    /// <summary>Everything the game logged so far.</summary>
    public string Log
    {
        get { lock (m_log) return m_log.ToString(); }
    }

    /// <summary>Runs a Player command (click, type, touch, drag, key, wait, show, quit); returns what it prints.</summary>
    public string Do(string command)
    {
        return (string)m_run.Invoke(m_session, new object[] { command });
    }

    /// <summary>The active hierarchy under path (everything when empty), with the values shown.</summary>
    public string Show(string path = "")
    {
        return Do("show " + path);
    }

    public void Step(int frames = 1)
    {
        m_step.Invoke(m_session, new object[] { frames });
    }

    /// <summary>Steps frames until the condition holds or the seconds (real time) run out.</summary>
    public bool WaitFor(Func<bool> condition, float seconds = 5)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Step();
        }
        return true;
    }

    /// <summary>Steps frames until the screen (show) contains text.</summary>
    public bool WaitFor(string text, float seconds = 5)
    {
        return WaitFor(() => Show().Contains(text), seconds);
    }

    /// <summary>A type of the game's Game.dll (the one this test runs).</summary>
    public Type GameType(string name)
    {
        return m_game.GetType(name, true);
    }

    /// <summary>The `instance` of a game singleton, manager or window by class name (null for a window not created).</summary>
    public dynamic Instance(string typeName)
    {
        return GameType(typeName).GetProperty("instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
    }

    /// <summary>Registers an account through the login screen's register panel; the game then logs in with it.</summary>
    public void Register(string account, string password)
    {
        Assert.True(WaitFor("logPanel"), "the login screen is not shown:\n" + Show() + Log);
        Do("click logPanel/Register");
        Do("type regPanel/AccountInput " + account);
        Do("type regPanel/PwdInput " + password);
        Do("type regPanel/ConfirmPwdInput " + password);
        Do("click regPanel/Sure");
        Assert.True(WaitFor(() => !Show().Contains("LoginPanel")), "the login screen is still shown:\n" + Show() + Log);
    }

    /// <summary>Logs in through the login screen and waits until it has closed.</summary>
    public void Login(string account, string password)
    {
        Assert.True(WaitFor("logPanel"), "the login screen is not shown:\n" + Show() + Log);
        Do("type logPanel/AccountInput " + account);
        Do("type logPanel/PwdInput " + password);
        Do("click logPanel/loginBt");
        Assert.True(WaitFor(() => !Show().Contains("LoginPanel")), "the login screen is still shown:\n" + Show() + Log);
    }

    public void Dispose()
    {
        m_engine.GetType("UnityEngine.Application").GetMethod("Quit").Invoke(null, null);
        if (m_ownServer) Server.Stop();
        File.Delete(PrefsFile);
        if (m_ownData) File.Delete(DataFile);
        // An exception that the engine caught and logged (Debug.LogException: its type, message and stack) fails the test.
        var thrown = Regex.Match(Log, @"\w+Exception: .*\n\s+at .*");
        Assert.False(thrown.Success, "the game logged an exception:\n" + thrown.Value);
    }

    static string RootOf([CallerFilePath] string path = "")
    {
        return Path.GetDirectoryName(Path.GetDirectoryName(path));
    }

    sealed class GameContext : AssemblyLoadContext
    {
        readonly string m_dir;

        public GameContext(string dir) : base("game") { m_dir = dir; }

        protected override Assembly Load(AssemblyName name)
        {
            return Array.IndexOf(GameAssemblies, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(m_dir, name.Name + ".dll")) : null;
        }
    }
}
