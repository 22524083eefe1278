/*
 * Runs one battle from start to end: EnterBattle clears the old battle and loads the scene and
 * roles, BeginFight starts the timer, and Update and LastUpdate drive every loaded, visible object
 * in m_sceneObjList plus the bullet manager each frame. The same list is the one registry that
 * lookups, spawns, removal and Close work on, and m_cacheObjList speeds up lookups by instance ID.
 * Time.timeScale is shared by Slow, Pause/Continue and the dying phase, and each of these checks
 * the others' flags before changing it. The boss's dying phase waits until every dying skill has
 * reported back through OnDyingSkilDone. Victory, Defeated and Relive end or extend the fight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class SceneManager : Singleton<SceneManager>
{
    public static string HEROTAG = "Hero";
    public static string MONSTERTAG = "Monster";

    public static string MONSTERSHELLTAG = "MonsterShell";

    public static string EDGE = "Edge";
    public static string BULLET = "Bullet";
    public static string FLOATITEM = "FloatItem";
    public static string PICKGOLD = "PickGold";
    public static string FIREPOINT = "FirePoint";
    public static string MONSTERDYING = "MonsterDying";
    public static string UNTAGTAG = "Untagged";
    public static string SKILLBLOCK = "SkillBlock";
    public static string SCENEPROPITEM = "ScenePropItem";

    private Hero m_hero;
    private Monster m_monster;

    public List<SceneObject> m_sceneObjList = new List<SceneObject>();
    /// <summary>
    /// Filled lazily by Find and keyed by GameObject instance ID; Destory and Close remove entries
    /// so a reused ID does not return a closed object.
    /// </summary>
    private Dictionary<int, SceneObject> m_cacheObjList = new Dictionary<int, SceneObject>();//缓存场景对象

    public List<SummonMonster> mSummonMonsterList = new List<SummonMonster>();

    private int m_heroSorting;
    private int m_monsterSorting;

    private int m_twinMonsterSorting;

    /// <summary>
    /// 用来携程的对象
    /// </summary>
    private emptyMono emptymono;
    private bool m_fighting;
    private bool m_slow;
    private bool m_pausing;
    /// <summary>
    /// Time scale saved by Pause so Continue can bring it back, for example 0.3 if the battle was
    /// in slow motion.
    /// </summary>
    private float oldScale = 1f;

    private Camera m_camera;

    /// <summary>
    /// 复活次数
    /// </summary>
    private int m_reliveCount;
    private int m_currentStoryID;
    private List<bool> m_evaluate;

    private float m_beginTime;
    private float m_fightingTime;

    private BattleModel m_battleModel;
    /// <summary>
    /// Number of monster dying skills still running; PreDyingState adds to it, OnDyingSkilDone
    /// subtracts, and the dying phase begins when it reaches zero. EnterBattle resets it to zero.
    /// </summary>
    private int m_castDyingSkillCount;
    private bool isDyingState;
    private bool isPreDyingState;


    public int HeroSortingOrder
    {
        get { return m_heroSorting; }
        set { m_heroSorting = value; }
    }

    public int MonsterSortingOrder
    {
        get { return m_monsterSorting; }
        set { m_monsterSorting = value; }
    }

    public int TwinMonsterSortingOrder
    {
        get { return m_twinMonsterSorting; }
        set { m_twinMonsterSorting = value; }
    }

    /// <summary>
    /// 暂停智能定时器更新
    /// </summary>
    public bool Pausing
    {
        get { return m_pausing; }
        set { m_pausing = value; }
    }

    /// <summary>
    /// 复活次数
    /// </summary>
    public int ReliveCount
    {
        get { return m_reliveCount; }
        set { m_reliveCount = value; }
    }

    /// <summary>
    /// 当前战斗的STORYID
    /// </summary>
    public int CurStoryID
    {
        get { return m_currentStoryID; }
    }

    public List<bool> Evaluate
    {
        get { return m_evaluate; }
    }

    /// <summary>
    /// 战斗时间
    /// </summary>
    public float FightingTime
    {
        get { return m_fightingTime; }
    }

    public Hero Hero
    {
        get { return m_hero; }
    }

    /// <summary>
    /// Checks the cache first, then scans the list. A hero also matches on the instance ID of its
    /// m_skillTrans, so a hit reported by that object still resolves to the hero. Every match is
    /// cached, so a second lookup of the same ID skips the scan. Objects whose GameObject is gone
    /// are skipped.
    /// </summary>
    public SceneObject Find(int ID)
    {
        if (m_cacheObjList.ContainsKey(ID))
        {
            return m_cacheObjList[ID];
        }
        for (int i = 0; i < m_sceneObjList.Count; i++)
        {
            if (m_sceneObjList[i].m_gameObject == null)
            {
                continue;
            }
            if (m_sceneObjList[i].m_gameObject.GetInstanceID() == ID)
            {
                m_cacheObjList.Add(ID, m_sceneObjList[i]);
                return m_sceneObjList[i];
            }
            //对于多弹道角色，进程的InstanceID可能会对应不正确
            if(m_sceneObjList[i] is Hero)
            {
                if((m_sceneObjList[i] as Hero).m_skillTrans!=null && (m_sceneObjList[i] as Hero).m_skillTrans.gameObject.GetInstanceID() == ID)
                {
                    m_cacheObjList.Add(ID, m_sceneObjList[i]);
                    return m_sceneObjList[i];
                }
            }
        }
        return null;
    }

    public void RemoveSobj(SceneObject sobj)
    {
        if (m_sceneObjList.Contains(sobj))
        {
            m_sceneObjList.Remove(sobj);
        }
    }

    /// <summary>
    /// Matches on the Character ID, not on the instance ID, and only looks at Monster or Hero
    /// objects. When several share the ID, the first in list order is returned.
    /// </summary>
    public Character FindCharacter(int ID)
    {
        for (int i = 0; i < m_sceneObjList.Count; i++)
        {
            if (m_sceneObjList[i] is Monster || m_sceneObjList[i] is Hero)
            {
                if ((m_sceneObjList[i] as Character).ID == ID)
                {
                    return m_sceneObjList[i] as Character;
                }
            }
        }

        return null;
    }

    public Character FindCharacterByInstanceID(GameObject go)
    {
        var instanceId = go.GetInstanceID();
        for (int i = 0; i < m_sceneObjList.Count; i++)
        {
            if (m_sceneObjList[i] != null 
                && m_sceneObjList[i].m_trans != null 
                && m_sceneObjList[i].m_gameObject.GetInstanceID() == instanceId)
            {
                return m_sceneObjList[i] as Character;
            }
        }
        return null;
    }

    public Transform Parent
    {
        get 
        {
            // When there is no battle window, the object named "SkillEditor(Clone)" is used as the
            // parent instead.
            if (SingletonWindow<BattleWindow>.instance == null)
            {
                return GameObject.Find("SkillEditor(Clone)").transform;
            }
            return SingletonWindow<BattleWindow>.instance.m_gameObject.transform; 
        }
    }

    public Transform GetBulletParent(bool isHight)
    {
        if(isHight)
        {
            return SingletonWindow<BattleWindow>.instance.HigherCanvns;
        }
        return SingletonWindow<BattleWindow>.instance.LowerCanvas;
    }

    public Monster Monster
    {
        get { return m_monster; }
    }

    public bool Fighting
    {
        get { return m_fighting; }
    }

    public Camera Camera
    {
        get
        {
            if (m_camera == null)
            {
                // Looked up by name once and then kept, so the "GUICamera" object must exist at
                // the first call.
                m_camera = GameObject.Find("GUICamera").GetComponent<Camera>();
            }
            return m_camera;
        }
    }

    public emptyMono Emptymono
    {
        get
        {
            if(emptymono == null)
            {
                // Created on first use by adding the component to the object named "Main". It runs
                // the battle coroutines and is stopped in Close.
                emptymono = GameObject.Find("Main").AddComponent<emptyMono>();
            }

            return emptymono;
        }
    }

    public BattleModel BattleModel
    {
        get { return m_battleModel; }
    }

    public bool IsPreDyingState
    {
        get
        {
            return isPreDyingState;
        }
    }

    /// <summary>
    /// Asks every Monster in the list to cast its dying skills and adds up how many started. If
    /// none started, the dying phase begins at once. Otherwise it waits for OnDyingSkilDone to
    /// count them down.
    /// </summary>
    public void PreDyingState()
    {
        isPreDyingState = true;
        foreach (SceneObject sceneObj in m_sceneObjList)
        {
            if (sceneObj is Monster)
            {
                m_castDyingSkillCount += (sceneObj as Monster).DoDyingSkill();
            }
        }
        if (m_castDyingSkillCount == 0)
        {
            DoDyingState();
        }
    }

    /// <summary>
    /// Stops bullets, skills and the scene, hides the battle buttons, turns off multi-touch and
    /// forces normal speed, so slow motion does not carry into the dying phase.
    /// </summary>
    private void DoDyingState()
    {
        isDyingState = true;
        isPreDyingState = false;
        Singleton<DyingControl>.instance.InitDyingState();
        Singleton<BulletManager>.instance.Close();
        Singleton<SkillManager>.instance.Close();
        this.Hero.EnterDyingState();
        SingletonWindow<BattleWindow>.instance.SetBtnsShow(false);
        Singleton<SceneMgr>.instance.Stop();
        Input.multiTouchEnabled = false;
        Time.timeScale = 1.0f;
        Util.Log("DoDyingState" + Time.timeScale);

        // The UI guide event fires only when the boss's ID equals the Param of config entry 20.
        if (this.Monster.ID == Singleton<ConstConfigBaseManager>.instance.Find((int)ConstConfigType.BossID).Param)
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnDyingGuide);
        }
    }

    public void OnDyingSkilDone()
    {
        // Each finished dying skill calls this once. With three skills cast, the third call brings
        // the count from 1 to 0 and starts the dying phase.
        m_castDyingSkillCount--;
        if (m_castDyingSkillCount == 0)
        {
            DoDyingState();
        }
    }

    public bool IsDyingState
    {
        get
        {
            return isDyingState;
        }
    }

    /// <summary>
    /// Every step is guarded against missing objects because Close calls this even when no battle
    /// is running.
    /// </summary>
    public void ExitDyingState()
    {
        isDyingState = false;
        if (this.Hero != null && this.Hero.m_gameObject != null)
        {
            this.Hero.ExitDyingState();
        }
        if (SingletonWindow<BattleWindow>.instance != null)
        {
            SingletonWindow<BattleWindow>.instance.SetBtnsShow(true);
        }
        if (Singleton<SceneMgr>.instance != null)
        {
            Singleton<SceneMgr>.instance.Start();
        }
        Input.multiTouchEnabled = true;
        Time.timeScale = 1.0f;
    }

    public void BombDamage(int damage, GameObject go)
    {
        // If the hit GameObject is not a registered object, it tries the parent instance ID that
        // CharacterManager gives for it. If neither is found, it does nothing.
        var target = (Character)Find(go.GetInstanceID());

        if (target == null)
        {
            target = (Character)Find(Singleton<CharacterManager>.instance.GetParentInstanceID(go.GetInstanceID()));
        }
        if (target == null)
        {
            return;
        }

        Util.LogForMaple("{0} boomDmaage", target.ID);

        (target as Monster).Damage(damage, Character.DamageType.Bullet, true);
    }

    public void Slow(bool isSlow)
    {
        // Slow motion is ignored during the slide step of the battle guide, forced off during the
        // dying phase, and left alone while paused, so that Continue can restore the saved scale.
        if (SingletonManager<GuideMgr>.instance.IsBattleGuide && SingletonWindow<GuideWindow>.instance.SlideGuiding)
        {
            return;
        }

        if (isDyingState)
        {
            Time.timeScale = 1;
            return;
        }
        if (Pausing)
        {
            return;
        }
        // Repeated calls with the same value return early, so Time.timeScale is only written when
        // the slow state changes.
        if (m_slow == isSlow)
        {
            return;
        }
        m_slow = isSlow;
        if (m_slow)
        {
            // The slow switch counts as on when the key has never been saved or is saved as
            // non-zero. When it is on, slow motion runs at 0.3 speed; when it is off, slow motion
            // keeps normal speed.
            bool bDefaultOn = !Util.HasKey("SlowSwitch") || Util.GetInt("SlowSwitch", 0) != 0;
            Time.timeScale = bDefaultOn ? 0.3f : 1f;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// 加载角色
    /// </summary>
    /// <param name="roleID"></param>
    /// <param name="func">角色资源回调函数</param>
    public void LoadRole(int roleID, Action<UnityEngine.Object[]> func = null)
    {
        RoleBase roleBase = Singleton<RoleBaseManager>.instance.Find(roleID);
        if (roleBase == null)
        {
            return;
        }
        string abName = roleBase.PrefabName.ToLower();
        string assetName = abName;

        if (roleBase.RoleType == (int)RoleType.MAIN)
        {
            m_hero = new Hero();
            Hero.ID = roleID;
            m_sceneObjList.Add(Hero);
            m_hero.abName = abName;
            if (func == null)
            {
                Main.ResManager.LoadPrefab(abName, assetName, Hero.OnLoad);
            }
            else
            {
                Main.ResManager.LoadPrefab(abName, assetName, func);
            }
        }
        if(roleBase.RoleType == (int)RoleType.RoleType_MonsterDying)
        {
            m_monster = new Monster();
            Monster.ID = roleID;
            m_sceneObjList.Add(m_monster);
            m_monster.abName = abName;
            if (func == null)
            {
                Main.ResManager.LoadPrefab(abName, assetName, m_monster.OnLoad);
            }
            else
            {
                Main.ResManager.LoadPrefab(abName, assetName, func);
            }
        }
        if(roleBase.RoleType == (int)RoleType.TRANSFORM)
        {
            if (func == null)
            {
                Main.ResManager.LoadPrefab(abName, assetName, Hero.OnLoad);
            }
            else
            {
                Main.ResManager.LoadPrefab(abName, assetName, func);
            }
        }
    }

    /// <summary>
    /// 继续当前打BOSS关卡时变身的情况
    /// </summary>
    /// <param name="roleID"></param>
    /// <param name="twinMonster"></param>
    public void ReLoadMonster(int roleID, List<TwinMonster> twinMonster)
    {
        RoleBase roleBase = Singleton<RoleBaseManager>.instance.Find(roleID);
        if (roleBase == null)
        {
            return;
        }
        string abName = roleBase.PrefabName.ToLower();
        string assetName = abName;

        if (roleBase.RoleType == (int)RoleType.RoleType_MonsterDying)
        {
            Monster newMonster = new Monster();
            if (twinMonster != null)
                newMonster.twinMonster = twinMonster;
            newMonster.ID = roleID;
            m_sceneObjList.Add(newMonster);
            newMonster.abName = abName;
            newMonster.bornPos = m_monster.m_trans.localPosition;
            newMonster.SetHealtheRate(m_monster.HpRate);
            m_monster = newMonster;
            Main.ResManager.LoadPrefab(abName, assetName, m_monster.OnLoad);
        }
    }
     /// <summary>
     /// 召唤怪加载
     /// </summary>
     /// <param name="roleID"></param>
     /// <param name="func"></param>
    public void LoadSummonMonster(int roleID, Action<SummonMonster> func)
    {
        // No monster is summoned during the dying phase.
        if (isDyingState)
        {
            return;
        }
        RoleBase roleBase = Singleton<RoleBaseManager>.instance.Find(roleID);
        if (roleBase == null)
        {
            return;
        }
        string abName = roleBase.PrefabName.ToLower();
        string assetName = abName;

        if (roleBase.RoleType == 3)
        {
            // A type-3 role with both a master ID and an attach point is loaded as a twin monster
            // on that master instead of as a free summon. If the master is not present, an error
            // is logged and nothing is spawned.
            if (roleBase.MasterID != 0 && roleBase.AttachPoint != string.Empty)
            {
                Character master = Singleton<SceneManager>.instance.FindCharacter(roleBase.MasterID);
                if (master != null)
                {
                    LoadTwinMonster(roleBase.RoleID, master as Monster, roleBase.AttachPoint);
                }
                else
                {
                    Util.LogError("LoadTwinMonsterID: can't find master Monster ID:{0} ", roleBase.MasterID);
                }
                return;
            }
            // Free summons are kept in mSummonMonsterList as well as in the scene list, and func
            // is stored for the summon to call once it is set up.
            SummonMonster summonMonster = new SummonMonster();
            summonMonster.ID = roleID;
            m_sceneObjList.Add(summonMonster);
            mSummonMonsterList.Add(summonMonster);
            summonMonster.abName = abName;
            summonMonster.OnInitFunc = func;
            Main.ResManager.LoadPrefab(abName, assetName, summonMonster.OnLoad);
        }

        // Type 5 registers a cooperating monster and also tells MonsterManager to load it by role
        // ID.
        if (roleBase.RoleType == (int)RoleType.Cooperation)
        {
            CooperateMonster cooperateMonster = new CooperateMonster();
            cooperateMonster.ID = roleID;
            m_sceneObjList.Add(cooperateMonster);
            cooperateMonster.abName = abName;
            Singleton<MonsterManager>.instance.LoadCooperaMonster(roleID);
            Main.ResManager.LoadPrefab(abName, assetName, cooperateMonster.OnLoad);
        }
    }


    /// <summary>
    /// 双弹道怪物加载
    /// </summary>
    /// <param name="roleID"></param>
    /// <param name="masterMonster"></param>
    /// <param name="attachPointName"></param>
    public void LoadTwinMonster(int roleID, Monster masterMonster,string attachPointName = "")
    {
        if (IsDyingState)
        {
            return;
        }
        RoleBase roleBase = Singleton<RoleBaseManager>.instance.Find(roleID);
        if (roleBase == null)
        {
            return;
        }
        string abName = roleBase.PrefabName.ToLower();
        string assetName = abName;

        if (roleBase.RoleType == 3)
        {
            // The twin monster takes its spawn position from the current boss's bornPos, so a boss
            // must exist, and keeps its master and attach point for placement.
            TwinMonster twinMonster = new TwinMonster();
            twinMonster.ID = roleID;
            m_sceneObjList.Add(twinMonster);
            twinMonster.abName = abName;
            twinMonster.masterMonster = masterMonster;
            twinMonster.attachPoint = attachPointName;
            twinMonster.bornPos = Monster.bornPos;
            Main.ResManager.LoadPrefab(abName, assetName, twinMonster.OnLoad);
        }
    }


    public List<Character> GetCooprateMonsterList()
    {
        List<Character> monsterList = new List<Character>();
        for (int i = 0; i < m_sceneObjList.Count; i++)
        {
            if (m_sceneObjList[i] is CooperateMonster)
            {
                monsterList.Add(m_sceneObjList[i] as Character);
            }
        }
        return monsterList;
    }

    /// <summary>
    /// The bounds are in local units: |x| up to 700 and |y| up to 410 count as on screen. For
    /// example, (650, -420) is off screen because of y.
    /// </summary>
    public static bool CheckCharacterOnScreen(Character character)
    {
        if (character == null)
        {
            return false;
        }
        if (character.m_trans == null)
        {
            return false;
        }
        if (Mathf.Abs(character.m_trans.localPosition.x) > 700)
        {
            return false;
        }
        if (Mathf.Abs(character.m_trans.localPosition.y) > 410f)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Collects summoned and twin monsters, but not the boss or cooperating monsters.
    /// </summary>
    public List<Character> GetOtherMonsterList()
    {
        List<Character> monsterList = new List<Character>();
        for (int i = 0; i < m_sceneObjList.Count; i++)
        {
            if (m_sceneObjList[i] is SummonMonster || m_sceneObjList[i] is TwinMonster)
            {
                monsterList.Add(m_sceneObjList[i] as Character);
            }
        }
        return monsterList;
    }

    public void Update()
    {
        // Talk keeps running even outside a fight; everything below only runs while fighting.
        Singleton<TalkManager>.instance.Update();

        if (!m_fighting)
        {
            return;
        }

        // Time since BeginFight, measured in level time, so slow motion and pauses change how fast
        // it grows.
        m_fightingTime = Time.timeSinceLevelLoad - m_beginTime;

        Singleton<GoldManager>.instance.Update();
        Singleton<FloatItemManager>.instance.Update();

        // During the dying phase DyingControl replaces the normal object and bullet updates, which
        // freezes the regular battle.
        if (isDyingState)
        {
            Singleton<DyingControl>.instance.Update();
        }
        else
        {
            // Uses an index loop reading Count each pass, so objects added during an update are
            // also updated in the same frame.
            for (int i = 0; i < m_sceneObjList.Count; i++)
            {
                if (m_sceneObjList[i] != null && m_sceneObjList[i].IsLoad && m_sceneObjList[i].IsShow)
                {
                    m_sceneObjList[i].OnUpdate();
                }
            }

            Singleton<BulletManager>.instance.OnUpdate();
        }
    }

    /// <summary>
    /// Runs the late update of the same objects Update drives, but it also runs during the dying
    /// phase.
    /// </summary>
    public void LastUpdate()
    {
        if (!m_fighting)
        {
            return;
        }

        {
            for (int i = 0; i < m_sceneObjList.Count; i++)
            {
                if (m_sceneObjList[i] != null && m_sceneObjList[i].IsLoad && m_sceneObjList[i].IsShow)
                {
                    m_sceneObjList[i].OnLateUpdate();
                }
            }

            Singleton<BulletManager>.instance.OnLateUpdate();
        }
    }

    public void Pause()
    {
        // A second Pause is ignored, so oldScale is not overwritten with 0 and Continue can still
        // restore the real speed.
        if (Pausing)
        {
            return;
        }
        oldScale = Time.timeScale;
        Time.timeScale = 0;
        Pausing = true;
    }

    public void Continue(bool isNormal = false)
    {
        // With isNormal, the game resumes at speed 1 and drops any slow motion saved before the
        // pause.
        Time.timeScale = isNormal ? 1.0f : oldScale;
        Pausing = false;
    }

    /// <summary>
    /// Floats three set items 5 seconds apart. WaitForSeconds uses scaled time, so pausing holds
    /// the schedule back. Close stops this coroutine.
    /// </summary>
    IEnumerator ItemFloat()
    {
        yield return new WaitForSeconds(5);
        Singleton<FloatItemManager>.instance.Float(FloatItemID.AtkUp);

        yield return new WaitForSeconds(5);
        Singleton<FloatItemManager>.instance.Float(FloatItemID.Bomb);

        yield return new WaitForSeconds(5);
        Singleton<FloatItemManager>.instance.Float(FloatItemID.Shield);
    }

    public void EnterBattle(int storyID, List<int> items, BattleModel model = BattleModel.Dungeon)
    {
        m_battleModel = model;
        // Clears any previous battle first, which also resets time scale, windows and all
        // managers.
        Close();

        Time.timeScale = 1.0f;

        m_currentStoryID = storyID;
        // Scene, role, monster, item, gold and talk loading runs in the window-created callback,
        // and the relive count and pause flag are reset there as well.
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.BattleWindow,
            (_params) =>
            {
                HurdleLevelBase table = Singleton<HurdleLevelBaseManager>.instance.Find(m_currentStoryID);
                Singleton<SceneMgr>.instance.LoadScene(table.sceneID);
                LoadRole(SingletonManager<UserMgr>.instance.SelectRole);
                Singleton<MonsterManager>.instance.LoadScene(table.sceneID);
                Singleton<FloatItemManager>.instance.Init(items);
                Singleton<GoldManager>.instance.Init(SingletonManager<UserMgr>.instance.SelectRole);

                Singleton<TalkManager>.instance.Init();

                m_reliveCount = 0;
                Emptymono.StartCoroutine(ItemFloat());
                m_pausing = false;
            }, true);

        // The dying-phase flags and counter are reset here for the new battle.
        m_castDyingSkillCount = 0;
        isDyingState = false;
        isPreDyingState = false;
    }

    /// <summary>
    /// Must be called after loading is done: the hero and boss are used directly, and the fight
    /// timer starts from this moment.
    /// </summary>
    public void BeginFight()
    {
        m_fighting = true;
        Singleton<SceneMgr>.instance.Start();
        Hero.BeginFight();
        Monster.BeginFight();

        m_beginTime = Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// 胜利
    /// </summary>
    public void Victory()
    {
        Util.Log("胜利!");
        m_fighting = false;

        // Winning always earns one star, plus one for finishing faster than StandardTime and one
        // for gold at or above StandardGoldCoin. For example, 45 s against 60 s with 80 gold
        // against 100 gives 2 stars and Evaluate [true, false, true].
        int starCount = 1;

        HurdleLevelBase base_ = Singleton<HurdleLevelBaseManager>.instance.Find(CurStoryID);
        m_evaluate = new List<bool>();
        m_evaluate.Add(true);
        m_evaluate.Add(Singleton<GoldManager>.instance.GoldNum >= base_.StandardGoldCoin);
        m_evaluate.Add(m_fightingTime < base_.StandardTime);

        if (m_fightingTime < base_.StandardTime)
        {
            starCount++;
        }
        if (Singleton<GoldManager>.instance.GoldNum >= base_.StandardGoldCoin)
        {
            starCount++;
        }
        // The guide is reported finished only when this story ID matches config entry 21 and the
        // guide step is still 0.
        int newbieSkillTrialID = Convert.ToInt32(Singleton<ConstConfigBaseManager>.instance.Find(21).Param);
        if (newbieSkillTrialID == m_currentStoryID && SingletonManager<UserMgr>.instance.GuideStep == 0)
        {
            SingletonManager<GuideMgr>.instance.ReqFinishGuide(1);//新手战斗完成
        }
        SingletonManager<BattleMgr>.instance.GameOver(m_currentStoryID,
            true,
            Singleton<GoldManager>.instance.GoldNum,
            starCount);

    }
    /// <summary>
    /// 失败
    /// </summary>
    public void Defeated()
    {
        Util.Log("失败");
        m_fighting = false;
        SingletonManager<BattleMgr>.instance.GameOver(m_currentStoryID,
                    false, Singleton<GoldManager>.instance.GoldNum, 0);

        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnGameOver, false);
    }

    /// <summary>
    /// In dungeons the relive window is shown with the number of relives used so far. In union
    /// modes there is no relive: the battle pauses and the damage dealt is sent.
    /// </summary>
    public void Relive()
    {
        if (BattleModel == BattleModel.Dungeon)
            SingletonWindow<BattleWindow>.instance.ShowRelive(m_reliveCount);
        else
        {
            Singleton<SceneManager>.instance.Pause();
            if (BattleModel == BattleModel.UnionBoss)
            {
                SingletonManager<UnionMgr>.instance.SendBossDamageValue();
            }
            if (BattleModel == BattleModel.UnionFight)
            {
                SingletonManager<UnionMgr>.instance.SendUnionFightDamageValue();
            }
        }
    }

    /// <summary>
    /// 怪物复活
    /// </summary>
    public void MonsterRelife(int health)
    {
        // Revives every Monster-type object except cooperating monsters, giving each the same
        // health value.
        for (int i = 0; i < m_sceneObjList.Count; i++)
        {
            if (m_sceneObjList[i] is Monster && !(m_sceneObjList[i] is CooperateMonster))
            {
                (m_sceneObjList[i] as Monster).Relife(health);
            }
        }
    }

    public void Close()
    {
        // Coroutines are stopped both first and last, so any started while shutting down do not
        // survive.
        Emptymono.StopAllCoroutines();
        if (Singleton<DyingControl>.instance != null)
        {
            ExitDyingState();
        }

        Singleton<WindowManager>.instance.CloseAllWindows();

        // The counter goes back and then forward, so i stays 0; each pass destroys the first
        // object, which Destory removes, until the list is empty.
        for (int i = 0; i < m_sceneObjList.Count; i--, i++)
        {
            Destory(m_sceneObjList[i]);
        }


        m_slow = false;

        m_hero = null;
        m_monster = null;

        m_sceneObjList.Clear();
        m_cacheObjList.Clear();

        m_fighting = false;

        Singleton<BulletManager>.instance.Close();

        Singleton<SkillManager>.instance.Close();
        Singleton<GoldManager>.instance.Close();
        Singleton<TalkManager>.instance.Close();


        Singleton<EffectManager>.instance.Close();
        Singleton<FloatItemManager>.instance.Close();

        Main.AudioManager.Clear();
        Emptymono.StopAllCoroutines();
    }

    /// <summary>
    /// Closes the object, marks a monster as dead, drops its cache entry by instance ID and removes
    /// it from the list. Objects that are not in the list are left alone.
    /// </summary>
    public void Destory(SceneObject sobj)
    {
        int i = m_sceneObjList.IndexOf(sobj);
        if (i != -1)
        {
            if (sobj != null)
            {
                sobj.Close();
                if (sobj is Monster)
                {
                    (sobj as Monster).isAlive = false;
                }
                // An object whose prefab has not loaded yet has no GameObject and no cache entry.
                if (sobj.m_gameObject != null)
                {
                    var instanceId = sobj.m_gameObject.GetInstanceID();
                    if (m_cacheObjList.ContainsKey(instanceId))
                    {
                        m_cacheObjList.Remove(instanceId);
                    }
                }
            }
            m_sceneObjList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Looks the character up by role ID and lets SkillManager drop its skills before the object is
    /// removed.
    /// </summary>
    public void Destory(int sobjID)
    {
        Character chracter = FindCharacter(sobjID);

        if (chracter != null)
        {
            Singleton<SkillManager>.instance.OnCharaterDestory(chracter);
            Destory(chracter);
        }
    }

    /// <summary>
    /// Plays the "GetHit" action once on every monster that has a transform, including summoned and
    /// twin monsters.
    /// </summary>
    public void MonsterGetHit()
    {
        for (int i = 0; i < m_sceneObjList.Count; i++)
        {
            if (m_sceneObjList[i] != null &&  m_sceneObjList[i].m_trans != null && m_sceneObjList[i] is Monster)
            {
                (m_sceneObjList[i] as Monster).PlayAction("GetHit", false, 0);
            }
        }
    }
}
