/*
 * Moves the local player's networked racket in one of three modes chosen by the PaddleControl room
 * property: 0 follows the mouse every frame, 1 steps along a fixed row of positions on each click
 * or Space press, and 2 sweeps back and forth in FixedUpdate, a click reversing it. Start sizes
 * the racket from room properties and sets the x limits from move_value, the racket width and the
 * half-widths of the SideWall and Prism objects. After each move the displacement becomes
 * racket_pos_velocity; leaving contact with a "Pad" object plays a sound on every instance.
 */
using System.Collections;
using UnityEngine;

public class Racket : Photon.MonoBehaviour
{
    /// <summary>
    /// Displacement since the previous call times 5, not divided by time, so its size depends on
    /// the call rate: per frame in modes 0 and 1, per fixed step in mode 2.
    /// </summary>
    public Vector3 racket_pos_velocity { get; private set; }
    /// <summary>
    /// Static, so every racket shares it; Start sets it to 2.52, and the initializer of pre sees
    /// whatever value it holds when the object is created, which is why Start recomputes pre.
    /// </summary>
    static float move_value;
    float RacketScale, Space = 19f, pre = move_value - -move_value;

    Vector3 hitPos;

    GameObject pattouch;

    bool hit_flag;

    AudioSource SE;

    float r;

    PhotonManager PM;

    float sidewall_scale,prism_scale;


    private void CalcRacketPositionVelocity()
    {
        // ラケットの位置ベクトルから速度ベクトルを算出
        racket_pos_velocity = (transform.position - old_racket_pos) * 5;
        old_racket_pos = transform.position;
    }

    int control;

    Rigidbody rb;

    int dimensionalMove;

    private float racketDefaultZPos;

    /// <summary>
    /// 0 for the master client's racket and 1 for the guest's; RacketMove uses it to choose which
    /// side of z = 0 the racket may use in dimensional mode.
    /// </summary>
    int owner;

    void Start()
    {
        rb = GetComponent<Rigidbody>();

        ExitGames.Client.Photon.Hashtable CustomProperties = PhotonNetwork.room.CustomProperties;

        move_value = 2.52f;
        // Both hold half of a world x scale and are halved again in the limits; e.g. a SideWall
        // with x scale 0.4 gives sidewall_scale 0.2 and a 0.1 margin.
        sidewall_scale = GameObject.FindGameObjectWithTag("SideWall").transform.lossyScale.x / 2;
        prism_scale = GameObject.Find("Prism").transform.lossyScale.x / 2;

        GameOption_online GOO = FindObjectOfType<GameOption_online>();
        if (PhotonNetwork.isMasterClient)
        {
            // RacketScale is read before localScale is enlarged and then multiplied, so the size
            // factor counts once; when the option is nonzero only the width for the limits is
            // halved, e.g. size 2 and lossy x 1 gives 1.25 * 0.5.
            if (GOO.pt_m == 0)
            {
                control = (int)CustomProperties["MasterPaddleControl"];
                float Racket_size = 0.75f + ((int)CustomProperties["MasterPaddleSize"] * 0.25f);
                RacketScale = transform.lossyScale.x * Racket_size;
                transform.localScale = transform.localScale * Racket_size;
            }
            else
            {
                control = (int)CustomProperties["MasterPaddleControl"];
                float Racket_size = 0.75f + ((int)CustomProperties["MasterPaddleSize"] * 0.25f);
                RacketScale = transform.lossyScale.x * Racket_size * 0.5f;
                transform.localScale = transform.localScale * Racket_size;
            }

            //Master
            owner = 0;

        }
        else
        {
            if (GOO.pt_g == 0)
            {
                control = (int)CustomProperties["GuestPaddleControl"];
                float Racket_size = 0.75f + ((int)CustomProperties["GuestPaddleSize"] * 0.25f);
                RacketScale = transform.lossyScale.x * Racket_size;
                transform.localScale = transform.localScale * Racket_size;

            }
            else
            {
                control = (int)CustomProperties["GuestPaddleControl"];
                float Racket_size = 0.75f + ((int)CustomProperties["GuestPaddleSize"] * 0.25f);
                RacketScale = transform.lossyScale.x * Racket_size * 0.5f;
                transform.localScale = transform.localScale * Racket_size;
            }
            //Client
            owner = 1;

        }

                dimensionalMove = (int)CustomProperties["DimensionalMotion"];

        // pre becomes 2 * move_value, 5.04, the full span before racket, wall and prism margins
        // are taken off; SwichMove_2 reads this value.
        pre = move_value - -move_value;

        SE = GetComponent<AudioSource>();

        // Seeding the previous position here keeps the first velocity at zero instead of a jump
        // measured from the world origin.
        old_racket_pos = transform.position;

        racketDefaultZPos = this.transform.position.z;
    }

