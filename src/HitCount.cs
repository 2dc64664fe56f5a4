using UnityEngine;
using UnityEngine.UI;

public class HitCount : MonoBehaviour
{
    int hitcount;
    Text HitCountText;
    // Start is called before the first frame update
    void Start()
    {
        HitCountText = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Reads the static hit count from Pad every frame, so it always shows the latest value.
        hitcount = Pad.hit;
        HitCountText.text = "Hit : " + hitcount.ToString();
    }
}
