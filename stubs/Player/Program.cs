// The host's part: stands in for the Unity player that runs a built game; typed commands come from standard input.
using System;
using System.Collections.Concurrent;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        var commands = new ConcurrentQueue<string>();
        bool ended = false;
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) commands.Enqueue(line);
            ended = true;
        }) { IsBackground = true };
        var session = new Player.Session(Console.Out, true);
        reader.Start();
        while (!session.Quit)
        {
            if (commands.TryDequeue(out var command))
            {
                var output = session.Run(command);
                if (output != "") Console.WriteLine(output.TrimEnd('\n'));
            }
            else if (ended) break;
            else session.Step(1);
        }
        return 0;
    }
}
