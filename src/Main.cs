/*
 * The game's entry: the component on the GameObject "Main". On start it loads every table from
 * StreamingAssets/Tables, adds the TimerManager, sets up every SingletonManager (OnInit), creates
 * the tip window that Util and the windows reach through its instance, and opens the login window.
 * Each frame it lets the network layer hand the messages it received to their listeners.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public class Main : MonoBehaviour
{
    public static NetworkManager NetworkManager;
    public static AudioManager AudioManager;
    public static ResManager ResManager;
    public static MonoBehaviour Mono;
    public static bool isAppOutdate;

    void Start()
    {
        Mono = this;
        ResManager = new ResManager();
        AudioManager = gameObject.AddComponent<AudioManager>();
        NetworkManager = new NetworkManager();

        LoadTables(Path.Combine(Application.streamingAssetsPath, "Tables"));
        gameObject.AddComponent<TimerManager>();
        InitManagers();
        Singleton<SkillManager>.instance.Init();

        Singleton<WindowFactory>.instance.CreateWindow<FloatTipWindow>(false);
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.LoginWindow);
    }

    void Update()
    {
        NetworkManager.Update();
    }

    void OnApplicationQuit()
    {
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnApplicationQuit);
        NetworkManager.Close();
    }

    /// <summary>
    /// Loads each table (an XBaseManager of this assembly) from the file X.bytes in folder; a table
    /// with no file there stays empty.
    /// </summary>
    public static void LoadTables(string folder)
    {
        foreach (Type type in typeof(Main).Assembly.GetTypes())
        {
            MethodInfo load = type.GetMethod("Load", new Type[] { typeof(string) });
            if (!type.Name.EndsWith("BaseManager") || load == null || load.ReturnType != typeof(bool))
            {
                continue;
            }
            string path = Path.Combine(folder, type.Name.Substring(0, type.Name.Length - "BaseManager".Length) + ".bytes");
            if (!File.Exists(path))
            {
                continue;
            }
            object table = type.GetProperty("instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
            load.Invoke(table, new object[] { path });
        }
    }

    /// <summary>
    /// Calls OnInit on every SingletonManager of this assembly, in the order of their names.
    /// </summary>
    private static void InitManagers()
    {
        Type[] types = typeof(Main).Assembly.GetTypes();
        Array.Sort(types, (a, b) => string.CompareOrdinal(a.Name, b.Name));
        foreach (Type type in types)
        {
            Type baseType = type.BaseType;
            if (baseType == null || !baseType.IsGenericType || baseType.GetGenericTypeDefinition() != typeof(SingletonManager<>))
            {
                continue;
            }
            object manager = type.GetProperty("instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
            type.GetMethod("OnInit").Invoke(manager, null);
        }
    }
}
