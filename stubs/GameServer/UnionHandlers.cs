// Stands in for the game server's guild service: guilds and members, sign-in, rename, kick, chat, gifts, guild boss, guild fight, the guild ranking and turning guild.
using System;
using System.Linq;
using Contract;
using Contract.Entity;
using Contract.Hall;

public partial class Server
{
    const int GuildMaxMember = 20, SignActiveValue = 10, SignGiftGold = 100, SignGiftDiamond = 20;
    /// <summary>Guild bosses in turn: stage (HurdleLevel), HP, reward gold, diamonds, strength; the last row is the fight boss.</summary>
    static readonly int[][] GuildBosses = { new[] { 1001, 20000, 300, 20, 5 }, new[] { 1001, 40000, 600, 40, 10 }, new[] { 1001, 30000, 500, 30, 10 } };

    void RegisterUnion()
    {
        Hook((int)ToServerMsg.ReqLogin, null, s => Online(s, 1));
        Hook((int)ToServerMsg.DesLogin, s => Online(s, 0), null);
        Left = s => Online(s, 0);
        Hook((int)ToServerMsg.ReqUpdateUserName, null, s =>
        {
            var g = s.Account == null ? null : GuildOf(s.Account);
            if (g != null) ToGuild(g, 524, new BroadGuildMemberNameContract { UserId = s.Account.UserID, Name = s.Account.Name });
        });
        On((int)CmdCode.RequestUnionInfo, s =>
        {
            var g = Mine(s);
            if (g == null) return;
            var reply = new ResultMyGuildInfoContract { GuildInfo = Info(g) };
            reply.GuildMemberList.AddRange(g.Members);
            Send(s, 502, reply);
        });
        On<IsSignContract>((int)CmdCode.RequestUnionSign, (s, req) =>
        {
            var g = Mine(s);
            if (g == null) return;
            var m = Me(g, s);
            Send(s, 504, new ResultIsSignContract { Result = m.IsSign ? 1 : 0 });
            if (m.IsSign) return;
            m.IsSign = true;
            m.ActiveValue += SignActiveValue;
            ToGuild(g, 506, new BroadChangeActiveValueContract { UserID = m.MemberID, MemberActiveValue = m.ActiveValue });
            Gift(g, s.Account.Name, SignGiftGold, SignGiftDiamond, 0);
        });
        On<UpdateGuildNameContract>((int)CmdCode.RequsetUpdateUnionName, (s, req) =>
        {
            var g = Mine(s);
            if (g == null) return;
            var a = s.Account;
            int price = Singleton<PropBaseManager>.instance.Find(107).Diamond;
            var reply = new ResultUpdateGuildNameContract { Result = 1 };
            if (Me(g, s).Type == (int)MemberType.President && a.Diamond >= price && req.Name != "" && !Data.Guilds.Any(o => o.Info.Name == req.Name))
            {
                a.Diamond -= price;
                g.Info.Name = g.Fight.Name = req.Name;
                reply.Result = 0;
            }
            reply.Diamond = a.Diamond;
            Send(s, 508, reply);
        });
        On<GuildKickContract>((int)CmdCode.RequestUnionKickMember, (s, req) =>
        {
            var g = Mine(s);
            if (g == null) return;
            var m = g.Members.FirstOrDefault(o => o.MemberID == req.MemberID);
            // The president or a vice kicks members below their own post.
            int type = Me(g, s).Type;
            bool ok = m != null && type <= (int)MemberType.VicePresident && type < m.Type;
            Send(s, 510, new ResultGuildKickContract { Result = ok ? 0 : 1 });
            if (!ok) return;
            ToGuild(g, 512, new BroadGuildKickContract { MemberID = m.MemberID });
            g.Members.Remove(m);
            g.Gifts.RemoveAll(o => o.UserID == m.MemberID);
        });
        On<TurnGuildContract>((int)CmdCode.RequestTurnUnion, (s, req) =>
        {
            var g = Mine(s);
            if (g == null) return;
            var to = Data.Guilds.FirstOrDefault(o => o.Info.ID == req.NewGuildID);
            var reply = new ResultTurnGuildContract { Result = 1 };
            if (to == null || to == g || to.Members.Count >= to.Info.MaxMember)
            {
                Send(s, 514, reply);
                return;
            }
            Leave(g, s.Account);
            var m = Member(s.Account, to, MemberType.Member);
            to.Members.Add(m);
            reply.Result = 0;
            reply.GuildInfo = Info(to);
            reply.GuildMemberList.AddRange(to.Members);
            Send(s, 514, reply);
            Broadcast(a => a != s.Account && In(to, a), 518, new BroadJoinGuildContract { GuildMember = m });
        });
        On<SendChatContract>((int)CmdCode.SendUnionChat, (s, req) =>
        {
            var g = Mine(s);
            if (g != null) ToGuild(g, 520, new BroadChatContract { UsreID = s.Account.UserID, Content = req.Content });
        });
        On<GetGuildGiftContract>((int)CmdCode.RequestUnionGiftList, (s, req) =>
        {
            var g = Mine(s);
            if (g == null) return;
            var reply = new ResultGetGuildGiftContract();
            reply.GuildGiftList.AddRange(g.Gifts.Where(o => o.UserID == s.Account.UserID));
            Send(s, 526, reply);
        });
        On<ReceiveRewardContract>((int)CmdCode.RequestUnionGift, (s, req) =>
        {
            var g = Mine(s);
            if (g == null) return;
            var a = s.Account;
            var gift = g.Gifts.FirstOrDefault(o => o.ID == req.ID && o.UserID == a.UserID);
            if (gift != null)
            {
                a.GoldCoin += gift.GoldCoin;
                a.Diamond += gift.Diamond;
                a.Strength += gift.Strength;
                g.Gifts.Remove(gift);
            }
            Send(s, 532, new ResultReceiveRewardContract { Result = gift == null ? 1 : 0, ID = req.ID, GoldCoin = a.GoldCoin, Diamond = a.Diamond });
        });
        On<GetGuildActivityContract>((int)CmdCode.RequestUnionActivity, (s, req) =>
        {
            var g = Mine(s);
            if (g == null) return;
            Info(g);
            var match = Match(g);
            var reply = new ResultGetGuildActivityContract { GuildFight = g.Fight, MatchGuildFight = match == null ? null : match.Fight };
            reply.GuildBossList.AddRange(g.Bosses);
            Send(s, 534, reply);
        });
        On<StartBossFightContract>((int)CmdCode.RequestFightUnionBoss, (s, req) =>
        {
            var g = Mine(s);
            if (g == null) return;
            var m = Me(g, s);
            int result = StartFight(s, g.Bosses.FirstOrDefault(o => o.ID == req.ID), m.BossFightCount, 108);
            if (result == 0) m.BossFightCount++;
            Send(s, 536, new ResultStartBossFightContract { Result = result });
        });
        On<StartGuildFightContract>((int)CmdCode.RequestFightMatchBoss, (s, req) =>
        {
            var g = Mine(s);
            if (g == null) return;
            var m = Me(g, s);
            var match = Match(g);
            int result = StartFight(s, match == null || match.Info.ID != req.GuildID ? null : match.Fight, m.GuildFightCount, 109);
            if (result == 0) m.GuildFightCount++;
            Send(s, 544, new ResultStartGuildFightContract { Result = result });
        });
        On<BossDamageValueContract>((int)CmdCode.RequestBossDamageValue, (s, req) =>
        {
            var g = Mine(s);
            var boss = g == null ? null : g.Bosses.FirstOrDefault(o => o.ID == req.ID && !o.IsKill);
            if (boss == null) return;
            var m = Me(g, s);
            int d = Damage(boss, m, req.DamageValue);
            m.BossFightDamage += d;
            ToGuild(g, 538, new BroadBossDamageValueContract { UserID = m.MemberID, DamageValue = d, ID = boss.ID, BossHP = boss.CurrentHp });
            if (boss.IsKill) Killed(g, boss, 540, new BroadKillBossContract { ID = boss.ID });
        });
        On<GuildFightDamageValueContract>((int)CmdCode.RequestUnionFightDamage, (s, req) =>
        {
            var g = Mine(s);
            var enemy = g == null ? null : Data.Guilds.FirstOrDefault(o => o != g && o.Info.ID == req.GuildID && !o.Fight.IsKill);
            if (enemy == null) return;
            var m = Me(g, s);
            int d = Damage(enemy.Fight, m, req.DamageValue);
            m.GuildFightDamage += d;
            var broad = new BroadGuildFightDamageValueContract { GuildID = enemy.Info.ID, BossHP = enemy.Fight.CurrentHp, UserID = m.MemberID, DamageValue = d };
            ToGuild(g, 546, broad);
            ToGuild(enemy, 546, broad);
            if (enemy.Fight.IsKill) Killed(g, enemy.Fight, 548, new BroadKillGuildFightContract { ID = enemy.Fight.ID });
        });
        On((int)ToServerMsg.ReqGuildRanking, s =>
        {
            if (s.Account == null) return;
            var reply = new ResultGetGuildRankingContract();
            reply.GuildInfoList.AddRange(Data.Guilds.Select(Info).OrderBy(o => o.NewRanking));
            Send(s, (int)ToClientMsg.ResultGuildRanking, reply);
        });
    }

