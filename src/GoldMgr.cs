/*
 * Spawns coins in UI space, animates them and collects them. GoldManager builds a new Gold wrapper
 * for each coin. The wrapper reuses a pooled GameObject of the same type, or is built from a
 * prefab that Init loads, and Show then scatters it from a spawn point and lets it fall.
 * GoldManager.Update drives the OnUpdate of every active coin. Trigger callbacks decide how a coin
 * ends: touching the pick tag makes it home in on the hero and add its value through GainGold,
 * while touching the edge tag or finishing the fall closes it with no gain. Closing returns the
 * GameObject to its type's pool and removes the coin from the active list.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using DG.Tweening.Core;


public class Gold : SceneObject
{
    /// <summary>
    /// Set once the coin has touched the pick zone, and never cleared on this instance; it stays
    /// fresh per spawn only because GetGold builds a new Gold every time.
    /// </summary>
    bool m_inRange;
    /// <summary>
    /// Scatter tween; while it is playing, both pickup and edge contacts are ignored.
    /// </summary>
    Tweener m_tween;
    Tweener m_tweenToDisappear;
    RectTransform m_rt;
    RectTransform m_targetRt;
    /// <summary>
    /// Value added to the manager's total on pickup; it stays 1 unless SetGoldNum changes it, and
    /// it is negative for poison.
    /// </summary>
    public int goldCount = 1;
    public SkeletonAnimation m_skel;

    public GOLDTYPE m_goldType = GOLDTYPE.SMALL;

    public override void OnInit()
    {
        base.OnInit();
    }

    /// <summary>
    /// The type set here also picks the pool that Recycle returns the object to, so callers that
    /// skip this call leave the coin SMALL with a value of 1.
    /// </summary>
    public void SetGoldNum(GOLDTYPE type)
    {
        m_goldType = type;

        goldCount = 1;
        if (type == GOLDTYPE.BIG)
        {
            goldCount = (int)Singleton<ConstConfigBaseManager>.instance.Find(15).Param;
        }
        if (type == GOLDTYPE.MIDDLE)
        {
            goldCount = (int)Singleton<ConstConfigBaseManager>.instance.Find(16).Param;

        }
        if (type == GOLDTYPE.POIISON)
        {
            goldCount = -(int)Singleton<ConstConfigBaseManager>.instance.Find(17).Param;

        }
    }
    /// <summary>
    /// Trigger events need a Rigidbody2D; gravity and rotation are switched off so that only the
    /// tweens and OnUpdate move the coin. The sorting order is read once here, so pooled objects
    /// keep whatever order was current when they were first loaded.
    /// </summary>
    public override void OnLoad(Object[] objs)
    {
        base.OnLoad(objs);
         CapsuleCollider2D collider = m_gameObject.AddComponent<CapsuleCollider2D>();
        collider.size = new Vector2(30f, 52f);
        collider.isTrigger = true;
        Rigidbody2D rb = m_gameObject.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0f;
        rb.freezeRotation = true;
        m_skel = m_trans.Find("Skeleton").GetComponent<SkeletonAnimation>();
        MeshRenderer mr = m_trans.Find("Skeleton").GetComponent<MeshRenderer>();
        mr.sortingOrder = Singleton<GoldManager>.instance.GoldSortingOrder;
        m_trans.localScale = Vector3.one;
    }
    /// <summary>
    /// Runs each physics step while overlapping. Pausing the fall tween stops it fighting OnUpdate,
    /// which takes over movement once m_inRange is true.
    /// </summary>
    void OnStay(Object obj)
    {
        if (m_inRange)
            return;
        GameObject tmpObj = obj as GameObject;
        if (tmpObj.tag == SceneManager.PICKGOLD)
        {
            if (m_tween.IsPlaying())
                return;
            m_inRange = true;
            m_tweenToDisappear.Pause();
            m_targetRt = SceneManager.instance.Hero.rectTransfrom;
        }
    }

    /// <summary>
    /// Skipping edge contacts during the scatter keeps coins that spawn near an edge from vanishing
    /// before they land.
    /// </summary>
    void OnEnter(Object self, Object obj)
    {
        GameObject tmpObj = obj as GameObject;
        if (tmpObj.tag == SceneManager.EDGE)
        {
            if (m_tween.IsPlaying())
                return;
            // The disappear tween would close the coin a second time when it ends.
            m_tweenToDisappear.Kill();
            Close();
        }
    }
    /// <summary>
    /// Moves at RefWidth × 2 units per second. For example, with a RefWidth of 1280 at 60 fps the
    /// coin advances about 42.7 units per frame and is collected once it is within 40 units of the
    /// hero.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_inRange)
        {
            Vector2 endPos = m_targetRt.anchoredPosition;

            m_rt.anchoredPosition =  Vector2.MoveTowards(m_rt.anchoredPosition, endPos, Singleton<PanelManager>.instance.RefWidth * Time.deltaTime * 2);
            float dis = Vector2.Distance(endPos, m_rt.anchoredPosition);
            if (dis - 40 < float.Epsilon)
            {
                Singleton<GoldManager>.instance.GainGold(this);
                Close();
            }
           
        }
    }


    /// <summary>
    /// Every end of a coin goes through here: pickup, edge, or the end of the fall.
    /// </summary>
    public override void Close()
    {
        m_gameObject.GetComponent<Collider2DToSobj>().Close();                   
        Singleton<GoldManager>.instance.Recycle(this);
    }

    /// <summary>
    /// Callbacks are registered on every Show because a pooled object can come back under a new
    /// Gold. The third DOAnchorPos argument snaps positions to whole numbers during the 0.3 s
    /// scatter.
    /// </summary>
    public void Show(Vector2 start, Vector2 final)
    {
        m_collider.RegisterTriggerEnterFunc(OnEnter);
        m_collider.RegisterTriggerStayFunc(OnStay);

        m_rt = m_gameObject.GetComponent<RectTransform>();
        m_rt.anchoredPosition = start;
        m_skel.state.SetAnimation(0, "Play", true);
        m_gameObject.SetActive(true);
        m_tween = m_rt.DOAnchorPos(final, 0.3f, true).SetEase(Ease.OutCubic);
        m_tween.onComplete = OnDisperseComplete;
    }


    void OnDisperseComplete()
    {
        ///背景移动计算
        float x = Singleton<SceneMgr>.instance.IsBackgroundMoving ? m_rt.anchoredPosition.x - 1280f : (m_rt.anchoredPosition.x);
        // Fall duration by type: big 3–3.6 s, middle 3.9–4.5 s, all others 4.5–7.5 s. Each coin
        // falls 720 units, and its x shifts 1280 units left while the background is moving.
        float time = Random.Range(4.5f, 7.5f);
        if (m_goldType == GOLDTYPE.BIG)
        {
            time = Random.Range(3, 3.6f);
        }
        if (m_goldType == GOLDTYPE.MIDDLE)
        {
            time = Random.Range(3.9f, 4.5f);
        }
        m_tweenToDisappear = m_rt.DOAnchorPos(new Vector2(x, m_rt.anchoredPosition.y - 720), time).SetEase(Ease.InCubic);
        m_tweenToDisappear.onComplete = delegate()
        {
            Close();
        };
    }

    /// <summary>
    /// Only logs; GoldManager.Close calls it for each coin still active.
    /// </summary>
    public void Stop()
    {
        Util.Log("Stop tween");
    }
}


/// <summary>
/// Owns the coin prefabs, one object pool per type, the list of active coins and the running gold
/// total.
/// </summary>
public class GoldManager : Singleton<GoldManager>
{
    GameObject m_s_prefab;
    GameObject m_m_prefab;
    GameObject m_l_prefab;
    GameObject m_poisonPrefab;


    /// <summary>
    /// FIFO pools of inactive GameObjects: Get takes index 0 and Recycle appends.
    /// </summary>
    List<GameObject> m_s_pool;
    List<GameObject> m_m_pool;
    List<GameObject> m_l_pool;
    List<GameObject> m_poisonPool;
    /// <summary>
    /// Active coins; Update ticks them and Recycle removes them.
    /// </summary>
    List<Gold> m_goldLst;

    /// <summary>
    /// Coin IDs start at 1 after Init and increase with every GetGold call.
    /// </summary>
    int m_IDnow;
    int m_gainNum;

    int m_goldSortingOrder;
    public int GoldSortingOrder
    {
        get
        {
            return m_goldSortingOrder;
        }
        set
        {
            m_goldSortingOrder = value;
        }
    }

   
    /// <summary>
    /// Armed by GenGoldFullScreen so that Update raises OnCollectedGold once, after every active
    /// coin has gone.
    /// </summary>
    bool m_beginCheck;

    public int GoldNum
    {
        get
        {
            return m_gainNum;
        }
    }

    /// <summary>
    /// Prefabs arrive through callbacks, so coins must not be spawned before they land; an empty
    /// result leaves that prefab null. Resets the total and the ID counter.
    /// </summary>
    public void Init(int roleId)
    {
        
        m_s_pool = new List<GameObject>();
        m_m_pool = new List<GameObject>();
        m_l_pool = new List<GameObject>();
        m_poisonPool = new List<GameObject>();
        m_goldLst = new List<Gold>();

        m_beginCheck = false;

        ///加载金币ui图
        Main.ResManager.LoadPrefab("gold1", "Gold1", delegate(Object[] objs)
        {
            if (objs.Length == 0)
                return;
            m_s_prefab = objs[0] as GameObject;
        });

        Main.ResManager.LoadPrefab("gold2", "Gold2", delegate(Object[] objs)
        {
            if (objs.Length == 0)
                return;
            m_m_prefab = objs[0] as GameObject;
        });

        Main.ResManager.LoadPrefab("gold3", "Gold3", delegate(Object[] objs)
        {
            if (objs.Length == 0)
                return;
            m_l_prefab = objs[0] as GameObject;
        });

        Main.ResManager.LoadPrefab("gold0", "Gold0", delegate(Object[] objs)
        {
            if (objs.Length == 0)
                return;
            m_poisonPrefab = objs[0] as GameObject;
        });

        m_IDnow = 0;
        m_gainNum = 0;
    }




    /// <summary>
    /// Returns null when the pool for that type is empty.
    /// </summary>
    GameObject Get(GOLDTYPE type)
    {
        GameObject obj = null;

        if (type == GOLDTYPE.POIISON && m_poisonPool.Count > 0)
        {
            obj = m_poisonPool[0];
            m_poisonPool.RemoveAt(0);
        }
        if (type == GOLDTYPE.SMALL && m_s_pool.Count > 0)
        {
            obj = m_s_pool[0];
            m_s_pool.RemoveAt(0);
        }
        if (type == GOLDTYPE.MIDDLE && m_m_pool.Count > 0)
        {
            obj = m_m_pool[0];
            m_m_pool.RemoveAt(0);
        }
        if (type == GOLDTYPE.BIG && m_l_pool.Count > 0)
        {
            obj = m_l_pool[0];
            m_l_pool.RemoveAt(0);
        }

        return obj;
    }



    /// <summary>
    /// Always builds a new Gold. A pooled object only has its references rewired, while an empty
    /// pool leads to OnLoad with the type's prefab.
    /// </summary>
    Gold GetGold(GOLDTYPE type)
    {
        Gold gd = new Gold();
        gd.ID = ++m_IDnow;
        GameObject obj = Get(type);
        if (obj == null)
        {
            ///本地加载
            if (type == GOLDTYPE.SMALL)
            {
                gd.OnLoad(new Object[] { m_s_prefab });
            }
            if (type == GOLDTYPE.MIDDLE)
            {
                gd.OnLoad(new Object[] { m_m_prefab });
            }
            if (type == GOLDTYPE.BIG)
            {
                gd.OnLoad(new Object[] { m_l_prefab });
            }
            if (type == GOLDTYPE.POIISON)
            {
                gd.OnLoad(new Object[] { m_poisonPrefab });
            }
        }
        else
        {
            gd.m_gameObject = obj;
            gd.m_trans = obj.transform;
            gd.m_collider = obj.GetComponent<Collider2DToSobj>();
            gd.m_skel = obj.transform.Find("Skeleton").GetComponent<SkeletonAnimation>();
        }
        return gd;
    }

    /// <summary>
    /// Spawns the package's big, middle, small and poison coin counts in that order. Unlike the
    /// full-screen spawn, this path does not arm the OnCollectedGold check.
    /// </summary>
    public void GenGoldOnPointByGiftID(Vector2 bornPos,int Id)
    {
       
        Main.AudioManager.Play(SoundID.Gold);

        GiftPackageBase package = Singleton<GiftPackageBaseManager>.instance.Find(Id);
        if (package != null)
        {
            float multi = Singleton<ConstConfigBaseManager>.instance.Find(12).Param;

            for (int i = 0; i < package.Big_Num; i++)
            {
                GenGoldInstance(bornPos, GOLDTYPE.BIG);
            }

            multi = Singleton<ConstConfigBaseManager>.instance.Find(11).Param;
            for (int i = 0; i < package.Mid_Num; i++)
            {
                GenGoldInstance(bornPos, GOLDTYPE.MIDDLE);
            }

            for (int i = 0; i < package.Small_Num; i++)
            {
                GenGoldInstance(bornPos, GOLDTYPE.SMALL);
            }

            for (int i = 0; i < package.Poison_num; i++)
            {
                GenGoldInstance(bornPos, GOLDTYPE.POIISON);
            }
        }
    }

    /// <summary>
    /// With int arguments, Random.Range returns ints with an exclusive maximum, so offsets are x in
    /// [-300, 299] and y in [-200, 199]. Poison then adds a float jitter of up to ±200 and ±100.
    /// </summary>
    void GenGoldInstance(Vector2 bornPos, GOLDTYPE type)
    {
        Gold gd = GetGold(type);
        gd.SetGoldNum(type);
        float x = Random.Range(-300, 300);
        float y = Random.Range(-200, 200);

        if (type == GOLDTYPE.POIISON)
        {
            x = Random.Range(x - 200, x + 200);
            y = Random.Range(y - 100, y + 100);
        }
        gd.Show(bornPos, bornPos + new Vector2(x, y));
        m_goldLst.Add(gd);
    }





    /// <summary>
    /// Skips SetGoldNum, so these coins are SMALL with a value of 1. Targets have x from half the
    /// width plus 50 up to 100, and y from 50 up to half the height minus 50.
    /// </summary>
    public void GenGoldLeftScreen(Vector2 bornPos, int num)
    {
       
        Main.AudioManager.Play(SoundID.Gold);
        for (int i = 0; i < num; i++)
        {
            Gold gd = GetGold(GOLDTYPE.SMALL);
            float x = Random.Range(-Singleton<PanelManager>.instance.RefWidth / 2+50, 100);
            float y = Random.Range(50, Singleton<PanelManager>.instance.RefHeight / 2-50);
            Vector2 final = new Vector2(x, y);
            gd.Show(bornPos, final);
            m_goldLst.Add(gd);
        }

    }
    /// <summary>
    /// Arms the collection check even when num is 0 or less and no coin spawns.
    /// </summary>
    public void GenGoldFullScreen(Vector2 bornPos, int num,GOLDTYPE type = GOLDTYPE.SMALL)
    {
      
        Main.AudioManager.Play(SoundID.Gold);
        for (int i = 0; i < num; i++)
        {
            Gold gd = GetGold(type);
            gd.SetGoldNum(type);
            float x = Random.Range(-Singleton<PanelManager>.instance.RefWidth / 2 + 50, Singleton<PanelManager>.instance.RefWidth / 2-50);
            float y = Random.Range(50, Singleton<PanelManager>.instance.RefHeight / 2 - 50);
            Vector2 final = new Vector2(x, y);
            gd.Show(bornPos, final);
            m_goldLst.Add(gd);
        }
        m_beginCheck = true;
    }

    /// <summary>
    /// Config entries 13 and 14 are thresholds. Up to the first, num becomes num small coins; up to
    /// the second, a middle/small split; anything else, including num ≤ 0, takes the three-way
    /// split.
    /// </summary>
    public void GenMonsterDeathGold(Vector2 bornPos, int num)
    {
       
        Main.AudioManager.Play(SoundID.Gold);
      
        if (num > 0 && num <= Singleton<ConstConfigBaseManager>.instance.Find(13).Param)
        {
            GenGoldFullScreen(bornPos, num);
        }
        else if (num > Singleton<ConstConfigBaseManager>.instance.Find(13).Param && num <= Singleton<ConstConfigBaseManager>.instance.Find(14).Param)
        {
            // Keeps num = 10a + b while breaking middles into 10 smalls until there are at least
            // 30 coins. For example, 125 gives 12+5, then 11+15, then 10+25, so 35 coins.
            int a = num / 10;
            int b = num % 10;
            while(a + b <30)
            {
                if(a > 0)
                {
                    --a;
                    b += 10;
                }
                else
                {
                    break;
                }
            }
            GenGoldFullScreen(bornPos, a, GOLDTYPE.MIDDLE);
            GenGoldFullScreen(bornPos,b,GOLDTYPE.SMALL);
        }
        else
        {
            // Keeps num = 50a + 10b + c: a big becomes 4 middles and 10 smalls, and a middle
            // becomes 10 smalls, until there are at least 40 coins. For example, 537 goes 10/3/7,
            // then 9/7/17, then 8/11/27.
            int a = num / 50;
            int b = (num % 50) / 10;
            int c = num % 10;
            while(a + b + c <40)
            {
                if (a > 0)
                {
                    --a;
                    b += 4;
                    c += 10;
                }
                else if(b >0)
                {
                    --b;
                    c += 10; 
                }
                else
                {
                    break;
                }
            }
            GenGoldFullScreen(bornPos, a, GOLDTYPE.BIG);
            GenGoldFullScreen(bornPos, b, GOLDTYPE.MIDDLE);
            GenGoldFullScreen(bornPos, c, GOLDTYPE.SMALL);
        }
    }







    /// <summary>
    /// Uses m_goldType to choose the pool, so SetGoldNum must have run for non-small coins.
    /// </summary>
    public void Recycle(Gold item)
    {
        item.m_gameObject.SetActive(false);
        if (item.m_goldType == GOLDTYPE.POIISON)
        {
            m_poisonPool.Add(item.m_gameObject);
        }
        if (item.m_goldType == GOLDTYPE.SMALL)
        {
            m_s_pool.Add(item.m_gameObject);
        }
        if (item.m_goldType == GOLDTYPE.MIDDLE)
        {
            m_m_pool.Add(item.m_gameObject);
        }
        if (item.m_goldType == GOLDTYPE.BIG)
        {
            m_l_pool.Add(item.m_gameObject);
        }
        m_goldLst.Remove(item);
        item = null;
    }

    public void Update()
    {
        // Backwards, as a collected coin leaves the list.
        for (int i = m_goldLst.Count - 1; i >= 0; i--)
        {
            m_goldLst[i].OnUpdate();
        }
        // Fires only once per armed spawn, because the flag is cleared.
        if (m_beginCheck && m_goldLst.Count == 0)
        {
            m_beginCheck = false;
            EventManager.instance.NotifyUIEvent(UIEventType.OnCollectedGold);
        }
    }

    /// <summary>
    /// Destroys pooled objects, and active coins through SceneManager, then unloads the four
    /// bundles loaded in Init; Init must run again before any further spawns.
    /// </summary>
    public void Close()
    {
        if (m_s_pool != null)
        {
            for (int i = 0; i < m_s_pool.Count; i++)
            {
                GameObject.Destroy(m_s_pool[i]);
            }
            m_s_pool.Clear();
        }
        if (m_m_pool != null)
        {
            for (int i = 0; i < m_m_pool.Count; i++)
            {
                GameObject.Destroy(m_m_pool[i]);
            }
            m_m_pool.Clear();
        }
        if (m_l_pool != null)
        {
            for (int i = 0; i < m_l_pool.Count; i++)
            {
                GameObject.Destroy(m_l_pool[i]);
            }
            m_l_pool.Clear();
        }

        if (m_poisonPool != null)
        {
            for (int i = 0; i < m_poisonPool.Count; i++)
            {
                GameObject.Destroy(m_poisonPool[i]);
            }
            m_poisonPool.Clear();
        }

        if (m_goldLst != null)
        {
            for (int i = 0; i < m_goldLst.Count; i++)
            {
                m_goldLst[i].Stop();
                SceneManager.instance.Destory(m_goldLst[i]);
            }
            m_goldLst.Clear();
        }
        Main.ResManager.UnLoadAssetBundle("gold0");
        Main.ResManager.UnLoadAssetBundle("gold1");
        Main.ResManager.UnLoadAssetBundle("gold2");
        Main.ResManager.UnLoadAssetBundle("gold3");
       
    }

    /// <summary>
    /// The float tip shows the coin's own value even when clamping hides it. For example, a total
    /// of 3 plus a poison value of -5 gives -2, which is clamped to 0.
    /// </summary>
    public void GainGold(Gold gold)
    {
        m_gainNum += gold.goldCount;
        SingletonWindow<BattleWindow>.instance.ShowBattleFloatTip(gold.goldCount, SingletonWindow<BattleWindow>.instance.HeroPos);
        
        if(m_gainNum <= 0)
        {
            m_gainNum = 0;
        }

        Main.AudioManager.Play(SoundID.EatGold);

        SingletonWindow<BattleWindow>.instance.SetGold();
    }




}
