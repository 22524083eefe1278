/*
 * Holds the shop offers and sends buy and swap requests. OnInit scans every SwapBase entry once
 * and keeps three offer groups: coin for gold, coin for strength, and diamond for coin. Each group
 * is sorted by ascending Consume, and the index getters read from these lists. ReqBuy and ReqSwap
 * only send requests; the replies arrive in OnResultBuyProp and OnResultSwapGoods, which show
 * tips, record analytics and refresh UserMgr. The swap handler works out gains by comparing the
 * reply's totals with UserMgr's values before RefreshUserInfo runs.
 */
using System.Collections.Generic;
using Contract;
using Contract.Hall;

public class MarketMgr : SingletonManager<MarketMgr>
{
    /// <summary>
    /// These lists are filled only in OnInit and never cleared.
    /// </summary>
    List<SwapBase> m_buyGoldList = new List<SwapBase>();
    List<SwapBase> m_buyStrenghList = new List<SwapBase>();
    List<SwapBase> m_buyDiamondList = new List<SwapBase>();

    public int BuyGoldSize
    {
        get { return m_buyGoldList.Count; }
    }

    public int BuyDiamondeSize
    {
        get { return m_buyDiamondList.Count; }
    }

    /// <summary>
    /// idx runs from 0 to BuyGoldSize - 1; index 0 is the offer with the lowest Consume after the
    /// sort in OnInit.
    /// </summary>
    public SwapBase GetBuyGoldData(int idx)
    {
        return m_buyGoldList[idx];
    }

    public SwapBase GetBuyDiamondData(int idx)
    {
        return m_buyDiamondList[idx];
    }

    public SwapBase GetBuyStrengthData(int idx)
    {
        return m_buyStrenghList[idx];
    }

    public override void OnInit()
    {
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultBuyProp, OnResultBuyProp);
        Main.NetworkManager.AddListener((int)ToClientMsg.ResultSwapGoods, OnResultSwapGoods);
        int p_count = Singleton<SwapBaseManager>.instance.Size;
        for (int i = 0; i < p_count; i++)
        {
            SwapBase v_data = Singleton<SwapBaseManager>.instance.Get(i);
            // Each (ConsumeType, ObtainType) pair tested here is different, so an entry lands in
            // at most one list; entries with other pairs are left out.
            if (v_data.ConsumeType == (int)PropType.COIN && v_data.ObtainType == (int)PropType.GOLD)
                m_buyGoldList.Add(v_data);
            if (v_data.ConsumeType == (int)PropType.COIN && v_data.ObtainType == (int)PropType.STRENGTH)
                m_buyStrenghList.Add(v_data);
            if (v_data.ConsumeType == (int)PropType.DIAMON && v_data.ObtainType == (int)PropType.COIN)
                m_buyDiamondList.Add(v_data);

        }
        m_buyGoldList.Sort(CompareData);
        m_buyStrenghList.Sort(CompareData);
        m_buyDiamondList.Sort(CompareData);
        base.OnInit();
    }

    int CompareData(SwapBase a, SwapBase b)
    {
        // Ascending by Consume: costs 30, 10, 20 end up as 10, 20, 30. List.Sort is not stable, so
        // offers with equal cost may appear in any order.
        return a.Consume.CompareTo(b.Consume);
    }

    /// <summary>
    /// num defaults to 1; type is passed to the server unchanged.
    /// </summary>
    public void ReqBuy(int id, int type, int num = 1)
    {
        BuyPropContract c = new BuyPropContract();
        c.PropID = id;
        c.Type = type;
        c.Count = num;
        Main.NetworkManager.SendMsg((int)ToServerMsg.BuyProp, c);
    }

    public void ReqSwap(int id)
    {
        SwapGoodsContract c = new SwapGoodsContract();
        c.SwapID = id;
        Main.NetworkManager.SendMsg((int)ToServerMsg.SwapGoods, c);
    }

    //Result
    void OnResultBuyGoods(ServerType type, int key, ByteBuffer buffer)
    {
    }

    void OnResultBuyProp(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultBuyPropContract>(buffer);
        // Result 0 refreshes user data and tells the UI which prop was bought; 2 and 4 are diamond
        // and gold shortages that play a sound and show a localized tip; other codes do nothing.
        switch (contract.Result)
        {
            case 0:
                SingletonManager<UserMgr>.instance.RefreshUserInfo();
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnSuccessBuyGood, contract.PropID);
                break;
            case 1:
                SingletonWindow<FloatTipWindow>.instance.Show("购买道具失败");
                break;
            case 2://钻石不足
                Main.AudioManager.Play(SoundID.LackOfSth, false, null);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                break;
            case 4://金币不足
                Main.AudioManager.Play(SoundID.LackOfSth, false, null);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
                break;
        }
    }

    void OnResultSwapGoods(ServerType type, int key, ByteBuffer buffer)
    {
        var contract = Main.NetworkManager.Deserialize<ResultSwapGoodsContract>(buffer);
        switch (contract.Result)
        {
            case 0:
                // The swap entry is looked up again by ID to learn what kind of reward was
                // obtained.
                SwapBase p_sd = Singleton<SwapBaseManager>.instance.Find(contract.SwapID, -1, -1, -1);
                if (p_sd.ObtainType == (int)PropType.GOLD)
                {
                    // Gain is the reply's new total minus the value UserMgr still holds: with 500
                    // gold held and GoldCoin 1500 in the reply, the tip shows 1000. This depends
                    // on RefreshUserInfo running later in this branch.
                    SingletonWindow<FloatTipWindow>.instance.Show("获得" + (contract.GoldCoin - SingletonManager<UserMgr>.instance.Gold) + "金币");
                    // The diamond cost recorded is the old diamond count minus the count in the
                    // reply.
                    TDGAItem.OnPurchase("BuyGold", 1, SingletonManager<UserMgr>.instance.Diamond - contract.Diamond);
                    Util.AnalyzeGoldGain("BuyGold", (contract.GoldCoin - SingletonManager<UserMgr>.instance.Gold));
                }
                else if (p_sd.ObtainType == (int)PropType.STRENGTH)
                {
                    SingletonWindow<FloatTipWindow>.instance.Show("获得" + (contract.Strength - SingletonManager<UserMgr>.instance.Strength) + "体力");
                    // The client raises its own count of strength purchases on each successful
                    // strength swap.
                    SingletonManager<UserMgr>.instance.PowerBuyTime++;
                    TDGAItem.OnPurchase("BuyStrength", 1, SingletonManager<UserMgr>.instance.Diamond - contract.Diamond);
                    Util.AnalyzeStrengthGain("BuyStrength", (contract.Strength - SingletonManager<UserMgr>.instance.Strength));
                }
                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnSuccessSwapGood, contract.SwapID);
                SingletonManager<UserMgr>.instance.RefreshUserInfo();
                break;
            case 1:
                SingletonWindow<FloatTipWindow>.instance.Show("兑换失败");
                break;
            // In swap replies, code 3 is the gold shortage, while buy replies use 4.
            case 2:
                Main.AudioManager.Play(SoundID.LackOfSth, false, null);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                break;
            case 3:
                Main.AudioManager.Play(SoundID.LackOfSth, false, null);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
                break;
        }
    }

    public override void OnDestory()
    {
        base.OnDestory();
    }
}
