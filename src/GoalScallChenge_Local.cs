/*
 * Lets the player widen or narrow both goals together with the arrow keys. Each physics step,
 * FixedUpdate turns a held key into a signed size change and passes it to SetScale. SetScale grows
 * both centre bars and both out zones by that amount on x. It shrinks each of the four bottom bars
 * by half of it, keeping each bar's outer end in place. The enemy centre bar's width is the one
 * checked against the size limits.
 */
using UnityEngine;
using BayatGames.SaveGameFree;

public class GoalScallChenge_Local : MonoBehaviour
{
    [SerializeField]
    private GameObject MyGoalCenterBar;
    [SerializeField]
    private GameObject MyOutZone;
    [SerializeField]
    private GameObject MyBottomLeftBar;
    [SerializeField]
    private GameObject MyBottomRightBar;
    [SerializeField]
    private GameObject EnemyGoalCenterBar;
    [SerializeField]
    private GameObject EnemyOutZone;
    [SerializeField]
    private GameObject EnemyLeftBottomBar;
    [SerializeField]
    private GameObject EnemyBottomRightBar;

    /// <summary>
    /// Growth rate in scale units per second; at a 0.02 s fixed step one held frame changes the
    /// width by 0.4.
    /// </summary>
    private const float Delta_Speed = 20;
    /// <summary>
    /// Upper and lower limits for the centre bar's x scale; a change that would cross either one is
    /// dropped.
    /// </summary>
    private const float MaxGoalBarSize = 400;
    private const float MinGoalBarSize = 75;


    private void Start()
    {
        
    }

    void Update()
    {
       
    }

    private void FixedUpdate()
    {
        // Holding both arrows applies +delta and then -delta in the same step, so the width stays
        // the same.
        if (Input.GetKey(KeyCode.RightArrow))
        {
            SetScale(Delta_Speed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            SetScale(-Delta_Speed * Time.deltaTime);
        }
    }
    private void SetScale(float delta)
    {
        // Both centre bars take their new width from the enemy bar, and both out zones take theirs
        // from this side's out zone.
        var old_size = EnemyGoalCenterBar.transform.localScale;
        var outer_old_size = this.MyOutZone.transform.localScale;
        // A step that would pass a limit is zeroed, not clamped to it; at x = 399.8 and delta 0.4
        // the sum 400.2 is over 400, so the width stays at 399.8.
        if (old_size.x + delta < MinGoalBarSize)
        {
            delta = 0;
        }
        if (old_size.x + delta > MaxGoalBarSize)
        {
            delta = 0;
        }
        MyGoalCenterBar.transform.localScale = new Vector3(old_size.x + delta, old_size.y, old_size.z);
        EnemyGoalCenterBar.transform.localScale = new Vector3(old_size.x + delta, old_size.y, old_size.z);
        this.MyOutZone.transform.localScale = new Vector3(outer_old_size.x + delta, outer_old_size.y, outer_old_size.z);
        this.EnemyOutZone.transform.localScale = new Vector3(outer_old_size.x + delta, outer_old_size.y, outer_old_size.z);

        // The side bars shrink by half the growth each, so the two together give back exactly the
        // width the centre gained.
        float halfDelta = delta / 2;
        var MyLeftBottomPos = MyBottomLeftBar.transform.localPosition;
        var MyLeftBottomScale = MyBottomLeftBar.transform.localScale;
        // Left edge of the bar (centre minus half width), kept fixed so the bar shortens toward
        // its outer end; at pos -3 and scale 2 the edge is -4.
        var MyLBendPos = new Vector3(MyLeftBottomPos.x - MyLeftBottomScale.x / 2, MyLeftBottomPos.y, MyLeftBottomPos.z);
        //左奥の大きさを調整
        MyBottomLeftBar.transform.localScale = new Vector3(MyLeftBottomScale.x - halfDelta, MyLeftBottomScale.y, MyLeftBottomScale.z);
        // Re-centres the bar from its fixed left edge; with scale 2 and halfDelta 0.5 the new
        // scale is 1.5 and the centre moves to -4 + 0.75 = -3.25.
        MyBottomLeftBar.transform.localPosition = new Vector3(MyLBendPos.x+(MyBottomLeftBar.transform.localScale.x/2),MyLeftBottomPos.y,MyLeftBottomPos.z);



        var EnemyLeftBottomPos = EnemyLeftBottomBar.transform.localPosition;
        var EnemyLeftBottomScale = EnemyLeftBottomBar.transform.localScale;
        var ELBendPos = new Vector3(EnemyLeftBottomPos.x - EnemyLeftBottomScale.x / 2, EnemyLeftBottomPos.y, EnemyLeftBottomPos.z);
        EnemyLeftBottomBar.transform.localScale = new Vector3(EnemyLeftBottomScale.x - halfDelta, EnemyLeftBottomScale.y, EnemyLeftBottomScale.z);
        EnemyLeftBottomBar.transform.localPosition = new Vector3(ELBendPos.x + (EnemyLeftBottomBar.transform.localScale.x / 2), EnemyLeftBottomPos.y, EnemyLeftBottomPos.z);

        var MyRightBottomPos = MyBottomRightBar.transform.localPosition;
        var MyRightBottomScale = MyBottomRightBar.transform.localScale;
        // For right-side bars the fixed point is the right edge (centre plus half width), so the
        // centre is placed by subtracting half the new width.
        var MRBendPos = new Vector3(MyRightBottomPos.x + MyRightBottomScale.x / 2, MyRightBottomPos.y, MyRightBottomPos.z);
        MyBottomRightBar.transform.localScale = new Vector3(MyRightBottomScale.x - halfDelta, MyRightBottomScale.y, MyRightBottomScale.z);

        MyBottomRightBar.transform.localPosition = new Vector3(MRBendPos.x - MyBottomRightBar.transform.localScale.x / 2, MyRightBottomPos.y, MyRightBottomPos.z);

        var EnemyRightBottomPos = EnemyBottomRightBar.transform.localPosition;
        var EnemyRightBottomScale = EnemyBottomRightBar.transform.localScale;
        var ERBendPos = new Vector3(EnemyRightBottomPos.x + EnemyRightBottomScale.x / 2, EnemyRightBottomPos.y, EnemyRightBottomPos.z);
        EnemyBottomRightBar.transform.localScale = new Vector3(EnemyRightBottomScale.x - halfDelta, EnemyRightBottomScale.y, EnemyRightBottomScale.z);

        EnemyBottomRightBar.transform.localPosition = new Vector3(ERBendPos.x - EnemyBottomRightBar.transform.localScale.x / 2, EnemyRightBottomPos.y, EnemyRightBottomPos.z);




    }
}
