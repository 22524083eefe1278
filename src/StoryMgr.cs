/*
 * Tracks story stages built from the HurdleLevelBase config together with the player's cleared
 * stages reported by the server. OnInit indexes the config once: ordinary stages by level, plus a
 * two-way pairing between each level's ordinary and elite stage, skipping challenge stages and
 * level 0. OnResultGetHurdleLevel, answering GetLevelInfo, replaces the cleared-stage table and
 * raises the highest cleared ordinary level. IsStoryOpen and CheckHasNewSotry combine both
 * sources: an ordinary stage opens when the previous level has stars and the user has enough total
 * stars, and an elite stage opens when its ordinary partner has stars.
 */
using UnityEngine;
using System.Collections.Generic;
using Contract.Entity;
using Contract.Hall;
using Cfg;
using System;

public class StoryMgr : SingletonManager<StoryMgr>
{
    //剧情信息
    private Dictionary<int, int> m_normalStoryLst = null;
    //普通剧情到困难剧情
    private Dictionary<int, int> m_storyRelative = null;
    //困难剧情到普通剧情
    private Dictionary<int, int> m_storyRelativeReverse = null;
    //玩家已通关剧情数据
    private Dictionary<int, PassInfoEntity> m_passedInfo = null;

    /// <summary>
    /// Collects the ordinary and elite IDs of one level while OnInit pairs them; a side with no
    /// stage stays 0.
    /// </summary>
    private class StoryIDs
    {
        public int normalID;
        public int eliteID;
    }

    //玩家主线剧情进度
    private int m_curMaxLevel = 0;
    //剧情总关卡数
    private int m_maxLevel = 0;
    /// <summary>
    /// Highest Lv over every config row, challenge stages included.
    /// </summary>
    public int MaxLevel { get { return m_maxLevel; } }
    //剧情关卡总数
    public int StoryCount { get { return m_normalStoryLst.Count; } }

    //根据普通剧情等级获取ID
    public int GetNormalStoryIDByLv(int i)
    {
        // Level 0 maps to ID 0; any other level must exist in the table.
        if (i == 0)
            return 0;
        return m_normalStoryLst[i];
    }

    //获取上一个剧情ID
    public int GetPreID(int id) 
    {
        // Returns -1 when the table is empty or the stage is at level 1, otherwise the ordinary ID
        // one level down, or 0 if that level has none. Example: a stage at Lv 5 returns the
        // ordinary ID for Lv 4.
        if (m_normalStoryLst.Count == 0)
            return -1;
        HurdleLevelBase hurdleLevelBase = Singleton<HurdleLevelBaseManager>.instance.Find(id, -1, -1, -1);
        if (hurdleLevelBase.Lv - 1 < 1)
            return -1;
        int preID = 0;
        m_normalStoryLst.TryGetValue((hurdleLevelBase.Lv - 1),out preID);
        return preID;
    }
    //获取下一个剧情ID
    public int GetNextID(int id)
    {
        return -1;
    }
    //获取困难模式
    public int GetEliteID(int id) 
    {
        // Elite stages return their own ID; ordinary IDs are mapped through the pairing built in
        // OnInit.
        HurdleLevelBase hurdleLevelBase = Singleton<HurdleLevelBaseManager>.instance.Find(id, -1, -1, -1);
        if (hurdleLevelBase.Type == (int)ROD_PASS_TYPE.ROD_PASS_TYPE_ELITE)
            return id;
        return m_storyRelative[id];
    }
    //判断剧情是否开启
    public bool IsStoryOpen(int id)
    {   
        if (id == -1)
            return false;
     
        HurdleLevelBase hurdleLevelBase = Singleton<HurdleLevelBaseManager>.instance.Find(id, -1, -1, -1);
        if (hurdleLevelBase.Type == (int)ROD_PASS_TYPE.ROD_PASS_TYPE_ORDINARY)
        {
            // Ordinary level 1 is always open. Beyond it, the user's total stars must reach
            // OpenStar and the previous level must have at least one star: with OpenStar 12 and 15
            // stars, Lv 5 opens once Lv 4 has a star.
            if (hurdleLevelBase.Lv == 1)
                return true;

            int preID = GetPreID(id);
            int preStar = GetStoryStar(preID);
            bool preIsOpen = preStar == 0 ? false : true;
            
            if (SingletonManager<UserMgr>.instance.StarNum >= hurdleLevelBase.OpenStar)
            {
                if (preID == -1 || preIsOpen)
                    return true;
            }
            
        }
        else
        {
            // Any other stage looks up its paired ordinary stage and is open once that stage has
            // stars.
            int preID = m_storyRelativeReverse[id];
            bool preIsOpen = (GetStoryStar(preID) == 0 ? false : true);
            return preIsOpen;
        }
        return false;

    }
    //获取已开放的最大主线剧情等级
    public int GetMaxStoryLevel()
    {
        return m_curMaxLevel;
    }

