/*
 * Drives a cube with its Rigidbody along a four-point path while the static Goal_flag is 1 or 2.
 * On a goal's first frame, Update edits Road_X and Road_Y in place: unchanged, mirrored in x,
 * reversed, or reversed and mirrored, as chosen by the flag and which_cube. It then moves the cube
 * to the first point and lets Positioning or Positioning2 set the leg velocity every frame. At the
 * last point, flagreset clears the flag; Update then copies the saved arrays back, logging the
 * position every frame. The flag travels over Photon.
 */
using UnityEngine;

/// <summary>
/// A copy of GoalEffect with its own static flag and flagreset, so it runs apart from GoalEffect.
/// </summary>
public class GoalEffect2 : MonoBehaviour
{
    /// <summary>
    /// 0 is idle, and 1 or 2 selects the path variant; every GoalEffect2 instance reads this one
    /// static value.
    /// </summary>
    public static int Goal_flag;
    /// <summary>
    /// 0 keeps the x values as given; any other value negates them and makes the last leg end on
    /// the larger-x side of Road_X[3].
    /// </summary>
    public int which_cube;

    Rigidbody rb;
    Renderer colors;
    Transform Pos;

    public float[] Road_X;
    public float[] Road_Y;
    // The inspector paths, put back after each goal so that no goal's mirroring or reversal lasts.
    float[] Road_X_org;
    float[] Road_Y_org;

    public float Road_Z;

    /// <summary>
    /// Each leg lasts sep seconds, since its speed is its length divided by sep; e.g. a leg from y
    /// = 20 to y = 100 with sep = 4 moves at 20 units per second. A sep of 0 divides by zero.
    /// </summary>
    public float sep;

    Vector3 pos;
    Vector3 vel;

    float x = 0;
    float y = 0;
    float dx;
    float dy;

    int j = 0;
    float tmp;

    /// <summary>
    /// Becomes true after the first-frame edits and placement, so they are not repeated on later
    /// frames of the same goal.
    /// </summary>
    bool pos_Sign = false;

    void Start()
    {
        rb = transform.GetComponent<Rigidbody>();
        colors = GetComponent<Renderer>();
        Pos = GetComponent<Transform>();
        // The copies keep the inspector values that the idle branch of Update copies back after
        // each goal.
        Road_X_org = (float[])Road_X.Clone();
        Road_Y_org = (float[])Road_Y.Clone();
    }

    // Update is called once per frame
    void Update()
    {
        pos = Pos.position;

        if (Goal_flag == 1)
        {
            if (which_cube == 0)
            {
                if (pos_Sign == false)
                {
                    // Goal 1 for cube 0 keeps the path and just puts the cube at its first point.
                    Pos.position = new Vector3(Road_X[0], Road_Y[0], Road_Z);

                    pos_Sign = true;
                }

                Positioning();
            }
            else
            {
                if (pos_Sign == false)
                {
                    // Changes the serialized arrays in place for this goal.
                    for (j = 0; j < Road_X.Length; j++)
                    {
                        Road_X[j] *= -1;

                        Debug.Log("Road[X]_" + j + "==" + Road_X[j]);
                    }

                    Pos.position = new Vector3(Road_X[0], Road_Y[0], Road_Z);

                    pos_Sign = true;
                }

                Positioning();
            }
        }
        else if(Goal_flag == 2)
        {
            if (which_cube == 0)
            {
                if (pos_Sign == false)
                {

                    // Reverses the arrays in place, so the path runs the other way for this goal.
                    for (j = 0; j < Road_X.Length/2; j++)
                    {
                        tmp = Road_X[j];
                        Road_X[j] = Road_X[Road_X.Length - 1 - j];
                        Road_X[Road_X.Length - 1 - j] = tmp;

                        tmp = Road_Y[j];
                        Road_Y[j] = Road_Y[Road_Y.Length - 1 - j];
                        Road_Y[Road_Y.Length - 1 - j] = tmp;

                        Debug.Log("Road[X]_" + j + "==" + Road_X[j]);
                        Debug.Log("Road[X]_" + (Road_X.Length - 1 - j) + "==" + Road_X[Road_X.Length - 1 - j]);
                        Debug.Log("Road[Y]_" + j + "==" + Road_Y[j]);
                        Debug.Log("Road[Y]_" + (Road_Y.Length - 1 - j) + "==" + Road_Y[Road_Y.Length - 1 - j]);

                    }

                    Pos.position = new Vector3(Road_X[0], Road_Y[0], Road_Z);

                    pos_Sign = true;
                }

                Positioning2();
            }
            else
            {
                if (pos_Sign == false)
                {

                    // Reverses both arrays and negates x as it swaps; e.g. X = {5, 15, 25, 35}
                    // becomes {-35, -25, -15, -5}.
                    for (j = 0; j < Road_X.Length / 2; j++)
                    {
                        tmp = Road_X[j];
                        Road_X[j] = Road_X[Road_X.Length - 1 - j]*-1;
                        Road_X[Road_X.Length - 1 - j] = tmp*-1;

                        tmp = Road_Y[j];
                        Road_Y[j] = Road_Y[Road_Y.Length - 1 - j];
                        Road_Y[Road_Y.Length - 1 - j] = tmp;

                        Debug.Log("Road[X]_" + j + "==" + Road_X[j]);
                        Debug.Log("Road[X]_" + (Road_X.Length - 1 - j) + "==" + Road_X[Road_X.Length - 1 - j]);
                        Debug.Log("Road[Y]_" + j + "==" + Road_Y[j]);
                        Debug.Log("Road[Y]_" + (Road_Y.Length - 1 - j) + "==" + Road_Y[Road_Y.Length - 1 - j]);

                    }

                    Pos.position = new Vector3(Road_X[0], Road_Y[0], Road_Z);

                    pos_Sign = true;
                }

                Positioning2();
            }
        }
        else
        {

            // Clearing pos_Sign and copying the saved arrays back lets the next goal place the
            // cube and edit a fresh path.
            pos_Sign = false;
            Road_X_org.CopyTo(Road_X, 0);
            Road_Y_org.CopyTo(Road_Y, 0);
        }

        // Logs the position read at the top of Update, on every frame, idle ones included.
        Debug.Log("Pos" + pos);
    }

