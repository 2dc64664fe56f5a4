// T1-T7, T10: the Title scene's terms, version notice, name keyboard, options, palettes, music, mute and gaze mouse, through the Player.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class TitleSettingsTests
{
    /// <summary>
    /// Shared command text and object paths. Opt, Keys and Bgm are hierarchy paths that the tests
    /// append to.
    /// </summary>
    const string Yes = "click LicenceCanvas/Yes", Opt = "Canvas/Option", Palette = "ColoPaletteSetting_Canvas_B";
    const string Keys = "Canvas/KeyBoardBackground", Bgm = "Canvas/Option/SoundTab/List/BGMDropdown(Clone)/Dropdown";

    /// <summary>
    /// Runs the Player in root, version URLs pointed at host. Besides Player commands: "~MS" sleeps MS real milliseconds;
    /// Until(...) runs frames until Player.log holds a line the given number of times (work done off the game thread).
    /// </summary>
    static string Run(string root, string host, params string[] lines)
    {
        // The log is deleted before each start, so Until and Count only see lines written by this
        // run.
        var log = Path.Combine(root, "Player_Data", "Player.log");
        if (File.Exists(log)) File.Delete(log);
        var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player.exe") + "\" --root \"" + root + "\"")
        { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        // Points the version URLs at the given host, which is either the test's own HttpListener
        // or NoServer.
        psi.EnvironmentVariables["UNITY_STUB_URL_HOST"] = host;
        using (var p = Process.Start(psi))
        {
            var output = p.StandardOutput.ReadToEndAsync();
            var err = p.StandardError.ReadToEndAsync();
            try
            {
                // A "~" line sleeps in real time. A "?" line, built by Until, repeats frames until
                // the log holds the text n times. Any other line is passed to the Player as a
                // command.
                foreach (var line in lines)
                    if (line.StartsWith("~")) Thread.Sleep(int.Parse(line.Substring(1)));
                    else if (line.StartsWith("?"))
                    {
                        // For example, Until("No!", 2) gives "?2 No!": n is the digits between "?"
                        // and the first space (2), and the text is everything after that space.
                        int n = int.Parse(line.Substring(1, line.IndexOf(' ') - 1));
                        string text = line.Substring(line.IndexOf(' ') + 1);
                        // Each try sends one 0.05 s frame and sleeps 100 ms. After 300 tries
                        // (about 30 s real time) it stops waiting, and the asserts decide the
                        // result.
                        for (int i = 0; i < 300 && Count(Log(root), text) < n; i++) { p.StandardInput.WriteLine("wait 0.05"); Thread.Sleep(100); }
                    }
                    else p.StandardInput.WriteLine(line);
                // Closing standard input is what makes the Player end once every command is read.
                p.StandardInput.Close();
            }
            catch (IOException) { } // the Player has quit
            // Writing to standard input after the Player has quit throws IOException. The catch
            // above swallows it so the wait and the output still come back.
            if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException("Player did not end:\n" + output.Result); }
            return output.Result + err.Result;
        }
    }

    /// <summary>
    /// Encodes a wait-for-log step in the "?n text" form that Run parses.
    /// </summary>
    static string Until(string logLine, int times = 1) { return "?" + times + " " + logLine; }
    static string Log(string root)
    {
        var path = Path.Combine(root, "Player_Data", "Player.log");
        if (!File.Exists(path)) return "";
        // The file is opened with ReadWrite and Delete sharing, so it can be read while the Player
        // still holds it open for writing.
        using (var s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)) return new StreamReader(s).ReadToEnd();
    }
    /// <summary>
    /// Counts only whole lines that equal the text after stray NUL and CR characters are trimmed. A
    /// line that merely contains the text does not count.
    /// </summary>
    static int Count(string text, string line) { return text.Split('\n').Count(l => l.Trim('\0', '\r') == line); }

    /// <summary>The n-th printout of `show path`: its header line and component lines.</summary>
    static string Shown(string output, string path, int n = 0)
    {
        var lines = output.Split('\n');
        // ElementAt(n) throws if the path was printed fewer than n+1 times, which fails the test.
        int start = Enumerable.Range(0, lines.Length).Where(i => lines[i].StartsWith(path + " active=")).ElementAt(n);
        // Keeps the header line plus the indented component lines that follow it, and stops at the
        // first line without two leading spaces.
        return string.Join("\n", lines.Skip(start).TakeWhile((l, i) => i == 0 || l.StartsWith("  ")));
    }
    /// <summary>
    /// As in the menu tests, element 0 is the text before the first screen.
    /// </summary>
    static string[] Screens(string output) { return output.Split(new[] { "scene: " }, StringSplitOptions.None); }
    /// <summary>
    /// Enters a key, stays 1.3 s and leaves it, which is how the name keyboard is typed with dwell
    /// only.
    /// </summary>
    static string[] Dwell(string path) { return new[] { "enter " + path, "wait 1.3", "exit " + path }; }
    /// <summary>
    /// Flattens strings and string arrays (such as Dwell results) into one command list.
    /// </summary>
    static string[] Cmds(params object[] parts) { return parts.SelectMany(x => x as string[] ?? new[] { (string)x }).ToArray(); }
    /// <summary>
    /// No server answers at NoServer, so the version check fails with connection refused (see the
    /// end of T2). The asserts use On for the selected option's colour and Off for an unselected
    /// one.
    /// </summary>
    const string NoServer = "http://127.0.0.1:9", On = "color=RGBA(1.000, 1.000, 1.000, 1.000)", Off = "color=RGBA(0.400, 0.400, 0.400, 1.000)";
    const string Big = "scale=(1.20, 1.20, 1.00)", Small = "scale=(1.00, 1.00, 1.00)";

    [Fact]
    public void T1_TermsShowUntilYesAndNoQuits()
    {
        var root = PlayerProcess.NewRoot();
        var licence = Path.Combine(root, "Player_Data", "StreamingAssets", "LicenceAccept.txt");
        const string start = "Canvas/MenuBackground/StartButton";
        // Start is clicked and dwelt on while the terms are shown. Then Yes is clicked and Start
        // is clicked again.
        var s = Screens(Run(root, NoServer, "screen", "click " + start, "enter " + start, "wait 3.2", "screen", Yes, "click " + start, "screen"));
        Assert.Contains("LicenceCanvas/Yes/Text: Yes", s[1]);
        Assert.Contains("not clickable: " + start, s[1]);          // the terms canvas takes the pointer: no click, no dwell
        Assert.Contains(start + "/Text: Start", s[2]);
        Assert.DoesNotContain("Canvas/LocalButton", s[2]);
        Assert.Contains("LicenceCanvas/Yes/Text: Yes", s[2]);
        Assert.DoesNotContain("LicenceCanvas", s[3]);
        Assert.Contains("Canvas/LocalButton/Text: Local", s[3]);
        // Accepting the terms writes OK as the first line of the licence file, and the next start
        // in the same root skips the terms.
        Assert.Equal("OK", File.ReadLines(licence).First());
        Assert.DoesNotContain("LicenceCanvas", Run(root, NoServer, "screen"));

        root = PlayerProcess.NewRoot();
        licence = Path.Combine(root, "Player_Data", "StreamingAssets", "LicenceAccept.txt");
        // Clicking No ends the Player before the screen command runs, so nothing with "scene:" is
        // printed.
        var output = Run(root, NoServer, "click LicenceCanvas/No", "screen");
        Assert.DoesNotContain("scene:", output);
        Assert.Equal("No", File.ReadLines(licence).First());
        // After No is written, the terms are asked again on the next start.
        Assert.Contains("LicenceCanvas/Yes/Text: Yes", Run(root, NoServer, "screen"));
    }

    [Fact]
    public void T2_VersionNoticeFollowsTheServedVersion()
    {
        // Binding to port 0 picks a free port. The listener is stopped at once so that
        // HttpListener can take the same port.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        string version = "1.0.1", host = "http://127.0.0.1:" + port;
        var http = new HttpListener();
        http.Prefixes.Add(host + "/");
        http.Start();
        Task.Run(() =>
        {
            while (http.IsListening)
                try
                {
                    var c = http.GetContext();
                    // Only the version path gets a body. Every other path gets an empty 404.
                    var body = Encoding.ASCII.GetBytes(c.Request.Url.AbsolutePath == "/version/3dx_01.ver" ? version : "");
                    if (body.Length == 0) c.Response.StatusCode = 404;
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
                catch (Exception) { }
        });
        try
        {
            var root = PlayerProcess.NewRoot();
            // Served 1.0.1 brings up the old-version notice. A dwell of 2.9 s on OK leaves it
            // open, while 0.2 s more (3.1 s) closes it.
            var s = Screens(Run(root, host, Yes, Until("1.0.0"), "screen", "click bildVerCanvas/LinkButton", "enter bildVerCanvas/OKButton", "wait 2.9", "screen", "wait 0.2", "screen"));
            Assert.Contains("bildVerCanvas/BuildCheckText: This App is the old verison.", s[1]);
            Assert.Contains("bildVerCanvas/OKButton/Text: OK", s[2]);
            Assert.DoesNotContain("bildVerCanvas", s[3]);
            // The link button's open request appears in the log as an OpenURL line.
            Assert.Contains("OpenURL: https://www.project-site.example/research/eyemot-3d", Log(root));

            version = "1.0.0";
            // Now the served version is 1.0.0. The fresh log must hold "1.0.0" twice before the
            // screen, and no notice is shown.
            Assert.DoesNotContain("bildVerCanvas", Run(root, host, Until("1.0.0", 2), "screen"));
        }
        finally { http.Stop(); }
        // With no server, the run waits for the connection error. The notice then has its OK
        // button but no old-version text.
        var output = Run(PlayerProcess.NewRoot(), NoServer, Yes, Until("Error: ConnectFailure (Connection refused)"), "screen");
        Assert.Contains("bildVerCanvas/OKButton/Text: OK", output);
        Assert.DoesNotContain("old verison", output);
    }

    [Fact]
    public void T3_KeyboardTypesSavesAndReloadsTheName()
    {
        var root = PlayerProcess.NewRoot();
        // Four key dwells must leave "Ab" in the input line. Two more dwells (SpetialPanel #0,
        // then Enter) close the keyboard and must leave the name "A".
        var s = Screens(Run(root, NoServer, Cmds(Yes, "wait 0.1", "click Canvas/NamePanel/NameButton", "wait 0.1",
            Dwell(Keys + "/SpetialPanel(Clone)#1"), Dwell(Keys + "/WordPanel(Clone)#10"), Dwell(Keys + "/SpetialPanel(Clone)#1"),
            Dwell(Keys + "/WordPanel(Clone)#23"), "screen", Dwell(Keys + "/SpetialPanel(Clone)#0"), Dwell(Keys + "/EnterPanel(Clone)"), "screen")));
        Assert.Contains(Keys + "/InputNameText: Ab", s[1]);
        Assert.Contains(Keys + "/WordPanel(Clone)/FirstWord: q", s[1]);
        Assert.Contains("Canvas/NamePanel/PlayerNameText: A\n", s[2]);
        Assert.DoesNotContain(Keys, s[2]);
        // The name is saved, so a fresh start in the same root shows it again.
        Assert.Contains("Canvas/NamePanel/PlayerNameText: A\n", Run(root, NoServer, "screen"));
    }

    [Fact]
    public void T4_OptionsAreSavedShownAgainAndColoursReset()
    {
        var root = PlayerProcess.NewRoot();
        string r = Opt + "/RacketTab/", c = Opt + "/ColorTab/";
        // The first run only changes options. The second run, with the same root, checks that they
        // were saved.
        Run(root, NoServer, Yes, "wait 0.1", "click " + Opt + "/RacketTabButton", "click " + r + "Control2", "click " + r + "Form1",
            "click " + r + "Size0", "click " + Opt + "/ColorTabButton", "click " + c + "BackGround2", "click " + c + "Pack1");
        // A sound-tab path on the first screen shows the options open on the Sound tab, not the
        // Racket tab. DefaultButton opens a dialog, and Yes in it restores the colours.
        var output = Run(root, NoServer, Yes, "wait 0.1", "screen", "show " + r + "Control0", "show " + r + "Control2", "show " + r + "Form1",
            "show " + r + "Size0", "show " + r + "Size1", "show " + c + "BackGround2", "show " + c + "Pack1", "click " + Opt + "/ColorTabButton",
            "click " + c + "DefaultButton", "screen", "click " + c + "DefaultDialog/Yes", "show " + c + "BackGround0", "show " + c + "BackGround2",
            "show " + c + "Pack1", "show " + c + "Pack2");
        var s = Screens(output);
        Assert.Contains("Canvas/Option/SoundTab/", s[1]);
        Assert.DoesNotContain("Canvas/Option/RacketTab/Control0/Text: Mouse", s[1]);
        // An unselected choice is grey (0.4) and a selected one is white.
        Assert.Contains(Off, Shown(output, r + "Control0"));
        Assert.Contains(On, Shown(output, r + "Control2"));
        Assert.Contains(On, Shown(output, r + "Form1"));
        Assert.Contains(On, Shown(output, r + "Size0"));
        Assert.Contains(Off, Shown(output, r + "Size1"));
        // A chosen colour is drawn at 1.2 scale and the others at 1.0.
        Assert.Contains(Big, Shown(output, c + "BackGround2"));
        Assert.Contains(Big, Shown(output, c + "Pack1"));
        Assert.Contains(c + "DefaultDialog/Text: Restore the default colours?", s[2]);
        Assert.Contains(Big, Shown(output, c + "BackGround0"));
        // Index 1 picks the second printout, taken after the reset: BackGround0 and Pack2 become
        // the big ones.
        Assert.Contains(Small, Shown(output, c + "BackGround2", 1));
        Assert.Contains(Small, Shown(output, c + "Pack1", 1));
        Assert.Contains(Big, Shown(output, c + "Pack2"));
    }

    [Fact]
    public void T5_PaletteKeepsSwatchesAndLatestColourAcrossScenes()
    {
        string p = Palette + "/", swatch = p + "Content/ColorPaletteImage(Clone)";
        var root = PlayerProcess.NewRoot();
        // Saving after red 255 stores red. Saving after green 255 as well stores yellow. Picking
        // swatch #0 must set the blue slider back to 0.
        var output = Run(root, NoServer, Yes, "wait 0.1", "click " + Opt + "/ColorTabButton", "click " + Opt + "/ColorTab/BackGroundPalette",
            "slide " + p + "Red 255", "click " + p + "Save", "slide " + p + "Green 255", "click " + p + "Save", "slide " + p + "Blue 255",
            "click " + swatch + "#0", "wait 0.1", "show " + p + "Blue", "click " + p + "Delete", "click " + p + "OK", "screen",
            "click Canvas/MenuBackground/StartButton", "click Canvas/LocalButton", "wait 0.5", "key Escape", "wait 0.5",
            "show " + swatch, "show " + swatch + "#1", "show " + p + "Preview", "show " + p + "Red", "show " + p + "Green", "click " + Opt + "/ColorTabButton",
            "click " + Opt + "/ColorTab/BackGroundPalette", "slide " + p + "Blue 255", "show " + p + "Preview", "click " + swatch, "wait 0.1", "slide " + p + "Green 128");
        Assert.Contains("value=0 ", Shown(output, p + "Blue"));
        // After OK, the first screen must not show the palette's "Background colour" text.
        Assert.DoesNotContain("Background colour", Screens(output)[1]);
        Assert.Contains("color=RGBA(1.000, 1.000, 0.000, 1.000)", Shown(output, swatch));
        // After the scene round trip only one swatch is left. Showing swatch #1 prints "error: no
        // object".
        Assert.Contains("error: no object " + swatch, output);
        Assert.Contains("color=RGBA(1.000, 0.000, 0.000, 1.000)", Shown(output, p + "Preview"));
        Assert.Contains("value=255 ", Shown(output, p + "Red"));
        Assert.Contains("value=0 ", Shown(output, p + "Green"));
        Assert.Contains("color=RGBA(1.000, 0.000, 1.000, 1.000)", Shown(output, p + "Preview", 1));   // a slider moves the latest colour, not a rebuilt swatch's
        Assert.Contains("color=RGBA(1.000, 1.000, 0.000, 1.000)", Shown(Run(root, NoServer, "show " + swatch), swatch));   // a picked swatch keeps its colour
    }

    static void Wav(string path)
    {
        using (var w = new BinaryWriter(File.Create(path)))
        {
            // Writes a RIFF/WAVE file of n = 80000 silent 16-bit mono samples at 8000 Hz, which is
            // 10 s of audio. The byte rate is 8000 × 2 = 16000, and the RIFF size is 36 + 160000.
            int n = 80000;
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n * 2); w.Write(new byte[n * 2]);
        }
    }

    [Fact]
    public void T6_MusicChoiceIsSavedPreviewedAndPlayed()
    {
        var root = PlayerProcess.NewRoot();
        var bgm = Path.Combine(root, "YOUR_RESOURCES", "BGM");
        Directory.CreateDirectory(bgm);
        // b_song is written before a_song, yet the dropdown must list a_song first.
        Wav(Path.Combine(bgm, "b_song.wav"));
        Wav(Path.Combine(bgm, "a_song.wav"));
        // The run waits for two "scene_num:0" log lines before the dropdowns exist. Picking index
        // 2 selects b_song and plays it on BGMManager. The second dropdown, BGM#1, is set to index
        // 1 (a_song).
        var output = Run(root, NoServer, Yes, Until("scene_num:0", 2), "show " + Bgm, "pick " + Bgm + " 2", "wait 0.05", "show BGMManager",
            "pick " + Bgm + "#1 1");
        Assert.Contains("options=Defalt_BGM|a_song|b_song", Shown(output, Bgm));
        Assert.Contains("clip=b_song playing=True", Shown(output, "BGMManager"));
        output = Run(root, NoServer, Until("scene_num:0", 2), "show " + Bgm, "show TitleBGM",
            "click Canvas/MenuBackground/StartButton", "click Canvas/LocalButton", "wait 0.1", "show Audio/GameBGM");
        // The next start must show the first dropdown still at 2 and play b_song on the title. The
        // game scene must then play a_song from the second choice.
        Assert.Contains("value=2 ", Shown(output, Bgm));
        Assert.Contains("clip=b_song playing=True", Shown(output, "TitleBGM"));
        Assert.Contains("clip=a_song playing=True", Shown(output, "Audio/GameBGM"));
    }

    [Fact]
    public void T6_AnMp3ThatCannotBeConvertedIsKept()
    {
        var root = PlayerProcess.NewRoot();
        var mp3 = Path.Combine(root, "YOUR_RESOURCES", "BGM", "song.mp3");
        Directory.CreateDirectory(Path.GetDirectoryName(mp3));
        // Eight arbitrary bytes are not a valid mp3. The conversion must be attempted (its name
        // appears in the log) and the file must stay on disk.
        File.WriteAllBytes(mp3, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
        Run(root, NoServer, Yes, "wait 0.2");
        Assert.Contains("Convert_mp3_to_wav", Log(root));
        Assert.True(File.Exists(mp3));
    }

    [Fact]
    public void T7_ButtonAndBKeySwitchSoundAndSprite()
    {
        // The mute button and two B key presses each switch sound state in turn. After each
        // switch, the sprite is read.
        var output = Run(PlayerProcess.NewRoot(), NoServer, Yes, "wait 0.3", "click Canvas/MuteButton", "wait 0.1", "show Canvas/MuteButton",
            "key B", "wait 0.1", "show Canvas/MuteButton", "key B", "wait 0.1", "show Canvas/MuteButton");
        Assert.Contains("sprite=sound_off", Shown(output, "Canvas/MuteButton"));
        Assert.Contains("sprite=sound_on", Shown(output, "Canvas/MuteButton", 1));
        Assert.Contains("sprite=sound_off", Shown(output, "Canvas/MuteButton", 2));
    }

    [Fact]
    public void T10_GazeHelperStartsOnceSwitchesAndHearsExit()
    {
        var root = PlayerProcess.NewRoot();
        string gaze = "Canvas/GazeButton", grey = "color=RGBA(0.300, 0.300, 0.300, 1.000)";
        // The log order traced is: No! ×2, then X gives Yes! ×1, then the button gives No! ×3,
        // then X in the game gives Yes! ×2, then back on the title X gives No! ×4. Each of these
        // steps is followed by a show of the gaze button.
        var output = Run(root, NoServer, Yes, Until("No!", 2), "show " + gaze, "key X", Until("Yes!"), "show " + gaze, "click " + gaze, Until("No!", 3),
            "show " + gaze, "click Canvas/MenuBackground/StartButton", "click Canvas/LocalButton", "wait 0.5", "key X", Until("Yes!", 2),
            "key Escape", "wait 0.5", "show Exe_Awake#1", "show " + gaze, "key X", Until("No!", 4), "show " + gaze, "quit");
        var log = Log(root);
        // The helper must be started exactly once, even though the scene changes to the game and
        // back.
        Assert.Equal(1, Count(log, "args.Data: StartUp"));
        Assert.Equal(new[] { 2, 4 }, new[] { Count(log, "Yes!"), Count(log, "No!") });
        // The button is grey (0.3) whenever the latest log answer is No! and white after Yes!, so
        // the five printouts alternate grey, white, grey, white, grey.
        Assert.Contains(grey, Shown(output, gaze));
        Assert.Contains(On, Shown(output, gaze, 1));
        Assert.Contains(grey, Shown(output, gaze, 2));
        Assert.Contains(On, Shown(output, gaze, 3));
        Assert.Contains(grey, Shown(output, gaze, 4));
        // Only one Exe_Awake object exists after returning to the title, so asking for #1 prints
        // "error: no object".
        Assert.Contains("error: no object Exe_Awake\n", output);
        // The helper ends on the exit it is sent, so the script does not kill it again.
        Assert.DoesNotContain("has exited", log);
    }
}
