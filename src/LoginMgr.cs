/*
 * Handles account login and registration with the server. ToLogin and ToRegister store the account
 * and password, then send the password as an MD5 string. The reply handlers registered in OnInit
 * act on the server's results, and a successful registration reply calls ToLogin again with the
 * stored pair. A successful login fills UserMgr, SkillMgr and RoleMgr, opens the role-creation or
 * main window, and starts the rank, mission and story requests. LogOut undoes this by clearing the
 * other managers and returning to the login window.
 */
using System;
using Contract;
using Contract.Hall;
using UnityEngine;

public class LoginMgr : SingletonManager<LoginMgr>
{
    /// <summary>
    /// Plain account and password from the last ToLogin or ToRegister call; AutoLogin and the
    /// registration success handler resend them.
    /// </summary>
    private string m_account;
    private string m_pwd;
    /// <summary>
    /// Set only by a login result of 0, and cleared by OnInit and LogOut.
    /// </summary>
    private bool isEverLogin;

    public bool IsEverLogin
    {
        get { return isEverLogin; }
    }

    public override void OnInit()
    {
        //regist server event
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultLogin, OnResultLogin);
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultRegister, OnResultRegisterUser);
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultRandomUserName, OnResultCreateUserName);
        Register(NetEventType.Connected, OnConnected);
        isEverLogin = false;
        base.OnInit();
    }
    public override void OnDestory()
    {
        base.OnDestory();
    }

    public void ToLogin(string account, string pwd)
    {
        var c = new LoginContract();
        m_account = account;
        m_pwd = pwd;
        c.UserID = account;
        // Only the MD5 string of the password goes into the contract; the plain value stays in
        // m_pwd for later resends.
        c.Pwd = Util.GetMD5Str(pwd);
        Main.NetworkManager.SendMsg((int)ToServerMsg.ReqLogin, c);
    }

    public void AutoLogin()
    {
        // Resends the stored pair, so it depends on an earlier ToLogin or ToRegister having set
        // both fields.
        ToLogin(m_account, m_pwd);
    }

    public void ToRegister(string account, string pwd)
    {
        var c = new RegisterContract();
        m_account = account;
        m_pwd = pwd;
        c.UserID = account;
        c.Pwd = Util.GetMD5Str(pwd);
        Main.NetworkManager.SendMsg((int)ToServerMsg.RegisterUser, c);
    }

    public void ToRandomName()
    {
        Main.NetworkManager.SendMsg((int)ToServerMsg.ReqCreateUserName);
    }

    public void LogOut()
    {
        isEverLogin = false;
        // Order: UI listeners hear OnLogOut, the server is told, the open windows are replaced by
        // the login window, and last the per-user managers drop their data.
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnLogOut);
        Main.NetworkManager.SendMsg((int)ToServerMsg.DesLogin);
        Singleton<WindowManager>.instance.CloseAllWindows();
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.LoginWindow);
        SingletonManager<UserMgr>.instance.LogOut();
        SingletonManager<UnionMgr>.instance.LogOut();
        SingletonManager<StoryMgr>.instance.LogOut();
        SingletonManager<MissionMgr>.instance.LogOut();
    }

    //EventHandle
    void OnConnected(params object[] param)
    {
        Util.Log("U Can Login Now");
    }

    //ResultHandle
    void OnResultLogin(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<LoginResultContract>(buffer);
        // Result 0 is success, while 1 and 2 show one shared tip; any other value falls through
        // with no action.
        switch (contract.Result)
        {
            case 0:
                Util.LogForNet("登录成功: " + contract.UserInfo.UserID);
                isEverLogin = true;
                // UserInfo is stored before FindCheapest because that call reads each role's
                // unlock state from UserMgr.
                SingletonManager<UserMgr>.instance.UserInfo = contract.UserInfo;
                SingletonManager<RoleMgr>.instance.FindCheapest();
                SingletonManager<SkillMgr>.instance.SetRoleSkill(contract.RoleSkillList);
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnLoginSuccess);
                Singleton<EventManager>.instance.NotifyEvent(NetEventType.OnNotifyGuide);
                PlayerPrefs.SetString("CurrentAccount", SingletonManager<UserMgr>.instance.UserID);
                // An empty name opens the role-creation window; otherwise the main window opens
                // unless a battle window exists and is showing.
                if (string.IsNullOrEmpty(contract.UserInfo.Name))
                {
                    Singleton<WindowFactory>.instance.CreateWindow(WindowType.CreateRoleWindow);
                }
                else if (SingletonWindow<BattleWindow>.instance == null || !SingletonWindow<BattleWindow>.instance.IsShow)
                {
                    Singleton<WindowFactory>.instance.CreateWindow(WindowType.MainWindow);
                }
                SingletonManager<RankMgr>.instance.RequestUnionRank();
                SingletonManager<RankMgr>.instance.RequestUserRank();
                SingletonManager<MissionMgr>.instance.GetNewMissionRequest();
                SingletonManager<StoryMgr>.instance.OnInit();
                SingletonManager<StoryMgr>.instance.GetLevelInfo();
                // The server's current time from the reply is converted to long and kept as the
                // service start time.
                Singleton<ServiceTime>.instance.startTime = Convert.ToInt64(contract.CurrentTime);
                break;
            case 1:
                Util.LogForNet("1用户不存在");
                SingletonWindow<FloatTipWindow>.instance.Show("账号或密码错误");
                break;
            case 2:
                Util.LogForNet("2密码错误");
                SingletonWindow<FloatTipWindow>.instance.Show("账号或密码错误");
                break;
        }
    }

    void OnResultCreateUserName(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultCreateUserNameContract>(buffer);
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnRandomName, contract.UserName);
    }

    void OnResultRegisterUser(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultRegisterContract>(buffer);
        // On result 0 the stored pair is used to log in at once; result 1 shows the account-taken
        // tip; other values are ignored.
        switch (contract.Result)
        {
            case 0:
                Util.LogForNet("注册成功");
                ToLogin(m_account, m_pwd);
                break;
            case 1:
                Util.LogForNet("重名");
                SingletonWindow<FloatTipWindow>.instance.Show("该账号已被使用");
                break;
        }
    }
}
