// T9: the online lobby in Title through the Player; other players are remote peers (peer commands).
using Xunit;

/// <summary>
/// Each test drives the Player through a script of commands and checks the text it prints.
/// </summary>
public class LobbyTests
{
    /// <summary>
    /// Every script starts by accepting the licence, pressing Start and choosing online, with short
    /// waits for the screens to change.
    /// </summary>
    static readonly string[] Connect = { "click LicenceCanvas/Yes", "click Canvas/MenuBackground/StartButton", "wait 0.1", "click Canvas/OnlineButton", "wait 0.1" };

    static string[] Run(params string[] commands)
    {
        var all = new string[Connect.Length + commands.Length];
        Connect.CopyTo(all, 0);
        commands.CopyTo(all, Connect.Length);
        // Splits the output at each "scene: ", so each screen dump becomes its own part and
        // parts[0] is what comes before the first one. Four screens give five parts; two give
        // three.
        return PlayerProcess.Run(PlayerProcess.NewRoot(), all).Split(new[] { "scene: " }, System.StringSplitOptions.None);
    }

    [Fact]
    public void PanelsFollowTheRoomListAndJoinOnAnEmptyRoomCreatesItAsMasterPlayer()
    {
        // Screens are dumped on arrival in the lobby, after a peer opens Room2 with master Alice
        // and control 1, at the join/watch panel for Room1, and in the Game scene after Join.
        var parts = Run("screen",
            "peer room Room2 Player", "peer set MasterName Alice Room2", "peer set MasterPaddleControl 1 Room2", "wait 0.1", "screen",
            "show Canvas/RoomPanel(Clone)/Master0#1", "show Canvas/RoomPanel(Clone)/Guest0#1",
            "enter Canvas/RoomPanel(Clone)#0", "wait 3.2", "screen", "show Canvas/JoinWatch(Clone)#1",
            "click Canvas/JoinWatch(Clone)", "wait 0.2", "screen", "show PhotonMono");
        Assert.Equal(5, parts.Length);
        Assert.Contains("Canvas/PlayerCount: Online Players: 1", parts[1]);
        Assert.Contains("Canvas/BackButton/Text: Back", parts[1]);
        // Six room panels, Room1 to Room6, show before any peer opens a room.
        for (int i = 1; i <= 6; i++) Assert.Contains("Canvas/RoomPanel(Clone)/RoomName: Room" + i, parts[1]);
        Assert.DoesNotContain("StartButton", parts[1]);
        Assert.Contains("Canvas/PlayerCount: Online Players: 2", parts[2]);
        Assert.Contains("Canvas/RoomPanel(Clone)/MasterName: Alice", parts[2]);
        Assert.Contains("sprite=Control1", parts[2]);
        Assert.Contains("sprite=NoControl", parts[2]);
        Assert.Contains("Canvas/JoinWatch(Clone)/Text: Join", parts[3]);
        Assert.DoesNotContain("RoomPanel", parts[3]);
        Assert.Contains("Canvas/JoinWatch(Clone)/Text: Watch", parts[3]);
        Assert.Contains("interactable=False", parts[3]);   // Watch: Room1 does not exist yet
        Assert.StartsWith("Game", parts[4]);
        Assert.Contains("PhotonNetwork connected=True room=Room1 players=1 master=True playerName=Player", parts[4]);
    }

    [Fact]
    public void FullRoomOffersOnlyWatchWhichJoinsAsGalleryAndBackLeavesTheLobby()
    {
        // Room2 is full with two players. Back returns to the title and disconnects, then the
        // lobby is entered again and the second panel, Room2, is chosen.
        var parts = Run("peer room Room2 Player Player", "peer set PlayerNum 2 Room2", "wait 0.1",
            "click Canvas/BackButton", "wait 0.1", "screen", "show PhotonMono",
            "click Canvas/MenuBackground/StartButton", "wait 0.1", "click Canvas/OnlineButton", "wait 1",
            "enter Canvas/RoomPanel(Clone)#1", "wait 3.2", "show Canvas/JoinWatch(Clone)#0", "click Canvas/JoinWatch(Clone)#0",
            "enter Canvas/JoinWatch(Clone)#1", "wait 3.2", "screen", "show PhotonMono");
        Assert.Equal(3, parts.Length);
        Assert.Contains("Canvas/MenuBackground/StartButton/Text: Start", parts[1]);
        Assert.DoesNotContain("RoomPanel", parts[1]);
        Assert.DoesNotContain("BackButton", parts[1]);
        Assert.Contains("PhotonNetwork connected=False", parts[1]);
        Assert.Contains("Button enabled=True interactable=False", parts[1]);
        // Join is not interactable for the full room, so clicking it is refused.
        Assert.Contains("not clickable: Canvas/JoinWatch(Clone)#0", parts[1]);
        Assert.StartsWith("Game", parts[2]);
        // Watching joins as a third player, not master, named Gallery.
        Assert.Contains("PhotonNetwork connected=True room=Room2 players=3 master=False playerName=Gallery", parts[2]);
    }
}
