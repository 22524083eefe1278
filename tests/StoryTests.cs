// Story levels: the chapter list, the stage setup, the start of a level and its end through SceneManager.Victory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xunit;

public class StoryTests
{
    // A named account past the tutorial, logged in, with the chapter list opened from the hall's "Pass".
    static GameHarness Chapters(int strength = 30)
    {
        var game = new GameHarness();
        lock (game.Server.Lock)
        {
            string pwd = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("secret1"))).ToLower();
            game.Server.Data.Accounts["monk"] = new Account { UserID = "monk", Pwd = pwd, Name = "唐僧", GuideStep = 2, Strength = strength };
        }
        game.Login("monk", "secret1");
        Assert.True(game.WaitFor("MainPanel"), game.Show() + game.Log);
        game.Do("click MainPanel/Pass");
        Assert.True(game.WaitFor("StoryPanel"), game.Show() + game.Log);
        return game;
    }

    static Account Monk(GameHarness game)
    {
        lock (game.Server.Lock) return game.Server.Data.Accounts["monk"];
    }

    static int Count(string text, string part)
    {
        return text.Split(part).Length - 1;
    }

    [Fact]
    public void ALevelStartsFromTheChaptersAndItsEndIsRecorded()
    {
        using var game = Chapters();
        Assert.Contains("Text [Text \"0\"]", game.Show("StoryPanel/StarInfo"));
        game.Do("click StoryPanel/List/View/Content/1");
        Assert.True(game.WaitFor("SelectStoryPanel"), game.Show() + game.Log);
        string setup = game.Show("SelectStoryPanel/Panel");
        Assert.Contains("[Text \"花果山\"]", setup);
        Assert.Contains("[Text \"收集40金币\"]", setup);
        Assert.Contains("Num [Text \"5\"]", setup);
        Assert.Contains("[Text \"×100\"]", setup);
        game.Do("click SelectStoryPanel/Panel/Items/1");
        game.Do("click SelectStoryPanel/Panel/StartGame");
        game.Do("click Frame/CancleBtn"); // no skill yet: start anyway
        Assert.True(game.WaitFor("BattlePanel"), game.Show() + game.Log);
        Assert.Equal((25, 900), (Monk(game).Strength, Monk(game).GoldCoin));

        // The battle ends won at once with 200 gold picked up: three stars.
        game.GameType("GoldManager").GetField("m_gainNum", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game.Instance("GoldManager"), 200);
        game.Instance("SceneManager").Victory();
        Assert.True(game.WaitFor(() => game.Instance("UserMgr").Gold == 1100), game.Log);
        var pass = Monk(game).Passes.Single();
        Assert.Equal((1001, 3, "1,1,1", 3), (pass.PassID, pass.StarsNum, pass.Remark, Monk(game).StarsNum));
        game.Instance("StoryMgr").GetLevelInfo();
        Assert.True(game.WaitFor(() => game.Instance("StoryMgr").GetStoryStar(1001) == 3), game.Log);
        Assert.True(game.Instance("StoryMgr").IsStoryOpen(1002) && game.Instance("StoryMgr").IsStoryOpen(2001));
    }

    [Fact]
    public void TooLittleStrengthStartsNothing()
    {
        using var game = Chapters(strength: 3);
        game.Do("click StoryPanel/List/View/Content/1");
        Assert.True(game.WaitFor("SelectStoryPanel"), game.Show() + game.Log);
        game.Do("click SelectStoryPanel/Panel/StartGame");
        Assert.True(game.WaitFor("[Text \"体力不足\"]"), game.Show() + game.Log);
        // The server refuses too (reply 2) when asked past the window's check.
        game.Instance("BattleMgr").GameStart(1001, new List<int> { 101 }, 1);
        Assert.True(game.WaitFor(() => Count(game.Show(), "[Text \"体力不足\"]") == 2), game.Show() + game.Log);
        Assert.Equal((3, 1000), (Monk(game).Strength, Monk(game).GoldCoin));
        Assert.DoesNotContain("BattlePanel", game.Show());
    }

    [Fact]
    public void AClosedLevelTellsHowItOpens()
    {
        using var game = Chapters();
        game.Do("click StoryPanel/List/View/Content/2");
        Assert.True(game.WaitFor("[Text \"需要2颗星开启\"]"), game.Show() + game.Log);
        Assert.DoesNotContain("SelectStoryPanel", game.Show());
        // The elite stage of a level not yet passed does not open either, in the window or at the server (reply 3).
        game.Do("click StoryPanel/List/View/Content/1");
        Assert.True(game.WaitFor("SelectStoryPanel"), game.Show() + game.Log);
        game.Do("click SelectStoryPanel/Panel/Mode/Elite");
        Assert.True(game.WaitFor("[Text \"关卡未开启\"]"), game.Show() + game.Log);
        Assert.Contains("[Text \"花果山\"]", game.Show("SelectStoryPanel/Panel/Title"));
        game.Instance("BattleMgr").GameStart(2001, new List<int>(), 1);
        Assert.True(game.WaitFor(() => Count(game.Show(), "[Text \"关卡未开启\"]") == 2), game.Show() + game.Log);
        Assert.Equal(30, Monk(game).Strength);
    }
}
