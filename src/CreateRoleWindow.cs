/*
 * First-login screen where the player picks a role name, either typed or generated. Showing the
 * window and pressing Random both ask LoginMgr for a random name. When the OnRandomName event
 * fires, its handler writes that name into the input field. Enter validates the name and submits
 * it, and the OnCreatedRole event then closes this window and opens the main window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Contract.Entity;

public class CreateRoleWindow : SingletonWindow<CreateRoleWindow>
{
    private string m_roleName;

    public override string bundle
    {
        get
        {

            return "CreateRole";
        }
    }
    public override void OnInit()
    {
        base.OnInit();
    }
    


    public override void OnShow(params object[] param)
    {
        Util.OutBounceEffect(m_gameObject.transform);
        SingletonManager<LoginMgr>.instance.ToRandomName();
        Main.AudioManager.Play(SoundID.CreateRoleEnter, false, null);
        base.OnShow(param);
    }

    public override void RegistEvents()
    {
        Register(Find("Panel/Enter"), true).onClick = OnEnter;
        
        UIEventListener random = Register(Find("Panel/Random"),true);
        random.onClick = OnRandom;
        // Gives the Random button its own click sound instead of the default.
        random.ClickButtnSound = SoundID.randomBtnSound;

        RegistEvent(UIEventType.OnCreatedRole, OnCreatedRole);
        RegistEvent(UIEventType.OnRandomName, OnRandomName);
        base.RegistEvents();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    void OnRandom(UnityEngine.GameObject go, PointerEventData data)
    {
        //点随机按钮
        SingletonManager<LoginMgr>.instance.ToRandomName();
    }

    void OnEnter(UnityEngine.GameObject go, PointerEventData data)
    {
        m_roleName = Find<InputField>("Panel/InputField").text;
        // An illegal name returns here without sending anything.
        if (!SingletonManager<FilterMgr>.instance.IsNameLegal(m_roleName)) return;
        // Role creation is submitted through the same rename request that the rename window uses
        // for role names.
        SingletonManager<UserMgr>.instance.ReqChangeName(m_roleName);
    }


    void OnRandomName(object[] param)
    {
        // Expects the generated name as the first event parameter.
        string name = param[0].ToString();
        Util.LogForNet("随机生成名字:" + name);
        Find<InputField>("Panel/InputField").text = name;
        m_roleName = name;
    }
    /// <summary>
    /// Runs when the OnCreatedRole event fires, after the name request has succeeded.
    /// </summary>
    void OnCreatedRole(object[] param)
    {
        //显示主界面
        Close();
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.MainWindow);
    }
}
