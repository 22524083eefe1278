namespace Contract.Hall
{
    /// <summary>
    /// Keys of the hall requests whose replies are listened for by number: each reply is the
    /// request's key plus one (SC_UpdateGuideStep 139 is answered on 140, SC_StartGame on 302).
    /// </summary>
    public enum ProtocolHall
    {
        SC_UpdateGuideStep = 139,
        SC_LuckDraw = 201,
        SC_StartEatBun = 203,
        SC_GetEatBun = 205,
        SC_WaterPipeStart = 207,
        SC_WaterPipeOver = 209,
        SC_VegetablesStart = 211,
        SC_VegetablesOver = 213,
        SC_RabbitStart = 215,
        SC_RabbitOver = 217,
        SC_FeedAnimalStart = 223,
        SC_FeedAnimalOver = 225,
        SC_GetActivityRanking = 227,
        SC_StartGame = 301,
        SC_GameOver = 303,
    }
}
