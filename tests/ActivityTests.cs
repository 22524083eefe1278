// The activity hall: its six games opened from the hall's "Activity", each started, played to its end and answered by the server.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class ActivityTests
{
    // A named account past the tutorial, logged in, with the activity hall opened from the hall's "Activity".
    static GameHarness Hall(Action<Account> setup = null)
    {
        var game = new GameHarness();
        lock (game.Server.Lock)
        {
            var a = new Account { UserID = "monk", Name = "唐僧", GuideStep = 2 };
            a.Pwd = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("secret1"))).ToLower();
            setup?.Invoke(a);
            game.Server.Data.Accounts["monk"] = a;
        }
        game.Login("monk", "secret1");
        Assert.True(game.WaitFor("MainPanel"), game.Show() + game.Log);
        game.Do("click MainPanel/Activity");
        Assert.True(game.WaitFor("activityPanel"), game.Show() + game.Log);
        return game;
    }

    static bool Shown(GameHarness game, string path)
    {
        return !game.Show(path).StartsWith("no such path");
    }

    static Account Monk(GameHarness game)
    {
        lock (game.Server.Lock) return game.Server.Data.Accounts["monk"];
    }

    // Opens the game's tab and starts it with its strength.
    static void Start(GameHarness game, int tab, string panel)
    {
        game.Do("click Content/" + tab);
        Assert.True(game.WaitFor(panel), game.Show() + game.Log);
        game.Do("click Rule/StrengthStart");
        Assert.True(game.WaitFor(() => Shown(game, "activityPanel/Pause")), game.Show("activityPanel") + game.Log);
    }

    // The result panel of a score game: its score, the best score, and the ranking's first row once it comes.
    static void AssertScored(GameHarness game, int id, int score)
    {
        Assert.True(game.WaitFor(() => Shown(game, "activityPanel/Result")), game.Show("activityPanel") + game.Log);
        Assert.Contains("Score [Text \"本次得分：" + score + "\"]", game.Show("activityPanel/Result"));
        Assert.Contains("MaxScore [Text \"最高得分：" + score + "\"]", game.Show("activityPanel/Result"));
        Assert.Equal(score, Monk(game).BestScores[id]);
        game.Do("click Result/OK");
        Assert.True(game.WaitFor(() => game.Show("activityPanel/Rank").Contains("Name [Text \"唐僧\"]\n      Score [Text \"" + score + "\"]")),
            game.Show("activityPanel") + game.Log);
        Assert.Contains("StrengthStart", game.Show("activityPanel/Rule"));
    }

    [Fact]
    public void EatAddsStrengthAndCountsDownToTheNextBun()
    {
        using var game = Hall();
        Assert.Equal(6, Regex.Matches(game.Show("TabList/Viewport/Content"), "\n    Text \\[Text").Count);
        game.Do("click Rule/Start");
        Assert.True(game.WaitFor(() => Shown(game, "UI/Eating")), game.Show() + game.Log);
        game.Do("wait 1");
        for (int i = 0; i < 15; i++)
        {
            game.Do("click UI/Eating/Btns/Left");
            game.Do("click UI/Eating/Btns/Right");
        }
        Assert.Contains("ComboTxt [Text \"30\"]", game.Show("eatPanel/Roles/1"));
        Assert.True(game.WaitFor("Gain [Text \"获得10体力\"]", 15), game.Show("activityPanel") + game.Log);
        Assert.Contains("本次得分：30", game.Show("activityPanel/Result"));
        Assert.True(game.WaitFor(() => game.Instance("UserMgr").Strength == 40), game.Log);
        game.Do("click Result/OK");
        Assert.True(game.WaitFor("OpenTime [Text \"距离下次吃包子开启还剩 0"), game.Show("activityPanel") + game.Log);
        Assert.False(Shown(game, "Rule/Start"));
    }

    [Fact]
    public void EatIsRefusedBeforeItsTime()
    {
        using var game = Hall(a => a.NextBunTime = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 100).ToString());
        Assert.True(game.WaitFor("OpenTime [Text \"距离下次吃包子开启还剩 00:01:"), game.Show("activityPanel") + game.Log);
        Assert.False(Shown(game, "Rule/Start"));
        // Asked past the window, the server refuses both the start and the bun, and the refusal is shown.
        game.Instance("ActivityMgr").ReqCanEat();
        game.Instance("ActivityMgr").ReqEatEnd(30);
        Assert.True(game.WaitFor("Gain [Text \"获取体力失败\"]"), game.Show() + game.Log);
        Assert.Equal((30, false), (Monk(game).Strength, Monk(game).BunStarted));
    }

    [Fact]
    public void DrawWithGoldShowsThePrize()
    {
        using var game = Hall();
        game.Do("click Content/2");
        Assert.True(game.WaitFor("Cost [Text \"500\"]"), game.Show() + game.Log);
        game.Do("click Rule/Flower/GoldStart");
        Assert.True(game.WaitFor(() => Monk(game).GoldCoin != 1000), game.Log);
        for (int i = 0; i < 24; i++) game.Do("click Flower/Petals/" + i);
        Assert.True(game.WaitFor(() => Shown(game, "activityPanel/Result")), game.Show("activityPanel") + game.Log);
        string result = game.Show("activityPanel/Result");
        Assert.Matches("获得1000金币|获得10体力|获得10钻石|获得角色|已拥有角色|很遗憾，什么也没有得到", result);
        Assert.Equal(result.Contains("获得1000金币") ? 1500 : 500, Monk(game).GoldCoin);
        Assert.Equal(result.Contains("获得10体力") ? 40 : 30, Monk(game).Strength);
        Assert.Equal(result.Contains("获得角色"), Monk(game).HaveRole != "10001");
    }

    [Fact]
    public void DrawIsNotPlayedWithoutItsCost()
    {
        using var game = Hall(a => a.GoldCoin = 100);
        game.Do("click Content/2");
        Assert.True(game.WaitFor("Cost [Text \"500\"]"), game.Show() + game.Log);
        // Started without the gold, no draw is asked for, and the petals stay still instead of asking for a currency.
        game.Instance("DrawWindow").Start(new object[] { true });
        Assert.Contains("[Text \"金币不足\"]", game.Show());
        game.Do("click Flower/Petals/0");
        Assert.DoesNotContain("请先选择金币或钻石", game.Show());
        Assert.Equal(100, Monk(game).GoldCoin);
    }

    [Fact]
    public void FlapIsScoredAndRanked()
    {
        using var game = Hall();
        Start(game, 3, "flapPanel");
        Assert.Equal(29, Monk(game).Strength);
        dynamic flap = game.Instance("FlapWindow").m_gameObject.transform;
        dynamic bird = flap.Find("bird"), pipes = flap.Find("pipes");
        // The player taps to keep the bird rising into the gap of the next pipe, then stops after two pipes.
        while (!game.Show("flapPanel/Score").Contains("\"2\""))
        {
            float gap = 80, next = 900;
            for (int i = 0; i < pipes.childCount; i++)
            {
                dynamic p = pipes.GetChild(i);
                if (p.gameObject.activeSelf && p.anchoredPosition.x > -220 && p.anchoredPosition.x < next) (next, gap) = (p.anchoredPosition.x, p.anchoredPosition.y);
            }
            if (bird.anchoredPosition.y < gap - 120) game.Do("touch 640 360");
            else game.Step();
        }
        AssertScored(game, 3, 2);
    }

    [Fact]
    public void PickIsScoredUntilAVegetableIsLost()
    {
        using var game = Hall(a => a.Strength = 2);
        Start(game, 4, "pickPanel");
        // Each vegetable is dragged into its basket: tomatoes left, caulis right; the fourth is left until it bursts.
        for (int n = 0; n < 3; n++)
        {
            Assert.True(game.WaitFor(() => game.Show("pickPanel").Contains("(Clone)")), game.Show("pickPanel") + game.Log);
            bool cauli = game.Show("pickPanel").Contains("Cauli(Clone)");
            game.Do(cauli ? "drag Cauli(Clone) 640 300 1090 360" : "drag Tomato(Clone) 640 300 190 360");
            Assert.True(game.WaitFor(() => game.Show("pickPanel/TotalScore").Contains("\"" + (n + 1) + "\"")), game.Show("pickPanel") + game.Log);
            game.Do("wait 0.3"); // the sorted one drops into its basket and goes
        }
        Assert.True(game.WaitFor(() => Shown(game, "activityPanel/Result"), 20), game.Show("activityPanel") + game.Log);
        AssertScored(game, 4, 3);
        // The round took the strength and paid the row's gold: the title bar and the next start know it.
        Assert.Contains("体力:0/30", game.Show("titlePanel"));
        Assert.Contains("金币:1100", game.Show("titlePanel"));
        game.Do("click Rule/StrengthStart");
        Assert.Contains("[Text \"体力不足\"]", game.Show());
    }

    [Fact]
    public void SearchIsScoredUntilAWrongHat()
    {
        using var game = Hall();
        Start(game, 5, "searchPanel");
        game.Do("key Space"); // skips no round
        Assert.Contains("Text [Text \"0\"]", game.Show("searchPanel/TotalRound"));
        game.Do("click activityPanel/Pause");
        Assert.True(game.WaitFor(() => Shown(game, "PausePanel")), game.Show("activityPanel") + game.Log);
        game.Do("wait 5");
        game.Do("click PausePanel/Resume");
        // Right hats for two rounds (the hat showing the kit the tip asks for), then a wrong one.
        for (int round = 0; round < 3; round++)
        {
            Assert.True(game.WaitFor(() => Shown(game, "searchPanel/Tip"), 20), game.Show("searchPanel") + game.Log);
            string kit = Regex.Match(game.Show("searchPanel/Tip"), @"Kits\d").Value;
            string hats = game.Show("searchPanel/Hats");
            int right = -1;
            for (int i = 0; i < 3; i++) if (Regex.IsMatch(hats, "\n  " + i + "\n(    .*\n)*?    " + kit + "\n")) right = i;
            Assert.True(right >= 0, hats);
            game.Do("click Hats/" + (round < 2 ? right : (right + 1) % 3));
            if (round < 2) Assert.True(game.WaitFor(() => !Shown(game, "searchPanel/Tip")), game.Log);
        }
        AssertScored(game, 5, 2);
    }

    [Fact]
    public void FeedIsScoredUntilAnAnimalMissesItsFood()
    {
        using var game = Hall();
        Start(game, 6, "feedPanel");
        // Leaving while it runs asks first (the pause panel's back button; Close is hidden while playing).
        game.Do("click activityPanel/Pause");
        game.Do("click PausePanel/back");
        Assert.True(game.WaitFor("你确定要离开吗?"), game.Show() + game.Log);
        game.Do("click Frame/CancleBtn");
        game.Do("click PausePanel/Resume");
        // The first round is solved with rungs drawn between the roads (each swaps the animals of two neighbouring
        // roads); later rounds run as they are, until an animal reaches the wrong food.
        string main = game.Show("feedPanel/Main");
        var food = new System.Collections.Generic.Dictionary<string, string> { ["Cat"] = "Fish", ["Dog"] = "Bone", ["Pig"] = "Bun", ["Rabbit"] = "Carrot" };
        var ends = new System.Collections.Generic.List<string>();
        for (int j = 1; j <= 4; j++) ends.Add(Regex.Match(main, "End" + j + "\n    (\\w+)").Groups[1].Value);
        var order = new int[4];
        for (int i = 0; i < 4; i++)
        {
            order[i] = ends.IndexOf(food[Regex.Match(main, "Origin" + (i + 1) + "\n    (\\w+)").Groups[1].Value]);
            ends[order[i]] = "";
        }
        int x = 340;
        for (int pass = 0; pass < 3; pass++)
            for (int k = 0; k < 3; k++)
                if (order[k] > order[k + 1])
                {
                    (order[k], order[k + 1]) = (order[k + 1], order[k]);
                    game.Do("drag " + x + " " + (540 - 100 * k) + " " + x + " " + (380 - 100 * k));
                    x += 100;
                }
        while (!Shown(game, "activityPanel/Result"))
        {
            Assert.True(game.WaitFor(() => Shown(game, "feedPanel/Go"), 10), game.Show() + game.Log);
            game.Do("click feedPanel/Go");
            game.WaitFor(() => Shown(game, "activityPanel/Result") || Shown(game, "feedPanel/Go"), 10);
        }
        int score = int.Parse(Regex.Match(game.Show("feedPanel/Score"), @"\d+").Value);
        Assert.True(score > 0, game.Log);
        AssertScored(game, 6, score);
    }

    [Fact]
    public void FeedTakesRungsEitherWayAndGoOnce()
    {
        using var game = Hall();
        Start(game, 6, "feedPanel");
        // Two slanted rungs side by side between the first two roads, one drawn downwards and one upwards.
        game.Do("drag 400 540 500 380");
        game.Do("drag 645 380 405 540");
        Assert.Equal(2, Regex.Matches(game.Show("feedPanel/Main"), @"Branch\(Clone\)").Count);
        // Go tapped twice sends the animals once, so a pause holds them.
        game.Do("click feedPanel/Go");
        game.Do("click feedPanel/Go");
        game.Do("wait 0.5");
        game.Do("click activityPanel/Pause");
        float x = game.Instance("FeedWindow").GetOrigin(0).anchoredPosition.x;
        game.Do("wait 1");
        Assert.Equal(x, (float)game.Instance("FeedWindow").GetOrigin(0).anchoredPosition.x);
    }

    [Fact]
    public void AGameIsNotStartedWithoutStrength()
    {
        using var game = Hall(a => a.Strength = 1);
        game.Do("click Content/4");
        Assert.True(game.WaitFor("Cost [Text \"2\"]"), game.Show() + game.Log);
        game.Do("click Rule/StrengthStart");
        Assert.True(game.WaitFor("[Text \"体力不足\"]"), game.Show() + game.Log);
        Assert.False(Shown(game, "activityPanel/Pause"));
        // The server refuses the start too, and then the score.
        game.Instance("ActivityMgr").ReqPickStart();
        game.Instance("ActivityMgr").ReqPickEnd(5);
        Assert.True(game.WaitFor("Gain [Text \"成绩提交失败\"]"), game.Show() + game.Log);
        Assert.Equal(1, Monk(game).Strength);
        Assert.False(Monk(game).BestScores.ContainsKey(4));
    }
}
