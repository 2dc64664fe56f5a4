/*
 * Handles the keyboard shortcuts for the local match. Each Update checks single key presses. These
 * presses switch the camera between two views, go back to the title scene or reload the match, and
 * show or hide the cursor. They also cycle the field colour, mute audio, change the goal size and
 * change the pad's velocity. Camera switching and colour cycling keep their current state in
 * fields so the next press toggles or advances it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class KeyManager_Local : MonoBehaviour
{
    [SerializeField]
    Camera cameras;
    [SerializeField]
    GameObject centerobject;
    /// <summary>
    /// Tracks which camera view is active; it starts false, so the first C press calls move(1).
    /// </summary>
    private bool Cam_2D_M = false;
    [SerializeField]
    ColorManager CM;
    [SerializeField]
    GameManager_Local GML;
    /// <summary>
    /// Current field colour index, cycling 0, 1, 2, 3 and back to 0.
    /// </summary>
    int color_num = 0;

    private Camera_Rotated_Around CRA;

    void Start()
    {
        CRA = Camera.main.GetComponent<Camera_Rotated_Around>();

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            if (Cam_2D_M == true)
            {
                // The view change runs as a coroutine on the camera component, and the matching
                // flag is also stored on that component.
                StartCoroutine(CRA.move(0));
                Cam_2D_M = false;
            }
            else
            {
                StartCoroutine(CRA.move(1));
                Cam_2D_M = true;
            }
            FindObjectOfType<Camera_Rotated_Around>().Cam = Cam_2D_M;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EscapeGame();
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            // Reloads the match scene from the start, resetting all scene state.
            SceneManager.LoadScene("local_Game");
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            if (Cursor.visible == true)
            {
                Cursor.visible = false;
            }
            else
            {
                Cursor.visible = true;
            }
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            if (color_num < 3)
            {
                color_num += 1;
            }
            else
            {
                color_num = 0;
            }
            CM.FildColorChange(color_num);
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            StartCoroutine(BGM_SE_MuteManagement.MuteStateChange());
            Debug.Log("AudioSetting_Canvas.MixerChange()");
        }

        if (Input.GetKeyDown(KeyCode.Period))
        {
            GML.GoalSizeChange();
        }

        if (Input.GetKeyDown(KeyCode.Slash))
        {
            // Both velocity keys act on the first object tagged "Pad" and need one to exist with a
            // Pad_Local component.
            GameObject.FindGameObjectWithTag("Pad").GetComponent<Pad_Local>().ObjectVelocityChange(true);
        }
        if (Input.GetKeyDown(KeyCode.Backslash))
        { 
            GameObject.FindGameObjectWithTag("Pad").GetComponent<Pad_Local>().ObjectVelocityChange(false);
        }
    }

    //エスケープ処理
    public void EscapeGame()
    {
        SceneManager.LoadScene("Title");
    }

    //終了処理
    public void ExitGame()
    {

        UnityEngine.Application.Quit();

    }
    /// <summary>
    /// Rotates centerobject one degree per frame about the world x axis through its own position,
    /// for |angle| frames; the sign of angle picks the direction, so -30 turns it back 30 degrees
    /// over 30 frames.
    /// </summary>
    private IEnumerator move(float angle)
    {
        float d_angle = angle / Mathf.Abs(angle);
        float time = 0;

        yield return null;

        while (true)
        {
            Vector3 temp = centerobject.transform.position;
            centerobject.transform.RotateAround(temp, new Vector3(1, 0, 0), d_angle);


            // Tilts the camera from the object's x rotation at one sixth the rate; at 330 degrees
            // it gives 90 + 30 / 6 = 95 degrees.
            float HAngle = 90 + (360f - centerobject.transform.localEulerAngles.x) / 6f;
            Camera.main.transform.localRotation = Quaternion.Euler(HAngle, 0, 0);
            time++;
            if (time >= Mathf.Abs(angle))
            {
                break;
            }

            yield return null;
        }
    }
}
