/*
 * Shows the guild boss result panel and returns to the main window when OK is pressed. OnInit
 * caches the frame texts. The OnUnionBossResult event fills in damage, rank and activity and
 * reveals the container.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;
public class UnionBossResultWindow : SingletonWindow<UnionBossResultWindow>
{  

    public GameObject Container;
    public Text m_damageValueTxt;
    public Text m_rankValueTxt;
    public Text m_activityValueTxt;	
	
    public override string bundle
    {   
        get { return "UnionBossResult".ToLower(); }
    }
	
    public override void OnInit()
    {
        Container = Find("Container").gameObject;
        m_damageValueTxt = Find<Text>("Container/Frame/DamageTip/DamageTipTxt");
        m_rankValueTxt = Find<Text>("Container/Frame/RankTip/RankTipTxt");
        m_activityValueTxt = Find<Text>("Container/Frame/ActivityTip/ActivityTipTxt");
        Register(Find("Container/Frame/OKBtn"), true).onClick = OnClickReturn;
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {	
        // The bounce effect runs on the window root before the base show.
        Util.OutBounceEffect(m_gameObject.transform);
        base.OnShow(param);
    }

    public override void RegistEvents()
    {
        // The payload must carry three boxed ints in the order damage, rank, activity; unboxing
        // any other type throws InvalidCastException.
        RegistEvent(UIEventType.OnUnionBossResult, (obj) => 
        {
            Container.SetActive(true);
            m_damageValueTxt.text = ((int)obj[0]).ToString();
            m_rankValueTxt.text = ((int)obj[1]).ToString();
            m_activityValueTxt.text = ((int)obj[2]).ToString();
            
        });
        base.RegistEvents();
    }	

    public void OnClickReturn(GameObject go, PointerEventData data)
    {	
        // Closes the battle scene first, then opens the main window with an empty callback.
        Singleton<SceneManager>.instance.Close();
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.MainWindow, (a) =>
        {
                                                       },
                                                       true);
    }
}
