// The start program: lays out a Unity-like build folder, registers the scenes and prefabs, loads Title
// and runs the game from commands typed on standard input (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

static class Program
{
    /// <summary>
    /// Main sets up the build folder, registers the scenes, loads Title and then runs one command
    /// per input line until a quit or the end of input.
    /// </summary>
    static int Main(string[] args)
    {
        // Web fetches, WAV loads and the gaze helper's reader run on pool threads; two cores would give only two.
        System.Threading.ThreadPool.SetMinThreads(16, 16);
        // UTF8Encoding(false) writes no byte-order mark, so the first output line starts with its
        // own text.
        Console.OutputEncoding = new UTF8Encoding(false);
        Console.InputEncoding = new UTF8Encoding(false);
        string root = "PlayerRun";
        bool log = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--log") log = true;
            else if (args[i] == "--root" && i + 1 < args.Length) root = args[++i];
        }
        // The root is made absolute before the working directory changes, so the paths built from
        // it keep pointing at the same folder.
        root = Path.GetFullPath(root);
        string data = Path.Combine(root, "Player_Data");
        Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
        Directory.CreateDirectory(Path.Combine(root, "YOUR_RESOURCES", "BGM"));
        string exe = AppDomain.CurrentDomain.BaseDirectory;
        string helper = Path.Combine(exe, "EyeMoTMouse.exe");
        if (File.Exists(helper))
        {
            Directory.CreateDirectory(Path.Combine(root, "EyeMoTMouse"));
            // Overwrite is on, so a run over an existing build folder replaces the helper instead
            // of throwing.
            File.Copy(helper, Path.Combine(root, "EyeMoTMouse", "EyeMoTMouse.exe"), true);
        }
        // From here on, relative paths resolve inside the build folder.
        Directory.SetCurrentDirectory(root);
        // Unity's dataPath uses forward slashes on every platform.
        Host.SetDataPath(data.Replace('\\', '/'));
        Host.SetVersion("1.0.0");
        if (log) Host.LogMessage += m => Console.WriteLine("[log] " + m);
        bool quit = false;
        // The flag is checked before each read, so a quit ends the loop once the current command
        // is done.
        Host.Quit += () => quit = true;

        Scenes.Register();
        Host.LoadScene("Title");
        // One frame runs so the Title scene is live before the first command.
        Host.Frame();

        string line;
        while (!quit && (line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped as script comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // A failing command, including one with missing words, prints its message and the
            // script goes on.
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            // Output is flushed after each command so a reader on the pipe sees each result as it
            // happens.
            Console.Out.Flush();
        }
        // End of input without a quit still goes through Application.Quit.
        if (!quit) Application.Quit();
        Console.WriteLine("quit");
        Console.Out.Flush();
        // _exit skips runtime shutdown and buffer flushing, so all output must be flushed before
        // this call.
        _exit(0);   // Mono's own shutdown can hang on a web request's socket still closing
        // _exit does not return; this line only satisfies Main's int result.
        return 0;
    }

    [System.Runtime.InteropServices.DllImport("libc")]
    static extern void _exit(int status);

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under every locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// "path#n" picks the n-th object at that path, and no suffix means 0; e.g. "Canvas/OK#1" gives
    /// path "Canvas/OK" with index 1. A '#' at position 0 is not taken as a suffix.
    /// </summary>
    static GameObject Find(string path)
    {
        int index = 0, hash = path.LastIndexOf('#');
        if (hash > 0) { index = int.Parse(path.Substring(hash + 1)); path = path.Substring(0, hash); }
        var go = Host.FindPath(path, index);
        if (go == null) throw new Exception("no object " + path);
        return go;
    }

