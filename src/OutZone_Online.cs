/*
 * Colours this goal zone blue or red by Master_flag, like the local version. When a "Pad" hits,
 * only the master client plays sound 2 and starts GameOption_online.ScoreCount, so one point is
 * counted per goal.
 */
using UnityEngine;

public class OutZone_Online : MonoBehaviour
{
    //M or E
    [SerializeField]
        private bool Master_flag;

    private GameOption_online go_o;

    void Start()
    {
        go_o = FindObjectOfType<GameOption_online>();
        if(Master_flag)
        {
            GetComponent<Renderer>().material.color = new Color(117f/255f,117f/255f,1f,1f);
        }
        else GetComponent<Renderer>().material.color = new Color(1f,117f/255f,117f/255f,1f);

    }

    void OnCollisionEnter(Collision collision)
    {
        if(PhotonNetwork.isMasterClient && collision.gameObject.tag == "Pad")
        {
            SeManager_Local.PlayOneShot(2,1.0f);
                StartCoroutine(go_o.ScoreCount(Master_flag,collision.gameObject));
        }
    }
}
