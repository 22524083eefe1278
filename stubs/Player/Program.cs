// The host's part: stands in for the Unity player that runs a built game.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
