/*
 * Fills one room panel: texts for the room, master and guest names, and six images, three per
 * side, each taken from its own sprite set by index.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.UI;

public class RoomSetting : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI [] texts;
    [SerializeField] Image[] images;
    [SerializeField] Sprite[] sprites_con;
    [SerializeField] Sprite[] sprites_type;
    [SerializeField] Sprite[] sprites_size;

    void Start()
    {
        
    }

    public void Setting_Text(string [] data)
    {
        //空白なら-1卓なら１、タイトルなら0にすると上手くいきそうだから、まずは初期化から
        for (int i = 0; i < data.Length; i++)
        {
            // Copies each string to the text at the same index; data must not be longer than
            // texts.
            texts[i].text = data[i];
        }
        //それぞれの場所をこれで形成する
    }
    public void Setting_Image(bool Master, int [] data)
    {
        // Master writes images 0 to 2 and guest 3 to 5; i % 3 picks the sprite set and the data
        // entry. For guest data {3, 2, 3}: images[3] = sprites_con[3], images[4] =
        // sprites_type[2], images[5] = sprites_size[3].
        int SetNum;
        if (Master)
        {
            SetNum = 0;//012
        }
        else
        {
            SetNum = 3;//345
        }
        for (int i = SetNum; i < SetNum + data.Length; i++)
        {
            if(i % 3 == 0)
            {
                images[i].sprite = sprites_con[data[i%3]];
            }
            if (i % 3 == 1)
            {
                images[i].sprite = sprites_type[data[i % 3]];
            }
            if (i % 3 == 2)
            {
                images[i].sprite = sprites_size[data[i % 3]];
            }
        }
    }
}
