/*
 * Shows the player's strength, gold and diamond totals in a top bar at sorting order 20, and
 * refreshes them on every OnUserDataChanged event. Tapping strength asks for confirmation of a
 * purchase priced by how many buys were already made. Tapping gold or diamond opens the matching
 * shop window.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TitleWindow : SingletonWindow<TitleWindow>
{
    public override string bundle
    {
        get { return "title"; }
    }

    public override void OnInit()
    {
        SortingOrder = 20;
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);
        RefreshInfo(null);
        // The diamond hint dot shows only while no BuyDiamondWindow instance exists.
        Find("Info/Diamond/Point").SetActive(SingletonWindow<BuyDiamondWindow>.instance == null);
    }

    public override void RegistEvents()
    {
        Register(Find("Info/Strength"), true).onClick = OnAddStrength;
        Register(Find("Info/Gold"), true).onClick = OnAddGold;
        Register(Find("Info/Diamond"), true).onClick = OnAddDiamond;
        RegistEvent(UIEventType.OnUserDataChanged, RefreshInfo);
        RegistEvent(UIEventType.OnSuccessBuyGood, OnSuccessBuyGood);
        base.RegistEvents();
    }

    void RefreshInfo(params object[] objs)
    {
        Find<Text>("Info/Strength/Text").text = string.Format("体力:{0}/{1}", SingletonManager<UserMgr>.instance.Strength, SingletonManager<UserMgr>.instance.MaxStrength);
        Find<Text>("Info/Gold/Text").text = string.Format("金币:{0}", SingletonManager<UserMgr>.instance.Gold);
        Find<Text>("Info/Diamond/Text").text = string.Format("钻石:{0}", SingletonManager<UserMgr>.instance.Diamond);
    }

    void OnAddStrength(GameObject go, PointerEventData data)
    {
        int dailyMaxBuy = Convert.ToInt32(Singleton<ConstConfigBaseManager>.instance.Find(22).Param);
        // The buy count is capped at 5 and read zero-based: PowerBuyTime 0 reads entry 0, and 4 or
        // more reads entry 4, so later buys keep the fifth price.
        int buyTime = Math.Min(SingletonManager<UserMgr>.instance.PowerBuyTime + 1, 5);
        int swapId = SingletonManager<MarketMgr>.instance.GetBuyStrengthData(buyTime - 1).ID;
        var swap = Singleton<SwapBaseManager>.instance.Find(swapId);
        string str = string.Format(Util.GetContent("BuyStrengh_Tip"), swap.Consume, swap.Obtain);
        // Confirming sends the swap request; cancelling does nothing.
        Util.ShowConfirmAndCancleWindow(str,
            () =>
            {
                SingletonManager<MarketMgr>.instance.ReqSwap(swapId);
            },
            () =>
            {
            });
    }

    void OnSuccessBuyGood(params object[] param)
    {
        int type = Convert.ToInt32(param[0]);
        if (type == (int)SwapType.SwapType_Diamond2Strength)
        {
        }
    }

    void OnAddGold(GameObject go, PointerEventData data)
    {
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.BuyGoldWindow, null, true);
    }

    void OnAddDiamond(GameObject go, PointerEventData data)
    {
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.BuyDiamondWindow, null, true);
        // Checked after the shop is created, so the dot hides once that window exists.
        Find("Info/Diamond/Point").SetActive(SingletonWindow<BuyDiamondWindow>.instance == null);
    }
}
