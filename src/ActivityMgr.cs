/*
 * Drives the hall's mini-game events on the client. It sends start, end and ranking requests to
 * the server and turns each reply into cached state, analytics reports and UI events. OnInit must
 * run first, because it binds each reply id to its handler. A leaderboard is fetched once per
 * activity and kept in a public rank list together with that activity's top score. The Eat event
 * tracks its state from server replies, the card draw remembers the paid type until its reply
 * arrives, and the four score games check strength locally and raise OnActivityEnd when the server
 * answers the score (with a failure text when it refuses it).
 */
using Contract.Entity;
using Contract.Hall;
using System;
using System.Collections.Generic;
public class ActivityMgr : SingletonManager<ActivityMgr>
{
    /// <summary>
    /// Top score the server sent with the latest Flap ranking. The next three fields hold the same
    /// for Pick, Search and Feed, and all stay 0 until a ranking reply for that activity arrives.
    /// </summary>
    private int m_flapMaxScore;
    private int m_pickMaxScore;
    private int m_searchMaxScore;
    private int m_feedMaxScore;
    /// <summary>
    /// Leaderboards per activity, filled only by ResultGetActivityRanking. A non-empty list makes
    /// ReqGetActRank skip the request for that activity.
    /// </summary>
    public List<ActRankData> FlapRank = new List<ActRankData>();
    public List<ActRankData> PickRank = new List<ActRankData>();
    public List<ActRankData> SearchRank = new List<ActRankData>();
    public List<ActRankData> FeedRank = new List<ActRankData>();

    public int FlapMaxScroe { get { return m_flapMaxScore; } }
    public int PickMaxScroe { get { return m_pickMaxScore; } }
    public int SearchMaxScroe { get { return m_searchMaxScore; } }
    public int FeedMaxScroe { get { return m_feedMaxScore; } }
    
