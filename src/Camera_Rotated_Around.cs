/*
 * Tilts a camera rig around its X axis with the arrow keys and slides it up or down after a Pad
 * hit. While a key is held, Update calls UpArrow or DownArrow once per frame. Each call rotates
 * Center_object about its own position by rotatespeed degrees, with direction and angle limits
 * chosen by whether the local Photon player is the master client, is named "Player", or neither.
 * After each step this camera's local pitch is recomputed from the rig's angle. CameraPositonMove
 * separately animates Center_object's local Y toward a target set by the Pad's vertical velocity.
 */
using System.Collections;
using UnityEngine;

public class Camera_Rotated_Around : MonoBehaviour {
    [SerializeField]
    public GameObject Center_object;

    private const int moveangle = 90;
    private const int keymoveangle = 60;
    /// <summary>
    /// Degrees per call, applied once per rendered frame while a key is held, so the turning speed
    /// follows the frame rate.
    /// </summary>
    private const float rotatespeed = 0.2f;
    private float r_x;
    private float r_y;
    private float around = 90;

    private Vector3 d;

    /// <summary>
    /// Target height in CameraPositonMove is baseposition_y + moverange_y * center: 21.5 + 10.75 =
    /// 32.25 for center 1, 21.5 for 0, 10.75 for -1.
    /// </summary>
    float baseposition_y;
    float moverange_y;

    float baseposition_y_3d;
    float moverange_y_3d;


    // Use this for initialization
    private void Start() {
        moverange_y = 10.75f;
        baseposition_y = 21.5f;

        // r_x takes the Y position and r_y the Z position; the values computed from them below are
        // only logged.
        r_x = transform.localPosition.y;
        r_y = transform.localPosition.z;

        // around = 90 gives rot = π/2, so pos_x is about 0 and pos_z is about r_y.
        var rot = around * Mathf.PI / 180;
        var pos_x = r_x * Mathf.Cos(rot);
        var pos_z = r_y * Mathf.Sin(rot);
        Debug.Log("pos:" + (0, pos_x, -pos_z));
    }

    // Update is called once per frame
    private void Update() {
        // カメラの回転
        if (Input.GetKey(KeyCode.UpArrow)) {
            UpArrow();
        }

        if (Input.GetKey(KeyCode.DownArrow)) {
            DownArrow();
        }
    }

    private void UpArrow() {
        if (PhotonNetwork.player.IsMasterClient) {
            // The master client may tilt further only while the rig's X angle reads above 269,
            // that is, while it stays in the 270–360 band.
            if (Center_object.transform.localEulerAngles.x > 269) {
                // If this camera's own pitch already reads above 89.9 it is pinned there, and the
                // rig does not move on this call.
                if (transform.localEulerAngles.x > 89.9f) {
                    transform.localEulerAngles = new Vector3(89.9f, transform.localEulerAngles.y,
                        transform.localEulerAngles.z);
                }
                else {
                    // カメラを回転する
                    var pos = Center_object.transform.position;
                    Debug.Log(transform.localEulerAngles);
                    // maincameraをtransformの軸で規定された位置で回転させる
                    Center_object.transform.RotateAround(pos, new Vector3(1.0f, 0, 0), rotatespeed);

                    // The rig's offset below 360 is scaled by 1/6 and added to 90; a rig at 330
                    // gives 90 + 30/6 = 95.
                    var angle = 90 + (360 - Center_object.transform.localEulerAngles.x) / 6;
                    transform.localRotation = Quaternion.Euler(angle, 0, 0);
                }
            }
        }
        else {
            // A guest named "Player" works in the mirrored band below 91, turns the opposite way,
            // and faces the camera with a yaw of 180.
            if (PhotonNetwork.player.NickName == "Player") {
                if (Center_object.transform.localEulerAngles.x < 91) {
                    Debug.Log("transform.localEulerAngles.x:" + transform.localEulerAngles.x);

                    if (transform.localEulerAngles.x > 89.9f) {
                        transform.localEulerAngles = new Vector3(89.9f, transform.localEulerAngles.y,
                            transform.localEulerAngles.z);
                    }
                    else {
                        // カメラを回転する
                        var pos = Center_object.transform.position;
                        Debug.Log(transform.localEulerAngles);
                        // maincameraをtransformの軸で規定された位置で回転させる
                        Center_object.transform.RotateAround(pos, new Vector3(1.0f, 0, 0), -rotatespeed);

                        // The rig's angle is used directly here; a rig at 30 gives 90 + 30/6 = 95.
                        var angle = 90 + (0 + Center_object.transform.localEulerAngles.x) / 6;
                        transform.localRotation = Quaternion.Euler(angle, 180, 0);
                    }
                }
            }
            else {
                // Every other non-master player uses the same rule as the master client.
                if (Center_object.transform.localEulerAngles.x > 269) {
                    if (transform.localEulerAngles.x > 89.9f) {
                        transform.localEulerAngles = new Vector3(89.9f, transform.localEulerAngles.y,
                            transform.localEulerAngles.z);
                    }
                    else {
                        // カメラを回転する
                        var pos = Center_object.transform.position;
                        Debug.Log(transform.localEulerAngles);
                        // maincameraをtransformの軸で規定された位置で回転させる
                        Center_object.transform.RotateAround(pos, new Vector3(1.0f, 0, 0), rotatespeed);

                        var angle = 90 + (360 - Center_object.transform.localEulerAngles.x) / 6;
                        transform.localRotation = Quaternion.Euler(angle, 0, 0);
                    }
                }
            }
        }
    }

