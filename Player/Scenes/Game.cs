// The Game scene: an online match over Photon (option canvas, field, goals, camera, HUD, result and vote, heat map,
// prediction line) and the Resources prefabs GameOption_online instantiates by name (rackets, puck, guide, effects).
// Same table as local_Game: walls' inner faces at x ±2.675 and z ±1.545, top of the field at y 0.05; the master
// plays at z -1.17, the guest at z +1.17. A puck in the guest's out zone (z +1.6) scores for the master.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

static partial class Scenes
{
    static GameObject onRoundMaster, onBarMaster, onRoundGuest, onBarGuest, onGuide;
    static Material onGoalLineMat;

    static partial void GameScene()
    {
        OnlinePrefabs();
        var gameOption = Kit.Obj("GameOption");
        var pv = gameOption.AddComponent<PhotonView>();
        var go = gameOption.AddComponent<GameOption_online>();
        pv.ObservedComponents.Add(go);

        var t = Table(Kit.Mat("Field"), null, onGoalLineMat);   // the guest turns the camera 180
        GameObject cam = t.cam;
        Transform audio = t.audio, effects = t.effects, canvas = t.canvas, hud = t.hud;
        AudioSource bgm = t.bgm, select = t.select;
        // The prism rail along the left wall, the out zones, the pad container and cubes.
        Box("Prism", null, new Vector3(-2.675f, 0.3f, 0), new Vector3(0.1f, 0.1f, 3.09f), null, false, null);
        var myOut = Box("MyOutZone", null, new Vector3(0, 0.1f, -1.6f), new Vector3(1.58f, 0.15f, 0.1f), "MyOutZone", true, null);
        myOut.AddComponent<OutZone_Online>();
        var enemyOut = Box("EnemyOutZone", null, new Vector3(0, 0.1f, 1.6f), new Vector3(1.58f, 0.15f, 0.1f), "EnemyOutZone", true, null);
        Kit.Set(enemyOut.AddComponent<OutZone_Online>(), "Master_flag", true);
        Kit.Obj("PadContainer").AddComponent<PadContainer>();
        var cubes = Kit.Obj("PadCubes").AddComponent<PadCubeCtrl>();
        cubes.PadCube = new GameObject[3];
        for (int i = 0; i < 3; i++) cubes.PadCube[i] = Box("PadCube" + i, cubes.transform, Vector3.zero, new Vector3(20, 5, 5), null, false, null);

        // HUD: room, names, scores, player images, rules, count-down, in-game buttons.
        var statsObj = Kit.Obj("StatsManager");
        var sm = statsObj.AddComponent<StatsManager>();
        Kit.Set(sm, "_pv", statsObj.AddComponent<PhotonView>());
        ScoreTexts(sm, hud, "Master", "Guest");
        Kit.Set(sm, "mImg", Kit.Img("MasterImage", hud, -450, 500));
        Kit.Set(sm, "gImg", Kit.Img("GuestImage", hud, 450, 500));
        var predictionButton = Kit.Btn("PredictionLine", hud, "Line", 860, 0);
        var muteButton = Kit.Btn("Mute", hud, null, 860, -60);
        Kit.Btn("GazeButton", hud, "Gaze", 860, -120).gameObject.tag = "exe_awake";

        // Result canvas (off until game set) with the three dwell vote buttons, and the two heat-map canvases.
        var result = Kit.Canvas("ResultCanvas");
        result.GetComponent<Canvas>().enabled = false;
        var winlose = Kit.Tmp("Result", result.transform, "", 0, 100);
        result.AddComponent<PhotonView>();
        var vote = result.AddComponent<UserDisision>();
        vote.SE_Buttom = result.AddComponent<AudioSource>();
        vote.SE_Buttom.clip = Kit.Clip("select");
        vote.Host_image = new Image[3];
        vote.Guest_image = new Image[3];
        var lobby = VoteButton("Lobby", result.transform, -300, vote, 0).AddComponent<GameLobbyButton>();
        var replay = VoteButton("Replay", result.transform, 0, vote, 1).AddComponent<GameRePlayButton>();
        var end = VoteButton("End", result.transform, 300, vote, 2).AddComponent<GameEndButton>();
        lobby.UseSlider = lobby.transform.Find("Slider").gameObject;
        replay.UseSlider = replay.transform.Find("Slider").gameObject;
        end.UseSlider = end.transform.Find("Slider").gameObject;
        lobby.GetComponent<Button>().onClick.AddListener(lobby.LeaveRoom);
        replay.GetComponent<Button>().onClick.AddListener(replay.GameRePlay);
        end.GetComponent<Button>().onClick.AddListener(end.GameEnd);
        var hm = Kit.Canvas("HeatMapCanvas");
        hm.AddComponent<Image>().raycastTarget = false;   // the pictures shown over the result take no pointer
        hm.SetActive(false);
        var line = Kit.Canvas("LineCanvas");
        line.AddComponent<Image>().raycastTarget = false;
        line.SetActive(false);

        // GameOption_online's inspector.
        Kit.Set(go, "_pv", pv);
        Kit.Set(go, "SM", sm);
        Kit.Set(go, "systemSE", Src("SystemSE", audio, "system"));
        Kit.Set(go, "airhockypad_master", onRoundMaster);
        Kit.Set(go, "bar_master", onBarMaster);
        Kit.Set(go, "airhockypad_guest", onRoundGuest);
        Kit.Set(go, "bar_guest", onBarGuest);
        Kit.Set(go, "guide", onGuide);
        Kit.Set(go, "countdown_text", Kit.Tmp("CountDown", hud, "", 0, 0));
        Kit.Set(go, "gameset_canvas", result.GetComponent<Canvas>());
        Kit.Set(go, "def_bgmlist", new[] { bgm.clip, Kit.Clip("win"), Kit.Clip("lose") });
        Kit.Set(go, "winlose_tmp", winlose);
        SetTableFields(go, t, myOut, enemyOut);
        Kit.Set(go, "goalLineMat", onGoalLineMat);
        OptionCanvas(go, canvas);

        // Keys, prediction line, mute, gaze record.
        Kit.Set(Kit.Obj("KeyManager").AddComponent<KeyManager_Online>(), "GOO", go);
        var prediction = Kit.Obj("PredictionLineService").AddComponent<OnlinePredictionLine_DomainService>();
        Kit.Set(prediction, "buttonImage", predictionButton.GetComponent<Image>());
        predictionButton.onClick.AddListener(prediction.Swich_IsDisplay);
        var painter = Kit.Obj("PredictionLinePainter");
        painter.AddComponent<PhotonView>();
        painter.AddComponent<Controller_PredictionLinePainter>();
        var mute = Kit.Obj("MuteManager").AddComponent<BGM_SE_MuteManagement>();
        Kit.Set(mute, "selectSE", select);
        Kit.Set(mute, "muteState_Button", muteButton);
        Kit.Set(mute, "muteState_Sprite", Kit.Sprs("Mute", 2));
        var gaze = Kit.Obj("GazeView").AddComponent<GazeView>();
        gaze.image_canvas = hm;
        gaze.line_canvas = line;
        gaze.camera = cam.GetComponent<Camera>();
    }

