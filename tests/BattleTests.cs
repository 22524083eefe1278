// The battle: from SelectStoryWindow's StartGame to the result (hero, boss, bullets, pickups, bomb, pause, relive, finale).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Contract.Entity;
using Xunit;

public class BattleTests
{
    // Logs "monk" in (past the tutorial, playing role with skill selected), opens stage 1001 with the items clicked and
    // starts it; returns once the fight is on.
    static GameHarness Fight(int gold = 1000, int skillNum = 0, int role = 10001, int skill = 50002, params int[] items) => Fight(1, gold, skillNum, role, skill, items);

    // Opens the story level given (level 2, 高老庄, with a pass of 1001); past level 1 the battle runs without slow motion.
    static GameHarness Fight(int level, int gold, int skillNum, int role, int skill, int[] items)
    {
        var game = new GameHarness(level > 1 ? new Dictionary<string, object> { ["SlowSwitch"] = 0 } : null);
        lock (game.Server.Lock)
        {
            string pwd = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("secret1"))).ToLower();
            var monk = new Account { UserID = "monk", Pwd = pwd, Name = "唐僧", GuideStep = 2, GoldCoin = gold, SelectRole = role, HaveRole = role.ToString() };
            monk.RoleSkills.Add(new RoleSkillEntity { RoleID = role, SkillID = skill, Num = skillNum, Selected = true });
            if (level > 1) monk.Passes.Add(new PassInfoEntity { PassID = 1001, StarsNum = monk.StarsNum = 3, Remark = "1,1,1" });
            game.Server.Data.Accounts["monk"] = monk;
        }
        game.Login("monk", "secret1");
        Assert.True(game.WaitFor("MainPanel"), game.Show() + game.Log);
        game.Do("click MainPanel/Pass");
        Assert.True(game.WaitFor("StoryPanel"), game.Show() + game.Log);
        Assert.True(game.WaitFor(() => game.Instance("StoryMgr").IsStoryOpen(1000 + level)), game.Log);
        game.Step(10);
        game.Do("click StoryPanel/List/View/Content/" + level);
        Assert.True(game.WaitFor("SelectStoryPanel"), game.Show() + game.Log);
        foreach (int item in items) game.Do("click SelectStoryPanel/Panel/Items/" + item);
        game.Do("click SelectStoryPanel/Panel/StartGame");
        if (skillNum == 0) game.Do("click Frame/CancleBtn");
        Assert.True(game.WaitFor(() => Scene(game).Fighting, 10), game.Show() + game.Log);
        return game;
    }

    static dynamic Scene(GameHarness game) => game.Instance("SceneManager");
    static dynamic Hero(GameHarness game) => Scene(game).Hero;
    static int BossHp(GameHarness game) => game.Instance("MonsterManager").curHp;
    static Account Monk(GameHarness game) { lock (game.Server.Lock) return game.Server.Data.Accounts["monk"]; }

    static object Field(object o, string name)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null) return f.GetValue(o);
        }
        return null;
    }

    // The screen point (1280x720, origin bottom left) of a battle object's local position.
    static string Screen(dynamic localPosition) => (int)(localPosition.x + 640) + " " + (int)(localPosition.y + 360);

    // Moves the hero by dragging a finger from its place to the target (drags scale by 1.3 and go in steps of at most 150).
    static void DragHeroTo(GameHarness game, float x, float y)
    {
        for (int i = 0; i < 20; i++)
        {
            var p = Hero(game).m_trans.localPosition;
            float dx = (x - p.x) / 1.3f, dy = (y - p.y) / 1.3f;
            if (Math.Abs(dx) < 5 && Math.Abs(dy) < 5) return;
            float s = Math.Min(1, 150 / (float)Math.Sqrt(dx * dx + dy * dy));
            game.Do($"drag 640 360 {(int)(640 + dx * s)} {(int)(360 + dy * s)}");
        }
    }

    static dynamic Find(GameHarness game, string name) =>
        game.GameType("Main").BaseType.Assembly.GetType("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { name });

    // Lets the hero run into the boss until it falls (each contact after the protection time costs the boss's RushDamage).
    static void RunIntoBoss(GameHarness game)
    {
        for (int i = 0; i < 10 && !game.Show("BattlePanel/UI").Contains("Relive"); i++)
        {
            DragHeroTo(game, 250, 50);
            DragHeroTo(game, 100, 50);
            game.Step(100);
        }
        Assert.Contains("Relive", game.Show("BattlePanel/UI"));
        Assert.Equal(0, (int)Hero(game).CurrentHP);
    }

    // Kills the boss with the hero's shots and waits for the tapping finale.
    static void KillBoss(GameHarness game)
    {
        Assert.True(game.WaitFor(() => Scene(game).IsDyingState, 60), "boss hp " + BossHp(game) + game.Log);
    }

    [Fact]
    public void TheBattleOpensAndBothSidesFight()
    {
        using var game = Fight();
        string hud = game.Show("BattlePanel/UI");
        Assert.Contains("Name [Text \"牛魔王\"]", hud);
        Assert.Contains("GoldTxt [Text \"金币:0\"]", hud);
        Assert.DoesNotContain("Loading", game.Show("BattlePanel"));
        Assert.Equal(1f, (float)Field(game.Instance("BattleWindow"), "m_loadingSlider").value);
        Assert.True(game.WaitFor(() => BossHp(game) < 1000 && Hero(game).CurrentHP < 100, 30), game.Log);
        Assert.True((float)Field(game.Instance("BattleWindow"), "m_monsterHpImg").fillAmount < 1f);
        Assert.NotEqual("00:00", (string)Field(game.Instance("BattleWindow"), "m_timeTxt").text);
        Assert.Contains("[Skill] Casting Skill:2001", game.Log);
    }

    [Fact]
    public void TheHeroIsDraggedAndPicksUpTheCoinsOfAHitGiftPackage()
    {
        using var game = Fight();
        Assert.True(game.WaitFor(() => Find(game, "107(Clone)") != null, 20), game.Log);
        var pkg = Find(game, "107(Clone)").transform.localPosition;
        DragHeroTo(game, -560, pkg.y - Math.Sign(pkg.y) * 40);
        Assert.True(Math.Abs(Hero(game).m_trans.localPosition.x + 560) < 10, "the hero did not follow the finger");
        Assert.True(game.WaitFor(() => ((System.Collections.IList)Field(game.Instance("GoldManager"), "m_goldLst")).Count > 0, 20), game.Log);
        var coin = ((System.Collections.IList)Field(game.Instance("GoldManager"), "m_goldLst"))[0];
        game.Step(10);
        DragHeroTo(game, ((dynamic)coin).m_trans.localPosition.x, ((dynamic)coin).m_trans.localPosition.y);
        Assert.True(game.WaitFor(() => game.Instance("GoldManager").GoldNum > 0, 10), game.Log);
        Assert.Contains("GoldTxt [Text \"金币:" + game.Instance("GoldManager").GoldNum + "\"]", game.Show("BattlePanel/UI"));
    }

    // Waits for a floating item and follows it with the hero until it is picked up (it keeps drifting while the hero moves).
    static void PickFloatItem(GameHarness game, float wait, Func<bool> picked)
    {
        Assert.True(game.WaitFor(() => Find(game, "floatitem(Clone)") != null, wait), game.Log);
        for (int i = 0; i < 5 && !picked(); i++)
        {
            dynamic item = Find(game, "floatitem(Clone)");
            if (item == null) break;
            DragHeroTo(game, item.transform.localPosition.x - 20, item.transform.localPosition.y);
            game.WaitFor(picked, 1);
        }
        Assert.True(picked(), game.Log);
    }

    [Fact]
    public void FloatItemsGiveTheirBuffsToTheHero()
    {
        using var game = Fight(1000, 0, 10001, 50002, 1, 3);
        // The boss is given health enough to stand until the second item floats (its finale would stop the chase).
        foreach (dynamic stateHp in game.Instance("MonsterManager").m_mainMonsterHp.Values) stateHp.curHp = 100000;
        PickFloatItem(game, 20, () => (bool)Field(Hero(game), "m_isAttackSpeedUp"));
        Assert.Equal(0.125f, (float)Field(Hero(game), "m_attackSpeed"));
        // The shield floats later; while it lasts, running into the boss costs no health.
        PickFloatItem(game, 30, () => (bool)Hero(game).Shield);
        int hp = Hero(game).CurrentHP;
        for (int i = 0; i < 3; i++)
        {
            DragHeroTo(game, 250, 50);
            DragHeroTo(game, 100, 50);
        }
        Assert.True(Hero(game).Shield);
        Assert.Equal(hp, (int)Hero(game).CurrentHP);
    }

    [Fact]
    public void TheBombUsesASkillCountAndHurtsTheBoss()
    {
        using var game = Fight(1000, 2);
        game.Step(30);
        int hp = BossHp(game);
        game.Do("click BattlePanel/UI/Bomb/Btn");
        Assert.True(game.WaitFor(() => game.Log.Contains("boomDmaage"), 10), game.Log);
        Assert.True(BossHp(game) <= hp - 300, hp + " -> " + BossHp(game));
        Assert.Contains("Num [Text \"1\"]", game.Show("BattlePanel/UI/Bomb"));
        Assert.Equal(1, Monk(game).RoleSkills.Single(k => k.SkillID == 50002).Num);
    }

    [Fact]
    public void ShaSengHasHisOwnFormFromLoginAndHisStaffHitsHarder()
    {
        using var game = Fight(1000, 2, 10004, 50005);
        Assert.Equal("19003", (string)Hero(game).m_skillTrans.name);
        game.Do("click BattlePanel/UI/Bomb/Btn");
        // While 降妖宝杖 lasts, a staff (100) hits 30% harder.
        int hp = BossHp(game);
        Assert.True(game.WaitFor(() => hp - (hp = BossHp(game)) == 130, 10), game.Log);
    }

    [Fact]
    public void PauseShowsTheConditionsContinueResumesAndExitLeaves()
    {
        using var game = Fight();
        game.Do("click BattlePanel/UI/Pause");
        string pause = game.Show("BattlePanel/Pauses");
        Assert.Contains("Condition2 [Text \"收集35金币\"]", pause);
        Assert.Contains("Condition3 [Text \"1分30秒内通关\"]", pause);
        int hp = BossHp(game);
        game.Step(60);
        Assert.Equal(hp, BossHp(game));
        game.Do("click BattlePanel/Pauses/Continue");
        Assert.DoesNotContain("Pauses", game.Show("BattlePanel"));
        Assert.True(game.WaitFor(() => BossHp(game) < hp, 10), game.Log);
        game.Do("click BattlePanel/UI/Pause");
        game.Do("click BattlePanel/Pauses/Exit");
        game.Do("click Frame/ComfirmBtn");
        Assert.True(game.WaitFor(() => !game.Show().Contains("BattlePanel") && game.Show().Contains("StoryPanel")), game.Show() + game.Log);
    }

    [Fact]
    public void AFallenHeroBuysARelivePropAndFightsOn()
    {
        using var game = Fight();
        RunIntoBoss(game);
        Assert.Contains("[Text \"花费200金币复活", game.Show("BattlePanel/UI/Relive"));
        Assert.Contains("(未充值只能复活一次)\"]", game.Show("BattlePanel/UI/Relive"));
        game.Do("click BattlePanel/UI/Relive/Sure");
        Assert.True(game.WaitFor(() => Hero(game).CurrentHP == 100, 10), game.Log);
        Assert.DoesNotContain("Relive", game.Show("BattlePanel/UI"));
        Assert.Equal((800, 1), (Monk(game).GoldCoin, (int)Scene(game).ReliveCount));
        Assert.True(Scene(game).Fighting && !Scene(game).Pausing);
    }

    [Fact]
    public void ReliveIsRefusedWithoutTheGold()
    {
        using var game = Fight(100);
        RunIntoBoss(game);
        game.Do("click BattlePanel/UI/Relive/Sure");
        Assert.True(game.WaitFor("金币不足", 5), game.Show() + game.Log);
        Assert.Contains("Relive", game.Show("BattlePanel/UI"));
        Assert.Equal((100, 0), (Monk(game).GoldCoin, (int)Hero(game).CurrentHP));
    }

    [Fact]
    public void CancellingTheReliveLosesTheLevel()
    {
        using var game = Fight();
        RunIntoBoss(game);
        game.Do("click BattlePanel/UI/Relive/Cancel");
        Assert.True(game.WaitFor(() => !game.Show().Contains("BattlePanel") && game.Show().Contains("StoryPanel")), game.Show() + game.Log);
        Assert.Empty(Monk(game).Passes);
    }

    [Fact]
    public void TheFallenBossIsTappedToDeathAndTheVictoryGivesStars()
    {
        using var game = Fight();
        KillBoss(game);
        Assert.Contains("Dying", game.Show("BattlePanel/UI"));
        var boss = Scene(game).Monster.m_trans.localPosition;
        for (int i = 0; i < 3; i++)
        {
            var hero = Hero(game).m_trans.localPosition;
            game.Do("drag " + Screen(hero) + " " + Screen(boss));
            game.Do("drag " + Screen(boss) + " " + Screen(hero));
        }
        Assert.True(game.WaitFor("ResultPanel", 30), game.Show() + game.Log);
        string result = game.Show("ResultPanel");
        Assert.Equal(2, result.Split("Passed").Length - 1);
        var pass = Monk(game).Passes.Single();
        Assert.Equal((1001, 2, "1,0,1"), (pass.PassID, pass.StarsNum, pass.Remark));
        Assert.True(game.WaitFor(() => game.Show("ResultPanel/Panel/Gold").Contains("[Text \"" + game.Instance("GoldManager").GoldNum + "\"]")), game.Log);
        game.Do("click ResultPanel/Panel/Continue");
        Assert.True(game.WaitFor("StoryPanel"), game.Show() + game.Log);
        Assert.Contains("[Text \"2\"]", game.Show("StoryPanel/StarInfo"));
    }

    [Fact]
    public void ABossRevivedAfterAMissedFinaleIsHitAgainAndFalls()
    {
        using var game = Fight();
        KillBoss(game);
        // No ram in the finale's time: the boss comes back with some health, and the hero's shots bring it down again.
        Assert.True(game.WaitFor(() => !Scene(game).IsDyingState, 15), game.Log);
        Assert.True(BossHp(game) > 0);
        KillBoss(game);
    }

    // Coins falling off the screen go back to their pool once each, though their fall's tween would have lasted longer.
    [Fact]
    public void FallenCoinsGoBackToTheirPoolOnce()
    {
        using var game = Fight(2, 1000, 0, 10001, 50002, new int[0]);
        var vector2 = game.GameType("Main").BaseType.Assembly.GetType("UnityEngine.Vector2");
        game.Instance("GoldManager").GenGoldLeftScreen((dynamic)Activator.CreateInstance(vector2, 0f, 0f), 10);
        game.Step(300);
        var pool = ((System.Collections.IList)Field(game.Instance("GoldManager"), "m_s_pool")).Cast<object>().ToList();
        Assert.NotEmpty(pool);
        Assert.Equal(pool.Count, pool.Distinct().Count());
    }

    static List<object> Objects(GameHarness game) => ((System.Collections.IList)Scene(game).m_sceneObjList).Cast<object>().ToList();

    [Fact]
    public void GaoLaoZhuangRunsTheBossChainsItsTwinPartSummonsAndSceneSkill()
    {
        using var game = Fight(2, 1000, 0, 10001, 50002, new int[0]);
        dynamic boss = Scene(game).Monster;
        // The entry skill sets the claw (a twin part) on the boss's skeleton; the skill chain walks the boss down (path)
        // and back up a curve.
        Assert.True(game.WaitFor(() => boss.twinMonster.Count == 1, 10), game.Log);
        object claw = boss.twinMonster[0];
        Assert.True(game.WaitFor(() => boss.m_trans.localPosition.y < -140, 20), game.Log);
        Assert.True(game.WaitFor(() => boss.m_trans.localPosition.x < 200, 10), game.Log);
        // The claw hangs below the hero's line of fire: moved down, the hero shoots it off, then the boss when the path
        // brings it down. The boss's back skill plays its effects; the next stage's entry skill summons a minion in the
        // hero's line, which drops gift 2 (small and poison coins among them) when it falls.
        DragHeroTo(game, -325, -100);
        Assert.True(game.WaitFor(() => !Objects(game).Contains(claw) && boss.twinMonster.Count == 0, 20), game.Log);
        Func<List<int>> coins = () => ((System.Collections.IList)Field(game.Instance("GoldManager"), "m_goldLst")).Cast<dynamic>().Select(c => (int)c.goldCount).ToList();
        var seen = new HashSet<int>(); // the coins of the drop as they come, whichever are picked up or fall off meanwhile
        Assert.True(game.WaitFor(() => { seen.UnionWith(coins()); return seen.Contains(-5) && seen.Contains(1); }, 40), string.Join(",", seen) + game.Log);
        Assert.Contains("Skill 2104 Done", game.Log);
        Assert.Contains("Casting PreSkill:2105", game.Log);
        Assert.True(game.WaitFor(() => !Objects(game).Any(o => o.GetType().Name == "SummonMonster"), 20), game.Log);
        // The scene's static skill hurts a hero standing in it.
        DragHeroTo(game, -300, -300);
        int hp = Hero(game).CurrentHP;
        Assert.True(game.WaitFor(() => Hero(game).CurrentHP <= hp - 20, 10), hp + " -> " + Hero(game).CurrentHP);
        // The fallen boss's dying chain (destroy its claw if still there, then effects) runs before the tapping finale.
        DragHeroTo(game, -325, 135);
        KillBoss(game);
        Assert.True(game.Log.IndexOf("Skill 2106 Done") < game.Log.IndexOf("Skill 2107 Done"), game.Log);
    }

    static dynamic Skills(GameHarness game) => game.Instance("SkillManager");

    // The skill of that ID in use or pooled, cast by the given owner.
    static bool Casting(GameHarness game, int id, object owner)
    {
        var all = ((System.Collections.IList)Skills(game).usingSkillList).Cast<dynamic>().ToList();
        foreach (System.Collections.IList pool in Skills(game).SkillList.Values) all.AddRange(pool.Cast<dynamic>());
        return all.Any(s => s.skillID == id && s.owner == owner);
    }

    [Fact]
    public void GaoLaoZhuangsSceneSkillWaitsOutItsPreSwingAndTheBossCurvesFromWhereItStands()
    {
        using var game = Fight(2, 1000, 0, 10001, 50002, new int[0]);
        // The boss stands in its first stage, which runs 2001, the path down, 2002 and the curve back up.
        foreach (dynamic stateHp in game.Instance("MonsterManager").m_mainMonsterHp.Values) stateHp.curHp = 100000;
        dynamic boss = Scene(game).Monster;
        // A scene skill with a pre-swing: its animation plays every 2 seconds and it casts 2109 half a second into it.
        game.Instance("SceneSkillMgr").LoadFrontBackground(3002);
        dynamic sceneSkill = Find(game, "3002").GetComponent(game.GameType("DynamicSceneSkill"));
        sceneSkill.ActionName = "Play";
        sceneSkill.playDelta = 2f;
        sceneSkill.preDeltaTime = 0.5f;
        sceneSkill.transform.Find("Skeleton");
        int frames = 0;
        while (frames < 150 && !Casting(game, 2109, boss)) { game.Step(); frames++; }
        Assert.InRange(frames, 60, 90);
        // The curve is given 1.5 seconds: its first step leaves from where the path left the boss.
        Skills(game).m_skillinitData.GetSkillData(2103).Duration = 1.5f;
        var last = boss.m_trans.localPosition;
        float jump = 0;
        bool ran = false;
        Assert.True(game.WaitFor(() =>
        {
            var curve = ((System.Collections.IList)Skills(game).usingSkillList).Cast<object>().FirstOrDefault(s => ((dynamic)s).skillID == 2103);
            dynamic timer = curve == null ? null : Field(curve, "m_timer");
            bool running = timer != null && timer.isRunning;
            var p = boss.m_trans.localPosition;
            if (running) jump = Math.Max(jump, (float)Math.Sqrt((p.x - last.x) * (p.x - last.x) + (p.y - last.y) * (p.y - last.y)));
            ran |= running;
            last = p;
            return ran && !running;
        }, 60), game.Log);
        Assert.True(jump < 60, "the boss jumped " + jump);
    }

    [Fact]
    public void AnEffectIdSharingAnotherIdsPrefabIsPlayedByAnInstanceOfItsOwn()
    {
        using var game = Fight(2, 1000, 0, 10001, 50002, new int[0]);
        // The boss's first stage ends with its back skill (2104) playing effect 1, loaded then.
        Assert.True(game.WaitFor(() => Find(game, "effect1") != null, 30), game.Log);
        // A second effect ID on the same prefab (row 2 as row 1) is played by an instance of its own.
        var rows = (System.Collections.IDictionary)Field(game.Instance("EffectBaseManager"), "m_dataList");
        rows["2"] = rows["1"];
        game.Instance("EffectManager").playEffect(2, Hero(game).m_trans.localPosition);
        Assert.Equal(1, (int)game.Instance("EffectManager").GetUsingEffectCount(2));
    }

    // The battle's timers (and the game's others): a finish callback that starts its timer again has it fire again; a
    // repeat callback that removes its own timer leaves the next timer's count alone.
    [Fact]
    public void TimersRunOnWhenTheirCallbacksRestartOrRemoveThem()
    {
        using var game = new GameHarness();
        Type timerType = game.GameType("Timer");
        int restarted = 0, removing = 0, next = 0;
        dynamic again = null, self = null;
        again = Activator.CreateInstance(timerType, 0.1f, 1, (Action)(() => restarted++), (Action)(() => { if (restarted < 3) again.Start(); }));
        self = Activator.CreateInstance(timerType, 0.1f, 5, (Action)(() => { removing++; game.GameType("TimerManager").GetMethod("RemoveTimer").Invoke(null, new object[] { self }); }), null);
        dynamic other = Activator.CreateInstance(timerType, 0.1f, 3, (Action)(() => next++), null);
        again.Start();
        self.Start();
        other.Start();
        Assert.True(game.WaitFor(() => restarted == 3 && next == 3, 3), restarted + " " + next);
        game.Step(10);
        Assert.Equal((3, 1, 3), (restarted, removing, next));
    }
}
