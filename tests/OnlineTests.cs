// O1-O7: the online match (Game) through the Player; the other player is a remote peer the test drives.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the online match by scripting the Player process through the lobby into Game while "peer"
/// commands play the remote side: they create rooms, join, leave, set room entries, send RPCs,
/// spawn objects and serialize values. Root prepares a build folder with a saved name. The static
/// command arrays are built into lobby routes, a master with a guest, a guest or spectator in the
/// peer's room, a 10 s match and a vote. Run joins them in order and splits the output at each
/// screen. Comps, Shows, Comp, Vec and Score pull component lines, header lines, vectors and scores
/// from that text. Some tests end by building objects in this process with ComponentTests.Scene and
/// Host.
/// </summary>
public class OnlineTests
{
    /// <summary>
    /// Colours are compared as printed text. This Blue has a blue channel of 0.922, not the 0.961
    /// used in LocalGameTests.
    /// </summary>
    const string Opt = "Canvas/Options/", Hud = "Canvas/HUD/", Blue = "RGBA(0.259, 0.357, 0.922, 1.000)", Red = "RGBA(0.878, 0.122, 0.122, 1.000)";

    /// <summary>A build folder whose saved name is Alice (no network name lookup).</summary>
    static string Root()
    {
        var root = PlayerProcess.NewRoot();
        Directory.CreateDirectory(Path.Combine(root, "Player_Data", "persistent"));
        // The file is written before the Player starts, as a quoted string, so the first start
        // already reads the name Alice.
        File.WriteAllText(Path.Combine(root, "Player_Data", "persistent", "PlayerName"), "\"Alice\"");
        return root;
    }

    /// <summary>Lobby: Join (index 0) or Watch (1) on the first room panel, then into Game.</summary>
    static string[] Lobby(int joinOrWatch) => new[] { "click LicenceCanvas/Yes", "click Canvas/MenuBackground/StartButton", "click Canvas/OnlineButton", "wait 0.5",
        "click Canvas/RoomPanel(Clone)#0", "wait 0.1", "click Canvas/JoinWatch(Clone)#" + joinOrWatch, "wait 0.1" };

    /// <summary>Master "Player" of a new Room1 with a peer guest Bob who has set his entries and pressed OK first.</summary>
    static readonly string[] MasterWithGuest = Lobby(0).Concat(new[] { "wait 2", "peer join Player", "peer set GuestName Bob",
        "peer set PlayerNum 2", "peer set BattleSetNum 1", "wait 1.5" }).ToArray();

    /// <summary>Guest "Player" (Join) or "Gallery" (Watch) in Room1 made by the peer Carol, with Bob as her guest when watching.</summary>
    static string[] InPeerRoom(int joinOrWatch) => new[] { "peer room Room1 Carol" + (joinOrWatch == 1 ? " Bob" : "") }
        .Concat(Lobby(joinOrWatch)).Concat(new[] { "peer set MasterName Carol", "peer set PlayerNum 1", "wait 2.6" }).ToArray();

    /// <summary>From MasterWithGuest: a 10 s match to time up, with the pointer at 700,300.</summary>
    static readonly string[] TimeUp = MasterWithGuest.Concat(new[] { "mouse 700 300" }).Concat(Repeat("click " + Opt + "TimeDown", 29))
        .Concat(new[] { "click " + Opt + "OK", "wait 17", "screen" }).ToArray();

    /// <summary>This client dwells 3 s on a vote button; the peer guest votes by the button's RPC.</summary>
    static string[] Vote(string mine, string peers) => new[] { "peer rpc ResultCanvas/" + peers + " GuestDisision 2",
        "enter ResultCanvas/" + mine, "wait 3.2", "exit ResultCanvas/" + mine };

    /// <summary>
    /// The arguments are the command and then the count, the reverse of LocalGameTests.Repeat.
    /// </summary>
    static string[] Repeat(string command, int n) => Enumerable.Repeat(command, n).ToArray();

    /// <summary>Runs the commands; returns the output split at each "scene: " (index 1 is the first screen).</summary>
    static string[] Run(string root, params string[][] parts) =>
        PlayerProcess.Run(root, parts.SelectMany(p => p).ToArray()).Split(new[] { "scene: " }, System.StringSplitOptions.None);

