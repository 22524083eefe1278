/*
 * Shows the current mission held in MissionMgr's taskInfo in a panel that drops in from above. The
 * panel offers a claim button once the task is complete and a go-to button otherwise. OnInit binds
 * the child widgets and buttons, OnShow decides whether the window should appear at all, and
 * ShowTaskInfo fills every field from taskInfo. Claiming slides the panel down, and a 1.1 second
 * timer then re-runs OnShow, so the next mission drops in or the window closes. EventManager UI
 * events refresh progress, pop up rewards, load a new mission or close the window.
 */
using Contract.Entity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MissionWindow : SingletonWindow<MissionWindow>
{
    public GameObject m_getRewardBtn;
    public GameObject m_gotoBtn;
    public Text m_titleTxt;
    public Text m_detailTxt;
       public Text m_targetTxt;
       public GameObject m_progressGo;
    public Text m_pregressTxt;
    public GameObject m_closeBtn;

    public GameObject m_goldItemGo;
    public GameObject m_strengthGo;
    public GameObject m_diamondGo;

    public Text m_goldTxt;
    public Text m_strengthTxt;
    public Text m_diamondTxt;

    /// <summary>
    /// One-shot timer created by each claim that re-runs OnShow; OnClose stops it so it cannot
    /// reopen the window after a close.
    /// </summary>
    public Timer hideTimer;
       /// <summary>
       /// Slide-down tween from the last claim, paused before the next claim starts its own.
       /// </summary>
       public DG.Tweening.Tween m_tweenr;

       public override string bundle 
    {
      get 
        {
               return "mission";
         }
    }

    public override void OnInit()
       {
         // These paths must match the window's child hierarchy under its root.
         m_getRewardBtn = Find("TaskItem/GetRewardBtn");
               m_gotoBtn = Find("TaskItem/GotoBtn");
               m_titleTxt = Find<Text>("TaskItem/TitleTxt");
               m_detailTxt = Find<Text>("TaskItem/DetailTxt");
               m_targetTxt = Find<Text>("TaskItem/TargetTxt");
               m_progressGo = Find("TaskItem/ProgressTxt");
               // The text is the NumTxt child of the ProgressTxt object; only this text is
               // updated, while m_progressGo itself is never toggled here.
               m_pregressTxt = Find<Text>("TaskItem/ProgressTxt/NumTxt");
               m_goldItemGo = Find("TaskItem/RewardGo/Gold");
               m_goldTxt = Find<Text>("TaskItem/RewardGo/Gold/NumTxt");
               m_strengthGo = Find("TaskItem/RewardGo/Strength");
               m_strengthTxt = Find<Text>("TaskItem/RewardGo/Strength/NumTxt");
               m_diamondGo = Find("TaskItem/RewardGo/Diamond");
               m_diamondTxt = Find<Text>("TaskItem/RewardGo/Diamond/NumTxt");
               m_closeBtn = Find("CloseBtn");
               UIEventListener rewardListener = Register(m_getRewardBtn);
               rewardListener.onClick = OnClickGetRewardBtn;
               rewardListener.ClickButtnSound = SoundID.GetMissionRewardSound;
               Register(m_gotoBtn).onClick = OnClickGotoBtn;
               // Both CloseBtn and CloseBtn1 close the window; the handlers ignore their
               // arguments.
               Register(m_closeBtn).onClick = (GameObject, data) => {
                       Close();   
               };
               Register(Find("CloseBtn1")).onClick = (GameObject, data) => {
                       Close();
               };
               base.OnInit();
       }

       public override void OnShow(params object[] param)
       {
               // OnClickGotoBtn sets this flag before leaving, and every show clears it again.
               SingletonManager<MissionMgr>.instance.IsShowMissionWindow = false;
               // This is also the path taken when the post-claim timer calls OnShow and no mission
               // remains.
               if (!SingletonManager<MissionMgr>.instance.CheckHasNewMission())
               {
                       Close();
                       return;
               }
               // The claim path disabled touch before this OnShow, so touch is restored here
               // before closing.
               if (SingletonManager<MissionMgr>.instance.taskInfo.TaskState == (int)TaskEntityState.HaveReceivedMission)
               {
                       SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("FinishAllMission"));
                       Util.ActiveTouch();
                       Close();
                       return;
               }
               // Touch stays blocked for the 1 second drop-in and comes back in the tween's
               // onComplete; the mission button stays hidden until OnClose shows it again.
               Util.DisActiveTouch();
               Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.HideMissionBtn, false);
               ShowTaskInfo(null);
               Main.AudioManager.Play(SoundID.MissionPanelShowSound);
               base.OnShow(param);
               // Starts 720 units up, then tweens Y to 0 over 1 second with a bounce;
               // SetUpdate(true) runs the tween on unscaled time, so it plays even when
               // Time.timeScale is 0.
               m_gameObject.transform.localPosition = new Vector3(0, 720, 0);
               m_gameObject.transform.DOMoveY(0, 1f).SetEase(Ease.OutBounce).SetUpdate(true).onComplete = () => {
                       Util.ActiveTouch();
               };
       }

       public override void OnUpdate()
       {
               // Pressing Y runs the same claim path as the button, passing null sender and data,
               // which the handler never reads.
               if (Input.GetKeyDown(KeyCode.Y))
               {
                       OnClickGetRewardBtn(null, null);
               }
               base.OnUpdate();
       }

       public override void RegistEvents()
       {
               // The payload must be three ints: gold, strength and diamond, in that order; other
               // types or fewer items make the casts or the indexing throw.
               RegistEvent(UIEventType.GetMissionReward, (objs) => {
                       Util.ShowRewardPanel(new GuildGiftEntity{ GoldCoin = (int)objs[0], Strength = (int)objs[1], Diamond = (int)objs[2]
                       }, Util.GetContent("GetMissionReward"));
               });

               // ShowTaskInfo ignores its argument and re-reads taskInfo.
               RegistEvent(UIEventType.GetNewMission, ShowTaskInfo);

               // Only switches to the claim button when the state reaches CompleteMission; it
               // never switches back.
               RegistEvent(UIEventType.UpdateMissionProgress, (a) => {
                       if (SingletonManager<MissionMgr>.instance.taskInfo.TaskState == (int)TaskEntityState.CompleteMission)
                       {
                               m_getRewardBtn.SetActive(true);
                               m_gotoBtn.SetActive(false);
                       }
                       m_pregressTxt.text = SingletonManager<MissionMgr>.instance.taskInfo.Count.ToString() +
                               "/" + SingletonManager<MissionMgr>.instance.taskInfo.TaskCount;
               });

               RegistEvent(UIEventType.FinishAllMission, (a) => {
                       Util.ActiveTouch();
                       Close();
               });
               base.RegistEvents();
       }

       public void ShowTaskInfo(object[] objs)
       {
               // Guide and Describe store line breaks as a literal backslash followed by n, and
               // these are turned into CRLF so the Text wraps.
               m_detailTxt.text = SingletonManager<MissionMgr>.instance.taskInfo.Guide.Replace("\\n", "\r\n");
               m_targetTxt.text = SingletonManager<MissionMgr>.instance.taskInfo.Describe.Replace("\\n", "\r\n");

               // Both buttons are hidden first, so exactly one of them ends up visible.
               m_getRewardBtn.SetActive(false);
               m_gotoBtn.SetActive(false);
               if (SingletonManager<MissionMgr>.instance.taskInfo.TaskState == (int)TaskEntityState.CompleteMission)
               {
                       m_getRewardBtn.SetActive(true);
               }
               else
               {
                       m_gotoBtn.SetActive(true);
               }
               // Shows progress as Count/TaskCount, e.g. 3 of 5 reads "3/5".
               m_pregressTxt.text = SingletonManager<MissionMgr>.instance.taskInfo.Count.ToString() +
                       "/" + SingletonManager<MissionMgr>.instance.taskInfo.TaskCount;
               // A zero reward hides its item, e.g. Gold 100, Strength 0, Diamond 5 shows only
               // gold and diamond.
               if (SingletonManager<MissionMgr>.instance.taskInfo.Gold == 0)
               {
                       m_goldItemGo.SetActive(false);
               }
               else
               {
                       m_goldItemGo.SetActive(true);
                       m_goldTxt.text = SingletonManager<MissionMgr>.instance.taskInfo.Gold.ToString();
               }
               if (SingletonManager<MissionMgr>.instance.taskInfo.Strength == 0)
               {
                       m_strengthGo.SetActive(false);
               }
               else
               {
                       m_strengthGo.SetActive(true);
                       m_strengthTxt.text = SingletonManager<MissionMgr>.instance.taskInfo.Strength.ToString();
               }
               if (SingletonManager<MissionMgr>.instance.taskInfo.Diamond == 0)
               {
                       m_diamondGo.SetActive(false);
               }
               else
               {
                       m_diamondGo.SetActive(true);
                       m_diamondTxt.text = SingletonManager<MissionMgr>.instance.taskInfo.Diamond.ToString();
               }
       }

       public override void OnClose()
       {
               // Stops a pending claim timer so its delayed OnShow does not run after the window
               // has closed.
               if(null !=hideTimer)
               {
                       hideTimer.Stop();
               }
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.HideMissionBtn, true);
               base.OnClose();
       }

       public void OnClickGetRewardBtn(GameObject go, PointerEventData data)//领取奖励
    {
               // The reward request goes out first; the slide and the timer follow without waiting
               // for its result.
               SingletonManager<MissionMgr>.instance.GetMissionReward();

               if (null != m_tweenr)
               {
                       m_tweenr.Pause();
               }
               Util.DisActiveTouch();
               // Slides to Y -620 over 1 second; the 1.1 second timer fires just after, and OnShow
               // resets the panel to 720 and drops it in again.
               m_tweenr = m_gameObject.transform.DOMoveY(-620, 1);
               hideTimer = new Timer(1.1f, 1, () => {
                       OnShow();
               },null);
               hideTimer.Start();
        }

       public void OnClickGotoBtn(GameObject go, PointerEventData data)//前往任务指定窗口
    {
        Util.DisActiveTouch();
               // GotoTargetPanel returns a '|'-separated string whose first field must contain
               // "Panel"; the text before it becomes the target name, e.g. "ShopPanel|x" gives
               // "Shop", and without "Panel" IndexOf returns -1 and Substring throws.
               var targetWindow = SingletonManager<MissionMgr>.instance.GotoTargetPanel().Split('|');
               SingletonManager<MissionMgr>.instance.targetWindowName = targetWindow[0].Substring(0, targetWindow[0].IndexOf("Panel"));
               // Set just before closing; the next OnShow clears it.
               SingletonManager<MissionMgr>.instance.IsShowMissionWindow = true;
               SingletonManager<MissionMgr>.instance.Guide(SingletonManager<MissionMgr>.instance.targetWindowName);
               SingletonManager<MissionMgr>.instance.IsGuiding = true;
        Close();
    }
}
