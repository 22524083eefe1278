// Stands in for the game server's activity hall: the luck draw, the eat event, the four score games (start, over, best scores) and their rankings, by the Activity table.
using System;
using System.Linq;
using Contract.Entity;
using Contract.Hall;

public partial class Server
{
    /// <summary>Seconds from an eaten bun to the next one.</summary>
    const int BunInterval = 4 * 3600;

    static long UnixNow()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    void RegisterActivity()
    {
        // Type 1 pays the Draw row's gold, 2 its diamonds (2/3 when short); the prize is drawn at random:
        // nothing (1), the row's gold (1), strength (2) or diamonds (3), or a hero (4; 5 when owned: its
        // DiamondPrice in diamonds).
        On<LuckDrawContract>((int)ProtocolHall.SC_LuckDraw, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var row = Singleton<ActivityBaseManager>.instance.Find((int)ActivityType.Draw + 1);
            var reply = new ResultLuckDrawContract();
            bool diamond = req.Type == 2;
            if (diamond ? a.Diamond < row.ConsumeDiamond : a.GoldCoin < row.ConsumeGoldCoin)
            {
                reply.Result = diamond ? 3 : 2;
                Send(s, (int)ProtocolHall.SC_LuckDraw + 1, reply);
                return;
            }
            if (diamond) a.Diamond -= row.ConsumeDiamond;
            else a.GoldCoin -= row.ConsumeGoldCoin;
            var roles = Enumerable.Range(0, Singleton<RoleBaseManager>.instance.Size)
                .Select(i => Singleton<RoleBaseManager>.instance.Get(i)).Where(r => r.RoleType == (int)RoleType.MAIN).ToList();
            var prize = new PrizeEntity { Type = Random.Shared.Next(5) };
            if (prize.Type == 1) a.GoldCoin += prize.Prize = int.Parse(row.ObtainGoldCoin);
            else if (prize.Type == 2) a.Strength += prize.Prize = int.Parse(row.ObtainStrength);
            else if (prize.Type == 3) a.Diamond += prize.Prize = int.Parse(row.ObtainDiamond);
            else if (prize.Type == 4 && roles.Count > 0)
            {
                var role = roles[Random.Shared.Next(roles.Count)];
                prize.Prize = role.RoleID;
                if (("," + a.HaveRole + ",").Contains("," + role.RoleID + ","))
                {
                    prize.Type = 5;
                    a.Diamond += role.DiamondPrice;
                }
                else a.HaveRole += "," + role.RoleID;
            }
            if (prize.Prize == 0) reply.Result = 1;
            else reply.PrizeInfo = prize;
            Send(s, (int)ProtocolHall.SC_LuckDraw + 1, reply);
        });
        // 0 when the next bun time has come, 1 when this bun is already being eaten, 2 not yet.
        On((int)ProtocolHall.SC_StartEatBun, s =>
        {
            var a = s.Account;
            if (a == null) return;
            var reply = new ResultStartEatBunContract { Result = !BunTime(a) ? 2 : a.BunStarted ? 1 : 0 };
            if (reply.Result == 0) a.BunStarted = true;
            Send(s, (int)ProtocolHall.SC_StartEatBun + 1, reply);
        });
        // Adds the Eat row's strength and sets the next bun time; refused (1) before the bun time.
        On<GetEatBunContract>((int)ProtocolHall.SC_GetEatBun, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var reply = new ResultGetEatBunContract { Result = 1 };
            if (BunTime(a))
            {
                reply.Result = 0;
                reply.Strength = int.Parse(Singleton<ActivityBaseManager>.instance.Find((int)ActivityType.Eat + 1).ObtainStrength);
                a.Strength += reply.Strength;
                a.NextBunTime = reply.NextBunTime = (UnixNow() + BunInterval).ToString();
                a.BunStarted = false;
            }
            Send(s, (int)ProtocolHall.SC_GetEatBun + 1, reply);
        });
        Game(ActivityType.Flap, (int)ProtocolHall.SC_WaterPipeStart, r => new ResultWaterPipeStartContract { Result = r },
            (WaterPipeOverContract c) => c.Score, r => new ResultWaterPipeOverContract { Result = r });
        Game(ActivityType.Pick, (int)ProtocolHall.SC_VegetablesStart, r => new ResultVegetablesStartContract { Result = r },
            (VegetablesOverContract c) => c.Score, r => new ResultVegetablesOverContract { Result = r });
        Game(ActivityType.Search, (int)ProtocolHall.SC_RabbitStart, r => new ResultRabbitStartContract { Result = r },
            (RabbitOverContract c) => c.Score, r => new ResultRabbitOverContract { Result = r });
        Game(ActivityType.Feed, (int)ProtocolHall.SC_FeedAnimalStart, r => new ResultFeedAnimalStartContract { Result = r },
            (FeedAnimalOverContract c) => c.Score, r => new ResultFeedAnimalOverContract { Result = r });
        // The best scores of one game (Activity id), the first ten, and the asker's own best.
        On<GetActivityRankingContract>((int)ProtocolHall.SC_GetActivityRanking, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var reply = new ResultGetActivityRankingContract { ActivityID = req.ActivityID };
            a.BestScores.TryGetValue(req.ActivityID, out int own);
            reply.Score = own;
            var best = Data.Accounts.Values.Where(x => x.BestScores.ContainsKey(req.ActivityID))
                .OrderByDescending(x => x.BestScores[req.ActivityID]).Take(10).ToList();
            for (int i = 0; i < best.Count; i++)
            {
                reply.RankingList.Add(new ActivityRankingEntity { index = i + 1, UserID = best[i].UserID, Name = best[i].Name,
                    Score = best[i].BestScores[req.ActivityID], activityID = req.ActivityID });
            }
            Send(s, (int)ProtocolHall.SC_GetActivityRanking + 1, reply);
        });
    }

    static bool BunTime(Account a)
    {
        long next;
        return !long.TryParse(a.NextBunTime, out next) || next <= UnixNow();
    }

    /// <summary>
    /// A score game (start key, over key = start + 2): the start takes the row's strength (Result 1 when short)
    /// and opens a round; the over of an open round keeps the best score and gives the row's rewards (Result 1
    /// without a round).
    /// </summary>
    void Game<TStartReply, TOver, TOverReply>(ActivityType game, int startKey, Func<int, TStartReply> startReply,
        Func<TOver, int> score, Func<int, TOverReply> overReply)
    {
        int id = (int)game + 1;
        On(startKey, s =>
        {
            var a = s.Account;
            if (a == null) return;
            var row = Singleton<ActivityBaseManager>.instance.Find(id);
            bool ok = a.Strength >= row.ConsumeStrength;
            if (ok)
            {
                a.Strength -= row.ConsumeStrength;
                a.Playing = id;
            }
            Send(s, startKey + 1, startReply(ok ? 0 : 1));
            if (ok) SendUserInfo(s);
        });
        On<TOver>(startKey + 2, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var row = Singleton<ActivityBaseManager>.instance.Find(id);
            bool ok = a.Playing == id;
            if (ok)
            {
                a.Playing = 0;
                a.BestScores.TryGetValue(id, out int best);
                a.BestScores[id] = Math.Max(best, score(req));
                a.GoldCoin += int.Parse(row.ObtainGoldCoin);
                a.Diamond += int.Parse(row.ObtainDiamond);
                a.Strength += int.Parse(row.ObtainStrength);
            }
            Send(s, startKey + 3, overReply(ok ? 0 : 1));
            if (ok) SendUserInfo(s);
        });
    }
}