    /// <summary>The line of a component in each "show path" of the output, in order.</summary>
    static string[] Comps(string output, string path, string component)
    {
        // Scans line by line. For each header line of path, only the two-space indented lines that
        // follow are searched, and the first one naming the component is taken.
        var lines = output.Split('\n');
        // First throws if a show of path has no line for that component, so a missing component
        // fails here and not later.
        var found = Enumerable.Range(0, lines.Length).Where(i => lines[i].StartsWith(path + " active="))
            .Select(i => lines.Skip(i + 1).TakeWhile(l => l.StartsWith("  ")).First(l => l.StartsWith("  " + component + " "))).ToArray();
        Assert.True(found.Length > 0, "no show of " + path);
        return found;
    }

    /// <summary>
    /// Header lines only, one for each show, in order.
    /// </summary>
    static string[] Shows(string output, string path) => output.Split('\n').Where(l => l.StartsWith(path + " active=")).ToArray();

    /// <summary>
    /// The last show is taken, so the state at the end of the run is checked.
    /// </summary>
    static string Comp(string output, string path, string component) => Comps(output, path, component).Last();

    /// <summary>
    /// Takes every comma-separated number inside the first "name=(...)", so the result can have any
    /// length. If name is missing, the empty group fails to parse and throws.
    /// </summary>
    static float[] Vec(string line, string name) =>
        Regex.Match(line, name + @"=\(([^)]*)\)").Groups[1].Value.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();

    /// <summary>
    /// A missing label leaves an empty group, and int.Parse throws on it.
    /// </summary>
    static int Score(string screen, string label) => int.Parse(Regex.Match(screen, Hud + label + @": (\d+)").Groups[1].Value);

    [Fact]
    public void O1_OptionsGoIntoTheRoomAndShowForBothSides()
    {
        // Seven option cells are shown after the guest's entries arrive, so each Image line
        // reflects the state in the room.
        var shows = new[] { "Mouse/Master", "Step/Master", "Bar/Master", "Round/Master", "Bar/Guest", "Large/Guest", "Small/Guest" }.Select(p => "show " + Opt + p);
        // Step is clicked before the guest joins, and the first screen follows it. The peer then
        // sets its entries and calls the option RPCs. Six PointDowns and 35 TimeDowns are followed
        // by a screen, then 25 PointUps and 55 TimeUps by another.
        var o = PlayerProcess.Run(Root(), Lobby(0).Concat(new[] { "wait 2", "click " + Opt + "Step", "screen", "peer join Player",
            "peer set GuestName Bob", "peer set GuestPaddleSize 2", "peer set PlayerNum 2", "wait 1.5",
            "peer rpc GameOption PunRPC_GameOptionValueApply Bob 1 1", "peer rpc GameOption PunRPC_Name", "wait 0.1" }).Concat(shows)
            .Concat(Repeat("click " + Opt + "PointDown", 6)).Concat(Repeat("click " + Opt + "TimeDown", 35)).Concat(new[] { "screen" })
            .Concat(Repeat("click " + Opt + "PointUp", 25)).Concat(Repeat("click " + Opt + "TimeUp", 55)).Concat(new[] { "screen" }).ToArray());
        // parts[1] is the first screen and everything printed after it, which includes the shows.
        // parts[2] and parts[3] are the screens after the lowering and the raising.
        var parts = o.Split(new[] { "scene: " }, System.StringSplitOptions.None);
        Assert.Contains(Opt + "MasterName: Alice", parts[1]);
        Assert.Contains(Hud + "MasterName: Alice", parts[1]);
        Assert.Contains(Hud + "Room: Room1", parts[1]);
        Assert.Contains(Opt + "GuestName: Bob", parts[2]);
        Assert.Contains(Hud + "GuestName: Bob", parts[2]);
        Assert.Contains("color=RGBA(1.000, 1.000, 1.000, 1.000)", Comp(o, Opt + "Mouse/Master", "Image"));
        Assert.Contains("color=" + Blue, Comp(o, Opt + "Step/Master", "Image"));   // kept when redrawn from the room
        Assert.Contains("color=" + Blue, Comp(o, Opt + "Round/Master", "Image"));
        // The guest's choices show in red and the master's in blue.
        Assert.Contains("color=" + Red, Comp(o, Opt + "Bar/Guest", "Image"));
        Assert.Contains("color=" + Red, Comp(o, Opt + "Large/Guest", "Image"));
        Assert.Contains("color=RGBA(1.000, 1.000, 1.000, 1.000)", Comp(o, Opt + "Small/Guest", "Image"));
        // The values are clamped: more downs than needed still stop at a point of 1 and a time of
        // 10.
        Assert.Contains(Opt + "Point: 1", parts[2]);
        Assert.Contains(Hud + "MatchPoint: - 1Point Match -", parts[2]);
        Assert.Contains(Opt + "Time: 10\n", parts[2]);
        // The point stops at 20, below the 26 that 1 + 25 would give. The time stops at 500, below
        // 10 + 55 × 10 = 560.
        Assert.Contains(Opt + "Point: 20", parts[3]);
        Assert.Contains(Opt + "Time: 500", parts[3]);
    }

