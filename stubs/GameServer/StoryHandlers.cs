// Stands in for the game server's story service: the account's passed stages, the start of a stage (energy and items paid) and its end (pass, stars, conditions and gold recorded).
using System;
using System.Collections.Generic;
using System.Linq;
using Cfg;
using Contract.Entity;
using Contract.Hall;

public partial class Server
{
    void RegisterStory()
    {
        On((int)NetMsgType.C2S_GetHurdleLevel, s =>
        {
            if (s.Account == null) return;
            var reply = new GetHurdleLevelContract();
            foreach (var p in s.Account.Passes)
                (IsElite(Level(p.PassID)) ? reply.ElitePassInfoList : reply.OrdinaryPassInfoList).Add(p);
            Send(s, (int)NetMsgType.S2C_GetHurdleLevel, reply);
        });
        On<StartGameContract>((int)ProtocolHall.SC_StartGame, StartGame);
        On<GameOverContract>((int)ProtocolHall.SC_GameOver, GameOver);
    }

    static HurdleLevelBase Level(int id)
    {
        return Singleton<HurdleLevelBaseManager>.instance.Find(id);
    }

    static bool IsElite(HurdleLevelBase l)
    {
        return l != null && l.Type == (int)ROD_PASS_TYPE.ROD_PASS_TYPE_ELITE;
    }

    static int Stars(Account a, int lv)
    {
        var mgr = Singleton<HurdleLevelBaseManager>.instance;
        for (int i = 0; i < mgr.Size; i++)
        {
            var l = mgr.Get(i);
            if (l.Lv == lv && l.Type == (int)ROD_PASS_TYPE.ROD_PASS_TYPE_ORDINARY)
                return a.Passes.Where(p => p.PassID == l.ID).Sum(p => p.StarsNum);
        }
        return 0;
    }

    /// <summary>The client's rule (StoryMgr.IsStoryOpen): Lv 0 and 1 are open; a normal stage needs the account's
    /// stars and a star on the stage before it; an elite stage needs a star on its normal stage.</summary>
    static bool IsOpen(Account a, HurdleLevelBase l)
    {
        if (IsElite(l)) return Stars(a, l.Lv) > 0;
        return l.Type == (int)ROD_PASS_TYPE.ROD_PASS_TYPE_ORDINARY && (l.Lv <= 1 || a.StarsNum >= l.OpenStar && Stars(a, l.Lv - 1) > 0);
    }

    // Result 0 (energy and price taken), 1 short of gold, 2 short of strength, 3 stage not open, 4 short of diamonds.
    // Type 1 pays the chosen items in gold, Type 2 (buy all) in diamonds.
    void StartGame(Session s, StartGameContract req)
    {
        var a = s.Account;
        if (a == null) return;
        var l = Level(req.ID);
        var props = req.PropID.Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(id => Singleton<PropBaseManager>.instance.Find(int.Parse(id))).ToList();
        int gold = req.Type == 2 ? 0 : props.Sum(p => p.GoldCoin);
        int diamond = req.Type == 2 ? props.Sum(p => p.Diamond) : 0;
        var reply = new ResultStartGameContract();
        if (l == null || !IsOpen(a, l)) reply.Result = 3;
        else if (l.Energy > a.Strength) reply.Result = 2;
        else if (gold > a.GoldCoin) reply.Result = 1;
        else if (diamond > a.Diamond) reply.Result = 4;
        else
        {
            a.Strength -= l.Energy;
            a.GoldCoin -= gold;
            a.Diamond -= diamond;
        }
        reply.Strength = a.Strength;
        Send(s, (int)ProtocolHall.SC_StartGame + 1, reply);
    }

    // The gold picked up is kept either way. A win records the conditions met (joined with earlier runs') as the
    // remark "1,0,1": won, gold >= StandardGoldCoin, and in time (the stars the client counted beyond the other two);
    // the stage's stars are the conditions met, and the account's StarsNum their sum over all stages.
    void GameOver(Session s, GameOverContract req)
    {
        var a = s.Account;
        var l = Level(req.ID);
        if (a == null || l == null) return;
        a.GoldCoin += req.GoldCoin;
        if (req.IsSuccess)
        {
            bool gold = req.GoldCoin >= l.StandardGoldCoin;
            var met = new[] { true, gold, req.StarsNum > (gold ? 2 : 1) };
            var pass = a.Passes.FirstOrDefault(p => p.PassID == req.ID);
            if (pass == null) a.Passes.Add(pass = new PassInfoEntity { PassID = req.ID, Remark = "0,0,0" });
            var old = pass.Remark.Split(',');
            pass.Remark = string.Join(",", met.Select((m, i) => m || old[i] == "1" ? "1" : "0"));
            pass.StarsNum = pass.Remark.Count(c => c == '1');
            a.StarsNum = a.Passes.Sum(p => p.StarsNum);
        }
        Send(s, (int)ProtocolHall.SC_GameOver + 1, new ResultGameOverContract { UserInfo = a.ToUserEntity() });
    }
}
