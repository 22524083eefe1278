/*
 * Settings popup: OnInit caches the slow-down and button-side toggles and gives each a check-box
 * sound; OnShow and name-change events fill name, version texts and toggle states from stored
 * keys, and OnClose writes the toggle states back. Renaming is offered only to paid users, and
 * logout and the rules window are reached from their buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingWindow : SingletonWindow<SettingWindow>
{
    public override string bundle
    {
        get
        {
            return "setting";
        }
    }

    public override void OnInit()
    {
        SortingOrder = 10;
        m_slowSwitch = Find<Toggle>("SlowDown/SlowDownCheckBox");
        m_leftSwitch = Find<Toggle>("BattleBtnSite/Left");
        m_rightSwitch = Find<Toggle>("BattleBtnSite/Right");
        // Unity's Toggle raises onValueChanged when isOn is set from code and the value changes,
        // so RefreshInfo can also play these sounds.
        m_slowSwitch.onValueChanged.AddListener((a) => { Main.AudioManager.Play(SoundID.CheckBoxSound);});
        m_leftSwitch.onValueChanged.AddListener((a) => { Main.AudioManager.Play(SoundID.CheckBoxSound); });
        m_rightSwitch.onValueChanged.AddListener((a) => { Main.AudioManager.Play(SoundID.CheckBoxSound); });
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);
        RefreshInfo();
        //查看设置按钮
        SingletonManager<UserMgr>.instance.SeeTaskItem(4);
    }

    public override void RegistEvents()
    {
        base.RegistEvents();
        Register(Find("Close"), true).onClick = OnClickClose;
        Register(Find("modifyNickNameBtn"), true).onClick = OnChangeName;
        Register(Find("LogOutBtn"), true).onClick = OnLogOut;
        Register(Find("ServerDealBtn"), true).onClick = (a,b)=>
         {
             Singleton<WindowFactory>.instance.CreateWindow(WindowType.RuleWindow, null, true);
         };
        RegistEvent(UIEventType.OnUserNameChanged, OnUserNameChanged);
    }

    private Toggle m_slowSwitch;
    private Toggle m_leftSwitch;
    private Toggle m_rightSwitch;

    private void OnUserNameChanged(params object[] param)
    {
        RefreshInfo();
    }

    private void RefreshInfo()
    {
        Find("modifyNickNameBtn").SetActive(SingletonManager<UserMgr>.instance.Paid);
        //减速
        bool slow = !Util.HasKey("SlowSwitch") || Util.GetInt("SlowSwitch") != 0;
        m_slowSwitch.isOn = slow;
        Find<Text>("ContentGroup/PlayerNickNameTxt").text = string.Format("昵称: {0}", SingletonManager<UserMgr>.instance.Name);
        Find<Text>("ContentGroup/AppVersionTxt").text = string.Format("App版本: {0}", "1.0");
        Find<Text>("ContentGroup/ResVersionTxt").text = string.Format("资源版本: {0}", "1803241514");
        // Buttons default to the right side; only a stored non-zero value puts them on the left.
        bool left = Util.HasKey("BtnOnLeft") && Util.GetInt("BtnOnLeft") != 0;
        m_leftSwitch.isOn = left;
        // Only BtnOnLeft is stored, and the right toggle is always loaded as its opposite.
        m_rightSwitch.isOn = !left;
    }
    

    public override void OnClose()
    {
        // Settings are saved only here, so changes are stored when the window closes.
        Util.SetInt("SlowSwitch", m_slowSwitch.isOn ? 1 : 0);
        Util.SetInt("BtnOnLeft", m_leftSwitch.isOn ? 1 : 0);
        base.OnClose();
    }

    private void OnLogOut(GameObject go, PointerEventData data)
    {
        SingletonManager<LoginMgr>.instance.LogOut();
    }

    private void OnChangeName(GameObject go, PointerEventData data)
    {
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.ChangeNameWindow, (objs) =>
        {
            // The rename type is set in the creation callback, after the name-change window
            // exists.
            SingletonWindow<ChangeNameWindow>.instance.changeNameType = ChangeNameType.RoleName;
        });
    }


    private void OnClickClose(GameObject go, PointerEventData data)
    {
        Close();
    }
}
