// The local_Game scene: a match against the computer (settings panel, field, goals, camera, HUD, result,
// heat map) and the prefabs GameManager_Local instantiates (rackets, computer rackets, puck, guide, marker).
// Field: walls' inner faces at x ±2.675 and z ±1.545 (out zones 0.05 behind the goal mouths), top of the field at
// y 0.05, rackets at z ∓1.17.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

static partial class Scenes
{
    /// <summary>
    /// These statics outlive scene loads; LocalPrefabs fills them only once.
    /// </summary>
    static GameObject roundRacket, barRacket, roundCpu, barCpu, puck, guide, pushMarker;
    static Material fieldMat, floorMat, goalLineMat, myRacketMat, enemyRacketMat;

    static partial void LocalGameScene()
    {
        // Runs first because the fields set below refer to these prefabs and materials.
        LocalPrefabs();
        var gm = Kit.Obj("GameManager").AddComponent<GameManager_Local>();

        var t = Table(fieldMat, floorMat, goalLineMat);
        GameObject center = t.center, cam = t.cam;
        GameObject[] my = t.my, enemy = t.enemy;
        Transform audio = t.audio, effects = t.effects, canvas = t.canvas, hud = t.hud;
        AudioSource select = t.select;
        // Out zones 0.05 behind the goal mouths.
        var myOut = Box("MyOutZone", null, new Vector3(0, 0.1f, -1.65f), new Vector3(1.58f, 0.15f, 0.1f), null, true, Kit.Mat("OutZone"));
        // The two out zones differ only in z and in this flag, which only the player's zone sets.
        Kit.Set(myOut.AddComponent<OutZone_Local>(), "Master_flag", true);
        var enemyOut = Box("EnemyOutZone", null, new Vector3(0, 0.1f, 1.65f), new Vector3(1.58f, 0.15f, 0.1f), null, true, Kit.Mat("OutZone"));
        enemyOut.AddComponent<OutZone_Local>();

        // HUD: names, scores, rules, count-down, in-game buttons.
        var cm = Kit.Obj("CanvasManager").AddComponent<CanvasManager_Local>();
        ScoreTexts(cm, hud, "You", "Computer");
        var goalText = Kit.Tmp("Goal", hud, "GOAL", 0, 100).gameObject;
        // Starts hidden; the manager gets it as goaleffect_tmp.
        goalText.SetActive(false);
        var predictionButton = Kit.Btn("PredictionLine", hud, "Line", 860, 0);
        var muteButton = Kit.Btn("Mute", hud, null, 860, -60);
        // Tagged exe_awake, like the title's gaze button.
        Kit.Btn("GazeButton", hud, "Gaze", 860, -120).gameObject.tag = "exe_awake";

        // Result canvas (off until game set) and the two heat-map canvases.
        var result = Kit.Canvas("ResultCanvas");
        // The canvas is disabled but its object stays active, so it can still be found while
        // Screen lists none of its texts.
        result.GetComponent<Canvas>().enabled = false;
        var winlose = Kit.Tmp("Result", result.transform, "", 0, 0);
        var hm = Kit.Canvas("HeatMapCanvas");
        hm.AddComponent<Image>().raycastTarget = false;   // the pictures shown over the result take no pointer
        var line = Kit.Canvas("LineCanvas");
        // Like the heat map, this overlay takes no pointer.
        line.AddComponent<Image>().raycastTarget = false;

        // GameManager_Local's inspector.
        Kit.Set(gm, "CountDownText", Kit.Tmp("CountDown", hud, "", 0, 0));
        Kit.Set(gm, "cm_l", cm);
        Kit.Set(gm, "pad_local", puck);
        Kit.Set(gm, "pad_pushposition", pushMarker);
        Kit.Set(gm, "airhockypad_master", roundRacket);
        Kit.Set(gm, "airhockypad_guest", roundCpu);
        Kit.Set(gm, "bar_master", barRacket);
        Kit.Set(gm, "bar_guest", barCpu);
        Kit.Set(gm, "guide", guide);
        Kit.Set(gm, "gameset_canvas", result.GetComponent<Canvas>());
        Kit.Set(gm, "winlose_tmp", winlose);
        Kit.Set(gm, "winbgm", Src("WinBGM", audio, "win"));
        Kit.Set(gm, "losebgm", Src("LoseBGM", audio, "lose"));
        Kit.Set(gm, "goaleffect_tmp", goalText);
        Kit.Set(gm, "right_goaleffectcube", EffectCube("GoalEffectCubeRight", effects));
        Kit.Set(gm, "left_goaleffectcube", EffectCube("GoalEffectCubeLeft", effects));
        Kit.Set(gm, "goaleffect_audio", Src("GoalEffectSE", audio, "goal_effect"));
        Kit.Set(gm, "goalLineMat", goalLineMat);
        // Table's bars, walls and out zones go to the manager before the settings panel adds its
        // own fields.
        SetTableFields(gm, t, myOut, enemyOut);
        SettingPanel(gm, canvas);

        // Keys, colours, goal scaling, prediction line, mute, gaze record.
        var colors = Kit.Obj("ColorManager").AddComponent<ColorManager>();
        Kit.Set(colors, "battlefloor", floorMat);
        Kit.Set(colors, "myracket", myRacketMat);
        Kit.Set(colors, "enemyracket", enemyRacketMat);
        var keys = Kit.Obj("KeyManager").AddComponent<KeyManager_Local>();
        Kit.Set(keys, "cameras", cam.GetComponent<Camera>());
        Kit.Set(keys, "centerobject", center);
        Kit.Set(keys, "CM", colors);
        Kit.Set(keys, "GML", gm);
        Kit.Btn("Exit", hud, null, 860, 480, keys.ExitGame);
        for (int i = 0; i < 4; i++)   // icon buttons: white, black, blue, red rackets
        {
            // k is a copy per pass; capturing i would give every button the final value 4.
            int k = i;
            // Icons sit 40 apart: x -860, -820, -780 and -740.
            Kit.Btn("MyRacketColor" + i, hud, null, -860 + 40 * i, -480, () => colors.HostRacketColorChange(k));
            Kit.Btn("EnemyRacketColor" + i, hud, null, -860 + 40 * i, 480, () => colors.EnemyRacketColorChange(k));
        }
        var scale = Kit.Obj("GoalScale").AddComponent<GoalScallChenge_Local>();
        // my and enemy hold the centre bar first, then the two bottom bars.
        Kit.Set(scale, "MyGoalCenterBar", my[0]);
        Kit.Set(scale, "MyOutZone", myOut);
        Kit.Set(scale, "MyBottomLeftBar", my[1]);
        Kit.Set(scale, "MyBottomRightBar", my[2]);
        Kit.Set(scale, "EnemyGoalCenterBar", enemy[0]);
        Kit.Set(scale, "EnemyOutZone", enemyOut);
        Kit.Set(scale, "EnemyLeftBottomBar", enemy[1]);
        Kit.Set(scale, "EnemyBottomRightBar", enemy[2]);
        var prediction = Kit.Obj("PredictionLine").AddComponent<LocalPredictionLine_DomainService>();
        Kit.Set(prediction, "buttonImage", predictionButton.GetComponent<Image>());
        // The button toggles the line and its image shows the state.
        predictionButton.onClick.AddListener(prediction.Swich_IsDisplay);
        var mute = Kit.Obj("MuteManager").AddComponent<BGM_SE_MuteManagement>();
        Kit.Set(mute, "selectSE", select);
        Kit.Set(mute, "muteState_Button", muteButton);
        Kit.Set(mute, "muteState_Sprite", Kit.Sprs("Mute", 2));
        var gaze = Kit.Obj("GazeView").AddComponent<GazeView_Local>();
        Kit.Set(gaze, "hm_canvas", hm);
        Kit.Set(gaze, "line_canvas", line);
    }

