/*
 * Runs the hub window that hosts six mini-game windows. Showing the window builds one tab per game,
 * then SwitchTab opens the chosen game's window behind a spinning loader and, once it exists, keeps
 * that window as m_actInterface. Start, pause, resume, OK and close clicks flow through
 * m_actInterface. The Acting and m_pausing flags gate tab switching, the Start button and the
 * confirm-on-leave dialog. Game results come back through GameOver and then the OnActivityEnd
 * event. That event fills the result panel and, when the score beat the stored best, asks for a
 * fresh leaderboard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ActivityWindow : SingletonWindow<ActivityWindow>
{
    /// <summary>
    /// Parent that cloned tabs are added to; tabs are found again there by their ID name.
    /// </summary>
    Transform m_tabParent;
    /// <summary>
    /// Template tab named "0" that Refresh clones once per game.
    /// </summary>
    GameObject m_tabOrigin;
    /// <summary>
    /// Game window chosen in SwitchTab's load callback; start, pause, resume and over calls go to
    /// it, so it must be set before any of those buttons is used.
    /// </summary>
    IActivity m_actInterface;
    ActivityType m_type = ActivityType.Eat;
    /// <summary>
    /// Indexed by (int)ActivityType, so the enum order must match this list and the tab IDs below.
    /// </summary>
    WindowType[] m_actWins =
    {
        WindowType.EatWindow,
        WindowType.DrawWindow,
        WindowType.FlapWindow,
        WindowType.PickWindow,
        WindowType.SearchWindow,
        WindowType.FeedWindow,
    };
    /// <summary>
    /// Maps each game to its ActivityBase ID and tab name (1 to 6); OnTab reverses this by
    /// subtracting one from the tab name.
    /// </summary>
    public Dictionary<ActivityType, int> m_type2ID = new Dictionary<ActivityType, int>()
    {
        {ActivityType.Eat,1},
        {ActivityType.Draw,2},
        {ActivityType.Flap,3},
        {ActivityType.Pick,4},
        {ActivityType.Search,5},
        {ActivityType.Feed,6},
    };
    /// <summary>
    /// True from a successful start until OK is pressed; while set, tab switches are ignored and
    /// closing asks for confirmation.
    /// </summary>
    bool m_acting;
    /// <summary>
    /// Set by Pause and cleared by Resume; it blocks repeated pauses and keeps the Rule/Start
    /// button hidden.
    /// </summary>
    bool m_pausing;
    Tweener m_tween;

    public override string bundle
    {
        get { return "activity"; }
    }
    public bool Acting
    {
        get { return m_acting; }
        // Switching on shows Pause instead of Close, closes the title bar and slides Panel to x
        // -110; switching off reverses all three and slides Panel back to x 116, both over 0.1
        // seconds.
        set
        {
            m_acting = value;
            if (value)
            {
                Find("Close").SetActive(false);
                Find("Pause").SetActive(true);
                Singleton<WindowManager>.instance.CloseWindow(WindowType.TitleWindow);
                Find<RectTransform>("Panel").DOAnchorPosX(-110, 0.1f, false).SetEase(Ease.Linear);
            }
            else
            {
                Find("Close").SetActive(true);
                Find("Pause").SetActive(false);
                Singleton<WindowFactory>.instance.CreateWindow(WindowType.TitleWindow);
                Find<RectTransform>("Panel").DOAnchorPosX(116, 0.1f, false).SetEase(Ease.Linear);
            }
        }
    }

    /// <summary>
    /// True when the last GameOver score beat the stored best, so OnActivityEnd must refetch that
    /// game's leaderboard.
    /// </summary>
    bool m_mustReqRank;

    public override void OnInit()
    {
        m_pausing = false;
        SortingOrder = 10;
        // Both paths must match the prefab layout; Refresh and SwitchTab rely on these children.
        m_tabParent = Find<Transform>("Panel/TabList/Viewport/Content");
        m_tabOrigin = Find("Panel/TabList/Viewport/Content/0");
        base.OnInit();
    }
    public override void OnShow(params object[] param)
    {
        // The first parameter, if present, is the ActivityType to open; with none the window opens
        // on Eat.
        if (param.Length > 0)
        {
            m_type = (ActivityType)param[0];
        }
        else
        {
            m_type = ActivityType.Eat;
        }
        // Tabs must exist before SwitchTab, which looks up each tab's Check child by ID.
        Refresh();
        RefreshRank();
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.ActivityBGM);
        Input.multiTouchEnabled = false;
        SwitchTab(m_type);
        // The main window is closed while this one is open and recreated in OnClose.
        Singleton<WindowManager>.instance.CloseWindow(WindowType.MainWindow);
        base.OnShow(param);
    }
    public void RotationLoadingImg()
    {
        // Each call resets the image to zero and turns it to -180 over one second, then calls
        // itself again. The chain stops at the first call after Loading is hidden.
        if (!Find("Loading").activeSelf)
        {
            return;
        }
        Find<RectTransform>("Loading/Image").localEulerAngles = Vector3.zero;
        Find<RectTransform>("Loading/Image").DOLocalRotate(new Vector3(0, 0, -180), 1f, RotateMode.Fast).onComplete = () =>
        {
            RotationLoadingImg();
        };
    }

    public void HideLoad()
    {
        Find("Loading").SetActive(false);
        Find("Rule").SetActive(true);
        Find("Panel").SetActive(true);
        Find("Close").SetActive(true);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Only Eat has a countdown, and it runs only while RefreshRule shows OpenTime because
        // eating is not yet allowed.
        if (Find("Rule/OpenTime").activeSelf && m_type == ActivityType.Eat)
        {
            int endTime = SingletonManager<UserMgr>.instance.BunTime;
            int now = Singleton<ServiceTime>.instance.Now;
            // Seconds until the next opening, from two whole-second timestamps.
            int leftTime = endTime - now;
            // When time runs out the label is hidden and stays hidden until RefreshRule runs
            // again.
            if (leftTime <= 0)
            {
                Find("Rule/OpenTime").SetActive(false);
                return;
            }
            // Example: 3725 seconds gives 1, 2 and 5, shown as 01:02:05. Hours are not wrapped, so
            // 90000 seconds shows 25:00:00.
            int hour = leftTime / 3600;
            int min = leftTime % 3600 / 60;
            int sec = leftTime % 60;
            Find<Text>("Rule/OpenTime").text = string.Format("距离下次吃包子开启还剩 {0:00}:{1:00}:{2:00}", hour, min, sec);
        }
    }

    public override void OnClose()
    {
        // Every game window is closed, not just the current one, because one may be loaded or
        // playing.
        for (int ix = 0; ix < m_actWins.Length; ++ix)
        {
            Singleton<WindowManager>.instance.CloseWindow(m_actWins[ix]);
        }
        Input.multiTouchEnabled = false;
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.MainBGM);
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.MainWindow);
        base.OnClose();
    }

    public override void RegistEvents()
    {
        // The pause panel's back button shares the close handler, so leaving mid-game still asks
        // for confirmation.
        Register(Find("Close")).onClick = OnClickClose;
        Register(Find("Pause")).onClick = OnClickPause;
        Register(Find("PausePanel/Resume")).onClick = OnClickResume;
        Register(Find("PausePanel/back")).onClick = OnClickClose;
        // All four start buttons share one handler, which tells the Draw gold button apart by its
        // object name.
        Register(Find("Rule/Start")).onClick = OnClickStart;
        Register(Find("Rule/Flower/GoldStart")).onClick = OnClickStart;
        Register(Find("Rule/Flower/DimondStart")).onClick = OnClickStart;
        Register(Find("Rule/StrengthStart")).onClick = OnClickStart;
        Register(Find("Result/OK")).onClick = OnClickOK;
        RegistEvent(UIEventType.OnUserDataChanged, OnUserDataChanged);
        RegistEvent(UIEventType.OnActivityEnd, OnActivityEnd);
        RegistEvent(UIEventType.OnActivityRefresh, OnActivityRefresh);
        RegistEvent(UIEventType.OnRefreshRank, OnRefreshRank);
        base.RegistEvents();
    }

    void OnRefreshRank(params object[] param)
    {
        RefreshRank();
    }
    public void GameOver(ActivityType type, int score)
    {
        // Score and best-score lines are reset to visible each time, because some game types hide
        // them.
        Find("Pause").SetActive(false);
        Find("Result/Info/Score").SetActive(true);
        Find("Result/Info/MaxScore").SetActive(true);
        // Best score is read before the end request is sent, so it is the value stored before this
        // round. Eat keeps 0 and Draw sends no end request from here.
        int max = 0;
        switch (type)
        {
            case ActivityType.Eat:
                Find("Result/Info/MaxScore").SetActive(false);
                SingletonManager<ActivityMgr>.instance.ReqEatEnd(score);
                break;
            case ActivityType.Draw:
                Find("Result/Info/Score").SetActive(false);
                Find("Result/Info/MaxScore").SetActive(false);
                break;
            case ActivityType.Flap:
                max = SingletonManager<ActivityMgr>.instance.FlapMaxScroe;
                SingletonManager<ActivityMgr>.instance.ReqFlapEnd(score);
                break;
            case ActivityType.Pick:
                max = SingletonManager<ActivityMgr>.instance.PickMaxScroe;
                SingletonManager<ActivityMgr>.instance.ReqPickEnd(score);
                break;
            case ActivityType.Search:
                max = SingletonManager<ActivityMgr>.instance.SearchMaxScroe;
                SingletonManager<ActivityMgr>.instance.ReqSearchEnd(score);
                break;
            case ActivityType.Feed:
                max = SingletonManager<ActivityMgr>.instance.FeedMaxScroe;
                SingletonManager<ActivityMgr>.instance.ReqFeedEnd(score);
                break;
            default:
                break;
        }
        // Example: best 120 and score 150 sets the flag and shows 150 as best. A score equal to
        // the best leaves it clear.
        m_mustReqRank = max < score;
        Find<Text>("Result/Info/MaxScore").text = string.Format(Util.GetContent("Activity_Tip2"), Mathf.Max(score, max));
        Find<Text>("Result/Info/Score").text = string.Format(Util.GetContent("Activity_Tip"), score);
    }

    void OnActivityEnd(params object[] param)
    {
        // The cached list is emptied before the new request so stale rows are gone. Eat and Draw
        // have no cached list to clear, but a request is still sent for them.
        if (m_mustReqRank)
        {
            if (m_type == ActivityType.Flap)
            {
                SingletonManager<ActivityMgr>.instance.FlapRank.Clear();
            }
            if (m_type == ActivityType.Pick)
            {
                SingletonManager<ActivityMgr>.instance.PickRank.Clear();
            }
            if (m_type == ActivityType.Search)
            {
                SingletonManager<ActivityMgr>.instance.SearchRank.Clear();
            }
            if (m_type == ActivityType.Feed)
            {
                SingletonManager<ActivityMgr>.instance.FeedRank.Clear();
            }
            SingletonManager<ActivityMgr>.instance.ReqGetActRank(m_type2ID[m_type]);
        }
        // The event's first parameter is the game type, used for the reward lookup; the
        // leaderboard above uses m_type.
        ActivityType type = (ActivityType)param[0];
        // A second parameter, when present, is shown as the reward text as it is.
        if(param.Length > 1)
        {
            Find<Text>("Result/Info/Gain").text = string.Format("{0}", param[1]);
        }
        else
        {
            // Without one, the reward comes from the game's config. Only the first non-zero reward
            // is listed, checked as diamond, then gold, then strength.
            int activeID = m_type2ID[type];
            ActivityBase activeBase = Singleton<ActivityBaseManager>.instance.Find(activeID);
            string awardText = "获得:";
            if (Convert.ToInt32(activeBase.ObtainDiamond) > 0)
            {
                awardText += string.Format(Util.GetContent("Diamond"), Convert.ToInt32(activeBase.ObtainDiamond));
            }
            else if (Convert.ToInt32(activeBase.ObtainGoldCoin) > 0)
            {
                awardText += string.Format(Util.GetContent("Gold"), Convert.ToInt32(activeBase.ObtainGoldCoin));

            }
            else if (Convert.ToInt32(activeBase.ObtainStrength) > 0)
            {
                awardText += string.Format(Util.GetContent("Strength"), Convert.ToInt32(activeBase.ObtainStrength));
            }
            Find<Text>("Result/Info/Gain").text = string.Format("{0}", awardText);
        }
        // The result panel opens inside a Timer callback, not at once.
        var time = new Timer(1, 1, () =>
        {
            Main.AudioManager.Play(SoundID.SmallGameOver, false, null);
            Find("Result").SetActive(true);
            string s = Find<Text>("Result/Info/Gain").text;
            // The extra sound depends on the Gain text containing these words; text without them
            // gets only the first sound.
            if (s.Contains("Diamond"))
            {
                Main.AudioManager.Play(SoundID.GetDiamondSound, false, null);
            }
            else if (s.Contains("Gold"))
            {
                Main.AudioManager.Play(SoundID.GetGoldSound, false, null);
            }
            else if (s.Contains("Strength"))
            {
                Main.AudioManager.Play(SoundID.GetStrengthSound, false, null);
            }
        });
        time.Start();
    }
    void OnUserDataChanged(params object[] param)
    {
        Refresh();
    }
    void OnActivityRefresh(params object[] param)
    {
        RefreshRule();
        RefreshRank();
    }
    void Refresh()
    {
        // Tab index ix is cast to ActivityType, so the config size must not exceed the six mapped
        // types or the dictionary lookup throws.
        int cnt = Singleton<ActivityBaseManager>.instance.Size;
        for (int ix = 0; ix < cnt; ++ix)
        {
            int key = m_type2ID[(ActivityType)ix];
            Transform tab = m_tabParent.Find(key + string.Empty);
            ActivityBase data = Singleton<ActivityBaseManager>.instance.Find(key);
            // Tabs are cloned only on first refresh. Later refreshes find them by ID name and
            // update only the red point and title.
            if (tab == null)
            {
                GameObject go = GameObject.Instantiate(m_tabOrigin);
                tab = go.transform;
                go.name = key + string.Empty;
                go.transform.SetParent(m_tabParent);
                // Scale, rotation and position are reset after SetParent so the clone lines up
                // inside the content layout.
                go.transform.localScale = Vector2.one;
                go.transform.localEulerAngles = Vector2.zero;
                go.transform.localPosition = Vector2.zero;
                go.SetActive(true);
                Register(go).onClick = OnTab;
            }
            tab.Find("Point").gameObject.SetActive(ShowRedPoint((ActivityType)ix));
            tab.Find("Text").GetComponent<Text>().text = data.Name;
        }
        RefreshRule();
    }

    void RefreshRule()
    {
        // All optional start buttons and the countdown are hidden first, then only the ones for
        // the current game are shown again.
        Find("Rule/OpenTime").SetActive(false);
        int activeID = m_type2ID[m_type];
        ActivityBase activeBase = Singleton<ActivityBaseManager>.instance.Find(activeID);

        Find("Rule/Start").SetActive(false);
        Find("Rule/Flower/GoldStart").SetActive(false);
        Find("Rule/Flower/DimondStart").SetActive(false);
        Find("Rule/StrengthStart").SetActive(false);
        switch (m_type)
        {
            case ActivityType.Eat:
                // Eat shows Start when eating is allowed, otherwise the countdown that OnUpdate
                // keeps ticking.
                Find("Rule/Start").SetActive(SingletonManager<ActivityMgr>.instance.CanEat);
                Find("Rule/OpenTime").SetActive(!SingletonManager<ActivityMgr>.instance.CanEat);
                break;
            case ActivityType.Draw:
                Find("Rule/Flower/GoldStart").SetActive(true);
                // The diamond option of Draw appears only for users flagged as paid.
                Find("Rule/Flower/DimondStart").SetActive(SingletonManager<UserMgr>.instance.Paid);
                Find<Text>("Rule/Flower/GoldStart/Cost").text = activeBase.ConsumeGoldCoin + string.Empty;
                Find<Text>("Rule/Flower/DimondStart/Cost").text = activeBase.ConsumeDiamond + string.Empty;
                break;
            // Every other game uses the strength start with its strength cost.
            default:
                Find("Rule/StrengthStart").SetActive(true);
                Find<Text>("Rule/StrengthStart/Cost").text = activeBase.ConsumeStrength + string.Empty;
                break;
        }
        Find<Text>("Rule/title/text").text = string.Format("{0}", activeBase.Name);
        // Config text stores line breaks as a literal backslash-n pair, turned here into real
        // newlines.
        string t = activeBase.Describe.Replace("\\n", "\n");
        Find<Text>("Rule/rule").text = string.Format("{0}", t);
        // Reward icons are shown for any value other than the text "0".
        Find("Rule/Award/Strength").SetActive(activeBase.ObtainStrength != "0");
        Find("Rule/Award/Gold").SetActive(activeBase.ObtainGoldCoin != "0");
        Find("Rule/Award/Diamond").SetActive(activeBase.ObtainDiamond != "0");
        // While paused, the Eat start button stays hidden even if eating is allowed.
        if (m_pausing)
        {
            Find("Rule/Start").SetActive(false);
        }
    }

    void RefreshRank()
    {
        Find("Rank").SetActive(false);
        // Eat and Draw have no leaderboard, so the panel stays hidden for them.
        if (m_type == ActivityType.Eat ||
            m_type == ActivityType.Draw)
        {
            return;
        }
        Find("Rank").SetActive(true);
        List<ActRankData> list = null;
        switch (m_type)
        {
            case ActivityType.Flap:
                list = SingletonManager<ActivityMgr>.instance.FlapRank;
                break;
            case ActivityType.Pick:
                list = SingletonManager<ActivityMgr>.instance.PickRank;
                break;
            case ActivityType.Search:
                list = SingletonManager<ActivityMgr>.instance.SearchRank;
                break;
            case ActivityType.Feed:
                list = SingletonManager<ActivityMgr>.instance.FeedRank;
                break;
        }
        Util.Log("Count:" + list.Count);
        // Exactly ten fixed rows, Rank/Content/0 to 9; rows past the list length are blanked so
        // old entries don't remain.
        for (int ix = 0; ix < 10; ++ix)
        {
            if (ix >= list.Count)
            {
                Find<Text>("Rank/Content/" + ix + "/Name").text = string.Empty;
                Find<Text>("Rank/Content/" + ix + "/Score").text = string.Empty;
            }
            else
            {
                ActRankData data = list[ix];
                // The player's own row shows the current local name, not the name stored in the
                // rank data.
                if (data.UserID == SingletonManager<UserMgr>.instance.UserID)
                {
                    Find<Text>("Rank/Content/" + ix + "/Name").text = SingletonManager<UserMgr>.instance.Name;
                }
                else
                {
                    Find<Text>("Rank/Content/" + ix + "/Name").text = data.Name;
                }
               
                Find<Text>("Rank/Content/" + ix + "/Score").text = data.Score + string.Empty;
            }
        }

    }

    /// <summary>
    /// Decides the red dot on each tab from the manager's per-game availability flags.
    /// </summary>
    bool ShowRedPoint(ActivityType type)
    {
        switch (type)
        {
            case ActivityType.Eat:
                return SingletonManager<ActivityMgr>.instance.CanEat;
            case ActivityType.Draw:
                return SingletonManager<ActivityMgr>.instance.CanDraw;
            case ActivityType.Flap:
                return SingletonManager<ActivityMgr>.instance.CanFlap;
            case ActivityType.Pick:
                return SingletonManager<ActivityMgr>.instance.CanPick;
            case ActivityType.Search:
                return SingletonManager<ActivityMgr>.instance.CanSearch;
            case ActivityType.Feed:
                return SingletonManager<ActivityMgr>.instance.CanFeed;
        }
        return false;
    }

    void SwitchTab(ActivityType type)
    {
        // Ignored mid-game so a running round can't lose its window.
        if (m_acting)
        {
            return;
        }
        m_type = type;
        for (int ix = 0; ix < m_actWins.Length; ++ix)
        {
            Singleton<WindowManager>.instance.CloseWindow(m_actWins[ix]);
            // Tab objects are named 1 to 6, so tab ix+1 gets the check mark when ix equals the
            // current type.
            Find("Panel/TabList/Viewport/Content/" + (ix + 1) + "/Check").SetActive(ix == (int)m_type);
        }

        // Everything but the loader is hidden until the new game window is built; the loader also
        // blocks OnTab.
        Find("Loading").SetActive(true);
        RotationLoadingImg();
        Find("Pause").SetActive(false);
        Find("PausePanel").SetActive(false);
        Find("Result").SetActive(false);
        Find("Rule").SetActive(false);
        Find("Panel").SetActive(false);
        Find("Close").SetActive(false);
        Find("Rank").SetActive(false);
        // The callback reads m_type when loading finishes. This stays correct because OnTab
        // refuses to switch while Loading is visible.
        Singleton<WindowFactory>.instance.CreateWindow(m_actWins[(int)m_type], (param) =>
        {
            HideLoad();
            if (m_type == ActivityType.Eat)
            {
                m_actInterface = SingletonWindow<EatWindow>.instance;
            }
            else if (m_type == ActivityType.Draw)
            {
                m_actInterface = SingletonWindow<DrawWindow>.instance;
            }
            else if (m_type == ActivityType.Flap)
            {
                m_actInterface = SingletonWindow<FlapWindow>.instance;
            }
            else if (m_type == ActivityType.Pick)
            {
                m_actInterface = SingletonWindow<PickWindow>.instance;
            }
            else if (m_type == ActivityType.Search)
            {
                m_actInterface = SingletonWindow<SearchWindow>.instance;
            }
            else if (m_type == ActivityType.Feed)
            {
                m_actInterface = SingletonWindow<FeedWindow>.instance;
            }
            // Leaderboard data is requested for the new game; RefreshRank shows the cached list
            // now and again when OnRefreshRank fires.
            SingletonManager<ActivityMgr>.instance.ReqGetActRank(m_type2ID[m_type]);
            RefreshRule();
            RefreshRank();
        });
    }

    void OnTab(GameObject go, PointerEventData data)
    {
        // Example: the tab named "3" gives index 2, which is Flap given the enum order used above.
        ActivityType t = (ActivityType)(Convert.ToInt32(go.name) - 1);
        if (m_type == t)
        {
            return;
        }
        if (Find("Loading").activeSelf)
        {
            return;
        }
        SwitchTab(t);
    }

    public void OnClickClose(GameObject go, PointerEventData data)
    {
        if (m_acting)
        {
            // Mid-game, leaving needs confirmation. Confirming ends the round before the window
            // closes, and cancelling changes nothing.
            Util.ShowConfirmAndCancleWindow("你确定要离开吗?",
                () =>
                {
                    m_actInterface.Over();
                    Singleton<WindowManager>.instance.CloseWindow(WindowType.ActivityWindow);
                },
                () =>
                {
                    return;
                });
        }
        else
        {
            Singleton<WindowManager>.instance.CloseWindow(WindowType.ActivityWindow);
        }
    }
    public void OnClickOK(GameObject go, PointerEventData data)
    {
        Main.AudioManager.Play(SoundID.SmallGameGain);
        // Ends the round in the game window, then Acting false brings back Close and the title bar
        // and slides the panel home.
        m_actInterface.Over();
        Find("Result").SetActive(false);
        Acting = false;
        Find("Rule").SetActive(true);
        RefreshRule();
        RefreshRank();
    }
    public void OnClickPause(GameObject go, PointerEventData dataa)
    {
        if (m_pausing)
        {
            return;
        }
        // Pausing shows the game's rules in the pause panel, refreshes rule and leaderboard data,
        // opens the title bar, then pauses the game window.
        m_pausing = true;
        int activeID = m_type2ID[m_type];
        ActivityBase activeBase = Singleton<ActivityBaseManager>.instance.Find(activeID);
        Find("PausePanel").SetActive(true);
        Find<Text>("PausePanel/rule").text = activeBase.Describe.Replace("\\n", "\n");
        Find<Text>("PausePanel/title/text").text = activeBase.Name;
        RefreshRule();
        RefreshRank();
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.TitleWindow);
        m_actInterface.Pause();
    }
    /// <summary>
    /// Undoes the pause: hides the pause panel and leaderboard, closes the title bar and resumes
    /// the game window.
    /// </summary>
    public void OnClickResume(GameObject go, PointerEventData data)
    {
        m_pausing = false;
        Find("PausePanel").SetActive(false);
        Find("Rank").SetActive(false);
        Singleton<WindowManager>.instance.CloseWindow(WindowType.TitleWindow);
        m_actInterface.Resume();
    }
    public void OnClickStart(GameObject go, PointerEventData data)
    {
        int activeID = m_type2ID[m_type];
        ActivityBase activeBase = Singleton<ActivityBaseManager>.instance.Find(activeID);
        // The Draw gold button checks only gold and starts with true. Every other button,
        // including Draw's diamond one, goes through the full check.
        if (m_type == ActivityType.Draw && go.name.Contains("Gold"))
        {
            if (activeBase.ConsumeGoldCoin > 0 && SingletonManager<UserMgr>.instance.Gold < activeBase.ConsumeGoldCoin)
            {
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
                return;
            }
            m_actInterface.Start(true);
            Acting = true;
            Find("Rule").SetActive(false);
            Find("Rank").SetActive(false);
        }
        else
        {
            // Costs are checked as diamond, then gold, then strength, and the first shortfall
            // shows a tip and cancels the start. A cost of 0 skips its check; e.g. strength cost 5
            // with 3 strength shows the strength tip.
            if (activeBase.ConsumeDiamond > 0 && SingletonManager<UserMgr>.instance.Diamond < activeBase.ConsumeDiamond)
            {
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                return;
            }
            if (activeBase.ConsumeGoldCoin > 0 && SingletonManager<UserMgr>.instance.Gold < activeBase.ConsumeGoldCoin)
            {
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
                return;
            }
            if (activeBase.ConsumeStrength > 0 && SingletonManager<UserMgr>.instance.Strength < activeBase.ConsumeStrength)
            {
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughStrength"));
                return;
            }
            m_actInterface.Start(false);
            Acting = true;
            Find("Rule").SetActive(false);
            Find("Rank").SetActive(false);
        }
    }
}
