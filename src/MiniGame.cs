/*
 * Spawns a triangle of ten bonus pads as room-owned network objects: four rows holding one to four
 * pads, each a random pick among five prefab variants. PinHeight and PinWidth compute positions
 * from the loop counters n and m stored in fields, so each must run after the counter it reads is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGame : MonoBehaviour
{
    float MaxHeight = 30.0f;
    float MinHeight = 24.0f;
    float RightWidth = 4.5f;
    float LeftWidth = -4.5f;

    GameObject Pin;
    int n;
    int m;
    // Start is called before the first frame update
    void Start()
    {
        for (n = 0; n < 4; n++)
        {
            PinHeight();
            for (m = 1; m < n + 2; m++)
            {
                // Integer Random.Range excludes the top, so RandomPin is 0 to 4 and all five
                // prefabs are equally likely.
                int RandomPin = Random.Range(0, 5);
                PinWidth();
                if (RandomPin == 0)
                {
                    Pin = PhotonNetwork.InstantiateSceneObject("BounsPads", new Vector3(OneWidth, OneHeight, 0), Quaternion.Euler(90f, 0, 0), 0, null);
                }
                else if (RandomPin == 1)
                {
                    Pin = PhotonNetwork.InstantiateSceneObject("BounsPads (1)", new Vector3(OneWidth, OneHeight, 0), Quaternion.Euler(90f, 0, 0), 0, null);
                }
                else if (RandomPin == 2)
                {
                    Pin = PhotonNetwork.InstantiateSceneObject("BounsPads (2)", new Vector3(OneWidth, OneHeight, 0), Quaternion.Euler(90f, 0, 0), 0, null);
                }
                else if (RandomPin == 3)
                {
                    Pin = PhotonNetwork.InstantiateSceneObject("BounsPads (3)", new Vector3(OneWidth, OneHeight, 0), Quaternion.Euler(90f, 0, 0), 0, null);
                }
                else
                {
                    Pin = PhotonNetwork.InstantiateSceneObject("BounsPads (4)", new Vector3(OneWidth, OneHeight, 0), Quaternion.Euler(90f, 0, 0), 0, null);
                }
                var prb = Pin.transform.GetComponent<Rigidbody>();
                //なぜかpinの上で発行しないとPadの初期の方向がおかしくなる
                prb.velocity = new Vector3(0, 0, 0);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    float Height;
    float OneHeight;
    private void PinHeight()
    {
        Height = MaxHeight - MinHeight;
        // The 6-unit band is split into four rows with each pad mid-row: n = 0..3 gives heights
        // 24.75, 26.25, 27.75 and 29.25.
        OneHeight = MinHeight + Height / 4 / 2 + n * (Height / 4);
    }

    float Width;
    float OneWidth;
    private void PinWidth()
    {
        // Width is 9 and x is LeftWidth plus whole sevenths of it; row 3 uses sevenths 1, 3, 5 and
        // 7, giving x near -3.21, -0.64, 1.93 and 4.5.
        Width = RightWidth + LeftWidth * -1;
        if (n == 0)
        {
            OneWidth = Width * ((4 * m) / 7.0f) + LeftWidth;
        }
        else if (n == 1)
        {
            OneWidth = Width * ((2 * m + 1) / 7.0f) + LeftWidth;
        }
        else if (n == 2)
        {
            OneWidth = Width * ((2 * m) / 7.0f) + LeftWidth;
        }
        else if (n == 3)
        {
            OneWidth = Width * ((2 * (m - 1) + 1) / 7.0f) + LeftWidth;
        }
        Debug.Log("--------" + n + "--///--" + m + " ---- " + OneWidth);
    }
}
