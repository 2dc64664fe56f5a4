/*
 * Holds the name being typed as a static list of one-character strings, alongside the static list
 * of letter keys; both lists are rebuilt on each Awake. Awake fills the name list from the saved
 * "PlayerName" value. Update rewrites the input text whenever the list's length has changed.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PlayerNameManager : MonoBehaviour
{
        const string NAMEKEY = "PlayerName";
        public static List<string> NameList;
        public static List<GameObject> WordPadList;
        [SerializeField]
        TMP_Text playerNameText;
        [SerializeField]
        TMP_Text InputNameText;

        int count;

        void Awake(){
                NameList = new List<string>();
                WordPadList = new List<GameObject>();
                string loadName = BayatGames.SaveGameFree.SaveGame.Load<string>(NAMEKEY, "");
                playerNameText.text = loadName;
                InputNameText.text = loadName;
                for (int i = 0; i < loadName.Length; i++)
                {
                        // Splits the saved name into one-letter entries so backspace can remove
                        // the last one, e.g. "Ann" becomes ["A","n","n"].
                        NameList.Add(loadName.Substring(i, 1));
                }
                count = NameList.Count;
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
                // The text is rebuilt only when the length differs from the last one seen, and
                // every add or remove made by the keyboard keys changes it.
                if (count != NameList.Count)
                {         
                    string addText = "";       
                    foreach(string s in NameList)
                    {
                        addText += s;
                    }
                        InputNameText.text = addText;
                        count = NameList.Count;
                }
        }

}
