using Xunit;
public class SmokeTest : GameTest
{
    [Fact]
    public void Starts()
    {
        StartGame();
        Play("click AgreeButton", "click StartButton");
        Assert.Contains("[scene] loaded Game (1)", TakeOutput());
    }
}
