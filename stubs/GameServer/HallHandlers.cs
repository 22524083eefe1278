// Stands in for the game server's shop and role services: buying and choosing roles, swaps (gold, strength) and props, priced by the tables;
// and the tutorial's progress (a new account starts at guide step 0).
using System;
using Contract;
using Contract.Hall;

public partial class Server
{
    void RegisterHall()
    {
        On<BuyRoleContract>((int)ToServerMsg.BuyRole, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var reply = new ResultBuyRoleContract { RoleID = req.RoleID };
            var row = Singleton<RoleBaseManager>.instance.Find(req.RoleID);
            bool diamond = req.Type == (int)MoneyType.Diamond;
            int price = row == null ? 0 : diamond ? row.DiamondPrice : row.GoldCoinPrice;
            if (row == null || Owns(a, req.RoleID)) reply.Result = 2;
            else if ((diamond ? a.Diamond : a.GoldCoin) < price) reply.Result = 1;
            else
            {
                if (diamond) a.Diamond -= price;
                else a.GoldCoin -= price;
                a.HaveRole += "," + req.RoleID;
                reply.RoleSkillList.AddRange(RoleSkills(a));
            }
            reply.Diamond = a.Diamond;
            reply.GoldCoin = a.GoldCoin;
            Send(s, (int)ToClientMsg.ResultBuyRole, reply);
        });
        On<SelectRoleContract>((int)ToServerMsg.SelectRole, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var reply = new ResultSelectRoleContract { Result = Owns(a, req.RoleID) ? 0 : 1 };
            if (reply.Result == 0) a.SelectRole = req.RoleID;
            Send(s, (int)ToClientMsg.ResultSelectRole, reply);
        });
        On<SwapGoodsContract>((int)ToServerMsg.SwapGoods, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var reply = new ResultSwapGoodsContract { SwapID = req.SwapID };
            var row = Singleton<SwapBaseManager>.instance.Find(req.SwapID);
            // COIN is the diamond currency; DIAMON is real money, which only billing (absent) takes.
            if (row == null || row.ConsumeType == (int)PropType.DIAMON) reply.Result = 1;
            else if (row.ConsumeType == (int)PropType.COIN && a.Diamond < row.Consume) reply.Result = 2;
            else if (row.ConsumeType == (int)PropType.GOLD && a.GoldCoin < row.Consume) reply.Result = 3;
            else if (row.ConsumeType == (int)PropType.STRENGTH && a.Strength < row.Consume) reply.Result = 1;
            else
            {
                Add(a, row.ConsumeType, -row.Consume);
                Add(a, row.ObtainType, row.Obtain);
                if (row.ObtainType == (int)PropType.STRENGTH) a.BuyStrengthNum++;
            }
            reply.GoldCoin = a.GoldCoin;
            reply.Strength = a.Strength;
            reply.Diamond = a.Diamond;
            Send(s, (int)ToClientMsg.ResultSwapGoods, reply);
        });
        On<BuyPropContract>((int)ToServerMsg.BuyProp, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var reply = new ResultBuyPropContract { PropID = req.PropID };
            var row = Singleton<PropBaseManager>.instance.Find(req.PropID);
            int count = Math.Max(1, req.Count);
            if (row == null) reply.Result = 1;
            else if (req.Type == (int)MoneyType.Diamond)
            {
                if (a.Diamond < row.Diamond * count) reply.Result = 2;
                else a.Diamond -= row.Diamond * count;
            }
            else if (a.GoldCoin < row.GoldCoin * count) reply.Result = 4;
            else a.GoldCoin -= row.GoldCoin * count;
            Send(s, (int)ToClientMsg.ResultBuyProp, reply);
        });
        On<UpdateGuideStepContract>((int)ProtocolHall.SC_UpdateGuideStep, (s, req) =>
        {
            if (s.Account == null) return;
            s.Account.GuideStep = req.Num;
            Send(s, (int)ProtocolHall.SC_UpdateGuideStep + 1, new ResultUpdateGuideStepContract { Result = 0, Num = req.Num });
        });
    }

    static bool Owns(Account a, int role)
    {
        return Array.IndexOf(a.HaveRole.Split(','), role.ToString()) != -1;
    }

    static void Add(Account a, int propType, int amount)
    {
        if (propType == (int)PropType.COIN) a.Diamond += amount;
        else if (propType == (int)PropType.GOLD) a.GoldCoin += amount;
        else if (propType == (int)PropType.STRENGTH) a.Strength += amount;
    }
}
