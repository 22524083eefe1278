// Registering, logging in and naming a new role through the game's own screens, against the server stand-in.
using System.Text.RegularExpressions;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// The stored password form is the lowercase hex of the MD5 of "secret1" (32 characters), so an
    /// account seeded with it accepts Login with "secret1".
    /// </summary>
    static readonly string Pwd = System.Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes("secret1"))).ToLower();

    [Fact]
    public void RegisterThenLogIn()
    {
        string data;
        // A fresh file under the temp directory gives the first server no accounts, and the second
        // harness reads what the first one saved.
        using (var game = new GameHarness(dataFile: System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".json")))
        {
            // Kept outside the using block so the second harness and the final delete reach the
            // same file.
            data = game.DataFile;
            game.Register("alice", "secret1");
            // A just registered account has no role name yet, so it lands on the role-naming
            // panel; on failure the screen dump and the log form the message.
            Assert.True(game.WaitFor("CreateRolePanel"), game.Show() + game.Log);
        }
        // A second game on a restarted server (same data file) logs in with the account.
        using (var game = new GameHarness(dataFile: data))
        {
            game.Login("alice", "secret1");
            Assert.True(game.WaitFor("CreateRolePanel"), game.Show() + game.Log);
            Assert.Equal("alice", (string)game.Instance("UserMgr").UserID);
        }
        System.IO.File.Delete(data);
    }

    [Fact]
    public void ALostLinkLogsBackInOnlyAPlayerStillLoggedIn()
    {
        using var game = new GameHarness();
        // Seeded with a name and GuideStep 2, so login goes straight to the hall instead of role
        // naming.
        lock (game.Server.Lock) game.Server.Data.Accounts["bob"] = new Account { UserID = "bob", Pwd = Pwd, Name = "BOB", GuideStep = 2 };
        game.Login("bob", "secret1");
        Assert.True(game.WaitFor("MainPanel"), game.Show() + game.Log);
        var server = game.Server;
        int port = server.Port;
        // Round 0 restarts the server while logged in and expects a reconnect, then logs out;
        // round 1 restarts it after the logout, when no reconnect may happen.
        for (int round = 0; round < 2; round++)
        {
            server.Stop();
            game.Do("wait 4");
            // Same port and data file, so the client's retries reach a server that still knows
            // bob.
            server = new Server(port, game.DataFile);
            server.Start();
            game.Do("wait 4");
            if (round == 0)
            {
                Assert.True(game.WaitFor(() => game.Log.Contains("Reconnect Success") && game.Show().Contains("MainPanel")), game.Show() + game.Log);
                game.Do("click MainPanel/Btns/Setting");
                game.Do("click settingPanel/LogOutBtn");
                Assert.True(game.WaitFor("logPanel"), game.Show() + game.Log);
            }
        }
        // Exactly one reconnect over both rounds: the logged-out client stayed on the login screen
        // in round 1.
        Assert.Equal(1, Regex.Matches(game.Log, "Reconnect Success").Count);
        Assert.Contains("LoginPanel", game.Show());
        Assert.DoesNotContain("MainPanel", game.Show());
        server.Stop();
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        using (var game = new GameHarness())
        {
            // No typed password hashes to "x", so bob is refused whatever is typed.
            lock (game.Server.Lock) game.Server.Data.Accounts["bob"] = new Account { UserID = "bob", Pwd = "x" };
            game.Do("type logPanel/AccountInput bob");
            game.Do("type logPanel/PwdInput wrongpw");
            game.Do("click logPanel/loginBt");
            Assert.True(game.WaitFor("账号或密码错误"), game.Show() + game.Log);
            Assert.Contains("LoginPanel", game.Show());
        }
    }

    [Fact]
    public void NewAccountNamesItsRole()
    {
        using (var game = new GameHarness())
        {
            game.Register("carol", "secret1");
            // Captures the input field's text; ".+" keeps the wait going until the panel has put a
            // non-empty name there.
            var field = new Regex("InputField \\[InputField \"(.+)\"\\]");
            Assert.True(game.WaitFor(() => field.IsMatch(game.Show("CreateRolePanel"))), game.Show() + game.Log);
            string name = field.Match(game.Show("CreateRolePanel")).Groups[1].Value;
            game.Do("click Panel/Enter");
            Assert.True(game.WaitFor(() => !game.Show().Contains("CreateRolePanel")), game.Show() + game.Log);
            Assert.Equal(name, (string)game.Instance("UserMgr").Name);
            // The accepted name is stored on the server's account as well as in the client.
            lock (game.Server.Lock) Assert.Equal(name, game.Server.Data.Accounts["carol"].Name);
        }
    }
}
