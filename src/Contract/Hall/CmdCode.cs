namespace Contract.Hall
{
    /// <summary>
    /// Keys of the guild requests (sent as short). A reply comes on the key plus one (RequestUnionInfo
    /// 501 on 502); SendUnionChat and the two damage reports are answered by broadcasts on the key plus one.
    /// </summary>
    public enum CmdCode : short
    {
        RequestUnionInfo = 501,
        RequestUnionSign = 503,
        RequsetUpdateUnionName = 507,
        RequestUnionKickMember = 509,
        RequestTurnUnion = 513,
        SendUnionChat = 519,
        RequestUnionGiftList = 525,
        RequestUnionGift = 531,
        RequestUnionActivity = 533,
        RequestFightUnionBoss = 535,
        RequestBossDamageValue = 537,
        RequestFightMatchBoss = 543,
        RequestUnionFightDamage = 545,
    }
}
