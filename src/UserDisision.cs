/*
 * Shows and resolves the end-of-match menu. The three button scripts write each side's choice into
 * the statics, and Update greys all three images per side, then highlights the chosen one. Menu
 * acts once both sides have chosen. Only clients nicknamed "Player" run this each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserDisision : Photon.MonoBehaviour
{
    //選択結果 0:未選択 1:ロビー 2:リプレイ 3:終了
    public static int Host_disision;
    public static int Guest_disision;

    [SerializeField] public Image[] Host_image;
    [SerializeField] public Image[] Guest_image;
    public AudioSource SE_Buttom;

    private PhotonView _photonView;    // PhotonView

    private void Awake()
    {
        Host_disision = 0;
        Guest_disision = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GetPhotonView());
    }

    IEnumerator GetPhotonView()
    {
        yield return new WaitForSeconds(1f);
        _photonView = GetComponent<PhotonView>();
    }

    // Update is called once per frame
    void Update()
    {
        if (PhotonNetwork.player.NickName == "Player")
        {
            Menu();
            for (int i = 0; i < 3; i++)
            {
                Host_image[i].color = new Color(0.36862746f, 0.36862746f, 0.36862746f);
                Guest_image[i].color = new Color(0.36862746f, 0.36862746f, 0.36862746f);
            }
            if (Host_disision > 0)
            {
                // Choices 1..3 map to indices 0..2, so a host choice of 2 lights Host_image[1]
                // blue, while guest choices light Guest_image red.
                Host_image[Host_disision - 1].color = new Color(0.25882354f, 0.35686275f, 0.9607843f);
            }
            if (Guest_disision > 0)
            {
                Guest_image[Guest_disision - 1].color = new Color(0.8784314f, 0.12156863f, 0.12156863f);
            }
        }
    }

    /// <summary>
    /// 両者の選択が揃ったら処理を行う
    /// </summary>
    public void Menu()
    {
        // Each client acts on its own side's choice: 1 leaves via EscapeGame, 2 restarts through
        // Res on the master, 3 calls ExitGame. With host 2 and guest 3, the master restarts while
        // the guest client exits.
        if (Host_disision > 0 && Guest_disision > 0)
        {
            if (PhotonNetwork.player.IsMasterClient && Host_disision == 1)
            {
                FindObjectOfType<KeyManager_Online>().EscapeGame();
                Debug.Log("LeaveRoom");
            }
            else if (!PhotonNetwork.player.IsMasterClient && Guest_disision == 1)
            {
                FindObjectOfType<KeyManager_Online>().EscapeGame();
                Debug.Log("LeaveRoom");
            }
            else if ((PhotonNetwork.player.IsMasterClient && Host_disision == 2 && (Guest_disision == 1 || Guest_disision == 3))
                || (!PhotonNetwork.player.IsMasterClient && Guest_disision == 2 && (Host_disision == 1 || Host_disision == 3)))
            {
                if (PhotonNetwork.isMasterClient)
                {
                    StartCoroutine(Res());
                }
                Debug.Log("Restart");
            }
            else if ((PhotonNetwork.player.IsMasterClient && Host_disision == 2) || (!PhotonNetwork.player.IsMasterClient && Guest_disision == 2))
            {
                if (PhotonNetwork.isMasterClient)
                {
                    StartCoroutine(Res());
                }
                Debug.Log("Restart");
            }
            else if ((PhotonNetwork.player.IsMasterClient && Host_disision == 3) || (!PhotonNetwork.player.IsMasterClient && Guest_disision == 3))
            {
                FindObjectOfType<KeyManager_Online>().ExitGame();
                Debug.Log("End");
            }
            // Clearing both choices makes the menu resolve once per pair of choices and returns
            // the images to grey next frame.
            Host_disision = 0;
            Guest_disision = 0;
        }
    }

    [PunRPC]
    void REre()
    {
        StartCoroutine(Res());
    }

    IEnumerator Res()
    {
        yield return new WaitForSeconds(1f);
        // Res rechecks master status after its one-second wait, so on a client that is not master
        // a REre call ends without resetting.
        if (PhotonNetwork.isMasterClient)
        {
            StartCoroutine(FindObjectOfType<GameOption_online>().ResetValue());
        }
    }

    public void Click()
    {
        SE_Buttom.Play();
    }
}