    /// <summary>
    /// Input is read only for the owned racket, while the hit sound below runs for every instance.
    /// </summary>
    void Update()
    {
        //自分のPhotonViewを参照しているならば移動できるようにする
        if (photonView.isMine)
        {
            if (control == 0)
            {
                RacketMove();
                CalcRacketPositionVelocity();
            }

            if (control == 1)
            {
                //マウスの左クリックか、スペースキーを押すと押した際に移動する方向に切り替わる
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))

                {
                    //動く方向切り替え動作関数呼び出し
                    SwichMove_1();
                }
                // Every frame, so the velocity falls back to zero while the racket rests.
                CalcRacketPositionVelocity();
            }

            // Mode 2 only flips the direction here; the movement runs in FixedUpdate, so sweep
            // speed follows the fixed step, not the frame rate.
            if (control == 2)
            {
                //マウスの左クリックか、スペースキーを押すと押した際に移動する方向に切り替わる
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))

                {
                    if (sw_f2 == true)
                    {
                        sw_f2 = false;
                    }
                    else
                    {
                        sw_f2 = true;
                    }
                }
            }
        }

        // OnCollisionExit only raises the flag, so the sound plays at most once per frame even if
        // several exits happen in one physics step.
        if (hit_flag)
        {
            Debug.Log("hit");
            SE.Play();
            hit_flag = false;
        }
    }

    void FixedUpdate()
    {
        //自分のPhotonViewを参照しているならば移動できるようにする
        if (photonView.isMine)
        {
            if (control == 2)
            {

                SwichMove_2();
                CalcRacketPositionVelocity();
            }
        }
    }

    //パドルを移動させるメソッド
    public void RacketMove()
    {
        // The racket's screen-space depth is reused so ScreenToWorldPoint returns a point at the
        // racket's distance from the camera.
        Vector3 racketPos = Camera.main.WorldToScreenPoint(this.transform.position);

        Vector3 _mousepos;

        if (dimensionalMove == 0)
        {
            _mousepos = new Vector3(Input.mousePosition.x, racketPos.y, racketPos.z);
        }
        else
        {
            _mousepos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, racketPos.z);
        }

        Vector3 position = Camera.main.ScreenToWorldPoint(_mousepos);

        // With dimensionalMove 0 only x follows the mouse; y and z are put back to their current
        // values.
        if (dimensionalMove == 0)
        {
            position.y = this.transform.position.y;
            position.z = this.transform.position.z;
        }

        this.transform.position = position;

        Vector3 localPos = this.transform.position;

        // Example with move_value 2.52, RacketScale 1, sidewall_scale 0.2 and prism_scale 0.1: x
        // is held within plus or minus 2.52 - 0.5 - 0.1 - 0.1 = 1.82.
        if (localPos.x > (move_value - RacketScale / 2 - sidewall_scale / 2 - prism_scale))
        {
            localPos.x = move_value - RacketScale / 2 - sidewall_scale / 2 - prism_scale;
            this.transform.position = localPos;
        }
        if (localPos.x < (-move_value + RacketScale / 2 + sidewall_scale / 2 + prism_scale))
        {
            localPos.x = -move_value + RacketScale / 2 + sidewall_scale / 2 + prism_scale;
            this.transform.position = localPos;
        }

        // The master's racket is kept between racketDefaultZPos and -RacketScale, the guest's
        // between RacketScale and racketDefaultZPos; the clamps apply in turn, so if the bounds
        // cross, racketDefaultZPos wins.
        if (dimensionalMove == 1)
        {
            if (owner == 0)
            {
                if (localPos.z > (0 - RacketScale))
                {
                    localPos.z = (0 - RacketScale);
                    this.transform.position = localPos;
                }
                if (localPos.z < racketDefaultZPos)
                {
                    localPos.z = racketDefaultZPos;
                    this.transform.position = localPos;
                }
            }
            else
            {
                if (localPos.z < (0 + RacketScale))
                {
                    localPos.z = (0 + RacketScale);
                    this.transform.position = localPos;
                }
                if (localPos.z > racketDefaultZPos)
                {
                    localPos.z = racketDefaultZPos;
                    this.transform.position = localPos;
                }
            }
        }

    }

    //移動の向き切り替え関数
    void SwichMove_1()
    {
        //左右のｘ軸の範囲
        pre = move_value + move_value - RacketScale / 2 - RacketScale / 2 - sidewall_scale/2 - sidewall_scale/2 - prism_scale - prism_scale;

        //動く最小単位
        float Mom_space = pre / Mom;

        //オブジェクトの移動先の値を出す
        Vector3 localPos = this.transform.position;
        // pre was just set to the travel width, replacing the 5.04 from Start, so process 0 maps
        // to -pre/2 and process Mom to +pre/2; e.g. pre 3.64 and Mom 10 give steps of 0.364.
        float RacketPos_x = Mom_space * process - (pre / 2);
        this.transform.position = new Vector3(RacketPos_x, localPos.y, localPos.z);

        // The racket is placed before process changes, so process walks 0, 1, ..., 10, 9, ..., 0
        // and the first press puts the racket at -pre/2.
        if (process == Mom)
        {
            sw_f = true;
        }
        else if (process == 0)
        {
            sw_f = false;
        }

        //上記の数値を超えた場合に動く方向を上げるか下げるかを切り替える
        if (sw_f)
        {
            process -= 1;
        }
        else
        {
            process += 1;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "Pad")
        {
            hit_flag = true;
            // hitPos keeps the last contact point listed; with no contact points it keeps its
            // previous value.
            foreach (ContactPoint x in collision)
            {
                hitPos = x.point;
            }
        }
    }
    /// <summary>
    /// Callers get the width used for the x limits, not the transform's scale.
    /// </summary>
    public float RacketsScale()
    {
        return RacketScale;
    }
    Vector3 old_racket_pos; //前回のラケット位置
    /// <summary>
    /// Mom is the step count in mode 1 and full the number of fixed steps per sweep in mode 2; at
    /// Unity's default 0.02 s fixed step a sweep takes 4 s.
    /// </summary>
    int Mom = 10, full = 200;
    int process;
    bool sw_f;

    float prepos = 0;

    void SwichMove_2()
    {

        // prepos reduces to pre - RacketScale - sidewall_scale - 2 * prism_scale, the travel width
        // of the sweep, the same span as the mouse mode's.
        prepos = (-pre / 2 + RacketScale / 2 + sidewall_scale / 2 + prism_scale) * -1 + ((pre / 2) - RacketScale / 2 - sidewall_scale / 2 - prism_scale);


        //オブジェクトの移動先の値を出す
        Vector3 localPos = this.transform.position;
        // x runs from the left limit at feal 0 to the right limit at feal full; with pre 5.04 and
        // the example widths above it goes from -1.82 to 1.82 in 200 steps of 0.0182.
        float RacketPos_x = (-pre/2 + RacketScale / 2 + sidewall_scale / 2 + prism_scale) + (prepos * (feal / (float)full));
        this.transform.position = new Vector3(RacketPos_x, localPos.y, localPos.z);

        // These checks set the direction again at the ends, so a click that reverses at feal 0 or
        // full is undone on the next step and feal stays within 0 to full.
        if (feal >= full)
        {
            sw_f2 = true;
        }
        else if (feal <= 0)
        {
            sw_f2 = false;
        }

        //上記の数値を超えた場合に動く方向を上げるか下げるかを切り替える
        if (sw_f2)
        {
            feal -= 1;
        }
        else
        {
            feal += 1;
        }
    }
    int feal = 0;
    bool sw_f2 = true;


    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }
}
