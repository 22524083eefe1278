/*
 * Keeps the user and guild ranking lists sent by the server and decides whether the rank red point
 * shows. The server's ranks for the player and the player's guild are held in m_mineRankingIndex
 * and m_mineUnionRankingIndex. localUserRank and localUnionRank hold the ranks last viewed, stored
 * through Util.SetInt. The change checks compare the two, and the View methods copy the current
 * rank into storage and raise OnRankRedPointChange.
 */
using Contract;
using Contract.Hall;
using System.Collections.Generic;
using Contract.Entity;

public class RankMgr : SingletonManager<RankMgr>
{
    public int localUserRank;
    public int localUnionRank;

    private List<GuildEntity> unionRankingData = new List<GuildEntity>();
    private List<UserRankingEntity> playerRankingData = new List<UserRankingEntity>();
    public int m_mineRankingIndex;
    public int m_mineUnionRankingIndex;

    public override void OnInit()
    {
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultRanking, ResultUserRank);
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultGuildRanking, ResultUnionRank);
        base.OnInit();
        // On OnGetUnionData, the player's guild is looked up by ID in the last guild ranking list
        // and its NewRanking is taken; with an empty list the index keeps its old value.
        Singleton<EventManager>.instance.RegistEvent(NetEventType.OnGetUnionData, (a) =>
        {
            for (int i = 0; i < unionRankingData.Count; i++)
            {
                if (unionRankingData[i].ID == SingletonManager<UnionMgr>.instance.UserUnionInfo.ID)
                {
                    m_mineUnionRankingIndex = unionRankingData[i].NewRanking;
                }
            }
            // The stored value defaults to the current rank, so with no stored key no change is
            // reported.
            localUnionRank = Util.GetInt("localunionrank", m_mineUnionRankingIndex);
        });
    }
    public override void OnDestory()
    {
        base.OnDestory();
    }

    public List<GuildEntity> UnionRankingData
    {
        get { return unionRankingData; }
    }

    public List<UserRankingEntity> PlayerRankingData
    {
        get { return playerRankingData; }
    }

    public void RequestUnionRank()
    {
        Main.NetworkManager.SendMsg((int)ToServerMsg.ReqGuildRanking);
    }

    public void RequestUserRank()
    {
        Main.NetworkManager.SendMsg((int)ToServerMsg.ReqRankingList);
    }

    /// <summary>
    /// True when the server's rank differs from the last viewed rank; this drives the red point.
    /// </summary>
    public bool IsUserRankChange()
    {
        if (m_mineRankingIndex != localUserRank)
        {
            return true;
        }
        return false;
    }

    public bool IsUnionRankChange()
    {
        if (m_mineUnionRankingIndex != localUnionRank)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Marks the current rank as seen in both storage and memory, so IsUserRankChange turns false
    /// until a new rank arrives.
    /// </summary>
    public void ViewUserRank()
    {
        Util.SetInt("localuserRank", m_mineRankingIndex);
        localUserRank = m_mineRankingIndex;
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRankRedPointChange);
    }

    public void ViewUnionRank()
    {
        Util.SetInt("localunionrank", m_mineUnionRankingIndex);
        localUnionRank = m_mineUnionRankingIndex;
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRankRedPointChange);
    }

    public void ResultUnionRank(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultGetGuildRankingContract>(buffer);
        unionRankingData = contract.GuildInfoList;
    }

    public void ResultUserRank(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultGetRankingContract>(buffer);
        playerRankingData = contract.UserRankingList;
        m_mineRankingIndex = contract.UserIndex;
        // A missing stored key defaults to the index just received, so on the first login
        // IsUserRankChange returns false.
        localUserRank = Util.GetInt("localuserRank", contract.UserIndex);
    }
}
