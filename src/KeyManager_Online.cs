/*
 * Maps single key presses to camera, session and option actions in an online match. C switches
 * between two camera views, Escape leaves the room and returns to the Title scene, M shows or
 * hides the cursor, and B toggles audio mute. R, period, slash and backslash call the matching
 * GameOption_online methods. Every check uses GetKeyDown, so each action fires once per press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class KeyManager_Online : MonoBehaviour
{

        bool Cam_2D_M;//全員一緒に２D・３D切り替えるために作った管理用Bool値だよ
        /// <summary>
        /// Taken from the main camera in Start, so the main camera must carry Camera_Rotated_Around
        /// before the first frame.
        /// </summary>
        Camera_Rotated_Around CRA;
        [SerializeField]
        GameOption_online GOO;
        void Start()
        {
              CRA=Camera.main.GetComponent<Camera_Rotated_Around>();

        }

        // Update is called once per frame
        void Update()
        {
                // Cam_2D_M starts false, so the first press calls move(1) and sets it true, and
                // the next press calls move(0) and sets it false.
                if (Input.GetKeyDown(KeyCode.C))
                {
                    //3d視点になるように設定
                        if (Cam_2D_M==true)
                        {
                                StartCoroutine(CRA.move(0));
                                Cam_2D_M = false;
                        }
                        else
                        {
                                StartCoroutine(CRA.move(1));
                                Cam_2D_M = true;
                        }
                        // The new flag is also written to Cam on the first Camera_Rotated_Around
                        // found, which may be the same component as CRA.
                        FindObjectOfType<Camera_Rotated_Around>().Cam = Cam_2D_M;
                }
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                        EscapeGame();
                }
                if (Input.GetKeyDown(KeyCode.M))
                {
                        if(Cursor.visible == true)Cursor.visible = false;   
                        else Cursor.visible = true;

                }
                if (Input.GetKeyDown(KeyCode.B))
                {
                    StartCoroutine(BGM_SE_MuteManagement.MuteStateChange());
                    Debug.Log($"AudioSetting_Canvas.MixerChange()");
                }
                //Padのposを初期化する。
                if (Input.GetKeyDown(KeyCode.R))
                {
                GOO.PadPositionReset();   
                }
                //ゴールサイズを最大５倍から＋１ごとに更新する。
                if (Input.GetKeyDown(KeyCode.Period))
                {
                GOO.GoalSizeChangeMethodCall();
                }
                //パドルのスピードを0.04s毎に速くしてって最大0.05になったら最低0.04sまで戻す
                if (Input.GetKeyDown(KeyCode.Slash))
                {
                // Slash passes true and backslash passes false to the same speed method.
                GOO.PadSpeedChangeMethodCall(true);
                }
                if (Input.GetKeyDown(KeyCode.Backslash))
                {
                GOO.PadSpeedChangeMethodCall(false);
                }
        }

        public void EscapeGame()
        {
            // Leaves the Photon room before the title scene loads; ExitGame leaves it the same way
            // before quitting.
            PhotonNetwork.LeaveRoom(true);
            SceneManager.LoadScene("Title");
        }
        
        public void ExitGame()
        {
            PhotonNetwork.LeaveRoom(true);
            Application.Quit();
        }
}
