/*
 * Moves the racket this client owns sideways to follow the mouse, keeping y and z fixed and x
 * inside the table edges.
 */
using UnityEngine;

public class EnemyRacket : Photon.MonoBehaviour
{
    float RacketScale = 60f;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //オンライン対戦かつ自身のオブジェクトのみの処理
        if (photonView.isMine)
        {
            RacketMove();
        }
    }

    public void RacketMove()
    {
        Vector3 worldScreenPoint = Camera.main.WorldToScreenPoint(transform.position);
        // Only x comes from the mouse; reusing the racket's own screen y and depth keeps
        // ScreenToWorldPoint on the racket's plane.
        Vector3 screenPoint = new Vector3(Input.mousePosition.x, worldScreenPoint.y, worldScreenPoint.z);
        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(screenPoint);
        worldPoint.y = this.transform.position.y;
        worldPoint.z = this.transform.position.z;

        transform.position = worldPoint;

        Vector3 trans = transform.position;
        // The limit is 144 minus half of RacketScale, so with 60 the centre stays within
        // -114..114; a pointer mapped to x = 130 ends at 114.
        if(trans.x > 144f - RacketScale/2)
        {
            trans.x = 144f - RacketScale / 2;
            transform.position = trans;
        }
        else if (trans.x < -144f + RacketScale/2)
        {
            trans.x = -144f + RacketScale / 2;
            transform.position = trans;
        }
    }
}