    [Fact]
    public void O2_MasterAndGuestPlayToMatchPoint()
    {
        // Four PointDowns set the match point to 1. The shows after the first screen fall into
        // parts[1]. Forty-five screens one second apart follow, so the result can be found.
        var parts = Run(Root(), MasterWithGuest, Repeat("click " + Opt + "PointDown", 4), new[] { "click " + Opt + "TwoPucks",
            "click " + Opt + "Large", "click " + Opt + "OK", "wait 1.5", "screen", "wait 5", "show PadContainer/Pad(Clone)", "wait 5",
            "mouse 1100 540", "wait 0.1", "show AirHockeyPad_Master(Clone)", "show AirHockeyPad_Master(Clone)/Guide(Clone)",
            "click " + Hud + "GoalSize" }, Repeat("click " + Hud + "Faster", 3), Enumerable.Repeat(new[] { "wait 1", "screen" }, 45).SelectMany(c => c).ToArray());
        Assert.Contains(Hud + "CountDown: Ready", parts[1]);
        Assert.Contains(Hud + "GuestName: Bob", parts[1]);
        Assert.Contains(Hud + "MatchPoint: - 1Point Match -", parts[1]);
        Assert.DoesNotContain(Opt, parts[1]);
        // Like the local launch: 0.60 along x and between 0.1 and 0.7 along z, with either sign.
        Assert.Matches(@"PadContainer/Pad\(Clone\) active=True[^\n]*\n(.*\n)*  Rigidbody velocity=\(-?0\.60, 0\.00, -?0\.[1-7]", parts[1]);
        // The mouse at x 1100 puts the master's racket right of centre, at x 1.27, on the near
        // side at z −1.17.
        Assert.Contains("AirHockeyPad_Master(Clone) active=True inHierarchy=True tag=MyRacket position=(1.27, 0.11, -1.17)", parts[1]);
        Assert.Contains("scale=(0.63, 0.63, 0.13)", parts[1]);
        Assert.Contains("AirHockeyPad_Master(Clone)/Guide(Clone) active=True", parts[1]);
        // First throws if no screen after the first holds a result.
        var end = parts.Skip(2).First(p => p.Contains("ResultCanvas/Result: "));
        int m = Score(end, "MasterScore"), g = Score(end, "GuestScore");
        Assert.True(m + g >= 1);
        // A win needs more points than the guest; a tie is a loss, as the guest run below also
        // shows.
        Assert.Contains("ResultCanvas/Result: " + (m > g ? "You Win" : "You Lose"), end);

        // As a guest, the count starts only on the master's RPC. The peer spawns the puck at the
        // centre, serializes 250.5 as the time, and sends GameSet twice: first after giving the
        // guest a point, then after giving the master a point.
        parts = Run(Root(), InPeerRoom(0), new[] { "click " + Opt + "OK", "wait 1.5", "screen", "show AirHockeyPad_Guest(Clone)",
            "show CameraCenter/Main Camera", "peer rpc GameOption CountDownStart_PunRPC", "wait 0.1", "screen", "wait 6", "peer spawn Carol Pad 0 0.075 0 90 0 0",
            "peer serialize GameOption 250.5", "wait 0.1", "show PadContainer/Pad(Clone)", "screen", "peer set GuestScore 1", "peer rpc GameOption GameSet_PunRPC", "wait 0.1", "screen",
            "wait 2", "peer set MasterScore 1", "peer rpc GameOption GameSet_PunRPC", "wait 0.1", "screen" });
        // This client's guest racket is at z 1.17, the far end from the master's −1.17.
        Assert.Matches(@"AirHockeyPad_Guest\(Clone\) active=True inHierarchy=True tag=EnemyRacket position=\(\S+ 0\.11, 1\.17\)", parts[1]);
        // The y euler of 180 turns the guest's camera to face the table from the other end.
        Assert.Contains("CameraCenter/Main Camera active=True inHierarchy=True tag=MainCamera position=(0.00, 8.60, -0.25) localPosition=(0.00, 6.50, 0.00) euler=(89.99, 180.00, 0.00)", parts[1]);
        // The HUD shows this client's saved name as the guest.
        Assert.Contains(Hud + "GuestName: Alice", parts[1]);
        Assert.DoesNotContain("CountDown", parts[1]);
        Assert.Contains(Hud + "CountDown: Ready", parts[2]);
        // The puck spawned at y 0.075 prints as 0.08.
        Assert.Contains("PadContainer/Pad(Clone) active=True inHierarchy=True tag=Pad position=(0.00, 0.08, 0.00)", parts[2]);   // the master's puck
        Assert.Contains(Hud + "Time: 250\n", parts[3]);                  // the time left follows the master
        // With the guest at 1 and the master at 0, the guest's result is a win.
        Assert.Contains("ResultCanvas/Result: You Win", parts[4]);
        Assert.Contains("ResultCanvas/Result: You Lose", parts[5]);        // a tie counts as a loss
        Assert.Contains(Hud + "Time: 250\n", parts[5]);                  // the clock stopped at game set

        // As a spectator, a 2 to 0 result and then a 2 to 2 result are sent.
        parts = Run(Root(), InPeerRoom(1), new[] { "screen", "peer set MasterScore 2", "peer rpc GameOption GameSet_PunRPC", "wait 0.1", "screen",
            "peer set GuestScore 2", "peer rpc GameOption GameSet_PunRPC", "wait 0.1", "screen" });
        Assert.Contains(Opt + "OK/Text: OK", parts[1]);                 // a spectator sees the options until OK
        // A spectator's result names the winning master.
        Assert.Contains("ResultCanvas/Result: Carol Win", parts[2]);
        Assert.DoesNotContain("ResultCanvas/Lobby", parts[2]);           // and has no vote
        Assert.Contains("ResultCanvas/Result: Draw", parts[3]);

        ComponentTests.Scene();   // a moving puck that is reset waits hidden and still at its spawn point
        // With gravity off, the only motion comes from the velocity, so after 0.5 s at 1 unit/s
        // the puck would be near x 0.5 had the reset not stopped it at the origin where it was
        // made.
        var puck = new GameObject("Pad", typeof(MeshRenderer), typeof(Rigidbody), typeof(PadController));
        puck.GetComponent<Rigidbody>().useGravity = false;
        puck.GetComponent<Rigidbody>().velocity = Vector3.right;
        Host.Frame();
        puck.GetComponent<PadController>().StartCoroutine(puck.GetComponent<PadController>().PadResetAndPush(1, 1));
        Host.Wait(0.5f);
        Assert.Equal(Vector3.zero, puck.transform.position);
    }

