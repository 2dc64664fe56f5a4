// L1-L5: the match against the computer (local_Game), through the Player (L4's exact path and L2's wall press in-process).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the match against the computer in two ways: by running the Player as a separate process
/// on a command script (click, wait, show, screen, mouse, hold, key, press) and searching its
/// printed text, or by loading local_Game in this process through Host and moving objects directly.
/// Run prefixes every script with the route from the Title menu. Screens, Shown and Vec cut the
/// printed text into screens, show blocks and vectors. Runs that reuse one root share its saved
/// settings, so a later start reads what an earlier one stored; L1 and L4 depend on that order.
/// </summary>
public class LocalGameTests
{
    /// <summary>
    /// Colours are compared as printed text, so each constant must match the Player's RGBA format
    /// exactly, three decimals included. S is the click prefix for the settings panel's buttons.
    /// </summary>
    const string Blue = "RGBA(0.259, 0.357, 0.961, 1.000)", Red = "RGBA(0.878, 0.122, 0.122, 1.000)", Gray = "RGBA(0.400, 0.400, 0.400, 1.000)";
    const string White = "RGBA(1.000, 1.000, 1.000, 1.000)", S = "click Canvas/Settings/";

    /// <summary>A new start in root that goes from the Title menu to local_Game, then runs the commands.</summary>
    static string Run(string root, params string[] commands)
    {
        // Each call starts a new Player on root. The four leading commands accept the licence,
        // press Start, choose the local game and wait 0.1 s, and only then do the caller's
        // commands run.
        return PlayerProcess.Run(root, new[] { "click LicenceCanvas/Yes", "click Canvas/MenuBackground/StartButton", "click Canvas/LocalButton", "wait 0.1" }.Concat(commands).ToArray());
    }

    /// <summary>
    /// Repeats the whole sequence n times in order: Repeat(2, "wait 2", "screen") gives wait 2,
    /// screen, wait 2, screen. An n of 0 gives an empty array.
    /// </summary>
    static string[] Repeat(int n, params string[] commands) { return Enumerable.Range(0, n).SelectMany(i => commands).ToArray(); }

    /// <summary>The screens printed, in order.</summary>
    static string[] Screens(string output) { return output.Split(new[] { "scene: " }, StringSplitOptions.None).Skip(1).ToArray(); }

    /// <summary>The first line of the n-th `show` (0 based) of path, with its component lines.</summary>
    static string Shown(string output, string path, int n = 0)
    {
        // In multiline mode the pattern takes the header line, which must start with the escaped
        // path followed directly by " active=", and every following line indented by two spaces.
        // Escaping keeps "(Clone)" literal. Requiring " active=" stops "Canvas/Settings/Bar" from
        // matching "Canvas/Settings/Bar/You".
        var m = Regex.Matches(output, "^" + Regex.Escape(path) + " active=.*(\n  .*)*", RegexOptions.Multiline);
        // If there are fewer than n + 1 blocks, the test fails and the message includes the whole
        // output.
        Assert.True(m.Count > n, "no show #" + n + " of " + path + ":\n" + output);
        return m[n].Value;
    }

