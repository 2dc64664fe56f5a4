/*
 * Deactivates this object when it collides with an object tagged MyOutZone or EnemyOutZone; the
 * empty Start and Update do nothing.
 */
using UnityEngine;

public class BounsPadsScore : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }


    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "MyOutZone")
        {
            gameObject.SetActive(false);
        }
        if (collision.gameObject.tag == "EnemyOutZone")
        {
            gameObject.SetActive(false);
        }
    }
}