    //获取剧情的星级
    public int GetStoryStar(int id)
    {
        // Uncleared stages report 0 stars, which the open checks treat as not passed.
        PassInfoEntity passInfo;
        m_passedInfo.TryGetValue(id, out passInfo);
        if (passInfo != null)
        {
            return passInfo.StarsNum;
        }
        return 0;
    }
    //获取剧情通关条件
    public List<bool> GetStoryPassedConditions(int id)
    {
        PassInfoEntity passInfo;
        List<bool> passConditions = new List<bool>();
        m_passedInfo.TryGetValue(id, out passInfo);
        if (passInfo != null)
        {
            // Remark holds comma-separated flags, one per condition: "1,0,1" gives true, false,
            // true. An uncleared stage gives an empty list.
            string[] lstConditions = passInfo.Remark.Split(',');
            for (int i = 0; i < lstConditions.Length; i++)
            {
                if (Convert.ToInt32(lstConditions[i]) == 1)
                {
                    passConditions.Add(true);
                }
                else
                {
                    passConditions.Add(false);
                }
            }
            return passConditions;
        }
        return passConditions;

    }

    public void GetLevelInfo()
    {
        // The reply is handled by OnResultGetHurdleLevel.
        Main.NetworkManager.SendMsg((short)NetMsgType.C2S_GetHurdleLevel);
    }

    public override void OnInit()
    {
        m_normalStoryLst = new Dictionary<int, int>();
        m_storyRelative = new Dictionary<int, int>();
        m_storyRelativeReverse = new Dictionary<int, int>();
        m_passedInfo = new Dictionary<int, PassInfoEntity>();

        //寻找最大剧情数
        int size = Singleton<HurdleLevelBaseManager>.instance.Size;
        // The first pass finds the highest level so that lstRelative has one slot per level, with
        // Lv n at index n-1.
        int maxStoryLv = 0;
        for (int i = 0; i < size; i++)
        {
            HurdleLevelBase model = Singleton<HurdleLevelBaseManager>.instance.Get(i);

            maxStoryLv = model.Lv > maxStoryLv ? model.Lv : maxStoryLv;
        }
        StoryIDs[] lstRelative = new StoryIDs[maxStoryLv];
        //处理模板数据
        for (int i = 0; i < size; i++)
        {
            HurdleLevelBase model = Singleton<HurdleLevelBaseManager>.instance.Get(i);

            if (model.Lv > m_maxLevel)
                m_maxLevel = model.Lv;
            // Level 0 and challenge stages get no slot and no pairing, though they still count
            // toward m_maxLevel above.
            if (model.Lv == 0 || model.Type == (int)ROD_PASS_TYPE.ROD_PASS_TYPE_CHALLENGE)
                continue;
            if (lstRelative[model.Lv-1] == null)
                lstRelative[model.Lv - 1] = new StoryIDs();
            if (model.Type == (int)ROD_PASS_TYPE.ROD_PASS_TYPE_ORDINARY)
            {
                m_normalStoryLst.Add(model.Lv, model.ID);
                lstRelative[model.Lv - 1].normalID = model.ID;
            }
            else
            {
                lstRelative[model.Lv - 1].eliteID = model.ID;
            }
        }
        // Pairs each level's ordinary and elite IDs in both directions.
        for(int i=0;i<lstRelative.Length;i++)
        {
            m_storyRelative.Add(lstRelative[i].normalID, lstRelative[i].eliteID);
            m_storyRelativeReverse.Add(lstRelative[i].eliteID , lstRelative[i].normalID);
        }
        //msg process listener
        Main.NetworkManager.AddListener((int)NetMsgType.S2C_GetHurdleLevel, OnResultGetHurdleLevel);
        base.OnInit();
    }

