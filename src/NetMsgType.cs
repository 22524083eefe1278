namespace Cfg
{
    /// <summary>
    /// Keys of the story and skill messages: a C2S request (sent as short) is answered on the S2C key,
    /// its key plus one.
    /// </summary>
    public enum NetMsgType
    {
        C2S_GetHurdleLevel = 401,
        S2C_GetHurdleLevel = 402,
        C2S_GetUserRoleSkillList = 403,
        S2C_GetUserRoleSkillList = 404,
        C2S_SkillUpgrade = 405,
        S2C_SkillUpgrade = 406,
        C2S_BuySkillCount = 407,
        S2C_BuySkillCount = 408,
        C2S_UseSkill = 409,
        S2C_UseSkill = 410,
    }
}