    /// <summary>Runs before and after the handler already registered for the key.</summary>
    void Hook(int key, Action<Session> before, Action<Session> after)
    {
        var handler = m_handlers[key];
        m_handlers[key] = (s, body) =>
        {
            if (before != null) before(s);
            handler(s, body);
            if (after != null) after(s);
        };
    }

    /// <summary>Tells the guild a member came online (1) or left (0).</summary>
    void Online(Session s, int type)
    {
        var g = s.Account == null ? null : GuildOf(s.Account);
        if (g == null) return;
        if (type == 0) Me(g, s).DownLineTime = DateTime.Now.Ticks.ToString();
        ToGuild(g, 522, new GuildOnlineMemberContract { UsreID = s.Account.UserID, Type = type });
    }

    Guild GuildOf(Account a)
    {
        return Data.Guilds.FirstOrDefault(g => In(g, a));
    }

    static bool In(Guild g, Account a)
    {
        return g.Members.Any(m => m.MemberID == a.UserID);
    }

    static GuildMemberEntity Me(Guild g, Session s)
    {
        return g.Members.First(m => m.MemberID == s.Account.UserID);
    }

    /// <summary>
    /// The logged-in account's guild. An account with none gets a new one, whose members are it and the
    /// other accounts without a guild, the earliest of them its president.
    /// </summary>
    Guild Mine(Session s)
    {
        if (s.Account == null) return null;
        var g = GuildOf(s.Account);
        if (g == null)
        {
            g = new Guild();
            g.Info.ID = Data.Guilds.Count == 0 ? 1 : Data.Guilds.Max(o => o.Info.ID) + 1;
            g.Info.Name = "公会" + g.Info.ID;
            g.Info.MaxMember = GuildMaxMember;
            foreach (var a in Data.Accounts.Values.Where(o => o == s.Account || GuildOf(o) == null).Take(GuildMaxMember))
            {
                g.Members.Add(Member(a, g, g.Members.Count == 0 ? MemberType.President : MemberType.Member));
            }
            for (int i = 0; i < GuildBosses.Length; i++)
            {
                var row = GuildBosses[i];
                var boss = new GuildBossEntity { ID = i + 1, GuildID = g.Info.ID, Lv = i + 1, Type = 1, HurdleLevelID = row[0], Hp = row[1], CurrentHp = row[1], GoldCoin = row[2], Diamond = row[3], Strength = row[4] };
                if (i < GuildBosses.Length - 1) g.Bosses.Add(boss);
                else g.Fight = boss;
            }
            g.Fight.Type = 2;
            g.Fight.Name = g.Info.Name;
            Data.Guilds.Add(g);
        }
        string today = DateTime.Now.ToString("yyyyMMdd");
        if (g.Day != today)
        {
            g.Day = today;
            foreach (var m in g.Members)
            {
                m.IsSign = false;
                m.BossFightCount = m.GuildFightCount = 0;
            }
            g.Fight.CurrentHp = g.Fight.Hp;
            g.Fight.IsKill = false;
        }
        return g;
    }