    public override void OnDestory()
    {
        base.OnDestory();
    }

    private void OnResultGetHurdleLevel(ServerType type, int key, ByteBuffer buffer)
    {
        // Each reply replaces the whole cleared-stage table. Ordinary stages missing from the
        // config are dropped, and for repeated ordinary IDs the first entry is kept.
        m_passedInfo.Clear();
        GetHurdleLevelContract rep = Main.NetworkManager.Deserialize<GetHurdleLevelContract>(buffer);
        for (int i = 0; i < rep.OrdinaryPassInfoList.Count; i++)
        {
            int passID = rep.OrdinaryPassInfoList[i].PassID;
            HurdleLevelBase model = Singleton<HurdleLevelBaseManager>.instance.Find(passID, -1, -1,-1);
            if (model == null)
                continue;
            // Only raises m_curMaxLevel and never lowers it; LogOut resets it.
            if (model.Lv > m_curMaxLevel)
                m_curMaxLevel = model.Lv;
            if (m_passedInfo.ContainsKey(passID))
                continue;
            m_passedInfo.Add(passID, rep.OrdinaryPassInfoList[i]);
        }

        for (int i = 0; i < rep.ElitePassInfoList.Count; i++)
        {
            // Elite entries are added without a config lookup.
            m_passedInfo.Add(rep.ElitePassInfoList[i].PassID, rep.ElitePassInfoList[i]);
        }

        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshStories);
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUnlockNewStory);

        //获取用户诸侯堂
        if (rep.ElitePassInfoList.Count == 0 && rep.OrdinaryPassInfoList.Count == 0)
            return;

        // After non-empty progress, requests union data if that system is open and no members are
        // loaded yet.
        if (Util.CheckSystemIsOpen("union", false) && SingletonManager<UnionMgr>.instance.GetUnionMember().Count == 0)
            SingletonManager<UnionMgr>.instance.ReqUnionInfo();
    }

    public bool CheckHasNewSotry()
    {
        // Returns true when the stage one level above the highest cleared one is open, and false
        // once every level is cleared. It takes the first config row with that Lv in table order,
        // whatever its type; for example, with level 4 cleared it checks the first Lv 5 row.
        if (m_curMaxLevel >= m_maxLevel)
            return false;
        int id = 0;
        for (int i = 0; i < Singleton<HurdleLevelBaseManager>.instance.Size; i++)
        {
            if (Singleton<HurdleLevelBaseManager>.instance.Get(i).Lv == m_curMaxLevel + 1)
            {
                id = Singleton<HurdleLevelBaseManager>.instance.Get(i).ID;
                break;
            }
        }
        if (id == 0)
        {
            Util.LogError("can't find hurdLevel by Id:{0}", id);
            return false;
        }
        return IsStoryOpen(id);
    }

    public void LogOut()
    {
        // Clears progress and also the config-derived maps and MaxLevel, which only OnInit fills.
        m_normalStoryLst.Clear();
        m_storyRelative.Clear();
        m_storyRelativeReverse.Clear();
        m_passedInfo.Clear();
        m_curMaxLevel = 0;
        m_maxLevel = 0;
    }
}
