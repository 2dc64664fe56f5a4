/*
 * Runs the menu and lobby for online play through Photon: it connects, lays out six fixed room
 * panels, refreshes them from each listed room's custom properties, and takes the player from a
 * chosen panel into a room. The order is RoomSelect, which stores the choice and spawns Join and
 * Watch buttons, then Tag_, which sets the player name, then Test, which creates the room if it is
 * not listed or joins it otherwise; OnJoinedRoom then loads the Game scene. Panels are looked up
 * by the keys Room1 to Room6.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Events;
using ExitGames.Client.Photon;
 
public class RoomCreate : Photon.MonoBehaviour
{ 
    /// <summary>
    /// When set, the next room-list refresh clears it and shows the leave notice panel for two
    /// seconds.
    /// </summary>
    static public bool leaveRoom_Resion_MasterPlayerLeave_Flag = false;

    //ここから関数部分で使う可能性のある変数(全体で操作する場合のもの)
    public const string RoomName_RoomProP = "RoomName";
    public const string MasterName_RoomProP = "MasterName";
    public const string GuestName_RoomProP = "GuestName";
    public const string MasterPaddleControl_RoomProP = "MasterPaddleControl";
    public const string GuestPaddleControl_RoomProP = "GuestPaddleControl";
    public const string MasterPaddle_RoomProP = "MasterPaddle";
    public const string GuestPaddle_RoomProP = "GuestPaddle";
    public const string MasterPaddleSize_RoomProP = "MasterPaddleSize";
    public const string GuestPaddleSize_RoomProP = "GuestPaddleSize";
    public const string PlayerNum_RoomProP = "PlayerNum";
    public const string BattlePlayerNum_RoomProP = "BattlePlayerNum";
    public const string MasterScore_RoomProP = "MasterScore";
    public const string GuestScore_RoomProP = "GuestScore";
    public const string BattleSetNum_RoomProP = "BattleSetNum";
    public const string GoalSize_RoomProP = "GoalSize";
    public const string MatchScore_RoomProP = "MatchScore";
    public const string MatchTime_RoomProP = "MatchTime";
    public const string NumOfPack_RoomProP = "NumOfPack";
    public const string DimensionalMotion_RoomProP = "DimensionalMotion";


    private bool roomcheck = false;                                 //ルームの存在フラグ
    public GameObject Create ,Join, room_fab;                       //生成したゲームオブジェクトを忍ばせる場所

    /********************************************************************
     * このプロジェクトではサーバーの仕様上ルームの生成と破棄を繰り返す
     * オブジェクト化しなくても良いけど、する。
     * ********************************************************************/

    //この辺楽したいからディクショナリー型変数を導入
    const float make_room_pos = -40f; 
    private Dictionary<string, GameObject> Names_Room;      // 変数の名前とゲームオブジェクトを参照するオブジェクト
    private Dictionary<string, RoomSetting> Setting_Room;   //同じく
    private Dictionary<string, Text> Names_Text;            //同じく
    int[] Num = new int[6];                                 //あるパターン用
    string[] Names = new string[6];                         //同じく
    [SerializeField] GameObject[] local_or_online;
    public GameObject[] con;                                //メニュー背景用
    public TextMeshProUGUI TMP_conectingplayer;             //同じ理由からしておきたかった
    TextMeshProUGUI[] PlayerNames;
    private Dictionary<int, List<TextMeshProUGUI>> T;       //ディクショナリー型変数を導入
    private Dictionary<string, TextMeshProUGUI[]> L;
    private AudioSource SE;
    /// <summary>
    /// Starts at 100 so the first Update nearly always sees a change: with 3 players online, 3 !=
    /// 100 and the label is filled at once.
    /// </summary>
    private int humans = 100;                               //同じく
    private int humansOnMaster = 100;                       //同じく
    public int starts;                                      //同じく
    public static int SkyBoxChange;                         //同じく
    public static int RoomsNum;                             //ルームに参加してる数
    private bool B;                                         //退室処理用
    private bool conect_c;

    private void Awake()
    {
        humans = 100;
        humansOnMaster = 100;
        conect_c = false;
        // If an earlier scene hid the cursor, that fact is recorded in PhotonManager.Cursor_flag
        // before the cursor is shown for the menu.
        if (!Cursor.visible)
        {
            PhotonManager.Cursor_flag = true;
            Cursor.visible = true;
        }
    }

    void Start()
    {
        /****************
         * 変数の初期化
         * **************/
        Names_Room = new Dictionary<string, GameObject>();
        Setting_Room = new Dictionary<string, RoomSetting>();
        Names_Text = new Dictionary<string, Text>();
        T = new Dictionary<int, List<TextMeshProUGUI>>();
        L = new Dictionary<string, TextMeshProUGUI[]>();
        SkyBoxChange = 0;
        RoomsNum = 0;
        SE = GetComponent<AudioSource>();

        TMP_conectingplayer.text = "";


        // When the scene loads with a connection already open, the menu backgrounds are hidden.
        if (PhotonNetwork.connected)//タイトルに戻るとこまで考慮してない
        {
            for (int i = 0; i < con.Length; i++)
            {
                con[i].SetActive(false);
            }
        }
    }

    void Update()
    {
        //人数変更を通知するテキストの更新
        if(humans != PhotonNetwork.countOfPlayers)
        {
            // Caching the count means the label is rewritten only when the online total changes.
            humans = PhotonNetwork.countOfPlayers;
            TMP_conectingplayer.text = "Online Players: " + PhotonNetwork.countOfPlayers.ToString();
        }

        //ロビーに人が入ってきたときにデータを更新していい感じに変更する処理
        if(humansOnMaster != PhotonNetwork.countOfPlayersOnMaster)
        {
            humansOnMaster = PhotonNetwork.countOfPlayersOnMaster;
            // Only after OnJoinedLobby has built the panels; the rebuild then runs half a second
            // later through Invoke.
            if (PhotonNetwork.connected && Names_Room.Count > 0)
            {
                Invoke("OnReceivedRoomListUpdate", 0.5f);
            }
        }

    }

    public void GameStart()
    {
        // Shows the local-or-online choice and hides the menu backgrounds.
        foreach(GameObject i in local_or_online)
        {
            i.SetActive(true);

        }
        for (int i = 0; i < con.Length; i++)
        {
            con[i].SetActive(false);
        }
    }


    public void LocalGame()
    {
        SceneManager.LoadScene("local_Game");
    }


    public void ConnectPhoton()
    {
            // Both menus are hidden before connecting.
            for (int i = 0; i < con.Length; i++)
            {
                con[i].SetActive(false);
            }

            foreach (GameObject i in local_or_online)
            {
                i.SetActive(false);   
            }

        // Clients that pass a different version string here are kept apart by Photon.
        PhotonNetwork.ConnectUsingSettings("v2.1");
        SkyBoxChange = 0;
    }

    //ロビーに入ったら一度呼ぶ 
    void OnJoinedLobby()
    {
        // Six panels in two rows of three: x = -250 + 250*(i%3), y = -40 - 110*(i/3); for i = 4
        // that is (0, -150). Each starts gray and is keyed Room1 to Room6.
        for (int i = 0; i < 6; i++)
        {
            GameObject roomPanel = Instantiate(room_fab);
            // Passing false keeps the prefab's local layout instead of its world position.
            roomPanel.transform.SetParent(GameObject.Find("Canvas").transform, false);
            roomPanel.transform.localPosition = new Vector3(-250 + 250 * (i % 3), make_room_pos - 110 * (i/3), 0);
            roomPanel.GetComponentInChildren<Image>().color = new Color(94f / 255f, 94f / 255f, 94f / 255f, 1);
            RoomSetting roomSetting = roomPanel.GetComponent<RoomSetting>();
            roomSetting.Setting_Text(new string[] { "Room" + (i + 1).ToString(), "", "" });
            Names_Room.Add("Room" + (i + 1).ToString(), roomPanel);
            Setting_Room.Add("Room" + (i + 1).ToString(), roomSetting);
        }

        Debug.Log("PhotonManager OnJoinedLobby");
    }

    void OnReceivedRoomListUpdate()
    {
        if (leaveRoom_Resion_MasterPlayerLeave_Flag)
        {
            leaveRoom_Resion_MasterPlayerLeave_Flag = false;
            StartCoroutine(leaveRoom_Resion_MasterPlayerLeave());
        }
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        //全てのルームパネルに対して変更を加える処理
        for (int count = 1; count <= 6; count++)
        {
            // Each panel is first reset to gray, name only, and image indices {3, 2, 3} on both
            // sides, so rooms missing from the list show as empty.
            Names_Room["Room" + count.ToString()].GetComponentInChildren<Image>().color = new Color(94f / 255f,94f / 255f,94f / 255f,1);
            string[] names = new string[] { "Room" + count.ToString(), "", "" };
            Setting_Room["Room" + count.ToString()].Setting_Text(names);
            int[] num = new int[] { 3, 2, 3};
            Setting_Room["Room" + count.ToString()].Setting_Image(true, num);
            num = new int[] { 3, 2, 3 };
            Setting_Room["Room" + count.ToString()].Setting_Image(false, num);
        }

        foreach (RoomInfo r in rooms)
        {
            Debug.Log("roomName " + r.Name);
            // r.Name must be one of Room1 to Room6, or the dictionary lookup throws.
            Names_Room[r.Name].GetComponentInChildren<Image>().color = Color.white;

            // Three cases: no master and no guest shows an empty room; a master alone makes the
            // panel clickable and fills the master images; both names fill both sides. A guest
            // without a master matches none and keeps the reset look.
            if ((string)(r.CustomProperties[MasterName_RoomProP]) == "" && (string)(r.CustomProperties[GuestName_RoomProP]) == "")
            {
                Setting_Room[r.Name].Setting_Text(new string[] { r.Name, "" , "" } );
                Setting_Room[r.Name].Setting_Image(true, new int[] { 3, 2, 3 });
                Setting_Room[r.Name].Setting_Image(false, new int[] { 3, 2, 3 });
            }else if((string)(r.CustomProperties[MasterName_RoomProP]) != "" && (string)(r.CustomProperties[GuestName_RoomProP]) == "")
            {
                Names_Room[r.Name].GetComponent<Button>().interactable = true;
                // The casts to string and int rely on CreateRoom having set each key with that
                // type.
                Setting_Room[r.Name].Setting_Text(new string[] { r.Name, (string)(r.CustomProperties[MasterName_RoomProP]), (string)(r.CustomProperties[GuestName_RoomProP]) });
                Setting_Room[r.Name].Setting_Image(true, new int[] { (int)(r.CustomProperties[MasterPaddleControl_RoomProP]) , (int)(r.CustomProperties[MasterPaddle_RoomProP]) , (int)(r.CustomProperties[MasterPaddleSize_RoomProP]) });
            }
            else if ((string)(r.CustomProperties[MasterName_RoomProP]) != "" && (string)(r.CustomProperties[GuestName_RoomProP]) != "")
            {
                Setting_Room[r.Name].Setting_Text(new string[] { r.Name, (string)(r.CustomProperties[MasterName_RoomProP]), (string)(r.CustomProperties[GuestName_RoomProP]) });
                Setting_Room[r.Name].Setting_Image(true, new int[] { (int)(r.CustomProperties[MasterPaddleControl_RoomProP]), (int)(r.CustomProperties[MasterPaddle_RoomProP]), (int)(r.CustomProperties[MasterPaddleSize_RoomProP]) });
                Setting_Room[r.Name].Setting_Image(false, new int[] { (int)(r.CustomProperties[GuestPaddleControl_RoomProP]), (int)(r.CustomProperties[GuestPaddle_RoomProP]), (int)(r.CustomProperties[GuestPaddleSize_RoomProP]) });
            }
        }

        TMP_conectingplayer.text = "Online Players: " + PhotonNetwork.countOfPlayers.ToString();
    }
    /// <summary>
    /// ルームを作る
    /// </summary>
    public void CreateRoom(string roomName)
    {

        Debug.Log(roomName);
        //ルームを作成するのに必要な機能をまとめた変数。
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.IsVisible = true;    //ほかのプレイヤーに見えるか  
        roomOptions.isOpen = true;          //入室を許可するか 
        // Allows 20 players, while RoomSelect disables Join once PlayerNum reaches 2, so later
        // entrants come in through Watch.
        roomOptions.maxPlayers = 20;        //最大プレイヤーの数を指定する
        //ここから独自変数を導入してみる
        //　独自の変数群をまとめるテーブル(ハッシュテーブル)を、Custompropertiesに格納して送信するためのもの。
        ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
        // Defaults for a new room: empty names, zero indices and scores, two battle players, match
        // score 5, and match time 300 stored as a float, so readers must cast it to float.
        hashtable.Add(RoomName_RoomProP, roomName);
        hashtable.Add(MasterName_RoomProP, "");
        hashtable.Add(GuestName_RoomProP, "");
        hashtable.Add(MasterPaddleControl_RoomProP, 0);
        hashtable.Add(GuestPaddleControl_RoomProP, 0);
        hashtable.Add(MasterPaddle_RoomProP, 0);
        hashtable.Add(GuestPaddle_RoomProP, 0);
        hashtable.Add(MasterPaddleSize_RoomProP, 0);
        hashtable.Add(GuestPaddleSize_RoomProP, 0);
        hashtable.Add(PlayerNum_RoomProP, 0);
        hashtable.Add(BattlePlayerNum_RoomProP, 2);
        hashtable.Add(MasterScore_RoomProP, 0);
        hashtable.Add(GuestScore_RoomProP, 0);
        hashtable.Add(BattleSetNum_RoomProP, 0);
        hashtable.Add(GoalSize_RoomProP, 0);
        hashtable.Add(MatchScore_RoomProP, 5);
        hashtable.Add(MatchTime_RoomProP, 300f);
        hashtable.Add(NumOfPack_RoomProP, 0);
        hashtable.Add(DimensionalMotion_RoomProP, 0);


        //一つ目の引数は名前付け。(Photonの仕様上の制限がある)
        //二つ目の引数は設定、三つ目は入り口があるかどうか、普通に考えて空港と同じ、ソース上はnullで良い
        PhotonNetwork.SetPlayerCustomProperties(hashtable);
        // Only properties listed here reach the lobby room list; all 19 keys are listed so
        // OnReceivedRoomListUpdate can read names and paddle indices.
        roomOptions.CustomRoomPropertiesForLobby = new string[] { RoomName_RoomProP ,MasterName_RoomProP ,GuestName_RoomProP ,MasterPaddleControl_RoomProP ,
            GuestPaddleControl_RoomProP ,MasterPaddle_RoomProP, MasterPaddleSize_RoomProP ,GuestPaddle_RoomProP ,GuestPaddleSize_RoomProP ,
        PlayerNum_RoomProP ,BattlePlayerNum_RoomProP ,MasterScore_RoomProP, GuestScore_RoomProP, BattleSetNum_RoomProP, GoalSize_RoomProP,
        MatchScore_RoomProP ,MatchTime_RoomProP, NumOfPack_RoomProP, DimensionalMotion_RoomProP};
        roomOptions.CustomRoomProperties = hashtable;
        PhotonNetwork.CreateRoom(roomName, roomOptions, null);
    }

    [SerializeField] GameObject [] extend_obj;
    // ルームを作ったあとに実行される
    void OnJoinedRoom()
    {
        // Runs after both CreateRoom and JoinRoom succeed, so creator and joiner both land in the
        // Game scene.
        Debug.Log("PhotonManager OnJoinedRoom");
        SceneManager.LoadScene("Game");
    }
    /// <summary>
    /// ルームに入る
    /// </summary>
    public void JoinRoom(string room)
    {
        Debug.Log("Join");
        PhotonNetwork.JoinRoom(room);
    }

    [SerializeField] GameObject join_watch_rooms;
    GameObject Join_, Watch_;

    public void ExitLobby()
    {
        PhotonNetwork.LeaveLobby();//ロビーから退出
        PhotonNetwork.Disconnect();//PUNから退出（切断する）
        // Panels are destroyed by the keys Room1 upward, matching the names given in
        // OnJoinedLobby.
        for (int i = 0; i < Names_Room.Count; i++)
        {
            Destroy(Names_Room["Room" + (i + 1).ToString()]);
        }
        // Rerunning Start recreates the dictionaries and resets counters, so the next
        // OnJoinedLobby can build fresh panels.
        Start();
        for (int i = 0; i < con.Length; i++)
        {
            con[i].SetActive(true);
        }
        foreach (GameObject i in extend_obj)
        {
            i.SetActive(false); 
        }
        // Join_ and Watch_ are created together in RoomSelect, so checking one covers both.
        if(Join_ != null) { Destroy(Join_); Destroy(Watch_); }
    }

    /// <summary>
    ///　各部屋選んだ後に選べるボタンのタグ付け、ウォッチかジョインを決める
    /// </summary>
    public void Tag_(bool join)
    {
        // The player name marks the role: "Player" for Join, "Gallery" for Watch. RoomSelect must
        // have stored roomNumber and room_Name first.
        if (join)
        {
            PhotonNetwork.playerName = "Player";
        }
        else
        {
            PhotonNetwork.playerName = "Gallery";
        }
        Test(roomNumber, room_Name);
    }


    int roomNumber;
    string room_Name;
    /// <summary>
    /// ルーム選択ボタン関数
    /// 選択したルームの名前と、自身のランキングをwatchに。内部処理を可能に
    /// </summary>
    public void RoomSelect(int RoomNumber, string name)
    {
        SE.Play();
        roomNumber = RoomNumber;
        room_Name = name;

        // Choosing a room hides all six panels and the backgrounds, and two copies of
        // join_watch_rooms replace them, mirrored at x = -187.5 and 187.5.
        for (int i = 1; i <= 6; i++)
        {
            Names_Room["Room" + i.ToString()].SetActive(false);
        }

        foreach (GameObject i in con)
        {
            i.SetActive(false);
        }
        Join_ = Instantiate(join_watch_rooms);
        Join_.transform.SetParent(GameObject.Find("Canvas").transform, false);
        Join_.transform.localPosition = new Vector3(- 187.5f, - 92.5f, 0);
        Join_.GetComponentInChildren<TextMeshProUGUI>().text = "Join";
        Watch_ = Instantiate(join_watch_rooms);
        Watch_.transform.SetParent(GameObject.Find("Canvas").transform, false);
        Watch_.transform.localPosition = new Vector3(187.5f, - 92.5f, 0);
        Watch_.GetComponentInChildren<TextMeshProUGUI>().text = "Watch";

        //友人が満員のルームは大人しく観戦モードにいくこと、以上
        int p = 0;
        // p keeps the index of the matching listed room, and roomcheck stays set for Test.
        roomcheck = false;
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        for (int i = 0; i < rooms.Length; i++)
        {
            if (rooms[i].Name == name)
            {
                roomcheck = true;
                p = i;
            }
        }
        //満員でない部屋に入ることもできないし、ゲストもホストも見ることしかできない
        if(!roomcheck)
        {
            // A room not yet listed has nobody to watch, so only Join stays usable and Test will
            // create the room.
            Watch_.GetComponent<Button>().interactable = false;
            return;
        }

        // Two seated players fill the match, leaving only Watch.
        if ((int)rooms[p].CustomProperties[PlayerNum_RoomProP] == 2)
        {
            Join_.GetComponent<Button>().interactable = false;
        }
        Debug.Log("(int)rooms[p].CustomProperties[PlayerNum]::" + (int)(rooms[p].CustomProperties[PlayerNum_RoomProP]));
    }
    /// <summary>
    /// 説明追加：ルームを作ってなかったら作る、存在すれば入る
    /// </summary>
    public void Test(int RoomNumber, string name)
    {
        // Creates the room when it is not listed, otherwise joins it; roomcheck is only ever set
        // true here, so a true value left by RoomSelect also leads to joining.
        SE.Play();
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        foreach (RoomInfo r in rooms)
        {
            if (r.Name == name)
            {
                roomcheck = true;
            }
        }
        if (roomcheck == false)
        {
            CreateRoom(name);
        }
        else
        {
            string j = "";
            foreach (string s in PlayerNameManager.NameList)
            {
                j += (s);             
            }
            JoinRoom(name);
        }
    }

    [SerializeField] GameObject leaveRoom_Resion_MasterPlayerLeave_Panel;
    IEnumerator leaveRoom_Resion_MasterPlayerLeave()
    {
        // Started from OnReceivedRoomListUpdate; the notice stays up for two seconds.
        leaveRoom_Resion_MasterPlayerLeave_Panel.SetActive(true);
        yield return new WaitForSeconds(2f);
        leaveRoom_Resion_MasterPlayerLeave_Panel.SetActive(false);

    }
}