    /// <summary>The settings panel: rules, puck count, 3D motion, and the paddle options of each side.</summary>
    static void SettingPanel(GameManager_Local gm, Transform canvas)
    {
        // The panel is 1200 by 800, and its rows step down by 60 from y 340.
        var p = Kit.UI("Settings", canvas, 0, 0, 1200, 800).transform;
        p.gameObject.AddComponent<Image>();
        Kit.Set(gm, "gamesettingpanel", p.gameObject);
        Kit.Set(gm, "gameMatchPoint_btn", new[] { Kit.Btn("PointDown", p, "-", -100, 340), Kit.Btn("PointUp", p, "+", 100, 340) });
        Kit.Set(gm, "gameMatchPoint_Text", Kit.Tmp("Point", p, "", 0, 340));
        Kit.Set(gm, "gameMatchTime_btn", new[] { Kit.Btn("TimeDown", p, "-", -100, 280), Kit.Btn("TimeUp", p, "+", 100, 280) });
        Kit.Set(gm, "gameMatchTime_Text", Kit.Tmp("Time", p, "", 0, 280));
        Kit.Set(gm, "numOfPack_btn", new[] { Kit.Btn("OnePuck", p, "1 puck", -100, 220), Kit.Btn("TwoPucks", p, "2 pucks", 100, 220) });
        Kit.Set(gm, "dimensionalMotion_btn", new[] { Kit.Btn("Motion2D", p, "2D", -100, 160), Kit.Btn("Motion3D", p, "3D", 100, 160) });
        Kit.Btn("YouTab", p, "You", -100, 100, () => gm.ChangeSettingCharactor(true));
        Kit.Btn("ComputerTab", p, "Computer", 100, 100, () => gm.ChangeSettingCharactor(false));
        // Both labels sit at the same spot; index 0 is You and 1 is Computer.
        Kit.Set(gm, "tmp", new[] { Kit.Tmp("EditingYou", p, "Setting: You", 0, 60), Kit.Tmp("EditingComputer", p, "Setting: Computer", 0, 60) });
        Kit.Set(gm, "paddlecontrol_images", Row(p, 0, new[] { "Mouse", "Step", "Sweep" }, i => gm.ChangeParameter_Control(i), false));
        Kit.Set(gm, "paddletype_images", Row(p, -60, new[] { "Round", "Bar" }, i => gm.ChangeParameter_Type(i), true));
        Kit.Set(gm, "paddlesize_images", Row(p, -120, new[] { "Small", "Normal", "Large" }, i => gm.ChangeParameter_Size(i), true));
        Kit.Set(gm, "cpustrong_images", Row(p, -180, new[] { "Weak", "Average", "Strong" }, i => gm.ChangeParameter_Strong(i), false));
        Kit.Btn("OK", p, "OK", 0, -300, gm.Ok_Button);
    }

