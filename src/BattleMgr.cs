/*
 * Reports a level's start and end to the server and ties both to spending and mission analytics.
 * GameStart records the level id and the props used, and sums their gold prices. Its reply begins
 * the analytics mission and opens the battle. GameOver is sent only in dungeon mode and records
 * the outcome. Its reply logs the gold gained, closes the mission as completed or failed, and
 * replaces the cached user info. Both replies look up the level by the id saved in GameStart, so
 * GameStart must come first.
 */
using UnityEngine;
using System.Collections.Generic;
using Contract.Hall;
using Contract.Entity;
using Contract.Common;

public class BattleMgr : SingletonManager<BattleMgr>
{
    /// <summary>
    /// Total gold price of the props chosen for the current start. It is reported as spending only
    /// when above 0.
    /// </summary>
    private int m_propPrice=0;
    private int m_levelID;
    /// <summary>
    /// Outcome sent in the last GameOver. The reply reads it to close the mission as completed or
    /// failed.
    /// </summary>
    private bool m_result;
    /// <summary>
    /// Comma-separated prop ids of the current level, sent in both the start and the over message.
    /// </summary>
    private string m_usedProps = string.Empty;

    public override void OnInit()
    {
        Main.NetworkManager.AddListener(302, OnResultStartGame);
        Main.NetworkManager.AddListener(304, OnResultGameOver);
        base.OnInit();
    }

    public override void OnDestory()
    {
        base.OnDestory();
    }

    public int LevelID
    {
        get { return m_levelID; }
    }

    public void GameStart(int id, List<int> usedIDs, int type = 1)
    {

        Util.Log("GameStart:" + id + "   CostType:" + type);
        StartGameContract start = new StartGameContract();
        start.ID = id;
        start.Type = type;
        // Reset so that an earlier level's props and price never carry over.
        m_usedProps = string.Empty;
        m_propPrice = 0;
        m_levelID = id;
        // Sums each prop's GoldCoin and joins the ids with commas, with no trailing comma. For
        // example, ids 3, 7 and 9 give "3,7,9". An empty list sends an empty string with price 0.
        for (int i = 0; i < usedIDs.Count; i++)
        {
            var t = Singleton<PropBaseManager>.instance.Find(usedIDs[i], -1, -1, -1);
            m_propPrice += t.GoldCoin;
            if (i < usedIDs.Count - 1)
            {
                m_usedProps += usedIDs[i] + ",";
            }
            else
            {
                m_usedProps += usedIDs[i];
            }
        }
        start.PropID = m_usedProps;
        Util.LogForNet("ID:" + id + " Used:" + m_usedProps);
        Main.NetworkManager.SendMsg<StartGameContract>((int)ProtocolHall.SC_StartGame, start);
    }

    public void GameOver(int id, bool isSuccess,int goldNum,int starNum)
    {
        // Outside dungeon mode nothing is sent, and m_result keeps its earlier value.
        if (Singleton<SceneManager>.instance.BattleModel == BattleModel.Dungeon)
        {
            GameOverContract gameOver = new GameOverContract();
            gameOver.ID = id;
            gameOver.IsSuccess = isSuccess;
            gameOver.GoldCoin = goldNum;
            gameOver.StarsNum = starNum;
            gameOver.PropID = m_usedProps;
            Main.NetworkManager.SendMsg<GameOverContract>((int)ProtocolHall.SC_GameOver, gameOver);
            m_result = isSuccess;
        }
    }

    void OnResultStartGame(ServerType type, int key, ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<ResultStartGameContract>(buffer);
        switch (c.Result)
        {
            case 0:
                HurdleLevelBase level = Singleton<HurdleLevelBaseManager>.instance.Find(LevelID, -1, -1, -1);
                if (m_propPrice > 0)
                {
                    // The analytics key is built from the level's type and Lv. Type 1 at Lv 5
                    // gives "BuyProp_Normal_5", and any other type gives "BuyProp_Elite_5". The
                    // mission name below uses the same suffix.
                    Util.AnalyzeGoldConsume("BuyProp_" + (level.Type == 1 ? "Normal_" : "Elite_") + level.Lv, m_propPrice);
                }
                TDGAMission.OnBegin((level.Type == 1 ? "Normal_" : "Elite_") + level.Lv);
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnEnterBattle);
                SingletonManager<UserMgr>.instance.RefreshUserInfo();
                break;
            case 1:
                Main.AudioManager.Play(SoundID.LackOfSth);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
                break;
            case 2:
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughStrength"));
                break;
            case 3:
                SingletonWindow<FloatTipWindow>.instance.Show("关卡未开启");
                break;
            case 4:
                Main.AudioManager.Play(SoundID.LackOfSth);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                break;
        }
    }

    void OnResultGameOver(ServerType type, int key, ByteBuffer buffer)
    {
        var c = Main.NetworkManager.Deserialize<ResultGameOverContract>(buffer);
        switch (c.Result)
        {
            case 0:
                HurdleLevelBase level = Singleton<HurdleLevelBaseManager>.instance.Find(LevelID, -1, -1, -1);
                // Gold gained is the server's new total minus the cached total, read before
                // UserInfo is replaced below. For example, 1200 new against 1000 cached logs 200.
                // Nothing is logged when there is no gain.
                if (c.UserInfo.GoldCoin - SingletonManager<UserMgr>.instance.Gold > 0)
                {
                    Util.AnalyzeGoldGain("PassLevel_" + (level.Type == 1 ? "Normal_" : "Elite_") + level.Lv, c.UserInfo.GoldCoin - SingletonManager<UserMgr>.instance.Gold);
                }
                if (m_result)
                {
                    TDGAMission.OnCompleted((level.Type == 1 ? "Normal_" : "Elite_") + level.Lv);
                }
                else
                {
                    TDGAMission.OnFailed((level.Type == 1 ? "Normal_" : "Elite_") + level.Lv, "too weak");
                }
                // The prop list is cleared once the level ends. The new UserInfo is then shown
                // through OnGameOver.
                m_usedProps = string.Empty;
                SingletonManager<UserMgr>.instance.UserInfo = c.UserInfo;
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnGameOver, m_result);
                break;
        }
    }
}