    [Fact]
    public void O3_BothVotesReplayThenLobby()
    {
        var root = Root();
        // After the 10 s match, the peer's ScoreUpdate sets the score to 2 to 0. Both sides vote
        // Replay. A second match is played with two pucks, and then the votes are Lobby and End.
        var parts = Run(root, TimeUp, new[] { "peer rpc GameOption ScoreUpdate_PunRPC 2 0 true", "wait 0.1", "screen" }, Vote("Replay", "Replay"),
            new[] { "wait 2.5", "screen", "peer set BattleSetNum 1", "click " + Opt + "TwoPucks", "click " + Opt + "OK", "wait 17", "screen" }, Vote("Lobby", "End"), new[] { "wait 0.1", "screen" });
        Assert.Contains("ResultCanvas/Result: You ", parts[1]);           // a puck may have gone in within the 10 s
        // The clock reads 0 at time up.
        Assert.Contains(Hud + "Time: 0", parts[1]);
        Assert.Contains(Hud + "MasterScore: 2", parts[2]);
        Assert.DoesNotContain("ResultCanvas", parts[3]);                 // replay: the room is reset and the options open again
        Assert.Contains(Opt + "OK/Text: OK", parts[3]);
        Assert.Contains(Hud + "MasterScore: 0", parts[3]);
        Assert.Contains("ResultCanvas/Result: You ", parts[4]);           // a second match, with two pucks
        // The Player's log in Player_Data must not contain the text IndexOutOfRange after the
        // two-puck match.
        Assert.DoesNotContain("IndexOutOfRange", File.ReadAllText(Path.Combine(root, "Player_Data", "Player.log")));
        Assert.StartsWith("Title", parts[5]);                             // lobby leaves the room
        // The lobby still lists the peer's room with Bob as its guest.
        Assert.Contains("Canvas/RoomPanel(Clone)/GuestName: Bob", parts[5]);
    }

