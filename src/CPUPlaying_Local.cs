/*
 * Runs a computer-controlled racket. Each physics step it looks for "Pad"-layer colliders in a box
 * around itself. It takes the first one found, ranks how it lines up in x, and moves the racket a
 * fraction of the gap toward it, clamped between side limits. Start must run first: it reads
 * difficulty and paddle size from GameManager_Local, scales the racket and search zone, and loads
 * the depth-movement flag. SearchPad writes distance and distanceY, and Moving_Start consumes
 * them. After each step the displacement is stored in racket_pos_velocity.
 */
using UnityEngine;
using BayatGames.SaveGameFree;

public class CPUPlaying_Local : MonoBehaviour
{
    const string dM = "DIMENSIONAL_MOTION";
    /// <summary>
    /// Static, so every instance shares it; Start resets it to 2.52, and the side limit is this
    /// value minus half the racket and half of sidewall_scale.
    /// </summary>
    private static float move_value;
    private float racketscale;
    private int search_level, strong;
    private float sidewall_scale;
    private float pre = 2.88f;            //予測時のパネル移動総距離
    private int feal = 1;                 //本体側移動方向補正
    /// <summary>
    /// Divisor that turns a gap into a per-step move: Moving_Start moves (search_level +
    /// strong)/full of the gap, RacketMove 1/full of prepos.
    /// </summary>
    private int full = 200;
    private float racketDefaultZPos;
    private float prepos, dis;            //予測時のパネル移動距離、
    private bool sw_f2 = false;               //パネルが限界位置に座標したか
    [SerializeField]
    GameObject serchzone;                 //パネル探索範囲
    private Vector3 searchsize;            //探索範囲
    float distance, distanceY;
    int control;
    int dimensionalMove;

    //追加
    private Vector3 old_racket_pos;
    public Vector3 racket_pos_velocity
    {
        get; private set;
    }
    // Start is called before the first frame update
    public void Start()
    {
        move_value = 2.52f;
        GameManager_Local game_manage = FindObjectOfType<GameManager_Local>();
        // With cs_g 0 this is 1; a larger value widens the search box and raises both SearchPad's
        // rank and Moving_Start's fraction.
        strong = 1 + game_manage.cs_g;
        // Half the wall's world x scale, halved again wherever the limits are computed.
        sidewall_scale = GameObject.FindGameObjectWithTag("SideWall").transform.lossyScale.x / 2;

        //パドルの大きさ調整
        float ps = (0.75f + 0.25f * game_manage.ps_g);
        this.transform.localScale = this.transform.localScale * ps;
        racketscale = this.transform.lossyScale.x;
        if (game_manage.pt_g == GameManager_Local.PointType_Remote.modeTwo)
        {
            // In modeTwo only the width used for limits and offsets is halved; the visible scale
            // set above stays.
            racketscale = this.transform.lossyScale.x * 0.5f;
        }

        search_level = 0;
        // OverlapBox reads this as half extents, so with strong 1 the box reaches 12.5 on each
        // side in x, 5 in y and 10 in z.
        searchsize = new Vector3(12.5f * strong, 5f * strong, 10f);
        serchzone.transform.localScale = searchsize;

        //追加
        old_racket_pos = this.transform.position;
        racketDefaultZPos = this.transform.position.z;
        // 1 turns on z pursuit; 0 is used when nothing was saved.
        dimensionalMove = SaveGame.Load<int>(dM, 0);
    }

    void FixedUpdate()
    {
        // A rank of 0 means no pad, so Moving_Start is skipped, but the velocity is still
        // recomputed and drops to zero.
        search_level = SearchPad();
        if (search_level != 0)
        {
            Moving_Start();
        }

        CalcRacketPositionVelocity();
    }

    /// <summary>
    /// Sweeps the racket at a fixed speed, reversing at each side limit through sw_f2.
    /// </summary>
    void RacketMove()
    {
        //行き
        if (sw_f2)
        {
            feal = -1;
        }
        else
        {
            feal = 1;
        }
        //プレイヤー側から見たCPU側前進逆行差
        prepos = (((-pre / 2) + (racketscale / 2) + (sidewall_scale / 2)) * -1) + ((pre / 2) - (racketscale / 2) - (sidewall_scale / 2));

        Vector3 pos = this.transform.position;
        dis = prepos * ((float)feal / full);
        this.transform.position = new Vector3(pos.x + dis, pos.y, pos.z);

        // Tests the position read before the shift, then snaps to the limit and flips the
        // direction flag.
        if (pos.x > move_value - (racketscale / 2) - (sidewall_scale / 2))
        {
            pos.x = move_value - (racketscale / 2) - (sidewall_scale / 2);
            this.transform.position = pos;
            sw_f2 = true;
        }
        if (pos.x < -(move_value - (racketscale / 2) - (sidewall_scale / 2)))
        {
            pos.x = -(move_value - (racketscale / 2) - (sidewall_scale / 2));
            this.transform.position = pos;
            sw_f2 = false;
        }
    }


