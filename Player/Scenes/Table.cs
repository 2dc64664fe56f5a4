// What both match scenes (local_Game and Game) share: the camera rig, the table with its walls, goals and goal
// lines, the ghost puck, the goal and effect points, the sounds and the HUD canvas.
using UnityEngine;

static partial class Scenes
{
    class MatchTable
    {
        public GameObject center, cam, field, myLine, enemyLine;
        public GameObject[] my, enemy;
        public Transform myPoint, enemyPoint, rightPoint, leftPoint, audio, effects, canvas, hud;
        public AudioSource bgm, select;
    }

    static MatchTable Table(Material fieldMat, Material floorMat, Material lineMat)
    {
        var t = new MatchTable();
        // Camera rig: the centre holds the camera 6.5 above, looking down (the master's or player's view).
        t.center = Kit.Obj("CameraCenter");
        t.center.transform.position = new Vector3(0, 2.1f, 0.25f);
        t.cam = MainCamera(t.center.transform);
        t.cam.transform.localPosition = new Vector3(0, 6.5f, 0);
        t.cam.transform.localEulerAngles = new Vector3(90, 0, 0);
        t.cam.AddComponent<Camera_Rotated_Around>().Center_object = t.center;

        // Field, floor (F recolours it), side walls, goals, goal lines, ghost puck and the goal and effect points.
        t.field = Box("Field", null, Vector3.zero, new Vector3(2.675f, 0.05f, 1.545f), null, false, fieldMat);
        Box("Floor", null, new Vector3(0, -0.1f, 0), new Vector3(7, 0.1f, 5), null, false, floorMat);
        Box("LeftWall", null, new Vector3(-2.875f, 0.1f, 0), new Vector3(0.4f, 0.3f, 3.6f), "SideWall", true, null);
        Box("RightWall", null, new Vector3(2.875f, 0.1f, 0), new Vector3(0.4f, 0.3f, 3.6f), "SideWall", true, null);
        t.my = Goal("MyGoal", -1);
        t.enemy = Goal("EnemyGoal", 1);
        t.myLine = Box("MyGoalLine", null, new Vector3(0, 0.05f, -1.545f), new Vector3(0.5325f, 0.005f, 1f), null, false, lineMat);
        t.enemyLine = Box("EnemyGoalLine", null, new Vector3(0, 0.05f, 1.545f), new Vector3(0.5325f, 0.005f, 1f), null, false, lineMat);
        var ghost = Box("Ghost_Pad", null, new Vector3(0, 0.1f, -1.245f), new Vector3(0.3f, 0.05f, 0.3f), null, false, null);
        ghost.GetComponent<MeshRenderer>().enabled = false;
        t.myPoint = Kit.Obj("MyGoalPoint").transform;
        t.enemyPoint = Kit.Obj("EnemyGoalPoint").transform;
        t.myPoint.position = new Vector3(0, 0.1f, -1.6f); t.myPoint.localScale = new Vector3(1.6f, 1, 0.25f);
        t.enemyPoint.position = new Vector3(0, 0.1f, 1.6f); t.enemyPoint.localScale = new Vector3(1.6f, 1, 0.25f);
        t.rightPoint = Kit.Obj("GoalEffectRight").transform;
        t.leftPoint = Kit.Obj("GoalEffectLeft").transform;
        t.rightPoint.position = new Vector3(2.5f, 0, 0); t.leftPoint.position = new Vector3(-2.5f, 0, 0);

        // Sounds and effects.
        t.audio = Kit.Obj("Audio").transform;
        t.bgm = Src("GameBGM", t.audio, "game_bgm");
        t.bgm.gameObject.AddComponent<SetBGM>();
        t.select = Src("Select", t.audio, "select");
        var se = Kit.Obj("SeManager", t.audio).AddComponent<SeManager_Local>();
        Kit.Set(se, "audiosource", se.gameObject.AddComponent<AudioSource>());
        Kit.Set(se, "audioclips", new[] { Kit.Clip("hit"), Kit.Clip("wall"), Kit.Clip("goal") });
        t.effects = Kit.Obj("Effects").transform;

        t.canvas = Kit.Canvas("Canvas").transform;
        t.hud = Kit.UI("HUD", t.canvas, 0, 0, Screen.width, Screen.height).transform;
        return t;
    }