    [Fact]
    public void O4_InGameButtonsAndKeys()
    {
        const string puck = "PadContainer/Pad(Clone)";
        // The puck is shown before and after Faster and after Backslash. The out zone and goal
        // bars are shown after GoalSize and again after Period. The camera is shown after
        // CameraView, Mute after B, and the puck after R and again 5.5 s later. A screen follows
        // Escape.
        var o = PlayerProcess.Run(Root(), MasterWithGuest.Concat(new[] { "click " + Opt + "OK", "wait 7", "show " + puck,
            "click " + Hud + "Faster", "show " + puck, "key Backslash", "show " + puck, "click " + Hud + "GoalSize", "show MyOutZone",
            "show EnemyGoal/CenterBar", "show EnemyGoal/RightBar", "key Period", "show MyOutZone", "show EnemyGoal/RightBar",
            "click " + Hud + "CameraView", "wait 1.1", "show CameraCenter/Main Camera", "key B", "wait 0.1", "show " + Hud + "Mute",
            "key R", "wait 0.1", "show " + puck, "wait 5.5", "show " + puck, "key Escape", "wait 0.1", "screen" }).ToArray());
        var v = Comps(o, puck, "Rigidbody").Select(l => Vec(l, "velocity")).ToArray();
        // Faster multiplies both x and z by 1.5, within 0.011 because of the two-decimal rounding.
        Assert.InRange(v[1][0] - 1.5f * v[0][0], -0.011f, 0.011f);  // shown to two places
        Assert.InRange(v[1][2] - 1.5f * v[0][2], -0.011f, 0.011f);
        Assert.InRange(System.Math.Abs(v[2][2]) - System.Math.Abs(v[0][2]), -0.011f, 0.011f);  // two frames later: a bounce may flip it
        // Period halves the out zone, from 3.16 to 1.58.
        Assert.Equal(new[] { 3.16f, 1.58f }, Shows(o, "MyOutZone").Select(l => Vec(l, "scale")[0]));
        Assert.Equal(320f, Vec(Shows(o, "EnemyGoal/CenterBar")[0], "scale")[0]);
        // Pairs of position and width: the right bar's outer edge stays at 280 (220 + 60, then 180
        // + 100), while its inner edge follows the centre bar from 160 to 80.
        Assert.Equal(new[] { 220f, 120f, 180f, 200f }, Shows(o, "EnemyGoal/RightBar").SelectMany(l => new[] { Vec(l, "localPosition")[0], Vec(l, "scale")[0] }));
        // After CameraView the master's camera faces the table from the guest's end.
        Assert.Contains("CameraCenter/Main Camera active=True inHierarchy=True tag=MainCamera position=(0.00, 8.60, -0.25) localPosition=(0.00, 6.50, 0.00) euler=(89.99, 180.00", o);
        // Pressing B makes the Mute button show the Mute1 sprite.
        Assert.Contains("sprite=Mute1", Comp(o, Hud + "Mute", "Image"));
        Assert.Contains("error: no object " + puck, o);        // R removed the puck; the master makes a new one 5 s later
        // Three shows come before R and one comes 5.5 s after it. The show right after R prints an
        // error and no component line.
        Assert.Equal(3 + 1, Comps(o, puck, "Rigidbody").Length);
        // split[1] is the first screen, printed after Escape.
        Assert.StartsWith("Title", o.Split(new[] { "scene: " }, System.StringSplitOptions.None)[1]);
    }

