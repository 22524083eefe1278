/*
 * Runs the main hub screen. On init it caches icon images and sets up sprite caches. On each show
 * it refreshes the name, markers and icons, then either hands off to the CG window when GuideStep
 * is 0 or opens the title window, orders the scene renderers and starts the ambient animations.
 * Button clicks open other windows, several after a short scale pulse, and UI events keep the
 * markers and skill icon current. Ambient loops chain through DOTween callbacks and Timers and
 * stop once the window is hidden or gone.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Spine.Unity;
using UnityEngine.UI;
using DG.Tweening;

public class MainWindow : SingletonWindow<MainWindow>
{
    RectTransform m_storiesViewport;
    RectTransform m_storiesParent;
    GameObject m_storyOrign;
    Image m_heroIcon;
    Image m_skillIcon;
    Text m_skillNum;
    Image m_transformIcon;

    /// <summary>
    /// The sprite caches are keyed by resource name and filled only by load callbacks that arrive
    /// while the window is shown; a late load is discarded and fetched again on the next call.
    /// </summary>
    Dictionary<string, Sprite> m_headIconCache;
    Dictionary<string, Sprite> m_skillIconCache;
    Dictionary<string, Sprite> m_transformIconCache;

    /// <summary>
    /// When set, OnUpdate bobs this object around the position stored in m_starsPos under
    /// m_floatStarIdx.
    /// </summary>
    GameObject m_floatStar;
    int m_floatStarIdx = 0;
    /// <summary>
    /// Holds the accumulated time that drives the sine bob; it grows only while m_floatStar is set.
    /// </summary>
    float m_accTime;
    Dictionary<int, Vector2> m_starsPos = new Dictionary<int, Vector2>();

    public override string bundle
    {
        get
        {
            return "Main";
        }
    }

    public override void OnInit()
    {
        m_storiesViewport = m_storiesParent = this.Find<RectTransform>("StoryList/Viewport");
        m_storiesParent = this.Find<RectTransform>("StoryList/Viewport/Content");
        m_heroIcon = this.Find<Image>("Info/Icon");
        m_skillIcon = this.Find<Image>("Btns/Skill/Icon");
        m_skillNum = this.Find<Text>("Btns/Skill/Num");
        m_transformIcon = this.Find<Image>("Btns/TransfromBtn/Icon");

        m_headIconCache = new Dictionary<string, Sprite>();
        m_skillIconCache = new Dictionary<string, Sprite>();
        m_transformIconCache = new Dictionary<string, Sprite>();

        base.OnInit();
    }

    public override void OnClose()
    {
        base.OnClose();

        // Stops RecycleAnimation and any pending DelayOpen. DOTween tweens are not coroutines and
        // are not stopped here, so each ambient callback rechecks that the window is shown.
        m_mono.StopAllCoroutines();
    }

    public override void OnShow(params object[] param)
    {
        Util.Log("MainShow!");
        base.OnShow(param);

        // The Pass marker follows StoryMgr.CheckHasNewSotry; OnUnlockNewStory refreshes it the
        // same way later.
        Find("Pass/Point").SetActive(SingletonManager<StoryMgr>.instance.CheckHasNewSotry());

        if (SingletonManager<MissionMgr>.instance.IsShowMissionWindow)
            WindowFactory.instance.CreateWindow(WindowType.MissionWindow);

        // Passes the current user id and name to TDGAAccount on every show.
        var account = TDGAAccount.SetAccount(SingletonManager<UserMgr>.instance.UserID);
        account.SetAccountName(SingletonManager<UserMgr>.instance.Name);

        RefreshInfo();
        RefreshRedPoint();

        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.MainBGM, false);

        SetHeadIcon();
        SetSkillIcon();
        SetSceneRole();

        // GuideStep 0 hides this window and opens CGWindow. Step 1 also opens GuideWindow and
        // jumps it to step 7 in the creation callback, and any non-zero step opens TitleWindow.
        // Renderer ordering and the ambient animations run only in the non-zero branch.
        if (SingletonManager<UserMgr>.instance.GuideStep == 0)
        {
            Hide();
            WindowFactory.instance.CreateWindow(WindowType.CGWindow, null, true, null);
        }
        else
        {
            if (SingletonManager<UserMgr>.instance.GuideStep == 1)
                WindowFactory.instance.CreateWindow(WindowType.GuideWindow, delegate(object[] param)
                {
                    SingletonWindow<GuideWindow>.instance.DoStep(7);
                });
            WindowFactory.instance.CreateWindow(WindowType.TitleWindow);

            // Places the Spine meshes and the Rank canvas above this window's SortingOrder so they
            // draw over its UI. Union at +3 goes over Woman at +2, which goes over the rest at +1.
            Find<MeshRenderer>("Pass/Image").sortingOrder = SortingOrder + 1;
            Find<MeshRenderer>("Woman").sortingOrder = SortingOrder + 2;
            Find<MeshRenderer>("Union/Image").sortingOrder = SortingOrder + 3;
            Find<MeshRenderer>("Activity/Image").sortingOrder = SortingOrder + 1;
            Find<Canvas>("Rank").sortingOrder = SortingOrder + 1;
            Find<MeshRenderer>("Bird").sortingOrder = SortingOrder + 1;
            Find<MeshRenderer>("Spring").sortingOrder = SortingOrder + 1;

            m_mono.StartCoroutine(RecycleAnimation());
        }
    }

    public override void RegistEvents()
    {
        this.Register(Find("Btns/Setting")).onClick = this.OnSetting;
        this.Register(Find("Btns/Mission")).onClick = this.OnMission;
        this.Register(Find("Rank")).onClick = this.OnRank;
        this.Register(Find("Btns/Skill")).onClick = this.OnSkill;
        this.Register(Find("Info/Icon")).onClick = this.OnIcon;
        this.Register(Find("Union")).onClick = this.OnUnion;
        this.Register(Find("Pass")).onClick = this.OnPass;
        this.Register(Find("Activity")).onClick = OnActivity;


        this.RegistEvent(UIEventType.OnSelectSkill, OnSelectSkill);
        this.RegistEvent(UIEventType.OnBoughtSkill, OnBoughtSkill);
        this.RegistEvent(UIEventType.OnUserNameChanged, OnUserNameChanged);
        this.RegistEvent(UIEventType.OnUserDataChanged, OnUserDataChanged);
        // OnRefreshUnionRedPoint gets two handlers. This one drives Btns/Union/Point from
        // ShowRedPoint, and the delegate below drives Union/Point from IsMainWindowShowRedPoint.
        this.RegistEvent(UIEventType.OnRefreshUnionRedPoint, RefreshUnionRedPoint);
        this.RegistEvent(UIEventType.GetMissionReward, delegate(object[] param)
        {
            Find("Btns/Mission/Point").SetActive(SingletonManager<MissionMgr>.instance.CheckHasReward());
        });

        this.RegistEvent(UIEventType.GetNewMission, delegate(object[] param)
        {
            // A new mission clears the marker without asking MissionMgr; the next reward event or
            // RefreshRedPoint recomputes it.
            Find("Btns/Mission/Point").SetActive(false);
        });

        RegistEvent(UIEventType.OnShowMissionPanel, delegate(object[] param)
        {
            WindowFactory.instance.CreateWindow(WindowType.MissionWindow);
        });

        RegistEvent(UIEventType.OnRankRedPointChange, delegate(object[] param)
        {
            Find("Rank/Point").SetActive(SingletonManager<RankMgr>.instance.IsUserRankChange() || SingletonManager<RankMgr>.instance.IsUnionRankChange());
        });

        RegistEvent(UIEventType.OnRefreshUnionRedPoint, delegate(object[] param)
        {
            Find("Union/Point").SetActive(SingletonManager<UnionMgr>.instance.IsMainWindowShowRedPoint());
        });

        RegistEvent(UIEventType.HideMissionBtn, delegate(object[] objs)
        {
            // Empty args leave the button unchanged. Otherwise the first arg is unboxed as bool
            // (true shows, false hides), and a non-bool first arg throws InvalidCastException.
            if (objs.Length > 0)
            {
                if ((bool)objs[0])
                {
                    Find("Btns/Mission").SetActive(true);
                }
                else
                {
                    Find("Btns/Mission").SetActive(false);
                }
            }
        });

        RegistEvent(UIEventType.OnUnlockNewStory, delegate(object[] param)
        {
            Find("Pass/Point").SetActive(SingletonManager<StoryMgr>.instance.CheckHasNewSotry());
        });

        base.RegistEvents();
    }

    public void OnGuide(GameObject go, PointerEventData data)
    {
        // Reads the Param of the Maze constant config entry, converts it to an int id and enters
        // that dungeon battle with an empty list.
        var id = System.Convert.ToInt32(Singleton<ConstConfigBaseManager>.instance.Find((int)AssertConstConfigCase.Maze, -1, -1, -1).Param);
        Singleton<SceneManager>.instance.EnterBattle(id, new List<int>(), BattleModel.Dungeon);
    }

    void OnUserNameChanged(object[] param)
    {
        this.RefreshInfo();
    }

    /// <summary>
    /// These are per-marker switches: clicking the matching button sets its flag to false, hiding
    /// the marker until OnUserDataChanged sets it back to true.
    /// </summary>
    bool m_showBuyRolePoint = true;
    bool m_showBuyTransformPoint = true;
    bool m_showSkillRedPoint = true;
    bool m_showUnionPoint = true;
    bool m_showActivityPoint = true;

    void OnUserDataChanged(object[] param)
    {
        // Any user data change re-arms the role, transform, skill and activity flags, then
        // recomputes every marker.
        m_showBuyRolePoint = true;
        m_showBuyTransformPoint = true;
        m_showSkillRedPoint = true;
        m_showActivityPoint = true;
        RefreshRedPoint();
    }

    void RefreshUnionRedPoint(object[] param)
    {
        Find("Btns/Union/Point").SetActive(SingletonManager<UnionMgr>.instance.ShowRedPoint());
    }

    public void SetSkillIcon()
    {
        // The count and the icon both follow the selected role; the selected skill value is cast
        // to SkillID to look up its icon name.
        m_skillNum.text = SingletonManager<SkillMgr>.instance.GetSkillNum(SingletonManager<UserMgr>.instance.SelectRole).ToString();

        var name = SingletonManager<SkillMgr>.instance.IconName[(SkillID)(SingletonManager<SkillMgr>.instance.GetRoleSelectedSkill(SingletonManager<UserMgr>.instance.SelectRole))];

        // A cached sprite is applied at once; otherwise the image is loaded from skillicon, and
        // the callback applies and caches it.
        if (m_skillIconCache.ContainsKey(name))
        {
            m_skillIcon.sprite = m_skillIconCache[name];
        }
        else
        {
            Main.ResManager.LoadImage("skillicon", name, objs =>
            {
                // A null result keeps the current icon. A result arriving after the window is gone
                // or hidden is dropped and not cached.
                if (objs[0] == null)
                {
                    return;
                }

                if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
                {
                    return;
                }

                m_skillIcon.sprite = objs[0] as Sprite;
                m_skillIconCache.Add(name, objs[0] as Sprite);

            });
        }
    }

    public void SetHeadIcon()
    {
        // Head icons are named by the selected role's ToString value; for example, a SelectRole
        // printing as 3 is looked up under the name 3.
        string name = SingletonManager<UserMgr>.instance.SelectRole.ToString();

        if (m_headIconCache.ContainsKey(name))
        {
            m_heroIcon.sprite = m_headIconCache[name];
        }
        else
        {
            Main.ResManager.LoadImage("head", name, objs =>
            {
                // These are the same guards as the skill icon, checked in the opposite order; if
                // either fails, both the assignment and the caching are skipped.
                if (SingletonWindow<MainWindow>.instance == null ||
                    !SingletonWindow<MainWindow>.instance.IsShow)
                {
                    return;
                }

                if (objs[0] == null)
                {
                    return;
                }

                m_heroIcon.sprite = objs[0] as Sprite;
                m_headIconCache.Add(name, objs[0] as Sprite);
            });
        }
    }

    public void SetSceneRole()
    {
    }

    public void HideInfoAndBtn(bool hide)
    {
        // Passing true hides both the Info and Btns groups, and false shows them.
        Find("Info").SetActive(!hide);
        Find("Btns").SetActive(!hide);
    }

    void OnSelectSkill(object[] param)
    {
        SetSkillIcon();
    }

    void OnBoughtSkill(object[] param)
    {
        SetSkillIcon();
    }

    public override void OnUpdate()
    {
        if (m_floatStar != null)
        {
            Vector2 orignpos;
            // A missing m_starsPos entry leaves orignpos at zero, so the star bobs around the
            // anchor origin.
            m_starsPos.TryGetValue(m_floatStarIdx, out orignpos);

            m_accTime += Time.deltaTime;

            // The sine has a period of 4/3 s. At t = 1/3 s the star is 7.5 up, at 2/3 s it is
            // back, and at 1 s it is 7.5 down; the scale swings between 0.95 and 1.05.
            float scale = Mathf.Sin(m_accTime * 1.5f * Mathf.PI);

            m_floatStar.GetComponent<RectTransform>().anchoredPosition = orignpos + new Vector2(0, scale * 7.5f);
            m_floatStar.GetComponent<RectTransform>().localScale = Vector2.one + (Vector2.one * scale * 0.05f);
        }

        base.OnUpdate();
    }

    void RefreshInfo()
    {
        Find<Text>("Info/Name").text = SingletonManager<UserMgr>.instance.Name;
    }

    void RefreshRedPoint()
    {
        // Needs the flag plus enough currency for the cheapest main role: diamonds at least
        // CheapestMainRolePriceD, or CheapestMainRolePriceG not greater than gold. For example, a
        // 500 gold price with exactly 500 gold lights the marker.
        Find("Info/Icon/Point").SetActive(m_showBuyRolePoint && (SingletonManager<RoleMgr>.instance.CheapestMainRolePriceD <= SingletonManager<UserMgr>.instance.Diamond || (!(SingletonManager<RoleMgr>.instance.CheapestMainRolePriceG > SingletonManager<UserMgr>.instance.Gold))));
        Find("Btns/Skill/Point").SetActive(m_showSkillRedPoint && SingletonManager<SkillMgr>.instance.RedPoint);
        Find("Btns/Mission/Point").SetActive(SingletonManager<MissionMgr>.instance.CheckHasReward());
        Find("Rank/Point").SetActive(SingletonManager<RankMgr>.instance.IsUserRankChange() || SingletonManager<RankMgr>.instance.IsUnionRankChange());
        Find("Union/Point").SetActive(SingletonManager<UnionMgr>.instance.IsMainWindowShowRedPoint());
        // Needs its flag plus any one of the six ActivityMgr Can properties.
        Find("Activity/Point").SetActive(m_showActivityPoint && (SingletonManager<ActivityMgr>.instance.CanEat || SingletonManager<ActivityMgr>.instance.CanDraw || SingletonManager<ActivityMgr>.instance.CanFlap || SingletonManager<ActivityMgr>.instance.CanPick || SingletonManager<ActivityMgr>.instance.CanSearch || SingletonManager<ActivityMgr>.instance.CanFeed));
    }

    void OnSetting(GameObject go, PointerEventData data)
    {
        WindowFactory.instance.CreateWindow(WindowType.SettingWindow);
    }

    void OnRank(GameObject go, PointerEventData data)
    {
        // Rank, Pass, Union and Activity open through DelayOpen so the button pulse plays before
        // the window appears.
        m_mono.StartCoroutine(DelayOpen(go, WindowType.RankWindow));
    }

    void OnMission(GameObject go, PointerEventData data)
    {
        // Toggles the window: it opens when absent or hidden and closes when shown.
        if (SingletonWindow<MissionWindow>.instance == null || !SingletonWindow<MissionWindow>.instance.IsShow)
        {
            WindowFactory.instance.CreateWindow(WindowType.MissionWindow);
        }
        else if (SingletonWindow<MissionWindow>.instance.IsShow)
        {
            WindowManager.instance.CloseWindow(WindowType.MissionWindow);
        }
    }

    void OnSkill(GameObject go, PointerEventData data)
    {
        WindowFactory.instance.CreateWindow(WindowType.SkillWindow);
        // Clearing the flag after opening keeps the skill marker hidden until the next
        // OnUserDataChanged.
        m_showSkillRedPoint = false;
        RefreshRedPoint();
    }

    void OnIcon(GameObject go, PointerEventData data)
    {
        WindowFactory.instance.CreateWindow(WindowType.SelectRoleWindow);
        m_showBuyRolePoint = false;
        RefreshRedPoint();
    }

    System.Collections.IEnumerator DelayOpen(GameObject go, WindowType type)
    {
        // Scales the clicked object to 1.05 over 0.1 s, waits 0.1 s, snaps it back to 1 and only
        // then opens the window. If OnClose stops the coroutine during the wait, nothing opens.
        go.transform.DOScale(Vector2.one * 1.05f, 0.1f);
        yield return new WaitForSeconds(0.1f);
        go.transform.localScale = Vector2.one;
        WindowFactory.instance.CreateWindow(type);
    }

    void OnPass(GameObject go, PointerEventData data)
    {
        // A null sender, as in OnPass(null, null), falls back to the Pass object so DelayOpen has
        // something to scale.
        if(go == null)
        {
            go = Find("Pass");
        }
        m_mono.StartCoroutine(DelayOpen(go, WindowType.StoryWindow));
    }

    void OnUnion(GameObject go, PointerEventData data)
    {
        m_mono.StartCoroutine(DelayOpen(go, WindowType.UnionWindow));
    }

    void OnActivity(GameObject go, PointerEventData data)
    {
        m_mono.StartCoroutine(DelayOpen(go, WindowType.ActivityWindow));
        m_showActivityPoint = false;
        RefreshRedPoint();
    }

    IEnumerator RecycleAnimation()
    {
        // Staggers the ambient loops after show: the bus at 1 s, the bird flying out at 3 s and
        // the woman at 4 s. Each then repeats through its own Timers.
        yield return new WaitForSeconds(1);
        BusMoveToLeft();
        yield return new WaitForSeconds(2);
        BirdFlyOut();
        yield return new WaitForSeconds(1);
        WomanMoveToRight();
    }

    void WomanMoveToRight()
    {
        // Each ambient step checks that the window instance exists and is shown, then that its
        // target exists. A loop therefore ends quietly once the window hides and restarts only
        // when OnShow runs RecycleAnimation again.
        if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
        {
            return;
        }

        if (Find<RectTransform>("Woman") == null)
        {
            return;
        }

        // A Y rotation of 0 faces the figure right; WomanMoveToLeft sets 180 to mirror it before
        // walking left.
        Find<RectTransform>("Woman").localEulerAngles = new Vector2(0, 0);

        // Walks to x 754 in 15 s at constant speed. Random.Range with int arguments excludes the
        // upper bound, so the pause before WomanMoveToLeft is 8 or 9 whole seconds.
        Find<RectTransform>("Woman").DOAnchorPosX(754, 15).SetEase(DG.Tweening.Ease.Linear).onComplete = delegate
        {
            float time = UnityEngine.Random.Range(8, 10);
            var t = new Timer(time, 1, delegate
            {
                if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
                {
                    return;
                }

                WomanMoveToLeft();
            });
            t.Start();
        };
    }

    void WomanMoveToLeft()
    {
        if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
        {
            return;
        }

        if (Find<RectTransform>("Woman") == null)
        {
            return;
        }

        Find<RectTransform>("Woman").localEulerAngles = new Vector2(0, 180);
        Main.AudioManager.Play(SoundID.DogSound, false);
        Find<RectTransform>("Woman").DOAnchorPosX(-754, 15).SetEase(DG.Tweening.Ease.Linear).onComplete = delegate
        {
            // Range(5, 6) with ints always returns 5, so the pause before walking right again is 5
            // s.
            float time = UnityEngine.Random.Range(5, 6);
            var t = new Timer(time, 1, delegate
            {
                if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
                {
                    return;
                }

                WomanMoveToRight();
            });
            t.Start();
        };
    }

    void BusMoveToLeft()
    {
        if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
        {
            return;
        }

        if (Find<RectTransform>("Bus") == null)
        {
            return;
        }

        Main.AudioManager.Play(SoundID.CarSound, false);
        // Each pass resets the bus to the right edge at (960.5, -305) and drives it to -960.5 in 2
        // s. The next pass follows after 10 or 11 s.
        Find<RectTransform>("Bus").anchoredPosition = new Vector2(960.5f, -305);
        Find<RectTransform>("Bus").DOAnchorPosX(-960.5f, 2).SetEase(DG.Tweening.Ease.Linear).onComplete = delegate
        {
            float time = UnityEngine.Random.Range(10, 12);
            var t = new Timer(time, 1, delegate
            {
                if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
                {
                    return;
                }

                BusMoveToLeft();
            });
            t.Start();
        };
    }

    void BirdFlyIn()
    {
        if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
        {
            return;
        }

        if (Find<SkeletonAnimation>("Bird") == null)
        {
            return;
        }

        // Plays Play1 once on track 1 for the arrival. After 15 to 19 whole seconds BirdFlyOut
        // plays Play2, and 10 or 11 s later the bird returns, alternating the two methods.
        Find<SkeletonAnimation>("Bird").state.SetAnimation(1, "Play1", false);
        Main.AudioManager.Play(SoundID.BirdFlyIn, false);
        float time = UnityEngine.Random.Range(15, 20);
        var t = new Timer(time, 1, delegate
        {
            if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
            {
                return;
            }

            BirdFlyOut();
        });
        t.Start();
    }

    void BirdFlyOut()
    {
        if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
        {
            return;
        }

        if (Find<SkeletonAnimation>("Bird") == null)
        {
            return;
        }

        Find<SkeletonAnimation>("Bird").state.SetAnimation(1, "Play2", false);
        Main.AudioManager.Play(SoundID.BirdFlyOut, false);
        float time = UnityEngine.Random.Range(10, 12);
        var t = new Timer(time, 1, delegate
        {
            if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
            {
                return;
            }

            BirdFlyIn();
        });
        t.Start();
    }
}
