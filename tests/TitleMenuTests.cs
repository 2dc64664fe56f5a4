// T8: the Title menu through the Player.
using Xunit;

public class TitleMenuTests
{
    [Fact]
    public void StartShowsChoicesAndLocalLoadsTheLocalGame()
    {
        var output = PlayerProcess.Run(PlayerProcess.NewRoot(),
            "click LicenceCanvas/Yes", "screen", "click Canvas/MenuBackground/StartButton", "screen", "click Canvas/LocalButton", "wait 0.1", "screen");
        var parts = output.Split(new[] { "scene: " }, System.StringSplitOptions.None);
        Assert.Equal(4, parts.Length);
        Assert.Contains("Canvas/MenuBackground/StartButton/Text: Start", parts[1]);
        Assert.Contains("Canvas/MenuBackground/TitleText/Text0: Eye\\nMotion\\nTraining", parts[1]);
        Assert.DoesNotContain("Local", parts[1]);
        Assert.Contains("Canvas/LocalButton/Text: Local", parts[2]);
        Assert.Contains("Canvas/OnlineButton/Text: Online", parts[2]);
        Assert.DoesNotContain("StartButton", parts[2]);
        Assert.StartsWith("local_Game", parts[3]);
    }

    [Fact]
    public void DwellingThreeSecondsClicksAndEscapeQuits()
    {
        var output = PlayerProcess.Run(PlayerProcess.NewRoot(),
            "click LicenceCanvas/Yes", "enter Canvas/MenuBackground/StartButton", "wait 2.5", "screen", "wait 1", "screen", "key Escape", "screen");
        var parts = output.Split(new[] { "scene: " }, System.StringSplitOptions.None);
        Assert.Equal(3, parts.Length);
        Assert.DoesNotContain("LocalButton", parts[1]);
        Assert.Contains("Canvas/LocalButton/Text: Local", parts[2]);
        Assert.EndsWith("quit", output.Trim());
    }
}
