/*
 * Goal zone on this player's side. Start colours it blue when master_flag is set in the Inspector
 * and red otherwise. ScoreManager awards a point through Systems.Score_Upper(false), and
 * MakeParticle spawns a networked effect that D destroys four seconds later.
 */
using UnityEngine;

public class MyOutZone : MonoBehaviour
{
    [SerializeField] private bool master_flag = false;

    PhotonView _pv;
    /// <summary>
    /// pat holds only the latest effect, so D destroys whichever effect pat refers to when it runs.
    /// </summary>
    GameObject pat;
    AudioSource PadCreate;
    bool start_flag;

    Systems systems;
    // Start is called before the first frame update
    void Start()
    {
        systems = FindObjectOfType<Systems>();
        if (master_flag) {
            GetComponent<Renderer>().material.color = new Color(0.45882353f, 0.45882353f, 1f);
        }
        else
        {
            GetComponent<Renderer>().material.color = new Color(1f, 0.45882353f, 0.45882353f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Pad")
        {
        }
    }

    public void ReStart_Game()
    {
        Start();
    }

    /// <summary>
    /// 自分側の得点計算
    /// </summary>
    public void ScoreManager()
    {
        systems.Score_Upper(false); //得点計算
    }

    void D()
    {
        PhotonNetwork.Destroy(pat);
    }

    void MakeParticle()
    {
        pat = PhotonNetwork.Instantiate("PadInstanseParticle", new Vector3(0, 210, 0), Quaternion.Euler(0, 0, 0), 0);
        PadCreate.Play();
        Invoke("D", 4f);
    }
}
