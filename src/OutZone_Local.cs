/*
 * Colours this goal zone blue when Master_flag is set and red otherwise. When an object tagged
 * "Pad" hits it, it plays sound 2 and starts GameManager_Local.ScoreCount with the zone's flag and
 * the pad.
 */
using UnityEngine;

public class OutZone_Local : MonoBehaviour
{
    //M or E
    //Local用
    [SerializeField]
        private bool Master_flag;
    
    private GameManager_Local gm_l;
    
    void Start()
    {
        gm_l = FindObjectOfType<GameManager_Local>();
        if(Master_flag)
        {
            GetComponent<Renderer>().material.color = new Color(117f/255f,117f/255f,1f,1f);
        }
        else GetComponent<Renderer>().material.color = new Color(1f,117f/255f,117f/255f,1f);
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "Pad")
        {
            SeManager_Local.PlayOneShot(2,1.0f);
            StartCoroutine(gm_l.ScoreCount(Master_flag,collision.gameObject));
        }
    }
}
