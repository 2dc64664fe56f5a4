/*
 * Hover-to-press button for ending the game. Holding the pointer over it for three seconds fires
 * its onClick, and the GameEnd handler then broadcasts an RPC that stores the sender's choice as 3
 * in UserDisision on every client. The slider shows hover time, and only clients whose nickname is
 * "Player" keep the button active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameEndButton : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{
    private PhotonView _photonView;    // PhotonView

    //カーソルがあり続ける時間の計算変数
    private float time;
    //カーソルが乗っているかの判別変数。0がのってない、1がのってる
    private int Enter;
    //カーソルが乗っているかの判別スライダー
    Slider slider;
    //カーソルスライダーのオブジェクト指定
    public GameObject UseSlider;

    //Restartボタンの取得用
    Button NextButton;
    bool SE_flag;

    // Start is called before the first frame update
    void Start()
    {
        if (PhotonNetwork.player.NickName != "Player")
        {
            gameObject.SetActive(false);
            return;
        }

        //Start関数よりの動作
        _photonView = GetComponent<PhotonView>();
        slider = UseSlider.GetComponent<Slider>();
        NextButton = GetComponent<Button>();
        SE_flag = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Enter == 1)
        {
            time = time + Time.deltaTime;
            // After 3 seconds of hover the click fires once, and SE_flag blocks repeats until
            // OnPointerExit clears it; leaving also zeroes time on the next frame.
            if (time % 60 > 3 && !SE_flag)
            {
                NextButton.onClick.Invoke();
                SE_flag = true;
            }
        }
        if (Enter == 0)
        {
            time = 0;
        }
        slider.value = time;
    }

    public void GameEnd()
    {
        if (PhotonNetwork.player.IsMasterClient)
        {
            // The master sends 1 and other clients send 2, so each receiver's GuestDisision knows
            // whether to write the host's or the guest's choice.
            _photonView.RPC("GuestDisision", PhotonTargets.All, 1);
        }
        else
        {
            _photonView.RPC("GuestDisision", PhotonTargets.All, 2);
        }
        Debug.Log("Push");
    }

    [PunRPC]
    public void GuestDisision(int player)
    {
        if (player == 1)
        {
            UserDisision.Host_disision = 3;
            Debug.Log("Host_set");
        }
        else
        {
            UserDisision.Guest_disision = 3;
            Debug.Log("Guest_set");
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        Enter = 1;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        Enter = 0;
        SE_flag = false;
    }
}
