/*
 * Runs a local air hockey match. A settings panel restores saved choices, and Ok_Button starts
 * Manager, which spawns both rackets and a guide, runs a five-second countdown with a launch
 * preview, spawns one or two pucks and then starts the match timer. ScoreCount receives each goal,
 * destroys that puck, updates the score, plays an effect, and then either relaunches or calls
 * GameSet; the timer also calls GameSet on time-out. The preview and the spawner share pad_vec_z
 * and pad_sign, so the preview must start before the spawner's wait ends. Options persist through
 * SaveGame, and in-game buttons adjust puck speed, goal width, puck position and camera side.
 */
using System.Collections;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BayatGames.SaveGameFree;

public class GameManager_Local : MonoBehaviour
{
    /// <summary>
    /// Holds the argument for the next camera switch, not the side currently shown.
    /// FirstCameraPosSet stores 1 after moving to the host view and 0 after moving to the guest
    /// view, so passing it back in alternates the two views. It starts at 1, so the first camera
    /// button press moves to the guest view.
    /// </summary>
    private int camPosNum = 1; // 0 : master, 1 : guest

    /// <summary>
    /// Both values are replaced from SaveGame in Init_SettingButtons. ScoreCount ends the match
    /// when either score reaches match_point, and TimeLimitCount copies match_time into timeLimit
    /// when the countdown finishes.
    /// </summary>
    private int match_point = 3;             // 試合勝利ポイント
    private float match_time = 300.0f;       // 試合長さ秒数（点が入らなければ続くもの）

    /// <summary>
    /// Remaining match seconds. TimeLimitCount resets it to match_time and counts it down, then
    /// clamps it to exactly 0 on time-out; ScoreCount reads that 0 as the sign that no more pucks
    /// should be launched.
    /// </summary>
    private float timeLimit = 300.0f;        // 計時開始

    [SerializeField] private GameObject centerGameObj;   // カメラ位置決定用のゲームオブジェクト

    [SerializeField] private MeshRenderer field_meshRender;    // フィールドのメッシュレンダラーコンポーネント

    [SerializeField] private TextMeshProUGUI CountDownText;    // カウントダウンテキスト
    [SerializeField] private AudioSource countdown_audio;      // カウントダウン用の効果音

    /// <summary>
    /// Each side has three values: the _m_ vector is the world position given to centerGameObj, and
    /// the _d_ vectors are the main camera's local position and local Euler angles. The guest set
    /// differs only by the opposite z offset of the center (-0.25 instead of 0.25) and a 180 degree
    /// turn about y, so the camera looks at the table from the other end.
    /// </summary>
    private static Vector3 cam_m_pos1 = new Vector3(0.0f, 2.1f, 0.25f);        // cam位置決定用GOの座標（host用）
    private static Vector3 cam_d_pos1 = new Vector3(0.0f, 6.5f, 0.0f);         // camのローカル基準の座標（host用）
    private static Vector3 cam_d_rot1 = new Vector3(90.0f, 0.0f, 0.0f);        // camのローカル回転角度（host用）

    private static Vector3 cam_m_pos2 = new Vector3(0.0f, 2.1f, -0.25f);       // cam位置決定用GOの座標（guest用）
    private static Vector3 cam_d_pos2 = new Vector3(0.0f, 6.5f, 0.0f);         // camのローカル基準の座標（guest用）
    private static Vector3 cam_d_rot2 = new Vector3(90.0f, 180.0f, 0.0f);      // camのローカル回転角度（guest用）

    /// <summary>
    /// Base scales for GoalSizeChange. Both widening and restoring are computed from these fields
    /// rather than read from the scene objects, so they must match the scales the goal, goal line,
    /// bar and out-zone objects have in the scene.
    /// </summary>
    private Vector3 _goalObjDefaultScale = new Vector3(160, 5, 36);            // ゴールオブジェクトの初期スケール
    private Vector3 _goalLineObjDefaultScale = new Vector3(0.5325f, 0.005f, 1f); // ゴールラインオブジェクトの初期スケール
    private Vector3 _bottomBarDefaultScale = new Vector3(200f, 10f, 24f);      // ボトムバーの初期スケール
    private Vector3 _outZoneDefaultScale = new Vector3(1.58f, 0.15f, 0.1f);    // アウトゾーンの初期スケール

