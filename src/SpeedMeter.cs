using UnityEngine;
using TMPro;

/// <summary>
/// Adds one speed icon each time Pad.hit changes, stacked 20 units higher per hit counted before
/// the change.
/// </summary>
public class SpeedMeter : MonoBehaviour
{
    GameObject Speed;

    public GameObject SpeedImage;

    int hits;

    // Start is called before the first frame update
    void Start()
    {
        hits = 0;

        Speed = Instantiate(SpeedImage, new Vector3(0, 20 * hits, 0), Quaternion.Euler(0f, 0.0f, 0.0f));
        Speed.transform.SetParent(this.transform, false);
    }

    void Update()
    {
        if (hits != Pad.hit)
        {
            
            // Every icon is parented to the meter, so the reset below removes them all.
            Speed = Instantiate(SpeedImage, new Vector3(0, 20 * hits, 0), Quaternion.Euler(0f, 0.0f, 0.0f));
            Speed.transform.SetParent(this.transform, false);
            hits = Pad.hit;
        }
        if(Pad.hit == 0)
        {
            foreach (Transform icon in transform) Destroy(icon.gameObject);
        }
    }
}