    /// <summary>
    /// A row of option buttons calling handler(index). With marks, each button holds a "You" and a
    /// "Computer" image and the array lists all "You" images, then all "Computer" ones (as the
    /// handlers index them); otherwise the buttons' own images.
    /// </summary>
    static Image[] Row(Transform p, float y, string[] labels, System.Action<int> handler, bool marks)
    {
        // Buttons are 200 apart and centred on 0: n = 3 gives x -200, 0 and 200, and n = 2 gives
        // -100 and 100. With marks, n = 2 gives [You0, You1, Computer0, Computer1].
        int n = labels.Length;
        var images = new Image[marks ? 2 * n : n];
        for (int i = 0; i < n; i++)
        {
            // Each handler needs its own copy of the index.
            int k = i;
            var b = Kit.Btn(labels[i], p, labels[i], (i - (n - 1) / 2f) * 200, y, () => handler(k));
            if (!marks) { images[i] = b.GetComponent<Image>(); continue; }
            images[i] = Kit.Img("You", b.transform, -60, 0);
            images[n + i] = Kit.Img("Computer", b.transform, 60, 0);
        }
        return images;
    }

    static GameObject EffectCube(string name, Transform parent)
    {
        var go = Kit.Obj(name, parent);
        // The cube is parked far off the field at z 100.
        go.transform.position = new Vector3(0, 0, 100);
        go.AddComponent<ParticleSystem>();
        // While enabled, a trail would draw a streak when the cube is moved in from z 100.
        go.AddComponent<TrailRenderer>().enabled = false;
        return go;
    }

