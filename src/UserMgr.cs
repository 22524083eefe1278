/*
 * Holds the logged-in user's data: the UserEntity of the login reply (replaced by later refreshes)
 * with named views on its fields, and sends the requests about the user: info refresh, name change,
 * viewed task items and top-up. Setting UserInfo and the server's answers raise OnUserDataChanged;
 * the setters the windows use to mirror a change they already know of raise nothing.
 */
using System;
using Contract;
using Contract.Entity;
using Contract.Hall;

public class UserMgr : SingletonManager<UserMgr>
{
    private UserEntity m_userInfo = new UserEntity();
    // The transform form of the selected role: the Role table's form row whose MasterID is that role
    // (set with the user's data, and on a pick by SelectRoleWindow.OnSelectedRole).
    private int m_curTransformRoleId = 19001;

    public override void OnInit()
    {
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultUserInfo, OnResultUserInfo);
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultUpdateUserName, OnResultUpdateUserName);
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultCharge, OnResultCharge);
        base.OnInit();
    }

    public UserEntity UserInfo
    {
        get { return m_userInfo; }
        set
        {
            m_userInfo = value;
            for (int i = 0; i < Singleton<RoleBaseManager>.instance.Size; i++)
            {
                RoleBase row = Singleton<RoleBaseManager>.instance.Get(i);
                if (row.RoleType == (int)RoleType.TRANSFORM && row.MasterID == value.SelectRole)
                    m_curTransformRoleId = row.RoleID;
            }
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUserDataChanged);
        }
    }

    public string UserID { get { return m_userInfo.UserID; } }
    public string Name { get { return m_userInfo.Name; } }
    public int Gold { get { return m_userInfo.GoldCoin; } }
    public int Diamond { get { return m_userInfo.Diamond; } }
    public int Strength { get { return m_userInfo.Strength; } }
    public int MaxStrength { get { return m_userInfo.MaxStrength; } }
    public int StarNum { get { return m_userInfo.StarsNum; } }
    public bool Paid { get { return m_userInfo.Money > 0; } }

    public int SelectRole
    {
        get { return m_userInfo.SelectRole; }
        set { m_userInfo.SelectRole = value; }
    }

    /// <summary>Owned role ids, comma-separated.</summary>
    public string HaveRole
    {
        get { return m_userInfo.HaveRole; }
        set { m_userInfo.HaveRole = value; }
    }

    public int GuideStep
    {
        get { return m_userInfo.GuideStep; }
        set { m_userInfo.GuideStep = value; }
    }

    /// <summary>Strength purchases made today.</summary>
    public int PowerBuyTime
    {
        get { return m_userInfo.BuyStrengthNum; }
        set { m_userInfo.BuyStrengthNum = value; }
    }

    /// <summary>When the bun can next be eaten, in server Unix seconds (UserEntity.NextBunTime).</summary>
    public int BunTime
    {
        get
        {
            int time;
            int.TryParse(m_userInfo.NextBunTime, out time);
            return time;
        }
    }

    public string EatBunTime
    {
        set { m_userInfo.NextBunTime = value; }
    }

    public int CurTransformRoleID
    {
        get { return m_curTransformRoleId; }
    }

    public void SetCurTransformRoleId(int roleID)
    {
        m_curTransformRoleId = roleID;
    }

    public bool IsRoleUnlock(int roleID)
    {
        return Array.IndexOf(HaveRole.Split(','), roleID.ToString()) != -1;
    }

    public void RefreshUserInfo()
    {
        Main.NetworkManager.SendMsg((int)ToServerMsg.ReqUserInfo);
    }

    /// <summary>Tells the server the user looked at a task's target (1..7: the windows that call it).</summary>
    public void SeeTaskItem(int type)
    {
        Main.NetworkManager.SendMsg((int)ToServerMsg.SeeTaskItem, new SeeTaskItemContract { Type = type });
    }

    public void ReqChangeName(string name)
    {
        Main.NetworkManager.SendMsg((int)ToServerMsg.ReqUpdateUserName, new UpdateUserNameContract { Name = name });
    }

    /// <summary>Asks for a top-up of the given price; billing decides, and unpaid changes nothing.</summary>
    public void TestCharge(int amount)
    {
        Main.NetworkManager.SendMsg((int)ToServerMsg.ReqCharge, new ChargeContract { Amount = amount });
    }

    public void LogOut()
    {
        m_userInfo = new UserEntity();
    }

    void OnResultUserInfo(ServerType type, int key, ByteBuffer buffer)
    {
        UserInfo = Main.NetworkManager.Deserialize<ResultRequestUserInfoContract>(buffer).UserInfo;
    }

    void OnResultUpdateUserName(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultUpdateUserNameContract>(buffer);
        switch (contract.Result)
        {
            case 0:
                bool created = string.IsNullOrEmpty(m_userInfo.Name);
                m_userInfo.Name = contract.Name;
                m_userInfo.Diamond = contract.Diamond;
                if (created)
                {
                    Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnCreatedRole);
                }
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUserNameChanged);
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUserDataChanged);
                break;
            case 1:
                Main.AudioManager.Play(SoundID.LackOfSth);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                break;
            case 2:
                SingletonWindow<FloatTipWindow>.instance.Show("该名字已被使用");
                break;
        }
    }

    void OnResultCharge(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultChargeContract>(buffer);
        if (contract.Result != 0)
        {
            SingletonWindow<FloatTipWindow>.instance.Show("充值失败");
            return;
        }
        UserInfo = contract.UserInfo;
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUserPaid);
    }
}
