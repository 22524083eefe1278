/*
 * Tracks the player's single current task and can walk the UI to it. Server task replies replace
 * taskInfo and raise UI events; a null task, or one already received, is reported as all missions
 * finished. Guide and DoGuide read taskInfo.Forward as a '|'-separated list of transform paths
 * under the PanelManager parent, where the first '/' segment of each path names a window. Each
 * path gets a simulated click or toggle at half-second steps. m_guideCount counts DoGuide calls;
 * when it reaches the number of paths, touch is re-enabled and IsGuiding is cleared.
 */
using Contract;
using Contract.Hall;
using Contract.Entity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 任务系统管理类
/// </summary>
public class MissionMgr : SingletonManager<MissionMgr>
{
    /// <summary>
    /// Null when there is no task; CheckHasReward and CheckHasNewMission test for this, while the
    /// guide, reward and update paths expect it to be set.
    /// </summary>
    public TaskEntity taskInfo;

    public bool IsShowMissionWindow = false;

    public bool IsGuiding = false;
    private int m_guideCount;

    public string targetWindowName;

    public override void OnInit()
    {
        //regist server event
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultGetTask, OnGetNewMission);
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultGetTaskAward, ResultGetMissonReward);
        Main.NetworkManager.AddListener((int)ToClientMsg.UpdateTaskState, OnUpdateTaskState);
        base.OnInit();
    }
    public override void OnDestory()
    {
        base.OnDestory();
    }


    /// <summary>
    /// 判断是否有未领取奖励的任务
    /// </summary>
    public bool CheckHasReward()
    {
        if (taskInfo != null)
        {
            if (taskInfo.TaskState == (int)TaskEntityState.CompleteMission)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 检查是否有新任务
    /// </summary>
    public bool CheckHasNewMission()
    {
        if (taskInfo == null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// 前往目标面板
    /// </summary>
    public string GotoTargetPanel()
    {
        return taskInfo.Forward;
    }

    /// <summary>
    /// When not guiding, only the first path runs, after 0.5 s, and with a single path touch is
    /// re-enabled at once. When guiding, each path whose first segment matches windowName (ignoring
    /// case) is scheduled at 0.5 s, 1.0 s and so on; for example, Forward
    /// "Main/Btn|Shop/Tab|Main/Close" with "main" runs Main/Btn at 0.5 s and Main/Close at 1.0 s.
    /// </summary>
    public void Guide(string windowName)
    {
        if (!SingletonManager<MissionMgr>.instance.IsGuiding)
        {
            m_guideCount = 0;
            Timer t = new Timer(0.5f, 1, () =>
                {
                    DoGuide(taskInfo.Forward.Split('|')[0]);
                });
            t.Start();
            if (taskInfo.Forward.Split('|').Length == 1)
            {
                Util.ActiveTouch();
            }
        }
        else
        {
            string[] m_strArr = taskInfo.Forward.Split('|');
            float delay = 0.5f;
            // The shared queue hands each timer the oldest matching path, so the paths run in the
            // order found as long as the timers fire in delay order.
            List<string> tmp = new List<string>();
            for (int i = 0; i < m_strArr.Length; i++)
            {
                if (m_strArr[i].Split('/')[0].ToLower() == windowName.ToLower())
                {
                    tmp.Add(m_strArr[i]);
                    Timer t = new Timer(delay, 1, () =>
                    {
                        DoGuide(tmp[0]);
                        tmp.RemoveAt(0);
                    });

                    t.Start();
                    delay += 0.5f;
                }
            }
        }
    }

    public void DoGuide(string path)
    {
        m_guideCount++;
        // A missing path is logged and returns early, after m_guideCount has already been raised.
        Transform trans = Singleton<PanelManager>.instance.Parent.Find(path);
        if (trans == null)
        {
            Util.LogError("can't find mission path:{0}", path);
            return;
        }
        if (trans.gameObject.GetComponent<UIEventListener>() != null)
        {
            // A click is simulated with a null event data argument, and a Toggle is flipped; an
            // object with both components gets both.
            trans.gameObject.GetComponent<UIEventListener>().OnPointerClick(null);
        }
        if (trans.gameObject.GetComponent<Toggle>() != null)
        {
            trans.gameObject.GetComponent<Toggle>().isOn = !trans.gameObject.GetComponent<Toggle>().isOn;
        }

        // Guiding ends when the count equals the number of paths in Forward; for example, three
        // paths end after the third DoGuide call.
        if (m_guideCount == taskInfo.Forward.Split('|').Length)
        {
            Util.ActiveTouch();
            IsGuiding = false;
        }
    }




    /// <summary>
    /// 请求领取任务礼包
    /// </summary>
    public void GetMissionReward()
    {
        GetTaskAwardContract c = new GetTaskAwardContract();
        c.TaskID = taskInfo.ID;
        Main.NetworkManager.SendMsg<GetTaskAwardContract>((int)ToServerMsg.GetTaskAward, c);
    }

    /// <summary>
    /// 请求获得新任务
    /// </summary>
    public void GetNewMissionRequest()
    {
        Main.NetworkManager.SendMsg((int)ToServerMsg.ReqGetTask);
    }

    /// <summary>
    /// 收到新任务
    /// </summary>
    void OnGetNewMission(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultGetTaskContract>(buffer);
        taskInfo = contract.TaskInfo;
        // A task in the HaveReceivedMission state is reported the same way as no task.
        if (taskInfo != null && taskInfo.TaskState != (int)TaskEntityState.HaveReceivedMission)
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.GetNewMission);
        }
        else
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.FinishAllMission);
        }
    }

    /// <summary>
    /// 收到任务奖励
    /// </summary>
    void ResultGetMissonReward(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultGetTaskAwardContract>(buffer);
        // Only result 1 counts as failure; any other value is handled as success.
        if (contract.Result == 1)
        {
            SingletonWindow<FloatTipWindow>.instance.Show("任务奖励领取失败");
        }
        else
        {
            // The reward event carries the finished task's gold, strength and diamond, so it must
            // be sent before taskInfo is replaced.
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.GetMissionReward, taskInfo.Gold, taskInfo.Strength, taskInfo.Diamond);
            taskInfo = contract.TaskInfo;
            // No further task: as in OnGetNewMission, the window is told that all are done.
            Singleton<EventManager>.instance.NotifyUIEvent(taskInfo != null ? UIEventType.GetNewMission : UIEventType.FinishAllMission);
        }
    }

    void OnUpdateTaskState(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<NotityUpdateTaskStateContract>(buffer);
        // Updates the current task in place with the state and progress count sent by the server.
        taskInfo.TaskState = contract.State;
        taskInfo.Count = contract.ProcessNum;
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.UpdateMissionProgress);
    }

    public void LogOut()
    {
        taskInfo = null;
        IsShowMissionWindow = false;
        IsGuiding = false;
    }
}
