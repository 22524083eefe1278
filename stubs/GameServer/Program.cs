// Stands in for the game server: runs the Server on 127.0.0.1:GAME_SERVER_PORT (default 5089), saving its accounts to GAME_SERVER_DATA.
using System;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        string portText = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        string dataFile = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
        var server = new Server(string.IsNullOrEmpty(portText) ? 5089 : int.Parse(portText),
            string.IsNullOrEmpty(dataFile) ? "gameserver-data.json" : dataFile);
        server.Start();
        Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);
        var stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        stop.WaitOne();
        server.Stop();
        return 0;
    }
}
