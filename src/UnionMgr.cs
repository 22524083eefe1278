/*
 * Keeps the client's cached copy of the player's guild: the guild record, the member list, the
 * player's own member entry, pending gifts, guild bosses and the two guild-fight bosses. Public
 * request methods send contracts to the server, and the handlers registered in OnInit read the
 * replies and broadcasts to replace or patch this cache, then raise UI or net events so open
 * windows refresh. The guild info reply is the entry point: it loads the guild and members, finds
 * the player's own entry by user ID, and then requests the gift list and the boss activity data.
 * Many request methods read m_unionInfo or MineUnionInfo directly, so they expect that reply to
 * have arrived first. The red-point checks read only the cache, and LogOut empties it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Contract.Hall;
using Contract.Entity;
/// <summary>
/// 玩家工会管理
/// </summary>
public class UnionMgr : SingletonManager<UnionMgr> {

    /// <summary>
    /// Null until a guild info or turn-guild reply arrives, and again after LogOut. UserUnionInfo
    /// creates an empty one on demand, but the request methods read this field directly.
    /// </summary>
    private GuildEntity m_unionInfo;
    /// <summary>
    /// The player's own member entry, taken from the member list by matching MemberID against the
    /// user ID. It is the same object as the one in the list, so changes made through either are
    /// seen by both.
    /// </summary>
    private GuildMemberEntity m_mineUnionInfo;
    /// <summary>
    /// Replaced wholesale by each guild info or turn reply. It is re-sorted with
    /// SortUnionMemberByActicity after joins and activity changes.
    /// </summary>
    private List<GuildMemberEntity> m_unionMemberInfo = new List<GuildMemberEntity>();
    /// <summary>
    /// Pending gifts from the last gift-list reply. ReqUnionGift always claims the entry at index
    /// 0.
    /// </summary>
    private List<GuildGiftEntity> m_giftList = new List<GuildGiftEntity>();
    /// <summary>
    /// Bosses of Type 1 from the activity reply, kept in server order. GetCurUnionBoss chooses its
    /// result by walking this list.
    /// </summary>
    private List<GuildBossEntity> m_unionBossList = new List<GuildBossEntity>();
    /// <summary>
    /// Filled from activity entries of Type 3.
    /// </summary>
    private GuildBossEntity otherUnionBoss = new GuildBossEntity();
    /// <summary>
    /// Filled from activity entries of Type 2.
    /// </summary>
    private GuildBossEntity mineUnionBoss = new GuildBossEntity();
    /// <summary>
    /// Holds the name sent by ReqUnionChangeName until the rename reply arrives.
    /// </summary>
    private string tempUnionName;
    /// <summary>
    /// The number of members with a nonzero BossFightCount, recounted on every guild info reply.
    /// </summary>
    public int UnionBossFighterCount = 0;
    /// <summary>
    /// The number of members with a nonzero GuildFightCount, recounted on every guild info reply.
    /// </summary>
    public int UnionWarFighterCount = 0;
    /// <summary>
    /// Set from GuildFight in the activity reply. BroadUnionFightDamageValue updates its HP when
    /// the damage is to the player's own guild.
    /// </summary>
    public GuildBossEntity m_mineBoss;
    /// <summary>
    /// Set from MatchGuildFight in the activity reply. It is the target of FightMatchUnionBoss, of
    /// the damage report and of the kill broadcast.
    /// </summary>
    public GuildBossEntity m_enemyBoss;
    /// <summary>
    /// Binds each server message number to its handler. Each handler then deserializes its own
    /// contract from the buffer.
    /// </summary>
    public override void OnInit()
    {
        Main.NetworkManager.AddListener(502, OnRequsetUnionInfo);
        Main.NetworkManager.AddListener(504, OnRequsetUnionSign);
        Main.NetworkManager.AddListener(508, OnResultUpdateUnionName);
        Main.NetworkManager.AddListener(506, OnBroadChangeActivity);
        Main.NetworkManager.AddListener(510, OnRequestUnionKickMember);
        Main.NetworkManager.AddListener(512, OnBroadUnionKickMemeber);
        Main.NetworkManager.AddListener(518, BroadJoinUnion);
        Main.NetworkManager.AddListener(516, OnBroadExitedUnion);
        Main.NetworkManager.AddListener(522, BroadUnionOnLine);
        Main.NetworkManager.AddListener(524, BroadUnionMemberChangeName);
        Main.NetworkManager.AddListener(520, BroadUnionChat);
        Main.NetworkManager.AddListener(526, OnRequestUnionGift);
        Main.NetworkManager.AddListener(528, BroadObtainGift);
        Main.NetworkManager.AddListener(532, ResultReceiveReward);
        Main.NetworkManager.AddListener(534, ResultGetGuildActivity);
        Main.NetworkManager.AddListener(540, BroadKillBoss);
        Main.NetworkManager.AddListener(538, BroadBossDamageValue);
        Main.NetworkManager.AddListener(536, ResultStartBossFight);
        Main.NetworkManager.AddListener(514, ResultTurnUnion);
        Main.NetworkManager.AddListener(544, ResultStartUnionFight);
        Main.NetworkManager.AddListener(546, BroadUnionFightDamageValue);
        Main.NetworkManager.AddListener(548, BroadUnionFightKill);
        base.OnInit();
    }
    /// <summary>
    /// Returns true only when a current boss exists, the "unionActivity" system is open, that boss
    /// is not killed, and the player has not fought it yet (BossFightCount is 0). MineUnionInfo
    /// must be set whenever an unkilled boss is cached.
    /// </summary>
    public bool IsShowUnionBossRedPoint()
    {
        if (GetCurUnionBoss() == null)
        {
            return false;
        }
        if (!Util.CheckSystemIsOpen("unionActivity"))
        {
            return false;
        }
        bool isKill = GetCurUnionBoss().IsKill;
        if(!isKill)
        {
            // This reads through the singleton instance, which is this same manager.
            Contract.Entity.GuildMemberEntity me = SingletonManager<UnionMgr>.instance.MineUnionInfo;
            if(me.BossFightCount == 0)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same pattern as the boss check, applied to the enemy guild-fight boss. The boss must still
    /// have HP above 0 and the player's GuildFightCount must be 0. A missing own entry gives false.
    /// </summary>
    public bool IsShowUnionFightRedPoint()
    {
        if (!Util.CheckSystemIsOpen("unionActivity"))
        {
            return false;
        }
        if (m_enemyBoss == null)
        {
            return false;
        }
        bool isCanFight = m_enemyBoss.CurrentHp > 0;
        if (isCanFight)
        {
            if (MineUnionInfo != null && MineUnionInfo.GuildFightCount == 0)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Any one of four conditions lights the main guild red point: not yet signed, a boss to fight,
    /// an enemy boss to fight, or unclaimed gifts. Because IsUnionSign treats a missing own entry
    /// as signed, a player without guild data does not get the sign-in dot.
    /// </summary>
    public bool IsMainWindowShowRedPoint()
    {
        if (!IsUnionSign())
        {
            return true;
        }
        if(IsShowUnionBossRedPoint())
        {
            return true;
        }
        if(IsShowUnionFightRedPoint())
        {
            return true;
        }
        if(UnionGiftCount > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 请求工会信息
    /// </summary>
    public void ReqUnionInfo()
    {
        // The reply goes to OnRequsetUnionInfo, which then asks for the gift list and the activity
        // data.
        Main.NetworkManager.SendMsg((short)CmdCode.RequestUnionInfo);
    }


    /// <summary>
    /// Never returns null. Before any guild data is loaded it returns a new empty entity whose
    /// fields hold their defaults.
    /// </summary>
    public GuildEntity UserUnionInfo
    {
        get
        {
            if (m_unionInfo == null)
            {
                m_unionInfo = new GuildEntity();
            }
            return m_unionInfo;
        }
    }
    /// <summary>
    /// Null until the guild info or turn reply finds the player's own entry.
    /// </summary>
    public GuildMemberEntity MineUnionInfo
    {
        get
        {
            return m_mineUnionInfo;
        }
    }

    /// <summary>
    /// This check and the two after it compare the player's member Type with a MemberType value.
    /// They require MineUnionInfo to be set.
    /// </summary>
    public bool IsUserPresident()
    {
        return MineUnionInfo.Type == (int)MemberType.President;
    }
    
    public bool IsUserVicePresidend()
    {
        return MineUnionInfo.Type == (int)MemberType.VicePresident;
    }
    public bool IsUserNormalMember()
    {
        return MineUnionInfo.Type == (int)MemberType.Member;
    }
    /// <summary>
    /// A missing own entry counts as signed. This keeps UnionSign and the red-point checks from
    /// asking for a sign-in when there is no member data.
    /// </summary>
    public bool IsUnionSign()
    {
        if (MineUnionInfo == null)
        {
            return true;
        }
        return MineUnionInfo.IsSign;
    }
    public List<GuildMemberEntity> GetUnionMember()
    {
        return m_unionMemberInfo;
    }
    /// <summary>
    /// Returns null when guild info has not loaded or when index is at or beyond the member count.
    /// </summary>
    public GuildMemberEntity GetUnionMember(int index)
    {
        if (m_unionInfo != null)
        {
            if(index < m_unionMemberInfo.Count)
            {
                return m_unionMemberInfo[index];
            }
        }
        return null;
    }
    /// <summary>
    /// Requires m_unionInfo to be loaded. The message comes back to every member through
    /// BroadUnionChat.
    /// </summary>
    public void UnionChat(string Content)
    {
        SendChatContract req = new SendChatContract();
        req.GuildID = m_unionInfo.ID;
        req.Content = Content;
        Main.NetworkManager.SendMsg<SendChatContract>((short)CmdCode.SendUnionChat, req);
    }
    /// <summary>
    /// Does nothing when the player has already signed or has no own entry. On success,
    /// OnRequsetUnionSign sets IsSign.
    /// </summary>
    public void UnionSign()
    {
        if (IsUnionSign())
        {
            return;
        }
        IsSignContract req = new IsSignContract();
        req.GuildID = m_unionInfo.ID;
        Main.NetworkManager.SendMsg<IsSignContract>((short)CmdCode.RequestUnionSign, req);
    }
    /// <summary>
    /// The local member list is not changed here. Removal happens when the kick broadcast reaches
    /// OnBroadUnionKickMemeber.
    /// </summary>
    public void UnionKickMember(string memberID)
    {
        GuildKickContract req = new GuildKickContract();
        req.GuildID = m_unionInfo.ID;
        req.MemberID = memberID;
        Main.NetworkManager.SendMsg<GuildKickContract>((short)CmdCode.RequestUnionKickMember, req);
    }
    /// <summary>
    /// On success, ResultTurnUnion replaces the guild record and the member list with those in the
    /// reply.
    /// </summary>
    public void TurnUnion(int newUnionID)
    {
        TurnGuildContract req = new TurnGuildContract();
        req.OldGuildId = m_unionInfo.ID;
        req.NewGuildID = newUnionID;
        Main.NetworkManager.SendMsg<TurnGuildContract>((short)CmdCode.RequestTurnUnion, req);
    }
    /// <summary>
    /// 根据ID在本地工会中查找该成员
    /// </summary>
    public GuildMemberEntity FindUnionMember(string Id)
    {
        GuildMemberEntity guildMember = null;
        if(m_unionMemberInfo != null)
        {
            for (int i = 0; i < m_unionMemberInfo.Count; i++)
            {
                if (m_unionMemberInfo[i].MemberID == Id)
                {
                    guildMember = m_unionMemberInfo[i];
                    break;
                }
            }
        }
        return guildMember;
    }

    /// <summary>
    /// The new name is stored in tempUnionName because OnResultUpdateUnionName copies that field
    /// into the guild record on success.
    /// </summary>
    public void ReqUnionChangeName(string name)
    {
        UpdateGuildNameContract req = new UpdateGuildNameContract();
        req.GuildID = m_unionInfo.ID;
        req.Name = name;
        tempUnionName = name;
        Main.NetworkManager.SendMsg<UpdateGuildNameContract>((short)CmdCode.RequsetUpdateUnionName, req);
    }
    /// <summary>
    /// The reply reaches OnRequestUnionGift, which replaces m_giftList.
    /// </summary>
    public void ReqUnionGiftList()
    {
        GetGuildGiftContract req = new GetGuildGiftContract();
        req.GuildID = m_unionInfo.ID;
        Main.NetworkManager.SendMsg<GetGuildGiftContract>((short)CmdCode.RequestUnionGiftList, req);
    }
    public int UnionGiftCount
    {
        get
        {
            return m_giftList.Count;
        }
    }
    /// <summary>
    /// Claims only the first gift and does nothing when the list is empty. ResultReceiveReward
    /// later removes the claimed gift by ID.
    /// </summary>
    public void ReqUnionGift()
    {
        if (m_giftList.Count == 0)
        {
            return;
        }
        ReceiveRewardContract req = new ReceiveRewardContract();
        req.ID = m_giftList[0].ID;
        Main.NetworkManager.SendMsg<ReceiveRewardContract>((short)CmdCode.RequestUnionGift, req);
    }

    /// <summary>
    /// 请求工会boss战数据
    /// </summary>
    public void ReqUnionActivity()
    {
        GetGuildActivityContract req = new GetGuildActivityContract();
        // Takes the guild ID from the player's own entry, so MineUnionInfo must already be set.
        req.GuildID = MineUnionInfo.GuildID;
        Main.NetworkManager.SendMsg<GetGuildActivityContract>((short)CmdCode.RequestUnionActivity, req);
    }
    /// <summary>
    /// 获取当前需要显示的boss信息
    /// 1.首先获取最近需要挑战的那个boss
    /// 2.当获取的Boss为空时，说明最近需要挑战的boss为最后一个，且最后一个boss也被挑战了
    /// 需要挑战的最后一个工会boss
    /// </summary>
    public GuildBossEntity GetCurUnionBoss(int ID = 0)
    {
        if (m_unionBossList.Count == 0)
        {
            return null;
        }
        for (int i = 0; i < m_unionBossList.Count; i++)
        {
            if (m_unionBossList[i].ID == ID)
            {
                return m_unionBossList[i];
            }
            if (!m_unionBossList[i].IsKill)
            {
                return m_unionBossList[i];
            }
        }
        return m_unionBossList[m_unionBossList.Count - 1];
    }
    /// <summary>
    /// 获取当前需要挑战的工会boss
    /// </summary>
    public GuildBossEntity GetCurUnionFightBoss()
    {
        // Returns the cached enemy guild-fight boss, or null when none is set.
        if(m_enemyBoss == null)
        {
            return null;
        }
        return m_enemyBoss;
    }
    /// <summary>
    /// 获取工会活跃总值
    /// </summary>
    public int GetUnionTotalActivity()
    {
        int total = 0;
        for (int i = 0; i < m_unionMemberInfo.Count; i++)
        {
            total += m_unionMemberInfo[i].ActiveValue;
        }
        return total;
    }
    /// <summary>
    /// 挑战boss
    /// </summary>
    public void FightUnionBoss()
    {
        // Requires both the player's own entry and a non-empty boss list, because
        // GetCurUnionBoss() is dereferenced. The reply is handled by ResultStartBossFight.
        StartBossFightContract req = new StartBossFightContract();
        req.GuildID = MineUnionInfo.GuildID;
        req.ID = GetCurUnionBoss().ID;
        Main.NetworkManager.SendMsg<StartBossFightContract>((short)CmdCode.RequestFightUnionBoss, req);
        Util.LogForUnion("请求开始boss战,Id:{0}", req.ID);
    }
    /// <summary>
    /// Sends the enemy boss's guild ID and boss ID. The reply is handled by ResultStartUnionFight.
    /// </summary>
    public void FightMatchUnionBoss()
    {
        StartGuildFightContract req = new StartGuildFightContract();
        req.GuildID = m_enemyBoss.GuildID;
        req.ID = m_enemyBoss.ID;
        Main.NetworkManager.SendMsg<StartGuildFightContract>((short)CmdCode.RequestFightMatchBoss, req);
        Util.LogForUnion("请求开始公会战,ID:{0}", req.GuildID);
    }
    public void SendBossDamageValue()
    {
        BossDamageValueContract req = new BossDamageValueContract();
        req.GuildID = MineUnionInfo.GuildID;
        req.ID = GetCurUnionBoss().ID;
        // Damage is the cached boss HP minus the battle monster's current HP. Example: cached HP
        // 1000 and monster HP 650 give 350. The cached HP itself only changes when
        // BroadBossDamageValue arrives.
        req.DamageValue = GetCurUnionBoss().CurrentHp - Singleton<SceneManager>.instance.Monster.CurrentHP;
        Util.LogForUnion("damagevalue:{0}", req.DamageValue);
        Main.NetworkManager.SendMsg<BossDamageValueContract>((short)CmdCode.RequestBossDamageValue, req);
    }
    public void SendUnionFightDamageValue()
    {
        // Same calculation for the guild fight, using MonsterManager's curHp against the cached
        // enemy boss HP. Example: 800 - 500 = 300.
        int damageValue = m_enemyBoss.CurrentHp - Singleton<MonsterManager>.instance.curHp;
        GuildFightDamageValueContract req = new GuildFightDamageValueContract();
        req.GuildID = m_enemyBoss.GuildID;
        req.ID = m_enemyBoss.ID;
        req.DamageValue = damageValue;
        Util.LogForUnion("damageValue:{0}", req.DamageValue);
        Main.NetworkManager.SendMsg<GuildFightDamageValueContract>((short)CmdCode.RequestUnionFightDamage, req);
    }
    /// <summary>
    /// 获取排序后的前5伤害
    /// </summary>
    public List<GuildMemberEntity> GetTop5BossDamage()
    {
        // Works on a copy, so the member list keeps its activity order.
        List<GuildMemberEntity> rankList = new List<GuildMemberEntity>(m_unionMemberInfo);
        //由于数据在工会数据返回时已经排序过了 故此处只需排伤害
        rankList.Sort(SortUnionMemberByBossDamage);
        // The list is cut to five before members with no damage are removed, so the result can
        // hold fewer than five even when more members have dealt damage.
        if (rankList.Count > 5)
        {
            rankList = rankList.GetRange(0,5);
        }
        // Decrementing i after RemoveAt makes the loop check the element that shifted into the
        // freed slot. Example: damages [900,0,400,0,0,300,100] sort to [900,400,300,100,0,0,0],
        // keep [900,400,300,100,0], and return four members.
        for (int i = 0; i < rankList.Count; i++)
        {
            if (rankList[i].BossFightDamage <= 0)
            {
                rankList.RemoveAt(i);
                i--;
            }
        }
        return rankList;
    }
    public List<GuildMemberEntity> GetTop5UnionFightDamage()
    {
        // Same steps as GetTop5BossDamage, applied to GuildFightDamage.
        List<GuildMemberEntity> rankList = new List<GuildMemberEntity>(m_unionMemberInfo);
        rankList.Sort(SortUnionMemberByUnionFightDamage);
        if (rankList.Count > 5)
        {
            rankList = rankList.GetRange(0, 5);
        }
        for (int i = 0; i < rankList.Count; i++)
        {
            if (rankList[i].GuildFightDamage <= 0)
            {
                rankList.RemoveAt(i);
                i--;
            }
        }
        return rankList;
    }
    /// <summary>
    /// After this, MineUnionInfo is null, IsUnionSign returns true, GetCurUnionBoss returns null
    /// and UnionGiftCount is 0.
    /// </summary>
    public void LogOut()
    {
        m_unionInfo = null;
        m_mineUnionInfo = null;
        m_unionMemberInfo.Clear();
        tempUnionName = string.Empty;
        m_giftList.Clear();
        m_unionBossList.Clear();
        mineUnionBoss = null;
        otherUnionBoss = null;
    }
    #region 注册服务端回包
    private void OnResultUpdateUnionName(ServerType type, int key, ByteBuffer buffer)
    {
        ResultUpdateGuildNameContract data = Main.NetworkManager.Deserialize<ResultUpdateGuildNameContract>(buffer);
        // Result 0 applies the rename and Result 1 shows a failure tip. Any other value does
        // nothing.
        switch (data.Result)
        {
            case 0:
            {
                // The diamonds spent are the cached balance minus the balance in the reply.
                // Example: 500 - 400 reports 100. The cached balance is read before
                // RefreshUserInfo runs.
                if (UserMgr.instance.Diamond - data.Diamond > 0)
                {
                    TDGAItem.OnPurchase("ChangeGuildName", 1, UserMgr.instance.Diamond - data.Diamond);
                }
                // The new name comes from tempUnionName, set by ReqUnionChangeName.
                m_unionInfo.Name = tempUnionName;
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUpdateUnionName);
                UserMgr.instance.RefreshUserInfo();
            }
                break;
            case 1:
            {
                SingletonWindow<FloatTipWindow>.instance.Show(new object[]{"公会名称更改失败"});
            }
                break;
        }
    }
    /// <summary>
    /// 请求公会个人信息回包
    /// </summary>
    private void OnRequsetUnionInfo(ServerType type, int key, ByteBuffer buffer)
    {
        // On success this replaces the whole cache and then requests the dependent gift and
        // activity data.
        ResultMyGuildInfoContract data = Main.NetworkManager.Deserialize<ResultMyGuildInfoContract>(buffer);
        if (data.Result == 0)
        {
            m_unionInfo = data.GuildInfo;
            m_unionMemberInfo = data.GuildMemberList;
            // The player's own entry is found before sorting. The break keeps the first match.
            for (int i = 0; i < m_unionMemberInfo.Count; i++)
            {
                if (m_unionMemberInfo[i].MemberID == UserMgr.instance.UserID)
                {
                    m_mineUnionInfo = m_unionMemberInfo[i];
                    break;
                }
            }
            //拉取自己工会的礼包数据
            ReqUnionGiftList();
            //拉取自己工会boss数据
            ReqUnionActivity();
            // Orders members by Type ascending, then by ActiveValue descending.
            m_unionMemberInfo.Sort(SortUnionMemberByActicity);
            // Both counts are reset and recounted from the new list, so they reflect only this
            // reply.
            UnionBossFighterCount = UnionWarFighterCount = 0;
            for (int j = 0; j < m_unionMemberInfo.Count; j++)
            {
                if (m_unionMemberInfo[j].BossFightCount != 0)
                {
                    UnionBossFighterCount++;
                }
                if (m_unionMemberInfo[j].GuildFightCount != 0)
                {
                    UnionWarFighterCount++;
                }
            }
            // Raised through NotifyEvent rather than the UI event channel that the other handlers
            // use.
            Singleton<EventManager>.instance.NotifyEvent(NetEventType.OnGetUnionData);
        }
        else
        {
            Util.LogError("获取工会数据异常");
        }
    }
    private void OnRequestUnionGift(ServerType type, int key, ByteBuffer buffer)
    {
        ResultGetGuildGiftContract data = Main.NetworkManager.Deserialize<ResultGetGuildGiftContract>(buffer);
        // Chat announcements are made only when gifts were already cached, so the first load
        // announces nothing. Only the first new ID not already in the old list produces a chat
        // line, because of the break.
        if (m_giftList.Count > 0)
        {
            for (int i = 0; i < data.GuildGiftList.Count; i++)
            {
                if (!m_giftList.Exists(gift => gift.ID == data.GuildGiftList[i].ID))
                {
                    // An empty Name marks a boss-kill gift; ResultReceiveReward relies on the same
                    // rule.
                    if (data.GuildGiftList[i].Name != string.Empty)
                    {
                        ChatMgr.instance.AddUnionGigtContent(data.GuildGiftList[i].Name);
                    }
                    else
                    {
                        ChatMgr.instance.AddUnionBossKillContent();
                    }
                    break;
                }
            }
        }
        // The reply's list replaces the local one.
        m_giftList = data.GuildGiftList;
        Util.LogForNet("获取到公会礼包数据");
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshUnionGift);
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshUnionRedPoint);
    }
    private void OnRequsetUnionSign(ServerType type, int key, ByteBuffer buffer)
    {
        ResultIsSignContract data = Main.NetworkManager.Deserialize<ResultIsSignContract>(buffer);
        // IsSign is set only on success, but both UI events below fire either way, so the windows
        // refresh after a failure too.
        if (data.Result == 0)
        {
            MineUnionInfo.IsSign = true;
            Util.Log("签到成功");
        }
        else
        {
            Util.LogError("签到失败");
        }
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUnionSignSuccessfully);
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshUnionRedPoint);
    }
    private void OnRequestUnionKickMember(ServerType type, int key, ByteBuffer buffer)
    {
        // Only failure is logged. The member is removed when the kick broadcast arrives.
        ResultGuildKickContract data = Main.NetworkManager.Deserialize<ResultGuildKickContract>(buffer);
        if (data.Result != 0)
        {
            Util.LogError("踢人失败");
        }
    }
    private void OnBroadUnionKickMemeber(ServerType type, int key, ByteBuffer buffer)
    {
        // Kicks of unknown IDs are ignored. For a known member, the entry is removed,
        // CurrentMember drops by one and a chat notice is added.
        BroadGuildKickContract data = Main.NetworkManager.Deserialize<BroadGuildKickContract>(buffer);
        GuildMemberEntity member = FindUnionMember(data.MemberID);
        if (member != null)
        {
            m_unionMemberInfo.Remove(member);
            m_unionInfo.CurrentMember--;
            ChatMgr.instance.AddUnionKickContent(member.MemberName);
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBroadKickMemeber);
        }
    }
    public void OnBroadChangeActivity(ServerType type, int key, ByteBuffer buffer)
    {
        BroadChangeActiveValueContract data = Main.NetworkManager.Deserialize<BroadChangeActiveValueContract>(buffer);
        GuildMemberEntity member = FindUnionMember(data.UserID);
        if (member != null)
        {
            // An unknown user ID skips the update, but the list is still re-sorted and the event
            // still fires.
            member.ActiveValue = data.MemberActiveValue;
        }
        m_unionMemberInfo.Sort(SortUnionMemberByActicity);
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUnionActivityValueChanged);
    }
    public void OnBroadExitedUnion(ServerType type, int key, ByteBuffer buffer)
    {
        // Handled the same way as a kick, with an exit chat line and an exit event.
        BroadExiteGuildContract data = Main.NetworkManager.Deserialize<BroadExiteGuildContract>(buffer);
        GuildMemberEntity member = FindUnionMember(data.MemberID);
        if (member != null)
        {
            m_unionMemberInfo.Remove(member);
            m_unionInfo.CurrentMember--;
            ChatMgr.instance.AddUnionLExitcontent(member.MemberName);
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBroadMemberExit);
        }
    }
    public void BroadJoinUnion(ServerType type, int key, ByteBuffer buffer)
    {
        BroadJoinGuildContract data = Main.NetworkManager.Deserialize<BroadJoinGuildContract>(buffer);
        // The member is appended as sent, with no lookup for an existing entry with the same ID,
        // and the list is then re-sorted.
        m_unionMemberInfo.Add(data.GuildMember);
        m_unionMemberInfo.Sort(SortUnionMemberByActicity);
        m_unionInfo.CurrentMember++;
        ChatMgr.instance.AddUnionJoinContent(data.GuildMember.MemberName);
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBroadMemberJoin);
    }
    public void BroadUnionChat(ServerType type, int key, ByteBuffer buffer)
    {
        BroadChatContract data = Main.NetworkManager.Deserialize<BroadChatContract>(buffer);
        // Chat from a sender missing from the local member list is dropped.
        GuildMemberEntity member = FindUnionMember(data.UsreID);
        if (member == null)
        {
            return;
        }
        ChatMgr.instance.AddUnionChatContent(member.MemberName, data.Content);
    }
    public void BroadUnionOnLine(ServerType type, int key, ByteBuffer buffer)
    {
        GuildOnlineMemberContract req = Main.NetworkManager.Deserialize<GuildOnlineMemberContract>(buffer);
        GuildMemberEntity member = FindUnionMember(req.UsreID);
        if (member == null)
        {
            return;
        }
        // Type 1 means online; any other value means offline.
        member.IsOnLine = req.Type == 1 ? true : false;
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBroadMememberState);
    }
    public void BroadUnionMemberChangeName(ServerType type, int key, ByteBuffer buffer)
    {
        BroadGuildMemberNameContract req = Main.NetworkManager.Deserialize<BroadGuildMemberNameContract>(buffer);
        GuildMemberEntity member = FindUnionMember(req.UserId);
        if (member == null)
        {
            return;
        }
        member.MemberName = req.Name;
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBroadMememberMemberChangeName);
    }
    public void BroadObtainGift(ServerType type, int key, ByteBuffer buffer)
    {
        // The broadcast payload is not read. A new gift-list request is sent instead, and its
        // reply announces the new gift in chat.
        ReqUnionGiftList();
    }
    public void ResultReceiveReward(ServerType type, int key, ByteBuffer buffer)
    {
        ResultReceiveRewardContract data = Main.NetworkManager.Deserialize<ResultReceiveRewardContract>(buffer);
        if (data.Result == 0)
        {
            // The gain is the reply's balance minus the cached balance, read before
            // RefreshUserInfo. Example: 120 - 100 reports 20 diamonds. Gold is handled the same
            // way.
            if (data.Diamond - UserMgr.instance.Diamond > 0)
            {
                TDGAVirtualCurrency.OnReward(data.Diamond - UserMgr.instance.Diamond, "GuildGiftDiamond");
            }
            if(data.GoldCoin - UserMgr.instance.Gold > 0)
            {
                Util.AnalyzeGoldGain("GuildGiftGold", data.GoldCoin - UserMgr.instance.Gold);
            }
            // The reward panel receives the gift entity before it is removed. The break stops
            // after the first ID match.
            for (int i = 0; i < m_giftList.Count; i++)
            {
                if (m_giftList[i].ID == data.ID)
                {
                    if (m_giftList[i].Name == string.Empty)
                    {
                        Util.ShowRewardPanel(m_giftList[i], Util.GetContent("UnionBossKillReward"));
                    }
                    else
                    {
                        Util.ShowRewardPanel(m_giftList[i], string.Format(Util.GetContent("OpenGiftContent"), m_giftList[i].Name));
                    }
                    m_giftList.RemoveAt(i);
                    break;
                }
            }
            UserMgr.instance.RefreshUserInfo();
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshUnionRedPoint);
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshUnionGift);
        }
        else
        {
            Util.LogError("领取公会礼包失败");
        }
    }
    public void ResultGetGuildActivity(ServerType type, int key, ByteBuffer buffer)
    {
        ResultGetGuildActivityContract data = Main.NetworkManager.Deserialize<ResultGetGuildActivityContract>(buffer);
        // An empty boss list leaves the previous bosses in place. Otherwise Type 1 entries rebuild
        // the list in order, Types 2 and 3 set single fields, and other types are ignored.
        if (data.GuildBossList.Count > 0)
        {
            m_unionBossList.Clear();
            for (int i = 0; i < data.GuildBossList.Count; i++)
            {
                switch (data.GuildBossList[i].Type)
                {
                    case 1:
                    {
                        if (m_unionBossList == null)
                        {
                            m_unionBossList = new List<GuildBossEntity>();
                        }
                        m_unionBossList.Add(data.GuildBossList[i]);
                    }
                        break;
                    case 2:
                    {
                        mineUnionBoss = data.GuildBossList[i];
                    }
                        break;
                    case 3:
                    {
                        otherUnionBoss = data.GuildBossList[i];
                    }
                        break;
                }
            }
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshUnionActivity);
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshUnionRedPoint);
        }
        // Both guild-fight bosses are assigned whenever either one is present, so the missing one
        // becomes null.
        if(data.GuildFight != null || data.MatchGuildFight != null)
        {
            m_mineBoss = data.GuildFight;
            m_enemyBoss = data.MatchGuildFight;
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshUnionActivity);
        }
    }
    public void BroadBossDamageValue(ServerType type, int key, ByteBuffer buffer)
    {
        BroadBossDamageValueContract data = Main.NetworkManager.Deserialize<BroadBossDamageValueContract>(buffer);
        GuildMemberEntity member = FindUnionMember(data.UserID);
        if (member != null)
        {
            // The activity gain is damage divided by 10 in integer arithmetic. Example: 357 damage
            // adds 35 activity.
            member.BossFightDamage += data.DamageValue;
            member.ActiveValue += (data.DamageValue / 10);
            // Writes the HP reported in the broadcast into whichever boss GetCurUnionBoss(data.ID)
            // returns.
            GetCurUnionBoss(data.ID).CurrentHp = data.BossHP;
            if (member.MemberID == UserMgr.instance.UserID)
            {
                // Rank is 1 plus the number of other members with strictly higher boss damage, so
                // ties share a rank. Example: the player has 300 and the others have 500, 300 and
                // 300, which gives rank 2.
                int rank = 1;
                for (int i = 0; i < m_unionMemberInfo.Count; i++)
                {
                    if (member != m_unionMemberInfo[i])
                    {
                        if (member.BossFightDamage < m_unionMemberInfo[i].BossFightDamage)
                        {
                            rank++;
                        }
                    }
                }
                // The callback passes damage, rank and the activity gain to the result window once
                // it has been created.
                Singleton<WindowFactory>.instance.CreateWindow(WindowType.UnionBossResultWindow, delegate(object[] args) {
                    Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUnionBossResult, new object[] { data.DamageValue, rank, data.DamageValue / 10 });
                }, true);
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshUnionRedPoint);
            }
            else
            {
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUnionActivityValueChanged);
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUnionBossChanged);
            }
        }
    }
    public void BroadUnionFightDamageValue(ServerType type, int key, ByteBuffer buffer)
    {
        BroadGuildFightDamageValueContract data = Main.NetworkManager.Deserialize<BroadGuildFightDamageValueContract>(buffer);
        // A broadcast for the player's own guild ID only updates the own boss HP. Any other guild
        // ID is treated as damage by a member of this guild to the enemy boss.
        if (data.GuildID == UserUnionInfo.ID)
        {
            m_mineBoss.CurrentHp = data.BossHP;
        }
        else
        {
            m_enemyBoss.CurrentHp = data.BossHP;
            GuildMemberEntity member = FindUnionMember(data.UserID);
            if (member != null)
            {
                member.GuildFightDamage += data.DamageValue;
                member.ActiveValue += (data.DamageValue / 10);
                if (member.MemberID == UserMgr.instance.UserID)
                {
                    // Uses the same rank rule as the boss broadcast, applied to GuildFightDamage.
                    int rank = 1;
                    for (int i = 0; i < m_unionMemberInfo.Count; i++)
                    {
                        if (member != m_unionMemberInfo[i])
                        {
                            if (member.GuildFightDamage < m_unionMemberInfo[i].GuildFightDamage)
                            {
                                rank++;
                            }
                        }
                    }
                    Singleton<WindowFactory>.instance.CreateWindow(WindowType.UnionBossResultWindow, delegate(object[] args) {
                        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUnionBossResult, new object[] { data.DamageValue, rank, data.DamageValue / 10 });
                    }, true);
                    Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRefreshUnionRedPoint);
                }
            }
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUnionActivityValueChanged);
        }
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUnionFightInfoChange);
    }
    public void BroadKillBoss(ServerType type, int key, ByteBuffer buffer)
    {
        BroadKillBossContract data = Main.NetworkManager.Deserialize<BroadKillBossContract>(buffer);
        // Marks the first boss with a matching ID as killed, so GetCurUnionBoss moves on to the
        // next unkilled boss.
        for (int i = 0; i < m_unionBossList.Count; i++)
        {
            if (m_unionBossList[i].ID == data.ID)
            {
                m_unionBossList[i].IsKill = true;
                break;
            }
        }
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUnionBossChanged);
    }
    public void BroadUnionFightKill(ServerType type, int key, ByteBuffer buffer)
    {
        BroadKillGuildFightContract data = Main.NetworkManager.Deserialize<BroadKillGuildFightContract>(buffer);
        // The payload is not read, and the cached enemy boss is always the one marked killed.
        m_enemyBoss.IsKill = true;
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUnionFightBossKill);
    }
    public void ResultStartBossFight(ServerType type, int key, ByteBuffer buffer)
    {
        ResultStartBossFightContract data = Main.NetworkManager.Deserialize<ResultStartBossFightContract>(buffer);
        if (data.Result == 0)
        {
            // The count is incremented locally on success. Only when it becomes exactly 2 is a
            // purchase reported, priced from prop entry 108.
            MineUnionInfo.BossFightCount++;
            if (MineUnionInfo.BossFightCount == 2)
            {
                PropBase prop = Singleton<PropBaseManager>.instance.Find(108);
                TDGAItem.OnPurchase("ResetBossFight", 1, prop.Diamond);
            }
            GuildBossEntity boss = GetCurUnionBoss(); 
            // The battle level comes from GetCurUnionBoss(), chosen again at this point.
            Singleton<SceneManager>.instance.EnterBattle(boss.HurdleLevelID, null, BattleModel.UnionBoss);
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUserDataChanged);
        }
        else
        {
            // Codes 1 to 3 show a message. Any other failure code shows nothing.
            switch (data.Result)
            {
                case 1:
                    {
                        Main.AudioManager.Play((int)AudioType.diamond_not_enought);
                        Util.ShowComfirmWindow(Util.GetContent("NotEnoughDiamond"));
                    }
                    break;
                case 2:
                    {
                        Util.ShowComfirmWindow(Util.GetContent("BossWasKilled"));
                    }
                    break;
                case 3:
                    {
                        Util.ShowComfirmWindow("失败");
                    }
                    break;
            }
        }
    }
    public void ResultStartUnionFight(ServerType type, int key, ByteBuffer buffer)
    {
        ResultStartGuildFightContract data = Main.NetworkManager.Deserialize<ResultStartGuildFightContract>(buffer);
        if (data.Result == 0)
        {
            // Mirrors ResultStartBossFight for the guild fight: the count rises, prop entry 109
            // prices the report at count 2, and the battle uses the enemy boss level.
            MineUnionInfo.GuildFightCount++;
            if (MineUnionInfo.GuildFightCount == 2)
            {
                PropBase prop = Singleton<PropBaseManager>.instance.Find(109);
                TDGAItem.OnPurchase("ResetGuildFight", 1, prop.Diamond);
            }
            Singleton<SceneManager>.instance.EnterBattle(m_enemyBoss.HurdleLevelID, null, BattleModel.UnionFight);
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUserDataChanged);
        }
        else
        {
            switch (data.Result)
            {
                case 1:
                    {
                        Main.AudioManager.Play((int)AudioType.diamond_not_enought);
                        Util.ShowComfirmWindow(Util.GetContent("NotEnoughDiamond"));
                    }
                    break;
                case 2:
                    {
                        Util.ShowComfirmWindow(Util.GetContent("EnemyBossWasKill"));
                    }
                    break;
                case 3:
                    {
                        Util.ShowComfirmWindow("失败");
                    }
                    break;
            }
        }
    }
    public void ResultTurnUnion(ServerType type, int key, ByteBuffer buffer)
    {
        ResultTurnGuildContract data = Main.NetworkManager.Deserialize<ResultTurnGuildContract>(buffer);
        if (data.Result == 0)
        {
            // Replaces the cache like the guild info reply, but without requesting gifts or
            // activity and without recounting the fighter totals.
            m_unionInfo = data.GuildInfo;
            m_unionMemberInfo = data.GuildMemberList;
            for (int i = 0; i < data.GuildMemberList.Count; i++)
            {
                if (data.GuildMemberList[i].MemberID == UserMgr.instance.UserID)
                {
                    m_mineUnionInfo = data.GuildMemberList[i];
                    break;
                }
            }
            m_unionMemberInfo.Sort(SortUnionMemberByActicity);
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnTurnUnion);
        }
        else
        {
            Util.ShowComfirmWindow("转会失败");
        }
    }
    #endregion
    #region 排序方法
    public int SortUnionMemberByActicity(GuildMemberEntity m1, GuildMemberEntity m2)
    {
        // Sorts by Type ascending first. Example: Types 1 and 3 put Type 1 first, and within one
        // Type, activity 80 comes before 50.
        if (m1.Type != m2.Type)
        {
            return m1.Type - m2.Type;
        }
        return m2.ActiveValue - m1.ActiveValue;
    }
    public int SortUnionMemberByBossDamage(GuildMemberEntity m1, GuildMemberEntity m2)
    {
        // Sorts by boss damage, highest first.
        return m2.BossFightDamage - m1.BossFightDamage;
    }
    public int SortUnionMemberByUnionFightDamage(GuildMemberEntity m1, GuildMemberEntity m2)
    {
        // Sorts by guild-fight damage, highest first.
        return m2.GuildFightDamage - m1.GuildFightDamage;
    }
    #endregion
    #region  工会红点
    /// <summary>
    /// Like IsMainWindowShowRedPoint, but without the system-open check or the enemy boss check. It
    /// dereferences MineUnionInfo whenever an unkilled boss is cached.
    /// </summary>
    public bool ShowRedPoint()
    {
        GuildBossEntity curGuildBossInfo = GetCurUnionBoss();
        if (!UnionMgr.instance.IsUnionSign() || UnionMgr.instance.UnionGiftCount > 0 || (curGuildBossInfo != null && !curGuildBossInfo.IsKill && UnionMgr.instance.MineUnionInfo.BossFightCount == 0))
        {
            return true;
        }
        return false;
    }
    #endregion
}
