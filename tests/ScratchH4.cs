using Xunit; using Xunit.Abstractions;
public class ScratchH4
{
    readonly ITestOutputHelper o; public ScratchH4(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Reconnect()
    {
        using var game = new GameHarness();
        lock (game.Server.Lock) game.Server.Data.Accounts["erin"] = new Account { UserID = "erin", Pwd = "c4ca4238a0b923820dcc509a6f75849b", Name = "小红", GuideStep = 2 };
        game.Login("erin", "1");
        int port = game.Server.Port;
        game.Server.Stop();
        o.WriteLine("window " + game.WaitFor("reconnectPanel", 30));
        o.WriteLine(game.Show("reconnectPanel"));
        var s2 = new Server(port, game.DataFile); s2.Start();
        game.Do("click Frame/ComfirmBtn");
        o.WriteLine("closed " + game.WaitFor(() => !game.Show().Contains("reconnectPanel"), 10));
        game.Step(30);
        lock (s2.Lock) o.WriteLine("sessions " + s2.Sessions.Count + " logged " + (s2.Sessions.Count > 0 ? s2.Sessions[0].Account?.UserID : ""));
        o.WriteLine(game.Show());
        s2.Stop();
    }
    [Fact]
    public void LogOut()
    {
        using var game = new GameHarness();
        lock (game.Server.Lock) game.Server.Data.Accounts["erin"] = new Account { UserID = "erin", Pwd = "c4ca4238a0b923820dcc509a6f75849b", Name = "小红", GuideStep = 2 };
        game.Login("erin", "1");
        game.Do("click Btns/Setting");
        game.Step(5);
        game.Do("click LogOutBtn");
        game.Step(10);
        o.WriteLine(game.Show());
    }
}