    [Fact]
    public void O5_PredictionLineToggleLivesInTheRoom()
    {
        const string puck = "PadContainer/Pad(Clone)", button = Hud + "PredictionLine";
        // The button and puck are shown three times: before any click, after the first and after
        // the second. A third click turns the line on again. Escape, the room panel and Watch then
        // take this client back into the room as a spectator, and a screen and a last show of the
        // button follow.
        var o = PlayerProcess.Run(Root(), MasterWithGuest.Concat(new[] { "click " + Opt + "OK", "wait 7", "show " + button, "show " + puck,
            "click " + button, "wait 0.1", "show " + button, "show " + puck, "click " + button, "wait 0.1", "show " + button, "show " + puck,
            "click " + button, "key Escape", "wait 0.5", "click Canvas/RoomPanel(Clone)#0", "wait 0.1", "click Canvas/JoinWatch(Clone)#1",
            "wait 0.5", "screen", "show " + button }).ToArray());
        // The red channel of the button's colour is 0.500 while off and 1.000 while on, so the
        // last value shows the state kept in the room after rejoining.
        Assert.Equal(new[] { "0.500", "1.000", "0.500", "1.000" }, Comps(o, button, "Image").Select(l => Regex.Match(l, @"color=RGBA\((\S+),").Groups[1].Value));
        // Only three shows of the puck come before Escape, so points has three entries.
        var points = Comps(o, puck, "LineRenderer").Select(l => int.Parse(Regex.Match(l, @"points=(\d+)").Groups[1].Value)).ToArray();
        Assert.Equal(0, points[0]);
        Assert.True(points[1] >= 2, "the path from the puck to a wall");
        Assert.Equal(0, points[2]);
        Assert.StartsWith("Game", o.Split(new[] { "scene: " }, System.StringSplitOptions.None).Last());  // back in Bob's room, watching: still on

        ComponentTests.Scene();   // the path straight along z, and a step past the bottom-left corner, end on the bottom wall
        var painter = new GameObject("Pad", typeof(Rigidbody), typeof(OnlinePainter_PredictionLine)).GetComponent<OnlinePainter_PredictionLine>();
        // Call invokes a non-public instance method of the painter through reflection. End sets a
        // velocity and returns the last point of the predicted path.
        object Call(string method, params object[] args) => typeof(OnlinePainter_PredictionLine).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(painter, args);
        Vector3 End(Vector3 velocity) { painter.GetComponent<Rigidbody>().velocity = velocity; return ((Vector3[])Call("Get_FuturePoint")).Last(); }
        painter.transform.position = new Vector3(0.5f, 0.1f, 0);
        // A path straight down from x 0.5 ends on the bottom wall line at z −1.545 with x
        // unchanged.
        Assert.Equal(new Vector3(0.5f, 0.1f, -1.545f), End(new Vector3(0, 0, -1)));
        // When the end point and the other point have the same x, the ghost keeps that x, 0.5.
        Assert.Equal(0.5f, ((Vector3)Call("Get_GhostHockeyDisplayPosition", new Vector3(0.5f, 0.1f, -1.545f), new Vector3(0.5f, 0.1f, -0.5f))).x);
        painter.transform.position = new Vector3(0, 0.1f, 0);
        Assert.Equal(-1.545f, End(new Vector3(-3, 0, -2)).z);
        // The ratio x/z is 3/2, so reaching z −1.545 gives x = −1.545 × 1.5 = −2.3175.
        Assert.InRange(End(new Vector3(-3, 0, -2)).x, -2.32f, -2.31f);

        var container = new GameObject("PadContainer");   // a pad already under the container when it loads is listed
        var pad = new GameObject("Pad", typeof(PadContainerChild));
        pad.transform.SetParent(container.transform);
        Host.Frame();
        // The child was already parented and one frame had run before PadContainer was added; the
        // frame after that lets it list the child.
        var list = container.AddComponent<PadContainer>();
        Host.Frame();
        Assert.Same(pad.GetComponent<PadContainerChild>(), list[0]);
    }

