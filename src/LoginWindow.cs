/*
 * Drives the login screen. The first init caches the login panel, its four gear transforms and the
 * hidden registration panel. Each show then restores the saved account and password, starts the
 * drop-in animation and asks the network manager to connect. The login and register buttons check
 * the logic connection, validate their fields and hand the credentials to LoginMgr. The window
 * closes itself only when an OnLoginSuccess UI event arrives. OnInit must run before OnShow,
 * because ShowAnim reads the panel and gear list that OnInit fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class LoginWindow : SingletonWindow<LoginWindow>
{
    RectTransform m_loginPanelRt;
    GameObject m_regPanel;
    /// <summary>
    /// Holds Gear1 to Gear4 under logPanel in that order; ShowAnim indexes 0 to 3 and spins the
    /// first two the opposite way from the last two.
    /// </summary>
    List<RectTransform> m_gearsRt;

    public override string bundle
    {
        get
        {
            return "Login";
        }
    }

    public override void OnInit()
    {
        Main.AudioManager.Play(SoundID.LoginBGM, false);

        this.m_loginPanelRt = this.Find<RectTransform>("logPanel");
        // Parks the panel at Y 663.5, above its resting Y of 56.5, so ShowAnim can tween it down;
        // without this the panel would already sit at its target and no fall would show.
        this.m_loginPanelRt.anchoredPosition = new Vector2(0, 663.5f);


        this.m_gearsRt = new List<RectTransform>();
        for (var i = 0; i < 4; i++)
        {
            // Uses i + 1 because the children are numbered from 1, giving logPanel/Gear1 through
            // logPanel/Gear4.
            var path = "logPanel/Gear" + (i + 1).ToString();
            var gearRt = this.Find<RectTransform>(path);
            this.m_gearsRt.Add(gearRt);
        }

        this.m_regPanel = Find("regPanel");
        // The registration panel starts hidden; OnClickOpenRegister shows it and
        // OnClickCloseRegister hides it again.
        this.m_regPanel.SetActive(false);

        base.OnInit();
    }

    public override void RegistEvents()
    {
        // The window stays open until OnLoginSuccess fires, and that handler closes it.
        this.RegistEvent(UIEventType.OnLoginSuccess, this.OnLoginSuccess);


        //注册登陆事件, 现在用硬编码方式(修改按键入口)
        var btn_login = this.Find("logPanel/loginBt");
        this.Register(btn_login).onClick = this.OnClickLoginBtn;


        var btn_open_reg = Find("logPanel/Register");
        this.Register(btn_open_reg).onClick = this.OnClickOpenRegister;

        var btn_close_reg = Find("regPanel/Cancel");
        this.Register(btn_close_reg).onClick = this.OnClickCloseRegister;

        var btn_reg = this.Find("regPanel/Sure");
        this.Register(btn_reg).onClick = this.OnClickSureRegister;

        base.RegistEvents();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);
        // An outdated app gets a confirm dialog whose callback quits the application; the rest of
        // OnShow still runs behind the dialog.
        if (Main.isAppOutdate) {
            Util.ShowComfirmWindow("游戏客户端版本过时,请下载最新的客户端", () => {
                Application.Quit();
            });
        }

        // GameObject.Find searches the whole scene by name and returns null when no active object
        // matches, hence the null check before deactivating.
        var updateObj = GameObject.Find("Update");
        if (updateObj != null && updateObj.activeSelf)
        {
            updateObj.SetActive(false);
        }

        // The account field is cleared when no CurrentAccount key exists, so text left from an
        // earlier show does not linger.
        if (PlayerPrefs.HasKey("CurrentAccount"))
        {
            var account = PlayerPrefs.GetString("CurrentAccount");
            this.Find<InputField>("logPanel/AccountInput").text = account;
        }
        else
        {
            this.Find<InputField>("logPanel/AccountInput").text = string.Empty;
        }

        m_mono.StartCoroutine(ShowAnim());

        // Reads back the password that OnClickLoginBtn stored under upwd, defaulting to empty when
        // nothing is stored.
        var pwd = Util.GetString("upwd", string.Empty);
        this.Find<InputField>("logPanel/PwdInput").text = pwd;

        // A connect request goes out on every show; the login and register clicks send it again if
        // the connection is still down.
        Main.NetworkManager.SendConnectLogic("203.0.113.10", 5089);

        RefreshVersion();

        Input.multiTouchEnabled = false;
    }

    void RefreshVersion()
    {
        Find<Text>("Version").text = string.Format("App.V:{0}  Src.V{1}", "1.0", "1803241514");
    }
        

    System.Collections.IEnumerator ShowAnim()
    {
        // The 0.3 s pause lets the window appear before the panel drops and the fall sound plays.
        yield return new WaitForSeconds(0.3f);

        Main.AudioManager.Play(SoundID.LoginPanel_FallDown, false);

        // OutBack overshoots the target and settles back. All five tweens share this ease and the
        // 1 s duration, so they finish together.
        var mode = Ease.OutBack;
        var time = 1f;

        for (var i = 0; i < 4; i++)
        {               	
            if (i < 2)
            {
                // FastBeyond360 turns through the full -720 (two whole turns). A shortest-path
                // rotation to a multiple of 360 would barely move.
                m_gearsRt[i].DORotate(new Vector3(0, 0, -720), time, RotateMode.FastBeyond360).SetEase(mode);
            }
            else
            {
                m_gearsRt[i].DORotate(new Vector3(0, 0, 720), time, RotateMode.FastBeyond360).SetEase(mode);
            }
        }           	
        // Moves the panel from 663.5 down to 56.5 over the same second as the gears.
        m_loginPanelRt.DOAnchorPosY(56.5f, time).SetEase(mode);
    }
        
    public void OnClickLoginBtn(GameObject go, PointerEventData data)
    {
        // When not connected, a reconnect is sent and this click is dropped with a tip; the user
        // has to click again once the connection is up.
        if (!Main.NetworkManager.LogicConnected)
        {
            Main.NetworkManager.SendConnectLogic("203.0.113.10", 5089);
            SingletonWindow<FloatTipWindow>.instance.Show("连接服务器失败,请检查网络连接");
            return;
        }

        var acc  = this.Find<InputField>("logPanel/AccountInput").text;
        var pwd  = this.Find<InputField>("logPanel/PwdInput").text;

        // The password is saved before validation, so a click with an empty field also overwrites
        // the stored value.
        Util.SetString("upwd", pwd);
        Util.LogForNet("To Login, Account:" + acc);

        if (string.IsNullOrEmpty(acc))
        {
            SingletonWindow<FloatTipWindow>.instance.Show("请输入账号");
            return;
        }

        if (string.IsNullOrEmpty(pwd))
        {           	
            SingletonWindow<FloatTipWindow>.instance.Show("密码不能为空");
            return;
        }

        // The outcome comes back through the OnLoginSuccess event registered in RegistEvents.
        LoginMgr.instance.ToLogin(acc, pwd);
    }

    void OnClickSureRegister(GameObject go, PointerEventData data)
    {
        var acc = this.Find<InputField>("regPanel/AccountInput").text;
        var pwd = this.Find<InputField>("regPanel/PwdInput").text;
        var conformPwd = this.Find<InputField>("regPanel/ConfirmPwdInput").text;

        if (!Main.NetworkManager.LogicConnected)
        {
            Main.NetworkManager.SendConnectLogic("203.0.113.10", 5089);
            SingletonWindow<FloatTipWindow>.instance.Show("连接服务器失败,请检查网络连接");
            return;
        }

        Util.LogForNet("To Register, Account:" + acc);

        if(string.IsNullOrEmpty(acc))
        {
            SingletonWindow<FloatTipWindow>.instance.Show("请输入账号");
            return;
        }

        if (string.IsNullOrEmpty(pwd))
        {
            SingletonWindow<FloatTipWindow>.instance.Show("密码不能为空");
            return;
        }

        if (string.IsNullOrEmpty(conformPwd))
        {
            SingletonWindow<FloatTipWindow>.instance.Show("请确认密码");
            return;
        }

        // Accepts 6 to 12 characters inclusive. For example, 5 is refused, 6 and 12 pass, and 13
        // is refused; only pwd is measured, and the confirmation must then equal it exactly.
        if(pwd.Length < 6 || pwd.Length > 12)
        {
            SingletonWindow<FloatTipWindow>.instance.Show("密码必须是6~12位的字符");
            return;
        }

        if(pwd != conformPwd)
        {
            SingletonWindow<FloatTipWindow>.instance.Show("两次输入的密码不一致");
            return;
        }

        // The registration panel stays open here; only the Cancel button hides it.
        LoginMgr.instance.ToRegister(acc, pwd);
    }

    void OnClickCloseRegister(GameObject go, PointerEventData data)
    {
        this.m_regPanel.SetActive(false);
    }

    void OnClickOpenRegister(GameObject go, PointerEventData data)
    {
        // Plays Util's bounce effect on the panel transform and then activates the panel.
        Util.OutBounceEffect(this.m_regPanel.transform);
        this.m_regPanel.SetActive(true);
    }

    void OnLoginSuccess(object[] param)
    {
        this.Close();
    }
}
