/*
 * Runs the online match flow around two static scores. Score_Upper counts a point for one side,
 * the PhotonView owner streams both scores and the scoring side through OnPhotonSerializeView, and
 * each received update RPCs Score_Writer to all clients, which pushes the scores to StatsManager
 * and, once a side reaches match_point, starts Clear_State to show the result after 3 seconds.
 * ReStart_Game resets state through preset and, with two players in the room, sends rpc after a
 * second to run SpecialManager.specials; Send_Rpc_2 then starts the countdown on every client.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;
using TMPro;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using static UnityEngine.UI.Slider;

public class Systems : Photon.MonoBehaviour
{
    PhotonView _photonView;

    float deltime;

    GameObject GameSetCanvas;

    /// <summary>
    /// Set true when the result is shown and cleared by Start and preset.
    /// </summary>
    public static bool One;

    TextMeshProUGUI winlose_tmp;

    GameObject CountDown; //カウントダウン

    Text CountDownText; //カウントダウンのテキスト

    float count;            //チェック時に使うカウント

    float set; //カウントダウン演出用の値

    public static bool Count_flag;

    AudioSource Count;

    public static int Battle;

    AudioSource BGM;

    GameObject WaitBGM;

    bool once;

    bool TimeStart_flag;

    bool End_flag;

    AudioSource Win_BGM;

    AudioSource Lose_BGM;

    /// <summary>
    /// 0 from the start of the countdown, 1 once the match-end Gazeflag RPC arrives.
    /// </summary>
    public static int heat_flag;


    /// <summary>
    /// The scores are static and would carry over between loads; resetting them here, and again
    /// through preset's call to Awake, starts each match at 0 to 0.
    /// </summary>
    void Awake()
    {

        host_score = 0;
        guest_score = 0;
    }
        void Start()
    {

        PhotonManager.Cursor_flag = false;

        _photonView = GetComponent<PhotonView>();

        once = false;

        TimeStart_flag = false;

        Count_flag = false;

        One = false;

        deltime = 0;

        count = 0;

    }

    /// <summary>
    /// Being a do-while, it waits at least one second even when PlayerNum is already 2, then checks
    /// once per second.
    /// </summary>
    IEnumerator CheckPlayerSet()
    {
        do
        {
            yield return new WaitForSeconds(1.0f);
        }
        while ((int)PhotonNetwork.room.CustomProperties["PlayerNum"] != 2);

        CountDownText.text = "";
        WaitBGM.SetActive(false);
        PlayBGM();

    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
    }

    /// <summary>
    /// Called by name through Invoke in ReStart_Game, so the string there must match this method
    /// name.
    /// </summary>
    void Ivoke_Metod()
    {
        _photonView.RPC("rpc", PhotonTargets.All);
    }

    void preset()
    {

        Awake();

        once = false;

        TimeStart_flag = false;

        Count_flag = false;

        One = false;

        End_flag = false;

        deltime = 0;

        count = 0;

        CountDown.SetActive(true);
        CountDownText.text = "Wait...";
        WaitBGM.SetActive(true);
        set = 0;

        // Clients not named "Player" skip the wait when two players are already in the room,
        // clearing the text and starting the music at once.
        if (PhotonNetwork.player.NickName != "Player")
        {
            if ((int)PhotonNetwork.room.CustomProperties["PlayerNum"] == 2)
            {
                CountDownText.text = "";
                WaitBGM.SetActive(false);
                PlayBGM();
            }
        }

        if (Lose_BGM != null)
        {
            Lose_BGM.Stop();
        }

        if (Win_BGM != null)
        {
            Win_BGM.Stop();
        }

        // The particle object is looked up by path and stopped only if it exists.
        if (GameObject.Find("GameSetCanvas/Kamihubuki Particle System"))
        {
            GameObject.Find("GameSetCanvas/Kamihubuki Particle System").GetComponent<ParticleSystem>().Stop();
        }


    }

    //コート越えた時に呼び出すメゾッドの条件分岐
    public void  Score_Upper(bool master)
    {
        // which records the scoring side and travels with the scores in OnPhotonSerializeView; the
        // increment itself is local, so others see it only through the client that writes the
        // stream.
        if (master)
        {
            which = true;
            host_score++;

        }
        else
        {
            which = false;
            guest_score++;
        }
    }

    /// <summary>
    /// A match ends as soon as either score reaches 3.
    /// </summary>
    const int match_point = 3;
    //勝利判定
    //先に[勝利点数]点取ったら勝ち
    [PunRPC]
    public  void Score_Writer(bool flag)
    {

        try
        {
            Debug.Log("ScoreWriter_Exist");
            // flag is the scoring side taken from the stream; the catch below covers a scene with
            // no StatsManager, since FindObjectOfType then returns null.
            FindObjectOfType<StatsManager>().SetScores(host_score, guest_score, flag, true);
            if ((host_score >= match_point || guest_score >= match_point) && !End_flag)
            {
                // Receiving every serialized update calls this, so End_flag starts the end
                // coroutine only once per match; preset clears it for the next one.
                End_flag = true;
                StartCoroutine(Clear_State(host_score, guest_score, 3.0f));
            }
        }
        catch (System.NullReferenceException ex)
        {
            Debug.Log("null_exception:" + ex);

        }


    }


    /// <summary>
    /// Five one-second steps, so play resumes about 5 s after the RPC; once is set only after the
    /// music restarts.
    /// </summary>
    IEnumerator game_start()
    {
        CountDownText.text = "";
        WaitBGM.SetActive(false);
        Count.Play();
        heat_flag = 0;
        CountDownText.text = "Ready";
        yield return new WaitForSeconds(1.0f);
        CountDownText.text = "3";
        yield return new WaitForSeconds(1.0f);
        CountDownText.text = "2";
        yield return new WaitForSeconds(1.0f);
        CountDownText.text = "1";
        yield return new WaitForSeconds(1.0f);
        CountDownText.text = "GO!";
        yield return new WaitForSeconds(1.0f);
        Count.Stop();
        PlayBGM();
        CountDownText.text = "";

        once = true;
    }

    void Update()
    {

    }

    //ゲーム終了ごとにシーン遷移ではなく、リスタートすることで変数を温存する
    public  void ReStart_Game()
    {

        if (Lose_BGM != null)
        {
            Lose_BGM.Stop();
        }

        if (Win_BGM != null)
        {
            Win_BGM.Stop();
        }

        if (BGM != null)
        {
            BGM.Stop();
        }

        GameSetCanvas.GetComponent<Canvas>().enabled = false;

        // preset calls Awake, so the static scores return to 0 here.
        preset();
        PhotonManager.Cursor_flag = false;

        FindObjectOfType<GazeView>().ReSet_Game();

        // The special phase starts only with two players, 1 s later, through Ivoke_Metod sending
        // rpc to all clients.
        if ((int)PhotonNetwork.room.CustomProperties["PlayerNum"] == 2)
        {
            Invoke("Ivoke_Metod", 1f);
        }

    }


    /// <summary>
    /// Runs once per match, guarded by End_flag in Score_Writer; Gazeflag sets heat_flag to 1 on
    /// every client before the result text and sounds are chosen.
    /// </summary>
    public IEnumerator Clear_State(int HostScore, int GuestScore,float times)
    {
        yield return new WaitForSeconds(times);

        this._photonView.RPC("Gazeflag", PhotonTargets.All);

        Debug.Log("GameEND");
        TimeStart_flag = false;
         GameSetCanvas.GetComponent<Canvas>().enabled = true;
        winlose_tmp = GameSetCanvas.transform.Find("WinLoseText (TMP)").GetComponent<TextMeshProUGUI>();
        Win_BGM = GameSetCanvas.transform.Find("WinBgm").GetComponent<AudioSource>();
        Lose_BGM = GameSetCanvas.transform.Find("LoseBgm").GetComponent<AudioSource>();
        PhotonManager.Cursor_flag = true;

        BGM.Stop();

        // Players named "Player" see You Win or You Lose from their own role, coloured by that
        // role: the first colour for the master, the second for the guest. Other clients see the
        // winner's room name, coloured by the winning side.
        if (HostScore > GuestScore)
        {
            //hostが勝利
            if (PhotonNetwork.player.NickName == "Player")
            {
                if (PhotonNetwork.player.IsMasterClient)
                {

                    Win_BGM.Play();
                    winlose_tmp.text = "You Win";
                    winlose_tmp.color = new Color(66f/255f, 91f / 255f , 245f / 255f);

                    //エフェクト表示
                    if (GameObject.Find("GameSetCanvas/Kamihubuki Particle System"))
                    {
                        GameObject.Find("GameSetCanvas/Kamihubuki Particle System").GetComponent<ParticleSystem>().Play();
                    }
                }
                else
                {

                    Lose_BGM.Play();

                    winlose_tmp.text = "You Lose";
                    winlose_tmp.color = new Color(224f / 255f, 31f / 255f , 31f / 255f);
                }
            }
            else
            {
               
                Win_BGM.Play();
                winlose_tmp.text = (string)PhotonNetwork.room.CustomProperties["MasterName"] + " Win";
                winlose_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f);
                //エフェクト表示
                if (GameObject.Find("GameSetCanvas/Kamihubuki Particle System"))
                {
                    GameObject.Find("GameSetCanvas/Kamihubuki Particle System").GetComponent<ParticleSystem>().Play();
                }
            }
        }
        else if (HostScore == GuestScore)
        {
            //ひきわけサウンド
            if (PhotonNetwork.player.IsMasterClient)
            {
                // A tie plays the losing music for both sides, with the text coloured by role.
                Lose_BGM.Play();
                winlose_tmp.text = "Drow Game";
                winlose_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f);
            }
            else
            {
                Lose_BGM.Play();
                winlose_tmp.text = "Drow Game";
                winlose_tmp.color = new Color(224f / 255f, 31f / 255f, 31f / 255f);
            }
        }
        else
        {
            //hostが敗北
            if (PhotonNetwork.player.NickName == "Player")
            {
                if (PhotonNetwork.player.IsMasterClient)
                {

                    Lose_BGM.Play();

                    winlose_tmp.text = "You Lose";
                    winlose_tmp.color = new Color(66f / 255f, 91f / 255f , 245f / 255f);
                }
                else
                {

                    Win_BGM.Play();

                    winlose_tmp.text = "You Win";
                    winlose_tmp.color = new Color(224f / 255f, 31f / 255f, 31f / 255f);
                    //エフェクト表示
                    if(GameObject.Find("GameSetCanvas/Kamihubuki Particle System"))
                    {
                        GameObject.Find("GameSetCanvas/Kamihubuki Particle System").GetComponent<ParticleSystem>().Play();
                    }
                }
            }
            else
            {
                Win_BGM.Play();

                winlose_tmp.text = (string)PhotonNetwork.room.CustomProperties["GuestName"] + " Win";
                winlose_tmp.color = new Color(224f / 255f, 31f / 255f, 31f / 255f);
                //エフェクト表示
                if (GameObject.Find("GameSetCanvas/Kamihubuki Particle System"))
                {
                    GameObject.Find("GameSetCanvas/Kamihubuki Particle System").GetComponent<ParticleSystem>().Play();
                }
            }

        }

        // One marks the result as shown; set and count are zeroed for the next match.
        One = true;
        set = 0;
        count = 0;
    }


    void PlayBGM()
    {

        BGM.Play();
        TimeStart_flag = true;

    }

    bool which;


    /// <summary>
    /// Writes and reads must keep the same order, host score, guest score, then which, or the casts
    /// on the reading side get the wrong values.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        if (stream.isWriting)
        {
            stream.SendNext(host_score);
            stream.SendNext(guest_score);
            stream.SendNext(which);
        }
        else
        {
            host_score = (int)stream.ReceiveNext();
            guest_score = (int)stream.ReceiveNext();
            which = (bool)stream.ReceiveNext();
            // Each received update sends this RPC to all clients, the sender included, so
            // Score_Writer runs repeatedly while the scores stay the same.
            _photonView.RPC("Score_Writer", PhotonTargets.All, which);
        }
    }

    [PunRPC]
    public void Gazeflag()
    {
        heat_flag = 1;
    }

    [PunRPC]
    public void rpc()
    {
        CountDownText.text = "";
        StartCoroutine(SpecialManager_start());
    }

    /// <summary>
    /// Static, so every Systems instance and other classes share one pair of scores.
    /// </summary>
    public static int host_score, guest_score;

    [PunRPC]
    public void rpc_2()
    {
        StartCoroutine(game_start());
    }

    /// <summary>
    /// once and SpecialEnd_flag are set only on the calling client; the countdown itself runs
    /// everywhere through rpc_2.
    /// </summary>
    public void Send_Rpc_2()
    {
        once = true;
        SpecialManager.SpecialEnd_flag = true;
        _photonView.RPC("rpc_2", PhotonTargets.All);

    }

    IEnumerator SpecialManager_start()
    {
        //特定のパワーアップ後にスタートしたい
        SpecialManager SM = FindObjectOfType<SpecialManager>();

        // Yielding on the started coroutine waits until specials has finished.
        yield return StartCoroutine(SM.specials());

    }

}