    /// <summary>The option canvas: paddle rows (each button with a master and a guest marker), rules, names, OK.</summary>
    static void OptionCanvas(GameOption_online go, Transform canvas)
    {
        var p = Kit.UI("Options", canvas, 0, 0, 1200, 800).transform;
        p.gameObject.AddComponent<Image>();
        Kit.Set(go, "gameoption_canvas", p.gameObject);
        Kit.Set(go, "master_tmp", Kit.Tmp("MasterName", p, "", -300, 360));
        Kit.Set(go, "guest_tmp", Kit.Tmp("GuestName", p, "", 300, 360));
        Kit.Set(go, "optionvalue0_button", MarkedRow(p, 200, "Mouse", "Step", "Sweep"));
        Kit.Set(go, "optionvalue1_button", MarkedRow(p, 140, "Round", "Bar"));
        Kit.Set(go, "optionvalue2_button", MarkedRow(p, 80, "Small", "Normal", "Large"));
        Kit.Set(go, "gameMatchPoint_btn", new[] { Kit.Btn("PointDown", p, "-", -100, 0), Kit.Btn("PointUp", p, "+", 100, 0) });
        Kit.Set(go, "gameMatchPoint_Text", Kit.Tmp("Point", p, "", 0, 0));
        Kit.Set(go, "gameMatchTime_btn", new[] { Kit.Btn("TimeDown", p, "-", -100, -60), Kit.Btn("TimeUp", p, "+", 100, -60) });
        Kit.Set(go, "gameMatchTime_Text", Kit.Tmp("Time", p, "", 0, -60));
        Kit.Set(go, "numOfPack_btn", new[] { Kit.Btn("OnePuck", p, "1 puck", -100, -120), Kit.Btn("TwoPucks", p, "2 pucks", 100, -120) });
        Kit.Set(go, "dimensionalMotion_btn", new[] { Kit.Btn("Motion2D", p, "2D", -100, -180), Kit.Btn("Motion3D", p, "3D", 100, -180) });
        Kit.Set(go, "ok_button", Kit.Btn("OK", p, "OK", 0, -300));
    }

