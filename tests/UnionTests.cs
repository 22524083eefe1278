// The guild: its window, sign-in, rename, chat, gifts, kick, guild boss and guild fight, ranking and turning guild.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Contract.Entity;
using Xunit;

public class UnionTests
{
    /// <summary>
    /// The same MD5 hex form of "secret1" that the server compares with.
    /// </summary>
    static readonly string Pwd = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("secret1"))).ToLower();

    // Accounts past the tutorial, made on the server before anyone asks for a guild (so they share the first one).
    static void Accounts(Server server, params string[] names)
    {
        lock (server.Lock)
        {
            // Each display name is the account name in upper case, which the window checks show.
            foreach (var n in names) server.Data.Accounts[n] = new Account { UserID = n, Pwd = Pwd, Name = n.ToUpper(), GuideStep = 2 };
        }
    }

    // Logs in and opens the guild window from the hall.
    static void Open(GameHarness game, string account)
    {
        game.Login(account, "secret1");
        // The guild window reads the current task, which comes with the replies after login.
        Assert.True(game.WaitFor(() => game.Instance("MissionMgr").taskInfo != null && game.Show().Contains("MainPanel")), game.Show() + game.Log);
        game.Do("click MainPanel/Union");
        // The window is ready once the player's own row is listed.
        Assert.True(game.WaitFor("NickNameTxt [Text \"" + account.ToUpper() + "\"]"), game.Show() + game.Log);
    }

    static GuildMemberEntity Member(Server server, string id)
    {
        // Searches the members of every guild; null when the account is in none, as after a kick.
        lock (server.Lock) return server.Data.Guilds.SelectMany(g => g.Members).FirstOrDefault(m => m.MemberID == id);
    }

    [Fact]
    public void TheGuildWindowShowsItsMembersAndTheirStates()
    {
        using var game = new GameHarness();
        Accounts(game.Server, "ann", "bob");
        Open(game, "ann");
        string ui = game.Show("unionPanel");
        // Accounts made together share the first guild, named 公会1.
        Assert.Contains("Text [Text \"公会1\"]", game.Show("TitlePanel/UnionName"));
        // Two members out of 20 places.
        Assert.Contains("Text [Text \"2/20\"]", ui);
        // ann, first to ask, is the president and online; the expected newlines and indentation
        // are those of the dump, so the four texts must be one row in this order.
        Assert.Contains("NickNameTxt [Text \"ANN\"]\n              CareerTxt [Text \"会长\"]\n              ActivityNumTxt [Text \"0\"]\n              LastStateTxt [Text \"在线\"]", ui);
        Assert.Contains("NickNameTxt [Text \"BOB\"]\n              CareerTxt [Text \"成员\"]", ui);
        // bob has never logged in, so he shows as online 0 minutes ago.
        Assert.Contains("LastStateTxt [Text \"0分钟前在线\"]", ui);
    }

    [Fact]
    public void SigningInWorksOnceAndGivesEveryMemberAGift()
    {
        using var game = new GameHarness();
        Accounts(game.Server, "ann", "bob");
        Open(game, "ann");
        game.Do("click BottomPanel/SignButton");
        Assert.True(game.WaitFor("Text [Text \"已签到\"]"), game.Show("unionPanel") + game.Log);
        // Signing in adds one gift to open, shown on the gift button.
        Assert.True(game.WaitFor(() => game.Show("BottomPanel/GiftButton/Point").Contains("Text [Text \"1\"]")), game.Show("unionPanel") + game.Log);
        game.Do("click BottomPanel/SignButton");
        game.Step(10);
        // The second click added nothing: activity stays at 10.
        Assert.Contains("Text [Text \"10\"]", game.Show("TitlePanel/UnionActivity"));
        Assert.Equal(10, Member(game.Server, "ann").ActiveValue);
        // One sign-in gives each of the two members a gift.
        lock (game.Server.Lock) Assert.Equal(2, game.Server.Data.Guilds.Single().Gifts.Count);
        // The next member's sign-in gift is announced in every member's chat under its own giver.
        using var bob = new GameHarness(server: game.Server);
        Open(bob, "bob");
        bob.Do("click BottomPanel/SignButton");
        // Both clients must show bob's gift line, and neither shows one for ann's earlier sign-in.
        foreach (var member in new[] { game, bob })
        {
            Assert.True(member.WaitFor("BOB为全体成员送出了礼包"), member.Show("ChatPanel") + member.Log);
            Assert.DoesNotContain("ANN为全体成员送出了礼包", member.Show("ChatPanel"));
        }
    }

    [Fact]
    public void AGiftAddsItsGoldAndDiamonds()
    {
        using var game = new GameHarness();
        Accounts(game.Server, "ann");
        Open(game, "ann");
        game.Do("click BottomPanel/SignButton");
        // The gift button's Point appears once the sign-in gift is there.
        Assert.True(game.WaitFor(() => game.Show("BottomPanel/GiftButton").Contains("Point")), game.Show("unionPanel") + game.Log);
        game.Do("click BottomPanel/GiftButton");
        Assert.True(game.WaitFor("RewardPanel"), game.Show() + game.Log);
        Assert.Contains("Text [Text \"100\"]", game.Show("RewardPanel/Gold"));
        Assert.Contains("Text [Text \"20\"]", game.Show("RewardPanel/Diamond"));
        // Gold 1000 + 100 = 1100; diamonds 0 + 20.
        lock (game.Server.Lock) Assert.Equal((1100, 20), (game.Server.Data.Accounts["ann"].GoldCoin, game.Server.Data.Accounts["ann"].Diamond));
    }

    [Fact]
    public void ThePresidentRenamesTheGuildForDiamonds()
    {
        using var game = new GameHarness();
        Accounts(game.Server, "ann");
        // 150 diamonds covers the rename's 100.
        lock (game.Server.Lock) game.Server.Data.Accounts["ann"].Diamond = 150;
        Open(game, "ann");
        game.Do("click TitlePanel/RenameBtn");
        Assert.True(game.WaitFor("ChangeNamePanel"), game.Show() + game.Log);
        string typed = game.Do("type ChangeNamePanel/Panel/InputField 花果山");
        // Do returns "" when the typing succeeds; otherwise its text is the failure message.
        Assert.True(typed == "", typed);
        game.Do("click ChangeNamePanel/Panel/Enter");
        Assert.True(game.WaitFor(() => game.Show("TitlePanel/UnionName").Contains("花果山")), game.Show() + game.Log);
        // 150 − 100 = 50 left.
        lock (game.Server.Lock) Assert.Equal(50, game.Server.Data.Accounts["ann"].Diamond);
    }

    [Fact]
    public void ChatReachesEveryMemberOnlineMasked()
    {
        using var ann = new GameHarness();
        Accounts(ann.Server, "ann", "bob");
        using var bob = new GameHarness(server: ann.Server);
        Open(ann, "ann");
        Open(bob, "bob");
        // Two banned words, one of them in mixed case with a full-width letter.
        ann.Do("type ChatPanel/InputField hello 傻逼 and ＦUCK");
        ann.Do("click ChatPanel/Button");
        // Each banned word becomes one asterisk per character: 傻逼 gives 2, ＦUCK gives 4.
        string line = "[ANN]</color>:hello ** and ****"; // every banned word, whatever its case or width
        Assert.True(ann.WaitFor(line), ann.Show("ChatPanel") + ann.Log);
        Assert.True(bob.WaitFor(line), bob.Show("ChatPanel") + bob.Log);
    }

    [Fact]
    public void ThePresidentKicksALongOfflineMember()
    {
        using var game = new GameHarness();
        Accounts(game.Server, "ann", "bob");
        Open(game, "ann");
        // The offline time is kept as a tick count string; 5 days back makes bob kickable.
        lock (game.Server.Lock) Member(game.Server, "bob").DownLineTime = DateTime.Now.AddDays(-5).Ticks.ToString();
        game.Do("click unionPanel/ReturnBtn");
        // The window is opened again to read the changed member data.
        game.Do("click MainPanel/Union");
        Assert.True(game.WaitFor("KickBtn"), game.Show("unionPanel") + game.Log);
        Assert.Contains("LastStateTxt [Text \"5天前在线\"]", game.Show("unionPanel"));
        game.Do("click KickBtn");
        Assert.True(game.WaitFor("ComfirmBtn"), game.Show() + game.Log);
        game.Do("click Frame/ComfirmBtn");
        // The member count drops to 1 of 20.
        Assert.True(game.WaitFor("Text [Text \"1/20\"]"), game.Show("unionPanel") + game.Log);
        Assert.DoesNotContain("NickNameTxt [Text \"BOB\"]", game.Show("unionPanel"));
        Assert.Contains("BOB被踢出了公会", game.Show("ChatPanel"));
        // The server removed bob from every guild.
        Assert.Null(Member(game.Server, "bob"));
    }

    [Fact]
    public void APlainMemberCannotKick()
    {
        using var game = new GameHarness();
        Accounts(game.Server, "ann", "bob");
        Open(game, "bob");
        // Asked directly, past the window: bob is a plain member, so the server refuses.
        game.Instance("UnionMgr").UnionKickMember("ann");
        Assert.True(game.WaitFor(() => game.Log.Contains("踢人失败")), game.Log);
        Assert.NotNull(Member(game.Server, "ann"));
    }

    [Fact]
    public void ASecondBossFightIsRefusedWithoutDiamonds()
    {
        using var game = new GameHarness();
        Accounts(game.Server, "ann");
        Open(game, "ann");
        // One fight already used today, so the next costs diamonds.
        lock (game.Server.Lock) Member(game.Server, "ann").BossFightCount = 1;
        game.Do("click unionPanel/ReturnBtn");
        game.Do("click MainPanel/Union");
        Assert.True(game.WaitFor("NickNameTxt"), game.Show() + game.Log);
        game.Do("click ContainPanel/TabPanel/UnionActivityTabBtn");
        game.Do("click UnionBossItem/FightBtn");
        Assert.True(game.WaitFor("TipTxt [Text \"是否花费20钻石再次挑战?\"]"), game.Show() + game.Log);
        game.Do("click Frame/ComfirmBtn");
        // The account has no diamonds.
        Assert.True(game.WaitFor("TipTxt [Text \"钻石不足\"]"), game.Show() + game.Log);
        // The count is unchanged and no battle starts.
        Assert.Equal(1, Member(game.Server, "ann").BossFightCount);
        Assert.DoesNotContain("BattlePanel", game.Show());
    }

    [Fact]
    public void TurningToAnotherGuildFromTheRanking()
    {
        using var ann = new GameHarness();
        Accounts(ann.Server, "ann");
        // ann takes guild 1 before cat exists, so cat gets a guild of his own.
        Open(ann, "ann");
        Accounts(ann.Server, "cat");
        using var cat = new GameHarness(server: ann.Server);
        Open(cat, "cat");
        Assert.Contains("Text [Text \"公会2\"]", cat.Show("TitlePanel/UnionName"));
        cat.Do("click BottomPanel/UnionRankBtn");
        Assert.True(cat.WaitFor("UnionNameTxt [Text \"公会1\"]"), cat.Show() + cat.Log);
        // The button on guild 1's row turns cat to that guild.
        cat.Do("click UnionRank/Scroll View/Viewport/Content/Item/Button");
        Assert.True(cat.WaitFor(() => cat.Show("TitlePanel/UnionName").Contains("公会1")), cat.Show() + cat.Log);
        // ann's open window lists the new member.
        Assert.True(ann.WaitFor("NickNameTxt [Text \"CAT\"]"), ann.Show("unionPanel") + ann.Log);
        Assert.Equal(1, Member(ann.Server, "cat").GuildID);
    }

    [Fact]
    public void ARankingRowShownAgainAsJoinedNoLongerTurnsToTheGuildItShowedBefore()
    {
        using var ann = new GameHarness();
        Accounts(ann.Server, "ann");
        Open(ann, "ann");
        Accounts(ann.Server, "cat");
        using var cat = new GameHarness(server: ann.Server);
        Open(cat, "cat");
        cat.Do("click BottomPanel/UnionRankBtn");
        string row = "UnionRank/Scroll View/Viewport/Content/Item";
        Assert.True(cat.WaitFor(() => cat.Show(row).Contains("UnionNameTxt [Text \"公会1\"]")), cat.Show() + cat.Log);
        // 公会2 takes the lead, and the list comes again (as after a reconnect's login)
        lock (cat.Server.Lock) Member(cat.Server, "cat").ActiveValue = 10;
        cat.Instance("RankMgr").RequestUnionRank();
        Assert.True(cat.WaitFor(() => cat.Instance("RankMgr").UnionRankingData[0].Name == "公会2"), cat.Log);
        cat.Do("click rankPanel/Container/TabPanel/UnionRankTabBtn");
        // The first row is now cat's own guild, shown as joined.
        Assert.True(cat.WaitFor(() => cat.Show(row).Contains("[Text \"已加入\"]")), cat.Show() + cat.Log);
        cat.Do("click " + row + "/Button");
        cat.Do("wait 1");
        Assert.Contains("rankPanel", cat.Show());
        // The click did nothing: cat stays in the ranking and out of guild 1.
        Assert.NotEqual(1, Member(cat.Server, "cat").GuildID);
    }

    // The fight button, off once the day's fights are used, comes on again with the new day's count.
    [Fact]
    public void ANewDaysBossFightIsOfferedInTheOpenWindow()
    {
        using var game = new GameHarness();
        Accounts(game.Server, "ann");
        Open(game, "ann");
        lock (game.Server.Lock) Member(game.Server, "ann").BossFightCount = 1;
        game.Do("click unionPanel/ReturnBtn");
        game.Do("click MainPanel/Union");
        Assert.True(game.WaitFor("NickNameTxt"), game.Show() + game.Log);
        Activity(game);
        // With today's one fight used, the fight button is off.
        Assert.Contains("FightBtn [Button disabled]", game.Show("UnionBossItem"));
        lock (game.Server.Lock) game.Server.Data.Guilds.Single().Day = ""; // the day turns: the counts start again
        game.Instance("UnionMgr").ReqUnionInfo();
        // The refreshed info carries the new day's count of 0.
        Assert.True(game.WaitFor(() => game.Instance("UnionMgr").MineUnionInfo.BossFightCount == 0), game.Log);
        Activity(game);
        // The button comes on without closing the window.
        Assert.Contains("FightBtn [Button]", game.Show("UnionBossItem"));
    }

    // The guild window's activity tab, with the bosses shown.
    static void Activity(GameHarness game)
    {
        game.Do("click ContainPanel/TabPanel/UnionActivityTabBtn");
        // The tab is ready once a boss name shows.
        Assert.True(game.WaitFor("BossName"), game.Show() + game.Log);
    }

    // The hero fights a while, then takes a fatal blow and one more: the battle ends and the damage dealt is sent.
    static void FightAndFall(GameHarness game)
    {
        Assert.True(game.WaitFor("BattlePanel"), game.Show() + game.Log);
        // Lets the battle run a while before the blows.
        game.Step(150);
        var hero = game.Instance("SceneManager").Hero;
        // Waits for Protecting to turn off before the blows are dealt.
        Assert.True(game.WaitFor(() => !hero.Protecting), game.Log);
        // MaxHP in one blow is fatal.
        hero.Damage(hero.MaxHP);
        hero.Damage(1); // another hit in the same step: the hero has fallen once, and the damage goes once
        Assert.True(game.WaitFor("DamageTipTxt"), game.Show() + game.Log);
        // The damage report is sent exactly once, matched in the log case-insensitively.
        Assert.Single(Regex.Matches(game.Log, "damagevalue", RegexOptions.IgnoreCase));
    }

    static string Slider(int hp, int max)
    {
        // The HP ratio with at most 3 decimals: 19000 of 20000 gives "[Slider 0.95]", and 1 of 3
        // gives "0.333".
        return "[Slider " + ((float)hp / max).ToString("0.###") + "]";
    }

    [Fact]
    public void AGuildBossBattleEndsWithTheDamageSeenByEveryMember()
    {
        using var ann = new GameHarness();
        Accounts(ann.Server, "ann", "bob");
        using var bob = new GameHarness(server: ann.Server);
        Open(bob, "bob");
        // bob's activity tab is open before ann fights, so the boss's new HP reaches a shown
        // window.
        Activity(bob);
        Open(ann, "ann");
        Activity(ann);
        ann.Do("click UnionBossItem/FightBtn");
        FightAndFall(ann);
        int hp;
        lock (ann.Server.Lock) hp = ann.Server.Data.Guilds.Single().Bosses[0].CurrentHp;
        // The boss took some damage but was not killed.
        Assert.InRange(hp, 1, 19999);
        string result = ann.Show("unionbossresultPanel");
        // Damage dealt = 20000 − remaining HP.
        Assert.Contains("DamageTipTxt [Text \"" + (20000 - hp) + "\"]", result);
        // ann is first in the rank, as the only member with damage.
        Assert.Contains("RankTipTxt [Text \"1\"]", result);
        // Activity is damage / 10 in integer division: hp 18765 gives damage 1235 and activity
        // 123.
        Assert.Contains("ActivityTipTxt [Text \"" + (20000 - hp) / 10 + "\"]", result);
        Assert.True(bob.WaitFor("BossHp " + Slider(hp, 20000)), bob.Show("UnionBossItem") + bob.Log);
    }

    // The members' boss damage so far (ann's too) set on the server; ann opens the guild again to see it, and starts the boss fight.
    static void BossFight(GameHarness game, params (string name, int damage)[] members)
    {
        // The accounts are made before ann's first Open, so they all join guild 1.
        Accounts(game.Server, members.Select(m => m.name).ToArray());
        Open(game, "ann");
        // Damage is set after the guild info was loaded; the window is opened again below to read
        // it.
        lock (game.Server.Lock) foreach (var m in members) Member(game.Server, m.name).BossFightDamage = m.damage;
        game.Do("click unionPanel/ReturnBtn");
        game.Do("click MainPanel/Union");
        Assert.True(game.WaitFor("NickNameTxt"), game.Show() + game.Log);
        Activity(game);
        game.Do("click UnionBossItem/FightBtn");
        // The fight's rank list is up once a rank number shows.
        Assert.True(game.WaitFor("RankNumTxt"), game.Show() + game.Log);
    }

    // The names on the boss fight's rank list, in order, once the game's clock has gone on some seconds (it refreshes 1 s after it opens, then every 10 s).
    static string Ranks(GameHarness game, float seconds)
    {
        // Reads UnityEngine.Time.time by reflection from the assembly that holds Main's base type.
        var time = game.GameType("Main").BaseType.Assembly.GetType("UnityEngine.Time").GetProperty("time");
        float end = (float)time.GetValue(null) + seconds;
        // Waits on the game's own clock; 60 is passed as WaitFor's limit.
        Assert.True(game.WaitFor(() => (float)time.GetValue(null) >= end, 60), game.Log);
        // Joins the listed names in order, as "BOB,CAT".
        return string.Join(",", Regex.Matches(game.Show("unionbossrankPanel"), "UserNameTxt \\[Text \"(\\w+)\"\\]").Select(m => m.Groups[1].Value));
    }

    // ann hits the boss in the fight (once it has come on).
    static void Hit(GameHarness game, int damage)
    {
        var boss = game.Instance("SceneManager").Monster;
        // The boss cannot be hit until it leaves StatePreState.
        Assert.True(game.WaitFor(() => boss.state.ToString() != "StatePreState"), game.Log);
        // The damage is dealt straight to the boss.
        boss.Damage(damage);
    }

    [Fact]
    public void TheBossRankTakesTheFighterInByItsDamageAndDropsTheLast()
    {
        using var game = new GameHarness();
        BossFight(game, ("ann", 0), ("bob", 50000), ("cat", 40000), ("dan", 30000), ("eve", 10000), ("fay", 5000));
        // Only five are listed: ann, with 0, is left out.
        Assert.Equal("BOB,CAT,DAN,EVE,FAY", Ranks(game, 2));
        Hit(game, 15000);
        // ann's 15000 goes between DAN's 30000 and EVE's 10000, and FAY's 5000 drops off the five.
        Assert.Equal("BOB,CAT,DAN,ANN,EVE", Ranks(game, 10.5f));
        Assert.Equal("BOB,CAT,DAN,ANN,EVE", Ranks(game, 10.5f)); // the fighter stays put above a lower member
    }

    [Fact]
    public void TheBossRankMovesTheFighterUpPastEveryLowerMember()
    {
        using var game = new GameHarness();
        BossFight(game, ("ann", 1000), ("bob", 5000), ("cat", 3000), ("dan", 500));
        // ann's 1000 sits between CAT's 3000 and DAN's 500.
        Assert.Equal("BOB,CAT,ANN,DAN", Ranks(game, 2));
        Hit(game, 6000);
        // With 6000 dealt, ann passes BOB's 5000 whether or not her earlier 1000 is added.
        Assert.Equal("ANN,BOB,CAT,DAN", Ranks(game, 10.5f));
    }

    [Fact]
    public void AGuildFightAttacksTheMatchedGuildsBoss()
    {
        using var ann = new GameHarness();
        Accounts(ann.Server, "ann");
        Open(ann, "ann");
        Activity(ann);
        Accounts(ann.Server, "cat");
        using var cat = new GameHarness(server: ann.Server);
        // cat's guild 2 is matched against ann's guild 1.
        Open(cat, "cat");
        Activity(cat);
        Assert.Contains("Name [Text \"公会1\"]", cat.Show("UnionBattleItem/OtherBossHp"));
        cat.Do("click UnionBattleItem/FightBtn");
        FightAndFall(cat);
        int hp;
        // Guild 1's fight boss, out of 30000 HP.
        lock (ann.Server.Lock) hp = ann.Server.Data.Guilds.First().Fight.CurrentHp;
        Assert.InRange(hp, 1, 29999);
        Assert.Contains("DamageTipTxt [Text \"" + (30000 - hp) + "\"]", cat.Show("unionbossresultPanel"));
        // ann sees her own guild's boss HP fall.
        Assert.True(ann.WaitFor("MineBossHp " + Slider(hp, 30000)), ann.Show("UnionBattleItem") + ann.Log);
    }

    // Logging out empties the member list: a fight's damage then comes for a member not in it.
    [Fact]
    public void AGuildFightDamageReachesAMemberWhoLoggedOutAndIn()
    {
        using var ann = new GameHarness();
        Accounts(ann.Server, "ann");
        Open(ann, "ann");
        // cat and dan share guild 2, made after ann took guild 1.
        Accounts(ann.Server, "cat", "dan");
        using var cat = new GameHarness(server: ann.Server);
        Open(cat, "cat");
        Activity(cat);
        using var dan = new GameHarness(server: ann.Server);
        Open(dan, "dan");
        Activity(dan);
        dan.Do("click unionPanel/ReturnBtn");
        dan.Do("click MainPanel/Btns/Setting");
        dan.Do("click settingPanel/LogOutBtn");
        dan.Login("dan", "secret1"); // back in the hall, the guild not opened again
        cat.Do("click UnionBattleItem/FightBtn");
        FightAndFall(cat);
        // dan, not in the member list, still gets the enemy boss's reduced HP.
        Assert.True(dan.WaitFor(() => dan.Instance("UnionMgr").m_enemyBoss.CurrentHp < 30000), dan.Log);
    }
}
