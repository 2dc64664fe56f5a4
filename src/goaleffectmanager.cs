/*
 * Plays a goal animation for two cubes when this class's own static Goal_flag becomes 1 or 2.
 * Update starts GoalMotion once per goal, and while the flag is 0 it calls Start every frame,
 * which clears the guard and hides the text object. GoalMotion waits one second and moves both
 * cubes between y = 93 and y = 327, up for goal 1 and down for goal 2. It then moves them sideways
 * toward each other, plays the particles and sound, clears the flag and schedules Res. Escape and
 * BackButton end it early the same way, and Goal_flag and side_flag are synced over Photon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class goaleffectmanager : MonoBehaviour
{
    /// <summary>
    /// Separate from GoalEffect.Goal_flag; 0 is idle, and 1 or 2 picks the direction of the
    /// vertical move.
    /// </summary>
    public static int Goal_flag;

    public GameObject right_cube;
    public GameObject left_cube;
    public ParticleSystem right_part;
    public ParticleSystem left_part;
    public TrailRenderer right_trail;
    public TrailRenderer left_trail;

    public Material[] mat;

    bool pos_preset = false;
    bool add_power = false;

    float vertical_speed;
    float side_speed;

    Vector3 right_pos;
    Vector3 left_pos;

    public bool side_flag = false;

    public AudioSource bomb_se;

    public GameObject GoalEffectTMP;

    /// <summary>
    /// Lets Update start GoalMotion only once per goal; Start clears it once the flag is back to 0.
    /// </summary>
    bool startcoroutine = false;

    // Start is called before the first frame update
    void Start()
    {
        GoalEffectTMP.SetActive(false);

        side_flag = false;
        add_power = false;
        pos_preset = false;

        // Both legs take 1.25 s: the vertical one covers 327 - 93 = 234 units at 187.2 units per
        // second, and the sideways one covers 147 - 51 = 96 units at 76.8.
        vertical_speed = 187.20001f;
        side_speed = 76.8f;

        startcoroutine = false;
    }

    void Update()
    {
        // Escape stops the running coroutine in any state, clears the flag and sends the cubes
        // back through Res.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StopAllCoroutines();
            Goal_flag = 0;
            GoalEffectTMP.SetActive(false);
            right_trail.enabled = false;
            left_trail.enabled = false;

            Res();
        }
        if(Goal_flag == 1)
        {
            if (startcoroutine == false)
            {
                startcoroutine = true;

                StartCoroutine(GoalMotion(Goal_flag));

            }

        }
        else if (Goal_flag == 2)
        {
            if (startcoroutine == false)
            {
                startcoroutine = true;
                StartCoroutine(GoalMotion(Goal_flag));
            }

        }
        else
        {
            // Calling Start on each idle frame resets startcoroutine, so the next nonzero flag
            // starts GoalMotion again.
            Start();
        }
    }

    IEnumerator GoalMotion(int GoalFlag)
    {
        // The branch is chosen from Goal_flag after this wait, not from the GoalFlag argument; if
        // the flag has returned to 0 in the meantime, the coroutine ends without moving anything.
        yield return new WaitForSeconds(1.0f);

        if (Goal_flag == 1)
        {
            GoalEffectTMP.SetActive(true);

            right_cube.transform.position = new Vector3(147f, 93f, -13);
            left_cube.transform.position = new Vector3(-147f, 93f, -13);

            pos_preset = true;

            while (true)
            {
                right_pos = right_cube.transform.position;
                left_pos = left_cube.transform.position;

                // Each frame adds deltaTime times the speed, so the move does not depend on frame
                // rate; the last step can pass 327, and the snap below corrects it.
                right_pos.y += Time.deltaTime * vertical_speed;
                left_pos.y += Time.deltaTime * vertical_speed;

                right_cube.transform.position = right_pos;
                left_cube.transform.position = left_pos;

                if (right_pos.y >= 327f && left_pos.y >= 327f)
                {
                    right_cube.transform.position = new Vector3(147f, 327f, -13);
                    left_cube.transform.position = new Vector3(-147f, 327f, -13);
                    side_flag = true;
                   break;
                }

                yield return null;
            }

            while (true)
            {
                right_pos = right_cube.transform.position;
                left_pos = left_cube.transform.position;

                right_pos.x -= Time.deltaTime * side_speed;
                left_pos.x += Time.deltaTime * side_speed;

                right_cube.transform.position = right_pos;
                left_cube.transform.position = left_pos;

                // Both cubes move by the same amount each frame, so they reach ±51 on the same
                // frame.
                if (right_pos.x <= 51f && left_pos.x >= -51f)
                {
                    GoalEffectTMP.SetActive(false);
                    right_cube.transform.position = new Vector3(51f, 327f, -13);
                    left_cube.transform.position = new Vector3(-51f, 327f, -13);

                    right_part.Play();
                    left_part.Play();

                    bomb_se.Play();

                    right_trail.enabled = false;
                    left_trail.enabled = false;

                    // Res moves the cubes 1.1 s after the burst starts; the flag is cleared at
                    // once, so Update calls Start on the next frame.
                    Invoke("Res", 1.1f);

                    Goal_flag = 0;
                    break;
                }

                yield return null;
            }

            
        }
        else if(Goal_flag == 2)
        {
            GoalEffectTMP.SetActive(true);

            // Goal 2 starts the cubes at the top, y = 327, and moves them down to 93 before the
            // sideways move.
            right_cube.transform.position = new Vector3(147f, 327f, -13);
            left_cube.transform.position = new Vector3(-147f, 327f, -13);

            pos_preset = true;

            while (true)
            {
                right_pos = right_cube.transform.position;
                left_pos = left_cube.transform.position;

                right_pos.y -= Time.deltaTime * vertical_speed;
                left_pos.y -= Time.deltaTime * vertical_speed;

                right_cube.transform.position = right_pos;
                left_cube.transform.position = left_pos;

                // This test is strictly below 93, unlike goal 1's >= test at 327; the cubes are
                // then snapped to exactly 93.
                if (right_pos.y < 93f && left_pos.y < 93f)
                {
                    right_cube.transform.position = new Vector3(147f, 93f, -13);
                    left_cube.transform.position = new Vector3(-147f, 93f, -13);
                    side_flag = true;

                    break;
                }

                yield return null;
            }

            while (true)
            {
                right_pos = right_cube.transform.position;
                left_pos = left_cube.transform.position;

                right_pos.x -= Time.deltaTime * side_speed;
                left_pos.x += Time.deltaTime * side_speed;

                right_cube.transform.position = right_pos;
                left_cube.transform.position = left_pos;

                if (right_pos.x <= 51f && left_pos.y >= -51f)
                {
                    GoalEffectTMP.SetActive(false);
                    right_cube.transform.position = new Vector3(51f, 93f, -13);
                    left_cube.transform.position = new Vector3(-51f, 93f, -13);

                    right_part.Play();
                    left_part.Play();
                    bomb_se.Play();

                    right_trail.enabled = false;
                    left_trail.enabled = false;

                    Invoke("Res", 1.1f);

                    Goal_flag = 0;

                    break;
                }

                yield return null;
            }
        }

    }

    /// <summary>
    /// Values are read in the order they were sent, so the two SendNext calls and the two
    /// ReceiveNext calls must stay in the same order.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting == true)
        {
            stream.SendNext(Goal_flag);
            stream.SendNext(side_flag);
        }
        else
        {
            Goal_flag = (int)stream.ReceiveNext();
            side_flag = (bool)stream.ReceiveNext();
        }
    }

    /// <summary>
    /// The rest position is at z = 100 rather than the -13 used during the motion, and the trails
    /// are turned back on.
    /// </summary>
    void Res()
    {
        right_cube.transform.position = new Vector3(147f, 210f, 100f);
        left_cube.transform.position = new Vector3(-147f, 210f, 100f);

        right_trail.enabled = true;
        left_trail.enabled = true;
    }

    /// <summary>
    /// The same reset as pressing Escape, for use from a UI button.
    /// </summary>
    public void BackButton()
    {
        StopAllCoroutines();
        Goal_flag = 0;
        GoalEffectTMP.SetActive(false);

        right_trail.enabled = false;
        left_trail.enabled = false;
        Res();
    }
}
