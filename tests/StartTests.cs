using Xunit;

public class StartTests
{
    [Fact]
    public void Builds() { Assert.True(true); }
}