    [Fact]
    public void O6_HeatMapAtGameSetClearedByReplay()
    {
        var root = Root();
        // The canvases are shown at game set, and again after both Replay votes and a 2.5 s wait.
        var o = PlayerProcess.Run(root, TimeUp.Concat(new[] { "show HeatMapCanvas", "show LineCanvas" }).Concat(Vote("Replay", "Replay"))
            .Concat(new[] { "wait 2.5", "show HeatMapCanvas", "show LineCanvas" }).ToArray());
        // Active at game set, inactive after the replay.
        Assert.Equal(new[] { "True", "False" }, Shows(o, "HeatMapCanvas").Select(l => Regex.Match(l, "active=(\\w+)").Groups[1].Value));
        Assert.Equal(new[] { "True", "False" }, Shows(o, "LineCanvas").Select(l => Regex.Match(l, "active=(\\w+)").Groups[1].Value));
        // The two images take the CSV's name with _HM.png or _Line.png in place of .csv.
        var files = Directory.GetFiles(Path.Combine(root, "YOUR_RECORD")).Select(Path.GetFileName).ToArray();
        var csv = files.Single(f => f.EndsWith(".csv"));
        Assert.Contains(csv.Replace(".csv", "_HM.png"), files);
        Assert.Contains(csv.Replace(".csv", "_Line.png"), files);
        // Carriage returns are removed, so the row is found whatever line ending the file uses.
        // The row is at time 10.000, with the pointer at 700,300 as set by TimeUp.
        Assert.Contains("\n10.000,700,300", File.ReadAllText(Path.Combine(root, "YOUR_RECORD", csv)).Replace("\r", ""));
    }

    [Fact]
    public void O7_GuestLeavingStopsTheStartAndMasterSwitchGoesToTitle()
    {
        // The guest leaves during Ready. Screens 3 s and 7 s later check that no match started.
        // The shows after the third screen print errors, and they land in parts[3]. A new guest,
        // Dave, then sets his entries, OK is pressed and a match starts.
        var parts = Run(Root(), MasterWithGuest, new[] { "click " + Opt + "OK", "wait 1.5", "screen", "peer leave Player", "wait 3", "screen",
            "wait 4", "screen", "show PadContainer/Pad(Clone)", "show AirHockeyPad_Master(Clone)", "peer join Player", "peer set GuestName Dave",
            "peer set PlayerNum 2", "peer set BattleSetNum 1", "wait 1.5", "click " + Opt + "OK", "wait 7", "screen", "show PadContainer/Pad(Clone)" });
        Assert.Contains(Hud + "CountDown: Ready", parts[1]);
        Assert.Contains(Hud + "GuestName: Bob", parts[1]);
        // The count stops, and it is still absent four seconds later.
        Assert.DoesNotContain("CountDown", parts[2]);          // stopped, and it stays off
        Assert.DoesNotContain(Hud + "GuestName", parts[2]);    // the guest's entries are cleared from the room
        Assert.Contains(Opt + "OK/Text: OK", parts[2]);        // the room is reset for the next guest
        Assert.DoesNotContain("CountDown", parts[3]);
        // Neither the puck nor the master's racket was created.
        Assert.Contains("error: no object PadContainer/Pad(Clone)", parts[3]);
        Assert.Contains("error: no object AirHockeyPad_Master(Clone)", parts[3]);
        Assert.Contains(Hud + "GuestName: Dave", parts[4]);             // a new guest starts a match, with a puck
        // The new guest's match has a puck.
        Assert.Contains("PadContainer/Pad(Clone) active=True", parts[4]);

        // As a guest in Carol's room, this client returns to Title when the room's master leaves.
        parts = Run(Root(), InPeerRoom(0), new[] { "peer leave Carol", "wait 0.1", "screen" });
        Assert.StartsWith("Title", parts[1]);
        Assert.Contains("Canvas/MasterLeftNotice/Text: The room's master left the room.", parts[1]);
        // The room is still listed in the lobby.
        Assert.Contains("Canvas/RoomPanel(Clone)/RoomName: Room1", parts[1]);
    }
}
