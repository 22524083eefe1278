// The new player's tutorial: the CG, the guided battle with its steps, and the steps recorded with the server.
using System.Text.RegularExpressions;
using Xunit;

public class GuideTests
{
    // Registers a new account, names its role and passes the CG's four pictures; returns once the guided battle shows its first step.
    static GameHarness Tutorial()
    {
        var game = new GameHarness();
        game.Register("newbie", "secret1");
        Assert.True(game.WaitFor(() => Regex.IsMatch(game.Show("CreateRolePanel"), "InputField \\[InputField \".+\"\\]")), game.Show() + game.Log);
        game.Do("click Panel/Enter");
        Assert.True(game.WaitFor("cgPanel"), game.Show() + game.Log);
        for (int i = 0; i < 4; i++) game.Do("click cgPanel/Pass");
        Assert.True(game.WaitFor(() => game.Show().Contains("BattlePanel") && !game.Show().Contains("cgPanel")), game.Show() + game.Log);
        Assert.True(game.WaitFor(() => game.Show("BattlePanel").Contains("Talk [Text \"妖怪，哪里跑！\"]") && !game.Show("BattlePanel").Contains("Ready")), game.Show() + game.Log);
        Assert.True(game.WaitFor(() => game.Show("BattlePanel").Contains("Talk [Text \"哼，来得正好！\"]")), game.Show() + game.Log);
        Assert.True(game.WaitFor(() => Guiding(game, "按住屏幕拖动"), 20), game.Show() + game.Log);
        return game;
    }

    static bool Guiding(GameHarness game, string tip) => game.Show("guidePanel").Contains(tip);

    static int GuideStep(GameHarness game) { lock (game.Server.Lock) return game.Server.Data.Accounts["newbie"].GuideStep; }

    [Fact]
    public void TheTutorialLeadsFromTheCgThroughTheGuidedBattleToTheStoryList()
    {
        using var game = Tutorial();
        Assert.True((bool)game.Instance("SceneManager").Pausing);
        game.Do("drag 300 500 400 500");
        Assert.DoesNotContain("Force", game.Show("guidePanel"));

        // The bomb step: the masked button runs the bomb button's own handler (the novice's free bomb).
        Assert.True(game.WaitFor(() => Guiding(game, "点击技能按钮"), 30), game.Show() + game.Log);
        Assert.Contains("Bomb", game.Show("BattlePanel/UI"));
        game.Do("click guidePanel/Force/Mask/Button");
        Assert.Contains("Num [Text \"0\"]", game.Show("BattlePanel/UI/Bomb"));
        Assert.True((bool)game.Instance("SceneManager").Hero.m_bomb.Bombing);

        // A step is shown once: the boss casts the skill that started the drag step again and the fight goes on.
        Assert.True(game.WaitFor(() => Regex.Matches(game.Log, "触发引导:1").Count >= 2, 30), game.Log);
        Assert.DoesNotContain("Force", game.Show("guidePanel"));
        Assert.False((bool)game.Instance("SceneManager").Pausing);
        Assert.Single(Regex.Matches(game.Log, "ToDoStep1\\b"));

        // The dying finale and the gold pick-up come when the battle reaches them.
        Assert.True(game.WaitFor(() => Guiding(game, "最后一击"), 60), game.Show() + game.Log);
        for (int i = 0; i < 3; i++)
        {
            game.Do("drag 600 410 940 410");
            game.Do("drag 940 410 600 410");
        }
        Assert.True(game.WaitFor(() => Guiding(game, "捡起妖怪掉下的金币"), 30), game.Show() + game.Log);
        for (int i = 0; i < 3; i++)
        {
            game.Do("drag 600 410 1000 410");
            game.Do("drag 1000 300 600 300");
        }
        Assert.True(game.WaitFor("ResultPanel", 30), game.Show() + game.Log);
        Assert.Equal(1, GuideStep(game));

        // Back in the hall the guide points at the story entry; the story list's first visit records step 2.
        game.Do("click ResultPanel/Panel/Continue");
        Assert.True(game.WaitFor(() => Guiding(game, "开始你的取经之路")), game.Show() + game.Log);
        game.Do("click guidePanel/Force/Mask/Button");
        Assert.True(game.WaitFor("StoryPanel"), game.Show() + game.Log);
        Assert.True(game.WaitFor(() => GuideStep(game) == 2), game.Log);

        // The next login opens the plain hall.
        using var again = new GameHarness(server: game.Server);
        again.Login("newbie", "secret1");
        Assert.True(again.WaitFor("titlePanel"), again.Show() + again.Log);
        Assert.Contains("MainPanel", again.Show());
        Assert.DoesNotContain("cgPanel", again.Show());
        Assert.DoesNotContain("guidePanel", again.Show());
    }
}
