// The hall's jobs: the title bar and the buttons, buying strength, gold and diamonds, roles, settings and renaming.
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xunit;

/// <summary>
/// Each test builds its own harness through Hall, writes the account straight into the server's
/// data, drives the hall with Player commands, and then checks two things: the screen text and the
/// account the server stored.
/// </summary>
public class HallTests
{
    // A named account past the tutorial, logged in; money > 0 makes it a paid account (only a test may do so).
    static GameHarness Hall(int diamond = 0, int money = 0, string roles = "10001")
    {
        // With no arguments the harness owns a fresh server and data file, and disposing it at the
        // end of each using stops both.
        var game = new GameHarness();
        // The account stores the password as lowercase hex of the MD5 of its UTF-8 bytes, while
        // Login types the plain "secret1"; ToLowerInvariant is there because Convert.ToHexString
        // returns uppercase letters.
        string pwd = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("secret1"))).ToLowerInvariant();
        // The server's data is touched only under Server.Lock here. GuideStep 2 marks the tutorial
        // as done, so the login leads to the hall and not to the CG.
        lock (game.Server.Lock)
            game.Server.Data.Accounts["hall"] = new Account { UserID = "hall", Pwd = pwd, Name = "小明", GuideStep = 2, Diamond = diamond, Money = money, HaveRole = roles };
        game.Login("hall", "secret1");
        // SelectRoleWindow reads the current task, which comes with the replies after login.
        Assert.True(game.WaitFor(() => game.Instance("MissionMgr").taskInfo != null && game.Show().Contains("titlePanel")), game.Show() + game.Log);
        // The harness is handed back only once MissionMgr has its taskInfo and the title bar is on
        // screen.
        return game;
    }

    /// <summary>
    /// A Player command returns what it prints, so any output from a click fails the test at that
    /// click instead of at a later wait.
    /// </summary>
    static void Click(GameHarness game, string path)
    {
        Assert.Equal("", game.Do("click " + path));
    }

    [Fact]
    public void HallShowsTheTitleBarAndEachButtonOpensItsWindow()
    {
        // The account starts with 100 diamonds. The 30/30 strength and 1000 gold checked below are
        // not set on the account by Hall.
        using var game = Hall(100);

        Assert.Contains("Name [Text \"小明\"]", game.Show("MainPanel/Info"));
        Assert.Contains("Point", game.Show("MainPanel/Info/Icon"));
        string title = game.Show("titlePanel");
        Assert.Contains("体力:30/30", title);
        Assert.Contains("金币:1000", title);
        Assert.Contains("钻石:100", title);
        // Each tuple holds three things: the button's path under MainPanel, the panel's object
        // name expected under UIRoot, and the window class whose instance closes it again.
        foreach (var (button, panel, window) in new[] {
            ("Btns/Setting", "settingPanel", "SettingWindow"), ("Btns/Mission", "missionPanel", "MissionWindow"),
            ("Btns/Skill", "SkillPanel", "SkillWindow"), ("Info/Icon", "SelectRolePanel", "SelectRoleWindow"),
            ("Rank", "rankPanel", "RankWindow"), ("Pass", "StoryPanel", "StoryWindow"),
            ("Union", "unionPanel", "UnionWindow"), ("Activity", "activityPanel", "ActivityWindow") })
        {
            Click(game, "MainPanel/" + button);
            // The two leading spaces and the trailing newline make the panel's line match as a
            // whole, so a name that merely contains it does not count. The wait is cut to 2
            // seconds.
            Assert.True(game.WaitFor(() => game.Show("UIRoot").Contains("  " + panel + "\n"), 2), button + "\n" + game.Show("UIRoot") + game.Log);
            game.Do("wait 1.2"); // MissionWindow takes the touch away while it drops in
            // The window is closed through its instance rather than by a click, so every window
            // shuts the same way.
            game.Instance(window).Close();
        }
    }

    [Fact]
    public void TheHallsSceneryStopsWhileItIsClosedAndLeavesNothingBehind()
    {
        using var game = Hall();
        game.Do("wait 5"); // the bus, the bird and the woman are on their rounds
        // Two rounds, so the scenery timers of a hall closed earlier still run while a later one
        // is open or closed.
        for (int i = 0; i < 2; i++)
        {
            Click(game, "MainPanel/Activity");
            Assert.True(game.WaitFor("activityPanel"), game.Show() + game.Log);
            game.Do(i == 0 ? "wait 2" : "wait 12"); // the closed hall's timers fire after a new hall opened, then while it is closed
            Click(game, "activityPanel/Close");
            game.Do("wait 12");
        }
        Assert.Contains("MainPanel", game.Show()); // and the harness fails on a logged exception
        // The multiline pattern matches only a line that is exactly Bus, Bird or Woman.
        Assert.DoesNotMatch("(?m)^(Bus|Bird|Woman)$", game.Show());
    }

    [Fact]
    public void BuyingStrengthSpendsDiamondsByTheSwapRow()
    {
        // With 100 diamonds, one purchase at 10 diamonds for 30 strength gives 30 to 60 strength
        // and 100 to 90 diamonds. The server then counts one purchase in BuyStrengthNum.
        using var game = Hall(100);

        Click(game, "titlePanel/Info/Strength");
        Assert.Contains("是否花费10钻石购买30点体力?", game.Show("ConfirmPanel"));
        Click(game, "ConfirmPanel/Frame/ComfirmBtn");

        Assert.True(game.WaitFor("体力:60/30"), game.Show() + game.Log);
        Assert.Contains("钻石:90", game.Show("titlePanel"));
        lock (game.Server.Lock) Assert.Equal(1, game.Server.Data.Accounts["hall"].BuyStrengthNum);
    }

    [Fact]
    public void BuyingStrengthShortOfDiamondsIsRefused()
    {
        // Five diamonds is below the 10 the purchase costs, so strength and diamonds both stay as
        // they were.
        using var game = Hall(5);

        Click(game, "titlePanel/Info/Strength");
        Click(game, "ConfirmPanel/Frame/ComfirmBtn");

        Assert.True(game.WaitFor("钻石不足"), game.Show() + game.Log);
        Assert.Contains("体力:30/30", game.Show("titlePanel"));
        Assert.Contains("钻石:5", game.Show("titlePanel"));
    }

    [Fact]
    public void BuyingGoldSwapsDiamondsForGold()
    {
        // Offer 1 gives 1000 gold for 10 diamonds, taking gold from 1000 to 2000 and diamonds from
        // 100 to 90.
        using var game = Hall(100);

        Click(game, "titlePanel/Info/Gold");
        Assert.Contains("Gain [Text \"1000金币\"]", game.Show("buygoldPanel/Panel/1"));
        Click(game, "buygoldPanel/Panel/1");
        Click(game, "ConfirmPanel/Frame/ComfirmBtn");

        Assert.True(game.WaitFor("金币:2000"), game.Show() + game.Log);
        Assert.Contains("钻石:90", game.Show("titlePanel"));
        Click(game, "buygoldPanel/Panel/Close");
        Assert.DoesNotContain("buygoldPanel", game.Show());
    }

    [Fact]
    public void BuyingDiamondsAsksBillingWhichRefuses()
    {
        // Offer 1 is priced 6元. Billing refuses it, so the diamond count stays at 100.
        using var game = Hall(100);

        Click(game, "titlePanel/Info/Diamond");
        Assert.Contains("Price [Text \"6元\"]", game.Show("buydiamondPanel/Panel/1"));
        Click(game, "buydiamondPanel/Panel/1");

        Assert.True(game.WaitFor("充值失败"), game.Show() + game.Log);
        Assert.Contains("钻石:100", game.Show("titlePanel"));
    }

    [Fact]
    public void RolesAreBoughtByGoldAndSelected()
    {
        // The default account owns only 10001 and has 1000 gold. Buying 10003 leaves 200, so that
        // role costs 800 gold.
        using var game = Hall();
        Click(game, "MainPanel/Info/Icon");

        Click(game, "Content/10003/Panel/Buy");
        Assert.Contains("Text [Text \"八戒\"]", game.Show("SelectRolePanel/ConfirmPanel/Title"));
        Click(game, "ConfirmPanel/Btns/buyByGoldBtn");
        Assert.True(game.WaitFor("金币:200"), game.Show() + game.Log);
        // Once a role is owned, its Buy button gives way to Detail.
        Assert.Contains("Detail", game.Show("Content/10003"));

        Click(game, "Content/10003");
        Assert.True(game.WaitFor(() => game.Show("Content/10003").Contains("Check")), game.Show() + game.Log);
        Click(game, "SelectRolePanel/Close");
        // Selecting the role changes both the hall's portrait and the skill button's icon. The
        // server stores the choice in SelectRole.
        Assert.Contains("Icon [Image 10003]", game.Show("MainPanel/Info"));
        Assert.Contains("Icon [Image ChangeFly4]", game.Show("MainPanel/Btns/Skill"));
        lock (game.Server.Lock) Assert.Equal(10003, game.Server.Data.Accounts["hall"].SelectRole);
    }

    [Fact]
    public void AnOwnedRoleIsSelectedAfterAnotherRolesDetailsAndOnceWhenTappedTwice()
    {
        // The account owns both roles, so tapping either one selects it without a purchase.
        using var game = Hall(roles: "10001,10003");
        Click(game, "MainPanel/Info/Icon");
        Click(game, "Content/10001/Panel/Detail");
        Click(game, "ConfirmPanel/Btns/cancleBtn");

        Click(game, "Content/10003");
        Assert.True(game.WaitFor(() => game.Show("Content/10003").Contains("Check")), game.Show() + game.Log);
        lock (game.Server.Lock) Assert.Equal(10003, game.Server.Data.Accounts["hall"].SelectRole);

        // Tapped twice before the server answers: two answers come, and the harness fails on a logged exception.
        Click(game, "Content/10001");
        // The second tap comes before the first answer arrives.
        Click(game, "Content/10001");
        Assert.True(game.WaitFor(() => game.Show("Content/10001").Contains("Check")), game.Show() + game.Log);
        game.Do("wait 1");
        // After both answers arrive, the client's UserMgr ends on 10001.
        Assert.Equal(10001, game.Instance("UserMgr").SelectRole);
    }

    [Fact]
    public void BuyingARoleShortOfGoldIsRefused()
    {
        using var game = Hall();
        Click(game, "MainPanel/Info/Icon");

        // Role 10004 costs more than the 1000 gold on hand, so the purchase fails and HaveRole
        // stays "10001".
        Click(game, "Content/10004/Panel/Buy");
        Click(game, "ConfirmPanel/Btns/buyByGoldBtn");

        Assert.True(game.WaitFor("金币不足"), game.Show() + game.Log);
        Assert.Contains("Buy", game.Show("Content/10004"));
        lock (game.Server.Lock) Assert.Equal("10001", game.Server.Data.Accounts["hall"].HaveRole);
    }

    [Fact]
    public void SelectingARoleNotOwnedIsRefused()
    {
        using var game = Hall();
        Click(game, "MainPanel/Info/Icon");

        // Tapping an unowned role shows a tip, and the check mark stays on 10001.
        Click(game, "Content/10004");

        Assert.True(game.WaitFor("请先解锁角色"), game.Show() + game.Log);
        Assert.Contains("Check", game.Show("Content/10001"));
    }

    [Fact]
    public void SettingsKeepTheTogglesAndOpenTheRules()
    {
        using var game = Hall();
        Click(game, "MainPanel/Btns/Setting");
        // This account was made with money 0, so the rename button is absent. The rename tests
        // pass money 1 to get it.
        Assert.DoesNotContain("modifyNickNameBtn", game.Show("settingPanel"));

        Click(game, "settingPanel/SlowDown/SlowDownCheckBox");
        Click(game, "settingPanel/BattleBtnSite/Left");
        Click(game, "settingPanel/Close");
        // The panel is closed and reopened to show that the toggles kept their state.
        Click(game, "MainPanel/Btns/Setting");

        string setting = game.Show("settingPanel");
        Assert.Contains("SlowDownCheckBox [Toggle off]", setting);
        Assert.Contains("Left [Toggle on]", setting);
        Assert.Contains("Right [Toggle off]", setting);
        Click(game, "settingPanel/ServerDealBtn");
        Assert.Contains("rulePanel", game.Show());
    }

    [Fact]
    public void RenamingFromSettingsRenamesTheUserForTheShownPrice()
    {
        // The account has 60 diamonds and renaming costs 50, so a successful rename leaves 10.
        using var game = Hall(60, 1);
        Click(game, "MainPanel/Btns/Setting");
        Click(game, "settingPanel/modifyNickNameBtn");
        Assert.Contains("priceTxt [Text \"50\"]", game.Show("ChangeNamePanel"));

        // Three names are tried in turn: "ab" is refused for its length, "FUCKer" for a banned
        // word despite its mixed case, and the third goes through.
        game.Do("type ChangeNamePanel/Panel/InputField ab");
        Click(game, "ChangeNamePanel/Panel/Enter");
        Assert.True(game.WaitFor("名字长度应为"), game.Show() + game.Log);
        game.Do("type ChangeNamePanel/Panel/InputField FUCKer"); // a banned word in any case
        Click(game, "ChangeNamePanel/Panel/Enter");
        Assert.True(game.WaitFor("名字含有敏感词汇"), game.Show() + game.Log);
        game.Do("type ChangeNamePanel/Panel/InputField 大圣归来");
        Click(game, "ChangeNamePanel/Panel/Enter");

        Assert.True(game.WaitFor("Name [Text \"大圣归来\"]"), game.Show() + game.Log);
        Assert.Contains("钻石:10", game.Show("titlePanel"));
        Assert.Contains("昵称: 大圣归来", game.Show("settingPanel"));
        Assert.DoesNotContain("ChangeNamePanel", game.Show());
    }

    [Fact]
    public void AWordFileEndingInASeparatorStillLetsNamesThrough()
    {
        using var game = Hall(60, 1);
        // the word file as read when it ends with its separator
        var filter = game.Instance("FilterMgr");
        // The private word list is set to a value ending in its separator and the dictionary is
        // rebuilt from it. The name typed below must still be accepted.
        game.GameType("FilterMgr").GetField("dirtyWords", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(filter, "傻逼|fuck|");
        game.GameType("FilterMgr").GetMethod("LoadDictionary", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(filter, null);
        Click(game, "MainPanel/Btns/Setting");
        Click(game, "settingPanel/modifyNickNameBtn");

        game.Do("type ChangeNamePanel/Panel/InputField 大圣归来");
        Click(game, "ChangeNamePanel/Panel/Enter");

        Assert.True(game.WaitFor("Name [Text \"大圣归来\"]"), game.Show() + game.Log);
    }

    [Fact]
    public void RenamingShortOfDiamondsOpensTheDiamondShop()
    {
        // Ten diamonds is below the price of 50. The diamond shop and a float tip appear, and the
        // server keeps the old name.
        using var game = Hall(10, 1);
        Click(game, "MainPanel/Btns/Setting");
        Click(game, "settingPanel/modifyNickNameBtn");

        game.Do("type ChangeNamePanel/Panel/InputField 大圣归来");
        Click(game, "ChangeNamePanel/Panel/Enter");

        Assert.Contains("buydiamondPanel", game.Show());
        Assert.Contains("钻石不足", game.Show("FloatTipPanel"));
        lock (game.Server.Lock) Assert.Equal("小明", game.Server.Data.Accounts["hall"].Name);
    }
}
