// T8: the Title menu through the Player.
using Xunit;

public class TitleMenuTests
{
    [Fact]
    public void StartShowsChoicesAndLocalLoadsTheLocalGame()
    {
        var output = PlayerProcess.Run(PlayerProcess.NewRoot(),
            "click LicenceCanvas/Yes", "screen", "click Canvas/MenuBackground/StartButton", "screen", "click Canvas/LocalButton", "wait 0.1", "screen");
        // Splitting on "scene: " gives the text before the first screen plus one part per screen
        // command, so these three screens make four parts.
        var parts = output.Split(new[] { "scene: " }, System.StringSplitOptions.None);
        Assert.Equal(4, parts.Length);
        Assert.Contains("Canvas/MenuBackground/StartButton/Text: Start", parts[1]);
        Assert.Contains("Canvas/MenuBackground/TitleText/Text0: Eye\\nMotion\\nTraining", parts[1]);
        // The first screen, taken after the terms are accepted, must show only the title and Start
        // button, with no Local choice yet.
        Assert.DoesNotContain("Local", parts[1]);
        Assert.Contains("Canvas/LocalButton/Text: Local", parts[2]);
        Assert.Contains("Canvas/OnlineButton/Text: Online", parts[2]);
        Assert.DoesNotContain("StartButton", parts[2]);
        // After the short wait, the third screen's scene name begins with local_Game.
        Assert.StartsWith("local_Game", parts[3]);
    }

    [Fact]
    public void ArrowBobsDwellingThreeSecondsClicksAndEscapeQuits()
    {
        var output = PlayerProcess.Run(PlayerProcess.NewRoot(), "click LicenceCanvas/Yes",
            "show Canvas/MenuBackground/Arrow", "wait 0.4", "show Canvas/MenuBackground/Arrow", "enter Canvas/MenuBackground/StartButton", "wait 2.5", "screen", "wait 1", "screen", "key Escape", "screen");
        var parts = output.Split(new[] { "scene: " }, System.StringSplitOptions.None);
        Assert.Equal(3, parts.Length);
        // Both show printouts come before the first screen, so they sit in parts[0]. Header lines
        // start with the path and a space.
        var arrow = System.Array.FindAll(parts[0].Split('\n'), l => l.StartsWith("Canvas/MenuBackground/Arrow "));
        Assert.Equal(2, arrow.Length);
        Assert.NotEqual(arrow[0], arrow[1]);   // the arrow bobs
        Assert.DoesNotContain("LocalButton", parts[1]);
        Assert.Contains("Canvas/LocalButton/Text: Local", parts[2]);
        // Escape on the Local/Online choices must leave "quit" as the last thing printed.
        Assert.EndsWith("quit", output.Trim());
    }
}
