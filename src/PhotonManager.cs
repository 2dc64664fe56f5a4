/*
 * A Photon manager that persists across scene loads. It loads the Game scene once a room is
 * created, spawns the networked System scene object on request, and holds player names plus
 * camera, racket, pad and goal start positions. The MasterClient_Search coroutine waits a frame
 * and checks the new master's nickname. If it is Player, it sets the main camera to its overhead
 * pose, destroys any enemy racket, spawns the master racket and a guide, and calls
 * Systems.ReStart_Game. Otherwise it passes the master role to players nicknamed Player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PhotonManager : Photon.MonoBehaviour
{
    public static bool A = false;   //ポーズ用bool
    public static bool V = false;   //ゴール時にボールを初期化するための判定フラグ

    //変数
    private GameObject Racket;
    private GameObject Pad;
    private GameObject EnemyRacket;
    private GameObject MainCam;

    private GameObject EnemyOutZone;

    private GameObject MyOutZone;
    private GameObject System;

    //ゲームオブジェクト
    [SerializeField]
    private GameObject guide;   //ゴールを知らせる演出用ゲームオブジェクト

    //キャッシュ
    private Rigidbody rb;
    //ゲーム部屋の設定
    //bool
    private bool B;

    private bool switch_flag;
    public static bool Cursor_flag;
    private bool Cam_2D_M;
    private bool Cam_2D_G;
    /// <summary>
    /// Both camera poses look straight down from 6.5 units up; the second is turned 180 degrees
    /// about y to face the other way.
    /// </summary>
    private static Vector3 cam_d_pos1=new Vector3(0f,6.5f,0f);
    private static Vector3 cam_d_rot1= new Vector3(90f, 0f, 0f);
    private static Vector3 cam_d_pos2=new Vector3(0f,6.5f,0f);
    private static Vector3 cam_d_rot2 = new Vector3(90f, 180f, 0f);
    //initialize
    private static Vector3 rac_d_pos1 = new Vector3(0, 0.115f, -1.167f);
    private static Vector3 rac_d_pos2 = new Vector3(0, 0.115f, 1.167f);
    private static Vector3 pad_d_pos = new Vector3(0f, 0.075f, 0f);

    private static Vector3 goal_d_pos1 = new Vector3(0f, 0.1f, -1.6f);
    private static Vector3 goal_d_pos2 = new Vector3(0f, 0.1f, 1.6f);
    public static float Scale;
    private string player1_name;//This game master player name.
    private string player2_name;//This game guest player name.
    private Camera cam;
    public string Player1_Name
    {
        get
        {
            return player1_name;
        }
        set
        {
            player1_name = value;
        }
    }
    public string Player2_Name
    {
        get
        {
            return player2_name;
        }
        set
        {
            player2_name = value;
        }
    }
    // Use this for initialization
    void Start()
    {
        Cursor_flag = true;

        //シーン間でオブジェクトを保持(本当に必要？)
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    public void Update (){ }

    //インゲーム画面に移動する時に実行される処理
    public void OnCreatedRoom()
    {
        //Gameシーンに移動
        SceneManager.LoadScene("Game");
    }

    //システムオブジェクトを生成
    public void  CreateSystem()
    {
        // InstantiateSceneObject creates an object owned by the room rather than by a player; in
        // PUN only the master client may call it.
        System = PhotonNetwork.InstantiateSceneObject("System", new Vector3(0, 0, 0), Quaternion.Euler(0f, 0f, 0f), 0, null);
    }

    private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {

    }

    IEnumerator MasterClient_Search (PhotonPlayer newMasterClient)
    {

        yield return null;

        // Only a player whose nickname is exactly Player gets the master setup below.
        if (newMasterClient.NickName=="Player")
        {
            //マスタクラならば自身のオブジェクトを偶数地点(カメラ1地点)に配置
            MainCam = Camera.main.gameObject;
            MainCam.gameObject.transform.localEulerAngles = cam_d_rot1;
            MainCam.gameObject.transform.localPosition = cam_d_pos1;


            // A failure while destroying the enemy racket is logged and setup continues.
            try
            {
                if (EnemyRacket != null)
                {
                    PhotonNetwork.Destroy(EnemyRacket);
                }
            }
            catch (global::System.Exception e)
            {
                Debug.Log(e);
            }

            //マスタクラはエアホッケーの奇数地点に配置(レイキャスト用ラケット)
            Racket=PhotonNetwork.Instantiate("AirHockeyPad_Master", new Vector3(0, 111 - (14.4f- 14.4f * OptionManager.racketsize_value), 0), Quaternion.Euler(-180f, 0f, 0f), 0);

            // The guide is created locally with Instantiate, not over the network.
            Instantiate(guide, new Vector3(0f, 111f, 0), Quaternion.Euler(0f, 0f, 0f));

            V = false;
            FindObjectOfType<Systems>().ReStart_Game();

        }
        else    //スレーブクラスならば追い出しとして一回全員マスタに切り替える。
        {
            // SetMasterClient is called for each player in the list whose nickname is Player.
            foreach (var item in PhotonNetwork.playerList)
            {
                if (item.NickName=="Player")
                {
                    PhotonNetwork.SetMasterClient(item);
                }
            }
            yield return null;
        }
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
    }
}
