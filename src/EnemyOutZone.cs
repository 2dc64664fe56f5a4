/*
 * Handles the puck reaching the opponent's goal zone. A "Pad" hit adds a point through Systems,
 * spawns a networked particle effect at (0, 210, 0) and plays this object's AudioSource. It also
 * schedules that effect's removal four seconds later, while Start tints the zone red and caches
 * its components.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using System.Collections.Generic;

public class EnemyOutZone : MonoBehaviour
{
    GameObject pat;
    /// <summary>
    /// Each D call dequeues one effect, and every delay is the same 4 seconds, so overlapping
    /// effects are destroyed oldest first.
    /// </summary>
    Queue<GameObject> pats = new Queue<GameObject>();
    AudioSource PadCreate;
    Systems systems;
    // Start is called before the first frame update
    void Start()
    {
        systems = FindObjectOfType<Systems>();
        GetComponent<Renderer>().material.color = new Color(1f, 0.45882353f, 0.45882353f);
        PadCreate = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "BounsPads")
        {
            return;
        }
        else if (collision.gameObject.tag == "Pad")
        {
            ScoreManager();
            pat = PhotonNetwork.Instantiate("PadInstanseParticle", new Vector3(0, 210, 0), Quaternion.Euler(0, 0, 0), 0);
            pats.Enqueue(pat);
            PadCreate.Play();
            Invoke("D", 4f);
        }
    }

    public void ReStart_Game()
    {
        Start();
    }

    /// <summary>
    /// 相手（うち）の得点計算
    /// </summary>
    public void ScoreManager()
    {
        systems.Score_Upper(true); //得点計算
    }

    void D()
    {
        PhotonNetwork.Destroy(pats.Dequeue());
    }
}