    private int SearchPad()
    {
        // Only colliders[0] is used below, the first entry returned, whatever its distance.
        Collider[] colliders = Physics.OverlapBox(transform.position, searchsize, Quaternion.EulerAngles(Vector3.zero), LayerMask.GetMask("Pad"));
        if (colliders.Length != 0)
        {
            // Centres closer than the two half widths means the racket and pad overlap in x.
            if (Mathf.Abs(this.transform.position.x - colliders[0].transform.position.x) < (racketscale / 2 + colliders[0].transform.localScale.x / 2))
            {
                // Gap between the right edges of pad and racket.
                distance = (colliders[0].transform.position.x + colliders[0].transform.localScale.x / 2) - (this.transform.position.x + racketscale / 2);
                if (dimensionalMove == 1)
                {
                    distanceY = (colliders[0].transform.position.z) - (this.transform.position.z);
                }
                // Each branch returns a base rank plus strong, and Moving_Start adds strong again,
                // so with strong 1 this case moves 5/200 of the gap per step, the next 3/200, the
                // last 4/200.
                return 3 + strong;
            }
            else if (Mathf.Abs(this.transform.position.x - colliders[0].transform.position.x) <= (racketscale / 2))
            {
                distance = (colliders[0].transform.position.x) - (this.transform.position.x);
                if (dimensionalMove == 1)
                {
                    distanceY = (colliders[0].transform.position.z) - (this.transform.position.z + racketscale / 2);
                }
                return 1 + strong;
            }
            else
            {
                // Gap from the racket's right edge to the pad's centre.
                distance = (colliders[0].transform.position.x) - (this.transform.position.x + racketscale / 2);
                if (dimensionalMove == 1)
                {
                    distanceY = (colliders[0].transform.position.z + colliders[0].transform.localScale.z / 2) - (this.transform.position.z + racketscale / 2);
                }
                return 2 + strong;
            }
        }
        else { return 0; }
    }

    void Moving_Start()
    {
        Vector3 Pos = new Vector3(this.transform.position.x + distance * ((float)(search_level + strong) / full), this.transform.position.y, this.transform.position.z);
        if (dimensionalMove == 1)
        {
            Pos.z = this.transform.position.z + distanceY * ((float)(search_level + strong) / full);
        }
        // With move_value 2.52, racketscale 0.5 and sidewall_scale 0.2 the limit is 2.52 - 0.25 -
        // 0.1 = 2.17 on either side.
        if (Pos.x > move_value - (racketscale / 2) - (sidewall_scale / 2))
        {
            Pos.x = move_value - (racketscale / 2) - (sidewall_scale / 2);
            this.transform.position = Pos;
        }
        else if (Pos.x < -(move_value - (racketscale / 2) - (sidewall_scale / 2)))
        {
            Pos.x = -(move_value - (racketscale / 2) - (sidewall_scale / 2));
            this.transform.position = Pos;
        }
        else
        {
            this.transform.position = Pos;
        }
        if (dimensionalMove == 1)
        {
            // z stays between racketscale and the starting z, so the racket can move toward lower
            // z but never back past where it began.
            if (Pos.z < 0 + racketscale)
            {
                Pos.z = 0 + racketscale;
                this.transform.position = Pos;
            }
            if (Pos.z > racketDefaultZPos)
            {
                Pos.z = racketDefaultZPos;
                this.transform.position = Pos;
            }
        }
        // Logs on every pursuit step.
        Debug.Log("distanceY:" + distanceY.ToString() + ":" + (search_level + strong).ToString() + ":" + full.ToString());
        Debug.Log("pos.z::" + Pos.z.ToString());

    }


    //移動量・位置取得
    private void CalcRacketPositionVelocity()
    {
        Vector3 val = this.transform.position - old_racket_pos;
        // Not divided by the time step: it is the displacement since the last FixedUpdate times 5,
        // so moving 0.02 in x gives 0.1.
        racket_pos_velocity = val * 5;
        old_racket_pos = this.transform.position;
    }
}
