using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TitleTextMaking : MonoBehaviour
{
    public GameObject[] Texts;
    public TMP_Text[] texts;
    int i;
    
    // Start is called before the first frame update
    void Start()
    {
        i = 0;
        // texts must be at least as long as Texts, and both need at least three entries.
        while (i < Texts.Length)
        {
            // Every Texts entry must carry a TMP_Text.
            texts[i] = Texts[i].GetComponent<TMP_Text>();
            i++;
        }

        texts[0].text = "Eye\nMotion\nTraining";
        texts[1].text = "Game XX";
        texts[2].text = "build 03 Jul , 2019";
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
