using UnityEngine;

/// <summary>
/// Bobs a UI arrow upward and narrows its width on the same sine beat.
/// </summary>
public class HoppinArrow : MonoBehaviour
{
    const float
        TIMESCALE = 2.0f,
        POSRANGE = 10.0f,
        SCALERANGE = 30.0f;

    float time = 0.0f;

    Transform thisTransform;

    RectTransform thisRectTransform;

    Vector3
        thisPos,
        originPos,
        thisScale,
        originScale;

    // Start is called before the first frame update
    void Start()
    {
        thisTransform = GetComponent<Transform>();
        thisRectTransform = GetComponent<RectTransform>();

        thisPos = thisTransform.localPosition;
        thisScale = thisRectTransform.sizeDelta;

        originPos = thisPos;
        originScale = thisScale;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime * TIMESCALE;
        
        // Taking the absolute value makes a bounce that never drops below the start; the period is
        // pi / 2 ≈ 1.57 s at TIMESCALE 2.
        float sinTmp = Mathf.Sin(time) * POSRANGE;
        float scaleTmp = Mathf.Sin(time) * SCALERANGE;

        if(sinTmp < 0.0f)
        {
            sinTmp *= -1.0f;
        }

        if(scaleTmp < 0.0f)
        {
            scaleTmp *= -1.0f;
        }

        thisPos = new Vector3(originPos.x, sinTmp + originPos.y, originPos.z);
        // Width is narrowest, 30 less than the original, at the bottom of the bounce and back to
        // full at the peak.
        thisScale = new Vector2(originScale.x - (SCALERANGE - scaleTmp), originScale.y);

        thisTransform.localPosition = thisPos;
        thisRectTransform.sizeDelta = thisScale;

        Debug.Log("INM : " + sinTmp);
    }

    /// <summary>
    /// Re-reads the start position on each enable, less the bounce height left from the last frame,
    /// so a moved arrow bobs from its new place; time is not reset.
    /// </summary>
    private void OnEnable()
    {
        thisTransform = GetComponent<Transform>();
        thisPos = thisTransform.localPosition;

        originPos = new Vector3(thisPos.x, thisPos.y - Mathf.Abs(Mathf.Sin(time)) * POSRANGE, thisPos.z);
    }
}
