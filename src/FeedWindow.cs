/*
 * A rule-matching mini-game window. Four animals start at the left ends of four horizontal roads.
 * The player draws branches between neighbouring roads. On Go, each animal runs right along its
 * road and switches roads at every branch it meets, and a round passes only if every animal
 * reaches the food that m_rightAnswer pairs with it. Start resets shared state and calls
 * NextRound. Mouse strokes go through the brush into GenPathway while the state is Drawing.
 * ReadyToGo builds the sorted endpoint lists that FindPath walks, and LetsGo tweens along the
 * result. Collider triggers report arrivals to OnEnterEnd, and then CheckResult either starts the
 * next round or ends the game.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FeedWindow : SingletonWindow<FeedWindow>, IActivity
{
    #region 参数与初始化

    /// <summary>
    /// Gates input and collision handling: only Drawing accepts strokes and only Runing counts
    /// arrivals at the ends; Pause stores the current value in m_oldstate so Resume can put it
    /// back.
    /// </summary>
    private enum GameState
    {
        None,
        Drawing,
        Runing,
        Pausing,
        Checking,
        Over,
    }

    public override string bundle
    {
        get { return "feed"; }
    }

    private GameState m_state;
    private GameState m_oldstate;
    private Timer nextRoundTimer;
    private Timer delayToGO;
    /// <summary>
    /// Starts at -1 so the first NextRound raises it to 0, which also skips the score pop animation
    /// for that first round.
    /// </summary>
    private int m_score = -1;

    /// <summary>
    /// Diamonds charged per drawn branch when clearing; the cost shown and requested is branch
    /// count times this, e.g. 3 branches at 2 gives 6.
    /// </summary>
    private int m_clearUnitPrice = 1;
    /// <summary>
    /// 画线对象
    /// </summary>
    private Brush m_brush;

    /// <summary>
    /// 主节点
    /// </summary>
    private RectTransform m_main;
    /// <summary>
    /// 始
    /// </summary>
    private RectTransform[] m_origins = new RectTransform[4];
    /// <summary>
    /// 始节点初始位置
    /// </summary>
    private List<Vector2> m_originPoss = new List<Vector2>();
    /// <summary>
    /// 终
    /// </summary>
    private RectTransform[] m_ends = new RectTransform[4];
    /// <summary>
    /// 分支范围
    /// </summary>
    private GameObject m_branch;
    /// <summary>
    /// 已有的分支
    /// </summary>
    private List<Pathway> m_pathwayList;
    /// <summary>
    /// 顶点已有分支
    /// </summary>
    private Dictionary<Vector2, Pathway> m_vector2IndexPath;

    /// <summary>
    /// 横向道路
    /// </summary>
    private RectTransform[] m_mainPathway = new RectTransform[4];
    /// <summary>
    /// 区域主路1上已有分支
    /// </summary>
    private List<Pathway> m_area1Path = new List<Pathway>();
    /// <summary>
    /// 区域主路2上已有分支
    /// </summary>
    private List<Pathway> m_area2Path = new List<Pathway>();
    /// <summary>
    /// 区域主路3上已有分支
    /// </summary>
    private List<Pathway> m_area3Path = new List<Pathway>();
    /// <summary>
    /// 每个始节点最终能走到的主路上的节点，已经从左往右排序了
    /// </summary>
    private List<Vector2>[] m_mainpaths;
    /// <summary>
    /// 动画序列
    /// </summary>
    private Sequence[] m_moveSeq = new Sequence[4];
    /// <summary>
    /// Set to 4 when the animals are launched and lowered once per arrival; reaching zero ends the
    /// run.
    /// </summary>
    private int m_moveOverCount;
    /// <summary>
    /// Set true at round start and turned false by the first wrong arrival; nothing in the run sets
    /// it back to true.
    /// </summary>
    private bool m_isRoundSuccess;
    /// <summary>
    /// 移动速度
    /// </summary>
    private float m_moveSpeed = 500f;

    public RectTransform MainRT
    {
        get { return m_main; }
    }
    public RectTransform GetOrigin(int i)
    {
        return m_origins[i];
    }
    public RectTransform GetEnd(int i)
    {
        return m_ends[i];
    }
    public GameObject Branch
    {
        get { return m_branch; }
    }
    /// <summary>
    /// State None keeps OnUpdate from drawing until a round has begun.
    /// </summary>
    public override void OnInit()
    {
        m_brush = new Brush(Find("Brush"));
        m_branch = Find("Main/Branch");
        m_main = Find<RectTransform>("Main");
        m_state = GameState.None;
        base.OnInit();
    }
    /// <summary>
    /// Both maps are keyed by slot index 0-3, matching the origin and end arrays.
    /// </summary>
    private Dictionary<int, Aniamal> m_origins2Animal = new Dictionary<int, Aniamal>();
    private Dictionary<int, Food> m_end2Food = new Dictionary<int, Food>();
    private Dictionary<AnimalType, FoodType> m_rightAnswer = new Dictionary<AnimalType, FoodType>()
    {
        {AnimalType.Cat,FoodType.Fish},
        {AnimalType.Dog,FoodType.Bone},
        {AnimalType.Pig,FoodType.Bun},
        {AnimalType.Rabbit,FoodType.Carrot},
    };
    /// <summary>
    /// Scene nodes use 1-based name suffixes but go into 0-based slots; the origin start positions
    /// are recorded so each launch and round can move the animals back.
    /// </summary>
    public override void OnShow(params object[] param)
    {
        //获取节点
        for (int i = 0; i < 4; i++)
        {
            var num = i + 1;
            m_origins[i] = Find<RectTransform>("Main/Origin" + num);
            m_originPoss.Add(m_origins[i].anchoredPosition);
            m_ends[i] = Find<RectTransform>("Main/End" + num);
            m_mainPathway[i] = Find<RectTransform>("Main/Pathway" + num);
            var meshRen = Find<MeshRenderer>("Flag/" + num);
            meshRen.sortingOrder = this.SortingOrder + 1;
        }
        Find("Go").SetActive(false);
        Find("Clear").SetActive(false);
        Find<Text>("Score").text = "0";
        m_clearUnitPrice = Singleton<PropBaseManager>.instance.Find(PropID.FeedClear, -1, -1, -1).Diamond;
        Find<Text>("Clear/Num").text = 0 + string.Empty;
        base.OnShow(param);
    }

    /// <summary>
    /// The trigger callback is registered on the origin colliders, so OnEnterEnd gets the origin
    /// first and must filter the other object by name.
    /// </summary>
    public override void RegistEvents()
    {
        Register(Find("Clear"), true).onClick = OnClickClear;
        Register(Find("Go"), true).onClick = OnClickGo;
        //注册开始game
        RegistEvent(UIEventType.FeedLoadOver, OnFeedLoadOver);
        //进终点
        for (int i = 0; i < 4; i++)
        {
            var num = i + 1;
            Find<Collider2DToSobj>("Main/Origin" + num).RegisterTriggerEnterFunc(OnEnterEnd);
        }

        RegistEvent(UIEventType.OnSuccessBuyGood,OnSuccessBuyGood);
        base.RegistEvents();
    }

    /// <summary>
    /// Reacts only to a completed FeedClear purchase; after ClearPaths the branch list is empty, so
    /// the cost label drops to 0.
    /// </summary>
    private void OnSuccessBuyGood(object[] param)
    {
        var propid = System.Convert.ToInt32(param[0]);
        if(propid != PropID.FeedClear)
            return;

        //清除
        ClearPaths();
        Find<Text>("Clear/Num").text = m_pathwayList.Count * m_clearUnitPrice + string.Empty;
    }

    private void OnClickClear(GameObject go, UnityEngine.EventSystems.PointerEventData data)
    {
        // Balance is checked only when the player confirms; the purchase quantity is the number of
        // branches, so the price scales the same way as the label.
        Util.ShowConfirmAndCancleWindow(string.Format("是否消耗{0}钻石,清除所画路径",m_pathwayList.Count * m_clearUnitPrice),()=>
        {
            if(SingletonManager<UserMgr>.instance.Diamond < m_pathwayList.Count * m_clearUnitPrice)
            {
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                return;
            }
            //请求消除
            SingletonManager<MarketMgr>.instance.ReqBuy(PropID.FeedClear,(int)EnumPayType.Money,m_pathwayList.Count);
        });
    }
    /// <summary>
    /// Ignores clicks while the 0.4 s launch delay is still running, so one launch is queued at
    /// most.
    /// </summary>
    private void OnClickGo(GameObject go, UnityEngine.EventSystems.PointerEventData data)
    {
        if (delayToGO != null && delayToGO.isRunning)
        {
            return;
        }
        delayToGO = new Timer(0.4f, 1, () =>
        {
            ReadyToGo();
        });
        delayToGO.Start();
        Main.AudioManager.Play(SoundID.FeedBeginRun);
    }
    /// <summary>
    /// Go and Clear appear once this count of FeedLoadOver events reaches zero; NextRound resets it
    /// to 8 for each round.
    /// </summary>
    private int m_loadNum = 8;
    private void OnFeedLoadOver(object[] param)
    {
        m_loadNum--;
        if (m_loadNum == 0)
        {
            Find("Go").SetActive(true);
            Find("Clear").SetActive(SingletonManager<UserMgr>.instance.Paid);
        }
    }
    /// <summary>
    /// 生成路径
    /// </summary>
    /// <param name="list"></param>
    private void GenPathway(List<Vector3> list)
    {
        if (list == null) return;
        // The horizontal limits come from road 0 alone and are applied to every road; any stroke
        // segment with an end outside them is skipped.
        float xMin = m_mainPathway[0].anchoredPosition.x - m_mainPathway[0].rect.width / 2;//主道路x坐标
        float xMax = m_mainPathway[0].anchoredPosition.x + m_mainPathway[0].rect.width / 2;//主道路x坐标
        //交点数，主道路交点
        List<int> index = new List<int>();
        Vector2[] vec = new Vector2[4];
        Vector2[] vec2 = new Vector2[2];
        //遍历 直线分别穿过几条主路
        for (int i = 0; i < list.Count - 1; i++)
        {
            Vector3 start = list[i];
            if (start.x < xMin || start.x > xMax)
                continue;
            Vector3 end = list[i + 1];
            if (end.x < xMin || end.x > xMax)
                continue;
            for (int j = 0; j < m_mainPathway.Length; j++)
            {
                if ((start.y > m_mainPathway[j].anchoredPosition.y && end.y < m_mainPathway[j].anchoredPosition.y) || (start.y < m_mainPathway[j].anchoredPosition.y && end.y > m_mainPathway[j].anchoredPosition.y))
                {
                    vec[index.Count * 2] = start;
                    vec[index.Count * 2 + 1] = end;
                    index.Add(j);
                }
                if (index.Count >= 2)
                {
                    break;
                }
            }
            if (index.Count >= 2)
            {
                break;
            }
        }

        //验证是否合理
        if (index.Count != 2 || vec.Length != 4)
        {
            //插入的时候再次验证，理论上来说，插入的时候不会有阻碍路径走向的情况，所以这里就不验证了
            return;
        }
        //相互之间必须得是紧挨着
        if (Mathf.Abs(index[0] - index[1]) != 1)
        {
            return;
        }
        for (int i = 0; i < index.Count; i++)
        {
            Vector2 vstart = vec[i * 2];
            Vector2 vend = vec[i * 2 + 1];
            //计算直线xy当y等于横向道路的y时的x坐标
            float x;
            // Both endpoints of a vertical segment share one x, so that x is used directly.
            if (vstart.x == vend.x)
            {
                x = vstart.x;
            }
            else
            {
                // Linear interpolation to the road's y: for a segment from (0,100) to (10,0) and a
                // road at y=50, x = 0 - 50*(0-10)/(100-0) = 5.
                x = vstart.x - (vstart.y - m_mainPathway[index[i]].anchoredPosition.y) * (vstart.x - vend.x) / (vstart.y - vend.y);
            }
            vec2[i] = new Vector2(x, m_mainPathway[index[i]].anchoredPosition.y);
        }
        if (vec2.Length < 2)
        {
            return;
        }
        //A总在下标小的主路上，和画线方向无关
        if (index[0] > index[1])
        {
            index.Reverse();
            Array.Reverse(vec2);
        }
        //检测路径就不会发生覆盖的情况
        List<Pathway> pathway;
        // Branches are grouped by band: roads 0-1 go to m_area1Path, 1-2 to m_area2Path, 2-3 to
        // m_area3Path.
        switch (Mathf.Min(index[0], index[1]))//哪一段主路
        {
            case 0:
                pathway = m_area1Path;
                break;
            case 1:
                pathway = m_area2Path;
                break;
            default:
                pathway = m_area3Path;
                break;
        }
        // Rejects a branch that crosses or touches one already in the band, which is the case when
        // its A and B lie on opposite sides of the other's. With an existing A.x=100 and B.x=200,
        // a new 150→120 is rejected, while 150→250 is accepted.
        for (int i = 0; i < pathway.Count; i++)
        {
            Pathway pAway = pathway[i];
            if (vec2[0].x >= pAway.A.x)
            {
                if (vec2[1].x <= pAway.B.x)
                {
                    return;
                }
            }
            if (vec2[0].x <= pAway.A.x)
            {
                if (vec2[1].x >= pAway.B.x)
                {
                    return;
                }
            }
        }

        Pathway newPath = new Pathway(vec2[0], index[0], vec2[1], index[1]);
        m_pathwayList.Add(newPath);
        // Both endpoints map to the same branch, so FindPath can find the branch from whichever
        // end the walker reaches.
        m_vector2IndexPath.Add(vec2[0], newPath);
        m_vector2IndexPath.Add(vec2[1], newPath);
        pathway.Add(newPath);
        Main.AudioManager.Play(SoundID.FeedDraw);

        // Keeps the clear-cost label in step with the branch count.
        Find<Text>("Clear/Num").text = m_pathwayList.Count * m_clearUnitPrice + string.Empty;
    }
    /// <summary>
    /// 准备发车
    /// </summary>
    private void ReadyToGo()
    {
        Find("Go").SetActive(false);
        Find("Clear").SetActive(false);
        for (int i = 0; i < m_origins.Length; i++)
        {
            m_origins[i].anchoredPosition = m_originPoss[i];
        }

        if (m_mainpaths == null)
        {
            m_mainpaths = new List<Vector2>[4];
            for (int i = 0; i < m_mainpaths.Length; i++)
            {
                m_mainpaths[i] = new List<Vector2>();
            }
        }
        else
        {
            for (int i = 0; i < m_mainpaths.Length; i++)
            {
                m_mainpaths[i].Clear();
            }
        }
        // Each branch adds one point to each of its two roads.
        for (int i = 0; i < m_pathwayList.Count; i++)
        {
            //A所在主路添加A
            m_mainpaths[m_pathwayList[i].WhereIsA].Add(m_pathwayList[i].A);
            //B所在主路添加B
            m_mainpaths[m_pathwayList[i].WhereIsB].Add(m_pathwayList[i].B);
        }
        // Sorting by x makes each walker meet branches in left-to-right order.
        Comparison<Vector2> com = (a, b) => { return a.x.CompareTo(b.x); };
        for (int i = 0; i < m_mainpaths.Length; i++)
        {
            m_mainpaths[i].Sort(com);
        }


        List<Vector2>[] paths = new List<Vector2>[4];
        // One arrival is expected from each of the four animals before the run is judged.
        m_moveOverCount = 4;
        for (int i = 0; i < paths.Length; i++)
        {
            paths[i] = FindPath(i);
            m_moveSeq[i] = DOTween.Sequence();
            LetsGo(i, paths[i]);
        }
        m_state = GameState.Runing;
    }
    /// <summary>
    /// 依照最优路径算路
    /// </summary>
    /// <param name="idx">0-3,对齐数组中的下标</param>
    /// <returns></returns>
    private List<Vector2> FindPath(int idx)
    {
        List<Vector2> path = new List<Vector2>();
        //start
        path.Add(m_mainPathway[idx].anchoredPosition - new Vector2(m_mainPathway[idx].rect.width / 2, 0));
        int mainLoop = idx;//当前主路上的下标
        int subIdx = 0;//当前分支上的下标
        // Caps the walk at about 500 crossings so a repeating route cannot loop without end.
        int guard = 500;
        while (subIdx < m_mainpaths[mainLoop].Count)
        {
            Vector2 curPos = m_mainpaths[mainLoop][subIdx];
            path.Add(curPos);
            Pathway pathway;
            m_vector2IndexPath.TryGetValue(curPos, out pathway);
            Vector2 nextPos = pathway.GetOtherPoint(curPos);
            path.Add(nextPos);
            mainLoop = pathway.GetOtherPointIndex(curPos);
            // IndexOf plus one continues right of the arrival point, so branches already left
            // behind on the new road are never taken.
            subIdx = m_mainpaths[mainLoop].IndexOf(nextPos) + 1;

            guard--;
            if (guard < 0)
            {
                break;
            }
        }
        //end
        path.Add(m_mainPathway[mainLoop].anchoredPosition + new Vector2(m_mainPathway[mainLoop].rect.width / 2, m_mainPathway[mainLoop].rect.height / 2));
        return path;
    }

    /// <summary>
    /// Chains one linear tween per waypoint with a duration of distance over speed, e.g. 250 units
    /// at 500 per second takes 0.5 s; the first leg starts from the recorded start position.
    /// </summary>
    private void LetsGo(int index, List<Vector2> path)
    {
        m_origins2Animal[index].Play();
        for (int i = 0; i < path.Count; i++)
        {
            if (i == 0)
            {
                Vector2 vStart = m_originPoss[index];
                float sec = Vector2.Distance(vStart, path[i]) / m_moveSpeed;
                m_moveSeq[index].Append(m_origins[index].DOAnchorPos(path[i], sec).SetEase(Ease.Linear));
            }
            else
            {
                Vector2 vStart = path[i - 1];
                float sec = Vector2.Distance(vStart, path[i]) / m_moveSpeed;
                m_moveSeq[index].Append(m_origins[index].DOAnchorPos(path[i], sec).SetEase(Ease.Linear));
            }
        }
    }
    /// <summary>
    /// The slot comes from the first digit in each object name minus one, e.g. "End3" gives 2;
    /// contacts with objects not named End are ignored.
    /// </summary>
    private void OnEnterEnd(UnityEngine.Object arg1, UnityEngine.Object arg2)
    {
        if (m_state != GameState.Runing) return;
        GameObject origin = arg1 as GameObject;
        GameObject end = arg2 as GameObject;
        if (!end.name.Contains("End")) return;

        int idxOrigin = Convert.ToInt32(Regex.Match(origin.name, @"\d").Value) - 1;
        int idxEnd = Convert.ToInt32(Regex.Match(end.name, @"\d").Value) - 1;

        bool isRight = CheckOneRight(idxOrigin, idxEnd);
        if (m_isRoundSuccess && !isRight)
        {
            m_isRoundSuccess = isRight;
        }
        m_moveOverCount--;
        if (m_moveOverCount == 0)
        {
            //全都结束了
            Main.AudioManager.StopBgm();
            if (m_isRoundSuccess)
            {
                Main.AudioManager.Play(SoundID.FeedRight);
            }
            else
            {
                Main.AudioManager.Play(SoundID.FeedWrong);
            }
            m_state = GameState.Checking;
            CheckResult();
        }

    }
    /// <summary>
    /// Compares the food that the rule table pairs with this animal against the food at the reached
    /// end; a miss turns off that end's green light and plays the animal's failure reaction.
    /// </summary>
    private bool CheckOneRight(int a, int b)
    {
        if (m_rightAnswer[m_origins2Animal[a].Type] == m_end2Food[b].Type)
        {
            m_origins2Animal[a].Yes();
            return true;
        }
        else
        {
            Find("Lights/" + (b + 1) + "/Green").SetActive(false);
            m_origins2Animal[a].No();
            return false;
        }
    }
    /// <summary>
    /// Waits 2 s so the result sounds and reactions can play before moving on or reporting the
    /// score.
    /// </summary>
    private void CheckResult()
    {
        nextRoundTimer = new Timer(2, 1, () =>
        {
            if (m_isRoundSuccess)
            {
                NextRound();
            }
            else
            {
                SingletonWindow<ActivityWindow>.instance.GameOver(ActivityType.Feed, m_score);
            }
        });
        nextRoundTimer.Start();
    }
    /// <summary>
    /// While the mouse button is held during Drawing, the brush collects a stroke; on release the
    /// collected points go to GenPathway, which ignores a null list.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_state == GameState.Drawing)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Change the brush's position to equal the mouse position
                m_brush.GenBrush();
            }
            if (Input.GetMouseButton(0))
            {
                m_brush.Draw();
            }
            if (Input.GetMouseButtonUp(0))
            {
                var re = m_brush.ClearBrush();
                GenPathway(re);
            }
        }
        base.OnUpdate();
    }
    public override void OnClose()
    {
        base.OnClose();
    }
    /// <summary>
    /// Move sequences are null-checked because they exist only after the first launch.
    /// </summary>
    public void Pause()
    {
        if (delayToGO != null)
        {
            delayToGO.Pause();
        }
        m_oldstate = m_state;
        m_state = GameState.Pausing;
        if (nextRoundTimer != null)
        {
            nextRoundTimer.Pause();
        }
        for (int i = 0; i < m_moveSeq.Length; i++)
        {
            m_moveSeq[i]?.Pause();
        }
    }
    public void Resume()
    {
        if (delayToGO != null)
        {
            delayToGO.Resume();
        }
        m_state = m_oldstate;
        if (nextRoundTimer != null)
        {
            nextRoundTimer.Resume();
        }
        for (int i = 0; i < m_moveSeq.Length; i++)
        {
            m_moveSeq[i]?.Play();
        }
    }
    /// <summary>
    /// Disposes every animal and food before clearing, so the next round can add keys 0-3 again.
    /// </summary>
    private void ClearAnimal()
    {
        var it = m_origins2Animal.GetEnumerator();
        while (it.MoveNext())
        {
            it.Current.Value.Dispose();
        }

        var it2 = m_end2Food.GetEnumerator();
        while (it2.MoveNext())
        {
            it2.Current.Value.Dispose();
        }

        m_end2Food.Clear();
        m_origins2Animal.Clear();
    }

    /// <summary>
    /// Disposes the branches, then empties the shared list, the endpoint lookup and all three band
    /// lists together so they stay consistent.
    /// </summary>
    private void ClearPaths()
    {
        for (int i = 0; i < m_pathwayList.Count; i++)
        {
            m_pathwayList[i].Dispose();
        }
        m_vector2IndexPath.Clear();
        m_pathwayList.Clear();
        m_area1Path.Clear();
        m_area2Path.Clear();
        m_area3Path.Clear();
    }

    /// <summary>
    /// 游戏结束时需要清除
    /// </summary>
    private void Clear()
    {
        ClearAnimal();
        ClearPaths();
    }

    #endregion

    #region 游戏规则

    /// <summary>
    /// Raises the score, restarts the music, builds four animals and four matching foods, and
    /// reopens Drawing; branches from earlier rounds stay in place.
    /// </summary>
    private void NextRound()
    {
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.FeedBGM);

        m_score++;
        if (m_score != 0)
        {
            var ts = this.Find<RectTransform>("Score").DOScale(1.5f, 0.1f).SetEase(Ease.InCubic);
            ts.onComplete = () =>
            {
                this.Find<RectTransform>("Score").DOScale(1f, 0.1f).SetEase(Ease.OutCubic);
            };
        }
        Find<Text>("Score").text = m_score + string.Empty;
        Util.Log("下一轮:" + m_score);
        m_state = GameState.Drawing;

        ClearAnimal();
        m_loadNum = 8;
        //生成4个动物头像
        List<int> animals = new List<int>();
        // Difficulty follows the score: rounds 0-2 use 2 distinct animal types, rounds 3-5 use 3,
        // and later rounds use all 4.
        int animalCount = 2;
        if (m_score < 3)
        {
            animalCount = 2;
        }
        else if (m_score < 6)
        {
            animalCount = 3;
        }
        else
        {
            animalCount = 4;
        }
        //确保大于0
        //两个数量不相等
        List<int> animalsType = new List<int>();
        // Picks distinct types by rerolling duplicates; the first animalCount slots get one of
        // each.
        while (animalsType.Count < animalCount)
        {
            int r = UnityEngine.Random.Range(0, 4);
            while (animalsType.Contains(r))
            {
                r = UnityEngine.Random.Range(0, 4);
            }
            animalsType.Add(r);
        }
        for (int i = 0; i < animalsType.Count; i++)
        {
            animals.Add(animalsType[i]);
        }
        int preAnimal = -1;
        // Fills the remaining slots with repeats of chosen types. The second pick is forced away
        // from the first, so with 2 types and 2 extra slots each type appears exactly twice.
        for (int i = 0; i < (4 - animalCount); i++)
        {
            int r = UnityEngine.Random.Range(0, animalsType.Count);
            if (preAnimal == -1)
            {
                preAnimal = r;
            }
            else
            {
                if (r == preAnimal)
                {
                    //为了不和第一个数量重复
                    r = preAnimal == 0 ? 1 : 0;
                }
            }
            animals.Add(animalsType[r]);
        }
        for (int i = 0; i < 4; i++)
        {
            Aniamal animal = new Aniamal((AnimalType)animals[i], i);
            m_origins2Animal.Add(i, animal);
        }
        //生成食物的顺序
        for (int i = 0; i < 4; i++)
        {
            // Each food takes the same integer as one animal and removes it from the list, so the
            // ends get a shuffled set with exactly one food per animal.
            var idx = UnityEngine.Random.Range(0, animals.Count);
            Food food = new Food((FoodType)animals[idx], i);
            m_end2Food.Add(i, food);
            animals.RemoveAt(idx);
        }

        for (int i = 0; i < m_origins.Length; i++)
        {
            m_origins[i].anchoredPosition = m_originPoss[i];
        }
        m_isRoundSuccess = true;
        Find("Go").SetActive(true);
        Find("Clear").SetActive(SingletonManager<UserMgr>.instance.Paid);
    }

    #endregion

    #region IActivity接口方法
    /// <summary>
    /// Branch containers are created here, so GenPathway, ReadyToGo and the clear actions rely on
    /// Start having run first.
    /// </summary>
    public void Start(object[] args)
    {
        SingletonManager<ActivityMgr>.instance.ReqFeedStart();
        m_score = -1;
        m_pathwayList = new List<Pathway>();
        m_vector2IndexPath = new Dictionary<Vector2, Pathway>();
        NextRound();
    }
    /// <summary>
    /// Restores every green light turned off by wrong arrivals, resets the score label, and
    /// disposes all animals, foods and branches.
    /// </summary>
    public void Over()
    {
        for (int i = 0; i < 4; i++)
        {
            Find("Lights/" + (i + 1) + "/Green").SetActive(true);
        }
        Find<Text>("Score").text = "0";
        Clear();
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.ActivityBGM);
    }

    #endregion
}
