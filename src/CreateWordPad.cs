/*
 * Builds an on-screen keyboard at startup by creating one key per letter, two arrow keys and an
 * enter key under a shared parent, and can later bring that keyboard to the front and show it.
 * Each letter key gets a lower-case and an upper-case string taken from the same array index. It
 * is placed in one of three staggered rows and added to PlayerNameManager.WordPadList, which is
 * how the up-arrow key later reaches every letter key. The created keys handle their own input;
 * this component only lays them out and sets what each key holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateWordPad : MonoBehaviour
{
        [SerializeField]
        GameObject wordPadParent;
        [SerializeField]
        GameObject wordPad;
        [SerializeField]
        GameObject spetialPad;
        [SerializeField]
        GameObject enterPad;

        [SerializeField]
        Sprite upArrowImage;
        [SerializeField]
        Sprite leftArrowImage;
        [SerializeField]
        Sprite enterArrowImage;

        [SerializeField]
        GameObject canvas;

        /// <summary>
        /// Both arrays are read with the same index, so they must stay the same length and aligned;
        /// the first 10 entries fill the top row, the next 9 the middle row and the last 8 the
        /// bottom row.
        /// </summary>
        string[] firstWords = {
                "q", "w", "e", "r", "t", "y", "u", "i", "o", "p",
                "a", "s", "d", "f", "g", "h", "j", "k", "l",
                "z", "x", "c", "v", "b", "n", "m", "."
        };
        string[] secondWords = {
                "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P",
                "A", "S", "D", "F", "G", "H", "J", "K", "L",
                "Z", "X", "C", "V", "B", "N", "M", "-"
        };

        /// <summary>
        /// Local-space layout in canvas units: each row starts at its own x and steps 80 to the
        /// right, and rows step 90 down from y -30.
        /// </summary>
        const float START_FX = -410;
        const float START_SX = -350;
        const float START_TX = -290;
        const float SPACE_X = 80;
        const float START_Y = -30;
        const float SPACE_Y = -90;
        const int FIRSTLINE = 10;
        const int SECONDLINE = 9;
        const int THIRDLINE = 8;



        void Start()
        {
                CreateKeyBoard();
        }

        void Update()
        {

        }

        void CreateKeyBoard()
        {
                for (int i = 0; i < firstWords.Length; i++)
                {
                        // Assigning transform.parent keeps the world position, so scale, rotation
                        // and local position are all overwritten afterwards to fit the parent.
                        GameObject wordPanel = Instantiate(wordPad, Vector3.zero, Quaternion.identity);
                        wordPanel.GetComponent<WordPanelController>().thisFirstWord = firstWords[i];
                        wordPanel.GetComponent<WordPanelController>().thisSecondWord = secondWords[i];
                        wordPanel.transform.parent = wordPadParent.transform;
                        wordPanel.transform.localScale = new Vector3(1, 1, 1);
                        wordPanel.transform.rotation = wordPadParent.transform.rotation;


                        float line_x = START_FX;
                        float line_y = START_Y;
                        int line_count = FIRSTLINE;
                        int count = i;
                        // The index picks the row, e.g. i = 12 ("d") gives count 2, x = -350 +
                        // 80*2 = -190, y = -30 - 90 = -120; i = 26 (".") gives count 7, x = -290 +
                        // 560 = 270, y = -210.
                        if (i > 9 && i < 19)
                        {
                                line_x = START_SX;
                                line_y += SPACE_Y;
                                count = i - FIRSTLINE;
                                line_count = SECONDLINE;
                        }
                        else if (i >= 19)
                        {
                                line_x = START_TX;
                                line_y += (SPACE_Y*2);
                                count = i - 19;
                                line_count = THIRDLINE;
                        }

                        // With these arrays count is always below line_count, so the modulo leaves
                        // it unchanged.
                        wordPanel.transform.localPosition = new Vector3(
                            (line_x + (SPACE_X*(count%line_count))), line_y, 0
                            );


                        // The list is created in PlayerNameManager.Awake, and this runs from
                        // Start, after Awake of the objects loaded with the scene.
                        PlayerNameManager.WordPadList.Add(wordPanel);

                }

                // j = 0 becomes the left-arrow key to the right of the top row, which removes the
                // last entered letter; j = 1 becomes the up-arrow key to the left of the bottom
                // row, which swaps case on every letter key.
                for (int j = 0; j < 2; j++)
                {
                        GameObject spetialPanel = Instantiate(spetialPad, Vector3.zero, Quaternion.identity);
                        spetialPanel.transform.parent = wordPadParent.transform;
                        spetialPanel.transform.localScale = new Vector3(1, 1, 1);
                        spetialPanel.transform.rotation = wordPadParent.transform.rotation;

                        if (j == 0)
                        {
                                // The prefab needs a child named ArrowImage that has an Image
                                // component; otherwise Find returns null and this line throws.
                                spetialPanel.transform.Find("ArrowImage").GetComponent<Image>().sprite = leftArrowImage;
                                spetialPanel.GetComponent<SpetialPanelController>().key = "LeftArrow";
                                spetialPanel.transform.localPosition = new Vector3(420, START_Y, 0);
                        }else if(j == 1){
                                spetialPanel.transform.Find("ArrowImage").GetComponent<Image>().sprite = upArrowImage;
                                spetialPanel.GetComponent<SpetialPanelController>().key = "UpArrow";
                                spetialPanel.transform.localPosition = new Vector3(-400, -210, 0);
                        }
                }

                GameObject enter = Instantiate(enterPad, Vector3.zero, Quaternion.identity);
                enter.transform.parent = wordPadParent.transform;
                enter.transform.localScale = new Vector3(1, 1, 1);
                // The key must be exactly "Enter" for EnterPanelController.Clicked to save the
                // name and hide the keyboard.
                enter.transform.Find("ArrowImage").GetComponent<Image>().sprite = enterArrowImage;
                enter.GetComponent<EnterPanelController>().key = "Enter";
                enter.transform.localPosition = new Vector3(410, -165, 0);
                enter.transform.rotation = wordPadParent.transform.rotation;

        }

        public void ClickedEnabledBtn()
        {
                // Moving the parent to the last sibling makes Unity UI draw it over its siblings
                // before it is shown.
                wordPadParent.transform.SetAsLastSibling();
                wordPadParent.SetActive(true);
        }

}
