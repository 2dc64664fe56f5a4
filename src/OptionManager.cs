/*
 * Loads the saved paddle options in Start, applies each one to its buttons, then wires the option
 * tabs, the reset dialog, the background and puck colour buttons and the player image buttons.
 * Each choice is written straight back to SaveGame and also kept in public static fields, such as
 * PackColor, which Pad_Local reads when a puck starts. A selected racket button is shown with a
 * white tint and the others with grey. Selected colour and image buttons are scaled to 1.2 and the
 * others to 1.0.
 */
using UnityEngine;
using UnityEngine.UI;
using BayatGames.SaveGameFree;

public class OptionManager : MonoBehaviour
{
    /// <summary>
    /// These strings are the SaveGame keys, so renaming one makes the next load miss the value
    /// saved under the old key.
    /// </summary>
    private const string pc_m_s = "PADDLECONTROL_MASTER";
    private const string pt_m_s = "PADDLETYPE_MASTER";
    private const string ps_m_s = "PADDLESIZE_MASTER";
    private const string bgc = "BACKGROUND_COLOR_2";
    private const string pc = "PACK_COLOR_1";
    private const string pi = "PlayerImage";

    /// <summary>
    /// Static fields belong to the class, not to this component, so other scripts can read them
    /// without a reference to the options screen.
    /// </summary>
    public static int RacketType = 0;
    public static int RacketForm_num = 0;
    public static int RackeSize_num = 1;
    /// <summary>
    /// Set only inside RacketSize, as 0.75 plus 0.25 per size index.
    /// </summary>
    public static float racketsize_value;

    public static Color BackGroundColor;
    public static Color PackColor;
    public static Sprite PlayerImageSprite;

    [SerializeField]
    public Image[] image_rac_button;
    [SerializeField]
    public Image[] RacketFormButton;
    [SerializeField]
    public Image[] RackeSizeButton;
    [SerializeField]
    private AudioSource SelectSE;
    [SerializeField]
    private Button[] OptionTab_Button;
    [SerializeField]
    private GameObject[] OptionTab_Panel;
    [SerializeField]
    private Button defalt_Button;
    [SerializeField]
    private GameObject defalt_dialog_Panel;
    [SerializeField]
    private Button[] backGround_button;
    [SerializeField]
    private Button[] Pack_button;
    [SerializeField]
    private Button[] playerImageButton;
    [SerializeField]
    private Image prevPlayerImage;

    /// <summary>
    /// Scale for the chosen colour or image button, 20% larger in x and y; off_scale restores
    /// normal size.
    /// </summary>
    private Vector3 on_scale = new Vector3(1.2f,1.2f,1f);
    private Vector3 off_scale = new Vector3(1f,1f,1f);

    void Start()
    {
        // The loads come first because the three calls below save their argument again, so they
        // rewrite the loaded values unchanged.
        RacketType = SaveGame.Load<int>(pc_m_s);
        RacketForm_num = SaveGame.Load<int>(pt_m_s);
        // The field's initial value of 1 is replaced here by whatever SaveGame returns.
        RackeSize_num = SaveGame.Load<int>(ps_m_s);
        RacketType_Button(RacketType);
        RacketForm(RacketForm_num);
        RacketSize(RackeSize_num);
        TabButton_Init();
        DefaltButton_Init();
        Init_BackGroundButton();
        Init_PackButton();
        Init_PlayerImage();
    }

    /// <summary>
    /// Stores and saves num, then tints button num white and every other racket type button grey; a
    /// num outside the array leaves all of them grey.
    /// </summary>
    public void RacketType_Button(int num)
    {
        RacketType = num;
        SaveGame.Save<int>(pc_m_s,num);
        for(int i = 0; i < image_rac_button.Length; i++)
        {
            if(i == num)
            {
                image_rac_button[i].color = new Color(1f,1f,1f,1f);
            }
            else
            {
                image_rac_button[i].color = new Color(0.4f,0.4f,0.4f,1f);
            }
        }
    }

    /// <summary>
    /// Only 1 is treated as a distinct form; any other value falls through to form 0, and the
    /// stored number is normalised to 0 or 1 before saving. Needs at least two entries in
    /// RacketFormButton.
    /// </summary>
    public void RacketForm(int num)
    {
        if(num == 1)
        {
            RacketFormButton[1].color = new Color(1f,1f,1f,1f);
            RacketFormButton[0].color = new Color(0.4f,0.4f,0.4f,1f);
            // Both PhotonManager flags follow the form: true for form 1, false otherwise.
            PhotonManager.A = true;
            PhotonManager.V = true;
            RacketForm_num = 1;
        }
        else
        {
            RacketFormButton[0].color = new Color(1f,1f,1f,1f);
            RacketFormButton[1].color = new Color(0.4f,0.4f,0.4f,1f);
            PhotonManager.A = false;
            PhotonManager.V = false;
            RacketForm_num = 0;
        }
        SaveGame.Save<int>(pt_m_s,RacketForm_num);
    }

