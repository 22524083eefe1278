/*
 * Runs the battle screen: a loading phase, an opening "ready" animation, the in-fight HUD, touch
 * control of the hero, and the pause, relive and exit flows. OnInit shows the loading panel and
 * starts PreLoadPrefab. Once loading reaches m_totalLoadTime, either PreLoadPrefab or OnUpdate
 * calls PrepareFight, which leads through ReadyAnim to BeginFight and SceneManager.BeginFight.
 * While fighting, OnUpdate pumps SceneManager every frame, updates the clock and bomb fill, and
 * turns touch changes into slow motion and hero movement. Scene code calls the public Set*, Show*
 * and dying-state methods, and game events reach the private handlers bound in RegistEvents.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// The base SingletonWindow drives the lifecycle overrides below. OnUpdate and OnLateUpdate also
/// call SceneManager's Update and LastUpdate, so the battle scene advances from here.
/// </summary>
public class BattleWindow : SingletonWindow<BattleWindow>
{

    public GameObject itemGo;
    /// <summary>
    /// Idle float tips waiting for reuse. ShowBattleFloatTip takes from the front and
    /// OnTweenrComplete appends to the back.
    /// </summary>
    public List<GameObject> cachePool = new List<GameObject>();
    /// <summary>
    /// Tips that are animating, in the order they started. Every tip tween lasts 1 second, so they
    /// finish in that same order, and OnTweenrComplete can recycle index 0.
    /// </summary>
    private List<GameObject> usingGoPool = new List<GameObject>();
    private Text m_heroHpTxt;

    private RectTransform m_heroMaskRt; //英雄HP血条遮罩

    private RectTransform m_heroHpRt;//英雄HP血条

    private RectTransform m_heroFadeMaskRt; //英雄HP残影遮罩

    private RectTransform m_heroFadeHpRt; //英雄HP残影

    private Image m_heroIcon;//英雄头像

    private Text m_goldTxt;//金币数量
    private Text m_monsterHpTxt;
    private Image m_monsterHpImg;
    private Image m_monsterName;
    private Text m_timeTxt;//Boss倒计时
    private float m_readyTime = 0.8f;//准备时间
    /// <summary>
    /// Hero HP fraction last shown. It starts at 1, so the first SetHeroHP fades down from a full
    /// bar.
    /// </summary>
    private float m_heroHPRate = 1f;            //英雄Hp比率
    private Hero m_hero;    //英雄
    private Monster m_monster;  //怪物
    /// <summary>
    /// Minimum loading time in seconds. The slider value is m_loadingTime divided by this.
    /// </summary>
    private float m_totalLoadTime = 1f;      //假装的总时间
    /// <summary>
    /// Level time limit in seconds, replaced in OnShow by the level's StandardTime. The clock turns
    /// red once FightingTime exceeds it.
    /// </summary>
    private int m_standardTime = 300;       //标准限时
    public Transform Parent;
    public bool isTestModel;

    private Text m_hitCountTxt;
    private Transform m_bounsTrans;
    /// <summary>
    /// Local positions for the hit-count badge. SetHitCountFormat never picks the same entry twice
    /// in a row, so its retry loop needs at least two entries to end.
    /// </summary>
    public List<Vector2> m_hitContentPos = new List<Vector2>() { new Vector2(180, 210f), new Vector2(260, 47f), new Vector2(-240, 70f), new Vector2(-225, 140f), new Vector2(320, 168f), new Vector2(-200, 20) };
    /// <summary>
    /// Mask offset at zero HP. Bars shift by this value times the missing HP fraction.
    /// </summary>
    private const float m_zeroPointOffsetX = -216f;
    /// <summary>
    /// The badge's pop-in scale tween; the next two fields hold the fades started after it. All
    /// three are kept so the next hit can pause them.
    /// </summary>
    private Tweener m_bounsTweener;
    private Tweener m_bounsTweener1;
    private Tweener m_bounsTweener2;
    public Transform HigherCanvns;
    public Transform LowerCanvas;



    /// <summary>
    /// A zero change shows nothing. Positive values show as yellow "+N" at normal size, and
    /// negatives as magenta text such as "-25" at triple size. Each tip rises 20 units and fades
    /// its text over 1 second, then OnTweenrComplete returns it to cachePool.
    /// </summary>
    public void ShowBattleFloatTip(int value,Vector2 pos)
    {
        if (value == 0)
        {
            return;
        }
        GameObject obj;
        if (cachePool.Count > 0)
        {
            // A pooled tip is already parented to HigherCanvas, so only its position is reset, 100
            // units above pos.
            obj = cachePool[0];

            (obj.transform as RectTransform).anchoredPosition = pos + new Vector2(0,100);

            cachePool.RemoveAt(0);
        }
        else
        {
            // New tips are cloned from the battleTip template found in OnInit and placed on
            // HigherCanvas, which draws at SortingOrder + 6.
            obj = UnityEngine.Object.Instantiate(itemGo) as GameObject;
            obj.SetActive(true);
            obj.transform.SetParent(HigherCanvns);
            obj.transform.localPosition = Vector3.zero;

            (obj.transform as RectTransform).anchoredPosition = pos +new Vector2(0, 100);
        }
        // The number text is the tip's first child.
        Text hpTxt = obj.transform.GetChild(0).GetComponent<Text>();
        if (value > 0) {
            hpTxt.color = Color.yellow;
            hpTxt.text = "+"+value.ToString();
            obj.transform.localScale = Vector3.one;
        }
        else {
            hpTxt.color = new Color(1, 0, 1);
            obj.transform.localScale = new Vector3(3,3,3);
            hpTxt.text = value.ToString();
        }
 
        // The rise is measured from the tip's current local Y, so the tip ends 20 units above
        // where it was placed.
        var tween = obj.transform.DOLocalMoveY(obj.transform.localPosition.y + 20, 1f);
        hpTxt.DOFade(0, 1f);
        usingGoPool.Add(obj);
        // Adding to usingGoPool before the tween can finish keeps the FIFO pairing with
        // OnTweenrComplete.
        tween.onComplete += OnTweenrComplete;

    }

    /// <summary>
    /// Does not track which tip finished. It moves the oldest active tip to cachePool, which
    /// matches because all tip tweens have the same 1 second length.
    /// </summary>
    public void OnTweenrComplete() {
        // CloseBattleFloatTip may have cleared the list while the tip was still moving.
        if (usingGoPool.Count == 0)
        {
            return;
        }
        GameObject obj2 = usingGoPool[0];
        usingGoPool.RemoveAt(0);
        cachePool.Add(obj2);
    }

    /// <summary>
    /// Only drops the references in both lists. The tip objects themselves are neither destroyed
    /// nor deactivated here.
    /// </summary>
    public void CloseBattleFloatTip() {
        cachePool.Clear();
        usingGoPool.Clear();
    }

    public override string bundle
    {
        get
        {
            return "Battle";
        }
    }

    /// <summary>
    /// Hero's anchored UI position. The hero's m_trans must be a RectTransform for this cast to
    /// give a value.
    /// </summary>
    public Vector2 HeroPos
    {
        get
        {
            return (SceneManager.instance.Hero.m_trans as RectTransform).anchoredPosition;
        }
    }

    /// <summary>
    /// Bomb progress fill, set from BombRate in OnUpdate while a bomb runs.
    /// </summary>
    private Image m_bombDuringImg;

    /// <summary>
    /// Touch count from the last processed frame. OnUpdate compares it with Input.touchCount to
    /// detect a finger landing or lifting.
    /// </summary>
    private int m_touchCount;
    private Vector2 m_mouseBeginPos;

    private Text m_bombNum;


    private Image m_shieldImg;
    private Image m_atkupImg;
    private Image m_ironImg;

    /// <summary>
    /// Loading state. m_isLoading stays true until the panel is hidden. m_isFinishLoading means
    /// PreLoadPrefab ended before the minimum time, so OnUpdate must keep filling the slider.
    /// </summary>
    private GameObject m_loadingPanel;
    private Image m_loadingBg;
    private Image m_loadingImage;
    private Text m_loadingFont;
    private Slider m_loadingSlider;
    private float m_loadingTime;
    private bool m_isLoading;
    private bool m_isFinishLoading;

    public GameObject m_dyingGo;
    /// <summary>
    /// Dying-state time bar. Its width shrinks each frame and grows per hit, capped at 570.
    /// </summary>
    private Image m_leftTimeLine;
    /// <summary>
    /// Pixels per second removed from the time bar while the dying panel is active.
    /// </summary>
    private float timeLineReduceSpeed;

    /// <summary>
    /// Caches UI references and sets the pre-battle state: loading panel on, mask and Ready overlay
    /// on, pause and relive panels off, gold at 0, clock green "00:00". It then starts
    /// PreLoadPrefab.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();

        m_loadingPanel = Find("Loading");
        m_loadingBg = Find<Image>("Loading/background");
        m_loadingImage = Find<Image>("Loading/bossImage");
        m_loadingFont = Find<Text>("Loading/bossFontTxt");
        m_loadingSlider = Find<Slider>("Loading/Slider");
        m_loadingPanel.SetActive(true);
        m_loadingTime = 0;
        m_isLoading = true;
        m_isFinishLoading = false;

        m_heroMaskRt = Find<RectTransform>("UI/HeroInfo/Hp/HpMask");
        m_heroHpRt = Find<RectTransform>("UI/HeroInfo/Hp/HpMask/Hp");
        m_heroFadeMaskRt = Find<RectTransform>("UI/HeroInfo/HpFade/HpMask");
        m_heroFadeHpRt = Find<RectTransform>("UI/HeroInfo/HpFade/HpMask/Hp");
        m_heroIcon = Find<Image>("UI/HeroInfo/Icon");
        m_goldTxt = Find<Text>("UI/HeroInfo/Gold/GoldTxt");
        m_heroHpTxt = Find<Text>("UI/HeroInfo/Hp/Text");
        m_shieldImg = Find<Image>("UI/HeroInfo/Shield");
        m_atkupImg = Find<Image>("UI/HeroInfo/AtkUp");
        m_ironImg = Find<Image>("UI/HeroInfo/Iron");

        // Buff icons are hidden by alpha rather than deactivation. The Set*IconShow and
        // Set*IconFlash methods only change alpha.
        m_shieldImg.color = new Color(1, 1, 1, 0);
        m_atkupImg.color = new Color(1, 1, 1, 0);
        m_ironImg.color = new Color(1, 1, 1, 0);

        m_monsterHpImg = Find<Image>("UI/MonsterInfo/Hp");
        m_monsterName = Find<Image>("UI/MonsterInfo/Name");
        m_monsterHpTxt = Find<Text>("UI/MonsterInfo/Hp/Text");
        m_timeTxt = Find<Text>("UI/Time/Text");
        Find("Mask").SetActive(true);
        Find("Ready").SetActive(true);
        Find("Pauses").SetActive(false);
        Find("UI/Relive").SetActive(false);
        m_goldTxt.text = string.Format("金币:{0}", 0);
        m_timeTxt.text = "00:00";
        m_timeTxt.color = Color.green;
        // Reset so the clock can turn red again in this battle.
        m_isOverTime = false;

        m_leftTimeLine = Find<Image>("UI/Dying/LOADING/TimeLine");
        m_dyingGo = Find("UI/Dying");
        m_hitCountTxt = Find<Text>("bounbg/HitCountTxt");
        m_bounsTrans = Find("bounbg").transform;
        // The hit-count badge stays hidden until SetHitCountFormat gets a positive count.
        Find("bounbg").SetActive(false);
        HigherCanvns = Find("HigherCanvas").transform;
        LowerCanvas = Find("LowerCanvas").transform;

        m_bombDuringImg = Find<Image>("UI/Bomb/Process");
        m_bombDuringImg.fillAmount = 0;
        m_bombNum = Find<Text>("UI/Bomb/Num");
        // Shows the selected role's stored skill count.
        m_bombNum.text = SingletonManager<SkillMgr>.instance.GetSkillNum(SingletonManager<UserMgr>.instance.SelectRole).ToString();
        // At guide step 0 the label shows one free bomb regardless of the stored count.
        // OnClickBomb spends it through m_noviceBomb.
        if (SingletonManager<UserMgr>.instance.GuideStep == 0)
        {
            m_noviceBomb = true;
            m_bombNum.text = "1";
        }


        m_touchCount = 0;
        itemGo = Find("battleTip");
        // Hosted on Main.Mono. OnClose stops all coroutines there.
        Main.Mono.StartCoroutine(PreLoadPrefab());
    }

    /// <summary>
    /// Loads each prefab listed for the current level, waiting 0.1 s between loads and adding
    /// Time.deltaTime to m_loadingTime after each. If the level has no list, it only flags
    /// completion. If the added time reaches m_totalLoadTime, it ends loading and calls
    /// PrepareFight itself. Otherwise it sets m_isFinishLoading, and OnUpdate fills the rest by
    /// frame time. Example: 5 prefabs at about 0.016 s per frame add about 0.08 of the 1 s, so
    /// OnUpdate carries the slider for the remaining ~0.92 s.
    /// </summary>
    public IEnumerator PreLoadPrefab()
    {
        // The level number keys preloadMap both here and in the unloading done by OnClose.
        int level = Singleton<HurdleLevelBaseManager>.instance.Find(Singleton<SceneManager>.instance.CurStoryID, -1, -1, -1).Lv;
        m_loadingTime = 0;
        if (!Singleton<ScenePreLoad>.instance.preloadMap.ContainsKey(level))
        {
            m_isFinishLoading = true;
            yield break;
        }
        for (int i = 0; i < Singleton<ScenePreLoad>.instance.preloadMap[level].Count; i++)
        {

            Main.ResManager.LoadPrefab(Singleton<ScenePreLoad>.instance.preloadMap[level][i], Singleton<ScenePreLoad>.instance.preloadMap[level][i]);
            m_loadingTime += Time.deltaTime;
            m_loadingSlider.value = m_loadingTime / m_totalLoadTime;
            yield return new WaitForSeconds(0.1f);
        }
        if (m_loadingTime >= m_totalLoadTime)
        {
            m_isLoading = false;
            m_loadingPanel.SetActive(false);
            PrepareFight();
        }
        else
        {
            m_isFinishLoading = true;
        }


    }
    /// <summary>
    /// Stacks the battle layers above the window's SortingOrder: LowerCanvas +2, monsters +3, twin
    /// monsters +4, hero and gold +5, float items, bullets and HigherCanvas +6, effects +8, UI +10,
    /// pause panel +11. Changing one offset can move a layer in front of or behind another.
    /// </summary>
    private void SetSortingOrder()
    {
        Find<Canvas>("LowerCanvas").sortingOrder = SortingOrder + 2;
        SceneManager.instance.MonsterSortingOrder = SortingOrder + 3;
        SceneManager.instance.TwinMonsterSortingOrder = SortingOrder + 4;
        SceneManager.instance.HeroSortingOrder = SortingOrder + 5;
        FloatItemManager.instance.ItemSortgingOrder = SortingOrder + 6;
        GoldManager.instance.GoldSortingOrder = SortingOrder + 5;
        Find<Canvas>("HigherCanvas").sortingOrder = SortingOrder + 6;
        EffectManager.instance.EffectSortingOrder = SortingOrder + 8;
        BulletManager.instance.SetBulletSortingOrder(SortingOrder + 6);
        Find<Canvas>("UI").sortingOrder = SortingOrder + 10;
        Find<Canvas>("Pauses").sortingOrder = SortingOrder + 11;
    }

    public int GetFrontgroundSortingOrder()
    {
        // Foreground order sits at +9, between effects (+8) and the UI canvas (+10).
        return SortingOrder + 9;
    }

    //准备战斗
    private void PrepareFight()
    {
        // The opening dialogue plays only for story 0 at guide step 0. TalkStory passes ReadyAnim
        // as the talk's finish callback, so both branches reach ReadyAnim.
        if (SceneManager.instance.CurStoryID == 0 && SingletonManager<UserMgr>.instance.GuideStep == 0)
        {
            TalkStory();
        }
        else
        {
            ReadyAnim();
        }
    }
    //说话
    private void TalkStory()
    {
        // The overlay is hidden during the talk, and ReadyAnim shows it again.
        Find("Mask").SetActive(false);
        Find("Ready").SetActive(false);
        TalkManager.instance.BegionGCTalk(ReadyAnim);
    }

    //开战动画
    private void ReadyAnim()
    {
        // With m_readyTime 0.8, the arrow sweeps linearly from x -640 to 320 over 3.2 s, and the
        // two text images play in a chain.
        Main.AudioManager.Play(SoundID.Ready);


        Find("Mask").SetActive(true);
        Find("Ready").SetActive(true);
        Find<RectTransform>("Ready/Arrow").anchoredPosition = new Vector2(-640, 0);
        Find<RectTransform>("Ready/Arrow").DOAnchorPosX(320, m_readyTime * 4).SetEase(Ease.Linear);
        // Both images start at 7x scale and shrink to 0.7x in 0.2 s.
        Find<RectTransform>("Ready/Open").localScale = new Vector3(7, 7);
        Find<RectTransform>("Ready/Battle").localScale = new Vector3(7, 7);
        Find("Ready/Open").SetActive(false);
        Find("Ready/Battle").SetActive(false);

        // Open first fades to 0.2 alpha in 0.1 s, then appears and fades in over 0.5 s (0.8 -
        // 0.3). Battle starts only when Open's shrink completes.
        Find<Image>("Ready/Open").DOFade(0.2f, 0.1f).onComplete = () =>
        {
            Find("Ready/Open").SetActive(true);

            Find<Image>("Ready/Open").DOFade(1f, m_readyTime - 0.3f);
            Find<RectTransform>("Ready/Open").DOScale(0.7f, 0.2f).SetEase(Ease.Linear).onComplete = () =>
            {

                Find<Image>("Ready/Battle").DOFade(0.2f, 0f);
                Find("Ready/Battle").SetActive(true);
                Find<RectTransform>("Ready/Battle").DOScale(0.7f, 0.2f).SetEase(Ease.Linear);
                // Only when Battle's 0.5 s fade-in ends is BeginFight started, and it waits
                // another 0.5 s.
                Find<Image>("Ready/Battle").DOFade(1f, m_readyTime - 0.3f).onComplete = () =>
                {
                    //准备战斗结束,开始战斗
                    Main.Mono.StartCoroutine(BeginFight(0.5f));
                };

            };
        };
    }

    /// <summary>
    /// Hides the overlay and starts the scene fight. Outside the battle guide, slow motion follows
    /// the current touch state: a finger down means normal speed, none means slow. This matches
    /// what OnUpdate does when the touch count changes. Test mode forces timeScale to 1.
    /// </summary>
    private IEnumerator BeginFight(float time)
    {
        yield return new WaitForSeconds(time);
        Find("Mask").SetActive(false);
        Find("Ready").SetActive(false);
        SceneManager.instance.BeginFight();

        if (!SingletonManager<GuideMgr>.instance.IsBattleGuide)
        {
            if (Input.touchCount > 0)
            {
                SceneManager.instance.Slow(false);
            }
            else
            {
                SceneManager.instance.Slow(true);
            }
        }
        if (isTestModel)
            Time.timeScale = 1f;

    }

    /// <summary>
    /// Binds the ten game events and six buttons before the base registration runs.
    /// </summary>
    public override void RegistEvents()
    {
        RegistEvent(UIEventType.OnGameOver, OnGameOver);
        RegistEvent(UIEventType.OnCollectedGold, OnCollectedGold);
        RegistEvent(UIEventType.OnUseSkill, OnUseSkill);
        RegistEvent(UIEventType.OnSuccessBuyGood, OnSuccessBuyGood);
        RegistEvent(UIEventType.OnBossSkillGuide, OnBossSkillGuide);
        RegistEvent(UIEventType.OnDyingGuide, OnDyingGuide);
        RegistEvent(UIEventType.OnPickGoldGuide, OnPickGoldGuide);
        RegistEvent(UIEventType.OnGuide, OnGuide);
        RegistEvent(UIEventType.OnLogOut, OnLogOut);
        RegistEvent(UIEventType.OnApplicationQuit, OnApplicationQuit);
        Register(Find("UI/Pause")).onClick = OnClickPause;
        Register(Find("Pauses/Continue")).onClick = OnClickContinue;
        Register(Find("Pauses/Exit")).onClick = OnClickExit;
        Register(Find("UI/Bomb/Btn")).onClick = OnClickBomb;
        Register(Find("UI/Relive/Cancel")).onClick = OnCancelRelive;
        Register(Find("UI/Relive/Sure")).onClick = OnSureRelive;

        base.RegistEvents();
    }


    /// <summary>
    /// Ignored when not fighting or while a bomb is already running. Outside guide step 0, it needs
    /// a stored skill count above 0 and asks SkillMgr to use the skill. OnUseSkill, bound to the
    /// OnUseSkill event, fires the hero's bomb and refreshes the label. At guide step 0 the count
    /// is not checked: only the one novice bomb fires, and later taps do nothing.
    /// </summary>
    private void OnClickBomb(GameObject go, PointerEventData data)
    {

        if (!SceneManager.instance.Fighting)
            return;
        if (SingletonManager<UserMgr>.instance.GuideStep != 0)
        {
            if (SingletonManager<SkillMgr>.instance.GetSkillNum(SingletonManager<UserMgr>.instance.SelectRole) == 0)
            {
                return;
            }
        }
        if (m_hero.m_bomb.Bombing)
        {
            return;
        }
        if (SingletonManager<UserMgr>.instance.GuideStep == 0)
        {
            if (m_noviceBomb)
            {
                SceneManager.instance.Hero.DoBomb();
                m_bombNum.text = "0";
                m_noviceBomb = false;
            }

        }
        else
        {
            SingletonManager<SkillMgr>.instance.UseSkill(SingletonManager<UserMgr>.instance.SelectRole);
        }
    }

    public void SetLeftTimeFormat(float leftTime, float totalTime)
    {

    }

    /// <summary>
    /// Index of the badge's last position. Starting at 0, the first hit cannot use entry 0.
    /// </summary>
    public int m_lastHitCountIndex = 0;
    /// <summary>
    /// Width added to the time bar per hit, set by DoDyingState.
    /// </summary>
    private float pixelPreHit;

    /// <summary>
    /// Each hit widens the time bar by pixelPreHit, up to 570 px. It then re-pops the badge at a
    /// new random position with the count. Example: maxCount 10 gives 57 px per hit, so from the
    /// 285 px start, five hits reach the cap if no time drains in between.
    /// </summary>
    public void SetHitCountFormat(int hitCount)
    {
        (m_leftTimeLine.transform as RectTransform).sizeDelta = new Vector2((m_leftTimeLine.transform as RectTransform).sizeDelta.x + pixelPreHit,
            (m_leftTimeLine.transform as RectTransform).sizeDelta.y);

        if ((m_leftTimeLine.transform as RectTransform).sizeDelta.x >= 570)
        {
            (m_leftTimeLine.transform as RectTransform).sizeDelta = new Vector2(570, (m_leftTimeLine.transform as RectTransform).sizeDelta.y);
        }

        // Reparented each call so the badge draws on HigherCanvas's order.
        m_bounsTrans.SetParent(HigherCanvns);
        if (!m_bounsTrans.gameObject.activeSelf)
        {
            if (hitCount > 0)
                m_bounsTrans.gameObject.SetActive(true);
        }

        // Pauses the previous hit's pop and fades so they stop acting on the badge that is being
        // reset.
        if (m_bounsTweener != null)
        {
            m_bounsTweener.Pause();
            m_bounsTweener1.Pause();
            m_bounsTweener2.Pause();

        }
        int hitPosIndex = UnityEngine.Random.Range(0, m_hitContentPos.Count);
        // Rerolls until the position differs from the last one.
        while (m_lastHitCountIndex == hitPosIndex)
        {
            hitPosIndex = UnityEngine.Random.Range(0, m_hitContentPos.Count);
        }
        m_bounsTrans.transform.localPosition = m_hitContentPos[hitPosIndex];
        m_lastHitCountIndex = hitPosIndex;
        // Restarts from 0.2 scale and full alpha, so every hit replays the pop-in.
        m_bounsTrans.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        Find("bounbg").GetComponent<Image>().color = Color.white;
        Find("bounbg/HitCountTxt").GetComponent<Text>().color = Color.white;
        // The 1 s fades of background and text start only after the 0.3 s OutBack pop completes.
        m_bounsTweener = m_bounsTrans.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        m_bounsTweener.onComplete=() => 
        {
            m_bounsTweener1 = Find("bounbg").GetComponent<Image>().DOFade(0,1);
            m_bounsTweener2 = Find("bounbg/HitCountTxt").GetComponent<Text>().DOFade(0, 1);
        };
        m_hitCountTxt.text = hitCount.ToString();
    }

    /// <summary>
    /// Starts the bar at 285 px, half the 570 cap. It shrinks at 285/lastTime px/s, so it empties
    /// in lastTime seconds without hits; lastTime 5 gives 57 px/s. pixelPreHit uses integer
    /// division: maxCount 100 gives 5 px, 200 gives 2 px. A maxCount of 0 throws.
    /// </summary>
    public void DoDyingState(int maxCount, float lastTime)
    {
        m_dyingGo.SetActive(true);
        (m_leftTimeLine.transform as RectTransform).sizeDelta = new Vector2(285, (m_leftTimeLine.transform as RectTransform).sizeDelta.y);
        timeLineReduceSpeed = 285 / lastTime;
        pixelPreHit = 570 / maxCount;


    }

    public void ExitDyingState(bool isHide)
    {
        // isHide true hides the badge, and false leaves it shown. The dying panel is closed either
        // way.
        m_bounsTrans.gameObject.SetActive(!isHide);
        m_dyingGo.SetActive(false);
        Main.AudioManager.Stop(SoundID.DyingElectricitySound);
    }

    private void OnClickContinue(GameObject go, PointerEventData data)
    {
        // Undoes OnClickPause: resumes the scene and hides the mask and pause panel.
        SceneManager.instance.Continue();
        Find("Mask").SetActive(false);
        Find("Pauses").SetActive(false);
    }

    private void OnClickPause(GameObject go, PointerEventData data)
    {
        // Pausing works only while fighting. The three condition lines show stage clear (argument
        // 0), gold from StandardGoldCoin, and time from StandardTime in seconds.
        if (!SceneManager.instance.Fighting)
            return;
        SceneManager.instance.Pause();
        Find("Mask").SetActive(true);
        Find("Pauses").SetActive(true);
        Util.OutBounceEffect(Find("Pauses").transform);
        HurdleLevelBase h = Singleton<HurdleLevelBaseManager>.instance.Find(SingletonManager<BattleMgr>.instance.LevelID, -1, -1, -1);
        int[] condtions = new int[] { 0, h.StandardGoldCoin, h.StandardTime / 60 };
        for (int i = 0; i < 3; i++)
        {
            if (i == 2)
            {
                int t1 = h.StandardTime / 60;
                int t2 = h.StandardTime % 60;
                // Minutes plus either seconds or a whole-minute suffix. For example, 150 gives
                // "2分30秒" and 120 gives "2分钟".
                string chineseTime = t1 + "分" + (t2 == 0 ? "钟" : t2+"秒");
                Find<Text>("Pauses/Condition" + (i + 1)).text = string.Format(conditionsTxt[i], chineseTime);
            }
            else {
                Find<Text>("Pauses/Condition" + (i + 1)).text = string.Format(conditionsTxt[i], condtions[i]);
            }
          
        }
    }

    /// <summary>
    /// This initializer runs when the window object is built, so the texts are looked up once then.
    /// Indices 0–2 match Condition1–3.
    /// </summary>
    string[] conditionsTxt = new string[] {Util.GetContent("PassStage"),Util.GetContent("CollectGold"),Util.GetContent("PassInMinute") };


    private void OnClickExit(GameObject go, PointerEventData data)
    {
        Util.Log("OnClickExit");
        // Story 0 leaves at once to the story window. Dungeon asks first and also returns to the
        // story window. Union boss and union fight ask first and return to the main window. Any
        // other battle model does nothing here.
        if (Singleton<SceneManager>.instance.CurStoryID == 0)
        {
            Close();
            SceneManager.instance.Close();
            SingletonManager<StoryMgr>.instance.GetLevelInfo();
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.StoryWindow);
            return;
        }
        else if (Singleton<SceneManager>.instance.BattleModel == BattleModel.Dungeon)
        {
            Util.ShowConfirmAndCancleWindow(Util.GetContent("DungeonQuitTip"), () =>
            {
                Close();
                SceneManager.instance.Close();
                SingletonManager<StoryMgr>.instance.GetLevelInfo();
                Singleton<WindowFactory>.instance.CreateWindow(WindowType.StoryWindow);
            },()=> 
            {
                return;
            });
        }
        else if (Singleton<SceneManager>.instance.BattleModel == BattleModel.UnionBoss)
        {
            Util.ShowConfirmAndCancleWindow(Util.GetContent("UnionBossQuitTip"), () =>
            {
                Close();
                SceneManager.instance.Close();
                Singleton<WindowFactory>.instance.CreateWindow(WindowType.MainWindow);
            }, null);
        }
        else if (Singleton<SceneManager>.instance.BattleModel == BattleModel.UnionFight)
        {
            Util.ShowConfirmAndCancleWindow(Util.GetContent("UnionBattleQuitTip"), () =>
            {
                Close();
                SceneManager.instance.Close();
                Singleton<WindowFactory>.instance.CreateWindow(WindowType.MainWindow);
            }, null);
        }

    }
    /// <summary>
    /// Set once the clock has turned red this battle.
    /// </summary>
    private bool m_isOverTime;
    /// <summary>
    /// True while the free guide-step bomb is unused.
    /// </summary>
    private bool m_noviceBomb;

    /// <summary>
    /// While loading, it only advances the slider if PreLoadPrefab has finished, then returns.
    /// After that it picks up the hero and monster, runs the scene update, and stops unless
    /// fighting. While fighting, it updates the clock, returns when paused (except in the slide
    /// guide), drains the dying bar, handles touch, and mirrors the bomb fill.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (m_isLoading)
        {
            if (m_isFinishLoading)
            {
                m_loadingTime += Time.deltaTime;
                m_loadingSlider.value = m_loadingTime / m_totalLoadTime;
                // Same finish as in PreLoadPrefab. Clearing both flags makes PrepareFight run
                // once.
                if (m_loadingTime >= m_totalLoadTime)
                {
                    m_isFinishLoading = false;
                    m_isLoading = false;
                    m_loadingPanel.SetActive(false);
                    PrepareFight();
                }
            }
            return;
        }
        if (m_hero == null)
        {
            m_hero = SceneManager.instance.Hero;
        }
        if (m_monster == null)
        {
            m_monster = SceneManager.instance.Monster;
            if (m_monster != null)
            {
                // This monster lookup runs only while m_monster is null. During the battle guide
                // against the boss whose ID matches the FORBidHeroMoveBossid config, the bomb and
                // pause buttons are hidden. OnGuide shows the bomb again at step 2.
                if (m_monster.ID == Singleton<ConstConfigBaseManager>.instance.Find((int)ConstConfig.FORBidHeroMoveBossid, -1, -1, -1).Param)
                {
                    if (SingletonManager<GuideMgr>.instance.IsBattleGuide)
                    {
                        Find("UI/Bomb").SetActive(false);
                        Find("UI/Pause").SetActive(false);
                    }
                }
            }
        }
        SceneManager.instance.Update();
        if (!SceneManager.instance.Fighting)
        {
            return;
        }

        SceneMgr.instance.OnUpdate();
        float leftTime = SceneManager.instance.FightingTime;
       
        // Minutes come from the truncated time and seconds from the rounded time. For example,
        // 125.6 gives minute 2 and RoundToInt 126 % 60 = 6, shown as "02:06".
        int minute = (int)leftTime / 60;
        int second = Mathf.RoundToInt(leftTime)%60;
   
        m_timeTxt.text = string.Format("{0:00}:{1:00}", minute, second);
        // Turns red once FightingTime passes the level limit. m_isOverTime keeps this to a single
        // change.
        if (!m_isOverTime && leftTime > m_standardTime)
        {
            m_timeTxt.color = Color.red;
            m_isOverTime = true;
        }
        // When paused, the rest is skipped unless the battle guide is in its slide step. That way
        // the player's slide can finish that step while the scene is paused.
        if (SceneManager.instance.Pausing)
        {
            //滑动引导时可以继续
            if (!SingletonManager<GuideMgr>.instance.IsBattleGuide || !SingletonWindow<GuideWindow>.instance.SlideGuiding)
            {
                return;
            }

        }
        // Drains the time bar at timeLineReduceSpeed px per second while the dying panel is
        // active.
        if (m_dyingGo.activeSelf)
        {
            (m_leftTimeLine.transform as RectTransform).sizeDelta = new Vector2((m_leftTimeLine.transform as RectTransform).sizeDelta.x - timeLineReduceSpeed * Time.deltaTime,
            (m_leftTimeLine.transform as RectTransform).sizeDelta.y);
        }
        // One finger means normal speed and may end the slide guide step. Zero fingers means slow
        // motion, plus a one-time tip. More than one finger returns before m_touchCount is stored,
        // so the check repeats each frame and hero movement is skipped.
        if (m_touchCount != Input.touchCount)
        {
            if (Input.touchCount == 1)
            {
                SceneManager.instance.Slow(false);
                if (SingletonManager<GuideMgr>.instance.IsBattleGuide && SingletonWindow<GuideWindow>.instance.SlideGuiding)
                {
                    SingletonWindow<GuideWindow>.instance.OverSlideStep();
                }
            }
            else if (Input.touchCount == 0)
            {
                // The AlreadySlowDownTip flag is stored through Util, so the tip appears once
                // across battles. It is not shown during the slide step.
                int t = Util.GetInt("AlreadySlowDownTip");
                if (t == 0 && SingletonWindow<GuideWindow>.instance != null && !SingletonWindow<GuideWindow>.instance.SlideGuiding)
                {
                    //提示慢动作已解锁
                    Util.SetInt("AlreadySlowDownTip", 1);
                    SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("SlowDownTip"));
                }
                SceneManager.instance.Slow(true);

            }
            else if (Input.touchCount > 1)
            {
                return;
            }
            m_touchCount = Input.touchCount;
        }

        if (Input.touchCount == 1)
        {
            // Only a moving single finger drives the hero. During the active slide guide step,
            // movement is held back.
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if(SingletonManager<GuideMgr>.instance.IsBattleGuide&&SingletonWindow<GuideWindow>.instance.SlideGuiding&&SingletonWindow<GuideWindow>.instance.Guiding)
                {
                    return;
                }
                // Ratios that convert screen pixels to the panel's reference size.
                float xScale = Singleton<PanelManager>.instance.RefWidth / Screen.width;
                float yScale = Singleton<PanelManager>.instance.RefHeight / Screen.height;
                // In the dying state the hero follows the finger's absolute position, made
                // relative to the screen centre by subtracting half the reference size. Otherwise
                // it moves by the frame's drag delta.
                if (SceneManager.instance.IsDyingState)
                {
                    m_hero.MoveFollowFinger(new Vector3(Input.GetTouch(0).position.x * xScale, Input.GetTouch(0).position.y * yScale) - new Vector3(Singleton<PanelManager>.instance.RefWidth / 2, Singleton<PanelManager>.instance.RefHeight / 2));
                }
                else
                {
                    m_hero.MoveByDrag(new Vector2(Input.GetTouch(0).deltaPosition.x * xScale, Input.GetTouch(0).deltaPosition.y * yScale));
                }
            }
        }
        if (m_hero != null)
        {
            if (m_hero.m_bomb != null)
            {
                if (m_hero.m_bomb.Bombing)
                {
                    // Mirrors the bomb's remaining rate, and values below float.Epsilon snap to an
                    // empty fill.
                    m_bombDuringImg.fillAmount = (m_hero.m_bomb.BombRate);
                    if (m_hero.m_bomb.BombRate < float.Epsilon)
                    {
                        m_bombDuringImg.fillAmount = 0;
                    }
                }
            }
        }
    }

    public override void OnLateUpdate()
    {
        // Passes Unity's late-update phase on to the scene each frame.
        SceneManager.instance.LastUpdate();


    }

    public override void OnShow(params object[] param)
    {
        // Sorting orders are set before base.OnShow. The icons load asynchronously, and each
        // callback ignores a missing sprite.
        SetSortingOrder();
        Input.multiTouchEnabled = true;
        if (SingletonManager<GuideMgr>.instance.IsBattleGuide)
        {
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.GuideWindow, null, false, null);
        }
        m_hero = SceneManager.instance.Hero;
        Main.ResManager.LoadImage("head", SingletonManager<UserMgr>.instance.SelectRole.ToString(), objs =>
        {
            if (objs[0] == null)
                return;
            m_heroIcon.sprite = objs[0] as Sprite;
        });
        string iconStr = SingletonManager<SkillMgr>.instance.IconName[(SkillID)SingletonManager<SkillMgr>.instance.CurrentSkill];
        Main.ResManager.LoadImage("skillicon", iconStr, objs =>
        {
            if (objs[0] == null)
                return;
            Find<Image>("UI/Bomb/Btn").sprite = objs[0] as Sprite;
        });

        base.OnShow(param);



        // The time limit and boss name come from the level found by CurStoryID.
        HurdleLevelBase lvBase = Singleton<HurdleLevelBaseManager>.instance.Find(SceneManager.instance.CurStoryID, -1, -1, -1);
        m_standardTime = lvBase.StandardTime;
        RoleBase rBase = Singleton<RoleBaseManager>.instance.Find(lvBase.BossID, -1, -1, -1);
        Find<Text>("UI/MonsterInfo/Name").text = rBase.FontName;
        if (SceneManager.instance.BattleModel == BattleModel.UnionBoss)
        {
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.UnionBossRankWindow);
        }
        m_dyingGo.SetActive(false);
        //炸弹按钮设置位置
        if (Util.HasKey("BtnOnLeft"))
        {
            if (Util.GetInt("BtnOnLeft") != 0)
            {
                Find<RectTransform>("UI/Bomb").anchoredPosition = new Vector2(-541, -238);
            }
            else
            {
                Find<RectTransform>("UI/Bomb").anchoredPosition = new Vector2(541, -238);
            }
        }
        else
        {
            Find<RectTransform>("UI/Bomb").anchoredPosition = new Vector2(541, -238);
        }
    }

    public override void OnClose()
    {
        // Restores menu music and closes SceneMgr. It stops every coroutine on Main.Mono,
        // including PreLoadPrefab, BeginFight and DelayToWin if running. It also pauses the HP
        // fade, turns off multi-touch, and unloads the same bundle list PreLoadPrefab loaded.
        base.OnClose();
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.MainBGM);

        Singleton<SceneMgr>.instance.Close();
        Main.Mono.StopAllCoroutines();
        m_tweenHp.Pause();
        Input.multiTouchEnabled = false;
        int level = Singleton<HurdleLevelBaseManager>.instance.Find(Singleton<SceneManager>.instance.CurStoryID, -1, -1, -1).Lv;
        if (!Singleton<ScenePreLoad>.instance.preloadMap.ContainsKey(level))
        {
            return;
        }
        for (int i = 0; i < Singleton<ScenePreLoad>.instance.preloadMap[level].Count; i++)
        {
            Main.ResManager.UnLoadAssetBundle(Singleton<ScenePreLoad>.instance.preloadMap[level][i]);
        }
    }

    private void SetHeroHpRate(float rate)
    {
        // The mask slides left by the missing share and the fill slides right by the same amount,
        // so the fill stays put on screen while the mask clips it. Rate 1 gives 0. Rate 0.5 gives
        // -108, with the fill at +108. Rate 0 gives -216.
        float offsetX = m_zeroPointOffsetX * (1 - rate);
        m_heroMaskRt.anchoredPosition = new Vector2(offsetX, m_heroMaskRt.anchoredPosition.y);
        m_heroHpRt.anchoredPosition = new Vector2(-offsetX, m_heroHpRt.anchoredPosition.y);
    }

    private void SetHeroHpFadeRate(float rate)
    {
        // Works like SetHeroHpRate for the trailing fade bar, and does nothing if either fade
        // transform is missing.
        if (m_heroFadeMaskRt == null || m_heroFadeHpRt == null)
        {
            return;
        }
        float offsetX = m_zeroPointOffsetX * (1 - rate);
        m_heroFadeMaskRt.anchoredPosition = new Vector2(offsetX, m_heroFadeMaskRt.anchoredPosition.y);

        m_heroFadeHpRt.anchoredPosition = new Vector2(-offsetX, m_heroFadeHpRt.anchoredPosition.y);
    }

    public void SetHeroHP(int hp, int max)
    {

        // The main bar jumps to hp/max right away. The fade bar tweens from the old rate to the
        // new one over (old − new) × 4 seconds, so 1.0 → 0.75 takes 1 s and leaves a trailing
        // band. m_tweenHp keeps the tween for OnClose.
        float lastRate = m_heroHPRate;
        m_heroHPRate = (float)hp / (float)max;
        SetHeroHpRate(m_heroHPRate);
        float during = (lastRate - m_heroHPRate) * 4;
        m_tweenHp = DOVirtual.Float(lastRate, m_heroHPRate, during, (float value) =>
        {
            SetHeroHpFadeRate(value);
        });
    }
    private Tweener m_tweenHp;
    public void SetMonsterHP(int hp, int max)
    {
        // The fill is hp/max, so 50 of 200 gives 0.25.
        m_monsterHpImg.fillAmount = (float)hp / (float)max;
    }

    public void SetGold()
    {
        // Formats GoldManager's current gold with the localized "Gold2" text.
        m_goldTxt.text = string.Format(Util.GetContent("Gold2"), Singleton<GoldManager>.instance.GoldNum);
    }


    public void SetBtnsShow(bool show)
    {

        // Ignored while the window object is missing or inactive.
        if (m_gameObject == null)
            return;
        if (!m_gameObject.activeSelf)
            return;
        Find("UI/Bomb").SetActive(show);

    }

    public void ShowRelive(int reliveCount)
    {
        // Pauses the scene and shows the relive panel, title window and mask. A player who has not
        // paid and has already revived (reliveCount > 0) gets a disabled Sure button and the "Die"
        // text.
        Singleton<SceneManager>.instance.Pause();
        Find("UI/Relive").SetActive(true);
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.TitleWindow);
        Find("Mask").SetActive(true);
        if (!SingletonManager<UserMgr>.instance.Paid && reliveCount > 0)
        {
            Find<Button>("UI/Relive/Sure").interactable = false;
            Find<Text>("UI/Relive/Text").text = string.Format(Util.GetContent("Die"));
        }
        else
        {
            Find<Button>("UI/Relive/Sure").interactable = true;
            // The price item is PropID.StoryRelive at min(ReliveCount, last index), so revives
            // beyond the list reuse its last item.
            int relivePropID = PropID.StoryRelive[Mathf.Min(SceneManager.instance.ReliveCount, PropID.StoryRelive.Count - 1)];
            PropBase propBase = Singleton<PropBaseManager>.instance.Find(relivePropID, -1, -1, -1);
            // The first revive is priced in gold, with an extra line for non-payers. Later revives
            // are priced in diamonds.
            if (reliveCount < 1)
            {
                Find<Text>("UI/Relive/Text").text = string.Format(Util.GetContent("GoldRelive"), propBase.GoldCoin) + (SingletonManager<UserMgr>.instance.Paid ? string.Empty : Util.GetContent("OnlyRelive").Replace("\\n", "\n"));
            }
            else
            {
                Find<Text>("UI/Relive/Text").text = string.Format(Util.GetContent("DiamondRelive"), propBase.Diamond);
            }
        }
    }

    //购买复活品成功
    private void OnSuccessBuyGood(object[] param)
    {
        // Only relive items act here. It revives the hero and raises ReliveCount, which moves the
        // next price along the list. It then hides the relive UI, resumes, and drops an extra bomb
        // float item at the centre.
        int goodsId = Convert.ToInt32(param[0]);
        if (PropID.StoryRelive.Contains(goodsId))
        {
            m_hero.Relive();
            Singleton<SceneManager>.instance.ReliveCount++;


            Find("UI/Relive").SetActive(false);
            Singleton<WindowManager>.instance.CloseWindow(WindowType.TitleWindow);
            Find("Mask").SetActive(false);
            Singleton<SceneManager>.instance.Continue();

            Singleton<FloatItemManager>.instance.ExtraFloat(FloatItemID.Bomb, Vector2.zero);
        }

    }



    #region guide

    //濒死引导
    private void OnDyingGuide(object[] param)
    {
        // The dying event runs guide step 5, and only during the battle guide.
        if (SingletonManager<GuideMgr>.instance.IsBattleGuide)
        {
            SingletonWindow<GuideWindow>.instance.DoStep(5);
        }
    }
    //获得金币引导
    private void OnPickGoldGuide(object[] param)
    {
        if (SingletonManager<GuideMgr>.instance.IsBattleGuide)
        {
            // The gold-pickup event runs guide step 6, and only during the battle guide.
            SingletonWindow<GuideWindow>.instance.DoStep(6);
        }

    }
    private void OnBossSkillGuide(object[] param)
    {
        int bossSkillID = Convert.ToInt32(param[0]);
        if (SingletonManager<GuideMgr>.instance.IsBattleGuide)
        {
            // Maps the boss skill to a guide step, and 0 means there is no step for that skill.
            int step = SingletonManager<GuideMgr>.instance.GetStepIDByBossSkill(bossSkillID);
            Util.Log("BOSS释放技能=>" + bossSkillID + "触发引导:" + step);
            if (step != 0)
            {
                SingletonWindow<GuideWindow>.instance.DoStep(step);
            }

        }
    }

    private void OnGuide(object[] param)
    {
        int step = Convert.ToInt32(param[0]);

        // Shows the bomb button while step 2 is in progress, undoing the hide in OnUpdate.
        if (SingletonWindow<GuideWindow>.instance.IsStepDoing(step) && step == 2)
        {
            Find("UI/Bomb").SetActive(true);
        }
    }
    #endregion


    //异常退出相关
    private void OnLogOut(object[] param)
    {
        Util.Log("战斗中断网了,登出到登录界面");
        HurdleLevelBase hb = Singleton<HurdleLevelBaseManager>.instance.Find(SceneManager.instance.CurStoryID, -1, -1, -1);
        // Records a mission failure under "Normal_" for level Type 1, else "Elite_", plus Lv. For
        // example, Type 1 and Lv 3 give "Normal_3".
        TDGAMission.OnFailed((hb.Type == 1 ? "Normal_" : "Elite_") + hb.Lv, "Lost Connect");
    }

    private void OnApplicationQuit(object[] param)
    {
        Util.Log("战斗中关闭游戏!");
        HurdleLevelBase hb = Singleton<HurdleLevelBaseManager>.instance.Find(SceneManager.instance.CurStoryID, -1, -1, -1);
        // Uses the same mission key as OnLogOut, with the reason "Close App".
        TDGAMission.OnFailed((hb.Type == 1 ? "Normal_" : "Elite_") + hb.Lv, "Close App");
    }




    private void OnSureRelive(GameObject go, PointerEventData data)
    {
        // Does nothing while Sure is disabled. It uses the same price index as ShowRelive.
        if (!Find<Button>("UI/Relive/Sure").interactable)
            return;
        int relivePropID = PropID.StoryRelive[Mathf.Min(SceneManager.instance.ReliveCount, PropID.StoryRelive.Count - 1)];

        PropBase propBase = Singleton<PropBaseManager>.instance.Find(relivePropID, -1, -1, -1);


        // With ReliveCount 0 it checks gold. Later revives check diamonds, and a shortfall also
        // opens the diamond purchase window.
        if (SceneManager.instance.ReliveCount == 0)
        {
            if (SingletonManager<UserMgr>.instance.Gold < propBase.GoldCoin)
            {
                Main.AudioManager.Play(SoundID.LackOfSth);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
                return;
            }
        }
        else
        {
            if (SingletonManager<UserMgr>.instance.Diamond < propBase.Diamond)
            {
                Singleton<WindowFactory>.instance.CreateWindow(WindowType.BuyDiamondWindow);
                Main.AudioManager.Play(SoundID.LackOfSth);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                return;
            }
        }

        // Pays with Gold for the first revive and Money afterwards. The revive itself waits for
        // OnSuccessBuyGood.
        SingletonManager<MarketMgr>.instance.ReqBuy(relivePropID, SceneManager.instance.ReliveCount == 0 ? (int)EnumPayType.Gold : (int)EnumPayType.Money, 1);
    }

    private void OnCancelRelive(GameObject go, PointerEventData data)
    {
        // Closes the relive UI and declares defeat.
        Singleton<WindowManager>.instance.CloseWindow(WindowType.TitleWindow);
        Find("UI/Relive").SetActive(false);
        Find("Mask").SetActive(false);
        SceneManager.instance.Defeated();
    }
    //图标显示思路
    public void SetAtkSpUpIconShow(bool show)
    {
        // Alpha 0 hides the icon and 1 shows it, with the colour kept white.
        if (!show)
        {
            m_atkupImg.color = new Color(1, 1, 1, 0f);
        }
        else
        {
            m_atkupImg.color = new Color(1, 1, 1, 1);
        }

    }
    public void SetShieldIconShow(bool show)
    {
        if (!show)
        {
            m_shieldImg.color = new Color(1, 1, 1, 0f);
        }
        else
        {
            m_shieldImg.color = new Color(1, 1, 1, 1);
        }

    }
    public void SetIronIconShow(bool show)
    {
        if (!show)
        {
            m_ironImg.color = new Color(1, 1, 1, 0f);
        }
        else
        {
            m_ironImg.color = new Color(1, 1, 1, 1);
        }

    }
    //刷新图标
    public void SetAtkUpIconFlash(float rate)
    {
        // Flash alpha never drops below 0.2, so a flashing icon stays visible. Rate 0.05 gives
        // 0.2, and 0.7 gives 0.7.
        m_atkupImg.color = new Color(1, 1, 1, Mathf.Max(0.2f, rate));
    }
    public void SetShieldIconFlash(float rate)
    {
        m_shieldImg.color = new Color(1, 1, 1, Mathf.Max(0.2f, rate));
    }
    public void SetIronIconFlash(float rate)
    {
        m_ironImg.color = new Color(1, 1, 1, Mathf.Max(0.2f, rate));
    }

    private void OnGameOver(object[] param)
    {
        // param[0] must be a bool. A win opens the result window and plays the victory sound. A
        // loss closes the scene, refreshes level info and opens the story window.
        bool isWin = (bool)param[0];
        if (isWin)
        {
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.ResultWindow, null, true, true);
            Main.AudioManager.StopBgm();
            Main.AudioManager.Play(SoundID.Victory);
        }
        else
        {
            SceneManager.instance.Close();
            SingletonManager<StoryMgr>.instance.GetLevelInfo();
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.StoryWindow, null);
        }

    }

    private void OnCollectedGold(object[] param)
    {
        // The win is delayed through the coroutine below.
        m_mono.StartCoroutine(DelayToWin());
    }

    private IEnumerator DelayToWin()
    {
        // After 0.5 s it leaves the dying state and kills the scene's monster.
        yield return new WaitForSeconds(0.5f);
        SceneManager.instance.ExitDyingState();
        SceneManager.instance.Monster.Dead();
    }

    private void OnUseSkill(object[] param)
    {
        // Fires the hero's bomb and refreshes the count label, and does nothing before the hero is
        // known.
        if (m_hero != null)
        {
            m_hero.DoBomb();
            m_bombNum.text = (SingletonManager<SkillMgr>.instance.GetSkillNum(SingletonManager<UserMgr>.instance.SelectRole)).ToString();
        }
    }
}
