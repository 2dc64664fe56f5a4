using UnityEngine;

public class Sample : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // Applied once in Force mode, so the push of (-200,-100,0) lasts a single physics step,
        // scaled by that step's time and the body's mass.
        GetComponent<Rigidbody>().AddForce(new Vector3(-2, -1, 0) * 100);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
