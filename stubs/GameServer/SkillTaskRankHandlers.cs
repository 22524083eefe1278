// Stands in for the game server's skill, task and ranking services: prices from the SkillUpgrade and BuySkill tables, tasks tracked per account, rankings from the accounts kept.
using System.Collections.Generic;
using System.Linq;
using Cfg;
using Contract;
using Contract.Entity;
using Contract.Hall;

public partial class Server
{
    /// <summary>The tasks given one after another: Kind is the tracked action that counts ("See" + SeeTaskItem type, "SkillUp", "BuySkill").</summary>
    class TaskDef
    {
        public int ID, Count, Gold, Strength, Diamond;
        public string Kind, Describe, Guide, Forward;
    }

    static readonly TaskDef[] Tasks =
    {
        new TaskDef { ID = 1, Kind = "See2", Count = 1, Gold = 100, Describe = "查看一次个人排行榜", Guide = "点击主界面的排行榜", Forward = "MainPanel/Rank" },
        new TaskDef { ID = 2, Kind = "See3", Count = 1, Strength = 5, Describe = "查看一次公会排行榜", Guide = "在排行榜中切换到公会排行", Forward = "MainPanel/Rank|rankPanel/Container/TabPanel/UnionRankTabBtn" },
        new TaskDef { ID = 3, Kind = "SkillUp", Count = 1, Gold = 200, Describe = "升级一次技能", Guide = "在技能界面升级技能", Forward = "MainPanel/Btns/Skill" },
        new TaskDef { ID = 4, Kind = "BuySkill", Count = 1, Diamond = 10, Describe = "购买一次技能次数", Guide = "在技能界面购买技能次数", Forward = "MainPanel/Btns/Skill" },
    };

