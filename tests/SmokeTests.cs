using Xunit;

public class SmokeTests : Play
{
    [Fact]
    public void NewGameOpensTheLobby()
    {
        NewGame();
        Assert.Equal("Main", UnityEngine.Host.CurrentScene);
        Assert.Equal("50", TextOf("UIManager.mainHpText"));
    }
}
