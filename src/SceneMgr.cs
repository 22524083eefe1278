/*
 * Builds and scrolls the layered battle scenery of one scene and drops gift packages while it
 * runs. LoadScene looks up the scene data and finds the Back, Middle and Front parents under the
 * battle window. It then creates transparent Image placeholders for each layer, fills them when
 * their sprites finish loading asynchronously, and starts the music and a repeating sound timer.
 * After Start, an external per-frame call to OnUpdate moves every layer left, wraps tiles that
 * leave the screen and counts down to the next package. Sprite names carry layout data in
 * underscore-separated fields: field 1 is a sort order, field 2 a vertical offset, and field 3 an
 * optional repeat count.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SceneMgr : Singleton<SceneMgr>
{
    private SceneBase sceneBase;
    private List<Sprite> m_backgroundBase = new List<Sprite>();
    private Sprite m_midgroundBase;
    private List<Sprite> m_backgroundSpriteList = new List<Sprite>();
    private List<Sprite> m_midgroundSprilteList = new List<Sprite>();
    private List<Sprite> m_frontgounrSpriteList = new List<Sprite>();
    private GameObject m_backgroundParnet;
    private GameObject m_midgroundParnet;
    private GameObject m_fontgroundParent;
    private List<Image> m_backGroundImageList = new List<Image>();
    /// <summary>
    /// Maps each background tile's transform to the part images parented under it, so those parts
    /// can be scattered again when that tile wraps around.
    /// </summary>
    private Dictionary<Transform, List<Image>> m_backGroundPartImageList = new Dictionary<Transform, List<Image>>();
    private List<Image> m_middleGroundImageList = new List<Image>();
    private List<Image> m_middlerGroundPartImageList = new List<Image>();
    private List<Sprite> m_FrontgroundSpriteList = new List<Sprite>();
    private List<Image> m_FontGroundImageList = new List<Image>();
    private bool IsWork = false;
    /// <summary>
    /// Seconds left until the next gift package; it is reset to the scene's FallGoldDelta after
    /// each drop.
    /// </summary>
    private float m_fallGoldDelta;
    private int m_curIdx = 1;
    /// <summary>
    /// Gift IDs for falling packages, consumed from the front, one per drop.
    /// </summary>
    private List<int> m_fallGoldItemIDList = new List<int>();
    /// <summary>
    /// Gift IDs for monster drops, consumed from the front, one per GenMonsterGold call.
    /// </summary>
    private List<int> m_monsterFallItemIDList = new List<int>();
    private int m_sceneID;
    private Timer m_bgmTimer;

    public void SetSceneID(int value)
    {
        m_sceneID = value;
    }

    public void LoadScene(int sceneID)
    {
        // If the lookup fails, the method returns and leaves every field as it was, so nothing is
        // created and no music starts.
        sceneBase = Singleton<SceneBaseManager>.instance.Find(sceneID);

        if (sceneBase == null)
        {
            Util.LogError("can't find scene ID:{0} ", sceneID);
            return;
        }
        m_fallGoldDelta = sceneBase.FallGoldDelta;

        m_backgroundParnet = SingletonWindow<BattleWindow>.instance.m_gameObject.transform.Find("Bg/Back").gameObject;
        if (m_backgroundParnet == null)
        {
            Util.LogError("can't find background parent;");
            return;
        }
        m_midgroundParnet = SingletonWindow<BattleWindow>.instance.m_gameObject.transform.Find("Bg/Middle").gameObject;
        if (m_midgroundParnet == null)
        {
            Util.LogError("can't find background parent;");
            return;
        }

        m_fontgroundParent = SingletonWindow<BattleWindow>.instance.m_gameObject.transform.Find("Bg/Front").gameObject;

        // The added Canvas overrides sorting, so the front layer draws at the order the battle
        // window supplies instead of its parent canvas's order.
        Canvas tmpCanvas = m_fontgroundParent.AddComponent<Canvas>();
        tmpCanvas.overrideSorting = true;
        tmpCanvas.sortingOrder = SingletonWindow<BattleWindow>.instance.GetFrontgroundSortingOrder();

        if (m_fontgroundParent == null)
        {
            Util.LogError("can't find background parent;");
            return;
        }

        // The lists are copied because both queues are consumed with RemoveAt, which would
        // otherwise empty the scene data's own lists.
        m_fallGoldItemIDList = new List<int>(sceneBase.FlyGoldIitemIDList);
        m_monsterFallItemIDList = new List<int>(sceneBase.MonsterGoldFallIDList);

        InitBackground();
        InitMiddleground();
        InitFrontground();
        Singleton<SceneSkillMgr>.instance.LoadFrontBackground(sceneBase.SceneSkill);

        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(sceneBase.SoundID, true);
        // The timer plays TimingCycleSound without looping each time it fires. It is kept in a
        // field so that Close can stop it.
        m_bgmTimer = new Timer(sceneBase.LoopTime, int.MaxValue, () =>
        {
            Main.AudioManager.Play(sceneBase.TimingCycleSound, false);
        }, null);

        m_bgmTimer.Start();
    }

    //初始化背景
    private void InitBackground()
    {
        //有两张同样的背景来进行背景循环
        for (int i = 0; i < 2; i++)
        {
            // Two tiles are placed at x = (i - 1) * 1280, that is -1280 and 0. The wrap in
            // OnUpdate leapfrogs them to keep the strip continuous.
            GameObject go = new GameObject("backImg");
            go.transform.SetParent(m_backgroundParnet.transform);
            go.transform.localPosition = new Vector3((i - 1) * 1280, 0, 0);
            go.transform.localScale = Vector3.one;
            m_backGroundImageList.Add(go.AddComponent<Image>());
            // Images stay fully transparent until their sprite arrives, so an empty Image is not
            // drawn as a white box.
            m_backGroundImageList[i].color = new Color(0, 0, 0, 0);

            for (int j = 0; j < sceneBase.BackgroundPart.Count; j++)
            {
                GameObject partGo = new GameObject("backPartImg");
                partGo.transform.SetParent(go.transform);
                partGo.transform.localPosition = Vector3.zero;
                partGo.transform.localScale = Vector3.one;

                if (!m_backGroundPartImageList.ContainsKey(go.transform))
                {
                    m_backGroundPartImageList.Add(go.transform, new List<Image>());
                }

                // Each tile gets one part image per BackgroundPart entry, indexed by j in the same
                // order.
                m_backGroundPartImageList[go.transform].Add(partGo.AddComponent<Image>());
                m_backGroundPartImageList[go.transform][j].color = new Color(0, 0, 0, 0);
            }

        }

        m_backgroundBase.Clear();

        Main.ResManager.LoadImage(sceneBase.assetName, sceneBase.Background.ToArray(), (objs) =>
        {
            for (int i = 0; i < objs.Length; i++)
            {
                Sprite sprite1 = objs[i] as Sprite;
                m_backgroundBase.Add(sprite1);           
            }

            for (int j = 0; j < 2; j++)
            {
                // The integer Random.Range excludes its upper bound, so any of the
                // Background.Count loaded sprites can be chosen.
                m_backGroundImageList[j].overrideSprite = m_backgroundBase[Random.Range(0, sceneBase.Background.Count)];
                m_backGroundImageList[j].color = Color.white;
                (m_backGroundImageList[j].transform as RectTransform).sizeDelta = new Vector2(m_backGroundImageList[j].overrideSprite.texture.width, m_backGroundImageList[j].overrideSprite.texture.height);
                // y = 360 minus the sprite name's field 2. For a sprite named a_1_200, y is 360 -
                // 200 = 160.
                m_backGroundImageList[j].transform.localPosition = new Vector3((j - 1) * 1280, 360 - int.Parse(m_backGroundImageList[j].overrideSprite.name.Split('_')[2]));
            }
        });


        //小物体初始化 
        if (sceneBase.BackgroundPart.Count == 0)
        {
            return;
        }

        m_backgroundSpriteList = new List<Sprite>();
        m_curIdx = 1;

        Main.ResManager.LoadImage(sceneBase.assetName, sceneBase.BackgroundPart.ToArray(), (objs) =>
        {
            for (int i = 0; i < objs.Length; i++)
            {
                Sprite sprite1 = objs[i] as Sprite;
                m_backgroundSpriteList.Add(sprite1);
            }

            for (int j = 0; j < m_backGroundImageList.Count; j++)
            {
                // Part sprites are scattered only after they have loaded, on both tiles.
                InitBackgroundPart(m_backGroundImageList[j].transform);
            }
        });
    }

    /// <summary>
    /// Assigns a random part sprite to every part image of one tile, sizes it to its texture and
    /// places it at random. It is called on first load and again from OnUpdate each time that tile
    /// wraps.
    /// </summary>
    private void InitBackgroundPart(Transform trans)
    {
        if(sceneBase.BackgroundPart.Count == 0)
        {
            return;
        }

        if(m_backGroundPartImageList.ContainsKey(trans))
        {
            for (int i = 0; i < m_backGroundPartImageList[trans].Count; i++)
            {
                m_backGroundPartImageList[trans][i].overrideSprite = m_backgroundSpriteList[Random.Range(0, m_backgroundSpriteList.Count)];
                m_backGroundPartImageList[trans][i].color = Color.white;
                (m_backGroundPartImageList[trans][i].transform as RectTransform).sizeDelta = new Vector2(m_backGroundPartImageList[trans][i].overrideSprite.texture.width, m_backGroundPartImageList[trans][i].overrideSprite.texture.height);
                // Keeps the part inside the 1280-wide tile. A 280-wide texture gives halfOne = 500
                // and an x in -500..499.
                int halfOne = (1280 - m_backGroundPartImageList[trans][i].overrideSprite.texture.width) / 2;
                // The tile's own local y is subtracted because the part is its child, so the part
                // ends up at 360 minus field 2 relative to the layer parent.
                m_backGroundPartImageList[trans][i].transform.localPosition = new Vector3(Random.Range(-halfOne, halfOne), 360 - int.Parse(m_backGroundPartImageList[trans][i].overrideSprite.name.Split('_')[2]) - trans.localPosition.y);
                // Sibling index = part count minus field 1. With 3 parts, a field 1 of 1 gives
                // index 2 (drawn last, on top) and a field 1 of 3 gives index 0.
                m_backGroundPartImageList[trans][i].transform.SetSiblingIndex(m_backGroundPartImageList[trans].Count - int.Parse(m_backGroundPartImageList[trans][i].overrideSprite.name.Split('_')[1]));
            }
        }
     
    }

    //加载中间地面
    private void InitMiddleground()
    {
        if(sceneBase.MiddleGround.Count == 0)
        {
            return;
        }

        // Collects middle-layer transforms by the sort order in name field 1. Both load callbacks
        // below capture it.
        Dictionary<int, List<Transform>> tmpSortingList = new Dictionary<int, List<Transform>>();

        // Middle entry i owns images i * 2 and i * 2 + 1; the load callback relies on that layout.
        for(int i = 0; i  < sceneBase.MiddleGround.Count; i ++)
        {
            //有两张同样的地面来进行循环
            for (int j = 0; j < 2; j++)
            {
                GameObject go = new GameObject("midImg");
                go.transform.SetParent(m_midgroundParnet.transform);
                go.transform.localPosition = new Vector3((j - 1) * 1280, 0, 0);
                go.transform.localScale = Vector3.one;
                m_middleGroundImageList.Add(go.AddComponent<Image>());
                m_middleGroundImageList[m_middleGroundImageList.Count - 1].color = new Color(0, 0, 0, 0);
            }
        }

        Main.ResManager.LoadImage(sceneBase.assetName, sceneBase.MiddleGround.ToArray(), (objs) =>
        {
            for (int i = 0; i < objs.Length; i++)
            {
                Sprite sprite1 = objs[i] as Sprite;
                // m_midgroundBase ends up holding the last loaded ground sprite.
                m_midgroundBase = sprite1;

                for (int j = 0; j < 2; j++)
                {
                    m_middleGroundImageList[i * 2 + j].overrideSprite = sprite1;
                    m_middleGroundImageList[i * 2 + j].color = Color.white;
                    (m_middleGroundImageList[i * 2 + j].transform as RectTransform).sizeDelta = new Vector2(sprite1.texture.width, sprite1.texture.height);
                    m_middleGroundImageList[i * 2 + j].transform.localPosition = new Vector3((j - 1) * 1280, 360 - int.Parse(sprite1.name.Split('_')[2]));

                    int sortID = int.Parse(sprite1.name.Split('_')[1]);
                    if (!tmpSortingList.ContainsKey(sortID))
                    {
                        tmpSortingList.Add(sortID, new List<Transform>());
                    }
                    tmpSortingList[sortID].Add(m_middleGroundImageList[i * 2 + j].transform);
                }
            }
        });

        for(int i = 0; i < sceneBase.MiddlegroundPart.Count; i ++)
        {
            // The repeat count comes from the configured name's field 3, defaulting to 1. For
            // example, x_2_100_3 creates three images.
            string[] strs = sceneBase.MiddlegroundPart[i].Split('_');
            int repeat = 1;
            if(strs.Length >= 4)
            {
                repeat = int.Parse(strs[3]);
            }
            for(int j = 0; j < repeat; j ++)
            {
                GameObject go = new GameObject("midPartImg");
                go.transform.SetParent(m_midgroundParnet.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                m_middlerGroundPartImageList.Add(go.AddComponent<Image>());
                m_middlerGroundPartImageList[m_middlerGroundPartImageList.Count - 1].color = new Color(0, 0, 0, 0);
            }
        }

        Main.ResManager.LoadImage(sceneBase.assetName, sceneBase.MiddlegroundPart.ToArray(), (objs) =>
        {
            for (int i = 0; i < objs.Length; i++)
            {
                Sprite sprite1 = objs[i] as Sprite;
                m_midgroundSprilteList.Add(sprite1);
            }

            int index = 0;

            for (int i = 0; i < objs.Length; i++)
            {
                int repeat = 1;
                // The repeat count is read again from the loaded sprite's name, and index walks
                // the pre-created images in the same order, so both counts must agree.
                if (m_midgroundSprilteList[i].name.Split('_').Length > 3)
                {
                    repeat = int.Parse(m_midgroundSprilteList[i].name.Split('_')[3]);
                }

                for (int j = 0; j < repeat; j++)
                {
                    m_middlerGroundPartImageList[index].overrideSprite = m_midgroundSprilteList[i];
                    m_middlerGroundPartImageList[index].color = Color.white;
                    (m_middlerGroundPartImageList[index].transform as RectTransform).sizeDelta = new Vector2(m_midgroundSprilteList[i].texture.width, m_midgroundSprilteList[i].texture.height);
                    int halfOne = (1280 - m_midgroundSprilteList[i].texture.width) / 2;
                    // x spans from -halfOne up to 1919, which spreads parts over the visible tile
                    // and the one to its right.
                    m_middlerGroundPartImageList[index].transform.localPosition = new Vector3(Random.Range(-halfOne, 640 + 1280), 360 - int.Parse(m_midgroundSprilteList[i].name.Split('_')[2]));
                    int sortID = int.Parse(m_midgroundSprilteList[i].name.Split('_')[1]);
                    if (!tmpSortingList.ContainsKey(sortID))
                    {
                        tmpSortingList.Add(sortID, new List<Transform>());
                    }
                    tmpSortingList[sortID].Add(m_middlerGroundPartImageList[index].transform);
                    index++;
                }
            }

            int tmpIndex = 0;
            // Keys are read as 1..Count, so sort IDs must run contiguously from 1. Higher IDs
            // receive lower sibling indices and draw behind. Only transforms already added to
            // tmpSortingList are ordered.
            for (int j = tmpSortingList.Count; j > 0; j--)
            {
                for (int i = 0; i < tmpSortingList[j].Count; i++)
                {
                    tmpSortingList[j][i].SetSiblingIndex(tmpIndex);
                    tmpIndex++;
                }
            }
        });
    }

    //加载前景地面
    private void InitFrontground()
    {
        if (sceneBase.FrontGround.Count == 0)
        {
            return;
        }

        // Like the middle ground, front entry i owns images i * 2 and i * 2 + 1, but no depth
        // sorting is applied.
        for (int i = 0; i < sceneBase.FrontGround.Count; i++)
        {
            //有两张同样的地面来进行循环
            for (int j = 0; j < 2; j++)
            {
                GameObject go = new GameObject("frontImg");
                go.transform.SetParent(m_fontgroundParent.transform);
                go.transform.localPosition = new Vector3((j - 1) * 1280, 0, 0);
                go.transform.localScale = Vector3.one;
                m_FontGroundImageList.Add(go.AddComponent<Image>());
                m_FontGroundImageList[m_FontGroundImageList.Count - 1].color = new Color(0, 0, 0, 0);
            }
        }

        Main.ResManager.LoadImage(sceneBase.assetName, sceneBase.FrontGround.ToArray(), (objs) =>
        {
            for (int i = 0; i < objs.Length; i++)
            {
                Sprite sprite1 = objs[i] as Sprite;

                for (int j = 0; j < 2; j++)
                {
                    m_FontGroundImageList[i * 2 + j].overrideSprite = sprite1;
                    m_FontGroundImageList[i * 2 + j].color = Color.white;
                    (m_FontGroundImageList[i * 2 + j].transform as RectTransform).sizeDelta = new Vector2(sprite1.texture.width, sprite1.texture.height);
                    m_FontGroundImageList[i * 2 + j].transform.localPosition = new Vector3((j - 1) * 1280, 360 - int.Parse(sprite1.name.Split('_')[2]));
                }
            }
        });
    }

    public Transform Parent
    {
        get
        {
            return m_backgroundParnet.transform;
        }
    }

    public int SceneID
    {
        get
        {
            return m_sceneID;
        }
        set
        {
            m_sceneID = value;
        }

    }

    /// <summary>
    /// True only after Start and when the scene data enables background movement.
    /// </summary>
    public bool IsBackgroundMoving
    {
        get
        {
            return IsWork && sceneBase.IsBackGroundMove != 0;
        }
    }
    public void Start()
    {
        IsWork = true;
    }

    public void Stop()
    {
        IsWork = false;
    }

    //背景移动
    public void OnUpdate()
    {
        if(!IsWork)
        {
            return;
        }

        if(m_backgroundParnet == null)
        {
            return;
        }

        if(sceneBase.IsBackGroundMove == 0)
        {
            return;
        }

        // Each tile moves left by backSpeed * deltaTime. On reaching -1280 it jumps 2560 to the
        // right: a tile at -1281 lands at 1279, just right of its partner. It also gets a fresh
        // random sprite and re-scattered parts.
        for (int j = 0; j < m_backGroundImageList.Count; j++)
        {
            if (m_backGroundImageList[j].transform.localPosition.x <= -1280)
            {
                m_backGroundImageList[j].transform.localPosition = new Vector3(m_backGroundImageList[j].transform.localPosition.x + 2560, m_backGroundImageList[j].transform.localPosition.y, 0);
                m_backGroundImageList[j].overrideSprite = m_backgroundBase[Random.Range(0,sceneBase.Background.Count)];
                InitBackgroundPart(m_backGroundImageList[j].transform);
            }
            m_backGroundImageList[j].transform.localPosition -= new Vector3(sceneBase.backSpeed * Time.deltaTime, 0);
        }

        for (int j = 0; j < m_middleGroundImageList.Count; j++)
        {
            Transform tmpTrans = m_middleGroundImageList[j].transform;
            if (tmpTrans.localPosition.x <= -1280)
            {
                tmpTrans.localPosition = new Vector3(tmpTrans.localPosition.x + 2560, tmpTrans.localPosition.y, 0);
            }
            tmpTrans.localPosition -= new Vector3(sceneBase.middleSpeed * Time.deltaTime, 0);
        }

        for(int i = 0; i < m_middlerGroundPartImageList.Count; i ++)
        {
            // A middle part wraps once it is fully past the left edge at -640, that is, at x <=
            // -640 minus half its width.
            if(m_middlerGroundPartImageList[i].transform.localPosition.x <= - 640 - m_middlerGroundPartImageList[i].overrideSprite.texture.width / 2)
            {
                int halfOne = (int)(1280 - (m_middlerGroundPartImageList[i].transform as RectTransform).sizeDelta.x) / 2;
                // The part respawns one tile width to the right, within ±halfOne of 1280, and
                // keeps its y.
                m_middlerGroundPartImageList[i].transform.localPosition = new Vector3(Random.Range(1280 - halfOne, 1280 + halfOne), m_middlerGroundPartImageList[i].transform.localPosition.y);
            }
            m_middlerGroundPartImageList[i].transform.localPosition -= new Vector3(sceneBase.middleSpeed * Time.deltaTime, 0);
        }

        for (int j = 0; j < m_FontGroundImageList.Count; j++)
        {
            Transform tmpTrans = m_FontGroundImageList[j].transform;
            if (tmpTrans.localPosition.x <= -1280)
            {
                tmpTrans.localPosition = new Vector3(tmpTrans.localPosition.x + 2560, tmpTrans.localPosition.y, 0);
            }
            tmpTrans.localPosition -= new Vector3(sceneBase.FrontSpeed * Time.deltaTime, 0);
        }

        // A FallGoldDelta of 0 disables drops. The countdown also pauses once the ID queue is
        // empty.
        if (sceneBase.FallGoldDelta != 0)
        {
            if (m_fallGoldItemIDList.Count > 0)
            {
                m_fallGoldDelta -= Time.deltaTime;

                if(m_fallGoldDelta <= 0)
                {
                    GenGoldPackage();

                    m_fallGoldDelta = sceneBase.FallGoldDelta;
                }
            }
        }

    }

    //生成大礼包
    private void GenGoldPackage()
    {
        // In union boss and union fight modes no package is made. The queued ID stays, but
        // OnUpdate still resets the countdown.
        if(Singleton<SceneManager>.instance.BattleModel == BattleModel.UnionBoss ||
            Singleton<SceneManager>.instance.BattleModel == BattleModel.UnionFight)
        {
            return;
        }

        Main.ResManager.LoadPrefab("107", "107", (objs) =>
        {
            if (objs.Length > 0 && objs[0] != null)
            {

                GameObject a = GameObject.Instantiate(objs[0]) as GameObject;
                a.transform.SetParent(SingletonWindow<BattleWindow>.instance.HigherCanvns);
                a.transform.localScale = Vector3.one;

                // The ID is taken from the queue inside the load callback, so it is consumed only
                // when the prefab has actually loaded.
                GiftPackageBase gift = Singleton<GiftPackageBaseManager>.instance.Find(m_fallGoldItemIDList[0]);
                if (gift == null)
                {
                    Util.LogError("can't find giftPackageId:{0}", m_fallGoldItemIDList[0]);
                    // The unknown ID is dropped with its package, so the next ID comes at the next interval.
                    m_fallGoldItemIDList.RemoveAt(0);
                    GameObject.Destroy(a);
                    return;
                }
                m_fallGoldItemIDList.RemoveAt(0);

                // Init must come before Fight, because Init stops motion and Fight places the
                // package and starts it moving.
                a.GetComponent<GoldPackage>().Init(gift.HitNum,gift.ID);
                a.GetComponent<GoldPackage>().Fight();
            }
        });

    }

    //生成地面金币
    public void GenMonsterGold(GameObject go)
    {
        // With an empty queue, a monster drops nothing. Each call spends one ID, including an
        // unknown one.
        if(m_monsterFallItemIDList.Count > 0)
        {
            GiftPackageBase gift = Singleton<GiftPackageBaseManager>.instance.Find(m_monsterFallItemIDList[0]);
            if (gift == null)
            {
                Util.LogError("can't find giftPackageId:{0}", m_monsterFallItemIDList[0]);
                m_monsterFallItemIDList.RemoveAt(0);
                return;
            }
            m_monsterFallItemIDList.RemoveAt(0);
            Singleton<GoldManager>.instance.GenGoldOnPointByGiftID(go.transform.localPosition, gift.ID);
        }
    }

    //大礼包被击中
    public void OnGlodPackageHit(GameObject go)
    {
        // Gold is spawned at the package's position using the gift ID stored by Init, and then the
        // package is destroyed.
        GoldPackage package = go.GetComponent<GoldPackage>();
        Singleton<GoldManager>.instance.GenGoldOnPointByGiftID(go.transform.localPosition, package.m_giftPackageId);

        GameObject.Destroy(go);

        Main.AudioManager.Play(SoundID.GoldPackageExploreSound);
    }

    public void Close()
    {
        // Close relies on a successful LoadScene, since it uses m_bgmTimer and sceneBase.
        m_bgmTimer.Stop();
        m_bgmTimer = null;
        IsWork = false;
        m_sceneID = 0;
        m_backgroundParnet = null;
        m_backgroundBase.Clear();
        for(int i = 0; i   < m_backgroundSpriteList.Count; i ++)
        {
            m_backgroundSpriteList[i] = null;
        }
        m_backgroundSpriteList.Clear();
        m_midgroundBase = null;
        m_midgroundSprilteList.Clear();
        m_frontgounrSpriteList.Clear();
        m_backGroundImageList.Clear();
        m_backGroundPartImageList.Clear();
        m_middleGroundImageList.Clear();
        m_middlerGroundPartImageList.Clear();
        m_FontGroundImageList.Clear();
        m_monsterFallItemIDList.Clear();
        m_FrontgroundSpriteList.Clear();

        Main.ResManager.UnLoadAssetBundle(sceneBase.assetName, true);
    }
}
