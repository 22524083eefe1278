/*
 * Shared modal dialog, used either as a confirm prompt with optional callbacks or as a reward
 * notice listing gold, strength and diamond amounts. OnInit caches the child controls and binds
 * both OK buttons to the same handler. ShowConfirmWindow and ShowRewardWindow then set which parts
 * are visible. Each button runs its stored callback, if there is one, and then closes the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Contract.Entity;

public class ConfirmWindow : SingletonWindow<ConfirmWindow>
{
    public Action OkAction;
    public Action CancleAction;

    public GameObject OkBtn;
    public GameObject CancleBtn;
    public GameObject centerOkBtn;
    public GameObject rewardPanel;
    public Text m_content;
    public Text diamaondTxt;
    public Text goldTxt;
    public Text strengthTxt;
    public override string bundle
    {
        get
        {
            return "Confirm";
        }
    }
    
    public override void OnInit()
    {
        this.centerOkBtn = Find("Frame/OKBtn");
        this.OkBtn = Find("Frame/ComfirmBtn");
        this.CancleBtn = Find("Frame/CancleBtn");
        this.m_content = Find<Text>("Frame/TipTxt");
        this.rewardPanel = Find("Frame/RewardPanel");
        this.diamaondTxt = Find<Text>("Frame/RewardPanel/Diamond/Text");
        this.goldTxt = Find<Text>("Frame/RewardPanel/Gold/Text");
        this.strengthTxt = Find<Text>("Frame/RewardPanel/Strength/Text");
        // Both OK buttons share OnClickOKBtn, so they run the same OkAction whichever layout is
        // showing.
        this.Register(OkBtn, true).onClick = OnClickOKBtn;
        this.Register(centerOkBtn, true).onClick = OnClickOKBtn;
        this.Register(CancleBtn, true).onClick = OnClickCancleBtn;
        // Order 100 places it above the other popups, which use 12 or 21.
        this.SortingOrder = 100;
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        Util.OutBounceEffect(m_gameObject.transform);
        base.OnShow(param);
    }

    public void OnClickOKBtn(UnityEngine.GameObject go, PointerEventData data)
    {
        // The callback runs before Close, so it can open other windows while this one is still up.
        if (OkAction != null)
        {
            OkAction();
        }
        Close();
    }

    public void OnClickCancleBtn(UnityEngine.GameObject go, PointerEventData data)
    {
        if (CancleAction != null)
        {
            CancleAction();
        }
        Close();
    }
    /// <summary>
    /// 显示确定窗口
    /// </summary>
    public void ShowConfirmWindow(int type, string  content,Action okAction = null,Action cancleAction=null)
    {
       
        // Type 2 shows a single centered OK, type 1 shows OK plus Cancel, and any other value
        // hides all three buttons. Both callbacks are replaced on every call, so an earlier call's
        // actions do not carry over.
        this.centerOkBtn.SetActive(type == 2);
        this.OkBtn.SetActive(type == 1);
        this.CancleBtn.SetActive(type == 1);
        this.rewardPanel.SetActive(false);
        this.m_content.gameObject.SetActive(true);

        this.m_content.text = content;
        this.OkAction = okAction;
        this.CancleAction = cancleAction;
       
    }
    /// <summary>
    /// 奖励领取界面
    /// </summary>
    public void ShowRewardWindow(GuildGiftEntity reward,string tip)
    {
        this.centerOkBtn.SetActive(true);
        this.OkBtn.SetActive(false);
        this.CancleBtn.SetActive(false);
        this.m_content.gameObject.SetActive(true);
        this.m_content.text = tip;
        // Clearing OkAction makes the centered OK just close the window.
        this.OkAction = null;
        this.rewardPanel.SetActive(true);
        // Each reward row is the text's parent object and is hidden when its amount is 0. For
        // example, a gift of 100 gold and 0 diamonds shows only the gold row.
        this.goldTxt.transform.parent.gameObject.SetActive(reward.GoldCoin!=0);
        this.strengthTxt.transform.parent.gameObject.SetActive(reward.Strength != 0);
        this.diamaondTxt.transform.parent.gameObject.SetActive(reward.Diamond != 0);
        this.goldTxt.text = reward.GoldCoin.ToString();
        this.strengthTxt.text = reward.Strength.ToString();
        this.diamaondTxt.text = reward.Diamond.ToString();
        


    }
}