    private void DownArrow() {
        Debug.Log(360 - Center_object.transform.localEulerAngles.x);
        if (PhotonNetwork.player.IsMasterClient) {
            // Down turns the master's rig back toward 0, and is allowed while the angle is above
            // 270 or below 1, so it can cross 0 by at most one step.
            if (Center_object.transform.localEulerAngles.x > 270 || Center_object.transform.localEulerAngles.x < 1) {
                // カメラを回転する
                var pos = Center_object.transform.position;
                Debug.Log(transform.localEulerAngles);
                // maincameraをtransformの軸で規定された位置で回転させる
                Center_object.transform.RotateAround(pos, new Vector3(1.0f, 0, 0), -rotatespeed);

                var angle = 90 + (360 - Center_object.transform.localEulerAngles.x) / 6;
                transform.localRotation = Quaternion.Euler(angle, 0, 0);
            }
        }
        else {
            if (PhotonNetwork.player.NickName == "Player") {
                // The "Player" guest turns positively here, allowed while below 90 or just under
                // 360.
                if (Center_object.transform.localEulerAngles.x < 90 || Center_object.transform.localEulerAngles.x > 359) {
                    // カメラを回転する
                    var pos = Center_object.transform.position;
                    Debug.Log(transform.localEulerAngles);
                    // maincameraをtransformの軸で規定された位置で回転させる
                    Center_object.transform.RotateAround(pos, new Vector3(1.0f, 0, 0), rotatespeed);

                    var angle = 90 + (0 + Center_object.transform.localEulerAngles.x) / 6;
                    transform.localRotation = Quaternion.Euler(angle, 180, 0);
                }
            }
            else {
                Debug.Log("Here");
                if (Center_object.transform.localEulerAngles.x > 270 || Center_object.transform.localEulerAngles.x < 1) {
                    // カメラを回転する
                    var pos = Center_object.transform.position;
                    Debug.Log(transform.localEulerAngles);
                    // maincameraをtransformの軸で規定された位置で回転させる
                    Center_object.transform.RotateAround(pos, new Vector3(1.0f, 0, 0), -rotatespeed);

                    var angle = 90 + (360 - Center_object.transform.localEulerAngles.x) / 6;
                    transform.localEulerAngles = new Vector3(angle, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// All 300 steps run inside one frame, with no yield in the loop, so the whole turn happens at
    /// once, at most 300 × 0.2 = 60 degrees. A guard in UpArrow or DownArrow can make later steps
    /// do nothing. rotCase 0 steps up, 1 steps down, and any other value still loops without
    /// moving.
    /// </summary>
    public IEnumerator move(int rotCase) {
        float i = 0;
        float j = 300;
        do {
            if (rotCase == 0) {
                UpArrow();
            }
            else if (rotCase == 1) {
                DownArrow();
            }

            i++;
        } while (i < j);

        yield return null;
    }

    /// <summary>
    /// Set from other code but readable only inside this class, where it picks the branch in
    /// CameraPositonMove.
    /// </summary>
    public bool Cam {
        private get;
        set;
    }

    public IEnumerator CameraPositonMove(int center) {
        //upforce 5-50
        var upforce = GameObject.FindGameObjectWithTag("Pad").GetComponent<Rigidbody>().velocity.y;

        // Duration is 10 divided by the upward speed: 5 gives 2 s and 50 gives 0.2 s. A negative
        // speed gives a negative time, which forces center to -1 and so sends the rig to the low
        // position.
        var times = 10 * (1 / upforce);
        Debug.Log(times);
        if (times < 0) {
            center = -1;
        }

        AnimationCurve ani_t;
        times = Mathf.Abs(times);

        if (!Cam) {
            // if you move down animation , ...
            ani_t = new AnimationCurve(
                new Keyframe(0f, Center_object.transform.localPosition.y),
                new Keyframe(times, baseposition_y + moverange_y * center));

            var time = 0f;
            while (true) {
                // Time builds up from real frame durations. On the frame where it reaches times,
                // Evaluate returns the final key's value, so the rig ends exactly on target before
                // the loop breaks.
                time += Time.deltaTime;

                Center_object.transform.localPosition = new Vector3(Center_object.transform.localPosition.x,
                    ani_t.Evaluate(time),
                    Center_object.transform.localPosition.z);
                if (time >= times) break;
                yield return null;
            }
        }
        else {
            // if you move down animation , ...
            ani_t = new AnimationCurve(
                new Keyframe(0f, Center_object.transform.localPosition.y),
                new Keyframe(times, baseposition_y + moverange_y * center));
            var time = 0f;
            while (true) {
                time += Time.deltaTime;
                Center_object.transform.localPosition = new Vector3(Center_object.transform.localPosition.x,
                    ani_t.Evaluate(time),
                    Center_object.transform.localPosition.z);
                if (time >= times) break;
                yield return null;
            }
        }
    }
}