    void RegisterSkillTaskRank()
    {
        On<SelectSkillContract>((int)NetMsgType.C2S_GetUserRoleSkillList, (s, req) =>
        {
            if (s.Account == null) return;
            var skill = Skill(s.Account, req.SkillID);
            var reply = new ResultSelectSkillContract { Result = (int)SelectSkillResult.FAILED };
            if (skill != null && skill.Lv >= 0)
            {
                foreach (var k in s.Account.RoleSkills.Where(k => k.RoleID == skill.RoleID)) k.Selected = k == skill;
                reply.Result = (int)SelectSkillResult.SUCCESS;
            }
            Send(s, (int)NetMsgType.S2C_GetUserRoleSkillList, reply);
        });
        On<SkillUpgradeContract>((int)NetMsgType.C2S_SkillUpgrade, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var skill = Skill(a, req.SkillID);
            var next = skill == null ? null : Singleton<SkillUpgradeBaseManager>.instance.Find(skill.SkillID, skill.Lv + 1);
            var reply = new ResultSkillUpgradeContract { Result = (int)SkillUpgradeResult.LIMITED };
            if (next == null) { } // not owned, or at the top level
            else if (req.Type == (int)MoneyType.Diamond ? a.Diamond < next.Diamond : a.GoldCoin < next.GoldCoin)
                reply.Result = (int)(req.Type == (int)MoneyType.Diamond ? SkillUpgradeResult.DIAMOND_ERR : SkillUpgradeResult.GOLD_ERR);
            else
            {
                if (req.Type == (int)MoneyType.Diamond) a.Diamond -= next.Diamond;
                else a.GoldCoin -= next.GoldCoin;
                skill.Lv++;
                reply.Result = (int)SkillUpgradeResult.SUCCESS;
            }
            Send(s, (int)NetMsgType.S2C_SkillUpgrade, reply);
            if (reply.Result == (int)SkillUpgradeResult.SUCCESS) TrackTask(s, "SkillUp");
        });
        On<BuySkillCountContract>((int)NetMsgType.C2S_BuySkillCount, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var skills = RoleSkills(a).Where(k => k.RoleID == req.RoleID).ToList();
            var reply = new ResultBuySkillCountContract { Result = (int)BuySkillCountResult.NOT_HAS_ROLE };
            if (skills.Count > 0)
            {
                int num = skills[0].Num;
                bool paid = a.Money > 0;
                // The first uses cost gold; a paid account buys up to 10, the later ones with diamonds (as SkillWindow shows).
                var price = Singleton<BuySkillBaseManager>.instance.Find(skills[0].SkillID, num + 1);
                bool byGold = num < 2 || !paid;
                if (num >= (paid ? 10 : 2) || price == null) reply.Result = (int)BuySkillCountResult.LIMITED;
                else if (byGold ? a.GoldCoin < price.GoldCoin : a.Diamond < price.Diamond)
                    reply.Result = (int)(byGold ? BuySkillCountResult.NOT_ENOUGH_GOLD : BuySkillCountResult.NOT_ENOUGH_DIAMOND);
                else
                {
                    if (byGold) a.GoldCoin -= price.GoldCoin;
                    else a.Diamond -= price.Diamond;
                    foreach (var k in skills) k.Num++;
                    reply.Result = (int)BuySkillCountResult.SUCCESS;
                }
            }
            Send(s, (int)NetMsgType.S2C_BuySkillCount, reply);
            if (reply.Result == (int)BuySkillCountResult.SUCCESS) TrackTask(s, "BuySkill");
        });
        On<UseSkillContract>((int)NetMsgType.C2S_UseSkill, (s, req) =>
        {
            if (s.Account == null) return;
            var skills = RoleSkills(s.Account).Where(k => k.RoleID == req.RoleID).ToList();
            var reply = new ResultUseSkillContract { Result = (int)UseSkillResult.NOT_HAS_ROLE };
            if (skills.Count > 0 && skills[0].Num <= 0) reply.Result = (int)UseSkillResult.NOT_ENOUGH;
            else if (skills.Count > 0)
            {
                foreach (var k in skills) k.Num--;
                reply.Result = (int)UseSkillResult.SUCCESS;
                reply.Count = skills[0].Num;
            }
            Send(s, (int)NetMsgType.S2C_UseSkill, reply);
        });

        On((int)ToServerMsg.ReqGetTask, s =>
        {
            if (s.Account == null) return;
            Send(s, (int)ToClientMsg.ResultGetTask, new ResultGetTaskContract { TaskInfo = TaskInfo(s.Account) });
        });
        On<GetTaskAwardContract>((int)ToServerMsg.GetTaskAward, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var task = Tasks.FirstOrDefault(t => t.ID == req.TaskID);
            var reply = new ResultGetTaskAwardContract { Result = 1 };
            if (task != null && task.ID == a.TaskID && a.TaskProgress >= task.Count)
            {
                a.GoldCoin += task.Gold;
                a.Strength += task.Strength;
                a.Diamond += task.Diamond;
                a.TaskID++;
                a.TaskProgress = 0;
                reply.Result = 0;
                reply.GoldCoin = a.GoldCoin;
                reply.Diamond = a.Diamond;
                reply.Strength = a.Strength;
                reply.TaskInfo = TaskInfo(a);
            }
            Send(s, (int)ToClientMsg.ResultGetTaskAward, reply);
            // The client takes the new totals from the user info.
            if (reply.Result == 0) SendUserInfo(s);
        });

        On((int)ToServerMsg.ReqRankingList, s =>
        {
            if (s.Account == null) return;
            var reply = new ResultGetRankingContract { UserIndex = -1 };
            var ranked = Data.Accounts.Values.Where(o => o.Name != "").OrderByDescending(o => o.StarsNum).Take(50).ToList();
            for (int i = 0; i < ranked.Count; i++)
            {
                reply.UserRankingList.Add(new UserRankingEntity { UserID = ranked[i].UserID, Name = ranked[i].Name, index = i + 1, ActiveValue = ranked[i].StarsNum });
                if (ranked[i] == s.Account) reply.UserIndex = i + 1;
            }
            Send(s, (int)ToClientMsg.ResultRanking, reply);
        });
    }

    RoleSkillEntity Skill(Account a, int skillID)
    {
        return RoleSkills(a).FirstOrDefault(k => k.SkillID == skillID);
    }

    /// <summary>The account's current task with its progress; past the last one, a task in state 2 (all received).</summary>
    static TaskEntity TaskInfo(Account a)
    {
        var task = Tasks.FirstOrDefault(t => t.ID == a.TaskID);
        if (task == null) return new TaskEntity { ID = a.TaskID, Describe = "", Guide = "", Forward = "", TaskState = (int)TaskEntityState.HaveReceivedMission };
        return new TaskEntity
        {
            ID = task.ID, Describe = task.Describe, Guide = task.Guide, Forward = task.Forward,
            Gold = task.Gold, Strength = task.Strength, Diamond = task.Diamond, TaskCount = task.Count,
            Count = a.TaskProgress,
            TaskState = (int)(a.TaskProgress >= task.Count ? TaskEntityState.CompleteMission : TaskEntityState.InMission),
        };
    }

    /// <summary>Counts a tracked action toward the current task and tells the client its new state.</summary>
    public void TrackTask(Session s, string kind)
    {
        var a = s.Account;
        var task = a == null ? null : Tasks.FirstOrDefault(t => t.ID == a.TaskID);
        if (task == null || task.Kind != kind || a.TaskProgress >= task.Count) return;
        a.TaskProgress++;
        var info = TaskInfo(a);
        Send(s, (int)ToClientMsg.UpdateTaskState, new NotityUpdateTaskStateContract { State = info.TaskState, ProcessNum = info.Count });
    }
}
