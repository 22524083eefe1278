/*
 * Logs connection events from the network layer and forwards a successful connect as
 * NetEventType.Connected, so other code can react to it. Failure and timeout only write a log
 * line.
 */
using Contract.Common;
using Contract.Hall;
using UnityEngine;

public class ConnectMgr : SingletonManager<ConnectMgr>
{
    public override void OnInit()
    {
        #region 超时或者连接失败
        // The handlers are heard only after OnInit has registered these ids.
        Main.NetworkManager.AddListener(NetworkManager.TimeOutKey, OnTimeOut);
        Main.NetworkManager.AddListener(NetworkManager.ConnectedKey, OnConnected);
        Main.NetworkManager.AddListener(NetworkManager.ConnectFailKey, OnConnectedFail);
        #endregion
        Singleton<ReconnectMgr>.instance.Regiser();

        base.OnInit();
    }

    void OnConnectedFail(Contract.Common.ServerType type, int key, ByteBuffer buffer)
    {
        Util.Log("连接失败!");
    }

    void OnConnected(Contract.Common.ServerType type, int key, ByteBuffer buffer)
    {
        Util.Log("连接成功!");
        // Broadcast through the event system rather than the UI channel.
        Singleton<EventManager>.instance.NotifyEvent(NetEventType.Connected);
    }

    void OnTimeOut(Contract.Common.ServerType type, int key, ByteBuffer buffer)
    {
        // Logs whatever key the network layer passes along with the timeout.
        Util.Log("消息" + key + "超时了!");
    }
}