    /// <summary>
    /// Saves num even when it is outside the button array. In that case no button is white and
    /// racketsize_value keeps its previous value.
    /// </summary>
    public void RacketSize(int num)
    {
        RackeSize_num = num;
        SaveGame.Save<int>(ps_m_s,num);
        for(int i = 0; i < RackeSizeButton.Length; i++)
        {
            if(i == num)
            {
                // Index 0 gives 0.75, 1 gives 1.0, and 2 gives 1.25.
                racketsize_value = 0.75f + num*0.25f;
                RackeSizeButton[i].color = new Color(1f,1f,1f,1f);
            }
            else
            {
                RackeSizeButton[i].color = new Color(0.4f,0.4f,0.4f,1f);
            }
        }
    }

    /// <summary>
    /// Gives each tab button a listener that shows only its own panel, then opens the starting tab.
    /// </summary>
    private void TabButton_Init()
    {
        Color on_color = new Color(0f,0f,0f);
        Color off_color = new Color(0.75f,0.75f,0.75f);
        for(int i = 0; i < OptionTab_Button.Length; i++)
        {
            // A per-iteration copy of i is needed because the lambda captures the variable.
            // Captured i would be the loop's final value, the same for every listener.
            int _k = i;
            OptionTab_Button[i].onClick.AddListener(() =>
            {
                // The loop runs over the panel count but also indexes OptionTab_Button, so there
                // must be at least as many buttons as panels.
                for(int j = 0; j < OptionTab_Panel.Length; j++)
                {
                    if(j == _k)
                    {
                        OptionTab_Button[j].GetComponent<Image>().color = on_color;
                        OptionTab_Panel[j].SetActive(true);
                    }
                    else
                    {
                        OptionTab_Button[j].GetComponent<Image>().color = off_color;
                        OptionTab_Panel[j].SetActive(false);
                    }
                }
                Debug.Log("_k:" + _k);
                SelectSE.Play();
            });
        }
        // Index 1, the second tab, is the one shown when the screen opens.
        int firstTab = 1;
        for(int i = 0; i < OptionTab_Panel.Length; i++)
        {
            if(i == firstTab)
            {
                OptionTab_Button[i].GetComponent<Image>().color = on_color;
                OptionTab_Panel[i].SetActive(true);
            }
            else
            {
                OptionTab_Button[i].GetComponent<Image>().color = off_color;
                OptionTab_Panel[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The default button only opens a confirmation dialog; resetting happens from the dialog's
    /// second button.
    /// </summary>
    private void DefaltButton_Init()
    {
        defalt_Button.onClick.AddListener(() =>
        {
            defalt_dialog_Panel.SetActive(true);
            SelectSE.Play();
        });
        // Passing true also finds buttons on inactive objects, so they are found while the dialog
        // is hidden. Hierarchy order decides the roles: the first button cancels and the second
        // resets.
        Button[] dialogButtons = defalt_dialog_Panel.GetComponentsInChildren<Button>(true);
        dialogButtons[0].onClick.AddListener(() =>
        {
            defalt_dialog_Panel.SetActive(false);
            SelectSE.Play();
        });
        dialogButtons[1].onClick.AddListener(() =>
        {
            Reset_of_Number();
            defalt_dialog_Panel.SetActive(false);
            SelectSE.Play();
        });
    }

    /// <summary>
    /// Restores background choice 0 and puck colour choice 2. Each goes through its ColorSelect
    /// method, so the colour field and the saved index change too. Racket settings are not touched.
    /// </summary>
    private void Reset_of_Number()
    {
        int selected = 0;
        for(int i = 0; i < backGround_button.Length; i++)
        {
            if(i == selected)
            {
                backGround_button[i].gameObject.transform.localScale = on_scale;
                ColorSelect_BackGroundButton(selected);
            }
            else
            {
                backGround_button[i].gameObject.transform.localScale = off_scale;
            }
        }
        // The same local is reused for the puck buttons; 2 matches the default that
        // Init_PackButton loads.
        selected = 2;
        for(int i = 0; i < Pack_button.Length; i++)
        {
            if(i == selected)
            {
                Pack_button[i].gameObject.transform.localScale = on_scale;
                ColorSelect_PackButton(selected);
            }
            else
            {
                Pack_button[i].gameObject.transform.localScale = off_scale;
            }
        }
    }

    /// <summary>
    /// Adds a click handler to every background button, then marks the saved choice, falling back
    /// to 1 when nothing is stored.
    /// </summary>
    private void Init_BackGroundButton()
    {
        for(int i = 0; i < backGround_button.Length; i++)
        {
            int k = i;
            backGround_button[i].onClick.AddListener(() =>
            {
                for(int j = 0; j < backGround_button.Length; j++)
                {
                    if(j == k)
                    {
                        backGround_button[j].gameObject.transform.localScale = on_scale;
                        ColorSelect_BackGroundButton(k);
                    }
                    else
                    {
                        backGround_button[j].gameObject.transform.localScale = off_scale;
                    }
                }
                SelectSE.Play();
            });
        }
        // Default 1 selects the black background when no choice has been saved.
        int saved = SaveGame.Load<int>(bgc,1);
        for(int i = 0; i < backGround_button.Length; i++)
        {
            if(i == saved)
            {
                backGround_button[i].gameObject.transform.localScale = on_scale;
                ColorSelect_BackGroundButton(saved);
            }
            else
            {
                backGround_button[i].gameObject.transform.localScale = off_scale;
            }
        }
    }

    /// <summary>
    /// Sets BackGroundColor from a fixed colour for choices 0 to 2, or from the palette for 3, then
    /// saves num. Any other number leaves the colour unchanged but is still saved.
    /// </summary>
    public void ColorSelect_BackGroundButton(int num)
    {
        switch(num)
        {
            case 0:
                BackGroundColor = new Color(1f,1f,1f);
                break;
            case 1:
                BackGroundColor = new Color(0f,0f,0f);
                break;
            case 2:
                BackGroundColor = new Color(0.28235295f,0.6901961f,0.2627451f);
                break;
            case 3:
                // GameObject.Find only finds active objects, so choice 3 needs the named palette
                // canvas to be active in the scene with a ColorPaletteManager on it.
                BackGroundColor = GameObject.Find("ColoPaletteSetting_Canvas_B").GetComponent<ColorPaletteManager>().SelectedColor();
                break;
        }
        SaveGame.Save<int>(bgc,num);
    }

    /// <summary>
    /// Same pattern as the background buttons, with a stored default of 2.
    /// </summary>
    private void Init_PackButton()
    {
        for(int i = 0; i < Pack_button.Length; i++)
        {
            int k = i;
            Pack_button[i].onClick.AddListener(() =>
            {
                for(int j = 0; j < Pack_button.Length; j++)
                {
                    if(j == k)
                    {
                        Pack_button[j].gameObject.transform.localScale = on_scale;
                        ColorSelect_PackButton(k);
                    }
                    else
                    {
                        Pack_button[j].gameObject.transform.localScale = off_scale;
                    }
                }
                SelectSE.Play();
            });
        }
        // Default 2 selects the third colour when nothing has been saved.
        int saved = SaveGame.Load<int>(pc,2);
        for(int i = 0; i < Pack_button.Length; i++)
        {
            if(i == saved)
            {
                Pack_button[i].gameObject.transform.localScale = on_scale;
                ColorSelect_PackButton(saved);
            }
            else
            {
                Pack_button[i].gameObject.transform.localScale = off_scale;
            }
        }
    }

    /// <summary>
    /// Same as ColorSelect_BackGroundButton, but it writes PackColor, reads the "_P" palette canvas
    /// and uses the puck key.
    /// </summary>
    public void ColorSelect_PackButton(int num)
    {
        switch(num)
        {
            case 0:
                PackColor = new Color(1f,1f,1f);
                break;
            case 1:
                PackColor = new Color(0f,0f,0f);
                break;
            case 2:
                PackColor = new Color(1f,0.90588236f,0f);
                break;
            case 3:
                PackColor = GameObject.Find("ColoPaletteSetting_Canvas_P").GetComponent<ColorPaletteManager>().SelectedColor();
                break;
        }
        SaveGame.Save<int>(pc,num);
    }

    /// <summary>
    /// Uses exactly two buttons: index 0 clears the image, index 1 selects a custom one.
    /// </summary>
    private void Init_PlayerImage()
    {
        // Choosing no image also clears PlayerImageSprite and the preview.
        playerImageButton[0].onClick.AddListener(() =>
        {
            playerImageButton[0].transform.localScale = on_scale;
            playerImageButton[1].transform.localScale = off_scale;
            PlayerImageSprite = null;
            SaveGame.Save<int>(pi,0);
            prevPlayerImage.sprite = null;
            SelectSE.Play();
        });
        // Choice 1 only saves the index and leaves PlayerImageSprite and the preview as they are.
        playerImageButton[1].onClick.AddListener(() =>
        {
            playerImageButton[1].transform.localScale = on_scale;
            playerImageButton[0].transform.localScale = off_scale;
            SaveGame.Save<int>(pi,1);
            SelectSE.Play();
        });
        // Applies the saved choice without playing the sound, so it matches a click apart from the
        // audio.
        int saved = SaveGame.Load<int>(pi,0);
        if(saved == 0)
        {
            playerImageButton[0].transform.localScale = on_scale;
            playerImageButton[1].transform.localScale = off_scale;
            PlayerImageSprite = null;
            prevPlayerImage.sprite = null;
        }
        else
        {
            playerImageButton[1].transform.localScale = on_scale;
            playerImageButton[0].transform.localScale = off_scale;
            PrevImage();
        }
        Debug.Log("NUMNUM::" + saved);
    }

    /// <summary>
    /// Reads the saved choice again rather than the button state, and shows PlayerImageSprite only
    /// when choice 1 is stored; it can be called again to refresh the preview.
    /// </summary>
    public void PrevImage()
    {
        int saved = SaveGame.Load<int>(pi,0);
        if(saved == 0)
        {
            prevPlayerImage.sprite = null;
        }
        else
        {
            prevPlayerImage.sprite = PlayerImageSprite;
        }
        Debug.Log("NUMNUM::" + saved);
    }
}
