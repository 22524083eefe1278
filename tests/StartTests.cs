/*
 * Two start-up checks: the login screen with a remembered account name and its register switch,
 * and TableUtility reading a binary table built in memory. The table holds a header of key,
 * separator, column types and column names, then two rows: one filled, one empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartOpensTheLoginScreen()
    {
        // The saved CurrentAccount fills the account input.
        using var game = new GameHarness(new Dictionary<string, object> { ["CurrentAccount"] = "tester" });
        Assert.True(game.WaitFor("Version [Text \"App.V:1.0  Src.V1803241514\"]"), game.Show() + game.Log);
        Assert.Contains("AccountInput [InputField \"tester\"]", game.Show("LoginPanel"));
        Assert.DoesNotContain("regPanel", game.Show("LoginPanel"));

        game.Do("click logPanel/Register");

        // The register panel appears only after the Register click.
        Assert.Contains("regPanel", game.Show("LoginPanel"));
    }

    /// <summary>
    /// Field names and types match the column names and types written in the table header below.
    /// </summary>
    public class Row
    {
        public readonly string Name;
        public readonly int Count;
        public readonly short Flag;
        public readonly float Scale;
        public readonly List<string> Parts;
        public readonly List<int> Ids;
    }

    [Fact]
    public void TableUtilityReadsEveryColumnTypeToTheEndOfTheData()
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        // Each string is an Int32 byte count followed by its UTF-8 bytes.
        void Str(string s) { var b = Encoding.UTF8.GetBytes(s); w.Write(b.Length); w.Write(b); }
        // Header: "42", which Load is given as its last argument; "," as the separator used in the
        // list cells; then the types and the names, split by '|'.
        Str("42"); Str(","); Str("string|int|short|float|List<string>|List<int>"); Str("Name|Count|Flag|Scale|Parts|Ids");
        Str("1"); Str("一号"); w.Write(-7); w.Write((short)3); w.Write(1.5f); Str("a,b"); Str("10,20,30");
        // Empty strings and zeros; the empty list cells must give empty lists, not a list with one
        // blank item.
        Str("2"); Str(""); w.Write(0); w.Write((short)0); w.Write(0f); Str(""); Str("");
        var path = Path.GetTempFileName();
        File.WriteAllBytes(path, ms.ToArray());
        var rows = new Dictionary<string, Row>();

        bool loaded = TableUtility.instance.Load(path, ref rows, "42");

        File.Delete(path);
        Assert.True(loaded);
        // Rows are keyed by their first string, in file order.
        Assert.Equal(new[] { "1", "2" }, rows.Keys);
        var first = rows["1"];
        Assert.Equal(("一号", -7, (short)3, 1.5f), (first.Name, first.Count, first.Flag, first.Scale));
        Assert.Equal(new[] { "a", "b" }, first.Parts);
        Assert.Equal(new[] { 10, 20, 30 }, first.Ids);
        Assert.Empty(rows["2"].Parts);
        Assert.Empty(rows["2"].Ids);
    }
}