    /// <summary>Starts local_Game in this process, as the Player does, with its build folder in root.</summary>
    static void LoadInProcess(string root)
    {
        // Both paths must be set before the scene loads. The persistent folder is the one a Player
        // process on the same root uses, so settings changed here are read again by a later Run.
        Host.SetDataPath(root + "/Player_Data");
        Host.SetPersistentDataPath(root + "/Player_Data/persistent");
        // Calls the static Register method of the Scenes type in the Player assembly through
        // reflection, public or not and with no arguments, before a scene is loaded by name.
        Type.GetType("Scenes, Player").GetMethod("Register", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
        Host.LoadScene("local_Game");
        // Runs one frame so that the loaded scene has started before the caller clicks or looks
        // anything up.
        Host.Frame();
    }

    static float[] Vec(string shown, string key)
    {
        // Finds the first "key=(x, y, z)" with a comma and a space between the numbers. Parsing
        // uses the invariant culture, so "0.60" is read the same way whatever the machine's
        // locale.
        var m = Regex.Match(shown, key + @"=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
        Assert.True(m.Success, key + " not in " + shown);
        return new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
    }

    [Fact]
    public void L1_SettingsShowInTextsAndColoursAndAreLoadedAgain()
    {
        // Both runs share this root, so the second start shows whatever the first one saved.
        var root = PlayerProcess.NewRoot();
        // The shows and the final screen are appended to both runs, so the two outputs can be
        // checked by the same loop.
        string[] shows = { "show Canvas/Settings/OnePuck", "show Canvas/Settings/TwoPucks", "show Canvas/Settings/Motion3D", "show Canvas/Settings/Sweep",
            "show Canvas/Settings/Bar/You", "show Canvas/Settings/Bar/Computer", "show Canvas/Settings/Strong", "screen" };
        // PointDown three times takes the match point from 3 to 1. TimeUp once takes the time from
        // 300 to 310. After ComputerTab, the Bar and Strong clicks change the computer's settings.
        var first = Run(root, new[] { "screen", S + "PointDown", S + "PointDown", S + "PointDown", S + "TimeUp", S + "TwoPucks", S + "Motion3D",
            S + "Sweep", S + "ComputerTab", S + "Bar", S + "Strong" }.Concat(shows).ToArray());
        // No clicks at all: any value that differs from the defaults here must have been loaded
        // from the first run's save.
        var next = Run(root, shows);
        var start = Screens(first)[0];
        // The first screen holds the defaults and shows that the player's side is the one being
        // edited.
        Assert.Contains("Canvas/Settings/Point: 3\n", start);
        Assert.Contains("Canvas/Settings/Time: 300\n", start);
        Assert.Contains("Canvas/Settings/EditingYou: Setting: You", start);
        // Screens(first)[1] is the final screen, printed after ComputerTab switched the side being
        // edited.
        Assert.Contains("Canvas/Settings/EditingComputer: Setting: Computer", Screens(first)[1]);
        // The same expected texts and colours in both outputs show that every choice was kept
        // across the restart.
        foreach (var output in new[] { first, next })
        {
            var screen = Screens(output).Last();
            Assert.Contains("Canvas/Settings/Point: 1\n", screen);          // 1 is the lowest
            Assert.Contains("Canvas/HUD/MatchPoint: - 1Point Match -", screen);
            Assert.Contains("Canvas/Settings/Time: 310\n", screen);
            Assert.Contains(Gray, Shown(output, "Canvas/Settings/OnePuck"));
            Assert.Contains(White, Shown(output, "Canvas/Settings/TwoPucks"));
            Assert.Contains(White, Shown(output, "Canvas/Settings/Motion3D"));
            Assert.Contains(Blue, Shown(output, "Canvas/Settings/Sweep"));
            Assert.Contains(Gray, Shown(output, "Canvas/Settings/Bar/You"));
            Assert.Contains(Red, Shown(output, "Canvas/Settings/Bar/Computer"));
            Assert.Contains(Red, Shown(output, "Canvas/Settings/Strong"));
        }
    }

    [Fact]
    public void L2_CountDownPuckGoalAndResult()
    {
        // Match point 1, wide goals and a faster puck so that a goal comes soon; then 2 s steps until the result.
        var root = PlayerProcess.NewRoot();
        // PointDown twice sets the match point to 1. After OK, six screens one second apart catch
        // Ready, 3, 2, 1, GO! and then the board. Faster is clicked twice after the racket check.
        // Sixty pairs of "wait 2" and "screen" give 120 s, and a further 200 s wait passes any
        // later time-up.
        var output = Run(root, new[] { S + "PointDown", S + "PointDown", "hold RightArrow 12", S + "OK",
            "wait 0.6", "screen", "wait 1", "screen", "wait 1", "screen", "wait 1", "screen", "wait 1", "screen", "wait 1", "screen",
            "show Pad(Clone)", "mouse 1200 540", "wait 0.1", "show Racket_Round(Clone)", "show CPURacket_Round(Clone)",
            "click Canvas/HUD/Faster", "click Canvas/HUD/Faster" }.Concat(Repeat(60, "wait 2", "screen")).Concat(new[] { "wait 200" }).ToArray());
        var screens = Screens(output);
        var count = new[] { "Ready", "3", "2", "1", "GO!" };
        // screens[0] to screens[4] must hold the countdown texts in order, each followed by a
        // newline.
        for (int i = 0; i < 5; i++) Assert.Contains("Canvas/HUD/CountDown: " + count[i] + "\n", screens[i]);
        Assert.DoesNotContain("CountDown", screens[5]);
        // The player's name is one of the listed animals followed by digits; the computer's name
        // is "Computer" followed by digits.
        Assert.Matches(@"Canvas/HUD/YouName: (Dog|Cat|Lion|Mouse|Elephant|Rabbit|Penguin|Panda|Giraffe|Hamster)\d+\n", screens[5]);
        Assert.Matches(@"Canvas/HUD/ComputerName: Computer\d+\n", screens[5]);
        Assert.Contains("Canvas/HUD/YouScore: 0\n", screens[5]);
        Assert.Contains("Canvas/HUD/ComputerScore: 0\n", screens[5]);
        // The launch has a speed of 0.6 along x and between 0.1 and 0.7 along z. Abs is used
        // because the signs can vary.
        var v = Vec(Shown(output, "Pad(Clone)"), "velocity");
        Assert.Equal(0.6f, Math.Abs(v[0]), 2);
        Assert.InRange(Math.Abs(v[2]), 0.1f, 0.7f);
        Assert.InRange(Vec(Shown(output, "Racket_Round(Clone)"), "position")[0], 0.5f, 2.3f);   // follows the mouse, right of centre
        // The computer's racket stands at z 1.17, its end of the table.
        Assert.Equal(1.17f, Vec(Shown(output, "CPURacket_Round(Clone)"), "position")[2], 2);

        // Looks for a result only after the sixth screen. If none is found, FirstOrDefault gives
        // null and the test fails with the output.
        var end = screens.Skip(6).FirstOrDefault(s => s.Contains("ResultCanvas/Result:"));
        Assert.True(end != null, "no result:\n" + output);
        bool won = end.Contains("Canvas/HUD/YouScore: 1\n");
        // Exclusive or: exactly one side has the single point, so there is a winner and no draw.
        // The result text must agree with that side.
        Assert.True(won ^ end.Contains("Canvas/HUD/ComputerScore: 1\n"), end);
        Assert.Contains("ResultCanvas/Result: " + (won ? "You Win" : "You Lose"), end);
        // The clock stops at match point: time-up later does not end the match (and write the gaze record) again.
        Assert.Single(File.ReadAllLines(Directory.GetFiles(Path.Combine(root, "YOUR_RECORD"), "*.csv").Single()), l => l == "#Date");

        // Control 1 steps the racket on each click: first to the left end, then one tenth of the span to the right.
        output = Run(PlayerProcess.NewRoot(), S + "Step", S + "OK", "wait 1", "show Racket_Round(Clone)", "press", "show Racket_Round(Clone)",
            "press", "show Racket_Round(Clone)");
        // x positions from the three racket shows: before any press, after one press and after
        // two.
        var x = Enumerable.Range(0, 3).Select(i => Vec(Shown(output, "Racket_Round(Clone)", i), "position")[0]).ToArray();
        Assert.Equal(0f, x[0], 2);
        // Worked numbers: 2 × 2.52 − 0.375 − 0.2 = 4.465, and half of that is 2.2325, so the first
        // press must bring x to −2.2325 within 0.006.
        Assert.InRange(x[1] + 4.465f / 2, -0.006f, 0.006f);         // span 2 * 2.52 - racket 0.375 - wall 0.2
        // One tenth of the span is 0.4465, so x must be −2.2325 + 0.4465 = −1.786.
        Assert.InRange(x[2] + 4.465f / 2 - 4.465f / 10, -0.006f, 0.006f);

        // The computer's racket, stepping to the left wall, presses the puck into it: the puck stays on the table.
        LoadInProcess(PlayerProcess.NewRoot());
        // Click returns whether it hit, so asserting it makes sure the match really started. 5.7 s
        // then covers the countdown, as in L2 where the countdown is gone by 5.6 s.
        Assert.True(Host.Click(Host.FindPath("Canvas/Settings/OK")));
        Host.Wait(5.7f);
        var pad = GameObject.FindWithTag("Pad");
        var cpu = GameObject.FindWithTag("EnemyRacket");
        // Switches off the computer's own control so that only the loop below moves its racket.
        cpu.GetComponent<CPUPlaying_Local>().enabled = false;
        var at = cpu.transform.position;
        // The puck is placed at x −2.2, close to the left wall, at the racket's z and moving left
        // at 0.6, so the racket pins it against the wall.
        pad.transform.position = new Vector3(-2.2f, pad.transform.position.y, at.z);
        pad.GetComponent<Rigidbody>().velocity = new Vector3(-0.6f, 0, 0);
        // Moves the racket from −1.8 towards −2.22 by 0.01, about 43 steps, with one Host.Frame
        // each, so physics sees every step and not a single jump.
        for (float racketX = -1.8f; racketX > -2.23f; racketX -= 0.01f)
        {
            cpu.transform.position = new Vector3(racketX, at.y, at.z);
            Host.Frame();
        }
        Host.Wait(2);
        // ±2.675 on x is the wall line, the same one L4 expects on the left. Both bounds together
        // mean the puck did not pass through the wall or leave the table.
        Assert.InRange(pad.transform.position.x, -2.675f, 2.675f);
        Assert.InRange(pad.transform.position.z, -1.9f, 1.9f);
        // The racket, having sent the puck back into the wall it touches, goes away: the puck leaves the wall.
        cpu.transform.position = at;
        Host.Wait(2);
        // With the racket gone, x must rise above −2.4, so the puck has moved away from the wall.
        Assert.InRange(pad.transform.position.x, -2.4f, 2.675f);
    }

    [Fact]
    public void L3_InGameControls()
    {
        // Reused after each goal change, so shows 0 to 3 of MyGoal/CenterBar are taken in order.
        const string goal = "show MyGoal/CenterBar";
        // Order matters to the indexes below. The puck is shown around Faster and Slower, and
        // again after ResetPuck and a 5.2 s wait. The goal bars are shown after GoalSize, Period
        // and each arrow hold, the floor around F, and the camera after C and CameraView. A screen
        // follows R and another follows Escape.
        var output = Run(PlayerProcess.NewRoot(), S + "OK", "wait 5.7", "show Pad(Clone)", "click Canvas/HUD/Faster", "show Pad(Clone)",
            "click Canvas/HUD/Slower", "show Pad(Clone)", "click Canvas/HUD/ResetPuck", "wait 5.2", "show Pad(Clone)", "click Canvas/HUD/GoalSize", goal, "show EnemyGoal/RightBar", "key Period", goal,
            "show Floor", "key F", "show Floor", "hold RightArrow 15", goal, "show EnemyGoal/CenterBar", "hold LeftArrow 20", goal,
            "key C", "show CameraCenter", "click Canvas/HUD/CameraView", "wait 1.1", "show CameraCenter",
            "key R", "wait 0.1", "screen", "key Escape", "wait 0.1", "screen");
        var v = Enumerable.Range(0, 3).Select(i => Vec(Shown(output, "Pad(Clone)", i), "velocity")).ToArray();
        // k takes 0 and 2, that is x and z, and skips y.
        for (int k = 0; k < 3; k += 2)
        {
            // Faster multiplies the speed by 1.5, so 0.60 becomes 0.90.
            Assert.Equal(v[0][k] * 1.5, v[1][k], 0.015);   // shown with two decimals
            // Slower takes it back to the first value, to two places.
            Assert.Equal(v[0][k], v[2][k], 2);
        }
        Assert.NotEqual(0f, Vec(Shown(output, "Pad(Clone)", 3), "velocity")[0]);   // Reset brings a launched puck back
        // After GoalSize the centre bar is 320 wide, and after Period it is 160, half as wide.
        Assert.Contains("scale=(320.00, 5.00, 36.00)", Shown(output, "MyGoal/CenterBar", 0));
        Assert.Contains("localPosition=(220.00, 0.00, 0.00) euler=(0.00, 0.00, 0.00) scale=(120.00, 10.00, 24.00)", Shown(output, "EnemyGoal/RightBar"));
        Assert.Contains("scale=(160.00, 5.00, 36.00)", Shown(output, "MyGoal/CenterBar", 1));
        // F changes the floor colour from white to black.
        Assert.Contains("color=" + White, Shown(output, "Floor", 0));
        Assert.Contains("color=RGBA(0.000, 0.000, 0.000, 1.000)", Shown(output, "Floor", 1));
        // Holding RightArrow for 15 widens both goals alike to 390 to 400; holding LeftArrow for
        // 20 then narrows them to 75 to 85.
        Assert.InRange(Vec(Shown(output, "MyGoal/CenterBar", 2), "scale")[0], 390f, 400f);
        Assert.Equal(Vec(Shown(output, "MyGoal/CenterBar", 2), "scale")[0], Vec(Shown(output, "EnemyGoal/CenterBar"), "scale")[0]);
        Assert.InRange(Vec(Shown(output, "MyGoal/CenterBar", 3), "scale")[0], 75f, 85f);
        Assert.Equal(300f, Vec(Shown(output, "CameraCenter", 0), "euler")[0], 1);      // C tilts the view
        Assert.Equal(-0.25f, Vec(Shown(output, "CameraCenter", 1), "position")[2], 2); // the other side's view
        // After R, the first screen is still local_Game, with the settings OK button and no puck.
        // After Escape, the next screen is Title.
        var screens = Screens(output);
        Assert.StartsWith("local_Game", screens[0]);
        Assert.Contains("Canvas/Settings/OK/Text: OK", screens[0]);
        Assert.DoesNotContain("Pad(Clone)", screens[0]);
        Assert.StartsWith("Title", screens[1]);
    }

    [Fact]
    public void L4_PredictionLineEndsOnAWallAndShowsTheGhostOnTheRacketLine()
    {
        var root = PlayerProcess.NewRoot();
        // In process, so the test can set the puck's position and velocity and read the
        // LineRenderer directly.
        LoadInProcess(root);
        var toggle = Host.FindPath("Canvas/HUD/PredictionLine");
        // Switched on before OK, so the line is already drawing when the puck is launched.
        Assert.True(Host.Click(toggle));
        Assert.True(Host.Click(Host.FindPath("Canvas/Settings/OK")));
        Host.Wait(5.7f);
        var pad = GameObject.FindWithTag("Pad");
        var line = pad.GetComponent<LineRenderer>();
        var ghost = GameObject.Find("Ghost_Pad");
        pad.transform.position = new Vector3(0, 0.1f, 0);
        pad.GetComponent<Pad_Local>().Velocity_Change(0.7f, 1, 1);   // launch (-0.6, 0, -0.7): ends on the bottom wall
        Assert.Equal(4, line.positionCount);
        // The direction ratio is x/z = 0.6/0.7 = 6/7. Reaching the bottom wall line at z −1.545
        // gives x = −1.3243, at height 0.1.
        Assert.True((line.GetPosition(3) - new Vector3(-1.545f * 6 / 7, 0.1f, -1.545f)).magnitude < 1e-4f);
        Assert.True(ghost.GetComponent<MeshRenderer>().enabled);
        // The ghost lies on the same path at z −1.245, 0.3 before the wall line, so x = −1.245 ×
        // 6/7 = −1.0671.
        Assert.True((ghost.transform.position - new Vector3(-1.245f * 6 / 7, 0.1f, -1.245f)).magnitude < 1e-4f);
        // Unity sends a hit to the puck's scripts in no set order: with the painter's first, the line still follows the bounce.
        var hit = typeof(Physics).GetMethod("Hit", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { GameObject.FindWithTag("Wall").GetComponent<Collider>(), Vector3.zero, Vector3.forward });
        // Invokes the painter before the puck script, through reflection on their non-public
        // OnCollisionEnter.
        foreach (var c in new MonoBehaviour[] { pad.GetComponent<Painter_PredictionLine>(), pad.GetComponent<Pad_Local>() })
            c.GetType().GetMethod("OnCollisionEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new[] { hit });
        Assert.Equal(1.545f, line.GetPosition(line.positionCount - 1).z);           // (-0.6, 0, 0.7) ends on the top wall
        pad.GetComponent<Pad_Local>().Velocity_Change(0.1f, 1, 1);   // (-0.6, 0, -0.1): ends on the left wall
        // The last of the six points is at x −2.675, the left wall line.
        Assert.Equal(6, line.positionCount);
        Assert.Equal(-2.675f, line.GetPosition(5).x);
        // A path that ends on the left wall leaves the ghost hidden.
        Assert.False(ghost.GetComponent<MeshRenderer>().enabled);
        pad.transform.position = new Vector3(-2.5f, 0.1f, -1.4f);
        pad.GetComponent<Pad_Local>().Velocity_Change(0.7f, 1, 1);   // a step past the bottom-left corner ends on the bottom wall
        Assert.Equal(-1.545f, line.GetPosition(line.positionCount - 1).z);
        Host.Click(toggle);                                          // off: the line goes and is not drawn again
        pad.GetComponent<Pad_Local>().Velocity_Change(0.7f, 1, 1);
        // While the toggle is off, a new launch draws no points and does not show the ghost.
        Assert.Equal(0, line.positionCount);
        Assert.False(ghost.GetComponent<MeshRenderer>().enabled);
        Host.Click(toggle);                                          // on again, saved for the next start

        // A new Player process on the same root checks that the toggle's on state was saved.
        var output = Run(root, "show Canvas/HUD/PredictionLine", S + "OK", "wait 5.7", "show Pad(Clone)");
        Assert.Contains("Image enabled=True color=" + White, Shown(output, "Canvas/HUD/PredictionLine"));
        // At least two points means the line is drawn from the puck to a wall.
        Assert.True(int.Parse(Regex.Match(Shown(output, "Pad(Clone)"), @"LineRenderer points=(\d+)").Groups[1].Value) >= 2, output);
    }

    [Fact]
    public void L5_GameSetWritesTheGazeRecordAndShowsTheHeatMap()
    {
        var root = PlayerProcess.NewRoot();
        // Twenty-nine TimeDown clicks take the time from 300 to 10, at 10 s a click. The pointer
        // is placed before OK, and 17 s covers the countdown and the 10 s match.
        var output = Run(root, Repeat(29, S + "TimeDown").Concat(new[] { "screen", "mouse 300 200", S + "OK", "wait 17", "screen",
            "show HeatMapCanvas", "show LineCanvas" }).ToArray());
        Assert.Contains("Canvas/Settings/Time: 10\n", Screens(output)[0]);
        // Only the start of the text is checked, since the time-up result can be either a win or a
        // loss.
        Assert.Contains("ResultCanvas/Result: You ", Screens(output)[1]);   // time up
        foreach (var canvas in new[] { "HeatMapCanvas", "LineCanvas" })
        {
            // Both canvases must be active and show a sprite.
            Assert.Contains("active=True", Shown(output, canvas));
            Assert.DoesNotContain("sprite=none", Shown(output, canvas));
        }
        var dir = Path.Combine(root, "YOUR_RECORD");
        var csv = File.ReadAllLines(Directory.GetFiles(dir, "*.csv").Single());
        // header is the index of the screen-size line, and its value line follows it. rows counts
        // every line after the "#GameTime,Gaze_X,Gaze_Y" header.
        int header = Array.IndexOf(csv, "#Screen_X,Screen_Y,GazeDataCount"), rows = csv.Length - Array.IndexOf(csv, "#GameTime,Gaze_X,Gaze_Y") - 1;
        Assert.Equal("1920,1080," + rows, csv[header + 1]);           // one sample a physics step, each written
        // At 50 samples a second this is 750 to 850 rows.
        Assert.InRange(rows, 50 * 15, 50 * 17);
        // The last sample holds the pointer position that was set before OK.
        Assert.EndsWith(",300,200", csv.Last());
        foreach (var kind in new[] { "_HM.png", "_Line.png" })
        {
            var png = File.ReadAllBytes(Directory.GetFiles(dir, "*" + kind).Single());
            // In a PNG, bytes 16 to 19 and 20 to 23 are the IHDR width and height, stored
            // big-endian, so both images must be 1920 by 1080.
            Assert.Equal(new[] { 1920, 1080 }, new[] { 16, 20 }.Select(o => png[o] << 24 | png[o + 1] << 16 | png[o + 2] << 8 | png[o + 3]));
        }
    }
}
