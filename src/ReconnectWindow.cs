/*
 * Shown when the network connection drops. While open, it pauses an active battle and continues it
 * on close. Confirm spins a loading icon while ReconnectMgr retries and shows a failure prompt if
 * that fails. Cancel logs out, resets ReconnectMgr and restores normal time scale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ReconnectWindow : SingletonWindow<ReconnectWindow>
{
    public Text reconnectTxt;
    public GameObject m_lodingGo;
    public override string bundle
    {
        get
        {
            return "ReConnect".ToLower();
        }
    }

    public override void OnInit()
    {
        reconnectTxt = Find<Text>("Frame/TipTxt");
        m_lodingGo = Find("Frame/Loading");

        Register(Find("Frame/CancleBtn")).onClick = OnClickCancleBtn;
        Register(Find("Frame/ComfirmBtn")).onClick = OnClickOnBtn;
    }

    public override void OnShow(params object[] param)
    {
        // The SceneManager instance may be absent, so it is null-checked before Fighting is read.
        if (Singleton<SceneManager>.instance != null && Singleton<SceneManager>.instance.Fighting)
        {
            Singleton<SceneManager>.instance.Pause();
        }

        m_lodingGo.SetActive(false);

        reconnectTxt.text = Util.GetContent("NetworkCrash");
        base.OnShow(param);
    }

    public override void OnUpdate()
    {
        if(m_lodingGo.activeSelf)
        {
            // Lowers the z angle by 270 degrees per second using unscaled time, so the spin runs
            // regardless of Time.timeScale.
            m_lodingGo.transform.localEulerAngles -= new Vector3(0, 0, 360 - 90) * Time.unscaledDeltaTime;
        }
        base.OnUpdate();
    }

    public override void OnClose()
    {
        if (Singleton<SceneManager>.instance != null && Singleton<SceneManager>.instance.Fighting)
        {
            Singleton<SceneManager>.instance.Continue(false);
        }
        base.OnClose();
    }

    public void OnClickCancleBtn(GameObject go, PointerEventData data)
    {
        SingletonManager<LoginMgr>.instance.LogOut();
        Singleton<ReconnectMgr>.instance.OnInit();
        // Time scale returns to 1 after logout, in case play had slowed or stopped it.
        Time.timeScale = 1;
    }

    public void OnClickOnBtn(GameObject go, PointerEventData data)
    {
        m_lodingGo.SetActive(true);
        // The callback runs only on failure; the loading icon is left spinning while the prompt
        // shows.
        Singleton<ReconnectMgr>.instance.StartReconnect(() =>
        {
            Util.ShowComfirmWindow(Util.GetContent("FailReconnect"));
        });
    }
}
