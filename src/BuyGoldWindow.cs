/*
 * Shows a popup listing gold packages from MarketMgr and, on a click, asks the player to confirm
 * before sending a swap request for that package. OnShow fills slots by their 1-based position.
 * OnClickItem maps the clicked slot's name back to a 0-based index, builds the confirm text and
 * hands the request to the confirm dialog's OK action.
 */
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BuyGoldWindow : SingletonWindow<BuyGoldWindow>
{
    public override string bundle
    {
        get
        {
            return "buygold";
        }
    }

    public override void OnInit()
    {
        this.SortingOrder = 21;
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        Util.OutBounceEffect(m_gameObject.transform);

        int size = SingletonManager<MarketMgr>.instance.BuyGoldSize;
        for (int i = 0; i < size; i++)
        {
            int k = i + 1;
            SwapBase swap = SingletonManager<MarketMgr>.instance.GetBuyGoldData(i);

            Find<Text>("Panel/" + k + "/Gain").text = string.Format("{0}金币", swap.Obtain.ToString());
            // Unlike the diamond shop, the price is shown as a bare number with no unit text.
            Find<Text>("Panel/" + k + "/Price").text = swap.Consume.ToString();
            Register(Find("Panel/" + k), true).onClick = OnClickItem;
        }
        base.OnShow(param);
    }

    void OnClickItem(UnityEngine.GameObject go, PointerEventData data)
    {
        int index = System.Convert.ToInt32(go.name) - 1;
        SwapBase swap = SingletonManager<MarketMgr>.instance.GetBuyGoldData(index);
        // The tip template receives Consume as {0} and Obtain as {1}.
        string content = string.Format(Util.GetContent("BuyGold_Tip"), swap.Consume, swap.Obtain);

        Action okAction = () =>
        {
            // The swap request is sent only if the player presses OK. The cancel callback is an
            // empty lambda, so cancelling just closes the dialog.
            SingletonManager<MarketMgr>.instance.ReqSwap(swap.ID);
        };
        Util.ShowConfirmAndCancleWindow(content, okAction, () => { });
    }

    public override void RegistEvents()
    {
        Register(Find("Panel/Close"), true).onClick = OnClickClose;
        base.RegistEvents();
    }

    void OnClickClose(UnityEngine.GameObject go, PointerEventData data)
    {
        Close();
    }

}
