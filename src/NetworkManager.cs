/*
 * The client's one TCP link to the logic server. On the wire a message is an int32 length (of the
 * bytes that follow it), an int32 key and the protobuf-net body, both ints little-endian. A
 * background thread reads whole messages into a queue; Update, run once a frame by Main, hands them
 * to the listeners of their key on the main thread. The layer raises three pseudo keys itself:
 * 10002 connected, 1003 connection failed or lost, 10001 a request left unanswered (its key is
 * passed along). A request counts as answered by the message whose key is one more than its own,
 * and it is watched only while something listens for that reply.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;

public class NetworkManager
{
    public delegate void MsgHandle(ServerType type, int key, ByteBuffer buffer);

    public const int TimeOutKey = 10001;
    public const int ConnectedKey = 10002;
    public const int ConnectFailKey = 1003;
    private const int ConnectTimeoutMs = 3000;
    private const long ReplyTimeoutMs = 10000;

    private struct Received
    {
        public TcpClient From;  // null for the pseudo keys
        public int Key;
        public byte[] Body;     // null when the link From was lost
    }

    private TcpClient m_client;
    private NetworkStream m_stream;
    private readonly ConcurrentQueue<Received> m_received = new ConcurrentQueue<Received>();
    private readonly Dictionary<int, MsgHandle> m_listeners = new Dictionary<int, MsgHandle>();
    private readonly Dictionary<int, long> m_waiting = new Dictionary<int, long>();
    private readonly Stopwatch m_clock = Stopwatch.StartNew();

    public bool LogicConnected
    {
        get { return m_client != null; }
    }

    /// <summary>
    /// Connects unless already connected. GAME_SERVER_HOST and GAME_SERVER_PORT, when set, replace
    /// the address the caller names. Success queues 10002, failure 1003.
    /// </summary>
    public void SendConnectLogic(string ip, int port)
    {
        if (m_client != null) return;
        string host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
        string portText = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (!string.IsNullOrEmpty(host)) ip = host;
        if (!string.IsNullOrEmpty(portText)) port = int.Parse(portText);

        var client = new TcpClient();
        try
        {
            if (!client.ConnectAsync(ip, port).Wait(ConnectTimeoutMs)) throw new TimeoutException();
        }
        catch (Exception)
        {
            client.Close();
            Raise(ConnectFailKey);
            return;
        }
        client.NoDelay = true;
        m_client = client;
        m_stream = client.GetStream();
        new Thread(() => Read(client)) { IsBackground = true, Name = "NetworkManager.Read" }.Start();
        Raise(ConnectedKey);
    }

    public void Close()
    {
        if (m_client == null) return;
        m_client.Close();
        m_client = null;
        m_stream = null;
        m_waiting.Clear();
    }

    public void AddListener(int key, MsgHandle handler)
    {
        MsgHandle handlers;
        m_listeners.TryGetValue(key, out handlers);
        // A handler added twice for one key (a manager set up again) is still called once.
        m_listeners[key] = (handlers - handler) + handler;
    }

    public void SendMsg(int key)
    {
        Send(key, new byte[0]);
    }

    public void SendMsg(int key, object contract)
    {
        var ms = new MemoryStream();
        Serializer.NonGeneric.Serialize(ms, contract);
        Send(key, ms.ToArray());
    }

    public void SendMsg<T>(int key, T contract)
    {
        SendMsg(key, (object)contract);
    }

    public T Deserialize<T>(ByteBuffer buffer)
    {
        return Serializer.Deserialize<T>(new MemoryStream(buffer.Bytes));
    }

    public void Update()
    {
        Received msg;
        while (m_received.TryDequeue(out msg))
        {
            if (msg.From != null && msg.From != m_client) continue; // left over from a closed link
            if (msg.Body == null)
            {
                OnLost();
                continue;
            }
            m_waiting.Remove(msg.Key - 1);
            Dispatch(msg.Key, msg.Key, msg.Body);
        }
        if (m_waiting.Count == 0) return;
        foreach (var pair in new List<KeyValuePair<int, long>>(m_waiting))
        {
            if (m_clock.ElapsedMilliseconds - pair.Value < ReplyTimeoutMs) continue;
            m_waiting.Remove(pair.Key);
            Dispatch(TimeOutKey, pair.Key, new byte[0]);
        }
    }

    private void Send(int key, byte[] body)
    {
        if (m_client == null) return;
        var frame = new byte[8 + body.Length];
        BinaryPrimitives.WriteInt32LittleEndian(frame, 4 + body.Length);
        BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(4), key);
        body.CopyTo(frame, 8);
        try
        {
            m_stream.Write(frame, 0, frame.Length);
        }
        catch (Exception)
        {
            m_received.Enqueue(new Received { From = m_client, Key = key });
            return;
        }
        if (m_listeners.ContainsKey(key + 1) && !m_waiting.ContainsKey(key))
        {
            m_waiting[key] = m_clock.ElapsedMilliseconds;
        }
    }

    private void Read(TcpClient client)
    {
        try
        {
            var stream = client.GetStream();
            var head = new byte[8];
            while (true)
            {
                stream.ReadExactly(head, 0, 8);
                var body = new byte[BinaryPrimitives.ReadInt32LittleEndian(head) - 4];
                stream.ReadExactly(body, 0, body.Length);
                m_received.Enqueue(new Received { From = client, Key = BinaryPrimitives.ReadInt32LittleEndian(head.AsSpan(4)), Body = body });
            }
        }
        catch (Exception)
        {
            m_received.Enqueue(new Received { From = client });
        }
    }

    /// <summary>
    /// The server dropped the link: 1003 goes to the listeners, and after a login the reconnect
    /// cycle starts (it opens the ReconnectWindow when its tries run out).
    /// </summary>
    private void OnLost()
    {
        Close();
        Dispatch(ConnectFailKey, ConnectFailKey, new byte[0]);
        if (SingletonManager<LoginMgr>.instance.IsEverLogin && !Singleton<ReconnectMgr>.instance.IsReconnect)
        {
            Singleton<ReconnectMgr>.instance.StartReconnect();
        }
    }

    private void Raise(int key)
    {
        m_received.Enqueue(new Received { Key = key, Body = new byte[0] });
    }

    private void Dispatch(int listenerKey, int key, byte[] body)
    {
        MsgHandle handlers;
        if (m_listeners.TryGetValue(listenerKey, out handlers) && handlers != null)
        {
            handlers(ServerType.Logic, key, new ByteBuffer(body));
        }
    }
}
