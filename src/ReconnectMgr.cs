/*
 * Reconnects after a lost link. StartReconnect closes the network, tries once at once and hands
 * OnReconnect to a Timer for more tries. ReconnectSuccess is reached from a direct check or from
 * the Connected event that Regiser subscribes to; it re-logs in and closes the window. The
 * isReconnect flag makes success count once per cycle.
 */
using UnityEngine;

/// <summary>
/// 重连管理
/// </summary>
public class ReconnectMgr : Singleton<ReconnectMgr>
{
    private bool isReconnect;
    public bool IsReconnect { get { return isReconnect; } }

    private Timer timer;

    private bool isReconnectFail;
    public bool IsReconnectFail { get { return isReconnectFail; } }

    public void OnInit()
    {
        if(timer != null)
        {
            timer.Stop();
        }
        isReconnect = false;
        isReconnectFail = false;
    }

    public void Regiser()
    {
        Singleton<EventManager>.instance.RegistEvent(NetEventType.Connected, (args) =>
        {
            ReconnectSuccess();
        });
    }

    public void StartReconnect(System.Action finishFun = null)
    {
        if(timer != null)
        {
            timer.Stop();
        }

        // The last callback given to the timer marks the cycle as failed, runs finishFun and opens
        // the reconnect window.
        timer = new Timer(3, 5, OnReconnect, () =>
        {
            isReconnect = false;
            isReconnectFail = true;
            if (finishFun != null)
            {
                finishFun();
            }
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.ReconnectWindow);
        });
        timer.unscaled = true;

        isReconnect = true;
        isReconnectFail = false;
        Main.NetworkManager.Close();
        timer.isRunning = true;
        timer.Start();
        Util.LogForNet("ConnectMgr:StartReconnect");
        OnReconnect();
    }

    public void OnReconnect()
    {
        Main.NetworkManager.SendConnectLogic("203.0.113.10", 5089);
        if (Main.NetworkManager.LogicConnected)
        {
            ReconnectSuccess();
        }
    }

    void ReconnectSuccess()
    {
        if(!isReconnect) { return; }
        // With no earlier login there is nothing to restore, so it returns with the timer still
        // running and isReconnect still true, and the tries go on.
        if (!SingletonManager<LoginMgr>.instance.IsEverLogin) { return; }

        if (timer != null)
        {
            timer.Stop();
        }
        Util.LogForNet("Reconnect Success");
        isReconnect = false;
        SingletonManager<LoginMgr>.instance.AutoLogin();
        //关闭窗口
        Singleton<WindowManager>.instance.CloseWindow(WindowType.ReconnectWindow);
    }
}
