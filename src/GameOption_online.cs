/*
 * Runs an online air-hockey room over Photon. Before a match, each player's racket choices and the
 * room-wide match options are kept in room custom properties, and every option click is broadcast
 * as an RPC so each client repaints the same highlights. During a match it spawns rackets and
 * pucks, runs the countdown and the clock, records goals and shows the result. Clients whose
 * nickname is "Player" get working option buttons: the master client writes the Master* keys and
 * another "Player" client writes the Guest* keys. Puck spawning, resets, speed and goal-size
 * changes run on the master client, which also bumps scores and decides between a new puck and
 * game set. Static fields such as match_point, match_time and timeLimit are shared by every
 * instance and keep their values across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using System.Net;
using System.Net.Sockets;
using TMPro;

/// <summary>
/// Every RPC in this class goes through _pv.RPC with the method name as a string, so renaming a
/// PunRPC method silently breaks its callers.
/// </summary>
public class GameOption_online : Photon.MonoBehaviour
{
    /// <summary>
    /// SaveGame key for the generated player name; ButtonOnClick loads the name stored under this
    /// key to tag each option click with its sender.
    /// </summary>
    const string NAMEKEY = "PlayerName";
    [SerializeField]
    private MeshRenderer field_meshRender = null; 

    [SerializeField]
    private AudioSource systemSE = null;

    [SerializeField]
    private GameObject centerGameObj = null;
    /// <summary>
    /// FirstCameraPosSet(0, ...) moves to pose set 1 and stores 1 here, while FirstCameraPosSet(1,
    /// ...) moves to pose set 2 and stores 0, so each press of the camera button alternates the two
    /// poses.
    /// </summary>
    private int camPosNum = 1;

    [SerializeField]
    private GameObject gameoption_canvas = null;

    [SerializeField]
    private Button[] optionvalue0_button = null;      //A:Racket type
    [SerializeField]
    private Button[] optionvalue1_button = null;      //B:Racket form 1
    [SerializeField]
    private Button[] optionvalue2_button = null;      //C:Racket form 2

    [SerializeField]
    private Button[] gameMatchPoint_btn = null;       //試合勝利ポイント<=20ポイント
    [SerializeField]
    private TextMeshProUGUI gameMatchPoint_Text = null;  //試合勝利ポイント表示
    [SerializeField]
    private TextMeshProUGUI gameMatchPointUI_Text = null;  //試合勝利ポイント(Canvas UI)表示
    /// <summary>
    /// Kept between 1 and 20 by PunRPC_GameOptionValueApply and reloaded from "MatchScore";
    /// ScoreCount ends the match when either score reaches it.
    /// </summary>
    private static int match_point = 3;               //勝利ポイント

    [SerializeField]
    private Button[] gameMatchTime_btn = null;        //試合勝利時間<or=500秒
    [SerializeField]
    private TextMeshProUGUI gameMatchTime_Text = null;  //試合勝利時間表示
    [SerializeField]
    private TextMeshProUGUI gameMatchTimeUI_Text = null;  //試合勝利時間(Canvas UI)表示
    /// <summary>
    /// Seconds per match, stepped by 10 between 10 and 500 by the option buttons; TimeLimitCount
    /// copies it into timeLimit when the clock starts.
    /// </summary>
    private static float match_time = 300f;           //勝利時間
    /// <summary>
    /// Seconds left in the running match. TimeLimitCount lowers it, OnPhotonSerializeView syncs it,
    /// and ScoreCount reads 0 as the clock having already ended the match.
    /// </summary>
    private static float timeLimit = 300f;            //制限時間(秒数)

    [SerializeField]
    private Button[] numOfPack_btn = null;            //パック枚数の変更ボタン

    [SerializeField]
    private Button[] dimensionalMotion_btn = null;    //3次元運動変更ボタン

    /// <summary>
    /// Set by CreateEnvironment on the master client; ResetValue destroys it with
    /// PhotonNetwork.Destroy.
    /// </summary>
    private GameObject racket_master;
    /// <summary>
    /// Set by CreateEnvironment on non-master clients; RemoveRacket_And_OtherSettingReset destroys
    /// it.
    /// </summary>
    private GameObject racket_guest;
    /// <summary>
    /// Networked pucks, one slot when NumOfPack is 0 and two otherwise; a slot is null before its
    /// puck spawns and compares null after Unity destroys it.
    /// </summary>
    private GameObject[] pad;

    [SerializeField]
    private TextMeshProUGUI master_tmp = null;
    [SerializeField]
    private TextMeshProUGUI guest_tmp = null;

    /// <summary>
    /// An option button shows the master's choice by tinting its child Image 1 with master_color
    /// and the guest's choice by tinting child Image 2 with guest_color; default_color clears the
    /// buttons not chosen.
    /// </summary>
    private static Color master_color = new Color(66f / 255f, 91f / 255f, 235f / 255f);
    private static Color guest_color = new Color(224f / 255f, 31f / 255f, 31f / 255f);
    private static Color default_color = new Color(255f / 255f, 255f / 255f, 255f / 255f);

    [SerializeField]
    private Button ok_button = null;

    private static int option_ok_flag = 0;

    [SerializeField]
    private PhotonView _pv = null;

    [SerializeField]
    private StatsManager SM = null;

    [SerializeField]
    private GameObject battlefild_objects_daikei = null;

    [SerializeField]
    private Transform r_t = null;
    [SerializeField]
    private Transform l_t = null;
    [SerializeField]
    private Transform e_t = null;
    [SerializeField]
    private Transform m_t = null;
    [SerializeField]
    private GameObject airhockypad_master = null;
    [SerializeField]
    private GameObject airhockypad_guest = null;
    [SerializeField]
    private GameObject bar_master = null;
    [SerializeField]
    private GameObject bar_guest = null;

    [SerializeField]
    private GameObject guide = null;

    [SerializeField]
    private ParticleSystem padinstance_particle = null;
    [SerializeField]
    private AudioSource padinstance_audio = null;

    [SerializeField]
    private TextMeshProUGUI countdown_text = null;
    [SerializeField]
    private AudioSource countdown_audio = null;

    [SerializeField]
    private AudioSource goal_audio = null;
    /// <summary>
    /// The first system's startLifetime sets the pause ScoreCount and GoalEffect2 wait after a
    /// goal.
    /// </summary>
    [SerializeField]
    private ParticleSystem[] goal_Kamihubuki_ParticleSystem = null;

    [SerializeField]
    private Canvas gameset_canvas = null;
    [SerializeField]
    private AudioSource gamebgm = null;
    /// <summary>
    /// Index 0 plays while PlayerNum differs from BattlePlayerNum, index 1 after a master win, and
    /// index 2 after any other result.
    /// </summary>
    [SerializeField]
    private AudioClip[] def_bgmlist = null;

    [SerializeField]
    private TextMeshProUGUI winlose_tmp = null;
    [SerializeField]
    private ParticleSystem kamifubuki_particlesystem = null;

    /// <summary>
    /// Filled by OkButton_Onclick: pt_* from MasterPaddle/GuestPaddle, ps_* from the ...PaddleSize
    /// keys and pc_* from the ...PaddleControl keys. CreateEnvironment picks the racket prefab from
    /// pt_m or pt_g.
    /// </summary>
    public int pc_m { get; set; }
    public int pt_m { get; set; }
    public int ps_m { get; set; }
    public int pt_g { get; set; }
    public int ps_g { get; set; }
    public int pc_g { get; set; }

    private float pad_vec_z;
    private int pad_sign = 0;

    /// <summary>
    /// Handles to running coroutines. They let Delay_OnPhotonPlayerDisconnected and GameSet_PunRPC
    /// stop them, and cor and padCreateAndPush also serve as "already running" guards.
    /// </summary>
    private IEnumerator createPadCol;
	private IEnumerator countdownCol;
    private IEnumerator timeLimitCol;
    private static IEnumerator selectbuttoncheck_coroutine;
    private IEnumerator cor;
    private IEnumerator padCreateAndPush;

    [SerializeField]
	private AudioSource selectSE = null;
	// GameProflle
    [SerializeField]
    Button packFast_Btn = null;
    [SerializeField]
	Button packSlow_Btn = null;
    [SerializeField]
	Button packStreach_Btn = null;
    [SerializeField]
	Button packReset_Btn = null;
    [SerializeField]
	Button cameraPos_Btn = null;

    [SerializeField]
    private Material goalLineMat = null;

    // コライダー、オブジェクト処理
    [SerializeField]
    private GameObject _enemyGoal_Obj = null;
    [SerializeField]
    private GameObject _myGoal_Obj = null;
    [SerializeField]
    private GameObject _enemyGoalLine_Obj = null;
    [SerializeField]
    private GameObject _myGoalLine_Obj = null;
    [SerializeField]
    private GameObject _enemyBottomLeftBar = null;
    [SerializeField]
    private GameObject _enemyBottomRightBar = null;
    [SerializeField]
    private GameObject _myBottomLeftBar = null;
    [SerializeField]
    private GameObject _myBottomRightBar = null;
    [SerializeField]
    private GameObject _enemyOutZone = null;
    [SerializeField]
    private GameObject _myOutZone = null;

    /// <summary>
    /// Hard-coded scales that GoalSizeChange restores for goal size 0 and widens along x for size
    /// 1; they are not read from the scene.
    /// </summary>
    private Vector3 _goalObjDefaultScale = new Vector3(160f,5f,36f);
    private Vector3 _goalLineObjDefaultScale = new Vector3(0.5325f,0.005f,1f);
    private Vector3 _bottomBarDefaultScale = new Vector3(200f, 10f, 24f);
    private Vector3 _outZoneDefaultScale = new Vector3(1.58f, 0.15f, 0.1f);

    /// <summary>
    /// Captured in Awake because goal size 1 shifts the bars from their current positions, so size
    /// 0 needs the originals to put them back.
    /// </summary>
    private Vector3 _myBottomLeftBarDefaultPosition;
    private Vector3 _myBottomRightBarDefaultPosition;
    private Vector3 _enemyBottomLeftBarDefaultPosition;
    private Vector3 _enemyBottomRightBarDefaultPosition;

	/// <summary>
	/// Pose set 1, used by FirstCameraPosSet(0, ...): a world position for centerGameObj plus the
	/// main camera's local position and rotation. Pose set 2 mirrors it with z at -0.25 and a 180°
	/// turn about y.
	/// </summary>
	static Vector3 cam_m_pos1 = new Vector3(0, 2.1f, 0.25f); 
	static Vector3 cam_d_pos1 = new Vector3(0, 6.5f, 0); 
	static Vector3 cam_d_rot1 = new Vector3(90, 0, 0); 

	static Vector3 cam_m_pos2 = new Vector3(0, 2.1f, -0.25f); 
	static Vector3 cam_d_pos2 = new Vector3(0, 6.5f, 0); 
	static Vector3 cam_d_rot2 = new Vector3(90, 180, 0); 

    /// <summary>
    /// Spawn point of every puck: x = 0, z = 0, 0.075 up.
    /// </summary>
    static Vector3 pad_d_pos = new Vector3(0, 0.075f, 0);

    /// <summary>
    /// Returns, as text, the part after the last dot of the host's first IPv4 address, so an
    /// address ending in .23 gives "23". A host with no IPv4 address reaches the throw. NameSet
    /// appends this to a random animal name.
    /// </summary>
    private string GetLocalIPAddress()
    {
        var host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (var ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                string[] ip_splt = ip.ToString().Split('.');
                return ip_splt[ip_splt.Length - 1].ToString();
            }
        }
        throw new System.Exception("No network adapters with an IPv4 address in the system!");
    }

	/// <summary>
	/// Moves centerGameObj and the main camera to pose set 1 when num is 0 and to pose set 2
	/// otherwise, then stores the other index in camPosNum. With anim true, nine two-key
	/// AnimationCurves run from the current values to the target over one second, one sample per
	/// frame. With anim false there is no yield, so the pose is set before StartCoroutine returns.
	/// </summary>
	public IEnumerator FirstCameraPosSet(int num, bool anim){
		if(anim){
			float maxTime = 1.0f; 
			float time = 0; 
			if(num == 0){ // master
				AnimationCurve ax = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.x), new Keyframe(maxTime, cam_m_pos1.x)); 
				AnimationCurve ay = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.y), new Keyframe(maxTime, cam_m_pos1.y));
				AnimationCurve az = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.z), new Keyframe(maxTime, cam_m_pos1.z)); 

				AnimationCurve bx = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.x), new Keyframe(maxTime, cam_d_rot1.x));
				AnimationCurve by = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.y), new Keyframe(maxTime, cam_d_rot1.y));
				AnimationCurve bz = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.z), new Keyframe(maxTime, cam_d_rot1.z));

				AnimationCurve cx = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.x), new Keyframe(maxTime, cam_d_pos1.x));
				AnimationCurve cy = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.y), new Keyframe(maxTime, cam_d_pos1.y));
				AnimationCurve cz = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.z), new Keyframe(maxTime, cam_d_pos1.z)); 
				// time grows by the frame time, and the sample where it first passes 1 s is
				// applied before the break. With 0.3 s frames, poses are set at 0.3, 0.6, 0.9 and
				// 1.2, and the loop stops after the 1.2 sample.
				while(true){
					time += Time.deltaTime;
					centerGameObj.transform.position = new Vector3(ax.Evaluate(time), ay.Evaluate(time), az.Evaluate(time)); 
					Camera.main.gameObject.transform.localEulerAngles = new Vector3(bx.Evaluate(time), by.Evaluate(time), bz.Evaluate(time)); 
					Camera.main.gameObject.transform.localPosition = new Vector3(cx.Evaluate(time), cy.Evaluate(time), cz.Evaluate(time)); 

					if(time > maxTime){
						break; 
					}
					yield return new WaitForEndOfFrame(); 
				}
                // The next camera-button press goes to pose set 2.
                camPosNum = 1;
			}else{
				AnimationCurve ax = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.x), new Keyframe(maxTime, cam_m_pos2.x)); 
				AnimationCurve ay = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.y), new Keyframe(maxTime, cam_m_pos2.y));
				AnimationCurve az = new AnimationCurve(new Keyframe(0, centerGameObj.transform.position.z), new Keyframe(maxTime, cam_m_pos2.z)); 

				AnimationCurve bx = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.x), new Keyframe(maxTime, cam_d_rot2.x));
				AnimationCurve by = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.y), new Keyframe(maxTime, cam_d_rot2.y));
				AnimationCurve bz = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localEulerAngles.z), new Keyframe(maxTime, cam_d_rot2.z));

				AnimationCurve cx = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.x), new Keyframe(maxTime, cam_d_pos2.x));
				AnimationCurve cy = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.y), new Keyframe(maxTime, cam_d_pos2.y));
				AnimationCurve cz = new AnimationCurve(new Keyframe(0, Camera.main.gameObject.transform.localPosition.z), new Keyframe(maxTime, cam_d_pos2.z)); 
				while(true){
					time += Time.deltaTime;
					centerGameObj.transform.position = new Vector3(ax.Evaluate(time), ay.Evaluate(time), az.Evaluate(time)); 
					Camera.main.gameObject.transform.localEulerAngles = new Vector3(bx.Evaluate(time), by.Evaluate(time), bz.Evaluate(time)); 
					Camera.main.gameObject.transform.localPosition = new Vector3(cx.Evaluate(time), cy.Evaluate(time), cz.Evaluate(time)); 

					if(time > maxTime){
						break; 
					}
					yield return new WaitForEndOfFrame(); 
				}
                // The next camera-button press goes back to pose set 1.
                camPosNum = 0;
			}
		}else{
			if(num == 0){ // master
				centerGameObj.transform.position = cam_m_pos1; 
				Camera.main.gameObject.transform.localEulerAngles = cam_d_rot1; 
				Camera.main.gameObject.transform.localPosition = cam_d_pos1;
                camPosNum = 1;
			}else{
				centerGameObj.transform.position = cam_m_pos2; 
				Camera.main.gameObject.transform.localEulerAngles = cam_d_rot2; 
				Camera.main.gameObject.transform.localPosition = cam_d_pos2;
                camPosNum = 0;
			}
		}
	}

    /// <summary>
    /// Turns on Photon's message queue so queued events and RPCs are dispatched in this scene.
    /// Init_GoalPos must run before any GoalSizeChange call so that size 0 has positions to
    /// restore.
    /// </summary>
    private void Awake()
    {
        PhotonNetwork.isMessageQueueRunning = true;
        GameProfileButton_Init();
        Init_GoalPos();
    }

    private void Start()
    {
        // The field material is tinted with OptionManager's background colour; the goal-line
        // material turns white on a pure black field and black on any other.
        Material fieldMatTemp = field_meshRender.material;
        fieldMatTemp.color = OptionManager.BackGroundColor;
        field_meshRender.material = fieldMatTemp;
        if(OptionManager.BackGroundColor == new Color(0,0,0)){
            goalLineMat.color= new Color(1,1,1);
        }else{
            goalLineMat.color= new Color(0,0,0);
        }
        // Only "Player" clients run StartManagement, which writes names and wires the option
        // buttons; other clients get a canvas whose OK button only hides it.
        if (PhotonNetwork.player.NickName == "Player"){
            if (!gameoption_canvas.activeSelf)
                gameoption_canvas.SetActive(true);
            StartCoroutine(StartManagement());
        }else{
            if (!gameoption_canvas.activeSelf)
                gameoption_canvas.SetActive(true);

            ok_button.onClick.AddListener(() =>
            {
                if (gameoption_canvas.activeSelf)
                    gameoption_canvas.SetActive(false);
            });
        }
        // Both run on every client: the music choice, and the room-wide goal size and match
        // settings.
        StartCoroutine(CheckBGM());
        StartCoroutine(StartManager_AllTargets());
    }

    /// <summary>
    /// hobj is the puck that scored, and master true adds the goal to MasterScore, false to
    /// GuestScore. The new scores are written to room properties and broadcast with
    /// ScoreUpdate_PunRPC. After the confetti delay, either a new puck is pushed toward a side set
    /// by sign_y (1 after a master goal, -1 after a guest goal) or GameSet_PunRPC goes to every
    /// client.
    /// </summary>
    public IEnumerator ScoreCount(bool master, GameObject hobj)
    {
        // Only the puck matching hobj is destroyed, so in two-puck mode the other keeps playing.
        if (pad != null){
            foreach (GameObject g in pad){
                if (g == hobj)
                    PhotonNetwork.Destroy(g);
            }
        }

        // Scores live in room properties, so every client and every later read sees the same
        // totals.
        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;
        int ms = (int)customRoomProperties["MasterScore"];
        int gs = (int)customRoomProperties["GuestScore"];
        int sign_y = 1;

        if (master){
            ms++;
            yield return new WaitForEndOfFrame();
            customRoomProperties["MasterScore"] = ms;
            sign_y = 1;
        }else{
            gs++;
            yield return new WaitForEndOfFrame();
            customRoomProperties["GuestScore"] = gs;
            sign_y = -1;
        }
        PhotonNetwork.room.SetCustomProperties(customRoomProperties);
        yield return new WaitForEndOfFrame();
        _pv.RPC("ScoreUpdate_PunRPC", PhotonTargets.All, ms, gs, master);
        // Example: with match_point 3 and the master on 2, a master goal makes ms 3, the check
        // below fails, and GameSet_PunRPC goes to every client.
        yield return new WaitForSeconds(goal_Kamihubuki_ParticleSystem[0].startLifetime);

        if (gs < match_point && ms < match_point){
            // A zero clock means TimeLimitCount has already run GameSet, so no new puck is
            // spawned.
            if (timeLimit == 0)
                yield break;
            createPadCol = PadCreateAndPushManage(5, sign_y);
            StartCoroutine(createPadCol);
        }else{
            _pv.RPC("GameSet_PunRPC", PhotonTargets.All);
        }
    }

    private IEnumerator PadPositionReset_Coroutine()
    {
        // Before the first pucks are spawned there is nothing to reset; the match's own spawn
        // makes them.
        if (pad == null) yield break;
        // Pucks are destroyed in slot order. A null slot ends the coroutine at once, after any
        // earlier slots were destroyed and before the respawn below.
        foreach (GameObject g in pad){
            if (g != null)
                PhotonNetwork.Destroy(g);
            else
                yield break;
        }
        // Waiting to the end of the frame lets the destroys take effect, so PadCreateAndPush sees
        // the emptied slots as null and refills them.
        yield return new WaitForEndOfFrame();
        // After a reset the new puck is always pushed with sign 1.
        createPadCol = PadCreateAndPushManage(5, 1);
        yield return StartCoroutine(createPadCol);
    }

    /// <summary>
    /// Allows one reset at a time. A request while cor is set is dropped, and cor clears only after
    /// the reset, including the respawn wait, has finished.
    /// </summary>
    private IEnumerator PadPositionResetManage()
    {
        if (cor != null) yield break;
        cor = PadPositionReset_Coroutine();
        yield return StartCoroutine(cor);
        cor = null;
    }

    /// <summary>
    /// Runs only on the master client, since PadPositionReset targets MasterClient.
    /// </summary>
    [PunRPC]
    private void PadPositionReset_PunRPC()
    {
        StartCoroutine(PadPositionResetManage());
    }

    /// <summary>
    /// マスターから軌道リセットの処理を呼ぶ
    /// </summary>
    public void PadPositionReset()
    {
        _pv.RPC("PadPositionReset_PunRPC", PhotonTargets.MasterClient);
    } 

    /// <summary>
    /// Clears a match after the other player leaves. BattleSetNum and both scores go to 0 in the
    /// room properties, this client's pucks and master racket are destroyed, and every client is
    /// asked to remove the guest racket and reopen the options. Zeroing BattleSetNum means both
    /// players must press OK again before a new countdown.
    /// </summary>
    public IEnumerator ResetValue()
    {
        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;
        customRoomProperties["BattleSetNum"] = 0;
        customRoomProperties["MasterScore"] = 0;
        customRoomProperties["GuestScore"] = 0;
        PhotonNetwork.room.SetCustomProperties(customRoomProperties);
        yield return null;

        if (pad != null){
            foreach (GameObject g in pad){
                if (g != null)
                    PhotonNetwork.Destroy(g);
            }
        }

        if (racket_master != null){
            PhotonNetwork.Destroy(racket_master);
        }

        _pv.RPC("RemoveRacket_And_OtherSettingReset", PhotonTargets.All);
        yield return null;
    }

    private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // Photon callback. While the option canvas is open, highlights are repainted a second
        // later, so keys written by the newcomer show up.
        if (gameoption_canvas.activeSelf) StartCoroutine(SelectButtonChecker());
    }

    /// <summary>
    /// Any change of master client sends this client back to the Title scene, setting
    /// RoomCreate.leaveRoom_Resion_MasterPlayerLeave_Flag before leaving the room.
    /// </summary>
    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        RoomCreate.leaveRoom_Resion_MasterPlayerLeave_Flag = true;
        PhotonNetwork.LeaveRoom(true);
        SceneManager.LoadScene("Title");
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Only the master client handles a departure.
        if (PhotonNetwork.isMasterClient)
            StartCoroutine(Delay_OnPhotonPlayerDisconnected(otherPlayer));
    }

    /// <summary>
    /// Waits a frame and half a second before acting. If the leaving player's nickname was
    /// "Player", the Guest* keys return to fixed values, PlayerNum drops to 1, the match coroutines
    /// stop, the countdown text clears and ResetValue runs.
    /// </summary>
    private IEnumerator Delay_OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);

        if (otherPlayer.NickName == "Player")
        {
            ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;
            // An empty GuestName also makes SelectButtonChecker skip the guest highlights.
            customRoomProperties["GuestName"] = "";
            customRoomProperties["GuestPaddleControl"] = 3;
            customRoomProperties["GuestPaddle"] = 2;
            customRoomProperties["GuestPaddleSize"] = 3;
            customRoomProperties["PlayerNum"] = 1;
            PhotonNetwork.room.SetCustomProperties(customRoomProperties);
            
            // The countdown, the clock and puck spawning are stopped so that a match cannot begin or
            // continue with one player.
            if (countdownCol != null) StopCoroutine(countdownCol);
            if (timeLimitCol != null) StopCoroutine(timeLimitCol);
            if (createPadCol != null) StopCoroutine(createPadCol);
            if (padCreateAndPush != null) { StopCoroutine(padCreateAndPush); padCreateAndPush = null; }
            countdown_text.text = "";
            yield return new WaitForEndOfFrame();

            StartCoroutine(ResetValue());
        }

        // After another half second, a master client whose own nickname is not "Player" requests
        // SetMasterClient for each "Player" client in playerList. With none present, it leaves
        // through KeyManager_Online.EscapeGame.
        yield return new WaitForSeconds(0.5f);

        if (PhotonNetwork.player.NickName != "Player")
        {
            bool ExistMaster = false;
            foreach(PhotonPlayer p in PhotonNetwork.playerList)
            {
                if(p.NickName == "Player")
                {
                    ExistMaster = true;
                    PhotonNetwork.SetMasterClient(p);
                }
            }
            if (!ExistMaster)
                FindObjectOfType<KeyManager_Online>().EscapeGame();
        }
    }

    /// <summary>
    /// After half a second, plays the first default track while PlayerNum differs from
    /// BattlePlayerNum, and lets SetBGM.AudioChange set the clip once they match. object.Equals
    /// compares the boxed values, so two int 2 values match but values of different numeric types
    /// do not.
    /// </summary>
    private IEnumerator CheckBGM()
    {
        yield return new WaitForSeconds(0.5f);
        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;
        if (!object.Equals(customRoomProperties["PlayerNum"], customRoomProperties["BattlePlayerNum"]))
        {
            gamebgm.clip = def_bgmlist[0];
            gamebgm.Play();
        }
        else
        {
            gamebgm.GetComponent<SetBGM>().AudioChange();
            gamebgm.Play();
        }
    }

    /// <summary>
    /// The order matters. NameSet writes this client's name and paddle keys, SetButton then reads
    /// MatchScore and MatchTime and wires the buttons, and only then does the checker repaint
    /// highlights from the finished properties.
    /// </summary>
    private IEnumerator StartManagement()
    {
        yield return StartCoroutine(NameSet());
        yield return StartCoroutine(SetButton());
        selectbuttoncheck_coroutine = SelectButtonChecker();
        StartCoroutine(selectbuttoncheck_coroutine);
    }

    /// <summary>
    /// Runs on every client. After 1 s it applies the room's GoalSize, after another 0.5 s it
    /// repaints option highlights, and then it loads match point and time into the statics and
    /// labels. The values come from the hashtable fetched before the second wait.
    /// </summary>
    private IEnumerator StartManager_AllTargets()
    {
        yield return new WaitForSeconds(1);
        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;

        //ゴールサイズ
        int _goalsize = (int)customRoomProperties["GoalSize"];
        GoalSizeChange(_goalsize);

        yield return new WaitForSeconds(0.5f);

        selectbuttoncheck_coroutine = SelectButtonChecker();
        StartCoroutine(selectbuttoncheck_coroutine);

        //勝利ポイント
        match_point = (int)customRoomProperties["MatchScore"];
        gameMatchPoint_Text.text = match_point.ToString();
        gameMatchPointUI_Text.text = "- " + match_point.ToString() + "Point Match -";

        //制限時間
        match_time = (float)customRoomProperties["MatchTime"];
        gameMatchTime_Text.text = match_time.ToString();
        gameMatchTimeUI_Text.text = match_time.ToString();
    }

    /// <summary>
    /// After a second, the master client fills the Master* keys with PlayerNum 1, and a non-master
    /// "Player" client fills the Guest* keys with PlayerNum 2. Paddle values come from
    /// OptionManager. Then every client is asked to refresh the name labels.
    /// </summary>
    private IEnumerator NameSet()
    {
        yield return new WaitForSeconds(1f);
        if (PhotonNetwork.player.IsMasterClient)
        {
            string name = "";
			// Joins every NameList entry in order, so "A" and "B" give "AB". An empty list gets a
			// random animal plus the address suffix, such as "Cat23".
			if(PlayerNameManager.NameList.Count != 0){
                foreach (string item in PlayerNameManager.NameList)
                {
                    name += item;
                }
            }
            else
            {
                string[] list = new string[]{"Dog", "Cat", "Lion", "Mouse", "Elephant", "Rabbit", "Penguin", "Panda", "Giraffe", "Hamster"};
                name = list[UnityEngine.Random.Range(0, list.Length)] + GetLocalIPAddress();
                // Only this branch saves the name under NAMEKEY. Option clicks are matched against
                // MasterName or GuestName by the name loaded from that key.
                BayatGames.SaveGameFree.SaveGame.Save(NAMEKEY, name);
            }

            ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;
            customRoomProperties["MasterName"] = name;
            customRoomProperties["MasterPaddleControl"] = OptionManager.RacketType;
            customRoomProperties["MasterPaddle"] = OptionManager.RacketForm_num;
            customRoomProperties["MasterPaddleSize"] = OptionManager.RackeSize_num;
            customRoomProperties["PlayerNum"] = 1;
            PhotonNetwork.room.SetCustomProperties(customRoomProperties);
        }
        else if (PhotonNetwork.player.NickName == "Player")
        {
            string name = "";
            if (PlayerNameManager.NameList.Count != 0)
            {
                foreach (string item in PlayerNameManager.NameList)
                {
                    name += item;
                }
            }
            else
            {
                string[] list = new string[] { "Dog", "Cat", "Lion", "Mouse", "Elephant", "Rabbit", "Penguin", "Panda", "Giraffe", "Hamster" };
                name = list[UnityEngine.Random.Range(0, list.Length)] + GetLocalIPAddress();
                BayatGames.SaveGameFree.SaveGame.Save(NAMEKEY, name);
            }

            ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;
            customRoomProperties["GuestName"] = name;
            customRoomProperties["GuestPaddleControl"] = OptionManager.RacketType;
            customRoomProperties["GuestPaddle"] = OptionManager.RacketForm_num;
            customRoomProperties["GuestPaddleSize"] = OptionManager.RackeSize_num;
            customRoomProperties["PlayerNum"] = 2;
            PhotonNetwork.room.SetCustomProperties(customRoomProperties);
        }
        yield return null;

        // Sent one frame after SetCustomProperties, so receivers read the names from room
        // properties.
        _pv.RPC("PunRPC_Name", PhotonTargets.All);
    }

    [PunRPC]
    private void PunRPC_Name()
    {
        // Labels are taken straight from room properties; an empty GuestName leaves the guest
        // label blank.
        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;
        master_tmp.text = (string)customRoomProperties["MasterName"];
        guest_tmp.text = (string)customRoomProperties["GuestName"];
    }

    /// <summary>
    /// Each listener sends a (which, num) pair to ButtonOnClick: 0–2 are racket control, form and
    /// size, 3 and 4 step the match point and time down (0) or up (1), 5 picks the puck count and 6
    /// the three-dimensional motion. The current room values are shown before the listeners are
    /// added.
    /// </summary>
    private IEnumerator SetButton()
    {
        optionvalue0_button[0].onClick.AddListener(() => { ButtonOnClick(0, 0); });       //ラケットの種類（マウス、遠隔）
        optionvalue0_button[1].onClick.AddListener(() => { ButtonOnClick(0, 1); });
        optionvalue0_button[2].onClick.AddListener(() => { ButtonOnClick(0, 2); });

        optionvalue1_button[0].onClick.AddListener(() => { ButtonOnClick(1, 0); });       //ラケットの形（2種類）
        optionvalue1_button[1].onClick.AddListener(() => { ButtonOnClick(1, 1); });

        optionvalue2_button[0].onClick.AddListener(() => { ButtonOnClick(2, 0); });      //ラケットの大きさ（3種類）
        optionvalue2_button[1].onClick.AddListener(() => { ButtonOnClick(2, 1); });
        optionvalue2_button[2].onClick.AddListener(() => { ButtonOnClick(2, 2); });


        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;

        match_point = (int)customRoomProperties["MatchScore"];
        gameMatchPoint_Text.text = match_point.ToString();
        gameMatchPointUI_Text.text = "- " + match_point.ToString() + "Point Match -";

        gameMatchPoint_btn[0].onClick.AddListener(() => { ButtonOnClick(3, 0); });       //ゲームの得点を入れる（1以上20以下）
        gameMatchPoint_btn[1].onClick.AddListener(() => { ButtonOnClick(3, 1); });

        match_time = (float)customRoomProperties["MatchTime"];
        gameMatchTime_Text.text = match_time.ToString();
        gameMatchTimeUI_Text.text = match_time.ToString();

        gameMatchTime_btn[0].onClick.AddListener(() => { ButtonOnClick(4, 0); });       //ゲームの制限時間を入れる（10以上500以下）
        gameMatchTime_btn[1].onClick.AddListener(() => { ButtonOnClick(4, 1); });

        // The selected button is drawn white and the other grey at 0.4; NumOfPack 0 lights the
        // first button.
        if ((int)customRoomProperties["NumOfPack"] == 0)
        {
            numOfPack_btn[0].GetComponent<Image>().color = new Color(1, 1, 1);
            numOfPack_btn[1].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
        }
        else
        {
            numOfPack_btn[1].GetComponent<Image>().color = new Color(1, 1, 1);
            numOfPack_btn[0].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
        }

        numOfPack_btn[0].onClick.AddListener(() => { ButtonOnClick(5, 0); });      //パックの枚数を変更する（共用:1 or 1vs1:2)
        numOfPack_btn[1].onClick.AddListener(() => { ButtonOnClick(5, 1); });

        if ((int)customRoomProperties["DimensionalMotion"] == 0)
        {
            dimensionalMotion_btn[0].GetComponent<Image>().color = new Color(1, 1, 1);
            dimensionalMotion_btn[1].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
        }
        else
        {
            dimensionalMotion_btn[1].GetComponent<Image>().color = new Color(1, 1, 1);
            dimensionalMotion_btn[0].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
        }

        dimensionalMotion_btn[0].onClick.AddListener(() => { ButtonOnClick(6, 0); });     //3D運動ON/OFF
        dimensionalMotion_btn[1].onClick.AddListener(() => { ButtonOnClick(6, 1); });

        // For "Player" clients, OK runs OkButton_Onclick; other clients only have the hide
        // listener from Start.
        ok_button.onClick.AddListener(() =>
        {
            StartCoroutine(OkButton_Onclick());
        });

        yield return null;

        // Pre-highlights this client's own saved choices: child Image 1 in master_color on the
        // master client, child Image 2 in guest_color otherwise. GetComponentsInChildren lists the
        // button's own Image first when it has one.
        if(PhotonNetwork.playerName == "Player") 
        {
            int i = 1;
            Color c = master_color;
            if (!PhotonNetwork.isMasterClient) { i = 2; c = guest_color; }
            optionvalue0_button[OptionManager.RacketType].gameObject.GetComponentsInChildren<Image>()[i].color = c;
            optionvalue1_button[OptionManager.RacketForm_num].gameObject.GetComponentsInChildren<Image>()[i].color = c;
            optionvalue2_button[OptionManager.RackeSize_num].gameObject.GetComponentsInChildren<Image>()[i].color = c;
        }

    }

    /// <summary>
    /// Plays the click sound locally and sends the click to every client, the sender included,
    /// tagged with the saved name so receivers can tell master from guest.
    /// </summary>
    private void ButtonOnClick(int which, int num)
    {
        systemSE.PlayOneShot(systemSE.clip);
        _pv.RPC("PunRPC_GameOptionValueApply", PhotonTargets.All, BayatGames.SaveGameFree.SaveGame.Load<string>(NAMEKEY), which, num);
    }

    /// <summary>
    /// Every client applies the same click to its own highlights and writes the same values to room
    /// properties. For which 0–2, a name equal to MasterName sets the Master* key and child Image
    /// 1, a name equal to GuestName sets the Guest* key and child Image 2, and any other name
    /// changes neither. Values 3–6 are room-wide and apply whoever sent them.
    /// </summary>
    [PunRPC]
    private void PunRPC_GameOptionValueApply(string name, int which, int num)
    {
        Debug.Log("Button_Click");
        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;    //ハッシュテーブル
        Debug.Log("name" + name);
        Debug.Log("(string)customRoomProperties[MasterName]" + (string)customRoomProperties["MasterName"]);

        if (name == (string)customRoomProperties["MasterName"])
        {
            Debug.Log("It's Master:" + which.ToString() + ":" + num.ToString());
            switch (which)
            {
                case 0:
                    customRoomProperties["MasterPaddleControl"] = num;
                    for (int i = 0; i < optionvalue0_button.Length; i++)
                    {
                        if (i == num)
                        {
                            optionvalue0_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = master_color;
                        }
                        else
                        {
                            optionvalue0_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = default_color;
                        }
                    }
                    break;
                case 1:
                    customRoomProperties["MasterPaddle"] = num;
                    for (int i = 0; i < optionvalue1_button.Length; i++)
                    {
                        if (i == num)
                        {
                            optionvalue1_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = master_color;
                        }
                        else
                        {
                            optionvalue1_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = default_color;
                        }
                    }
                    break;
                case 2:
                    customRoomProperties["MasterPaddleSize"] = num;
                    for (int i = 0; i < optionvalue2_button.Length; i++)
                    {
                        if (i == num)
                        {
                            optionvalue2_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = master_color;
                        }
                        else
                        {
                            optionvalue2_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = default_color;
                        }
                    }
                    break;
            }
        }
        else if (name == (string)customRoomProperties["GuestName"])
        {
            switch (which)
            {
                case 0:
                    customRoomProperties["GuestPaddleControl"] = num;
                    for (int i = 0; i < optionvalue0_button.Length; i++)
                    {
                        if (i == num)
                        {
                            optionvalue0_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = guest_color;
                        }
                        else
                        {
                            optionvalue0_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = default_color;
                        }
                    }
                    break;
                case 1:
                    customRoomProperties["GuestPaddle"] = num;
                    for (int i = 0; i < optionvalue1_button.Length; i++)
                    {
                        if (i == num)
                        {
                            optionvalue1_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = guest_color;
                        }
                        else
                        {
                            optionvalue1_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = default_color;
                        }
                    }
                    break;
                case 2:
                    customRoomProperties["GuestPaddleSize"] = num;
                    for (int i = 0; i < optionvalue2_button.Length; i++)
                    {
                        if (i == num)
                        {
                            optionvalue2_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = guest_color;
                        }
                        else
                        {
                            optionvalue2_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = default_color;
                        }
                    }
                    break;
            }
        }

        if (which == 3)//match_point
        {
            if (num == 0)
            {
                // Each client steps its own static copy, clamped to 1..20: at 1 a minus click
                // leaves 1, at 20 a plus click leaves 20, and the value is written back either
                // way.
                if (match_point > 1)
                    match_point--;

                customRoomProperties["MatchScore"] = match_point;
                gameMatchPoint_Text.text = match_point.ToString();
                gameMatchPointUI_Text.text = "- " + match_point.ToString() + "Point Match -";
            }
            else
            {
                if (match_point < 20)
                    match_point++;

                customRoomProperties["MatchScore"] = match_point;
                gameMatchPoint_Text.text = match_point.ToString();
                gameMatchPointUI_Text.text = "- " + match_point.ToString() + "Point Match -";
            }
        }else if (which == 4)//match_time
        {
            if (num == 0)
            {
                // Ten-second steps: from 300 a minus click gives 290, at 10 a minus click leaves
                // 10, and at 500 a plus click leaves 500.
                if (match_time > 10)
                    match_time -= 10;

                customRoomProperties["MatchTime"] = match_time;
                gameMatchTime_Text.text = match_time.ToString();
                gameMatchTimeUI_Text.text = match_time.ToString();
            }
            else
            {
                if (match_time < 500)
                    match_time += 10;

                customRoomProperties["MatchTime"] = match_time;
                gameMatchTime_Text.text = match_time.ToString();
                gameMatchTimeUI_Text.text = match_time.ToString();
            }
        }else if (which == 5)//numOfPack
        {
            if (num == 0)
            {
                numOfPack_btn[0].GetComponent<Image>().color = new Color(1, 1, 1);
                numOfPack_btn[1].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
            }
            else
            {
                numOfPack_btn[1].GetComponent<Image>().color = new Color(1, 1, 1);
                numOfPack_btn[0].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
            }
            // PadCreateAndPush spawns one puck when this is 0 and two otherwise.
            customRoomProperties["NumOfPack"] = num;
        }else if (which == 6)//dimensionalMotion
        {
            if (num == 0)
            {
                dimensionalMotion_btn[0].GetComponent<Image>().color = new Color(1, 1, 1);
                dimensionalMotion_btn[1].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
            }
            else
            {
                dimensionalMotion_btn[1].GetComponent<Image>().color = new Color(1, 1, 1);
                dimensionalMotion_btn[0].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
            }
            // Stored and highlighted here; nothing else in this class reads DimensionalMotion.
            customRoomProperties["DimensionalMotion"] = num;
        }

        // Sends the whole hashtable this client holds, so the last writer's copy of every key is
        // what the room keeps.
        PhotonNetwork.room.SetCustomProperties(customRoomProperties);

        // Only the client that clicked copies racket choices into OptionManager, so its saved
        // preferences follow its own clicks.
        if(name == BayatGames.SaveGameFree.SaveGame.Load<string>(NAMEKEY))
        {
            switch (which)
            {
                case 0:
                    OptionManager.RacketType = num;
                    break;
                case 1:
                    OptionManager.RacketForm_num = num;
                    break;
                case 2:
                    OptionManager.RackeSize_num = num;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Waits a second, then repaints the racket highlights from room properties. The master's keys
    /// paint child Image 1 and the guest's keys paint child Image 2.
    /// </summary>
    private IEnumerator SelectButtonChecker()
    {
        yield return new WaitForSeconds(1f);

        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;

        foreach (System.Collections.DictionaryEntry d in customRoomProperties)
        {
            int number = 0;
            // Keys that contain "Master" but match no case, such as MasterName or MasterScore,
            // fall through the switch.
            if (d.Key.ToString().Contains("Master"))
            {
                if (d.Value != null)
                {
                    string key = (string)d.Key;
                    switch (key)
                    {
                        case "MasterPaddleControl":
                            number = (int)d.Value;
                            for (int i = 0; i < optionvalue0_button.Length; i++)
                            {
                                if (i == number)
                                {
                                    optionvalue0_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = master_color;
                                }
                                else
                                {
                                    optionvalue0_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = default_color;
                                }
                            }
                            break;
                        case "MasterPaddle":
                            number = (int)d.Value;
                            for (int i = 0; i < optionvalue1_button.Length; i++)
                            {
                                if (i == number)
                                {
                                    optionvalue1_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = master_color;
                                }
                                else
                                {
                                    optionvalue1_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = default_color;
                                }
                            }
                            break;
                        case "MasterPaddleSize":
                            number = (int)d.Value;
                            for (int i = 0; i < optionvalue2_button.Length; i++)
                            {
                                if (i == number)
                                {
                                    optionvalue2_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = master_color;
                                }
                                else
                                {
                                    optionvalue2_button[i].gameObject.GetComponentsInChildren<Image>()[1].color = default_color;
                                }
                            }
                            break;
                    }
                }
            }
            else if (d.Key.ToString().Contains("Guest"))
            {
                // While GuestName is empty, guest keys are skipped, and the guest column keeps
                // whatever tint it had.
                if ((string)customRoomProperties["GuestName"] != "")
                {
                    if (d.Value != null)
                    {
                        string key = (string)d.Key;
                        switch (key)
                        {
                            case "GuestPaddleControl":
                                number = (int)d.Value;
                                for (int i = 0; i < optionvalue0_button.Length; i++)
                                {
                                    if (i == number)
                                    {
                                        optionvalue0_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = guest_color;
                                    }
                                    else
                                    {
                                        optionvalue0_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = default_color;
                                    }
                                }
                                break;
                            case "GuestPaddle":
                                number = (int)d.Value;
                                for (int i = 0; i < optionvalue1_button.Length; i++)
                                {
                                    if (i == number)
                                    {
                                        optionvalue1_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = guest_color;
                                    }
                                    else
                                    {
                                        optionvalue1_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = default_color;
                                    }
                                }
                                break;
                            case "GuestPaddleSize":
                                number = (int)d.Value;
                                for (int i = 0; i < optionvalue2_button.Length; i++)
                                {
                                    if (i == number)
                                    {
                                        optionvalue2_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = guest_color;
                                    }
                                    else
                                    {
                                        optionvalue2_button[i].gameObject.GetComponentsInChildren<Image>()[2].color = default_color;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }
    }

    private IEnumerator OkButton_Onclick()
    {
        // Hiding first keeps a second OK press off the canvas while the racket spawns.
        if (gameoption_canvas.activeSelf)
            gameoption_canvas.SetActive(false);

        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;
        // Both players' paddle settings are copied before spawning, since CreateEnvironment reads
        // pt_m or pt_g.
        pt_m = (int)customRoomProperties["MasterPaddle"];
        ps_m = (int)customRoomProperties["MasterPaddleSize"];
        pc_m = (int)customRoomProperties["MasterPaddleControl"];

        pt_g = (int)customRoomProperties["GuestPaddle"];
        ps_g = (int)customRoomProperties["GuestPaddleSize"];
        pc_g = (int)customRoomProperties["GuestPaddleControl"];

        // Waits for the racket spawn plus the 1 s pause in CreateEnvironment.
        yield return StartCoroutine(CreateEnvironment(1));

        //バトル回数で戦闘開始のタイミングを判断する
        int num_battleset = (int)customRoomProperties["BattleSetNum"];
        // Each OK press adds one. With BattlePlayerNum 2, the first press stores 1 and the second
        // makes 2, which starts the countdown on every client and the first puck on the master
        // client. The counter is stored even when it starts the match, so it must be zeroed
        // (ResetValue does this) before another match can start.
        num_battleset++;
        if (num_battleset == (int)customRoomProperties["BattlePlayerNum"])//２人以上のプレイヤーからの接続かのＹＥＳならば
        {
            _pv.RPC("CountDownStart_PunRPC", PhotonTargets.All);
            _pv.RPC("PadCreateAndPush_PunRPC", PhotonTargets.MasterClient);
        }

        customRoomProperties["BattleSetNum"] = num_battleset;
        PhotonNetwork.room.SetCustomProperties(customRoomProperties);
        yield return null;
    }

    /// <summary>
    /// Spawns this client's networked racket: the master client at the lower-z edge of the field,
    /// others at the higher-z edge with the camera snapped to pose set 2. A pt value of 0 picks the
    /// AirHockeyPad prefab, any other picks the bar prefab. Height is the field's y position plus
    /// its y scale plus 1.25 times half the racket's z scale. Depth is the field's edge, moved
    /// inward by half of m_t or e_t's z scale and half the racket's x scale.
    /// </summary>
    private IEnumerator CreateEnvironment(float wait)//wait：数秒間動作を止める
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (pt_m == 0)
            {
                Vector3 pos = airhockypad_master.transform.position;
                // Example: a field at y 0 with y scale 0.1 and a racket z scale of 0.1 gives f =
                // 0.1 + 0.05 × 1.25 = 0.1625.
                float f = battlefild_objects_daikei.transform.position.y + battlefild_objects_daikei.transform.lossyScale.y / 1f + airhockypad_master.transform.lossyScale.z / 2f * 1.25f;
                float g = battlefild_objects_daikei.transform.position.z - battlefild_objects_daikei.transform.lossyScale.z / 1f + m_t.transform.lossyScale.z / 2f + airhockypad_master.transform.lossyScale.x / 2f;
                racket_master = PhotonNetwork.Instantiate("AirHockeyPad_Master", new Vector3(pos.x, f, g), airhockypad_master.transform.rotation, 0);
            }
            else
            {
                Vector3 pos = bar_master.transform.position;
                float f = battlefild_objects_daikei.transform.position.y + battlefild_objects_daikei.transform.lossyScale.y / 1f + bar_master.transform.lossyScale.z / 2f * 1.25f;
                float g = battlefild_objects_daikei.transform.position.z - battlefild_objects_daikei.transform.lossyScale.z / 1f + m_t.transform.lossyScale.z / 2f + bar_master.transform.lossyScale.x / 2f;
                racket_master = PhotonNetwork.Instantiate("MyRacket", new Vector3(pos.x, f, g), bar_master.transform.rotation, 0);
            }
        }
        else
        {
            if (pt_g == 0)
            {
                Vector3 pos = airhockypad_guest.transform.position;
                float f = battlefild_objects_daikei.transform.position.y + battlefild_objects_daikei.transform.lossyScale.y / 1f + airhockypad_guest.transform.lossyScale.z / 2f * 1.25f;
                // The mirror of the master formula: start from the far edge and subtract the
                // offsets.
                float g = battlefild_objects_daikei.transform.position.z + battlefild_objects_daikei.transform.lossyScale.z / 1f - e_t.transform.lossyScale.z / 2f - airhockypad_guest.transform.lossyScale.x / 2f;
                racket_guest = PhotonNetwork.Instantiate("AirHockeyPad_Guest", new Vector3(pos.x, f, g), airhockypad_guest.transform.rotation, 0);
            }
            else
            {
                Vector3 pos = bar_guest.transform.position;
                float f = battlefild_objects_daikei.transform.position.y + battlefild_objects_daikei.transform.lossyScale.y / 1f + bar_guest.transform.lossyScale.z / 2f * 1.25f;
                float g = battlefild_objects_daikei.transform.position.z + battlefild_objects_daikei.transform.lossyScale.z / 1f - e_t.transform.lossyScale.z / 2f - bar_guest.transform.lossyScale.x / 2f;
                racket_guest = PhotonNetwork.Instantiate("EnemyRacket", new Vector3(pos.x, f, g), bar_guest.transform.rotation, 0);
            }
            // Called with anim false, so the pose is set before the next line.
            StartCoroutine(FirstCameraPosSet(1, false));
        }
        yield return null;

        // A plain Instantiate, so the guide exists only on this client.
        Instantiate(guide, guide.transform.position, guide.transform.rotation);
        yield return new WaitForSeconds(wait);
    }

    [PunRPC]
    private void ScoreUpdate_PunRPC(int ms, int gs, bool master)
    {
        // Runs on every client after a goal: SM.SetScores gets both totals and the scoring side,
        // then the goal sound and confetti play.
        SM.SetScores(ms, gs, master, true);
        goal_audio.Play();
        StartCoroutine(GoalEffect2());
    }

    /// <summary>
    /// With NumOfPack 0 there is one puck; otherwise there are two and only empty slots are
    /// refilled. Each spawn first plays the spawn effect on all clients, waits `wait` seconds,
    /// instantiates at pad_d_pos turned 90° about x, and starts PadResetAndPush with sign_y.
    /// </summary>
    private IEnumerator PadCreateAndPush(float wait, int sign_y)
    {
        if ((int)PhotonNetwork.room.CustomProperties["NumOfPack"] == 0)
        {
            // The array is made again when the puck count has changed since the last match.
            if (pad == null || pad.Length != 1)
            {
                pad = new GameObject[1];
            }
            _pv.RPC("PadCreateInstance_PunRPC", PhotonTargets.All);
            yield return new WaitForSeconds(wait);
            // In one-puck mode slot 0 is overwritten whatever it held.
            pad[0] = PhotonNetwork.Instantiate("Pad", pad_d_pos, Quaternion.Euler(90, 0, 0), 0);
            StartCoroutine(pad[0].GetComponent<PadController>().PadResetAndPush(0f, sign_y));
        }
        else
        {
            if (pad == null || pad.Length != 2)
            {
                pad = new GameObject[2];
            }
            // A puck removed by PhotonNetwork.Destroy compares equal to null under Unity's ==, so
            // after a goal only the scoring puck's slot refills. When both slots are empty, they
            // spawn one after the other, 5 s apart with the usual wait of 5.
            if (pad[0] == null)
            {
                _pv.RPC("PadCreateInstance_PunRPC", PhotonTargets.All);
                yield return new WaitForSeconds(wait);
                pad[0] = PhotonNetwork.Instantiate("Pad", pad_d_pos, Quaternion.Euler(90, 0, 0), 0);
                StartCoroutine(pad[0].GetComponent<PadController>().PadResetAndPush(0f, sign_y));
            }
            if (pad[1] == null)
            {
                _pv.RPC("PadCreateInstance_PunRPC", PhotonTargets.All);
                yield return new WaitForSeconds(wait);
                pad[1] = PhotonNetwork.Instantiate("Pad", pad_d_pos, Quaternion.Euler(90, 0, 0), 0);
                StartCoroutine(pad[1].GetComponent<PadController>().PadResetAndPush(0f, sign_y));
            }
        }
    }

    private IEnumerator PadCreateAndPushManage(float wait, int sign_y)
    {
        // While one spawn runs, padCreateAndPush is set and any further request ends at once; a
        // request arriving during the wait is dropped, not queued.
        if (padCreateAndPush == null)
        {
            padCreateAndPush = PadCreateAndPush(wait, sign_y);
            yield return StartCoroutine(padCreateAndPush);
            padCreateAndPush = null;
        }else
            yield break;
    }

    [PunRPC]
    private void PadCreateAndPush_PunRPC()
    {
        // Runs on the master client when both players have pressed OK; the first puck is pushed
        // with sign 1 after the 5 s wait.
        createPadCol = PadCreateAndPushManage(5, 1);
        StartCoroutine(createPadCol);
    }

    [PunRPC]
    private void PadCreateInstance_PunRPC()
    {
        // Runs on every client, `wait` seconds before the matching puck appears.
        padinstance_particle.Play();
        padinstance_audio.Play();
    }

    /// <summary>
    /// Shows "Ready", 3, 2, 1 and "GO!" one second apart, about 5 s in all, close to the master
    /// client's 5 s wait before the first puck. Then "Player" clients call GazeView.Calc_Start,
    /// every client starts its own clock, and the music is checked again.
    /// </summary>
    private IEnumerator CountDownStart()//試合開始前のカウントダウン
    {
        countdown_text.text = "";
        countdown_text.text = "Ready";
        yield return new WaitForSeconds(1f);
        countdown_text.text = "3";
        countdown_audio.Play();
        yield return new WaitForSeconds(1f);
        countdown_text.text = "2";
        yield return new WaitForSeconds(1f);
        countdown_text.text = "1";
        yield return new WaitForSeconds(1f);
        countdown_text.text = "GO!";
        yield return new WaitForSeconds(1f);
        countdown_audio.Stop();
        countdown_text.text = "";
        if(PhotonNetwork.player.NickName == "Player")
        {
            FindObjectOfType<GazeView>().Calc_Start();
        }
        timeLimitCol = TimeLimitCount();
        StartCoroutine(timeLimitCol);
        StartCoroutine(CheckBGM());
    }

    [PunRPC]
    private void CountDownStart_PunRPC()
    {
        // Hides the options on every client, including those whose OK only hid them, and keeps the
        // handle so a departure can stop the countdown.
        if (gameoption_canvas.activeSelf)
            gameoption_canvas.SetActive(false);
        countdownCol = CountDownStart();    //カウントダウンコルーチン開始時間設定
        StartCoroutine(countdownCol);       //カウントダウン開始
    }

    private IEnumerator GoalEffect2()
    {
        // Plays every goal confetti system and waits the first one's start lifetime, the same
        // delay ScoreCount waits before a respawn.
        float time_value = goal_Kamihubuki_ParticleSystem[0].startLifetime;
        foreach (ParticleSystem g in goal_Kamihubuki_ParticleSystem)
        {
            g.Play();
        }
        yield return new WaitForSeconds(time_value);
    }

    private IEnumerator TimeLimitCount()
    {
        // Counts down from match_time by frame time. The label shows whole seconds truncated, so
        // 287.6 shows 287. At zero or below, the value is clamped to 0 and GameSet runs on this
        // client directly, not by RPC.
        timeLimit = match_time;
        while (true)
        {
            timeLimit -= Time.deltaTime;
            gameMatchTimeUI_Text.text = ((int)timeLimit).ToString();
            if (timeLimit <= 0)
            {
                timeLimit = 0;
                StartCoroutine(GameSet());
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator GameSet()//ゲーム終了時に呼ばれるメソッド
    {
        // Shows the result canvas and picks text, colour and track from the stored scores.
        // "Player" clients see "You Win" or "You Lose" for their side; other clients see the
        // winner's name.
        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;
        int ms = (int)customRoomProperties["MasterScore"];
        int gs = (int)customRoomProperties["GuestScore"];

        if (gamebgm.isPlaying)
            gamebgm.Stop();

        if (!gameset_canvas.enabled)
            gameset_canvas.enabled = true;

        yield return null;

        // A tie goes to the else branch and counts as a loss for both players, as in the local
        // match; spectators see a draw.
        if (ms > gs)
        {
            if (PhotonNetwork.player.NickName == "Player")
            {
                if (PhotonNetwork.isMasterClient)
                {
                    winlose_tmp.text = "You Win";
                    winlose_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f);
                }
                else
                {
                    winlose_tmp.text = "You Lose";
                    winlose_tmp.color = guest_color;
                }
            }
            else
            {
                winlose_tmp.text = (string)customRoomProperties["MasterName"] + " Win";
                winlose_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f);
            }
            if (!kamifubuki_particlesystem.isPlaying)
                kamifubuki_particlesystem.Play();
            // A master win plays track 1; a guest win or a tie plays track 2.
            gamebgm.clip = def_bgmlist[1];
        }
        else
        {
            if (PhotonNetwork.player.NickName == "Player")
            {
                if (PhotonNetwork.isMasterClient)
                {
                    winlose_tmp.text = "You Lose";
                    winlose_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f);
                }
                else
                {
                    winlose_tmp.text = gs > ms ? "You Win" : "You Lose";
                    winlose_tmp.color = guest_color;
                }
            }
            else
            {
                winlose_tmp.text = gs > ms ? (string)customRoomProperties["GuestName"] + " Win" : "Draw";
                winlose_tmp.color = guest_color;
            }
            gamebgm.clip = def_bgmlist[2];
        }
        gamebgm.Play();

        // Only "Player" clients call GazeView.HeatMapCrateing.
        if(PhotonNetwork.player.NickName == "Player")
        {
            FindObjectOfType<GazeView>().HeatMapCrateing();
        }
    }

    [PunRPC]
    private void GameSet_PunRPC()
    {
        // A match ended at match point stops its clock, so it neither sets the game again at
        // zero nor runs on beside the next match's clock.
        if (timeLimitCol != null) StopCoroutine(timeLimitCol);
        StartCoroutine(GameSet());
    }

    [PunRPC]
    private void RemoveRacket_And_OtherSettingReset()
    {
        // Sent to every client by ResetValue. A "Player" client still holding a guest racket
        // destroys it and snaps the camera to pose set 1. Every client resets GazeView, hides the
        // result canvas and reruns SM.Set_Status and the music check, and "Player" clients get the
        // option canvas back for another round.
        if (PhotonNetwork.player.NickName == "Player")
        {
            if(racket_guest != null)
            {
                PhotonNetwork.Destroy(racket_guest);
                StartCoroutine(FirstCameraPosSet(0, false));
            }
        }
        FindObjectOfType<GazeView>().ReSet_Game();

        if (gameset_canvas.enabled)
            gameset_canvas.enabled = false;

        if (PhotonNetwork.player.NickName == "Player")
        {
            if (!gameoption_canvas.activeSelf)
                gameoption_canvas.SetActive(true);
        }
        
        StartCoroutine(SM.Set_Status());
        StartCoroutine(CheckBGM());
    }

    /// <summary>
    /// The speed, goal-size and reset buttons send RPCs to the master client, which spawns the
    /// pucks and flips the GoalSize property. The camera button moves only this client's view,
    /// alternating poses through camPosNum. Each click plays selectSE.
    /// </summary>
    private void GameProfileButton_Init(){
        packFast_Btn.onClick.AddListener(() => {
            PadSpeedChangeMethodCall(true);
			selectSE.Play();
		});
        packSlow_Btn.onClick.AddListener(() => {
            PadSpeedChangeMethodCall(false);
			selectSE.Play();
		});
        packStreach_Btn.onClick.AddListener(() => {
            GoalSizeChangeMethodCall();
			selectSE.Play();
		});
        packReset_Btn.onClick.AddListener(() => {
            PadPositionReset();
			selectSE.Play();
		});
        cameraPos_Btn.onClick.AddListener(() => {
            StartCoroutine(FirstCameraPosSet(camPosNum,true));
			selectSE.Play();
		});
    }

    /// <summary>
    /// Awake calls this before anything can run GoalSizeChange, so size 0 always has saved
    /// positions.
    /// </summary>
    private void Init_GoalPos(){
        _myBottomLeftBarDefaultPosition = _myBottomLeftBar.transform.localPosition;
        _myBottomRightBarDefaultPosition = _myBottomRightBar.transform.localPosition;
        _enemyBottomLeftBarDefaultPosition = _enemyBottomLeftBar.transform.localPosition;
        _enemyBottomRightBarDefaultPosition = _enemyBottomRightBar.transform.localPosition;
    }

    /// <summary>
    /// Size 1 doubles the goal, goal-line and out-zone widths (160 → 320, 0.5325 → 1.065, 1.58 →
    /// 3.16), shortens each bottom bar to 200 − 80 = 120, and slides each bar 40 along x, in
    /// opposite directions for its left and right bars. Size 0 restores the hard-coded scales and
    /// the positions saved by Init_GoalPos. Any other value changes nothing.
    /// </summary>
    private void GoalSizeChange(int _goalsize){
        if(_goalsize == 1){
            _myGoal_Obj.transform.localScale = new Vector3(_goalObjDefaultScale.x * 2,_goalObjDefaultScale.y,_goalObjDefaultScale.z);
            _myGoalLine_Obj.transform.localScale = new Vector3(_goalLineObjDefaultScale.x * 2,_goalLineObjDefaultScale.y,_goalLineObjDefaultScale.z);
            _enemyGoal_Obj.transform.localScale = new Vector3(_goalObjDefaultScale.x * 2,_goalObjDefaultScale.y,_goalObjDefaultScale.z);
            _enemyGoalLine_Obj.transform.localScale = new Vector3(_goalLineObjDefaultScale.x * 2,_goalLineObjDefaultScale.y,_goalLineObjDefaultScale.z);

            _myBottomLeftBar.transform.localScale = new Vector3(_bottomBarDefaultScale.x - _goalObjDefaultScale.x/2,_bottomBarDefaultScale.y,_bottomBarDefaultScale.z);
            _myBottomRightBar.transform.localScale = new Vector3(_bottomBarDefaultScale.x - _goalObjDefaultScale.x/2,_bottomBarDefaultScale.y,_bottomBarDefaultScale.z);
            _enemyBottomLeftBar.transform.localScale = new Vector3(_bottomBarDefaultScale.x - _goalObjDefaultScale.x/2,_bottomBarDefaultScale.y,_bottomBarDefaultScale.z);
            _enemyBottomRightBar.transform.localScale = new Vector3(_bottomBarDefaultScale.x - _goalObjDefaultScale.x/2,_bottomBarDefaultScale.y,_bottomBarDefaultScale.z);

            // These shifts start from the bars' current positions, not the saved defaults, so the
            // result depends on where the bars are when this runs.
            _myBottomLeftBar.transform.localPosition = new Vector3(_myBottomLeftBar.transform.localPosition.x - _goalObjDefaultScale.x/4,_myBottomLeftBar.transform.localPosition.y,_myBottomLeftBar.transform.localPosition.z);
            _myBottomRightBar.transform.localPosition = new Vector3(_myBottomRightBar.transform.localPosition.x + _goalObjDefaultScale.x/4,_myBottomRightBar.transform.localPosition.y,_myBottomRightBar.transform.localPosition.z);
            _enemyBottomLeftBar.transform.localPosition = new Vector3(_enemyBottomLeftBar.transform.localPosition.x + _goalObjDefaultScale.x/4,_enemyBottomLeftBar.transform.localPosition.y,_enemyBottomLeftBar.transform.localPosition.z);
            _enemyBottomRightBar.transform.localPosition = new Vector3(_enemyBottomRightBar.transform.localPosition.x - _goalObjDefaultScale.x/4,_enemyBottomRightBar.transform.localPosition.y,_enemyBottomRightBar.transform.localPosition.z);

            _myOutZone.transform.localScale = new Vector3(_outZoneDefaultScale.x * 2 , _outZoneDefaultScale.y, _outZoneDefaultScale.z);
            _enemyOutZone.transform.localScale = new Vector3(_outZoneDefaultScale.x * 2 , _outZoneDefaultScale.y, _outZoneDefaultScale.z);
            
            Debug.Log("GoalSizeChange:" + _goalsize);

        }else if(_goalsize == 0){
            _myGoal_Obj.transform.localScale = _goalObjDefaultScale;
            _myGoalLine_Obj.transform.localScale = _goalLineObjDefaultScale;
            _enemyGoal_Obj.transform.localScale = _goalObjDefaultScale;
            _enemyGoalLine_Obj.transform.localScale = _goalLineObjDefaultScale;

            _myBottomLeftBar.transform.localScale = _bottomBarDefaultScale;
            _myBottomRightBar.transform.localScale = _bottomBarDefaultScale;
            _enemyBottomLeftBar.transform.localScale = _bottomBarDefaultScale;
            _enemyBottomRightBar.transform.localScale = _bottomBarDefaultScale;

            _myBottomLeftBar.transform.localPosition = _myBottomLeftBarDefaultPosition;
            _myBottomRightBar.transform.localPosition = _myBottomRightBarDefaultPosition;
            _enemyBottomLeftBar.transform.localPosition = _enemyBottomLeftBarDefaultPosition;
            _enemyBottomRightBar.transform.localPosition = _enemyBottomRightBarDefaultPosition;

            _myOutZone.transform.localScale = _outZoneDefaultScale;
            _enemyOutZone.transform.localScale = _outZoneDefaultScale;

            Debug.Log("GoalSizeChange:" + _goalsize);

        }
    }

    [PunRPC]
    private void GoalSizeChangeRecive_PunRPC(int _goalsize){
        // Runs on every client with the value chosen by the master client.
        GoalSizeChange(_goalsize);
    }

    [PunRPC]
    private void GoalSizeChange_PunRPC()
    {
        // Runs on the master client. It flips 0 to 1 and any other value to 0, stores the result
        // as GoalSize, and sends the value itself to every client, which applies it with
        // GoalSizeChange.
        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;    //ハッシュテーブル

        int _goalsize = (int)customRoomProperties["GoalSize"];

        if(_goalsize == 0){
            _goalsize = 1;
        }else{
            _goalsize = 0;
        }

        customRoomProperties["GoalSize"] = _goalsize;
        PhotonNetwork.room.SetCustomProperties(customRoomProperties);
        _pv.RPC("GoalSizeChangeRecive_PunRPC",PhotonTargets.All,_goalsize);
    }

    public void GoalSizeChangeMethodCall(){
        // Sent to the master client, which owns the GoalSize toggle.
        _pv.RPC("GoalSizeChange_PunRPC",PhotonTargets.MasterClient);
    }

    [PunRPC]
    private void PadSpeedChange_PunRPC(bool up)
    {
        // Runs on the master client and changes the velocity of each live puck; with no pucks
        // spawned it does nothing.
        if (pad != null)
        {
            foreach (GameObject g in pad)
            {
                if (g != null)
                {
                    g.GetComponent<Pad>().ObjectVelocityChange(up);
                }
            }
        }
    }

    public void PadSpeedChangeMethodCall(bool up)
    {
        // Sent to the master client, which holds the pad array.
        _pv.RPC("PadSpeedChange_PunRPC", PhotonTargets.MasterClient, up);
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // PUN calls this for observed components. The writing side sends timeLimit, and reading
        // clients overwrite their own value and clock label with it, even while their own
        // TimeLimitCount keeps lowering it.
        if (stream.isWriting)
            stream.SendNext(timeLimit);
        else
        {
            timeLimit = (float)stream.ReceiveNext();
            gameMatchTimeUI_Text.text = ((int)timeLimit).ToString();
        }
    }
}
