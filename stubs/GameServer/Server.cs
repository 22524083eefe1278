// Stands in for the game server: a TCP listener on 127.0.0.1 that answers the client's messages from state kept in memory and saved to a JSON file.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using Contract;
using Contract.Hall;
using ProtoBuf;

/// <summary>
/// Everything the server keeps between runs (the data file). Areas add their own collections here.
/// </summary>
public class Store
{
    public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
    public List<Guild> Guilds = new List<Guild>();
}

/// <summary>
/// One client connection; Account is set by a successful login and cleared by logout.
/// </summary>
public class Session
{
    public Account Account;
    internal TcpClient Client;
}

public partial class Server
{
    static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    readonly TcpListener m_listener;
    readonly string m_dataFile;
    readonly Dictionary<int, Action<Session, byte[]>> m_handlers = new Dictionary<int, Action<Session, byte[]>>();

    /// <summary>Handlers run one at a time under this lock, so they need no locking of their own.</summary>
    public readonly object Lock = new object();
    /// <summary>The connected sessions, for broadcasts.</summary>
    public readonly List<Session> Sessions = new List<Session>();
    public Store Data;
    /// <summary>Called (under Lock) when a logged-in session ends without logging out.</summary>
    public Action<Session> Left;

    public Server(int port, string dataFile)
    {
        m_listener = new TcpListener(IPAddress.Loopback, port);
        m_dataFile = dataFile;
        Data = File.Exists(dataFile) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(dataFile), JsonOptions) : new Store();
        Main.LoadTables(Path.Combine(UnityEngine.Application.streamingAssetsPath, "Tables"));
        RegisterLogin();
        RegisterActivity();
        RegisterHall();
        RegisterStory();
        RegisterSkillTaskRank();
        RegisterUnion(); // wraps RegisterLogin's handlers: keep it after RegisterLogin()
    }

    /// <summary>The port it listens on (useful when constructed with port 0).</summary>
    public int Port
    {
        get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
    }

    public void Start()
    {
        m_listener.Start();
        new Thread(Accept) { IsBackground = true, Name = "GameServer.Accept" }.Start();
    }

    public void Stop()
    {
        m_listener.Stop();
        lock (Lock)
        {
            foreach (var s in Sessions) s.Client.Close();
            Sessions.Clear();
            Save();
        }
    }

    public void On<TReq>(int key, Action<Session, TReq> handler)
    {
        m_handlers[key] = (s, body) => handler(s, Serializer.Deserialize<TReq>(new MemoryStream(body)));
    }

    public void On(int key, Action<Session> handler)
    {
        m_handlers[key] = (s, body) => handler(s);
    }

    public void Send<T>(Session s, int key, T message)
    {
        var ms = new MemoryStream();
        ms.Write(new byte[8], 0, 8);
        Serializer.Serialize(ms, message);
        var frame = ms.ToArray();
        BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length - 4);
        BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(4), key);
        try
        {
            s.Client.GetStream().Write(frame, 0, frame.Length);
        }
        catch (Exception)
        {
            s.Client.Close(); // its reader ends the session
        }
    }

    /// <summary>Tells the client its account's new state (the reply UserMgr takes whenever it comes).</summary>
    public void SendUserInfo(Session s)
    {
        Send(s, (int)ToClientMsg.ResultUserInfo, new ResultRequestUserInfoContract { UserInfo = s.Account.ToUserEntity() });
    }

    /// <summary>Sends to every online session whose account matches.</summary>
    public void Broadcast<T>(Func<Account, bool> to, int key, T message)
    {
        foreach (var s in Sessions.ToArray())
        {
            if (s.Account != null && to(s.Account)) Send(s, key, message);
        }
    }

    public void Save()
    {
        File.WriteAllText(m_dataFile, JsonSerializer.Serialize(Data, JsonOptions));
    }

    void Accept()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = m_listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return; // stopped
            }
            client.NoDelay = true;
            var session = new Session { Client = client };
            lock (Lock) Sessions.Add(session);
            new Thread(() => Serve(session)) { IsBackground = true, Name = "GameServer.Session" }.Start();
        }
    }

    void Serve(Session s)
    {
        try
        {
            var stream = s.Client.GetStream();
            var head = new byte[8];
            while (true)
            {
                stream.ReadExactly(head, 0, 8);
                var body = new byte[BinaryPrimitives.ReadInt32LittleEndian(head) - 4];
                stream.ReadExactly(body, 0, body.Length);
                int key = BinaryPrimitives.ReadInt32LittleEndian(head.AsSpan(4));
                lock (Lock)
                {
                    Action<Session, byte[]> handler;
                    if (!m_handlers.TryGetValue(key, out handler))
                    {
                        Console.Error.WriteLine("[GameServer] no handler for message " + key);
                        continue;
                    }
                    try
                    {
                        handler(s, body);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("[GameServer] message " + key + ": " + e);
                    }
                    Save();
                }
            }
        }
        catch (Exception)
        {
            // the client left or the server stopped
        }
        lock (Lock)
        {
            if (s.Account != null && Left != null) Left(s);
            Sessions.Remove(s);
        }
        s.Client.Close();
    }
}
