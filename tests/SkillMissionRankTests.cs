// Skills, missions and rankings: the skill window, the task window and its guidance, the ranking window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Contract;
using Contract.Entity;
using Contract.Hall;
using Xunit;

public class SkillMissionRankTests
{
    // A named account past the tutorial, logged in to the hall.
    static GameHarness Hall(int gold = 1000, IDictionary<string, object> prefs = null, string roles = "10001")
    {
        // Seeds "monk" with the given gold and owned roles, logs in, and waits for
        // MissionMgr.taskInfo, which arrives with the replies after login; the task window reads
        // it.
        var game = new GameHarness(prefs);
        lock (game.Server.Lock)
        {
            string pwd = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("secret1"))).ToLower();
            // HaveRole is a comma-separated list of role IDs, as "10001,10003" in the role tab
            // test.
            game.Server.Data.Accounts["monk"] = new Account { UserID = "monk", Pwd = pwd, Name = "唐僧", GuideStep = 2, GoldCoin = gold, HaveRole = roles };
        }
        game.Login("monk", "secret1");
        Assert.True(game.WaitFor(() => game.Instance("MissionMgr").taskInfo != null), game.Show() + game.Log);
        return game;
    }

    /// <summary>
    /// Returns the server's own Account object under the lock; fields read from it afterwards are
    /// read outside the lock.
    /// </summary>
    static Account Monk(GameHarness game)
    {
        lock (game.Server.Lock) return game.Server.Data.Accounts["monk"];
    }

    /// <summary>
    /// True once the subtree under path shows text; false if WaitFor gives up.
    /// </summary>
    static bool Shows(GameHarness game, string path, string text)
    {
        return game.WaitFor(() => game.Show(path).Contains(text));
    }

    [Fact]
    public void SkillsAreUnlockedSelectedUpgradedAndBought()
    {
        using var game = Hall();
        game.Do("click MainPanel/Btns/Skill");
        // Skill 2 starts locked.
        Assert.True(Shows(game, "SkillPanel/Panel/Skills/2/Lv", "[Text \"未解锁\"]"), game.Show() + game.Log);
        game.Do("click SkillPanel/Panel/Skills/2/Lock/Unlock");
        Assert.True(Shows(game, "SkillPanel/Panel/Skills/2/Lv", "[Text \"0级\"]"), game.Show() + game.Log);
        // Clicking an unlocked skill selects it, which shows the Check mark.
        game.Do("click SkillPanel/Panel/Skills/2");
        Assert.True(Shows(game, "SkillPanel/Panel/Skills/2", "Check"), game.Show() + game.Log);
        game.Do("click SkillPanel/Panel/Skills/1/Upgrade/Upgrade");
        Assert.True(Shows(game, "SkillPanel/Panel/Skills/1/Lv", "[Text \"1级\"]"), game.Show() + game.Log);
        // One use is bought; the tip counts it as 1 of 2.
        game.Do("click SkillPanel/Panel/BuyTime/Buy");
        Assert.True(Shows(game, "SkillPanel/Panel/BuyTime/Tip", "1/2个"), game.Show() + game.Log);
        game.Do("click SkillPanel/Close");
        // The hall's skill button shows the bought count and the selected skill's icon.
        Assert.True(Shows(game, "MainPanel/Btns/Skill", "Num [Text \"1\"]"), game.Show() + game.Log);
        Assert.Contains("[Image ChangeFly]", game.Show("MainPanel/Btns/Skill/Icon"));
        Assert.True(Shows(game, "titlePanel", "金币:200"), game.Show() + game.Log); // 500 unlock, 100 upgrade, 200 a use
        // The server's gold agrees with the window: 1000 − 500 − 100 − 200 = 200.
        Assert.Equal(200, Monk(game).GoldCoin);
    }

    [Fact]
    public void AnotherOwnedRolesTabShowsAndActsOnItsSkills()
    {
        // Two owned roles, so the skill window lists a tab for each.
        using var game = Hall(roles: "10001,10003");
        game.Do("click MainPanel/Btns/Skill");
        Assert.True(Shows(game, "SkillPanel/Panel/Skills/1/Name", "[Text \"如意横扫\"]"), game.Show() + game.Log);
        game.Do("click SkillPanel/Panel/RoleList/Viewport/Content/10003");
        Assert.True(Shows(game, "SkillPanel/Panel/Skills/1/Name", "[Text \"天蓬变身\"]"), game.Show() + game.Log);
        Assert.Contains("[Text \"钉耙回春\"]", game.Show("SkillPanel/Panel/Skills/2/Name"));
        game.Do("click SkillPanel/Panel/Skills/2/Lock/Unlock");
        Assert.True(Shows(game, "SkillPanel/Panel/Skills/2/Lv", "[Text \"0级\"]"), game.Show() + game.Log);
        // Single also demands exactly one such record, so the unlock added no duplicate, and it
        // stays at level 0.
        Assert.Equal(0, Monk(game).RoleSkills.Single(k => k.RoleID == 10003 && k.SkillID != 50003).Lv);
    }

    [Fact]
    public void AnUpgradeWithoutTheGoldIsRefused()
    {
        // 50 gold is below the 100 that an upgrade costs.
        using var game = Hall(gold: 50);
        game.Do("click MainPanel/Btns/Skill");
        Assert.True(Shows(game, "SkillPanel/Panel/Skills/1/Lv", "[Text \"0级\"]"), game.Show() + game.Log);
        game.Do("click SkillPanel/Panel/Skills/1/Upgrade/Upgrade");
        Assert.True(game.WaitFor("[Text \"金币不足\"]"), game.Show() + game.Log);
        // The server refuses too when asked past the window's check.
        game.Instance("SkillMgr").UpgradeSkill(50002, 1);
        // Splitting on the refusal text gives 3 pieces when it is shown twice: the window's
        // message and the server's.
        Assert.True(game.WaitFor(() => game.Show().Split("[Text \"金币不足\"]").Length == 3), game.Show() + game.Log);
        Assert.Contains("[Text \"0级\"]", game.Show("SkillPanel/Panel/Skills/1/Lv"));
        // Neither the level nor the gold changed.
        Assert.Equal(50, Monk(game).GoldCoin);
    }

    [Fact]
    public void ATaskIsFollowedDoneAndRewarded()
    {
        using var game = Hall();
        game.Do("click MainPanel/Btns/Mission");
        Assert.True(Shows(game, "missionPanel/TaskItem", "[Text \"查看一次个人排行榜\"]"), game.Show() + game.Log);
        Assert.Contains("NumTxt [Text \"0/1\"]", game.Show("missionPanel/TaskItem"));
        // Gives the task window time to drop in before its buttons are clicked.
        game.Do("wait 1.2");
        // The Goto button opens the ranking and closes the task window.
        game.Do("click missionPanel/TaskItem/GotoBtn");
        Assert.True(game.WaitFor("rankPanel"), game.Show() + game.Log);
        Assert.DoesNotContain("missionPanel", game.Show());
        // Viewing the personal ranking completes task 1, so MissionMgr reports a reward.
        Assert.True(game.WaitFor(() => game.Instance("MissionMgr").CheckHasReward()), game.Log);
        game.Do("click rankPanel/TopContainer/ReturnBtn");
        game.Do("click MainPanel/Btns/Mission");
        game.Do("wait 1.2");
        Assert.Contains("NumTxt [Text \"1/1\"]", game.Show("missionPanel/TaskItem"));
        game.Do("click missionPanel/TaskItem/GetRewardBtn");
        // 1000 + 100 reward = 1100.
        Assert.True(Shows(game, "titlePanel", "金币:1100"), game.Show() + game.Log);
        Assert.True(Shows(game, "missionPanel/TaskItem", "[Text \"查看一次公会排行榜\"]"), game.Show() + game.Log);
        Assert.Equal((2, 1100), (Monk(game).TaskID, Monk(game).GoldCoin));
        // The next task's way goes on inside the window it opens: the ranking, then its guild tab.
        game.Do("wait 2.2"); // the window drops in again
        // Dismisses the reward confirm before the next task's Goto is clicked.
        game.Do("click ConfirmPanel/Frame/OKBtn");
        game.Do("click missionPanel/TaskItem/GotoBtn");
        // The next task's way leads to the ranking's guild tab; "EnptyUnionRank" is the node name
        // as the game spells it.
        Assert.True(game.WaitFor("EnptyUnionRank"), game.Show() + game.Log);
        Assert.True(game.WaitFor(() => game.Instance("MissionMgr").CheckHasReward()), game.Log);
    }

    [Fact]
    public void AnAwardBeforeTheTaskIsDoneIsRefused()
    {
        using var game = Hall();
        game.Do("click MainPanel/Btns/Mission");
        game.Do("wait 1.2");
        game.Do("key Y"); // the window's own key for the reward button
        Assert.True(game.WaitFor("[Text \"任务奖励领取失败\"]"), game.Show() + game.Log);
        // Progress stays at 0/1, and the server kept TaskID 1 and 1000 gold.
        Assert.True(Shows(game, "missionPanel/TaskItem", "NumTxt [Text \"0/1\"]"), game.Show() + game.Log);
        Assert.Equal((1, 1000), (Monk(game).TaskID, Monk(game).GoldCoin));
    }

    [Fact]
    public void TheLastTasksRewardWithNoFurtherTaskClosesTheWindow()
    {
        using var game = Hall();
        lock (game.Server.Lock)
        {
            // Progress 1 makes task 1 count as done, so the award is granted.
            Monk(game).TaskProgress = 1;
            // a server that has no task after this one: the award's reply brings none
            game.Server.On<GetTaskAwardContract>((int)ToServerMsg.GetTaskAward, (s, req) =>
                game.Server.Send(s, (int)ToClientMsg.ResultGetTaskAward, new ResultGetTaskAwardContract()));
        }
        game.Do("click MainPanel/Btns/Mission");
        game.Do("wait 1.2");
        game.Do("key Y");
        // The reward confirm appears while the task window goes away, since the reply names no
        // next task.
        Assert.True(Shows(game, "ConfirmPanel", "[Text \"任务奖励\"]"), game.Show() + game.Log);
        Assert.True(game.WaitFor(() => !game.Show().Contains("missionPanel")), game.Show() + game.Log);
        game.Do("click ConfirmPanel/Frame/OKBtn"); // the player's touches are taken again
        Assert.True(game.WaitFor(() => !game.Show().Contains("ConfirmPanel")), game.Show() + game.Log);
    }

    [Fact]
    public void ARewardsOkDoesNotRunTheActionOfTheQuestionItReplaced()
    {
        using var game = Hall();
        // Done task plus 100 diamonds, so buying strength would be affordable if the question's
        // action ran.
        lock (game.Server.Lock) (Monk(game).TaskProgress, Monk(game).Diamond) = (1, 100);
        game.Do("click MainPanel/Btns/Mission");
        game.Do("wait 1.2");
        game.Do("click titlePanel/Info/Strength"); // buying strength is asked, not answered yet
        // The reward confirm takes the place of the strength question still on screen.
        game.Do("key Y");
        Assert.True(Shows(game, "ConfirmPanel", "RewardPanel"), game.Show() + game.Log);
        game.Do("wait 2.2"); // the task window drops in again and gives the touch back
        game.Do("click ConfirmPanel/Frame/OKBtn");
        game.Do("wait 1");
        // No strength was bought and no diamond spent: OK acted only as the reward's confirm.
        Assert.Equal((0, 100), (Monk(game).BuyStrengthNum, Monk(game).Diamond));
    }

    [Fact]
    public void TheRankingShowsTheUsersAndGuildsAndClearsItsPoint()
    {
        // The saved rank of 1 differs from monk's place of 3, which RankMgr is expected to report
        // as a change.
        using var game = new GameHarness(new Dictionary<string, object> { ["localuserRank"] = 1 });
        lock (game.Server.Lock)
        {
            string pwd = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("secret1"))).ToLower();
            // Stars 9, 5 and 3 order the personal ranking as wukong, bajie, monk, making monk 3rd.
            game.Server.Data.Accounts["monk"] = new Account { UserID = "monk", Pwd = pwd, Name = "唐僧", GuideStep = 2, StarsNum = 3 };
            game.Server.Data.Accounts["wukong"] = new Account { UserID = "wukong", Name = "悟空", StarsNum = 9 };
            game.Server.Data.Accounts["bajie"] = new Account { UserID = "bajie", Name = "八戒", StarsNum = 5 };
            game.Server.Data.Guilds.Add(new Guild { Info = new GuildEntity { ID = 1, Name = "花果山", MaxMember = 30 } });
            // wukong, Type 1 in the only guild, is shown as its owner in the guild tab.
            game.Server.Data.Guilds[0].Members.Add(new GuildMemberEntity { MemberID = "wukong", GuildID = 1, Type = 1 });
        }
        game.Login("monk", "secret1");
        Assert.True(game.WaitFor(() => game.Instance("RankMgr").IsUserRankChange()), game.Log);
        game.Instance("UserMgr").RefreshUserInfo(); // the hall's points are refreshed with the user's data
        Assert.True(Shows(game, "MainPanel/Rank", "Point"), game.Show() + game.Log);
        game.Do("click MainPanel/Rank");
        Assert.True(Shows(game, "rankPanel/Container/PersonalRank", "[Text \"唐僧\"]"), game.Show() + game.Log);
        string users = game.Show("rankPanel/Container/PersonalRank");
        // Order checked by where each name first appears in the dump.
        Assert.True(users.IndexOf("悟空") < users.IndexOf("八戒") && users.IndexOf("八戒") < users.IndexOf("唐僧"), users);
        Assert.Contains("CurRankTxt [Text \"3\"]", users);
        // Opening the ranking clears the hall's point.
        Assert.DoesNotContain("Point", game.Show("MainPanel/Rank"));
        game.Do("click rankPanel/Container/TabPanel/UnionRankTabBtn");
        Assert.True(Shows(game, "rankPanel/Container/UnionRank", "UnionNameTxt [Text \"花果山\"]"), game.Show() + game.Log);
        Assert.Contains("UnionOwnerTxt [Text \"悟空\"]", game.Show("rankPanel/Container/UnionRank"));
    }
}
