namespace Contract
{
    /// <summary>
    /// Keys of the hall server's replies and notices; a reply is its request's key plus one.
    /// </summary>
    public enum ToClientMsg
    {
        ResultRegister = 102,
        ResultLogin = 104,
        ResultRandomUserName = 106,
        ResultUpdateUserName = 110,
        ResultUserInfo = 112,
        ResultBuyRole = 116,
        ResultSelectRole = 118,
        ResultBuyProp = 120,
        ResultSwapGoods = 122,
        ResultGetTask = 124,
        ResultGetTaskAward = 126,
        UpdateTaskState = 128,
        ResultRanking = 130,
        ResultGuildRanking = 132,
        ResultCharge = 134,
    }
}