    GuildMemberEntity Member(Account a, Guild g, MemberType type)
    {
        return new GuildMemberEntity { MemberID = a.UserID, MemberName = a.Name, GuildID = g.Info.ID, Type = (int)type, DownLineTime = DateTime.Now.Ticks.ToString() };
    }

    /// <summary>Ranks all guilds (total activity, then age) and returns the guild's info with its members' names and states.</summary>
    GuildEntity Info(Guild g)
    {
        var ranked = Data.Guilds.OrderByDescending(o => o.Members.Sum(m => m.ActiveValue)).ThenBy(o => o.Info.ID).ToList();
        for (int i = 0; i < ranked.Count; i++)
        {
            var info = ranked[i].Info;
            if (info.NewRanking != i + 1)
            {
                info.OldRanking = info.NewRanking == 0 ? i + 1 : info.NewRanking;
                info.NewRanking = i + 1;
            }
        }
        foreach (var m in g.Members)
        {
            m.MemberName = Data.Accounts[m.MemberID].Name;
            m.IsOnLine = Sessions.Any(o => o.Account != null && o.Account.UserID == m.MemberID);
        }
        var president = g.Members.First(m => m.Type == (int)MemberType.President);
        g.Info.PresidentID = president.MemberID;
        g.Info.PresidentName = president.MemberName;
        g.Info.CurrentMember = g.Members.Count;
        return g.Info;
    }

