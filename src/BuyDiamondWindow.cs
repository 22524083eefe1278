/*
 * Shows a popup listing diamond packages from MarketMgr, one slot per package, and charges the
 * price of whichever slot is clicked. OnShow fills slots named by their 1-based position and
 * attaches click handlers to them. OnClickItem turns the clicked slot's name back into a 0-based
 * package index.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BuyDiamondWindow : SingletonWindow<BuyDiamondWindow>
{
    public override string bundle
    {
        get
        {
            return "buydiamond";
        }
    }

    public override void OnInit()
    {
        // Drawn at sorting order 21, the same as the gold shop popup.
        this.SortingOrder = 21;
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        Util.OutBounceEffect(m_gameObject.transform);

        int size = SingletonManager<MarketMgr>.instance.BuyDiamondeSize;
        for (int i = 0; i < size; i++)
        {
            int k = i + 1;
            SwapBase swap = SingletonManager<MarketMgr>.instance.GetBuyDiamondData(i);

            Find<Text>("Panel/" + k + "/Gain").text = string.Format("{0}钻石", swap.Obtain.ToString());
            Find<Text>("Panel/" + k + "/Price").text = string.Format("{0}元", swap.Consume.ToString());
            Register(Find("Panel/" + k), true).onClick = OnClickItem;
        }
        base.OnShow(param);
    }

    void OnClickItem(UnityEngine.GameObject go, PointerEventData data)
    {
        // Slot objects are named "1", "2" and so on, so clicking slot "3" reads package index 2.
        int index = System.Convert.ToInt32(go.name) - 1;
        SwapBase swap = SingletonManager<MarketMgr>.instance.GetBuyDiamondData(index);
        // Passes the package's Consume value, which is the price shown in the slot, to the charge
        // call.
        SingletonManager<UserMgr>.instance.TestCharge(swap.Consume);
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
