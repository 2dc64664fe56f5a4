// C1-C11: components that no scene places, run in-process on the stand-in; each test sets up what a scene would hold.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ComponentTests : IDisposable
{
    /// <summary>
    /// Instance members of any visibility, so Get, Set and the reflection calls in the tests reach
    /// private fields and methods of the scripts.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// One temporary folder per test run, named with a fresh GUID so that separate runs don't read
    /// each other's files; it is static, so every test in the run uses the same one.
    /// </summary>
    static readonly string data = Path.Combine(Path.GetTempPath(), "components-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Counts Scene() calls so that each call registers a distinct scene name and build index.
    /// </summary>
    static int scenes;

    /// <summary>Loads a new empty scene of the test's own (leftovers are destroyed) and resets the statics the scripts share.</summary>
    internal static void Scene()
    {
        Host.SetDataPath(data);
        // These statics keep their values across tests in one process. They are reset here so that
        // a hit count, goal flag, end flag, draw count or player name left by an earlier test
        // can't change this test's results.
        Pad.hit = 0;
        GoalEffect.Goal_flag = GoalEffect2.Goal_flag = goaleffectmanager.Goal_flag = 0;
        SpecialManager.SpecialEnd_flag = false;
        Graphics.drawMeshCount = 0;
        PhotonNetwork.playerName = "";
        // Pre-increment: the first call makes components-1 with build index 101, the second
        // components-2 with 102, and so on.
        var name = "components-" + ++scenes;
        // The builder creates nothing, so the loaded scene holds only what the test adds after
        // this call.
        Host.RegisterScene(name, 100 + scenes, () => { });
        Host.LoadScene(name);
    }

    /// <summary>
    /// Leaves any room that an earlier Room() call joined, so the next test connects from scratch.
    /// </summary>
    public void Dispose() { PhotonNetwork.Disconnect(); }

    /// <summary>Counts the log lines holding text while run runs.</summary>
    static int Logged(string text, Action run)
    {
        int n = 0;
        // Adds one per matching line, however often the text occurs in that line.
        Action<string> count = line => n += line.Contains(text) ? 1 : 0;
        Host.LogMessage += count;
        // The handler is removed in finally, so a run that throws doesn't leave it counting lines
        // logged by later code.
        try { run(); } finally { Host.LogMessage -= count; }
        return n;
    }

    /// <summary>This client connects anew and creates a new room (and so is its master).</summary>
    static void Room(Hashtable props = null)
    {
        // Disconnecting first means this client can't still be in an earlier room when it creates
        // the new one.
        PhotonNetwork.Disconnect();
        PhotonNetwork.ConnectUsingSettings("1");
        // One frame after connecting and another after creating let each step take effect before
        // the next step and before the master check.
        Host.Frame();
        // The GUID in the name keeps rooms from different calls apart; props null gives a room
        // with no custom properties.
        PhotonNetwork.CreateRoom("components-" + Guid.NewGuid().ToString("N"), new RoomOptions { CustomRoomProperties = props }, null);
        Host.Frame();
        Assert.True(PhotonNetwork.isMasterClient);
    }

    static GameObject Obj(string name, Vector3 pos, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.position = pos;
        return go;
    }

    static Rigidbody Body(GameObject go, Vector3 velocity)
    {
        // Reuses a Rigidbody the object already has, such as one listed in Obj's components, or
        // else adds one.
        var rb = go.GetComponent<Rigidbody>() ?? go.AddComponent<Rigidbody>();
        // Gravity is off, so the set velocity alone moves the body and positions in the tests can
        // be worked out as speed × time.
        rb.useGravity = false;
        rb.velocity = velocity;
        return rb;
    }

    static AudioSource Sound(GameObject go)
    {
        var a = go.AddComponent<AudioSource>();
        // 44100 × 10 samples at 44100 Hz make a 10 s mono clip, long enough that isPlaying is
        // still true when a test checks it.
        a.clip = AudioClip.Create("se", 44100 * 10, 1, 44100, false);
        return a;
    }

    /// <summary>
    /// GetField returns null for a name that doesn't match, so a misspelt field fails here with a
    /// NullReferenceException rather than with an assertion.
    /// </summary>
    static object Get(object o, string field) { return o.GetType().GetField(field, Any).GetValue(o); }
    static void Set(object o, string field, object value) { o.GetType().GetField(field, Any).SetValue(o, value); }

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        // Compares the length of the difference, so the tolerance bounds the distance over all
        // three axes together. F4 prints four decimals, so near-misses show in the failure
        // message.
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected.ToString("F4") + ", got " + actual.ToString("F4"));
    }

    [Fact]
    public void C1_GoalEffectCubesRunTheirPathsAndResetTheFlag()
    {
        Scene();
        // The manager drives two cubes parked at x ±147, y 210, z 100; the asserts below expect
        // both cubes back there after each animation.
        var m = Obj("GoalEffectManager", Vector3.zero).AddComponent<goaleffectmanager>();
        m.right_cube = Obj("Right", new Vector3(147, 210, 100));
        m.left_cube = Obj("Left", new Vector3(-147, 210, 100));
        m.right_part = m.right_cube.AddComponent<ParticleSystem>();
        m.left_part = m.left_cube.AddComponent<ParticleSystem>();
        m.right_trail = m.right_cube.AddComponent<TrailRenderer>();
        m.left_trail = m.left_cube.AddComponent<TrailRenderer>();
        m.bomb_se = Sound(m.gameObject);
        m.GoalEffectTMP = Obj("GoalEffectTMP", Vector3.zero);
        // Paths right, up, then left; sep 0.99 makes each step 1.0101 units, so the cubes pass the corners and must snap to them.
        Func<Type, int, MonoBehaviour> cube = (type, which) =>
        {
            var c = (MonoBehaviour)Obj(type.Name + which, new Vector3(147, 210, 100), typeof(Rigidbody)).AddComponent(type);
            Body(c.gameObject, Vector3.zero);
            Set(c, "which_cube", which);
            Set(c, "Road_X", new float[] { -50, 0, 0, -50 });
            Set(c, "Road_Y", new float[] { 0, 0, 50, 50 });
            Set(c, "Road_Z", 5f);
            Set(c, "sep", 0.99f);
            return c;
        };
        // Two cubes of each script are made; which 1 is the mirrored cube, as the checks at the
        // path ends show.
        MonoBehaviour ge0 = cube(typeof(GoalEffect), 0), ge1 = cube(typeof(GoalEffect), 1), ge2 = cube(typeof(GoalEffect2), 0), ge3 = cube(typeof(GoalEffect2), 1);
        var cubes = new[] { ge0, ge1, ge2, ge3 };
        // Sets both path scripts' flags and runs one frame, leaving the manager's own flag as it
        // is.
        Action<int> flag = f => { GoalEffect.Goal_flag = GoalEffect2.Goal_flag = f; Host.Frame(); };
        Action<float> at = y => { foreach (var c in cubes) Near(new Vector3(c == ge0 || c == ge2 ? -50 : 50, y, 5), c.transform.position); };   // path ends, mirrored for cubes 1
        // With every flag at 0, the first frame leaves the goal text object hidden.
        Host.Frame();
        Assert.False(m.GoalEffectTMP.activeSelf);

        // Starts a type-1 goal for all three scripts at once.
        goaleffectmanager.Goal_flag = GoalEffect.Goal_flag = GoalEffect2.Goal_flag = 1;
        // At 1.5 s the right manager cube has moved only in y (x still 147, y between 94 and 326).
        // ge0 is on the up leg, at x 0 with y strictly between the corners 0 and 50.
        Host.Wait(1.5f);
        Assert.True(m.GoalEffectTMP.activeSelf);
        Assert.Equal(147f, m.right_cube.transform.position.x);
        Assert.InRange(m.right_cube.transform.position.y, 94f, 326f);
        Assert.Equal(0f, ge0.transform.position.x);
        Assert.InRange(ge0.transform.position.y, 1f, 49f);
        Near(Vector3.Scale(ge0.transform.position, new Vector3(-1, 1, 1)), ge1.transform.position);   // the mirrored cube runs the mirrored path
        // The mirrored cube's Road_X holds the negated values, so the mirror is written into the
        // field itself.
        Assert.Equal(new float[] { 50, 0, 0, 50 }, (float[])Get(ge1, "Road_X"));

        // At 3.8 s the manager cubes have reached (±51, 327, -13), particles and bomb sound play,
        // trail and text are off, and every flag is back to 0. The path cubes sit at their path
        // ends (±50, 50, 5).
        Host.Wait(2.3f);
        Near(new Vector3(51, 327, -13), m.right_cube.transform.position);
        Near(new Vector3(-51, 327, -13), m.left_cube.transform.position);
        Assert.True(m.right_part.isPlaying && m.left_part.isPlaying && m.bomb_se.isPlaying);
        Assert.False(m.right_trail.enabled || m.GoalEffectTMP.activeSelf);
        Assert.Equal(0, goaleffectmanager.Goal_flag);
        at(50);
        Assert.Equal(0, GoalEffect.Goal_flag);
        Assert.Equal(0, GoalEffect2.Goal_flag);

        // At 5 s both manager cubes are back where they started, with their trails on again.
        Host.Wait(1.2f);
        Near(new Vector3(147, 210, 100), m.right_cube.transform.position);
        Near(new Vector3(-147, 210, 100), m.left_cube.transform.position);
        Assert.True(m.right_trail.enabled && m.left_trail.enabled);

        // Escape during the animation stops it: the cubes stay parked.
        goaleffectmanager.Goal_flag = 1;
        // 1.5 s into a new animation comes a single frame with Escape held, then 1 s more.
        Host.Wait(1.5f);
        Host.SetKey(KeyCode.Escape, true);
        Host.Frame();
        Host.SetKey(KeyCode.Escape, false);
        Host.Wait(1f);
        Near(new Vector3(147, 210, 100), m.right_cube.transform.position);

        // A second type-1 goal mirrors the path once, not back; a type-2 goal runs the reversed path
        // along each leg, and the goal after it starts from the path's start again.
        flag(1);
        // One frame after the next goal, every cube is at its path start (-50 or 50, 0, 5). Cube 1
        // still being at +50 shows that its path was not negated a second time.
        at(0);
        flag(0);
        flag(2);
        // Half a second into the type-2 goal, every cube is on the top leg (y 50) between its
        // corners, which is where the forward path ends.
        Host.Wait(0.5f);
        foreach (var c in cubes) Assert.True(Math.Abs(c.transform.position.x) is > 1f and < 49f && c.transform.position.y == 50, c.name + " " + c.transform.position);
        // At 4 s the reversed run is over: it ends at the forward path's start, and both flags are
        // cleared.
        Host.Wait(3.5f);
        at(0);
        Assert.Equal(0, GoalEffect.Goal_flag + GoalEffect2.Goal_flag);
        flag(1);
        at(0);
    }

    [Fact]
    public void C2_TimeCountShowsTheTimeAndTheGameSetCanvas()
    {
        Scene();
        var t = Obj("TimeCount", Vector3.zero).AddComponent<TimeCount>();
        // The text is handed over only by being a child of the TimeCount object; no field is set.
        var text = new GameObject("Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        text.transform.SetParent(t.transform, false);
        var se = Sound(t.gameObject);
        t.GameSetCanvas = Obj("GameSetCanvas", Vector3.zero);
        // Hidden first, so the assert below shows that the script turned the canvas on.
        t.GameSetCanvas.SetActive(false);
        Host.Wait(0.5f);
        // Nothing assigns times, so it stays 0: the game-set canvas shows and the warning stays silent.
        Assert.Equal("Time:0", text.text);
        Assert.True(t.GameSetCanvas.activeSelf);
        Assert.False(se.isPlaying);
    }

    [Fact]
    public void C3_HitCountAndSpeedMeterFollowPadHits()
    {
        Scene();
        // Text and HitCount sit on one object; the asserts read the text that HitCount writes.
        var text = new GameObject("HitCount", typeof(RectTransform), typeof(Text), typeof(HitCount)).GetComponent<Text>();
        var meter = new GameObject("SpeedMeter", typeof(RectTransform)).AddComponent<SpeedMeter>();
        meter.SpeedImage = Host.MakePrefab(new GameObject("SpeedImage", typeof(RectTransform), typeof(Image)));
        // Reads the local y of the meter's children, in child order.
        Func<float[]> icons = () => meter.transform.Cast<Transform>().Select(c => c.localPosition.y).ToArray();
        Host.Frame();
        Assert.Equal("Hit : 0", text.text);
        Assert.Empty(icons());   // Start's icon goes at once while Pad.hit is 0
        // Two hits, one frame each, give two icons 20 units apart, the first at y 0.
        Pad.hit = 1;
        Host.Frame();
        Pad.hit = 2;
        Host.Frame();
        Assert.Equal("Hit : 2", text.text);
        Assert.Equal(new float[] { 0, 20 }, icons());
        Pad.hit = 0;
        Host.Frame();
        Assert.Equal("Hit : 0", text.text);
        Assert.Empty(icons());   // the reset removes every icon
    }

    [Fact]
    public void C4_TenBonusPinsInFourRowsAndAPinOnAnOutZoneVanishes()
    {
        Scene();
        Room();
        for (int i = 0; i < 5; i++)
        {
            // Five prefabs named BounsPads, BounsPads (1) up to BounsPads (4), registered under
            // those names. Each carries a collider, the two pin scripts and a still body at half
            // scale.
            var pin = new GameObject("BounsPads" + (i == 0 ? "" : " (" + i + ")"), typeof(BoxCollider), typeof(BounsPads), typeof(BounsPadsScore));
            pin.tag = "BounsPads";
            pin.transform.localScale = Vector3.one * 0.5f;
            Body(pin, Vector3.zero);
            Host.RegisterPrefab(pin.name, pin);
        }
        // A fixed seed makes any random choice in MiniGame repeat, so the layout below is the same
        // on every run.
        Host.SeedRandom(3);
        Obj("MiniGame", Vector3.zero).AddComponent<MiniGame>();
        Host.Frame();
        // Sorted bottom row first, then left to right, to match the order of the expected list.
        var pins = GameObject.FindGameObjectsWithTag("BounsPads").OrderBy(p => p.transform.position.y).ThenBy(p => p.transform.position.x).ToArray();
        // Rows of 1, 2, 3 and 4 pins, 1.5 apart in y from 24.75 to 29.25. Within a row, neighbours
        // are about 2.571 apart in x (-0.643 to 1.929), and each row starts about 1.286 further
        // left than the row below.
        var expected = new[] { "0.643 24.75", "-0.643 26.25", "1.929 26.25", "-1.929 27.75", "0.643 27.75", "3.214 27.75", "-3.214 29.25", "-0.643 29.25", "1.929 29.25", "4.5 29.25" };
        Assert.Equal(expected, pins.Select(p => Math.Round(p.transform.position.x, 3) + " " + Math.Round(p.transform.position.y, 3)));
        Assert.True(pins.All(p => p.transform.position.z == 0 && p.GetComponent<Rigidbody>().velocity == Vector3.zero));

        // With unit box colliders, the zone's top is at 22.5 and pin 0's lower face at 24.75 −
        // 0.25 = 24.5. At 10 units/s the pin reaches the zone after 0.2 s, well inside the 0.5 s
        // wait.
        var zone = Obj("MyOutZone", new Vector3(0.643f, 22, 0), typeof(BoxCollider));
        zone.tag = "MyOutZone";
        zone.transform.localScale = new Vector3(2, 1, 2);
        pins[0].GetComponent<Rigidbody>().velocity = new Vector3(0, -10, 0);
        Host.Wait(0.5f);
        // Only the pin that touched the zone is deactivated.
        Assert.False(pins[0].activeSelf);
        Assert.True(pins.Skip(1).All(p => p.activeSelf));
    }

    [Fact]
    public void C5_AGoalInTheEnemyOutZoneScoresThroughSystemsAndTheSpecialSequenceRuns()
    {
        Scene();
        Room();
        Host.RegisterPrefab("PadInstanseParticle", new GameObject("PadInstanseParticle", typeof(ParticleSystem)));
        // The Systems object is placed in the scene rather than spawned; the scores it holds are
        // static and the zones change them.
        Obj("System", Vector3.zero, typeof(PhotonView), typeof(Systems));
        var enemy = Obj("EnemyOutZone", new Vector3(0, 0, 3), typeof(MeshRenderer), typeof(BoxCollider), typeof(EnemyOutZone));
        var enemySe = Sound(enemy);
        var mine = Obj("MyOutZone", new Vector3(0, 0, -3), typeof(MeshRenderer), typeof(BoxCollider));
        // master_flag is set to true by reflection before the first frame.
        Set(mine.AddComponent<MyOutZone>(), "master_flag", true);
        enemy.transform.localScale = mine.transform.localScale = new Vector3(10, 1, 1);
        var pad = Obj("Pad", Vector3.zero, typeof(BoxCollider));
        pad.tag = "Pad";
        // The pad heads for the enemy zone at z 3 at 10 units/s.
        var rb = Body(pad, new Vector3(0, 0, 10));
        // Both scores start at 5. After a frame the host score reads 0, and after the goal the
        // guest score still reads 0, so both were reset.
        Systems.host_score = Systems.guest_score = 5;
        Host.Frame();
        Assert.Equal(0, Systems.host_score);
        Assert.False(PhotonManager.Cursor_flag);
        // The enemy zone is tinted red and the own zone blue, using the same two channel values
        // swapped.
        Assert.Equal(new Color(1f, 0.45882353f, 0.45882353f), enemy.GetComponent<Renderer>().material.color);
        Assert.Equal(new Color(0.45882353f, 0.45882353f, 1f), mine.GetComponent<Renderer>().material.color);

        Host.Wait(0.8f);   // hits the enemy zone at 0.2 s, bounces off its own zone at 0.6 s
        // The goal adds one to the host score; the pad, having bounced off its own zone, is moving
        // toward the enemy again.
        Assert.Equal(1, Systems.host_score);
        Assert.Equal(0, Systems.guest_score);
        Assert.True(rb.velocity.z > 0);
        var effect = GameObject.Find("PadInstanseParticle(Clone)");
        Assert.NotNull(effect);
        // The goal effect is spawned at (0, 210, 0), not at the pad.
        Near(new Vector3(0, 210, 0), effect.transform.position);
        Assert.True(enemySe.isPlaying);
        // Calling ScoreManager directly gives the guest a point.
        mine.GetComponent<MyOutZone>().ScoreManager();
        Assert.Equal(1, Systems.guest_score);
        // Destroyed so that it makes no more goals during the special sequence.
        UnityEngine.Object.Destroy(pad);

        var sm = Obj("SpecialManager", Vector3.zero).AddComponent<SpecialManager>();
        sm.Panels = Enumerable.Range(0, 4).Select(i => new GameObject("Panel" + i, typeof(RectTransform), typeof(Image))).ToArray();
        sm.EncountPanel = new GameObject("EncountPanel", typeof(RectTransform));
        sm.Special_SE = new[] { Sound(sm.gameObject), Sound(sm.gameObject), Sound(sm.gameObject) };
        Host.Frame();
        // The first frame hides all panels, whose alpha is 200/255.
        Assert.True(sm.Panels.All(p => !p.activeSelf) && !sm.EncountPanel.activeSelf);
        Assert.Equal(200f / 255f, sm.Panels[0].GetComponent<Image>().color.a, 3);
        Assert.Equal(Color.white, sm.Panels[0].GetComponent<Image>().material.color);   // the shared UI material stays
        sm.StartCoroutine(sm.specials());
        Host.Wait(0.45f);   // one panel every 0.3 s
        Assert.Equal(new[] { true, true, false, false }, sm.Panels.Select(p => p.activeSelf));
        Assert.True(sm.Special_SE[1].isPlaying);
        // At 1.1 s all four panels and the encounter panel show, and the third sound plays.
        Host.Wait(0.65f);
        Assert.True(sm.Panels.All(p => p.activeSelf) && sm.EncountPanel.activeSelf && sm.Special_SE[2].isPlaying);
        Host.Wait(3.2f);
        Assert.Null(GameObject.Find("PadInstanseParticle(Clone)"));   // removed 4 s after the goal
        Host.Wait(0.5f);   // ends after 4.5 s: panels hidden, closing sound, flag a second later
        Assert.True(sm.Panels.All(p => !p.activeSelf) && !sm.EncountPanel.activeSelf && sm.Special_SE[0].isPlaying);
        Assert.False(SpecialManager.SpecialEnd_flag);
        // Checked at 5.9 s, past the 4.5 s end plus a second.
        Host.Wait(1.1f);
        Assert.True(SpecialManager.SpecialEnd_flag);

        var stats = Obj("StatsManager", Vector3.zero).AddComponent<StatsManager>();
        // The score texts and the animator are filled in by reflection.
        foreach (var f in new[] { "host_score_tmp", "guest_score_tmp" }) Set(stats, f, new GameObject(f, typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
        Set(stats, "anim_master", stats.gameObject.AddComponent<Animator>());
        Systems.host_score = 3;   // each serialized update after the third point calls Score_Writer again
        // Three Score_Writer calls one frame apart, then 3.1 s: exactly one GameEND line must be
        // logged across all of it.
        Assert.Equal(1, Logged("GameEND", () => { for (int i = 0; i < 3; i++) { GameObject.Find("System").GetComponent<Systems>().Score_Writer(true); Host.Frame(); } Host.Wait(3.1f); }));
    }

    [Fact]
    public void C5_PhotonManagerLoadsGameOnARoomAndCreatesTheSystemAndTheDemoSpawnsBoxes()
    {
        Scene();
        // Prefabs and a Game scene are registered by name; the Game scene's builder adds a
        // GameScene object for the check after loading.
        Host.RegisterPrefab("Physics Box", new GameObject("Physics Box", typeof(BoxCollider)));
        Host.RegisterPrefab("System", new GameObject("System", typeof(PhotonView), typeof(Systems)));
        Host.RegisterScene("Game", 2, () => new GameObject("GameScene"));
        Obj("Demo", Vector3.zero).AddComponent<Demo2DJumpAndRun>();
        // A frame runs first, so the demo's Start has run before the room is created.
        Host.Frame();
        Room();
        // Six boxes stand in two columns at x ±4.5, three each at y 5.5, 4.5 and 3.5; sorting by x
        // and then by falling y gives a fixed order.
        var boxes = GameObject.FindObjectsOfType<BoxCollider>().Select(b => b.transform.position).OrderBy(p => p.x).ThenByDescending(p => p.y).ToArray();
        Assert.Equal(new[] { -4.5f, -4.5f, -4.5f, 4.5f, 4.5f, 4.5f }, boxes.Select(p => p.x));
        Assert.Equal(new[] { 5.5f, 4.5f, 3.5f, 5.5f, 4.5f, 3.5f }, boxes.Select(p => p.y));

        // A fresh scene drops the demo and its boxes before the manager is tested.
        Scene();
        var pm = Obj("PhotonManager", Vector3.zero).AddComponent<PhotonManager>();
        Host.Frame();
        // After its first frame the manager has set Cursor_flag.
        Assert.True(PhotonManager.Cursor_flag);
        Room();   // OnCreatedRoom loads Game; the manager stays
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("GameScene"));
        Assert.NotNull(GameObject.Find("PhotonManager"));
        // Spawns the registered System prefab; the clone's view belongs to this client.
        pm.CreateSystem();
        Host.Frame();
        var system = GameObject.Find("System(Clone)");
        Assert.True(system.GetComponent<PhotonView>().isMine);
        Assert.False(PhotonManager.Cursor_flag);   // the spawned Systems' Start

        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };   // a master switch to "Player" resets the camera and spawns the racket
        Host.RegisterPrefab("AirHockeyPad_Master", new GameObject("AirHockeyPad_Master"));
        // guide is set by reflection.
        Set(pm, "guide", new GameObject("Guide"));
        PhotonNetwork.playerName = "Player";
        // MasterClient_Search is reached by reflection and run as a coroutine with this client's
        // own player.
        pm.StartCoroutine((System.Collections.IEnumerator)typeof(PhotonManager).GetMethod("MasterClient_Search", Any).Invoke(pm, new object[] { PhotonNetwork.player }));
        Host.Frame();
        // After the switch the camera sits 6.5 above its parent's origin.
        Near(new Vector3(0, 6.5f, 0), cam.transform.localPosition);
        Assert.NotNull(GameObject.Find("AirHockeyPad_Master(Clone)"));
        // The manager outlived the load into Game, so it is destroyed here, with a frame run to
        // finish the destroy.
        UnityEngine.Object.Destroy(pm.gameObject);
        Host.Frame();
    }

    [Fact]
    public void C6_APadThroughTheTriggerMovesTheCameraCentreUp()
    {
        Scene();
        // The centre starts at y 21.5, with the camera 10 behind it as its child.
        var center = Obj("Center", new Vector3(0, 21.5f, 0));
        var cam = Obj("Camera", Vector3.zero).AddComponent<Camera_Rotated_Around>();
        cam.transform.SetParent(center.transform, false);
        cam.transform.localPosition = new Vector3(0, 0, -10);
        cam.Center_object = center;
        // A unit trigger at y 5: the pad's top starts at 2.5 and the trigger's bottom is at 4.5.
        var trigger = Obj("CameraMoveCube", new Vector3(0, 5, 0), typeof(BoxCollider), typeof(cameramove_cube));
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        var pad = Obj("Pad", new Vector3(0, 2, 0), typeof(BoxCollider));
        pad.tag = "Pad";
        Body(pad, new Vector3(0, 5, 0));   // 10 / 5: the move takes 2 s
        Host.Wait(1.4f);   // enters at 0.4 s
        // Mid-move, the centre is between its start and end heights.
        Assert.InRange(center.transform.localPosition.y, 22f, 31.5f);
        Host.Wait(1.2f);
        // At 2.6 s, which is 2.2 s after entry and so past the 2 s move, the centre is 10.75
        // higher.
        Assert.Equal(21.5f + 10.75f, center.transform.localPosition.y, 4);
    }

    [Fact]
    public void C7_RingsAndFieldMeshesAreBuiltAndRingsDrawnEachFrame()
    {
        Scene();
        PhotonNetwork.playerName = "Player";
        // The client plays as Player in a room whose MasterPaddleSize is 2; the ring sizes below
        // are for that size.
        Room(new Hashtable { ["MasterPaddleSize"] = 2 });
        var racket = Obj("Racket", new Vector3(10, 20, 0));
        // The ring hangs under a racket placed away from the origin.
        var ring = Obj("Ring", Vector3.zero, typeof(PhotonView), typeof(Porigon));
        ring.transform.SetParent(racket.transform, false);
        var padRing = Obj("PadRing", Vector3.zero, typeof(PadPorigon));
        padRing.transform.SetParent(Obj("Pad", Vector3.zero).transform, false);
        var field = new GameObject("Field", typeof(RectTransform)).AddComponent<FieldManager>();
        ((RectTransform)field.transform).sizeDelta = new Vector2(200, 100);
        // VertexPair is a non-public nested type, so its instances and array are made by
        // reflection: three pairs with outer x 0.5 and inner x 0.4, at y 0, 0.1 and 0.2.
        var pairType = typeof(FieldManager).GetNestedType("VertexPair", BindingFlags.NonPublic);
        var pairs = Array.CreateInstance(pairType, 3);
        for (int i = 0; i < 3; i++)
        {
            var p = Activator.CreateInstance(pairType);
            pairType.GetField("outer").SetValue(p, new Vector2(0.5f, i * 0.1f));
            pairType.GetField("inner").SetValue(p, new Vector2(0.4f, i * 0.1f));
            pairs.SetValue(p, i);
        }
        Set(field, "_vertices", pairs);
        Set(field, "_isClosed", true);
        Host.Wait(0.05f);
        Assert.Equal(6, Graphics.drawMeshCount);   // two rings, three frames
        // Three pairs give 6 vertices.
        Assert.Equal(6, field.populatedVertexCount);
        var mesh = (Mesh)Get(ring.GetComponent<Porigon>(), "_mesh");
        // 441 = 21 × 21 grid points; 2400 = 20 × 20 quads × 2 triangles × 3 indices.
        Assert.Equal(441, mesh.vertices.Length);
        Assert.Equal(2400, mesh.triangles.Length);
        Assert.Equal(2 * (13 * 1.25f + 2), mesh.bounds.size.x, 3);   // size 2: 13 * 1.25, tube 2
        var padMesh = (Mesh)Get(padRing.GetComponent<PadPorigon>(), "_mesh");
        Assert.Equal(441, padMesh.vertices.Length);
        // The pad ring's mesh has the same grid and is 15 wide and 3 tall.
        Assert.Equal(15f, padMesh.bounds.size.x, 3);
        Assert.Equal(3f, padMesh.bounds.size.y, 3);

        // The sprite covers x 32–64 and y 16–48 of the 64 × 64 texture.
        field.sprite = Sprite.Create(new Texture2D(64, 64), new Rect(32, 16, 32, 32), Vector2.zero);   // one of a sheet's sprites
        var vh = new VertexHelper();
        typeof(FieldManager).GetMethod("OnPopulateMesh", Any).Invoke(field, new object[] { vh });
        // The rect's centre is (32 + 16) / 64 = 0.75 and (16 + 16) / 64 = 0.5, so the UVs follow
        // the sprite's rect, not the whole texture.
        Assert.Equal(new Vector2(0.75f, 0.5f), ((System.Collections.Generic.List<UIVertex>)Get(vh, "vertices"))[0].uv0);   // its centre
        PhotonNetwork.playerName = "Gallery";
        // A ring made while playing as Gallery; over the next 0.05 s no line mentioning
        // Porigon.Update is logged.
        Obj("GalleryRing", Vector3.zero, typeof(PhotonView), typeof(Porigon));
        Assert.Equal(0, Logged("Porigon.Update", () => Host.Wait(0.05f)));
    }

    [Fact]
    public void C8_PackerPacksClampedValues()
    {
        // The four-value form packs six bits each: 1 becomes 63 in the lowest six bits.
        Assert.Equal(63f, Packer.ToFloat(1, 0, 0, 0));
        // Values are clamped to 0..1 and scaled by 63 with the fraction dropped: -1 gives 0, 0.5
        // gives 31 at bit 6, and 2 gives 63 at bit 18.
        Assert.Equal(63f * (1 << 18) + 31 * (1 << 6), Packer.ToFloat(-1, 0.5f, 0, 2));
        // The Vector4 form packs the same way: z 1 gives 63 at bit 12 and w -3 gives 0.
        Assert.Equal(63f * (1 << 12), Packer.ToFloat(new Vector4(0, 0, 1, -3)));
        // Three values take eight bits each, the first at bit 0 and the third at bit 16: 255 ×
        // 65536 = 16711680.
        Assert.Equal(255f, Packer.ToFloat(1, 0, 0));
        Assert.Equal(16711680f, Packer.ToFloat(0, 0, 1));
        // Two values take twelve bits each, and 1.5 clamps to 4095. The largest result, 4095 ×
        // 4096 + 4095 = 2^24 − 1, is exact in a float.
        Assert.Equal(4095f, Packer.ToFloat(1.5f, 0));
        Assert.Equal(4095f * 4096, Packer.ToFloat(0, 1));
    }

    [Fact]
    public void C9_LagMovesTheReceivedPositionByVelocityTimesTheDelay()
    {
        Scene();
        Room();
        // A second peer joins the room and owns the box, so this client only receives its updates.
        PhotonPeers.Join("Other");
        var prefab = new GameObject("LagBox", typeof(PhotonView), typeof(Lag));
        Body(prefab, Vector3.zero);
        // The view observes Lag, so serialized state goes through it.
        prefab.GetComponent<PhotonView>().ObservedComponents.Add(prefab.GetComponent<Lag>());
        Host.RegisterPrefab("LagBox", prefab);
        Host.Frame();
        var box = PhotonPeers.Instantiate("Other", "LagBox", Vector3.zero, Quaternion.identity);
        Host.Frame();
        // Position (1, 2, 3), yaw 90 and velocity (6, 0, 0) are sent from the other peer.
        PhotonPeers.Serialize(box.GetComponent<PhotonView>(), new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0), new Vector3(6, 0, 0));
        Host.Frame();   // arrives one frame after it was sent
        // One frame of delay at 1/60 s gives x = 1 + 6 × 1/60 = 1.1; y and z stay put because the
        // velocity has no y or z.
        Near(new Vector3(1 + 6f / 60, 2, 3), box.transform.position, 1e-4f);
        Assert.Equal(new Vector3(6, 0, 0), box.GetComponent<Rigidbody>().velocity);
        Assert.Equal(90f, box.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void C10_EnemyRacketFollowsTheMouseWithinItsRange()
    {
        Scene();
        Room();
        // The camera stands 500 in front of the racket's plane, facing +z as a new camera does.
        var cam = Obj("Main Camera", new Vector3(0, 0, -500), typeof(Camera));
        cam.tag = "MainCamera";
        var racket = Obj("EnemyRacket", new Vector3(0, -100, 0), typeof(PhotonView), typeof(EnemyRacket));
        // Half the visible width at z 0: 500 × tan 30° for half the vertical view of a default 60°
        // camera, times the aspect ratio.
        float half = 500 * (float)Math.Tan(Math.PI / 6) * Screen.width / Screen.height;
        // Mouse positions just right of centre, far right, and at the left edge.
        foreach (var mouseX in new[] { Screen.width * 0.55f, Screen.width * 0.9f, 0f })
        {
            Host.SetMousePosition(new Vector3(mouseX, 300, 0));
            Host.Frame();
            // Mouse x maps linearly from -half at the left edge to +half at the right, then is
            // held to ±114; y stays at -100.
            float x = Mathf.Clamp((mouseX / Screen.width * 2 - 1) * half, -114, 114);
            Near(new Vector3(x, -100, 0), racket.transform.position);
        }
    }

    [Fact]
    public void C11_SampleIsPushedOnceSelfDestroyEndsAfterThreeSecondsAndTheSkyboxTurns()
    {
        Scene();
        Room();
        var sample = Body(Obj("Sample", Vector3.zero), Vector3.zero);
        sample.gameObject.AddComponent<Sample>();
        var doomed = Obj("Explosion", Vector3.zero, typeof(SelfDestroyScript));
        var sky = Obj("Sky", Vector3.zero).AddComponent<Gameskyboxchanger>();
        sky.SkyBox = new[] { new Material(Shader.Find("Skybox/6 Sided")), new Material(Shader.Find("Skybox/6 Sided")) };
        Host.Wait(0.1f);
        Near(new Vector3(-4, -2, 0), sample.velocity);   // (-200, -100, 0) for one 0.02 s step
        // While this client is master, the first skybox is used.
        Assert.Same(sky.SkyBox[0], RenderSettings.skybox);
        // Rotation starts at 270 and falls by 0.01 per frame; 0.1 s is six frames.
        Assert.Equal(270f - 6 * 0.01f, RenderSettings.skybox.GetFloat("_Rotation"), 3);
        PhotonNetwork.LeaveRoom();
        Host.Wait(2.8f);
        Assert.Same(sky.SkyBox[1], RenderSettings.skybox);   // no longer master
        // At 2.9 s the explosion object still exists.
        Assert.NotNull(GameObject.Find("Explosion"));
        Host.Wait(0.2f);
        // At 3.1 s it is gone. == null uses Unity's overload, which is true for a destroyed
        // object, whereas Assert.Null would check only the C# reference.
        Assert.True(doomed == null);
    }
}
