/*
 * Places a translucent guide bar on the local player's racket. Start finds the racket by tag
 * depending on whether this client is master, then tints the guide blue for master and red for
 * guest. set_position parents the guide, waits half a second and sizes it from the paddle type in
 * GameOption_online. IT does a one-time setup that finds the racket by clone name, puts the guide
 * at height 210 and takes its width from the racket's scale or a paddle-size room property.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public class guidparent : MonoBehaviour
{
    bool Guide_flag = false;
    GameObject Rac;
    Vector3 MeScale;
    /// <summary>
    /// r is the guide width for paddle size 1 in IT; lossy_y is the world y height set_position
    /// gives the guide.
    /// </summary>
    const float r = 30;
    const float lossy_y = 2.8f;

    void Awake()
    {
    }

    void Start()
    {
        if (PhotonNetwork.isMasterClient)
        {
            Rac = GameObject.FindGameObjectWithTag("MyRacket");
            StartCoroutine(set_position(true));
            GetComponent<Renderer>().material.color = new Color(0.1764706f, 0.6f, 1.0f, 0.27450982f);
        }

        else
        {
            Rac = GameObject.FindGameObjectWithTag("EnemyRacket");
            StartCoroutine(set_position(false));
            GetComponent<Renderer>().material.color = new Color(1.0f, 0.24705882f, 0.1764706f, 0.27450982f);
        }

    }

    /// <summary>
    /// プレイヤーのパドル選択で変わるガイド位置の計算
    /// </summary>
    System.Collections.IEnumerator set_position(bool master)
    {
        // Parenting before the wait makes the guide follow the racket during the half second.
        transform.parent = Rac.transform;
        yield return new WaitForSeconds(0.5f);
        GameOption_online GOO = GameObject.FindObjectOfType<GameOption_online>();
        // MeScale keeps the local scale before any resizing, and IT reuses its y and z.
        MeScale = this.transform.localScale;

        if (master) {
            if(GOO.pt_m == 1)
            {
                this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                this.transform.localEulerAngles = new Vector3(0, 0, 0);
                // With no rotation in the chain, up is the parents' combined y scale, and local y
                // = lossy_y / up gives world height 2.8; a parent y scale of 4 gives local y 0.7.
                // Because up cancels the first local y, this branch and the other differ only in x
                // scale, 1 versus 2.
                float up = this.transform.lossyScale.y/this.transform.localScale.y;
                this.transform.localScale = new Vector3(this.transform.localScale.x, lossy_y / up, this.transform.localScale.z);
                Vector3 parentposition = this.transform.parent.position;
                this.transform.localPosition = new Vector3(0, 0, 0);
                Vector3 childposition = this.transform.position;
                // At local position zero the guide sits on the racket, so subtracting the racket's
                // z leaves it at the racket's x and y with world z 0.
                this.transform.position = new Vector3(childposition.x, childposition.y, childposition.z-parentposition.z);
            }
            else
            {
                float setvalue = 10.0f;
                this.transform.localScale = new Vector3(2.0f, (setvalue * 2.0f), 1.0f);
                this.transform.localEulerAngles = new Vector3(0, 0, 0);
                float up = this.transform.lossyScale.y / this.transform.localScale.y; 
                this.transform.localScale = new Vector3(this.transform.localScale.x, lossy_y / up, this.transform.localScale.z);


                Vector3 parentposition = this.transform.parent.position;
                this.transform.localPosition = new Vector3(0, 0, 0);
                Vector3 childposition = this.transform.position;
                this.transform.position = new Vector3(childposition.x, childposition.y, childposition.z - parentposition.z);
            }
        }

        else
        {
            // The guest path repeats the same sizing and placement, chosen by pt_g instead of
            // pt_m.
            if (GOO.pt_g == 1)
            {
                this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                this.transform.localEulerAngles = new Vector3(0, 0, 0);
                float up = this.transform.lossyScale.y / this.transform.localScale.y;
                this.transform.localScale = new Vector3(this.transform.localScale.x, lossy_y / up, this.transform.localScale.z);
                Vector3 parentposition = this.transform.parent.position;
                this.transform.localPosition = new Vector3(0, 0, 0);
                Vector3 childposition = this.transform.position;
                this.transform.position = new Vector3(childposition.x, childposition.y, childposition.z - parentposition.z);
            }

            else
            {
                float setvalue = 10.0f;
                this.transform.localScale = new Vector3(2.0f, (setvalue * 2.0f), 1.0f);
                this.transform.localEulerAngles = new Vector3(0, 0, 0);
                float up = this.transform.lossyScale.y / this.transform.localScale.y;
                this.transform.localScale = new Vector3(this.transform.localScale.x, lossy_y / up, this.transform.localScale.z);


                Vector3 parentposition = this.transform.parent.position;
                this.transform.localPosition = new Vector3(0, 0, 0);
                Vector3 childposition = this.transform.position;
                this.transform.position = new Vector3(childposition.x, childposition.y, childposition.z - parentposition.z);
            }
        }
    }

    /// <summary>
    /// ガイドの動き
    /// </summary>
    private void IT()
    {
        ExitGames.Client.Photon.Hashtable CustomProperties = PhotonNetwork.room.CustomProperties;

        // Guide_flag lets the body run once; later calls change nothing.
        if (!Guide_flag)
        {
            if (PhotonNetwork.player.IsMasterClient)
            {
                if (PhotonManager.V)
                {
                    Rac = GameObject.Find("MyRacket(Clone)");
                    // Position is set before parenting, and assigning transform.parent keeps the
                    // world position, so the guide stays at y 210, z -2.
                    transform.position = new Vector3(Rac.transform.position.x, 210, -2);
                    transform.localScale = new Vector3(Rac.transform.localScale.x, MeScale.y, MeScale.z);
                    transform.parent = Rac.transform;
                }
                else
                {
                    Rac = GameObject.Find("AirHockeyPad_Master(Clone)");
                    transform.position = new Vector3(Rac.transform.position.x, 210, 8);
                    CustomProperties.TryGetValue("MasterPaddleSize", out object result);
                    // The property must hold an int, since the unboxing cast fails on null or
                    // another type; sizes 0, 1 and 2 give widths 22.5, 30 and 37.5.
                    float resultScale = r * (0.75f + (int)result * 0.25f);
                    transform.localScale = new Vector3(resultScale, MeScale.y, MeScale.z);
                    transform.parent = Rac.transform;
                }
                GetComponent<Renderer>().material.color = new Color(0.1764706f, 0.6f, 1.0f, 0.27450982f);
            }
            else
            {
                if (PhotonManager.A)
                {
                    Rac = GameObject.Find("EnemyRacket(Clone)");
                    transform.position = new Vector3(Rac.transform.position.x, 210, -2);
                    transform.localScale = new Vector3(Rac.transform.localScale.x, MeScale.y, MeScale.z);
                    transform.parent = Rac.transform;
                }
                else
                {
                    Rac = GameObject.Find("AirHockeyPad_Guest(Clone)");
                    transform.position = new Vector3(Rac.transform.position.x, 210, 8);
                    // The guest width uses the same formula with "GuestPaddleSize".
                    CustomProperties.TryGetValue("GuestPaddleSize", out object result);
                    float resultScale = r * (0.75f + (int)result * 0.25f);
                    transform.localScale = new Vector3(resultScale, MeScale.y, MeScale.z);
                    transform.parent = Rac.transform;
                }
                GetComponent<Renderer>().material.color = new Color(1.0f, 0.24705882f, 0.1764706f, 0.27450982f);
            }
            Guide_flag = true;
        }
    }
}
