// Stands in for the game server's guild record: what the server keeps for one guild (Store.Guilds).
using System.Collections.Generic;
using Contract.Entity;

/// <summary>One guild as the server keeps it (Store.Guilds).</summary>
public class Guild
{
    public GuildEntity Info = new GuildEntity();
    public List<GuildMemberEntity> Members = new List<GuildMemberEntity>();
    /// <summary>The guild bosses (Type 1), fought in turn.</summary>
    public List<GuildBossEntity> Bosses = new List<GuildBossEntity>();
    /// <summary>The boss that stands for the guild in the guild fight (Type 2); the guild ranked just below attacks it.</summary>
    public GuildBossEntity Fight;
    /// <summary>Gifts not received yet; UserID is the receiver.</summary>
    public List<GuildGiftEntity> Gifts = new List<GuildGiftEntity>();
    public int LastGiftID;
    /// <summary>The day (yyyyMMdd) the sign-ins, fight counts and the fight boss's HP belong to.</summary>
    public string Day = "";
}
