// One row of a mini-game leaderboard (ActivityRankingEntity as ActivityMgr keeps it).
public class ActRankData
{
    public readonly int Index;
    public readonly string UserID;
    public readonly string Name;
    public readonly int Score;

    public ActRankData(int index, string userID, string name, int score)
    {
        Index = index;
        UserID = userID;
        Name = name;
        Score = score;
    }
}