    #region NetWork
    /// <summary>
    /// Each numeric id is the reply message that the named handler decodes. A handler is called
    /// only for the ids registered here.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        //排名
        Main.NetworkManager.AddListener(228, ResultGetActivityRanking);
        //吃年糕
        Main.NetworkManager.AddListener(202, OnResultLuckDraw);
        Main.NetworkManager.AddListener(204, ResultStartEat);
        Main.NetworkManager.AddListener(206, ResultGetEatBun);
        //掉进水管
        Main.NetworkManager.AddListener(208, ResultWaterPipeStart);
        Main.NetworkManager.AddListener(210, ResultWaterPipeOver);
        //拔萝卜
        Main.NetworkManager.AddListener(212, ResultVegetablesStart);
        Main.NetworkManager.AddListener(214, ResultVegetablesOver);
        //猎兔
        Main.NetworkManager.AddListener(216, ResultRabbitStart);
        Main.NetworkManager.AddListener(218, ResultRabbitOver);
        //喂猪
        Main.NetworkManager.AddListener(224, ResultFeedAnimalStart);
        Main.NetworkManager.AddListener(226, ResultFeedAnimalOver);
    }

    public override void OnDestory()
    {
        base.OnDestory();
    }

    #region 排名
    /// <summary>
    /// 请求获取活动排名
    /// </summary>
    public void ReqGetActRank(int id)
    {
        //1：吃年糕，2：翻神龛（服务器数据暂时传这两个值会返回错误）
        if (id == (int)ActivityType.Eat + 1 || id == (int)ActivityType.Draw + 1)
            return;
        // A non-empty cached board is reused, so each board is requested at most once while its
        // list stays filled.
        if (id == (int)ActivityType.Flap + 1 && FlapRank.Count > 0)
            return;
        if (id == (int)ActivityType.Pick + 1 && PickRank.Count > 0)
            return;
        if (id == (int)ActivityType.Search + 1 && SearchRank.Count > 0)
            return;
        if (id == (int)ActivityType.Feed + 1 && FeedRank.Count > 0)
            return;
        // Flap, Pick, Search, Feed and any other id that passes the checks above reach this
        // request.
        Contract.Hall.GetActivityRankingContract c = new Contract.Hall.GetActivityRankingContract();
        c.ActivityID = id;
        Main.NetworkManager.SendMsg<Contract.Hall.GetActivityRankingContract>((int)ProtocolHall.SC_GetActivityRanking, c);
    }

    void ResultGetActivityRanking(ServerType type, int key, ByteBuffer buffer)
    {
        // Picks the board from the reply's ActivityID and stores its top score, then rebuilds that
        // board.
        var c = Main.NetworkManager.Deserialize<Contract.Hall.ResultGetActivityRankingContract>(buffer);
        List<ActRankData> currRank = null;
        switch (c.ActivityID)
        {
            case (int)ActivityType.Flap + 1:
                m_flapMaxScore = c.Score;
                currRank = FlapRank;
                break;
            case (int)ActivityType.Pick + 1:
                m_pickMaxScore = c.Score;
                currRank = PickRank;
                break;
            case (int)ActivityType.Search + 1:
                m_searchMaxScore = c.Score;
                currRank = SearchRank;
                break;
            case (int)ActivityType.Feed + 1:
                m_feedMaxScore=c.Score;
                currRank = FeedRank;
                break;
        }
        // Clearing before adding keeps a repeated reply from doubling the entries. The entries
        // keep the order in which RankingList sent them.
        currRank.Clear();
        for (int i = 0; i < c.RankingList.Count; i++)
        {
            ActivityRankingEntity ac = c.RankingList[i];
            ActRankData tam = new ActRankData(ac.index, ac.UserID, ac.Name, ac.Score);
            currRank.Add(tam);
        }
        // The UI reads the refreshed lists and top scores after this event.
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshRank);
    }
    #endregion

    #region 吃年糕
    /// <summary>
    /// Starts as NoEatTime and changes only when a ResultStartEat or ResultGetEatBun reply arrives.
    /// </summary>
    private EatState m_eatState = EatState.NoEatTime;
    /// <summary>
    /// 当前吃年糕的状态
    /// </summary>
    public EatState CurrentEatState
    {
        get { return m_eatState; }
    }

    /// <summary>
    /// 是否可以进行吃年糕活动
    /// </summary>
    public bool CanEat
    {
        get
        {
            // The event is open once server time has reached the stored bun time. Equal times
            // count as open.
            return SingletonManager<UserMgr>.instance.BunTime <= Singleton<ServiceTime>.instance.Now;
        }
    }

    /// <summary>
    /// 检测是否可以吃年糕
    /// </summary>
    public void ReqCanEat()
    {
        // Sends a request with no body. The answer sets CurrentEatState in ResultStartEat.
        Main.NetworkManager.SendMsg((int)ProtocolHall.SC_StartEatBun);
    }

    /// <summary>
    /// 请求吃年糕
    /// </summary>
    /// <param name="count"></param>
    public void ReqEatEnd(int count)
    {
        // Sends the tap count from the Eat game. The server's answer is handled in
        // ResultGetEatBun.
        GetEatBunContract c = new GetEatBunContract();
        c.ClickCount = count;
        Main.NetworkManager.SendMsg<Contract.Hall.GetEatBunContract>((int)ProtocolHall.SC_GetEatBun, c);
    }

    /// <summary>
    /// 检测是否可以吃年糕
    /// </summary>
    /// <param name="type"></param>
    /// <param name="key"></param>
    /// <param name="buffer"></param>
    void ResultStartEat(ServerType type, int key, ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<Contract.Hall.ResultStartEatBunContract>(buffer);
        // Result 0 maps to ToEat, 1 to Eaten and 2 to NoEatTime. Any other value leaves the state
        // unchanged, but both UI events still fire.
        switch (c.Result)
        {
            case 0:
                m_eatState = EatState.ToEat;
                break;
            case 1:
                m_eatState = EatState.Eaten;
                break;
            case 2:
                m_eatState = EatState.NoEatTime;
                break;
        }
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUserDataChanged);
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityRefresh);
    }

    /// <summary>
    /// 结束吃年糕
    /// </summary>
    /// <param name="type"></param>
    /// <param name="key"></param>
    /// <param name="buffer"></param>
    void ResultGetEatBun(ServerType type, int key, ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<Contract.Hall.ResultGetEatBunContract>(buffer);
        switch (c.Result)
        {
            case 0:
                m_eatState = EatState.Eaten;
                // The tip is the Eat_Tip template filled with the strength the server granted.
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityEnd, ActivityType.Eat, string.Format(Util.GetContent("Eat_Tip"), c.Strength));
                SingletonManager<UserMgr>.instance.RefreshUserInfo();
                // Stores the next-time value from the reply on UserMgr.EatBunTime, after the user
                // info refresh has been requested.
                SingletonManager<UserMgr>.instance.EatBunTime = c.NextBunTime;
                break;
            case 1:
                SingletonWindow<FloatTipWindow>.instance.Show("获取体力失败");
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityEnd, ActivityType.Eat, "获取体力失败");
                break;
        }

    }
    #endregion

    #region 年糕神殿活动

    /// <summary>
    /// Paid draw type from the last RequestDraw. OnResultLuckDraw reads it to report the right
    /// currency spend.
    /// </summary>
    private int m_drawType;

    /// <summary>
    /// 是否可以进行翻卡活动
    /// </summary>
    public bool CanDraw
    {
        get
        {
            // Free players may draw only with gold, so they need at least 500. Paid players may
            // also draw with 10 diamonds. For example, with 20 gold and 12 diamonds a paid player
            // can draw and a free player cannot.
            if (!SingletonManager<UserMgr>.instance.Paid)      //非付费
            {
                if (SingletonManager<UserMgr>.instance.Gold >= 500)        //金币大于500
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (SingletonManager<UserMgr>.instance.Diamond >= 10||SingletonManager<UserMgr>.instance.Gold>=500)  //钻石够10 或 金币够500
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }

        }
    }

    /// <summary>
    /// 请求翻卡
    /// </summary>
    /// <param name="t"></param>
    public void RequestDraw(int t)
    {
        Contract.Hall.LuckDrawContract c = new Contract.Hall.LuckDrawContract();
        c.Type = t;
        // Stored before sending so that the reply handler can tell which currency was spent.
        m_drawType = t;
        Main.NetworkManager.SendMsg<Contract.Hall.LuckDrawContract>((int)ProtocolHall.SC_LuckDraw, c);
    }

    private void OnResultLuckDraw(ServerType type, int key, ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<Contract.Hall.ResultLuckDrawContract>(buffer);
        switch (c.Result)
        {
            case 0:
                // Type 2 is reported as a 10-diamond purchase and type 1 as 500 gold spent, the
                // same costs that CanDraw checks.
                if (m_drawType == 2)
                {
                    TDGAItem.OnPurchase("DiamondDraw", 1, 10);
                }
                else if (m_drawType == 1)
                {
                    Util.AnalyzeGoldConsume("GoldDraw", 500);
                }
                // Prize type 1 is reported as gold, 2 as strength, 3 as diamonds and 5 under
                // DrawRoleToDiamond. Type 4 reports nothing, and any other type is not reported
                // either.
                switch (c.PrizeInfo.Type)
                {
                    case 1:
                        Util.AnalyzeGoldGain("DrawGainGold", c.PrizeInfo.Prize);
                        break;
                    case 2:
                        Util.AnalyzeStrengthGain("DrawGainStrength", c.PrizeInfo.Prize);
                        break;
                    case 3:
                        TDGAVirtualCurrency.OnReward(c.PrizeInfo.Prize, "DrawGainDiamond");
                        break;
                    case 4:
                        break;
                    case 5:
                        TDGAVirtualCurrency.OnReward(c.PrizeInfo.Prize, "DrawRoleToDiamond");
                        break;
                }
                // The UI gets the prize details only on success.
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnDrawRespone, c.PrizeInfo);
                break;
            case 1:
                // Result 1 raises the draw event without a PrizeInfo argument.
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnDrawRespone);
                break;
            case 2:
                Main.AudioManager.Play(SoundID.LackOfSth);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
                break;
            case 3:
                Main.AudioManager.Play(SoundID.LackOfSth);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                break;
    
        }
        // Runs after every result, failures included, so shown currencies refresh after each draw
        // reply.
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUserDataChanged);
        SingletonManager<UserMgr>.instance.RefreshUserInfo();
    }
    #endregion

    #region 水管飞人
    /// <summary>
    /// 是否可以进行水管飞人活动
    /// </summary>
    public bool CanFlap
    {
        get
        {
            // Flap needs at least 1 strength, while Pick, Search and Feed check for 2. These
            // checks are local only, and the server decides in its replies.
            return SingletonManager<UserMgr>.instance.Strength >= 1;
        }
    }

    /// <summary>
    /// 请求开始水管飞人
    /// </summary>
    public void ReqFlapStart()
    {
        // Pairs with ReqFlapEnd. The start request is sent when the game begins, and the end
        // request carries the final score.
        Main.NetworkManager.SendMsg((int)ProtocolHall.SC_WaterPipeStart);
    }

    /// <summary>
    /// 请求结束水管飞人
    /// </summary>
    /// <param name="score"></param>
    public void ReqFlapEnd(int score)
    {
        WaterPipeOverContract c = new WaterPipeOverContract();
        c.Score = score;
        // The score is the client's own count. What the end event shows depends on the server's
        // Result in ResultWaterPipeOver.
        Main.NetworkManager.SendMsg<Contract.Hall.WaterPipeOverContract>((int)ProtocolHall.SC_WaterPipeOver, c);
    }

    public void ResultWaterPipeStart(ServerType type, int key, ByteBuffer buffer)
    {
        // The start reply is only decoded, and nothing here reads it. The start replies of the
        // other three games work the same way.
        var c = Main.NetworkManager.Deserialize<ResultWaterPipeStartContract>(buffer);
    }

    public void ResultWaterPipeOver(ServerType type, int key, ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<ResultWaterPipeOverContract>(buffer);
        // An accepted score (Result 0) raises OnActivityEnd with the game's rewards; a refused one raises
        // it with the failure as the reward text, so the result panel still opens.
        if (c.Result == 0)
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityEnd,ActivityType.Flap);
        }
        else
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityEnd, ActivityType.Flap, "成绩提交失败");
        }
    }

    #endregion

    #region 拔萝卜
    /// <summary>
    /// 是否可以进行拔萝卜活动
    /// </summary>
    public bool CanPick
    {
        get
        {
            return SingletonManager<UserMgr>.instance.Strength >= 2;
        }
    }

    /// <summary>
    /// 请求开始拔萝卜
    /// </summary>
    public void ReqPickStart()
    {
        // Same start and end pairing as Flap, using the Vegetables messages.
        Main.NetworkManager.SendMsg((int)ProtocolHall.SC_VegetablesStart);
    }

    /// <summary>
    /// 请求结束拔萝卜
    /// </summary>
    /// <param name="score"></param>
    public void ReqPickEnd(int score)
    {
        VegetablesOverContract c = new VegetablesOverContract();
        c.Score = score;
        Main.NetworkManager.SendMsg<Contract.Hall.VegetablesOverContract>((int)ProtocolHall.SC_VegetablesOver, c);
    }

    public void ResultVegetablesStart(ServerType type, int key, ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<ResultVegetablesStartContract>(buffer);
    }

    public void ResultVegetablesOver(ServerType type, int key, ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<ResultVegetablesOverContract>(buffer);
        // Result 0 raises the Pick end event with its rewards, others with the failure text.
        if (c.Result == 0)
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityEnd,ActivityType.Pick);
        }
        else
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityEnd, ActivityType.Pick, "成绩提交失败");
        }
    }
    #endregion

    #region 猎兔
    /// <summary>
    /// 是否可以进行猎兔活动
    /// </summary>
    public bool CanSearch
    {
        get
        {
            return SingletonManager<UserMgr>.instance.Strength >= 2;
        }
    }

    /// <summary>
    /// 请求开始猎兔
    /// </summary>
    public void ReqSearchStart()
    {
        // Same start and end pairing as Flap, using the Rabbit messages.
        Main.NetworkManager.SendMsg((int)ProtocolHall.SC_RabbitStart);
    }

    /// <summary>
    /// 请求结束猎兔
    /// </summary>
    /// <param name="score"></param>
    public void ReqSearchEnd(int score)
    {
        RabbitOverContract c = new RabbitOverContract();
        c.Score = score;
        Main.NetworkManager.SendMsg<Contract.Hall.RabbitOverContract>((int)ProtocolHall.SC_RabbitOver, c);
    }

    public void ResultRabbitStart(ServerType type, int key, ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<ResultRabbitStartContract>(buffer);
    }

    public void ResultRabbitOver(ServerType type, int key, ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<ResultRabbitOverContract>(buffer);
        // Result 0 raises the Search end event with its rewards, others with the failure text.
        if (c.Result == 0)
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityEnd,ActivityType.Search);
        }
        else
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityEnd, ActivityType.Search, "成绩提交失败");
        }
    }
    #endregion

    #region 喂猪
    /// <summary>
    /// 是否可以进行喂猪活动
    /// </summary>
    public bool CanFeed
    {
        get
        {
            return SingletonManager<UserMgr>.instance.Strength >= 2;
        }
    }

    /// <summary>
    /// 请求开始喂猪
    /// </summary>
    public void ReqFeedStart()
    {
        // Same start and end pairing as Flap, using the FeedAnimal messages.
        Main.NetworkManager.SendMsg((int)ProtocolHall.SC_FeedAnimalStart);
    }

    /// <summary>
    /// 请求结束喂猪
    /// </summary>
    /// <param name="score"></param>
    public void ReqFeedEnd(int score)
    {
        FeedAnimalOverContract c = new FeedAnimalOverContract();
        c.Score = score;
        Main.NetworkManager.SendMsg<Contract.Hall.FeedAnimalOverContract>((int)ProtocolHall.SC_FeedAnimalOver, c);
    }

    public void ResultFeedAnimalStart(ServerType type,int key,ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<ResultFeedAnimalStartContract>(buffer);
    }

    public void ResultFeedAnimalOver(ServerType type, int key, ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<ResultFeedAnimalOverContract>(buffer);
        // Result 0 raises the Feed end event with its rewards, others with the failure text.
        if (c.Result == 0)
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityEnd,ActivityType.Feed);
        }
        else
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityEnd, ActivityType.Feed, "成绩提交失败");
        }
    }
    #endregion

    #endregion
}
