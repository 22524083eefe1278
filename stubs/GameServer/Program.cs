// The game server stand-in: answers what the client sends, from accounts kept in memory.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
