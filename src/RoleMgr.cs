/*
 * Splits the role table into main and transform role IDs and tracks the lowest price among roles
 * the player has not unlocked. OnInit builds the two sorted ID lists from RoleBaseManager and
 * registers the buy and select reply handlers. FindCheapest and the count properties read those
 * lists, so OnInit must run first. Buy and Select send requests; on success OnResultBuyRole
 * records the cost, updates skills and refreshes UserMgr.
 */
using System;
using System.Collections.Generic;
using Contract;
using Contract.Hall;

public class RoleMgr : SingletonManager<RoleMgr>
{
    /// <summary>
    /// Orders roles by ascending RoleID.
    /// </summary>
    System.Comparison<RoleBase> compareRole = (a, b) => { return a.RoleID < b.RoleID ? -1 : (a.RoleID == b.RoleID ? 0 : 1); };
    List<int> m_mainRoleList;
    List<int> m_transformRoleList;
    /// <summary>
    /// These hold the lowest diamond and gold price of a locked main role and the lowest diamond
    /// price of a locked transform role; int.MaxValue means no locked role of that kind.
    /// </summary>
    int m_cheapestMainDiamond;
    int m_cheapestMainGold;
    int m_cheapestTransform;

    public List<int> MainRoleList
    {
        get { return m_mainRoleList; }
    }
    public int CheapestMainRolePriceD
    {
        get { return m_cheapestMainDiamond; }
    }

    public int CheapestMainRolePriceG
    {
        get { return m_cheapestMainGold; }
    }

    public int CheapestTransformPrice
    {
        get { return m_cheapestTransform; }
    }

    public RoleMgr()
    {
        m_cheapestMainDiamond = int.MaxValue;
        m_cheapestMainGold = int.MaxValue;
        m_cheapestTransform = int.MaxValue;
    }

    public void FindCheapest()
    {
        // The minima are reset before each scan so that roles unlocked since the last call drop
        // out. For example, locked main roles priced 300 and 200 diamonds give 200; once both are
        // unlocked the value stays at int.MaxValue.
        m_cheapestMainDiamond = int.MaxValue;
        m_cheapestMainGold = int.MaxValue;
        m_cheapestTransform = int.MaxValue;
        for (int i = 0; i < m_mainRoleList.Count; i++)
        {
            if (!SingletonManager<UserMgr>.instance.IsRoleUnlock(m_mainRoleList[i]))
            {
                // The diamond and gold minima are tracked separately and may come from different
                // roles.
                RoleBase v_data = Singleton<RoleBaseManager>.instance.Find(m_mainRoleList[i], -1, -1, -1);
                if (v_data.DiamondPrice < m_cheapestMainDiamond)
                    m_cheapestMainDiamond = v_data.DiamondPrice;
                if (v_data.GoldCoinPrice < m_cheapestMainGold)
                    m_cheapestMainGold = v_data.GoldCoinPrice;
            }

        }

        for (int j = 0; j < m_transformRoleList.Count; j++)
        {
            if (!SingletonManager<UserMgr>.instance.IsRoleUnlock(m_transformRoleList[j]))
            {
                // Transform roles are compared by DiamondPrice only.
                RoleBase v_data = Singleton<RoleBaseManager>.instance.Find(m_transformRoleList[j], -1, -1, -1);
                if (v_data.DiamondPrice < m_cheapestTransform)
                    m_cheapestTransform = v_data.DiamondPrice;
            }
        }
    }

    /// <summary>
    /// Recounted on every read from UserMgr's current unlock state.
    /// </summary>
    public int HaveMainRoleCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < m_mainRoleList.Count; i++)
            {
                if (SingletonManager<UserMgr>.instance.IsRoleUnlock(m_mainRoleList[i]))
                    count++;
            }
            return count;

        }
    }

    public int HaveTransformRoleCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < m_transformRoleList.Count; i++)
            {
                if (SingletonManager<UserMgr>.instance.IsRoleUnlock(m_transformRoleList[i]))
                    count++;
            }
            return count;

        }
    }

    public override void OnInit()
    {
        m_mainRoleList = new List<int>();
        m_transformRoleList = new List<int>();
        int v_count = Singleton<RoleBaseManager>.instance.Size;
        for (int i = 0; i < v_count; i++)
        {
            RoleBase v_data = Singleton<RoleBaseManager>.instance.Get(i);
            // Roles of any other type go into neither list.
            if (v_data.RoleType == (int)RoleType.MAIN)
            {
                m_mainRoleList.Add(v_data.RoleID);
            }
            else if (v_data.RoleType == (int)RoleType.TRANSFORM)
            {
                m_transformRoleList.Add(v_data.RoleID);
            }
        }

        // Default int sort, so both lists are in ascending ID order.
        m_mainRoleList.Sort();
        m_transformRoleList.Sort();
        //regist server event
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultBuyRole, OnResultBuyRole);
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultSelectRole, OnResultSelectRole);
        base.OnInit();
    }
    public override void OnDestory()
    {
        base.OnDestory();
    }

    public void Buy(int id, int t)
    {
        var buyContract = new BuyRoleContract();
        buyContract.RoleID = id;
        buyContract.Type = t;
        Main.NetworkManager.SendMsg((int)ToServerMsg.BuyRole, buyContract);
    }

    public void Select(int id)
    {
        var selectConstract = new SelectRoleContract();
        selectConstract.RoleID = id;
        Main.NetworkManager.SendMsg((int)ToServerMsg.SelectRole, selectConstract);
    }

    void OnResultBuyRole(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultBuyRoleContract>(buffer);
        switch (contract.Result)
        {
            case 0:
                // UserMgr still holds the old totals because RefreshUserInfo runs later. A drop in
                // diamonds is recorded as a diamond purchase (100 held and 40 in the reply records
                // 60); otherwise the gold drop is recorded as gold spent.
                if (SingletonManager<UserMgr>.instance.Diamond - contract.Diamond > 0)
                {
                    TDGAItem.OnPurchase("BuyRole" + contract.RoleID, 1, SingletonManager<UserMgr>.instance.Diamond - contract.Diamond);
                }
                else
                {
                    Util.AnalyzeGoldConsume("BuyRole" + contract.RoleID, SingletonManager<UserMgr>.instance.Gold - contract.GoldCoin);
                }
                SingletonManager<SkillMgr>.instance.SetRoleSkill(contract.RoleSkillList);
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBoughtRole);
                SingletonManager<UserMgr>.instance.RefreshUserInfo();
                break;
            // Result 1 plays the shortage sound with a confirm dialog; 2 shows a dialog for a role
            // ID the server did not find.
            case 1:
                Main.AudioManager.Play(SoundID.LackOfSth, false, null);
                Util.ShowComfirmWindow("余额不足", null);
                break;
            case 2:
                Util.ShowComfirmWindow("角色不存在，这是什么骚操作点出来的", null);
                break;
        }
    }

    void OnResultSelectRole(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultSelectRoleContract>(buffer);
        // Result 0 raises OnSelectedRole; 1 shows a failure tip; other codes do nothing.
        switch (contract.Result)
        {
            case 0:
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnSelectedRole);
                break;
            case 1:
                SingletonWindow<FloatTipWindow>.instance.Show("选择人物失败");
                break;
        }
    }
}
