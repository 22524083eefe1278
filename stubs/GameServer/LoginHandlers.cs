// Stands in for the game server's account service: register, login, logout, names, user info, viewed task items and the top-up (billing is absent: always unpaid).
using System;
using System.Collections.Generic;
using System.Linq;
using Contract;
using Contract.Entity;
using Contract.Hall;

public partial class Server
{
    static readonly string[] NameHeads = { "赵", "钱", "孙", "李", "周", "吴", "郑", "王", "冯", "陈", "褚", "卫", "蒋", "沈", "韩", "杨" };
    static readonly string[] NameTails = { "小白", "大力", "云飞", "无忌", "星河", "一刀", "不凡", "天行", "如风", "青山", "明月", "长歌" };
    readonly Random m_random = new Random();

    void RegisterLogin()
    {
        On<RegisterContract>((int)ToServerMsg.RegisterUser, (s, req) =>
        {
            var reply = new ResultRegisterContract();
            if (Data.Accounts.ContainsKey(req.UserID)) reply.Result = 1;
            else Data.Accounts[req.UserID] = new Account { UserID = req.UserID, Pwd = req.Pwd };
            Send(s, (int)ToClientMsg.ResultRegister, reply);
        });
        On<LoginContract>((int)ToServerMsg.ReqLogin, (s, req) =>
        {
            var reply = new LoginResultContract();
            Account a;
            if (!Data.Accounts.TryGetValue(req.UserID, out a)) reply.Result = 1;
            else if (a.Pwd != req.Pwd) reply.Result = 2;
            else
            {
                s.Account = a;
                reply.UserInfo = a.ToUserEntity();
                reply.RoleSkillList.AddRange(RoleSkills(a));
                reply.CurrentTime = DateTime.UtcNow.Ticks.ToString();
            }
            Send(s, (int)ToClientMsg.ResultLogin, reply);
        });
        On((int)ToServerMsg.DesLogin, s => s.Account = null);
        On((int)ToServerMsg.ReqCreateUserName, s =>
        {
            string name;
            do name = NameHeads[m_random.Next(NameHeads.Length)] + NameTails[m_random.Next(NameTails.Length)];
            while (Data.Accounts.Values.Any(o => o.Name == name));
            Send(s, (int)ToClientMsg.ResultRandomUserName, new ResultCreateUserNameContract { UserName = name });
        });
        On<UpdateUserNameContract>((int)ToServerMsg.ReqUpdateUserName, (s, req) =>
        {
            var a = s.Account;
            if (a == null) return;
            var reply = new ResultUpdateUserNameContract();
            // The first name (a new role's) is free; a rename costs the diamonds of prop 106.
            int price = a.Name == "" ? 0 : Singleton<PropBaseManager>.instance.Find(106).Diamond;
            if (Data.Accounts.Values.Any(o => o != a && o.Name == req.Name)) reply.Result = 2;
            else if (a.Diamond < price) reply.Result = 1;
            else
            {
                a.Diamond -= price;
                a.Name = req.Name;
            }
            reply.Name = a.Name;
            reply.Diamond = a.Diamond;
            Send(s, (int)ToClientMsg.ResultUpdateUserName, reply);
        });
        On((int)ToServerMsg.ReqUserInfo, s =>
        {
            if (s.Account == null) return;
            SendUserInfo(s);
        });
        On<SeeTaskItemContract>((int)ToServerMsg.SeeTaskItem, (s, req) => TrackTask(s, "See" + req.Type));
        On<ChargeContract>((int)ToServerMsg.ReqCharge, (s, req) =>
        {
            if (s.Account == null) return;
            // Billing is not here: no payment is ever taken, so the answer is always unpaid.
            Send(s, (int)ToClientMsg.ResultCharge, new ResultChargeContract { Result = 1, UserInfo = s.Account.ToUserEntity() });
        });
    }

    /// <summary>
    /// The skills of all the account's roles, made on first use from RoleBase.SpecialSkill ("a|b"):
    /// the first skill selected at Lv 0, the others locked (Lv -1).
    /// </summary>
    public List<RoleSkillEntity> RoleSkills(Account a)
    {
        foreach (var role in a.HaveRole.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse))
        {
            if (a.RoleSkills.Any(k => k.RoleID == role)) continue;
            var row = Singleton<RoleBaseManager>.instance.Find(role);
            if (row == null || string.IsNullOrEmpty(row.SpecialSkill)) continue;
            var ids = row.SpecialSkill.Split('|');
            for (int i = 0; i < ids.Length; i++)
            {
                a.RoleSkills.Add(new RoleSkillEntity { RoleID = role, SkillID = int.Parse(ids[i]), Lv = i == 0 ? 0 : -1, Selected = i == 0 });
            }
        }
        return a.RoleSkills;
    }
}