    /// <summary>
    /// Moves the view to the host side when num is 0 and to the guest side otherwise, then stores
    /// the opposite value in camPosNum. With anim false the targets are applied at once. With anim
    /// true, nine two-key AnimationCurves run from the current values to the targets over maxTime
    /// and are sampled each frame: center position, camera Euler angles and camera local position,
    /// one curve per axis.
    /// </summary>
    public IEnumerator FirstCameraPosSet(int num, bool anim)
    {
        if (anim)
        {
            float maxTime = 1.0f;  // 変更完了にかける秒数
            float time = 0.0f;

            // Each curve has keys only at 0 and maxTime, so evaluating past maxTime returns the
            // target value. That is why the last loop pass, where time has just exceeded 1.0,
            // leaves everything exactly at the target pose.
            if (num == 0)
            {
                AnimationCurve curve_a_x = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.x), new Keyframe(maxTime, cam_m_pos1.x));
                AnimationCurve curve_a_y = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.y), new Keyframe(maxTime, cam_m_pos1.y));
                AnimationCurve curve_a_z = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.z), new Keyframe(maxTime, cam_m_pos1.z));

                AnimationCurve curve_b_x = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.x), new Keyframe(maxTime, cam_d_rot1.x));
                AnimationCurve curve_b_y = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.y), new Keyframe(maxTime, cam_d_rot1.y));
                AnimationCurve curve_b_z = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.z), new Keyframe(maxTime, cam_d_rot1.z));

                AnimationCurve curve_c_x = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.x), new Keyframe(maxTime, cam_d_pos1.x));
                AnimationCurve curve_c_y = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.y), new Keyframe(maxTime, cam_d_pos1.y));
                AnimationCurve curve_c_z = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.z), new Keyframe(maxTime, cam_d_pos1.z));

                // The pose is written before the time check, so the frame on which time passes
                // maxTime still applies the clamped end pose before breaking. At 60 frames per
                // second this loop runs about 60 times.
                while (true)
                {
                    time += Time.deltaTime;

                    centerGameObj.transform.position = new Vector3(curve_a_x.Evaluate(time), curve_a_y.Evaluate(time), curve_a_z.Evaluate(time));
                    Camera.main.gameObject.transform.localEulerAngles = new Vector3(curve_b_x.Evaluate(time), curve_b_y.Evaluate(time), curve_b_z.Evaluate(time));
                    Camera.main.gameObject.transform.localPosition = new Vector3(curve_c_x.Evaluate(time), curve_c_y.Evaluate(time), curve_c_z.Evaluate(time));

                    if (time > maxTime) break;
                    yield return new WaitForEndOfFrame();
                }
                // camPosNum changes only after the loop ends. A camera press during the one-second
                // move therefore passes the same value again and starts another animation toward
                // the same view.
                camPosNum = 1;
            }
            else
            {
                AnimationCurve curve_a_x = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.x), new Keyframe(maxTime, cam_m_pos2.x));
                AnimationCurve curve_a_y = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.y), new Keyframe(maxTime, cam_m_pos2.y));
                AnimationCurve curve_a_z = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.z), new Keyframe(maxTime, cam_m_pos2.z));

                // Angles are interpolated as plain numbers from the current localEulerAngles
                // reading. From the host view the y angle sweeps from 0 to 180, so the camera
                // turns half a circle around the table instead of snapping.
                AnimationCurve curve_b_x = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.x), new Keyframe(maxTime, cam_d_rot2.x));
                AnimationCurve curve_b_y = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.y), new Keyframe(maxTime, cam_d_rot2.y));
                AnimationCurve curve_b_z = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.z), new Keyframe(maxTime, cam_d_rot2.z));

                AnimationCurve curve_c_x = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.x), new Keyframe(maxTime, cam_d_pos2.x));
                AnimationCurve curve_c_y = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.y), new Keyframe(maxTime, cam_d_pos2.y));
                AnimationCurve curve_c_z = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.z), new Keyframe(maxTime, cam_d_pos2.z));

                while (true)
                {
                    time += Time.deltaTime;

                    centerGameObj.transform.position = new Vector3(curve_a_x.Evaluate(time), curve_a_y.Evaluate(time), curve_a_z.Evaluate(time));
                    Camera.main.gameObject.transform.localEulerAngles = new Vector3(curve_b_x.Evaluate(time), curve_b_y.Evaluate(time), curve_b_z.Evaluate(time));
                    Camera.main.gameObject.transform.localPosition = new Vector3(curve_c_x.Evaluate(time), curve_c_y.Evaluate(time), curve_c_z.Evaluate(time));

                    if (time > maxTime) break;
                    yield return new WaitForEndOfFrame();
                }
                camPosNum = 0;
            }
        }
        else
        {
            // The instant branch applies the same targets and the same camPosNum flip as the
            // animated branch, with no frame waits.
            if (num == 0)
            {
                centerGameObj.transform.position = cam_m_pos1;
                Camera.main.gameObject.transform.localEulerAngles = cam_d_rot1;
                Camera.main.gameObject.transform.localPosition = cam_d_pos1;
                camPosNum = 1;
            }
            else
            {
                centerGameObj.transform.position = cam_m_pos2;
                Camera.main.gameObject.transform.localEulerAngles = cam_d_rot2;
                Camera.main.gameObject.transform.localPosition = cam_d_pos2;
                camPosNum = 0;
            }
        }
    }

    /// <summary>
    /// host側のスコアプロパティ
    /// </summary>
    public int host_score { get; private set; }
    /// <summary>
    /// guest側のスコアプロパティ
    /// </summary>
    public int guest_score { get; private set; }

    private static Vector3 pad_d_pos = new Vector3(0.0f, 0.075f, 0.0f);          // パックのローカル座標の基準

    [SerializeField] private CanvasManager_Local cm_l;         // Canvasマネージャーコンポーネント

    [SerializeField] private GameObject pad_local;             // local内でのパックオブジェクト
    /// <summary>
    /// Slots for the live pucks; PadCreateAndPush sets the length (1 or 2) when it first allocates
    /// the array. A destroyed puck compares equal to null under Unity's object comparison, which is
    /// how the spawner finds slots to refill after a goal or a reset.
    /// </summary>
    private GameObject[] p_l;                                  // instantiate用パックオブジェクト
    /// <summary>
    /// Pad_PushPosition sets both values and PadCreateAndPush later passes them to Velocity_Change.
    /// pad_vec_z is a random magnitude from 0.1 to 0.7, and pad_sign is an integer from 1 to 9
    /// whose parity picks the sign of the z component.
    /// </summary>
    private float pad_vec_z;                                   // パックベクトル計算用(z)
    private int pad_sign;


    [SerializeField] private GameObject pad_pushposition;             // パック射出方向プレビュー用オブジェクト
    [SerializeField] private AudioSource gamebgm;             // 試合bgm

    [SerializeField] private GameObject airhockypad_master;   // ラケット本体・プレーヤー1（Interaction使っても反映されない）
    [SerializeField] private GameObject airhockypad_guest;    // ラケット本体・プレーヤー2（Interaction使っても反映されない）

    [SerializeField] private GameObject bar_master;           // ラケット本体・プレーヤー1（Interaction使っても反映されない）
    [SerializeField] private GameObject bar_guest;            // ラケット本体・プレーヤー2（Interaction使っても反映されない）

    [SerializeField] private GameObject guide;              // randezvous_pointの代わり、練習台とその他オブジェクトの距離ガイド

    /// <summary>
    /// Keep the instantiated rackets so that a later Start call can destroy them before
    /// CreateEnvironment spawns new ones.
    /// </summary>
    private GameObject racket_master;                     // リザルト用オブジェクト
    private GameObject racket_guest;                      // リザルト用オブジェクト

    [SerializeField] private Canvas gameset_canvas;       // リザルト表示用キャンバス
    [SerializeField] private TextMeshProUGUI winlose_tmp; // リザルト表示用テキスト
    [SerializeField] private ParticleSystem kamifubuki_particlesystem;    // リザルト用紙吹雪エフェクト
    [SerializeField] private AudioSource winbgm;          // リザルト画面bgm(WIN)
    [SerializeField] private AudioSource losebgm;         // リザルト画面bgm(LOSE)

    [SerializeField] private GameObject goaleffect_tmp;           // GOALテキストUIオブジェクト
    [SerializeField] private GameObject right_goaleffectcube;     // GOALエフェクトキューブオブジェクト(右)
    [SerializeField] private GameObject left_goaleffectcube;      // GOALエフェクトキューブオブジェクト(左)
    private ParticleSystem right_part;                            // GOALエフェクトキューブパーティクルシステム(右)
    private ParticleSystem left_part;                             // GOALエフェクトキューブパーティクルシステム(左)
    private TrailRenderer right_trail;                            // GOALエフェクトキューブトレイル(右)
    private TrailRenderer left_trail;                             // GOALエフェクトキューブトレイル(左)
    [SerializeField] private AudioSource goaleffect_audio;        // エフェクト音声
    [SerializeField] private AudioSource goal_audio;              // ゴール音声
    [SerializeField] private Material goalLineMat;                // ゴールライン用マテリアル

    [SerializeField] private ParticleSystem padinstance_particle;    // インスタンス生成時のパーティクルシステム
    [SerializeField] private AudioSource padinstance_audio;          // インスタンス生成時の音声

    private GazeView_Local GV_L;

    /// <summary>
    /// Non-null while a puck creation run is in progress. PadCreateAndPushManage uses it as a
    /// guard, so overlapping requests, for example a goal and a reset, start at most one spawner at
    /// a time.
    /// </summary>
    private IEnumerator padCreateAndPush;                 // 終了を待つようのコルーチン型
    /// <summary>
    /// Kept so that ScoreCount can stop the countdown when a side reaches the match point before
    /// time runs out; otherwise the timer would later call GameSet again.
    /// </summary>
    private IEnumerator timeLimitCount;                   // 試合時間計測のコルーチン型（試合終了時に止める）

    [SerializeField] private GameObject battlefild_objects_daikei;    // 台形オブジェクト全体

    [SerializeField] private AudioSource selectSE;                    // ボタン選択時の音

    [SerializeField] private Button packFast_Btn;        // ゲームプロフィールボタン　パック速度高速
    [SerializeField] private Button packSlow_Btn;        // ゲームプロフィールボタン　パック速度低速
    [SerializeField] private Button packStreach_Btn;     // ゲームプロフィールボタン　ゴール枠拡張
    [SerializeField] private Button packReset_Btn;       // ゲームプロフィールボタン　パック位置リセット
    [SerializeField] private Button cameraPos_Btn;       // ゲームプロフィールボタン　カメラ位置変更

    [SerializeField] private GameObject _enemyGoal_Obj;    // オブジェクト　相手側ゴールオブジェクト
    [SerializeField] private GameObject _myGoal_Obj;       // オブジェクト　自分側ゴールオブジェクト
    [SerializeField] private GameObject _enemyGoalLine_Obj;// オブジェクト　相手側ゴールラインオブジェクト
    [SerializeField] private GameObject _myGoalLine_Obj;   // オブジェクト　自分側ゴールラインオブジェクト
    [SerializeField] private GameObject _enemyBottomLeftBar;// オブジェクト　相手側ゴール左ボトムバー
    [SerializeField] private GameObject _enemyBottomRightBar;//オブジェクト　相手側ゴール右ボトムバー
    [SerializeField] private GameObject _myBottomLeftBar;   // オブジェクト　自分側ゴール左ボトムバー
    [SerializeField] private GameObject _myBottomRightBar;  // オブジェクト　自分側ゴール右ボトムバー
    [SerializeField] private GameObject _enemyOutZone;      // オブジェクト　相手側アウトゾーン
    [SerializeField] private GameObject _myOutZone;         // オブジェクト　自分側アウトゾーン
    /// <summary>
    /// Goal width state toggled by GoalSizeChange: 0 is the default width and 1 is double width.
    /// Bar positions are shifted relative to where they already are, so this flag keeps widening
    /// and restoring in strict alternation.
    /// </summary>
    private int _goalsize = 0;

    [SerializeField] private GameObject gamesettingpanel;     // ゲーム設定用パネル

    /// <summary>
    /// tmp[0] and tmp[1] are the host and guest labels that ChangeSettingCharactor switches. The
    /// type and size image arrays hold host buttons in their first half and guest buttons in their
    /// second half.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] tmp;           // UI用オブジェクト配列
    [SerializeField] private Image[] paddlecontrol_images;    // Image用オブジェクト配列
    [SerializeField] private Image[] paddletype_images;       // Image用オブジェクト配列
    [SerializeField] private Image[] paddlesize_images;       // Image用オブジェクト配列
    [SerializeField] private Image[] cpustrong_images;        // Image用オブジェクト配列

    [SerializeField] private Button[] gameMatchPoint_btn;     // ゲームルール参照のパネルボタンオブジェクト配列
    [SerializeField] private TextMeshProUGUI gameMatchPoint_Text;     // ゲームルール参照のパネルボタンオブジェクト配列

    [SerializeField] private TextMeshProUGUI gameMatchPointUI_Text;  // UI表示用オブジェクト
    [SerializeField] private TextMeshProUGUI gameMatchTimeUI_Text;   // UI表示用オブジェクト

    [SerializeField] private Button[] gameMatchTime_btn;      // ゲームルール参照のパネルボタンオブジェクト配列
    [SerializeField] private TextMeshProUGUI gameMatchTime_Text;     // ゲームルール参照のパネルボタンオブジェクト配列


    [SerializeField] private Button[] numOfPack_btn;          // パック数参照のパネルボタンオブジェクト配列
    [SerializeField] private Button[] dimensionalMotion_btn;          // ３次元運動制御機能

    /// <summary>
    /// Keys under which SaveGame stores the panel choices. The loads in StartSettings and
    /// Init_SettingButtons and the saves in the ChangeParameter methods and button listeners must
    /// use the same strings.
    /// </summary>
    private const string pc_m_s = "PADDLECONTROL_MASTER";     // セーブ用 パドルコントロール（master）
    private const string pt_m_s = "PADDLETYPE_MASTER";        // セーブ用 パドルタイプ（master）
    private const string ps_m_s = "PADDLESIZE_MASTER";        // セーブ用 パドルサイズ（master）

    private const string pt_g_s = "PADDLETYPE_GUEST";         // セーブ用 パドルタイプ（guest）
    private const string ps_g_s = "PADDLESIZE_GUEST";         // セーブ用 パドルサイズ（guest）
    private const string cs_g_s = "CPUSTRONG_GUEST";          // セーブ用 CPUの強さ（guest）

    private const string gMP = "GAME_MATCH_POINT";            // セーブ用 ゲームルールの勝利ポイント数
    private const string gMT = "GAME_MATCH_TIME";             // セーブ用 ゲームルールの試合時間秒数

    private const string nOP = "NUM_OF_PACK";                 // セーブ用 パックの数

    private const string dM = "DIMENSIONAL_MOTION";           // セーブ用 ３次元運動制御機能

    /// <summary>
    /// Current selections mirrored from the panel. CreateEnvironment reads pt_m and pt_g to choose
    /// between the paddle prefab (0) and the bar prefab for each side.
    /// </summary>
    public int pc_m { get; set; }               // host側 パドルコントロール機能オブジェクトの管理番号
    public int pt_m { get; set; }               // host側 パドルタイプ機能オブジェクトの管理番号
    public int ps_m { get; set; }               // host側 パドルサイズ機能オブジェクトの管理番号
    public int pt_g { get; set; }               // guest側パドルタイプ機能オブジェクトの管理番号
    public int ps_g { get; set; }               // guest側パドルサイズ機能オブジェクトの管理番号
    public int cs_g { get; set; }               // guest側CPU強さ機能オブジェクトの管理番号
    public static class PointType_Remote { public const int modeTwo = 1; }   // パドルタイプの番号（0:パドル, 1:バー）

    /// <summary>
    /// Selects the side that ChangeParameter_Type and ChangeParameter_Size write to. True means
    /// host (pt_m, ps_m, blue highlight); false means guest (pt_g, ps_g, red highlight).
    /// </summary>
    private bool mastersetting_flag;            // host側guest側を切り替えるフラグ

    /// <summary>
    /// m_t and e_t supply the extents of the host and guest ends, used to place the rackets and to
    /// drive the goal cube effect. r_t and l_t supply the starting x of the two effect cubes.
    /// </summary>
    [SerializeField] private Transform r_t;     // ゴールエフェクト用Transform(右)
    [SerializeField] private Transform l_t;     // ゴールエフェクト用Transform(左)
    [SerializeField] private Transform e_t;     // ゴールエフェクト用Transform(相手)
    [SerializeField] private Transform m_t;     // ゴールエフェクト用Transform(自分)

    /// <summary>
    /// Listeners are registered here rather than in Start because Awake runs once per object, while
    /// Start is public and may run again for a new match. Registering them in Start would stack
    /// duplicate handlers on every button.
    /// </summary>
    private void Awake()
    {
        GameProfileButton_Init();       // ゲームプロフィール初期化
        Init_SettingButtons();          // 各ボタンの初期化
    }

    // Start is called before the first frame update
    public void Start()
    {
        // フィールドマテリアル初期化
        Material material = field_meshRender.material;
        // Tints the field with the background color chosen in the options.
        material.color = OptionManager.BackGroundColor;
        field_meshRender.material = material;

        // ゴールマテリアル初期化
        if (OptionManager.BackGroundColor == new Color(0, 0, 0))
        {
            // The goal line material is set to white on a black background and to black on any
            // other background, so the line stays visible against the field.
            goalLineMat.color = new Color(1, 1, 1);
        }
        else
        {
            goalLineMat.color = new Color(0, 0, 0);
        }

        // Scores are reset before the status UI coroutine runs, so that coroutine starts from 0 to
        // 0.
        host_score = 0;       // スコア初期化
        guest_score = 0;      // スコア初期化

        StartCoroutine(FindObjectOfType<CanvasManager_Local>().Set_Status());   // スコアUI初期化実行

        // Restarts the match music and hides the result canvas, confetti and win or lose music
        // that a previous GameSet may have left on.
        if (!gamebgm.isPlaying) gamebgm.Play();
        if (gameset_canvas.enabled) gameset_canvas.enabled = false;        // Canvas非活性化
        if (kamifubuki_particlesystem.isPlaying) kamifubuki_particlesystem.Stop();
        if (winbgm.isPlaying) winbgm.Stop();
        if (losebgm.isPlaying) losebgm.Stop();

        // Clears rackets and pucks from a previous match. The p_l array itself is kept; its
        // destroyed entries count as null, so the spawner refills the same slots.
        if (racket_master != null) Destroy(racket_master);
        if (racket_guest != null) Destroy(racket_guest);
        if (p_l != null)
        {
            foreach (var p in p_l)
            {
                Destroy(p);
            }
        }


        /* 試合開始時にゲーム設定用パネルを表示する */
        gamesettingpanel.SetActive(true);

        // Reloads the saved choices into the visible panel; the match itself begins only when
        // Ok_Button is pressed.
        StartSettings();

        // On the first run the gaze view component is only looked up. On later runs of Start, its
        // own Start is called again to reset it.
        if (GV_L == null)
        {
            GV_L = FindObjectOfType<GazeView_Local>();
        }
        else
        {
            GV_L.Start();
        }
    }


    /// <summary>
    /// ゲーム進行を管理するコルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator Manager()
    {
        // 環境作成は強制でおこなう
        yield return StartCoroutine(CreateEnvironment(0.5f));
        // パック作成は５秒後、カウントダウン終了後には最低一つは存在する
        StartCoroutine(PadCreateAndPushManage(5.0f, 1));
        // カウントダウンを開始する
        yield return StartCoroutine(CountDownStart());
    }


    /// <summary>
    /// Starts PadCreateAndPush only when no run is active, and clears the guard once that run
    /// finishes. A request made while a run is pending is dropped rather than queued, so the
    /// pending run's wait and spawn continue unchanged.
    /// </summary>
    private IEnumerator PadCreateAndPushManage(float wait, int sign_y)
    {
        if (padCreateAndPush == null)
        {
            // The enumerator is stored before it is started, so the guard is already set during
            // the first frame of the run.
            padCreateAndPush = PadCreateAndPush(wait, sign_y);
            yield return StartCoroutine(padCreateAndPush);
            padCreateAndPush = null;
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// ラケット・パドルとガイドオブジェクトの生成、生成後の待機
    /// </summary>
    /// <param name="wait"></param>
    /// <returns></returns>
    private IEnumerator CreateEnvironment(float wait)
    {
        // pt_m 0 selects the paddle prefab and any other value selects the bar. The new racket
        // keeps the prefab's x and rotation. Its y is the table's y plus the table's full y scale,
        // lifted further by 1.25 times half the racket's z scale. Example: a table at y 0 with y
        // scale 0.2 and a racket with z scale 0.1 give 0.2 + 0.0625 = 0.2625.
        if (pt_m == 0)
        {
            Vector3 p1 = airhockypad_master.transform.position;

            // Y座標の計算
            float y1 =
                battlefild_objects_daikei.transform.position.y +
                battlefild_objects_daikei.transform.lossyScale.y / 1.0f +
                airhockypad_master.transform.lossyScale.z / 2.0f * 1.25f
                ;

            // Z座標の計算
            float z1 =
                battlefild_objects_daikei.transform.position.z -
                battlefild_objects_daikei.transform.lossyScale.z / 1.0f +
                m_t.transform.lossyScale.z / 2.0f +
                airhockypad_master.transform.lossyScale.x / 2.0f
                ;

            // The z places the host racket just inside the host end: table z minus the table's
            // full z scale, plus half of m_t's z scale, plus half the racket's x scale. Example: a
            // table at z 0 with z scale 10, m_t z scale 1 and racket x scale 0.4 give -10 + 0.5 +
            // 0.2 = -9.3.
            racket_master = Instantiate(airhockypad_master, new Vector3(p1.x, y1, z1), airhockypad_master.transform.rotation);
        }
        else
        {
            Vector3 p1 = bar_master.transform.position;

            // Y座標の計算
            float y1 =
                battlefild_objects_daikei.transform.position.y +
                battlefild_objects_daikei.transform.lossyScale.y / 1.0f +
                bar_master.transform.lossyScale.z / 2.0f * 1.25f
                ;

            // Z座標の計算
            float z1 =
                battlefild_objects_daikei.transform.position.z -
                battlefild_objects_daikei.transform.lossyScale.z / 1.0f +
                m_t.transform.lossyScale.z / 2.0f +
                bar_master.transform.lossyScale.x / 2.0f
                ;

            racket_master = Instantiate(bar_master, new Vector3(p1.x, y1, z1), bar_master.transform.rotation);
        }


        // The guest racket mirrors the host placement about the table center: the table's z scale
        // is added, and half of e_t's z scale and half the racket's x scale are subtracted. With
        // the same example sizes, using e_t, the racket lands at z 9.3.
        if (pt_g == 0)
        {
            Vector3 p2 = airhockypad_guest.transform.position;

            // Y座標の計算
            float y2 =
                battlefild_objects_daikei.transform.position.y +
                battlefild_objects_daikei.transform.lossyScale.y / 1.0f +
                airhockypad_guest.transform.lossyScale.z / 2.0f * 1.25f
                ;

            // Z座標の計算
            float z2 =
                battlefild_objects_daikei.transform.position.z +
                battlefild_objects_daikei.transform.lossyScale.z / 1.0f -
                e_t.transform.lossyScale.z / 2.0f -
                airhockypad_guest.transform.lossyScale.x / 2.0f
                ;

            racket_guest = Instantiate(airhockypad_guest, new Vector3(p2.x, y2, z2), airhockypad_guest.transform.rotation);
        }
        else
        {
            Vector3 p2 = bar_guest.transform.position;

            // Y座標の計算
            float y2 =
                battlefild_objects_daikei.transform.position.y +
                battlefild_objects_daikei.transform.lossyScale.y / 1.0f +
                bar_guest.transform.lossyScale.z / 2.0f * 1.25f
                ;

            // Z座標の計算
            float z2 =
                battlefild_objects_daikei.transform.position.z +
                battlefild_objects_daikei.transform.lossyScale.z / 1.0f -
                e_t.transform.lossyScale.z / 2.0f -
                bar_guest.transform.lossyScale.x / 2.0f
                ;

            racket_guest = Instantiate(bar_guest, new Vector3(p2.x, y2, z2), bar_guest.transform.rotation);
        }

        // Waits one frame after both rackets exist before spawning the guide.
        yield return null;

        Instantiate(guide, guide.transform.position, guide.transform.rotation);
        // Manager waits on this coroutine, so this delay separates building the table from
        // starting the spawner and the countdown.
        yield return new WaitForSeconds(wait);
    }

    /*
     *  ゲーム開始前のロジックを管理
     *  コルーチン推奨
     */
    /// <summary>
    /// カウントダウンを開始させるコルーチン型
    /// </summary>
    /// <returns></returns>
    private IEnumerator CountDownStart()
    {
        // The launch preview starts in the same frame as the countdown. Manager started the
        // spawner just before, and the spawner's five-second wait is still running when
        // Pad_PushPosition sets pad_vec_z and pad_sign, so the first puck uses the previewed
        // values.
        CountDownText.text = "";
        StartCoroutine(Pad_PushPosition(5.0f, 1));
        CountDownText.text = "Ready";
        yield return new WaitForSeconds(1f);
        // The five one-second waits (Ready, 3, 2, 1, GO!) make the countdown last five seconds.
        // This matches the five seconds the markers stay visible and the five-second wait before
        // the first puck appears.
        CountDownText.text = "3";
        countdown_audio.Play();
        yield return new WaitForSeconds(1f);
        CountDownText.text = "2";
        yield return new WaitForSeconds(1f);
        CountDownText.text = "1";
        yield return new WaitForSeconds(1f);
        CountDownText.text = "GO!";
        yield return new WaitForSeconds(1f);
        countdown_audio.Stop();
        CountDownText.text = "";
        // The match timer starts only after the countdown has finished.
        timeLimitCount = TimeLimitCount();
        StartCoroutine(timeLimitCount);
    }

    /// <summary>
    /// パック射出方向を示すオブジェクトを生成及び破壊
    /// </summary>
    /// <param name="destroy_wait"></param>
    /// <param name="sign_y"></param>
    /// <returns></returns>
    private IEnumerator Pad_PushPosition(float destroy_wait, int sign_y)
    {
        // Random.Range with float arguments includes both ends, so pad_vec_z lies in 0.1 to 0.7.
        // The int overload excludes its maximum, so pad_sign is 1 through 9.
        pad_vec_z = UnityEngine.Random.Range(0.1f, 0.7f);       // pad_z座標取得
        pad_sign = UnityEngine.Random.Range(1, 10);             // pad_pushposition(Clone)の反転判定を偶数(+) or 反転(奇数(-))

        float board_pos = 0.25f;        // 上下の壁からのサイズ

        // x is -6 for sign_y 1 and +6 for sign_y -1. z is plus or minus pad_vec_z, because (-1)
        // raised to pad_sign is +1 for even values and -1 for odd ones. Example: pad_vec_z 0.4,
        // pad_sign 3 and sign_y 1 give (-6, 0, -0.4).
        Vector3 vec = new Vector3(-6.0f * sign_y, 0.0f, pad_vec_z * (Mathf.Pow(-1, pad_sign)));         // 射出ベクトル作成

        float minus_z = 500 * 0.001f * pad_local.transform.localScale.x - 500 * 0.001f * transform.localScale.y;


        // Three markers are spawned at this object's transform and scaled 10, 11 and 12, so they
        // grow along the line.
        GameObject[] markers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            markers[i] = Instantiate(pad_pushposition, transform.position, transform.rotation);
            markers[i].transform.localScale = new Vector3(10.0f + i, 10.0f + i, 1.0f);
        }


        // 射出ベクトルの角度を計算
        float theta = Mathf.Atan2(vec.y, vec.x);
        // 射出ベクトルのxy成分の符号を計算
        float vxsign = Mathf.Sign(vec.x);
        float vysign = Mathf.Sign(vec.y);

        // ベクトル射出用ラインバレット生成をシュミレート
        float new_pos_x;
        float new_pos_y;

        // 一点目
        // 円上の座標から座標を算出
        new_pos_x = board_pos * Mathf.Cos(theta);
        // theta comes from vec.y and vec.x, and vec.y is always 0, so theta is pi when vec.x is
        // negative (sign_y 1) and 0 when it is positive. The markers therefore sit at about height
        // 210, and only the launch side moves them. With board_pos 0.25 and sign_y 1 they land at
        // x -0.25, -0.375 and -0.5.
        new_pos_y = board_pos * Mathf.Sin(theta) + 210.0f;

        markers[0].transform.position = new Vector3(new_pos_x, new_pos_y, 0.0f);

        // 二点目
        // 円上の座標から座標を算出
        new_pos_x = 1.5f * board_pos * Mathf.Cos(theta);
        new_pos_y = 1.5f * board_pos * Mathf.Sin(theta) + 210.0f;

        markers[1].transform.position = new Vector3(new_pos_x, new_pos_y, 0.0f);

        // 三点目
        // 円上の座標から座標を算出
        new_pos_x = 2.0f * board_pos * Mathf.Cos(theta);
        new_pos_y = 2.0f * board_pos * Mathf.Sin(theta) + 210.0f;

        markers[2].transform.position = new Vector3(new_pos_x, new_pos_y, 0.0f);


        // 射出位置プレビュー削除
        yield return new WaitForSeconds(destroy_wait);

        // The markers are removed after destroy_wait. Callers pass 5 seconds, so they disappear at
        // about the time the puck spawns.
        foreach (var p in markers)
        {
            Destroy(p);
        }
    }

    /// <summary>
    /// Reads the saved puck count on every run: 0 means one puck and any other value means two.
    /// Each empty slot gets its own particle and sound cue lasting wait seconds before its puck
    /// appears. In two-puck mode with both slots empty, the second puck therefore appears wait
    /// seconds after the first, 10 seconds in total for a wait of 5.
    /// </summary>
    private IEnumerator PadCreateAndPush(float wait, int sign_y)
    {
        /* パック数に応じたパック数と初期化 */
        if (SaveGame.Load<int>(nOP, 0) == 0)
        {
            // The array is allocated only while it is null, so after the first run it keeps the
            // length chosen at that time.
            if (p_l == null) p_l = new GameObject[1];

            if (p_l[0] == null)
            {
                padinstance_particle.Play();
                padinstance_audio.Play();
                yield return new WaitForSeconds(wait);
                padinstance_particle.Stop();
                padinstance_audio.Stop();
                // The puck spawns above the table center, at the table's position plus its full y
                // scale plus the puck's z scale. Velocity_Change receives the pad_vec_z and
                // pad_sign current at this moment, which is why callers start Pad_PushPosition
                // before this wait ends.
                p_l[0] = Instantiate(pad_local,
                    new Vector3(
                        battlefild_objects_daikei.transform.position.x,
                        battlefild_objects_daikei.transform.position.y +
                            battlefild_objects_daikei.transform.lossyScale.y +
                            pad_local.transform.lossyScale.z / 1.0f,
                        battlefild_objects_daikei.transform.position.z), // prefab化後のゴミオブジェクトサイズを再利用
                    pad_local.transform.rotation);
                p_l[0].GetComponent<Pad_Local>().Velocity_Change(pad_vec_z, pad_sign, sign_y);
                /* パックオブジェクトにベクトルを適応させる */
            }
        }
        else
        {
            if (p_l == null) p_l = new GameObject[2];

            if (p_l[0] == null)
            {
                padinstance_particle.Play();
                padinstance_audio.Play();
                yield return new WaitForSeconds(wait);
                padinstance_particle.Stop();
                padinstance_audio.Stop();
                p_l[0] = Instantiate(pad_local,
                    new Vector3(
                        battlefild_objects_daikei.transform.position.x,
                        battlefild_objects_daikei.transform.position.y +
                            battlefild_objects_daikei.transform.lossyScale.y +
                            pad_local.transform.lossyScale.z / 1.0f,
                        battlefild_objects_daikei.transform.position.z), // prefab化後のゴミオブジェクトサイズを再利用
                    pad_local.transform.rotation);
                p_l[0].GetComponent<Pad_Local>().Velocity_Change(pad_vec_z, pad_sign, sign_y);
                /* パックオブジェクトにベクトルを適応させる */
            }
            // The second slot is checked independently, so after a goal only the destroyed puck is
            // replaced and the other keeps playing.
            if (p_l[1] == null)
            {
                padinstance_particle.Play();
                padinstance_audio.Play();
                yield return new WaitForSeconds(wait);
                padinstance_particle.Stop();
                padinstance_audio.Stop();
                p_l[1] = Instantiate(pad_local,
                    new Vector3(
                        battlefild_objects_daikei.transform.position.x,
                        battlefild_objects_daikei.transform.position.y +
                            battlefild_objects_daikei.transform.lossyScale.y +
                            pad_local.transform.lossyScale.z / 1.0f,
                        battlefild_objects_daikei.transform.position.z), // prefab化後のゴミオブジェクトサイズを再利用
                    pad_local.transform.rotation);
                p_l[1].GetComponent<Pad_Local>().Velocity_Change(pad_vec_z, pad_sign, sign_y);
                /* パックオブジェクトにベクトルを適応させる */
            }
        }
    }

    /// <summary>
    /// Handles a goal. master true adds a point to guest_score and relaunches with sign_y 1; master
    /// false adds a point to host_score and relaunches with sign_y -1. The effect runs to
    /// completion before the match state is checked.
    /// </summary>
    public IEnumerator ScoreCount(bool master, GameObject hobj)
    {
        // Only the entry that matches hobj is destroyed, and its slot then reads as null for the
        // next spawn.
        if (p_l != null)
        {
            foreach (var p in p_l)
            {
                if (p == hobj)
                {
                    Destroy(p);               // ゴールしたパックを破棄
                }
            }
        }

        /* スコアカウント */
        int sign_y;

        if (master)
        {
            guest_score++;
            sign_y = 1;
        }
        else
        {
            host_score++;
            sign_y = -1;
        }

        cm_l.SetScores(host_score, guest_score, !master, true);       // Canvasに表示されているスコアに加算する
        goal_audio.Play();

        // Waits for the confetti effect to finish before deciding what comes next.
        yield return StartCoroutine(GoalEffect2());

        // Example: with match_point 3, the goal that takes either score from 2 to 3 ends the
        // match, and any earlier goal leads to a relaunch. If the timer has already reached
        // exactly 0, GameSet has run and no new puck is spawned.
        if (guest_score < match_point && host_score < match_point)
        {
            if (timeLimit == 0f) yield break;
            // The preview starts first and the spawner second, in the same frame, so the new puck
            // uses the newly drawn values. sign_y flips the launch x direction as traced in
            // Pad_PushPosition.
            StartCoroutine(Pad_PushPosition(5.0f, sign_y));
            StartCoroutine(PadCreateAndPushManage(5.0f, sign_y));
        }
        else                        // 次試合がない場合
        {
            // Stopping the timer here keeps it from calling GameSet a second time later.
            if (timeLimitCount != null) StopCoroutine(timeLimitCount);
            StartCoroutine(GameSet());
        }
    }

    /// <summary>
    /// Counts down by deltaTime once per frame and shows the remaining seconds truncated to whole
    /// numbers, so 299.7 displays as 299. On reaching zero it clamps timeLimit to 0, starts GameSet
    /// and ends.
    /// </summary>
    private IEnumerator TimeLimitCount()
    {
        timeLimit = match_time;
        while (true)
        {
            timeLimit -= Time.deltaTime;
            gameMatchTimeUI_Text.text = ((int)timeLimit).ToString();
            if (timeLimit <= 0f)
            {
                timeLimit = 0;
                StartCoroutine(GameSet());
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// ゲーム結果画面の管理を行うコルーチン
    /// </summary>
    /// <returns></returns>
    public IEnumerator GameSet()
    {
        // Stops the match music and shows the result canvas, then waits a frame before filling in
        // the result text.
        if (gamebgm.isPlaying) gamebgm.Stop();
        if (!gameset_canvas.enabled) gameset_canvas.enabled = true;        // Canvas活性化
        yield return null;
        // Only a strictly higher host score counts as a win. A tie, which can happen when time
        // runs out, shows You Lose. Both outcomes use the same blue text color.
        if (host_score > guest_score)
        {
            winlose_tmp.text = "You Win";
            winlose_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f);
            if (!kamifubuki_particlesystem.isPlaying) kamifubuki_particlesystem.Play();
            if (!winbgm.isPlaying) winbgm.Play();
        }
        else
        {
            winlose_tmp.text = "You Lose";
            winlose_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f);
            if (!losebgm.isPlaying) losebgm.Play();
        }
        // Heat map creation is triggered after the result is shown.
        FindObjectOfType<GazeView_Local>().HeatMapCrateing();
    }

    /// <summary>
    /// ゲームプロフィールボタンの初期化
    /// </summary>
    private void GameProfileButton_Init()
    {
        // The speed buttons call ObjectVelocityChange(true) or ObjectVelocityChange(false) on
        // every live puck. Null slots are skipped, because a goal or a reset may have destroyed a
        // puck.
        packFast_Btn.onClick.AddListener(() =>
        {
            if (p_l != null)
            {
                foreach (var p in p_l)
                {
                    if (p != null)
                    {
                        p.GetComponent<Pad_Local>().ObjectVelocityChange(true);
                    }
                }
            }
            selectSE.Play();
        });

        packSlow_Btn.onClick.AddListener(() =>
        {
            if (p_l != null)
            {
                foreach (var p in p_l)
                {
                    if (p != null)
                    {
                        p.GetComponent<Pad_Local>().ObjectVelocityChange(false);
                    }
                }
            }
            selectSE.Play();
        });

        packStreach_Btn.onClick.AddListener(() =>
        {
            GoalSizeChange();
            selectSE.Play();
        });

        packReset_Btn.onClick.AddListener(() =>
        {
            PadPositionReset();
            selectSE.Play();
        });

        // Passes camPosNum, so each press alternates between the host and guest views.
        cameraPos_Btn.onClick.AddListener(() =>
        {
            StartCoroutine(FirstCameraPosSet(camPosNum, true));
            selectSE.Play();
        });
    }
    /// <summary>
    /// Destroys every live puck and requests new ones. The relaunch reuses the last pad_vec_z and
    /// pad_sign, because no new preview is started, and always uses sign_y 1. If a spawn is already
    /// pending, the guard in PadCreateAndPushManage drops this request.
    /// </summary>
    public void PadPositionReset()
    {
        if (p_l != null)
        {
            foreach (var p in p_l)
            {
                if (p != null)
                {
                    Destroy(p);
                }
            }
        }

        StartCoroutine(PadPositionReset_Coroutine());
    }

    /// <summary>
    /// The destroyed pucks free their slots only at the end of the frame, so the relaunch waits for it.
    /// </summary>
    private IEnumerator PadPositionReset_Coroutine()
    {
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(PadCreateAndPushManage(5.0f, 1));
    }
    /// <summary>
    /// Toggles both goals between default and double width. With the default scales, the goals go
    /// from 160 to 320 in x. Each bottom bar shrinks from 200 to 120 and moves 40 outward, so its
    /// inner end moves 80 outward, matching the 80 each goal gains on each side. The out zones go
    /// from 1.58 to 3.16 in x.
    /// </summary>
    public void GoalSizeChange()
    {
        if (_goalsize == 0)
        {
            _goalsize = 1;
            _myGoal_Obj.transform.localScale = new Vector3(_goalObjDefaultScale.x * 2, _goalObjDefaultScale.y, _goalObjDefaultScale.z);
            _myGoalLine_Obj.transform.localScale = new Vector3(_goalLineObjDefaultScale.x * 2, _goalLineObjDefaultScale.y, _goalLineObjDefaultScale.z);
            _enemyGoal_Obj.transform.localScale = new Vector3(_goalObjDefaultScale.x * 2, _goalObjDefaultScale.y, _goalObjDefaultScale.z);
            _enemyGoalLine_Obj.transform.localScale = new Vector3(_goalLineObjDefaultScale.x * 2, _goalLineObjDefaultScale.y, _goalLineObjDefaultScale.z);

            _myBottomLeftBar.transform.localScale = new Vector3(_bottomBarDefaultScale.x - (_goalObjDefaultScale.x / 2), _bottomBarDefaultScale.y, _bottomBarDefaultScale.z);
            _myBottomRightBar.transform.localScale = new Vector3(_bottomBarDefaultScale.x - (_goalObjDefaultScale.x / 2), _bottomBarDefaultScale.y, _bottomBarDefaultScale.z);
            _enemyBottomLeftBar.transform.localScale = new Vector3(_bottomBarDefaultScale.x - (_goalObjDefaultScale.x / 2), _bottomBarDefaultScale.y, _bottomBarDefaultScale.z);
            _enemyBottomRightBar.transform.localScale = new Vector3(_bottomBarDefaultScale.x - (_goalObjDefaultScale.x / 2), _bottomBarDefaultScale.y, _bottomBarDefaultScale.z);

            // The enemy bars move in the opposite x direction from the host bars of the same name.
            _myBottomLeftBar.transform.localPosition = new Vector3(_myBottomLeftBar.transform.localPosition.x - (_goalObjDefaultScale.x / 4), _myBottomLeftBar.transform.localPosition.y, _myBottomLeftBar.transform.localPosition.z);
            _myBottomRightBar.transform.localPosition = new Vector3(_myBottomRightBar.transform.localPosition.x + (_goalObjDefaultScale.x / 4), _myBottomRightBar.transform.localPosition.y, _myBottomRightBar.transform.localPosition.z);
            _enemyBottomLeftBar.transform.localPosition = new Vector3(_enemyBottomLeftBar.transform.localPosition.x + (_goalObjDefaultScale.x / 4), _enemyBottomLeftBar.transform.localPosition.y, _enemyBottomLeftBar.transform.localPosition.z);
            _enemyBottomRightBar.transform.localPosition = new Vector3(_enemyBottomRightBar.transform.localPosition.x - (_goalObjDefaultScale.x / 4), _enemyBottomRightBar.transform.localPosition.y, _enemyBottomRightBar.transform.localPosition.z);

            _myOutZone.transform.localScale = new Vector3(_outZoneDefaultScale.x * 2, _outZoneDefaultScale.y, _outZoneDefaultScale.z);
            _enemyOutZone.transform.localScale = new Vector3(_outZoneDefaultScale.x * 2, _outZoneDefaultScale.y, _outZoneDefaultScale.z);

            Debug.Log("GoalSizeChange:" + _goalsize);
        }
        else if (_goalsize == 1)
        {
            // Restoring sets the scales from the default fields but moves the positions back by
            // the same 40 units. The bars return to their starting places only because this branch
            // always follows a widening.
            _goalsize = 0;
            _myGoal_Obj.transform.localScale = _goalObjDefaultScale;
            _myGoalLine_Obj.transform.localScale = _goalLineObjDefaultScale;
            _enemyGoal_Obj.transform.localScale = _goalObjDefaultScale;
            _enemyGoalLine_Obj.transform.localScale = _goalLineObjDefaultScale;

            _myBottomLeftBar.transform.localScale = _bottomBarDefaultScale;
            _myBottomRightBar.transform.localScale = _bottomBarDefaultScale;
            _enemyBottomLeftBar.transform.localScale = _bottomBarDefaultScale;
            _enemyBottomRightBar.transform.localScale = _bottomBarDefaultScale;

            _myBottomLeftBar.transform.localPosition = new Vector3(_myBottomLeftBar.transform.localPosition.x + (_goalObjDefaultScale.x / 4), _myBottomLeftBar.transform.localPosition.y, _myBottomLeftBar.transform.localPosition.z);
            _myBottomRightBar.transform.localPosition = new Vector3(_myBottomRightBar.transform.localPosition.x - (_goalObjDefaultScale.x / 4), _myBottomRightBar.transform.localPosition.y, _myBottomRightBar.transform.localPosition.z);
            _enemyBottomLeftBar.transform.localPosition = new Vector3(_enemyBottomLeftBar.transform.localPosition.x - (_goalObjDefaultScale.x / 4), _enemyBottomLeftBar.transform.localPosition.y, _enemyBottomLeftBar.transform.localPosition.z);
            _enemyBottomRightBar.transform.localPosition = new Vector3(_enemyBottomRightBar.transform.localPosition.x + (_goalObjDefaultScale.x / 4), _enemyBottomRightBar.transform.localPosition.y, _enemyBottomRightBar.transform.localPosition.z);

            _myOutZone.transform.localScale = _outZoneDefaultScale;
            _enemyOutZone.transform.localScale = _outZoneDefaultScale;

            Debug.Log("GoalSizeChange:" + _goalsize);
        }
    }

    /// <summary>
    /// host側の設定を初期化する機能
    /// </summary>
    private void StartSettings()
    {
        // Guest settings are applied first and host settings last, which leaves the panel in host
        // mode for the player's next clicks. Each ChangeParameter call also saves its value again.
        ChangeSettingCharactor(false);                                                    // Guest側に変更
        ChangeParameter_Size(SaveGame.Load<int>(ps_g_s));                                 // Guest側のサイズ合わせ
        ChangeParameter_Type(SaveGame.Load<int>(pt_g_s));                                 // Guest側のタイプ合わせ
        ChangeParameter_Strong(SaveGame.Load<int>(cs_g_s));                               // Guest側のＣPU合わせ
        ChangeSettingCharactor(true);                                                     // Host側に変更
        ChangeParameter_Control(SaveGame.Load<int>(pc_m_s));                              // Host側のコントロール方式合わせ
        ChangeParameter_Size(SaveGame.Load<int>(ps_m_s));                                 // Host側のサイズ合わせ
        ChangeParameter_Type(SaveGame.Load<int>(pt_m_s));                                 // Host側のタイプ合わせ
    }

    /// <summary>
    /// デフォルトボタンの初期化
    /// </summary>
    private void Init_SettingButtons()
    {
        /* ゲームルール項目をセーブデータから取り出して適応 */

        match_point = SaveGame.Load<int>(gMP, 3);              // 勝利ポイントを3で初期化
        // match_point defaults to 3 when nothing is saved. Its text goes both to the panel and to
        // the in-match label.
        gameMatchPoint_Text.text = match_point.ToString();    // テキスト適応
        gameMatchPointUI_Text.text = "- " + match_point.ToString() + "Point Match -";   // 非表⽰のUIに適応

        gameMatchPoint_btn[0].onClick.AddListener(() =>
        {
            // The minus button stops at 1 and the plus button at 20. The value is saved on every
            // press, even when a bound leaves it unchanged.
            if (match_point > 1)               // 最低１にするための措置
            {
                match_point--;
            }
            SaveGame.Save<int>(gMP, match_point);
            gameMatchPoint_Text.text = match_point.ToString();    // テキスト適応
            gameMatchPointUI_Text.text = "- " + match_point.ToString() + "Point Match -";   // 非表⽰のUIに適応
            selectSE.Play();
        });
        gameMatchPoint_btn[1].onClick.AddListener(() =>
        {
            if (match_point < 20)              // 最高２０にするための措置
            {
                match_point++;
            }
            SaveGame.Save<int>(gMP, match_point);
            gameMatchPoint_Text.text = match_point.ToString();    // テキスト適応
            gameMatchPointUI_Text.text = "- " + match_point.ToString() + "Point Match -";   // 非表⽰のUIに適応
            selectSE.Play();
        });

        /* ゲーム時間項目をセーブデータから取り出して適応 */
        match_time = SaveGame.Load<int>(gMT, (int)match_time);              // 試合時間を初期化
        // match_time is loaded from SaveGame, with the current 300 as the default.
        gameMatchTime_Text.text = match_time.ToString();    // テキスト適応
        gameMatchTimeUI_Text.text = match_time.ToString();   // 非表⽰のUIに適応

        gameMatchTime_btn[0].onClick.AddListener(() =>
        {
            // Steps are 10 seconds. Minus acts only above 10 and plus only below 500, so from the
            // default of 300 the reachable range is 10 to 500.
            if (match_time > 10)               // 最低10にするための措置
            {
                match_time -= 10;
            }
            SaveGame.Save<float>(gMT, match_time);
            gameMatchTime_Text.text = match_time.ToString();    // テキスト適応
            gameMatchTimeUI_Text.text = match_time.ToString();   // 非表⽰のUIに適応
            selectSE.Play();
        });
        gameMatchTime_btn[1].onClick.AddListener(() =>
        {
            if (match_time < 500)              // 最高500にするための措置
            {
                match_time += 10;
            }
            SaveGame.Save<float>(gMT, match_time);
            gameMatchTime_Text.text = match_time.ToString();    // テキスト適応
            gameMatchTimeUI_Text.text = match_time.ToString();   // 非表⽰のUIに適応
            selectSE.Play();
        });

        /* パック数項目をセーブデータから取り出して適応 */
        if (SaveGame.Load<int>(nOP, 0) == 0)
        {
            // The selected option is shown white and the other grey (0.4). PadCreateAndPush reads
            // the saved 0 or 1 every time it runs, so a change takes effect at the next spawn.
            numOfPack_btn[0].GetComponent<Image>().color = new Color(1f, 1f, 1f);
            numOfPack_btn[1].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
        }
        else
        {
            numOfPack_btn[1].GetComponent<Image>().color = new Color(1f, 1f, 1f);
            numOfPack_btn[0].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
        }

        numOfPack_btn[0].onClick.AddListener(() =>
        {
            numOfPack_btn[0].GetComponent<Image>().color = new Color(1f, 1f, 1f);
            numOfPack_btn[1].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
            SaveGame.Save<int>(nOP, 0);
            selectSE.Play();
        });
        numOfPack_btn[1].onClick.AddListener(() =>
        {
            numOfPack_btn[1].GetComponent<Image>().color = new Color(1f, 1f, 1f);
            numOfPack_btn[0].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
            SaveGame.Save<int>(nOP, 1);
            selectSE.Play();
        });

        /* ３次元運動制御項目をセーブデータから取り出して適応 */
        if (SaveGame.Load<int>(dM, 0) == 0)
        {
            // Uses the same two-button pattern for the three-dimensional motion option, stored
            // under dM as 0 or 1.
            dimensionalMotion_btn[0].GetComponent<Image>().color = new Color(1f, 1f, 1f);
            dimensionalMotion_btn[1].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
        }
        else
        {
            dimensionalMotion_btn[1].GetComponent<Image>().color = new Color(1f, 1f, 1f);
            dimensionalMotion_btn[0].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
        }

        dimensionalMotion_btn[0].onClick.AddListener(() =>
        {
            dimensionalMotion_btn[0].GetComponent<Image>().color = new Color(1f, 1f, 1f);
            dimensionalMotion_btn[1].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
            SaveGame.Save<int>(dM, 0);
            selectSE.Play();
        });
        dimensionalMotion_btn[1].onClick.AddListener(() =>
        {
            dimensionalMotion_btn[1].GetComponent<Image>().color = new Color(1f, 1f, 1f);
            dimensionalMotion_btn[0].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
            SaveGame.Save<int>(dM, 1);
            selectSE.Play();
        });
    }

    // チェンジボタンから発行される項目
    // BayatGames.SaveGameFree.SaveGame.Save<int>(変数、プリミティブ型もしくはクラス名);
    // BayatGames.SaveGameFree.SaveGame.Load<型>(変数、プリミティブ型もしくはクラス名)
    // で取り出す


    /// <summary>
    /// ホストとゲストの設定ナンバーを選択する項目
    /// </summary>
    /// <param name="master"></param>
    public void ChangeSettingCharactor(bool master)
    {
        // Switches which side later Type and Size calls edit, and shows the matching label.
        mastersetting_flag = master;

        if (mastersetting_flag)         // masterがtrueならボタン効果を適応する
        {
            tmp[0].enabled = true;
            tmp[1].enabled = false;
        }
        else
        {
            tmp[0].enabled = false;
            tmp[1].enabled = true;
        }
    }
    /// <summary>
    /// Host only. Highlights button num in blue, turns the rest grey, and stores and saves the
    /// choice. A num outside the array leaves every button grey but is still saved.
    /// </summary>
    public void ChangeParameter_Control(int num)
    {
        for (int i = 0; i < paddlecontrol_images.Length; i++)
        {
            if (i == num)
            {
                paddlecontrol_images[i].color = new Color(66 / 255f, 91 / 255f, 245 / 255f, 1.0f);
            }
            else
            {
                paddlecontrol_images[i].color = new Color(0.4f, 0.4f, 0.4f, 1.0f);                          // 押されていない時のボタンの色
            }
        }
        pc_m = num;

        SaveGame.Save<int>(pc_m_s, num);
    }
    /// <summary>
    /// In host mode, button num turns blue and the other buttons turn grey, except any red guest
    /// selection, which is left alone. Guest mode does the reverse, with red on button num plus
    /// half the array length. Example: with 4 type buttons, guest choice 1 colors index 3.
    /// </summary>
    public void ChangeParameter_Type(int num)
    {
        if (mastersetting_flag)                                              // masterはtrue
        {
            for (int i = 0; i < paddletype_images.Length; i++)
            {
                if (i == num)
                {
                    paddletype_images[i].color = new Color(66 / 255f, 91 / 255f, 245 / 255f, 1.0f);
                }
                else
                {
                    if (paddletype_images[i].color != new Color(224 / 255f, 31 / 255f, 31 / 255f, 1.0f))    // CPU対CPU時は変更しない
                    {
                        paddletype_images[i].color = new Color(0.4f, 0.4f, 0.4f, 1.0f);                     // 押されていない時のボタンの色
                    }

                }
            }
            pt_m = num;

            SaveGame.Save<int>(pt_m_s, num);
        }
        else
        {
            for (int i = 0; i < paddletype_images.Length; i++)
            {
                if (i == num + paddletype_images.Length / 2)
                {
                    paddletype_images[i].color = new Color(224 / 255f, 31 / 255f, 31 / 255f, 1.0f);
                }
                else
                {
                    if (paddletype_images[i].color != new Color(66 / 255f, 91 / 255f, 245 / 255f, 1.0f))    // CPU対CPU時は変更しない
                    {
                        paddletype_images[i].color = new Color(0.4f, 0.4f, 0.4f, 1.0f);                     // 押されていない時のボタンの色
                    }

                }
            }
            pt_g = num;

            SaveGame.Save<int>(pt_g_s, num);
        }
    }
    /// <summary>
    /// Follows the same scheme as ChangeParameter_Type, applied to paddle size and writing ps_m or
    /// ps_g.
    /// </summary>
    public void ChangeParameter_Size(int num)
    {
        if (mastersetting_flag)                                               // masterはtrue
        {
            for (int i = 0; i < paddlesize_images.Length; i++)
            {
                if (i == num)
                {
                    paddlesize_images[i].color = new Color(66 / 255f, 91 / 255f, 245 / 255f, 1.0f);
                }
                else
                {
                    if (paddlesize_images[i].color != new Color(224 / 255f, 31 / 255f, 31 / 255f, 1.0f))    // CPU対CPU時は変更しない
                    {
                        paddlesize_images[i].color = new Color(0.4f, 0.4f, 0.4f, 1.0f);                     // 押されていない時のボタンの色
                    }
                }
            }
            ps_m = num;

            SaveGame.Save<int>(ps_m_s, num);
        }
        else
        {
            for (int i = 0; i < paddlesize_images.Length; i++)
            {
                if (i == num + paddlesize_images.Length / 2)
                {
                    paddlesize_images[i].color = new Color(224 / 255f, 31 / 255f, 31 / 255f, 1.0f);
                }
                else
                {
                    if (paddlesize_images[i].color != new Color(66 / 255f, 91 / 255f, 245 / 255f, 1.0f))    // CPU対CPU時は変更しない
                    {
                        paddlesize_images[i].color = new Color(0.4f, 0.4f, 0.4f, 1.0f);                     // 押されていない時のボタンの色
                    }

                }
            }
            ps_g = num;

            SaveGame.Save<int>(ps_g_s, num);
        }
    }
    /// <summary>
    /// Guest CPU strength only. It highlights in red and does not depend on mastersetting_flag, so
    /// it can be called in either panel mode.
    /// </summary>
    public void ChangeParameter_Strong(int num)
    {
        for (int i = 0; i < cpustrong_images.Length; i++)
        {
            if (i == num)
            {
                cpustrong_images[i].color = new Color(224 / 255f, 31 / 255f, 31 / 255f, 1.0f);
            }
            else
            {
                cpustrong_images[i].color = new Color(0.4f, 0.4f, 0.4f, 1.0f);                              // 押されていない時のボタンの色
            }
        }
        cs_g = num;

        SaveGame.Save<int>(cs_g_s, num);
    }

    /// <summary>
    /// Entry point of a match: hides the panel and starts the Manager sequence.
    /// </summary>
    public void Ok_Button()
    {
        gamesettingpanel.SetActive(false);
        StartCoroutine(Manager());
    }

    /// <summary>
    /// ゴールエフェクト再生
    /// </summary>
    /// <returns></returns>
    private IEnumerator GoalEffect(bool master)
    {
        // Plays a two-cube goal animation. After a one-second delay the cubes travel vertically
        // between the two ends, then slide sideways, then burst with particles and sound before
        // being parked at z 100. Component lookups are cached on the first run, keyed on
        // right_part being null.
        yield return new WaitForSeconds(1.0f);
        if (right_part == null)
        {
            right_part = right_goaleffectcube.GetComponent<ParticleSystem>();
            left_part = left_goaleffectcube.GetComponent<ParticleSystem>();
            right_trail = right_goaleffectcube.GetComponent<TrailRenderer>();
            left_trail = left_goaleffectcube.GetComponent<TrailRenderer>();
        }


        // Speeds in units per second: 187.2 vertically and 76.8 sideways.
        float vertical_speed = 39.0f * 4.8f;
        float side_speed = 16.0f * 4.8f;

        float end_y;
        float right_end_x;
        float left_end_x;
        float start_y;
        // With master false, the cubes start at the bottom edge of m_t and move up to the center y
        // of e_t. With master true, they start at the top edge of e_t and move down to the center
        // y of m_t. In both cases the right cube's end x is e_t's right edge and the left cube's
        // end x is m_t's left edge.
        if (!master)  // hostがとった場合
        {
            start_y = m_t.position.y - m_t.lossyScale.y / 2.0f;           // 上半分のみ
            end_y = e_t.position.y;
            right_end_x = e_t.position.x + e_t.lossyScale.x / 2.0f;
            left_end_x = m_t.position.x - m_t.lossyScale.x / 2.0f;
        }
        else
        {
            end_y = m_t.position.y;
            start_y = e_t.position.y + e_t.lossyScale.y / 2.0f;           // 上半分のみ
            right_end_x = e_t.position.x + e_t.lossyScale.x / 2.0f;
            left_end_x = m_t.position.x - m_t.lossyScale.x / 2.0f;
        }
        Debug.Log(right_end_x);
        Debug.Log(left_end_x);

        // Both cubes start at z -13, at the x positions taken from r_t and l_t.
        right_goaleffectcube.transform.position
            = new Vector3(r_t.position.x, start_y, -13.0f);
        left_goaleffectcube.transform.position
            = new Vector3(l_t.position.x, start_y, -13.0f);

        goaleffect_tmp.SetActive(true);
        Vector3 right_pos = right_goaleffectcube.transform.position;
        Vector3 left_pos = left_goaleffectcube.transform.position;
        right_trail.enabled = true;
        left_trail.enabled = true;
        if (master)
        {
            // Moves the cubes at 187.2 units per second (39 × 4.8) until either one crosses end_y.
            while (right_pos.y >= end_y && left_pos.y >= end_y)
            {
                right_pos.y -= Time.deltaTime * vertical_speed;
                left_pos.y -= Time.deltaTime * vertical_speed;
                right_goaleffectcube.transform.position = right_pos;
                left_goaleffectcube.transform.position = left_pos;
                yield return null;
            }
        }
        else
        {
            // Moves the cubes up at the same speed until either one reaches end_y.
            while (right_pos.y < end_y && left_pos.y < end_y)
            {
                right_pos.y += Time.deltaTime * vertical_speed;
                left_pos.y += Time.deltaTime * vertical_speed;
                right_goaleffectcube.transform.position = right_pos;
                left_goaleffectcube.transform.position = left_pos;
                yield return null;
            }
        }
        goaleffect_tmp.SetActive(false);
        // The sideways run stops when either cube passes its end x. The snap after the loop then
        // puts both cubes exactly on their end points, removing the last frame's overshoot.
        while (right_pos.x > right_end_x && left_pos.x < left_end_x)
        {
            right_pos.x -= Time.deltaTime * side_speed;
            left_pos.x += Time.deltaTime * side_speed;
            right_goaleffectcube.transform.position = right_pos;
            left_goaleffectcube.transform.position = left_pos;
            yield return null;
        }
        right_goaleffectcube.transform.position = new Vector3(right_end_x, end_y, -13.0f);
        left_goaleffectcube.transform.position = new Vector3(left_end_x, end_y, -13.0f);
        right_part.Play();
        left_part.Play();
        goaleffect_audio.Play();
        right_trail.enabled = false;
        left_trail.enabled = false;
        // The 1.1-second wait lets the burst play before the cubes are moved away.
        yield return new WaitForSeconds(1.1f);
        right_goaleffectcube.transform.position
            = new Vector3(r_t.position.x, r_t.position.y, 100.0f);
        left_goaleffectcube.transform.position
            = new Vector3(l_t.position.x, l_t.position.y, 100.0f);
    }

    [SerializeField]
    private ParticleSystem[] goal_Kamihubuki_ParticleSystem;        // ゴール演出のパーティクルシステム

    /// <summary>
    /// Plays every confetti system at once and waits for the start lifetime of the first one, so
    /// ScoreCount resumes when that system's particles expire. The array needs at least one entry.
    /// </summary>
    private IEnumerator GoalEffect2()
    {
        var LifeTime = goal_Kamihubuki_ParticleSystem[0].startLifetime;
        foreach (var p in goal_Kamihubuki_ParticleSystem)
        {
            p.Play();
        }
        yield return new WaitForSeconds(LifeTime);

    }
}
