/*
 * Popup for renaming either the player's role or their union, paid for in diamonds. The caller
 * picks the mode through changeNameType, which also sets the placeholder and price text. OnEnter
 * validates the name, checks the diamond balance and sends the matching rename request. The window
 * closes itself only when a name-changed or union-name-updated event arrives, or when the player
 * cancels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Contract.Entity;

public class ChangeNameWindow : SingletonWindow<ChangeNameWindow>
{
    private string m_roleName;
    private Text m_TipTxt;

    /// <summary>
    /// Selects which name is being changed. OnShow and OnEnter both branch on it: RoleName means
    /// the role, and any other value means the union.
    /// </summary>
    public ChangeNameType m_changeNameType;

    public override string bundle
    {
        get
        {
            return "ChangeName";
        }
    }

    /// <summary>
    /// Write-only. Setting it updates the texts at once, so Find must already resolve the window's
    /// children when it is assigned.
    /// </summary>
    public ChangeNameType changeNameType
    {
        set {
            m_changeNameType = value;

            if (m_changeNameType == ChangeNameType.RoleName)
            {
                Find<Text>("Panel/InputField/Placeholder").text = Util.GetContent("ChangeUserName");
                Find<Text>("Panel/Enter/DiamondIcon/priceTxt").text = Singleton<PropBaseManager>.instance.Find(PropID.ChangeUserName).Diamond.ToString();
            
            }
            else
            {
                Find<Text>("Panel/InputField/Placeholder").text = Util.GetContent("ChangeUnionName");
                Find<Text>("Panel/Enter/DiamondIcon/priceTxt").text = Singleton<PropBaseManager>.instance.Find(PropID.ChangeUnionName).Diamond.ToString();
            }
          
        }
    }
    public override void OnInit()
    {
        this.SortingOrder = 12;
        this.m_TipTxt = Find<Text>("Panel/NameLabel");
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);
        Util.OutBounceEffect(m_gameObject.transform);
        string currncyValue = "0";
        if (m_changeNameType == ChangeNameType.RoleName)
        {
            PropBase pb = Singleton<PropBaseManager>.instance.Find(PropID.ChangeUserName);
            // Shows 50 as the price when no prop entry is found for the rename item.
            currncyValue = pb!=null? pb.Diamond.ToString():"50";
        }
        else
        {
            PropBase pb = Singleton<PropBaseManager>.instance.Find(PropID.ChangeUnionName);
            currncyValue = pb!=null ?pb.Diamond.ToString(): "50";
        }
        Find<Text>("Panel/Enter/DiamondIcon/priceTxt").text = currncyValue;
    }

    public override void RegistEvents()
    {
        Register(Find("Panel/Enter"), true).onClick = OnEnter;
           
        Register(Find("Panel/Cancle"), true).onClick = OnCancle;
        RegistEvent(UIEventType.OnUserNameChanged, OnUserNameChanged);
        // Both events go to the same handler, so a successful role rename or union rename each
        // close the window.
        RegistEvent(UIEventType.OnUpdateUnionName, OnUserNameChanged);
        base.RegistEvents();
    }

    void OnUserNameChanged(object[] param)
    {
        this.Close();
    }

    void OnEnter(UnityEngine.GameObject go, PointerEventData data)
    {
        m_roleName = Find<InputField>("Panel/InputField").text;
        // An illegal name stops here, and no request is sent.
        if (!SingletonManager<FilterMgr>.instance.IsNameLegal(m_roleName)) return;

        int needDiamond = 0 ;
        if (m_changeNameType == ChangeNameType.RoleName)
        {
            PropBase pb = Singleton<PropBaseManager>.instance.Find(PropID.ChangeUserName);
            needDiamond = pb.Diamond;
        }
        else
        {
            PropBase pb = Singleton<PropBaseManager>.instance.Find(PropID.ChangeUnionName);
            needDiamond = pb.Diamond ;
        }
        // When diamonds are short, it plays the lack sound, shows a floating tip and opens the
        // diamond shop instead of sending the request. This window stays open behind the shop.
        if (SingletonManager<UserMgr>.instance.Diamond < needDiamond)
        {
            Main.AudioManager.Play(SoundID.LackOfSth, false, null);
            //无足够的钻石
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.BuyDiamondWindow);
            return;
        }
        // Routes to UserMgr for a role rename or to UnionMgr for a union rename, matching the mode
        // chosen earlier.
        if (m_changeNameType == ChangeNameType.RoleName)
        {
            SingletonManager<UserMgr>.instance.ReqChangeName(m_roleName);
        }
        else
        {
            SingletonManager<UnionMgr>.instance.ReqUnionChangeName(m_roleName);
        }
        
    }

    void OnCancle(UnityEngine.GameObject go, PointerEventData data)
    {
        Close();
    }


    void OnCreatedRole(object[] param)
    {
        SingletonManager<LoginMgr>.instance.AutoLogin();
    }
}