    static void Run(string line)
    {
        // Empty entries are dropped, so repeated spaces add no words; the line is trimmed and
        // non-empty, so w[0] exists.
        var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // rest keeps inner spaces, so click, enter, exit and show accept paths with spaces; slide
        // and pick take w[1], which cannot hold one.
        string rest = line.Substring(w[0].Length).Trim();
        switch (w[0])
        {
            // Pending web requests get a bounded wait of 10 before the timed wait starts.
            case "wait": Host.WaitForWebRequests(10); Host.Wait(F(w[1])); break;
            // The key stays down one frame and up one frame, so both the press and the release
            // fall on a frame of their own.
            case "key": var k = Key(w[1]); Host.SetKey(k, true); Host.Frame(); Host.SetKey(k, false); Host.Frame(); break;
            case "hold": k = Key(w[1]); Host.SetKey(k, true); Host.Wait(F(w[2])); Host.SetKey(k, false); Host.Frame(); break;
            case "mouse": Host.SetMousePosition(new Vector3(F(w[1]), F(w[2]), 0)); break;
            // Left button only, down for one frame and then up for one.
            case "press": Host.SetMouseButton(0, true); Host.Frame(); Host.SetMouseButton(0, false); Host.Frame(); break;
            case "click": if (!Host.Click(Find(rest))) Console.WriteLine("not clickable: " + rest); break;
            case "enter": Host.PointerEnter(Find(rest)); break;
            case "exit": Host.PointerExit(Find(rest)); break;
            case "slide": if (!Host.SetSlider(Find(w[1]), F(w[2]))) Console.WriteLine("no slider: " + w[1]); break;
            case "pick": if (!Host.PickDropdown(Find(w[1]), int.Parse(w[2]))) Console.WriteLine("no dropdown: " + w[1]); break;
            case "screen": Screen(); break;
            case "show": Show(Find(rest)); break;
            case "peer": Peer(w); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    /// <summary>
    /// Parsing ignores case, so "space" matches KeyCode.Space.
    /// </summary>
    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

    /// <summary>Prints every text a player would see: active, enabled, and under no disabled canvas.</summary>
    static void Screen()
    {
        Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (var go in Host.AllObjects(false))
        {
            if (!Shown(go)) continue;
            foreach (var c in go.GetComponents<Component>())
            {
                // Disabled Text or TMP_Text components are skipped even on a shown object.
                string text = c is Text t && t.enabled ? t.text : c is TMP_Text m && m.enabled ? m.text : null;
                // Newlines are escaped so each text stays on one output line.
                if (!string.IsNullOrEmpty(text)) Console.WriteLine(Host.PathOf(go) + ": " + text.Replace("\n", "\\n"));
            }
        }
    }

    /// <summary>
    /// A disabled Canvas hides everything under it while the objects stay active, so both the
    /// canvas chain and activeInHierarchy are checked.
    /// </summary>
    static bool Shown(GameObject go)
    {
        for (var t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<Canvas>() is Canvas c && !c.enabled) return false;
        return go.activeInHierarchy;
    }

    static void Show(GameObject go)
    {
        var t = go.transform;
        Console.WriteLine($"{Host.PathOf(go)} active={go.activeSelf} inHierarchy={go.activeInHierarchy} tag={go.tag} position={t.position} localPosition={t.localPosition} euler={t.eulerAngles} scale={t.localScale}");
        // The object named PhotonMono also prints the network state.
        if (go.name == "PhotonMono") Console.WriteLine($"  PhotonNetwork connected={PhotonNetwork.connected} room={PhotonNetwork.room?.Name ?? "none"} players={PhotonNetwork.playerList.Length} master={PhotonNetwork.isMasterClient} playerName={PhotonNetwork.playerName}");
        foreach (var c in go.GetComponents<Component>())
        {
            string s = c.GetType().Name;
            if (c is Behaviour b) s += " enabled=" + b.enabled;
            // Only the first matching case runs; LineRenderer must stay above Renderer, its base
            // type, or its point count would never print.
            switch (c)
            {
                case RectTransform r: s += " size=" + r.sizeDelta; break;
                case Image i: s += $" color={i.color} sprite={(i.sprite == null ? "none" : i.sprite.name)}"; break;
                case Text x: s += " text=" + x.text; break;
                case TMP_Dropdown d: s += $" value={d.value} options={string.Join("|", d.options.Select(o => o.text))}"; break;
                case TMP_Text x: s += $" text={x.text} color={x.color}"; break;
                case Button bt: s += " interactable=" + bt.interactable; break;
                case Slider sl: s += $" value={sl.value} range={sl.minValue}..{sl.maxValue}"; break;
                case AudioSource a: s += $" clip={(a.clip == null ? "none" : a.clip.name)} playing={a.isPlaying} volume={a.volume}"; break;
                case Rigidbody rb: s += " velocity=" + rb.velocity; break;
                case LineRenderer l: s += " points=" + l.positionCount; break;
                case Renderer rd: s += $" enabled={rd.enabled} color=" + (rd.sharedMaterial == null ? "none" : rd.sharedMaterial.color.ToString()); break;
            }
            Console.WriteLine("  " + s);
        }
    }

    static void Peer(string[] w)
    {
        switch (w[1])
        {
            case "room": Kit.PeerRoom(w[2], w.Skip(3).ToArray()); break;
            case "join": PhotonPeers.Join(w[2]); break;
            case "leave": PhotonPeers.Leave(w[2]); break;
            case "set": PhotonPeers.SetRoomProperty(w[2], Value(w[3]), w.Length > 4 ? w[4] : null); break;
            case "rpc":
                var view = Find(w[2]).GetComponent<PhotonView>();
                PhotonPeers.Rpc(view, w[3], w.Skip(4).Select(Value).ToArray());
                break;
            case "spawn":
                // A rotation is read only when the three angles w[7], w[8] and w[9] follow;
                // otherwise identity is used.
                var rotation = w.Length > 7 ? Quaternion.Euler(F(w[7]), F(w[8]), F(w[9])) : Quaternion.identity;
                PhotonPeers.Instantiate(w[2], w[3], new Vector3(F(w[4]), F(w[5]), F(w[6])), rotation);
                break;
            case "serialize": PhotonPeers.Serialize(Find(w[2]).GetComponent<PhotonView>(), w.Skip(3).Select(Value).ToArray()); break;
            default: Console.WriteLine("unknown peer command: " + w[1]); break;
        }
    }

    /// <summary>A typed value: 3 is an int, 3.5 or 3f a float, true/false a bool, anything else a string.</summary>
    static object Value(string s)
    {
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
        if (float.TryParse(s.TrimEnd('f'), NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        if (bool.TryParse(s, out bool b)) return b;
        return s;
    }
}