    /// <summary>The guild fight's opponent: the guild ranked just above.</summary>
    Guild Match(Guild g)
    {
        return Data.Guilds.FirstOrDefault(o => o.Info.NewRanking == g.Info.NewRanking - 1);
    }

    /// <summary>0 started (the first fight of the day free, the second for the prop's diamonds), 1 short of diamonds, 2 boss killed, 3 refused.</summary>
    int StartFight(Session s, GuildBossEntity boss, int count, int prop)
    {
        if (boss == null || count >= 2) return 3;
        if (boss.IsKill) return 2;
        if (count == 0) return 0;
        int price = Singleton<PropBaseManager>.instance.Find(prop).Diamond;
        if (s.Account.Diamond < price) return 1;
        s.Account.Diamond -= price;
        SendUserInfo(s);
        return 0;
    }

    /// <summary>Lowers the boss's HP by the damage (at most what is left); a tenth of it is the member's activity.</summary>
    static int Damage(GuildBossEntity boss, GuildMemberEntity m, int value)
    {
        int d = Math.Clamp(value, 0, boss.CurrentHp);
        boss.CurrentHp -= d;
        boss.IsKill = boss.CurrentHp == 0;
        m.ActiveValue += d / 10;
        return d;
    }

    /// <summary>A killed boss: the guild is told, and each member gets the boss's reward as a gift.</summary>
    void Killed<T>(Guild g, GuildBossEntity boss, int key, T broad)
    {
        ToGuild(g, key, broad);
        Gift(g, "", boss.GoldCoin, boss.Diamond, boss.Strength);
    }

    /// <summary>A gift for every member (Name "" = a boss's reward, else the giver's name); the online ones fetch their list again.</summary>
    void Gift(Guild g, string name, int gold, int diamond, int strength)
    {
        foreach (var m in g.Members)
        {
            g.Gifts.Add(new GuildGiftEntity { ID = ++g.LastGiftID, UserID = m.MemberID, Name = name, GoldCoin = gold, Diamond = diamond, Strength = strength });
        }
        ToGuild(g, 528, new GetGuildGiftContract { GuildID = g.Info.ID });
    }

    /// <summary>Takes the account out of its guild: the others are told; the first left becomes president; an empty guild goes.</summary>
    void Leave(Guild g, Account a)
    {
        g.Members.RemoveAll(m => m.MemberID == a.UserID);
        g.Gifts.RemoveAll(o => o.UserID == a.UserID);
        ToGuild(g, 516, new BroadExiteGuildContract { MemberID = a.UserID });
        if (g.Members.Count == 0) Data.Guilds.Remove(g);
        else if (!g.Members.Any(m => m.Type == (int)MemberType.President)) g.Members.OrderBy(m => m.Type).First().Type = (int)MemberType.President;
    }

    void ToGuild<T>(Guild g, int key, T message)
    {
        Broadcast(a => In(g, a), key, message);
    }
}
