namespace Contract
{
    /// <summary>
    /// Keys of the requests the client sends to the hall server. Each request that has an answer
    /// is one less than its reply key in ToClientMsg (ReqLogin 103 is answered on ResultLogin 104).
    /// </summary>
    public enum ToServerMsg
    {
        RegisterUser = 101,
        ReqLogin = 103,
        ReqCreateUserName = 105,
        DesLogin = 107,
        ReqUpdateUserName = 109,
        ReqUserInfo = 111,
        SeeTaskItem = 113,
        BuyRole = 115,
        SelectRole = 117,
        BuyProp = 119,
        SwapGoods = 121,
        ReqGetTask = 123,
        GetTaskAward = 125,
        ReqRankingList = 129,
        ReqGuildRanking = 131,
        ReqCharge = 133,
    }
}