    /// <summary>
    /// The three legs run in turn: horizontal to point 1 while y equals Road_Y[1], vertical to
    /// point 2 while x equals Road_X[2], and horizontal to point 3 while y equals Road_Y[3]. These
    /// are exact float comparisons. So the path needs at least four points, and its pairs Road_Y[0]
    /// and Road_Y[1], Road_X[1] and Road_X[2], and Road_Y[2] and Road_Y[3] must be equal.
    /// </summary>
    void Positioning()
    {
        Debug.Log("Positioning");

        if (pos.x != Road_X[1] && pos.y == Road_Y[1])
        {
            x = Road_X[1] - Road_X[0];
            dx = x / sep;
            vel = new Vector3(dx, 0, 0);

            // The product is positive only after the cube has passed Road_X[1] in the leg's
            // direction; e.g. a leg from 0 to -60 with pos.x = -61 gives -1 * -60 = 60.
            if ((pos.x - Road_X[1]) * x > 0)
            {
                vel = new Vector3(0, 0, 0);
                // The snap makes x exactly Road_X[1], which is what lets the vertical branch match
                // on the next frame.
                pos.x = Road_X[1];
                Pos.position = pos;
            }
        }
        else if (pos.x == Road_X[2] && pos.y != Road_Y[2])
        {
            y = Road_Y[2] - Road_Y[1];
            dy = y / sep;
            vel = new Vector3(0, dy, 0);

            if ((pos.y - Road_Y[2]) * y > 0)
            {
                vel = new Vector3(0, 0, 0);
                pos.y = Road_Y[2];
                Pos.position = pos;
            }
        }
        else if (pos.x > Road_X[3] || pos.x < Road_X[3])
        {
            if (pos.y == Road_Y[3])
            {
                x = Road_X[3] - Road_X[2];
                dx = x / sep;
                vel = new Vector3(dx, 0, 0);

                // The end of the last leg depends on which_cube: cube 0 stops below Road_X[3], and
                // other cubes stop above it.
                if (pos.x < Road_X[3] && which_cube == 0)
                {
                    vel = new Vector3(0, 0, 0);
                    pos.x = Road_X[3];
                    Pos.position = pos;

                    // Clears the flag half a second later; until then pos.x equals Road_X[3], so
                    // this branch no longer matches.
                    Invoke("flagreset", 0.5f);
                }
                else if(pos.x > Road_X[3] && which_cube != 0)
                {
                    vel = new Vector3(0, 0, 0);
                    pos.x = Road_X[3];
                    Pos.position = pos;

                    Invoke("flagreset", 0.5f);
                }
                
            }
        }

        // If no branch matched, vel keeps the value from the previous frame.
        rb.velocity = vel;
    }

    /// <summary>
    /// The leg logic is identical to Positioning; only the order of the last branch's two
    /// comparisons is swapped, with the same outcome.
    /// </summary>
    void Positioning2()
    {
        Debug.Log("Positioning2");
        if (pos.x != Road_X[1] && pos.y == Road_Y[1])
        {
            x = Road_X[1] - Road_X[0];
            dx = x / sep;
            vel = new Vector3(dx, 0, 0);

            if ((pos.x - Road_X[1]) * x > 0)
            {
                vel = new Vector3(0, 0, 0);
                pos.x = Road_X[1];
                Pos.position = pos;
            }
        }
        else if (pos.x == Road_X[2] && pos.y != Road_Y[2])
        {
            y = Road_Y[2] - Road_Y[1];
            dy = y / sep;
            vel = new Vector3(0, dy, 0);

            if ((pos.y - Road_Y[2]) * y > 0)
            {
                vel = new Vector3(0, 0, 0);
                pos.y = Road_Y[2];
                Pos.position = pos;
            }
        }
        else if (pos.x < Road_X[3] || pos.x > Road_X[3])
        {
            if (pos.y == Road_Y[3])
            {
                x = Road_X[3] - Road_X[2];
                dx = x / sep;
                vel = new Vector3(dx, 0, 0);

                if (pos.x < Road_X[3] && which_cube == 0)
                {
                    vel = new Vector3(0, 0, 0);
                    pos.x = Road_X[3];
                    Pos.position = pos;

                    Invoke("flagreset", 0.5f);
                }
                else if (pos.x > Road_X[3] && which_cube != 0)
                {
                    vel = new Vector3(0, 0, 0);
                    pos.x = Road_X[3];
                    Pos.position = pos;

                    Invoke("flagreset", 0.5f);
                }
            }
        }

        rb.velocity = vel;
    }

    /// <summary>
    /// The writing side sends Goal_flag, and each reading side stores it in its static field, so
    /// its cubes start or stop on the next Update.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting == true)
        {
            stream.SendNext(Goal_flag);
        }
        else
        {

            Goal_flag = (int)stream.ReceiveNext();
        }
    }

    /// <summary>
    /// Run by Invoke 0.5 s after the final snap; the 0 makes Update restore the path.
    /// </summary>
    void flagreset()
    {
        Goal_flag = 0;
    }
}