    /// <summary>A row of buttons; child image 1 of each is the master's marker, image 2 the guest's.</summary>
    static Button[] MarkedRow(Transform p, float y, params string[] labels)
    {
        var buttons = new Button[labels.Length];
        for (int i = 0; i < labels.Length; i++)
        {
            buttons[i] = Kit.Btn(labels[i], p, labels[i], (i - (labels.Length - 1) / 2f) * 200, y);
            Kit.Img("Master", buttons[i].transform, -60, 0);
            Kit.Img("Guest", buttons[i].transform, 60, 0);
        }
        return buttons;
    }

    /// <summary>A dwell vote button: PhotonView, Button, slider and the master's and guest's vote markers.</summary>
    static GameObject VoteButton(string name, Transform parent, float x, UserDisision vote, int index)
    {
        var b = Kit.Btn(name, parent, name, x, -100, vote.Click);
        b.gameObject.AddComponent<PhotonView>();
        Kit.Sld("Slider", b.transform, 0, 3);
        vote.Host_image[index] = Kit.Img("Master", b.transform, -60, -40);
        vote.Guest_image[index] = Kit.Img("Guest", b.transform, 60, -40);
        return b.gameObject;
    }

    /// <summary>The Resources prefabs and shared materials of the online match, made once and kept across loads.</summary>
    static void OnlinePrefabs()
    {
        if (onGuide != null) return;
        onGoalLineMat = Kit.Mat("GoalLine");
        Material mine = Kit.Mat("MyRacket"), theirs = Kit.Mat("EnemyRacket");
        onRoundMaster = OnlineRacket("AirHockeyPad_Master", "MyRacket", new Vector3(0.5f, 0.5f, 0.1f), mine);
        onBarMaster = OnlineRacket("MyRacket", "MyRacket", new Vector3(0.8f, 0.15f, 0.1f), mine);
        onRoundGuest = OnlineRacket("AirHockeyPad_Guest", "EnemyRacket", new Vector3(0.5f, 0.5f, 0.1f), theirs);
        onBarGuest = OnlineRacket("EnemyRacket", "EnemyRacket", new Vector3(0.8f, 0.15f, 0.1f), theirs);

        var star = Kit.Obj("StarParticle");
        star.AddComponent<ParticleSystem>();
        star.AddComponent<SelfDestroyScript>();
        Kit.Prefab(star);
        var spawn = Kit.Obj("PadInstanseParticle");
        spawn.AddComponent<ParticleSystem>();
        spawn.AddComponent<SelfDestroyScript>();
        spawn.AddComponent<PhotonView>();
        Kit.Prefab(spawn, "PadInstanseParticle");

        // The puck: a flat disc (local z is up once turned by the spawn's 90° about x), sliding on the table.
        var puck = Kit.Obj("Pad", null, "Pad");
        puck.layer = 8;
        puck.transform.localScale = new Vector3(0.3f, 0.3f, 0.05f);
        var mr = puck.AddComponent<MeshRenderer>();
        mr.materials = new[] { Kit.Mat("PadTop"), Kit.Mat("PadSide") };
        puck.AddComponent<BoxCollider>();
        var rb = puck.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        var view = puck.AddComponent<PhotonView>();
        var pad = puck.AddComponent<Pad>();
        view.ObservedComponents.Add(pad);
        Kit.Set(pad, "starParticle", star.GetComponent<ParticleSystem>());
        Kit.Set(pad, "_photonView", view);
        Kit.Set(pad, "mr", mr);
        puck.AddComponent<PadController>();
        puck.AddComponent<PadContainerChild>();
        puck.AddComponent<OnlinePainter_PredictionLine>();
        puck.AddComponent<GhostPadDisplayer>();
        puck.AddComponent<LineRenderer>();
        Kit.Prefab(puck, "Pad");

        // The guide: guidparent tints its own renderer and hangs it under this client's racket.
        onGuide = Kit.Obj("Guide");
        onGuide.AddComponent<MeshRenderer>().material = Kit.Mat("Guide");
        onGuide.AddComponent<guidparent>();
        Kit.Prefab(onGuide);
    }

    /// <summary>A racket prefab turned so local z is up (lossyScale.z its height, x its width), kinematic, with Racket observed.</summary>
    static GameObject OnlineRacket(string name, string tag, Vector3 scale, Material mat)
    {
        var r = Kit.Obj(name, null, tag);
        r.layer = 9;
        r.transform.rotation = Quaternion.Euler(-90, 0, 0);
        r.transform.localScale = scale;
        r.AddComponent<MeshRenderer>().material = mat;
        r.AddComponent<BoxCollider>();
        var rb = r.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        r.AddComponent<AudioSource>().clip = Kit.Clip("hit");
        r.AddComponent<PhotonView>().ObservedComponents.Add(r.AddComponent<Racket>());
        return Kit.Prefab(r, name);
    }
}
