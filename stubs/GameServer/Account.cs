// Stands in for the game server's player record: what the server keeps for one account (UserEntity's fields plus the areas' state).
using System.Collections.Generic;
using Contract.Entity;

public class Account
{
    /// <summary>The role every new account owns and plays.</summary>
    public const int FirstRole = 10001;

    public string UserID = "";
    /// <summary>The MD5 text the client sends.</summary>
    public string Pwd = "";
    public string Name = "";
    public int GoldCoin = 1000;
    public int Diamond = 0;
    public int SelectRole = FirstRole;
    public string HaveRole = FirstRole.ToString();
    public int Strength = 30;
    public int MaxStrength = 30;
    public int StarsNum;
    public int BuyStrengthNum;
    public int MaxSkill;
    public int GuideStep;
    public string NextBunTime = "";
    /// <summary>Real money paid; only billing (absent here) or a test sets it.</summary>
    public int Money;
    /// <summary>The skills of the owned roles (see Server.RoleSkills).</summary>
    public List<RoleSkillEntity> RoleSkills = new List<RoleSkillEntity>();
    /// <summary>The stages passed (normal and elite), with their stars and conditions met ("1,0,1").</summary>
    public List<PassInfoEntity> Passes = new List<PassInfoEntity>();
    /// <summary>The current task (Server.Tasks) and the tracked actions done toward it.</summary>
    public int TaskID = 1;
    public int TaskProgress;
    /// <summary>Activity hall: an eat started and not yet got, the score game (Activity id) started and not yet over, best scores by Activity id.</summary>
    public bool BunStarted;
    public int Playing;
    public Dictionary<int, int> BestScores = new Dictionary<int, int>();

    public UserEntity ToUserEntity()
    {
        return new UserEntity
        {
            UserID = UserID, Name = Name, GoldCoin = GoldCoin, Diamond = Diamond, SelectRole = SelectRole,
            HaveRole = HaveRole, Strength = Strength, MaxStrength = MaxStrength, StarsNum = StarsNum,
            BuyStrengthNum = BuyStrengthNum, MaxSkill = MaxSkill, GuideStep = GuideStep, NextBunTime = NextBunTime,
            Money = Money,
        };
    }
}