    /// <summary>The prefabs and shared materials, made once and kept across loads of the scene.</summary>
    static void LocalPrefabs()
    {
        // A set puck means this has run before; all prefabs and materials are then kept.
        if (puck != null) return;
        fieldMat = Kit.Mat("Field");
        floorMat = Kit.Mat("BattleFloor");
        goalLineMat = Kit.Mat("GoalLine");
        myRacketMat = Kit.Mat("MyRacket");
        enemyRacketMat = Kit.Mat("EnemyRacket");
        // The scale is width, depth and height: round rackets are 0.5 across and 0.1 tall, bars
        // 0.8 by 0.15.
        roundRacket = Racket("Racket_Round", "MyRacket", new Vector3(0.5f, 0.5f, 0.1f), myRacketMat, false);
        barRacket = Racket("Racket_Bar", "MyRacket", new Vector3(0.8f, 0.15f, 0.1f), myRacketMat, false);
        roundCpu = Racket("CPURacket_Round", "EnemyRacket", new Vector3(0.5f, 0.5f, 0.1f), enemyRacketMat, true);
        barCpu = Racket("CPURacket_Bar", "EnemyRacket", new Vector3(0.8f, 0.15f, 0.1f), enemyRacketMat, true);

        var star = Kit.Obj("StarParticle");
        star.AddComponent<ParticleSystem>();
        star.AddComponent<SelfDestroyScript>();
        Kit.Prefab(star);

        // The puck: a flat disc turned like the rackets (local z is up), sliding on the table.
        puck = Kit.Obj("Pad", null, "Pad");
        // The puck and the rackets are on different layers, 8 and 9.
        puck.layer = 8;
        puck.transform.rotation = Quaternion.Euler(-90, 0, 0);
        puck.transform.localScale = new Vector3(0.3f, 0.3f, 0.05f);
        var mr = puck.AddComponent<MeshRenderer>();
        // Two materials for the disc's two parts: the top first, then the side.
        mr.materials = new[] { Kit.Mat("PadTop"), Kit.Mat("PadSide") };
        puck.AddComponent<BoxCollider>();
        var rb = puck.AddComponent<Rigidbody>();
        rb.useGravity = false;
        // With no gravity and Y frozen, the puck stays in the table plane; frozen rotation keeps
        // hits from tipping the disc.
        rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        var pad = puck.AddComponent<Pad_Local>();
        Kit.Set(pad, "starParticle", star.GetComponent<ParticleSystem>());
        Kit.Set(pad, "mr", mr);
        Kit.Set(pad, "rb", rb);
        puck.AddComponent<Painter_PredictionLine>();
        puck.AddComponent<GhostPadDisplayer>();
        puck.AddComponent<LineRenderer>();
        Kit.Prefab(puck);

        guide = Kit.Obj("Guide");
        guide.AddComponent<GuideParent_Local>();
        var guideLine = Kit.Obj("Line", guide.transform);
        guideLine.transform.localScale = new Vector3(0.02f, 1, 0.01f);
        guideLine.AddComponent<MeshRenderer>().material = Kit.Mat("Guide");
        Kit.Prefab(guide);

        pushMarker = Kit.Obj("PushPosition");
        pushMarker.AddComponent<MeshRenderer>().material = Kit.Mat("PushPosition");
        Kit.Prefab(pushMarker);
    }

    /// <summary>A racket prefab turned so local z is up (its lossyScale.z is its height, x its width).</summary>
    static GameObject Racket(string name, string tag, Vector3 scale, Material mat, bool cpu)
    {
        var r = Kit.Obj(name, null, tag);
        r.layer = 9;
        r.transform.rotation = Quaternion.Euler(-90, 0, 0);
        r.transform.localScale = scale;
        r.AddComponent<MeshRenderer>().material = mat;
        r.AddComponent<BoxCollider>();
        // A computer racket gets a SearchZone child and CPUPlaying_Local, a player racket gets
        // Racket_Local, never both.
        if (cpu)
        {
            var zone = Kit.Obj("SearchZone", r.transform);
            Kit.Set(r.AddComponent<CPUPlaying_Local>(), "serchzone", zone);
        }
        else r.AddComponent<Racket_Local>();
        return Kit.Prefab(r);
    }
}
