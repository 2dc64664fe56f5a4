/*
 * Moves the player's racket left and right along the goal line. The control type from
 * GameManager_Local chooses the scheme: follow the mouse, step on each click or key press, or
 * sweep back and forth on its own. Start works out the racket width, the side wall half-width and
 * the travel range from the scene. All three movement methods then keep the racket inside that
 * range. After moving, each frame records a scaled displacement that other code can read as the
 * racket's velocity.
 */
using UnityEngine;
using BayatGames.SaveGameFree;

public class Racket_Local : MonoBehaviour
{
    const string dM = "DIMENSIONAL_MOTION";

    /// <summary>
    /// Racket width in world units after the size setting is applied; all x limits subtract half of
    /// it.
    /// </summary>
    float racketscale;
    float sidewall_scale;

    public Vector3 racket_pos_velocity { get; private set; }

    // コントロールタイプ参照用
    int control;

    // ラケットの可動域
    static float move_value;

    // ラケットの壁横に通常おける数
    private float pre= move_value-(-move_value);
    /// <summary>
    /// Number of steps across the range in the step-per-press mode.
    /// </summary>
    private int Mom = 10;

    // 次元モード
    int dimensionalMove;
    float racketDefaultZPos;

    // ラケットの移動量を求めるために必要な前値
    private Vector3 old_racket_pos;

    public void Start()
    {
        // move_value is set here before pre is recomputed, so the travel range uses the 2.52
        // half-width.
        move_value = 2.52f;
        GameManager_Local GM = FindObjectOfType<GameManager_Local>();
        control = GM.pc_m;
        sidewall_scale =GameObject.FindGameObjectWithTag("SideWall").transform.lossyScale.x/2f;
        // Size setting 0, 1 or 2 gives a factor of 0.75, 1.0 or 1.25 on both the stored width and
        // the actual transform.
        var racketSizeRate = 0.75f + 0.25f * GM.ps_m;
        racketscale = this.transform.lossyScale.x * racketSizeRate;
        this.transform.localScale = this.transform.localScale * racketSizeRate;
        if(GM.pt_m == GameManager_Local.PointType_Remote.modeTwo)
        {
            // In this point mode the stored width is half the already-scaled width, so the x
            // limits let the racket reach further toward the walls.
            racketscale = this.transform.lossyScale.x * 0.5f;
        }
        Debug.Log("racketscale:" + racketscale.ToString());
        pre = move_value - (-move_value);

        old_racket_pos = transform.position;

        // Saved dimensional mode: 0 moves only on x, 1 also follows the mouse's vertical position.
        dimensionalMove = SaveGame.Load<int>(dM, 0);

        racketDefaultZPos= this.transform.position.z;
    }

    //コントロール種類によって移動方法を変える
    void Update()
    {
        if (control == 0)
        {
            RacketMove();
        }
        else if(control==1)
        {
            // Step mode moves once per press; the sweep mode below moves every frame and a press
            // only reverses its direction.
            if (Input.GetKeyDown(KeyCode.Space)||Input.GetMouseButtonDown(0))
            {
                SwichMove_1();
            }
        }else if(control==2)
        {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
            {
                if (sw_f2)
                {
                    sw_f2 = false;
                }
                else
                {
                    sw_f2 = true;
                }
            }
            SwichMove_2();
        }

        CalcRacketPositionVelocity();
    }
    //マウスの入力を受けてラケットを移動
    void RacketMove()
    {
        // The racket's screen position supplies the depth, and in mode 0 also the height, so the
        // mouse only sets x on the screen.
        Vector3 racketApos = Camera.main.WorldToScreenPoint(this.transform.position);
        Vector3 mousePos;
        if (dimensionalMove == 0)
        {
            mousePos = new Vector3(Input.mousePosition.x, racketApos.y, racketApos.z);
        }
        else
        {
            mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, racketApos.z);
        }
        Vector3 mouse = Camera.main.ScreenToWorldPoint(mousePos);
        if (dimensionalMove == 0)
        {
            mouse.y= this.transform.position.y;
            mouse.z = this.transform.position.z;
        }
        this.transform.position = mouse;

        Vector3 rackPos = this.transform.position;

        // Keeps the racket's edge clear of the side walls; with width 0.5 and wall half-width 0.2
        // the limit is 2.52 - 0.25 - 0.1 = 2.17.
        if (rackPos.x > move_value - racketscale / 2f - sidewall_scale / 2f)
        {
            rackPos.x = move_value - racketscale / 2f-sidewall_scale / 2f;
            this.transform.position = rackPos;
        }

        if (rackPos.x < -move_value + racketscale / 2f + sidewall_scale / 2f)
        {
            rackPos.x = -move_value + racketscale / 2f + sidewall_scale / 2f;
            this.transform.position = rackPos;
        }

        //ラケットを前でのみ移動されるようにしている処理
        if (dimensionalMove == 1)
        {
            // In mode 1 z is held between the starting z and -racketscale.
            if (rackPos.z > 0-racketscale)
            {
                rackPos.z = 0-racketscale;
                this.transform.position = rackPos;
            }
            if (rackPos.z < racketDefaultZPos)
            {
                rackPos.z = racketDefaultZPos;
                this.transform.position = rackPos;
            }
        }
    }

    //自動で横移動モード
    int process = 0;
    bool sw_f = false;
    private void SwichMove_1()
    {
        // Usable travel width; with the numbers above, 5.04 - 0.5 - 0.2 = 4.34, split into 10
        // steps of 0.434 running from -2.17 to 2.17.
        pre = move_value + move_value - racketscale / 2f - racketscale / 2f - sidewall_scale / 2f - sidewall_scale / 2f;
        float Pre1and = pre / Mom;

        Vector3 pos = this.transform.position;
        float dis = Pre1and * process - pre / 2;
        this.transform.position = new Vector3(dis, pos.y, pos.z);
        Debug.Log("dis" + dis.ToString());

        // Direction flips at the ends, so process bounces through 0..10 and back.
        if (process == Mom)
        {
            sw_f = true;
        }
        else if (process == 0)
        {
            sw_f = false;
        }

        if (sw_f)
        {
            process--;
        }
        else
        {
            process++;
        }
    }

    float prepos;
    int feal = 0;
    int full = 200;
    bool sw_f2 = false;
    private void SwichMove_2()
    {
        // Works out to pre - racketscale - sidewall_scale, the same travel width as step mode,
        // with pre still 5.04 from Start.
        prepos = (-pre / 2 + racketscale / 2 + sidewall_scale / 2) * -1 + (pre / 2 - racketscale / 2 - sidewall_scale / 2);
        Vector3 pos = this.transform.position;
        // feal runs 0..200, one per frame, so a full sweep from -2.17 to 2.17 takes 200 frames,
        // and feal 100 puts the racket at 0.
        float dis = -pre / 2 + racketscale / 2 + sidewall_scale / 2 + prepos * (feal / (float)full);
        this.transform.position = new Vector3(dis, pos.y, pos.z);
        if (feal >= full)
        {
            sw_f2 = true;
        }
        else if (feal <= 0)
        {
            sw_f2 = false;
        }
        if (sw_f2)
        {
            feal--;
        }
        else
        {
            feal++;
        }
    }


    void CalcRacketPositionVelocity()
    {
        var moveValue = this.transform.position - old_racket_pos;
        // Displacement since the last frame times 5, not divided by frame time; a 0.1 move gives
        // 0.5.
        racket_pos_velocity = moveValue * 5;
        old_racket_pos = this.transform.position;
    }
}
