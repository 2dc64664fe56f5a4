/*
 * Lets the player mix a color with three 0–255 sliders, keep swatches of mixed colors, and pick a
 * swatch to load its color back into the sliders. The live color sits in one shared ColorPalette
 * field: the sliders write into it, ChangePaletteImage shows it and saves it as the latest color,
 * and selecting a swatch replaces it with a copy. Awake restores the latest color before it wires
 * the listeners, then rebuilds the swatches from the saved list. OnDestroy writes the swatch list
 * back, so swatches are stored only when this object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BayatGames.SaveGameFree;
using BayatGames.SaveGameFree.Types;
using TMPro;

public class ColorPaletteManager : MonoBehaviour
{
    [SerializeField] AudioSource btnAudioSource;
    /// <summary>
    /// Suffix added to both save keys, so managers with different names keep separate latest colors
    /// and swatch lists.
    /// </summary>
    [SerializeField] string colorPaletteDataName;

    [SerializeField] Image[] ColorPaletteSyncImage;
    /// <summary>
    /// Indexed as red, green, blue, so it needs at least three sliders.
    /// </summary>
    [SerializeField] Slider[] paletteSlider;

    [SerializeField] Image paletteImage;

    [SerializeField] Button paletteColorManagerOpenButton;
    [SerializeField] Button paletteImageSaveButton;
    [SerializeField] Button paletteImageDeleteButton;
    [SerializeField] Button paletteImageOkButton;

    [SerializeField] GameObject attentionPanelObj;

    [SerializeField] Transform paletteImageArrayContentTransform;
    [SerializeField] GameObject paletteImagePrefabObject;

    /// <summary>
    /// Swatches in creation order; this list, not the scene hierarchy, decides what OnDestroy
    /// saves.
    /// </summary>
    List<GameObject> paletteImageObjList;

    ColorPalette colorPalette;

    /// <summary>
    /// The swatch the delete button removes; set only by clicking a swatch.
    /// </summary>
    GameObject selectedPaletteObj;

    const string COLORPALETTE = "color_palette";
    const string LATESTCOLORPALETTE = "latest_color_palette";
    //---Method-------------------------------------
    void Awake()
    {
        // This must run before the slider values are set, because a Slider's default maxValue of 1
        // would clamp a loaded value such as 200 down to 1.
        Init_Slider();
        colorPalette = SaveGame.Load(LATESTCOLORPALETTE + colorPaletteDataName, new ColorPalette());
        paletteImage.color = colorPalette.ReturnColor();

        foreach (Image colorPaletteSyncImage in ColorPaletteSyncImage)
        {
            colorPaletteSyncImage.color = colorPalette.ReturnColor();
        }
        // The listeners are not attached yet, so these assignments move the handles without
        // writing back into colorPalette or saving.
        paletteSlider[0].value = colorPalette.red;
        paletteSlider[1].value = colorPalette.green;
        paletteSlider[2].value = colorPalette.blue;

        Init_SliderComponent();
        Init_ButtonComponent();
        // Rebuilding the swatches passes each one through colorPalette, then puts the latest color
        // loaded above back.
        Init_ColorPaletteArray();
    }

    void Init_Slider()
    {
        foreach (Slider pSlider in paletteSlider)
        {
            pSlider.maxValue = 255;
            pSlider.minValue = 0;
            pSlider.wholeNumbers = true;
        }
    }
    void Init_SliderComponent()
    {
        // Each handler reads its own slider rather than the argument, writes one channel into
        // whatever colorPalette currently holds, and then redraws and saves the whole color.
        paletteSlider[0].onValueChanged.AddListener((float a) => {
            colorPalette.ChangeColor_Red((int)paletteSlider[0].value);
            ChangePaletteImage(colorPalette.ReturnColor());
        });
        paletteSlider[1].onValueChanged.AddListener((float a) => {
            colorPalette.ChangeColor_Green((int)paletteSlider[1].value);
            ChangePaletteImage(colorPalette.ReturnColor());
        });
        paletteSlider[2].onValueChanged.AddListener((float a) => {
            colorPalette.ChangeColor_Blue((int)paletteSlider[2].value);
            ChangePaletteImage(colorPalette.ReturnColor());
        });
    }

    //Button
    void Init_ButtonComponent()
    {
        if (paletteColorManagerOpenButton != null)
        {
            paletteColorManagerOpenButton.onClick.AddListener(() => {
                PaletteColorManagerOpenButton();
                btnAudioSource.PlayOneShot(btnAudioSource.clip);
            });
        }
        paletteImageSaveButton.onClick.AddListener(() =>
        {
            PaletteImageSaveButton();
            btnAudioSource.PlayOneShot(btnAudioSource.clip);
        });
        paletteImageDeleteButton.onClick.AddListener(() =>
        {
            PaletteImageDeleteButton();
            btnAudioSource.PlayOneShot(btnAudioSource.clip);
        });
        paletteImageOkButton.onClick.AddListener(() =>
        {
            PaletteImageOkButton();
            btnAudioSource.PlayOneShot(btnAudioSource.clip);
        });
        // includeInactive is true because the attention panel can be hidden when this runs.
        attentionPanelObj.GetComponentInChildren<Button>(true).onClick.AddListener(() =>
        {
            attentionPanelObj.SetActive(false);
            btnAudioSource.PlayOneShot(btnAudioSource.clip);
        });
        // Stays disabled until a swatch is clicked, because there is nothing to delete before
        // then.
        paletteImageDeleteButton.interactable = false;
    }
    private void PaletteColorManagerOpenButton()
    {
        GetComponent<Canvas>().enabled = true;
    }

    private void PaletteImageSaveButton()
    {
        // Also called by Init_ColorPaletteArray, so it builds a swatch from the current
        // colorPalette rather than from slider input.
        GameObject paletteImageObj = Instantiate<GameObject>(paletteImagePrefabObject);
        // Passing false keeps the prefab's local layout values under the content parent instead of
        // preserving its world position.
        paletteImageObj.transform.SetParent(paletteImageArrayContentTransform, false);
        ColorPaletteImagePrefab cpip = paletteImageObj.GetComponent<ColorPaletteImagePrefab>();
        // Copies the channel values, so later slider changes don't alter the swatch.
        cpip.colorPalette.ChangeColor_All(colorPalette.red, colorPalette.green, colorPalette.blue);
        cpip.thisColorChange();

        paletteImageObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Selecting a swatch copies its color into a new live ColorPalette, so slider edits
            // after this leave the swatch's stored color as it is.
            colorPalette = new ColorPalette(cpip.colorPalette.red, cpip.colorPalette.green, cpip.colorPalette.blue);
            ChangePaletteImage(cpip.colorPalette.ReturnColor());
            // Runs as a coroutine so the slider listeners can be removed while the handles jump to
            // the swatch's values.
            StartCoroutine(ChangeSliderValue(cpip.colorPalette.ReturnValue()));
            selectedPaletteObj = paletteImageObj;

            paletteImageDeleteButton.interactable = true;
            btnAudioSource.PlayOneShot(btnAudioSource.clip);
        });
        paletteImageObjList.Add(paletteImageObj);
    }

    private void PaletteImageDeleteButton()
    {
        if (selectedPaletteObj != null)
        {
            // Removed from the list before Destroy so OnDestroy does not save it.
            paletteImageObjList.Remove(selectedPaletteObj);
            Destroy(selectedPaletteObj);
            paletteImageDeleteButton.interactable = false;
        }
    }

    private void PaletteImageOkButton()
    {
        GetComponent<Canvas>().enabled = false;
    }

    private void Init_ColorPaletteArray()
    {
        paletteImageObjList = new List<GameObject>();
        // Each PaletteImageSaveButton call below reads colorPalette, so it is pointed at each
        // saved entry in turn. For example, a saved list of (255,0,0) and (0,0,255) yields two
        // swatches, and afterwards the latest color is restored.
        ColorPalette latestColorPalette = colorPalette;
        foreach (ColorPalette cp in SaveGame.Load<List<ColorPalette>>(COLORPALETTE + colorPaletteDataName, new List<ColorPalette>()))
        {
            colorPalette = cp;
            PaletteImageSaveButton();
        }
        colorPalette = latestColorPalette;
    }

    private void ChangePaletteImage(Color color)
    {
        paletteImage.color = color;

        // Only the synced images get 0.8 alpha; paletteImage keeps the color as passed.
        color.a = 0.8f;
        foreach (Image colorPaletteSyncImage in ColorPaletteSyncImage)
        {
            colorPaletteSyncImage.color = color;
        }
        // Saves on every change, including every slider step.
        SaveGame.Save(LATESTCOLORPALETTE + colorPaletteDataName, colorPalette);
    }

    private IEnumerator ChangeSliderValue(Vector3 color)
    {
        // Without this, each value assignment below would run a handler that writes a channel and
        // saves; removing all listeners also drops any others added to these sliders.
        paletteSlider[0].onValueChanged.RemoveAllListeners();
        paletteSlider[1].onValueChanged.RemoveAllListeners();
        paletteSlider[2].onValueChanged.RemoveAllListeners();
        yield return null;
        paletteSlider[0].value = color.x;
        paletteSlider[1].value = color.y;
        paletteSlider[2].value = color.z;
        yield return null;
        // Reattaching after a frame means the swatch's values are already set when slider edits
        // start writing to colorPalette again.
        Init_SliderComponent();
    }

    private bool CheckColorSelected()
    {
        bool colorsDiffer = false;
        if (SaveGame.Load<ColorPalette>(LATESTCOLORPALETTE + "SoloGame", new ColorPalette()).ReturnColor()
            != SaveGame.Load<ColorPalette>(LATESTCOLORPALETTE + "field", new ColorPalette()).ReturnColor())
        {
            colorsDiffer = true;
        }

        if (!colorsDiffer)
        {
            attentionPanelObj.SetActive(true);
            attentionPanelObj.GetComponentInChildren<TextMeshProUGUI>().text = "背景色とぬり色は異なるものにしてください";
        }
        return colorsDiffer;
    }

    public Color SelectedColor()
    {
        return colorPalette.ReturnColor();
    }

    public Color SelectedColor_SoloGame()
    {
        // Always reads the "SoloGame" save slot, whatever colorPaletteDataName this instance uses.
        return SaveGame.Load<ColorPalette>(LATESTCOLORPALETTE + "SoloGame", new ColorPalette()).ReturnColor();
    }

    private void OnDestroy()
    {
        List<ColorPalette> colorPaletteDatas = new List<ColorPalette>();
        foreach (GameObject paletteImageObj in paletteImageObjList)
        {
            colorPaletteDatas.Add(paletteImageObj.GetComponent<ColorPaletteImagePrefab>().colorPalette);
        }
        SaveGame.Save<List<ColorPalette>>(COLORPALETTE + colorPaletteDataName, colorPaletteDatas);
    }
}

/// <summary>
/// Holds an RGB color as integers meant for 0–255. The values are stored as given, without
/// clamping.
/// </summary>
public class ColorPalette
{
    public int red { get; private set; }
    public int green { get; private set; }
    public int blue { get; private set; }

    //---Constructor-------------------------
    public ColorPalette()
    {
        red = 0;
        green = 0;
        blue = 0;
    }
    public ColorPalette(int r, int g, int b)
    {
        red = r;
        green = g;
        blue = b;
    }

    //---Method----------------------------------------
    public void ChangeColor_Red(int r)
    {
        red = r;
    }
    public void ChangeColor_Green(int g)
    {
        green = g;
    }
    public void ChangeColor_Blue(int b)
    {
        blue = b;
    }
    public void ChangeColor_All(int r, int g, int b)
    {
        red = r;
        green = g;
        blue = b;
    }

    public Color ReturnColor()
    {
        // Scales each channel to 0–1, with alpha 1. For example, (255,128,0) gives (1, about
        // 0.502, 0).
        return new Color(red / 255f, green / 255f, blue / 255f);
    }
    public Vector3 ReturnValue()
    {
        // Returns the raw channels in slider units, for ChangeSliderValue.
        return new Vector3(red, green, blue);
    }
}