    /// <summary>The fields GameManager_Local and GameOption_online both have, under the same names: the table's parts,
    /// its sounds and effects, the in-game buttons and the rule texts.</summary>
    static void SetTableFields(MonoBehaviour m, MatchTable t, GameObject myOut, GameObject enemyOut)
    {
        Kit.Set(m, "centerGameObj", t.center);
        Kit.Set(m, "field_meshRender", t.field.GetComponent<MeshRenderer>());
        Kit.Set(m, "countdown_audio", Src("CountDown", t.audio, "countdown"));
        Kit.Set(m, "gamebgm", t.bgm);
        Kit.Set(m, "kamifubuki_particlesystem", Fx("Kamifubuki", t.effects));
        Kit.Set(m, "goal_audio", Src("GoalSE", t.audio, "goal"));
        Kit.Set(m, "padinstance_particle", Fx("PadInstance", t.effects));
        Kit.Set(m, "padinstance_audio", Src("PadInstanceSE", t.audio, "pad_instance"));
        Kit.Set(m, "battlefild_objects_daikei", t.field);
        Kit.Set(m, "selectSE", t.select);
        Kit.Set(m, "packFast_Btn", Kit.Btn("Faster", t.hud, "Faster", -860, 120));
        Kit.Set(m, "packSlow_Btn", Kit.Btn("Slower", t.hud, "Slower", -860, 60));
        Kit.Set(m, "packStreach_Btn", Kit.Btn("GoalSize", t.hud, "Goal size", -860, 0));
        Kit.Set(m, "packReset_Btn", Kit.Btn("ResetPuck", t.hud, "Reset", -860, -60));
        Kit.Set(m, "cameraPos_Btn", Kit.Btn("CameraView", t.hud, "Camera", -860, -120));
        Kit.Set(m, "_myGoal_Obj", t.my[0]);
        Kit.Set(m, "_myBottomLeftBar", t.my[1]);
        Kit.Set(m, "_myBottomRightBar", t.my[2]);
        Kit.Set(m, "_enemyGoal_Obj", t.enemy[0]);
        Kit.Set(m, "_enemyBottomLeftBar", t.enemy[2]);   // the other side's left is this side's right
        Kit.Set(m, "_enemyBottomRightBar", t.enemy[1]);
        Kit.Set(m, "_myGoalLine_Obj", t.myLine);
        Kit.Set(m, "_enemyGoalLine_Obj", t.enemyLine);
        Kit.Set(m, "_myOutZone", myOut);
        Kit.Set(m, "_enemyOutZone", enemyOut);
        Kit.Set(m, "gameMatchPointUI_Text", Kit.Tmp("MatchPoint", t.hud, "", 0, 480));
        Kit.Set(m, "gameMatchTimeUI_Text", Kit.Tmp("Time", t.hud, "", 0, 440));
        Kit.Set(m, "goal_Kamihubuki_ParticleSystem", new[] { Fx("GoalConfettiLeft", t.effects), Fx("GoalConfettiRight", t.effects) });
        Kit.Set(m, "r_t", t.rightPoint);
        Kit.Set(m, "l_t", t.leftPoint);
        Kit.Set(m, "e_t", t.enemyPoint);
        Kit.Set(m, "m_t", t.myPoint);
    }

    /// <summary>The names, scores and room label that CanvasManager_Local and StatsManager both show, under the same field names.</summary>
    static void ScoreTexts(MonoBehaviour m, Transform hud, string host, string guest)
    {
        var hostScore = Kit.Tmp(host + "Score", hud, "", -300, 480);
        var guestScore = Kit.Tmp(guest + "Score", hud, "", 300, 480);
        Kit.Set(m, "host_name_tmp", Kit.Tmp(host + "Name", hud, "", -300, 520));
        Kit.Set(m, "guest_name_tmp", Kit.Tmp(guest + "Name", hud, "", 300, 520));
        Kit.Set(m, "host_score_tmp", hostScore);
        Kit.Set(m, "guest_score_tmp", guestScore);
        Kit.Set(m, "room_tmp", Kit.Tmp("Room", hud, "", 0, 520));
        Kit.Set(m, "anim_master", hostScore.gameObject.AddComponent<Animator>());
        Kit.Set(m, "anim_guest", guestScore.gameObject.AddComponent<Animator>());
    }

    /// <summary>One end of the table at side -1 (the player's) or 1: goal centre bar and two bottom bars (walls).</summary>
    static GameObject[] Goal(string name, int side)
    {
        var g = Kit.Obj(name);
        g.transform.position = new Vector3(0, 0.1f, side * 1.665f);
        g.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        var center = Box("CenterBar", g.transform, Vector3.zero, new Vector3(160, 5, 36), null, false, null);
        var left = Box("LeftBar", g.transform, new Vector3(-180, 0, 0), new Vector3(200, 10, 24), "Wall", true, null);
        var right = Box("RightBar", g.transform, new Vector3(180, 0, 0), new Vector3(200, 10, 24), "Wall", true, null);
        return new[] { center, left, right };
    }

    /// <summary>A box shaped object (local position and scale), with a renderer and optionally a box collider.</summary>
    static GameObject Box(string name, Transform parent, Vector3 pos, Vector3 scale, string tag, bool collider, Material mat)
    {
        var go = Kit.Obj(name, parent, tag);
        go.transform.localPosition = pos;
        go.transform.localScale = scale;
        go.AddComponent<MeshRenderer>().material = mat ?? Kit.Mat(name);
        if (collider) go.AddComponent<BoxCollider>();
        return go;
    }

    static AudioSource Src(string name, Transform parent, string clip)
    {
        var a = Kit.Obj(name, parent).AddComponent<AudioSource>();
        a.clip = Kit.Clip(clip);
        return a;
    }

    static ParticleSystem Fx(string name, Transform parent)
    {
        var p = Kit.Obj(name, parent).AddComponent<ParticleSystem>();
        p.startLifetime = 2f;
        return p;
    }
}
