using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Matches this background's size to the option canvas once, at start.
/// </summary>
public class ResizeOptionBackground : MonoBehaviour
{
    [SerializeField]
    RectTransform optionCanvas;
    RectTransform thisRect;
    // Start is called before the first frame update
    void Start()
    {
        thisRect = GetComponent<RectTransform>();
        thisRect.sizeDelta = optionCanvas.sizeDelta;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
