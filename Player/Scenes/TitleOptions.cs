// The Title scene's settings parts: terms, version notice, name keyboard, options, colour palettes, music, mute, gaze mouse.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

static partial class Scenes
{
    // Prefabs hold no scene references, so they are built once and kept across loads.
    static GameObject wordPadPrefab, spetialPadPrefab, enterPadPrefab, swatchPrefab, bgmDropdownPrefab;

    /// <summary>
    /// The two palettes are built before Options because Options wires each palette's Edit button
    /// and sync image. Options returns the sound tab's list, and Music then fills that list.
    /// </summary>
    static partial void TitleOptions()
    {
        Licence();
        VersionNotice();
        NameKeyboard();
        // Index 0 is the background palette and index 1 the puck palette; Options pairs them in
        // this order with its background and puck rows.
        var palettes = new[] { Palette("ColoPaletteSetting_Canvas_B", "Background colour", "BackGround"), Palette("ColoPaletteSetting_Canvas_P", "Puck colour", "Pack") };
        var sound = Options(palettes);
        Music(sound);
        Mute();
        Gaze();
    }

    /// <summary>A select sound source on a new object.</summary>
    static AudioSource Sound(GameObject go, string clip = "select")
    {
        // The sound goes on the object passed in, and its clip is "select" unless another name is
        // given.
        var a = go.AddComponent<AudioSource>();
        a.clip = Kit.Clip(clip);
        return a;
    }

    // T1: the terms canvas with Yes and No.
    static void Licence()
    {
        var canvas = Kit.Canvas("LicenceCanvas");
        canvas.GetComponent<Canvas>().sortingOrder = 1;   // drawn above the title's canvases; its background takes the pointer
        // The background is sized from Screen.width and Screen.height at the moment the scene is
        // built.
        Kit.UI("Background", canvas.transform, 0, 0, Screen.width, Screen.height).AddComponent<Image>();
        Kit.Tmp("Text", canvas.transform, "Do you accept the terms of use?", 0, 100);
        var m = canvas.AddComponent<LicenceAcseptManager>();
        Kit.Set(m, "LicenceCanvas", canvas.GetComponent<Canvas>());
        Kit.Set(m, "Y_Btn", Kit.Btn("Yes", canvas.transform, "Yes", -150, -100));
        Kit.Set(m, "N_Btn", Kit.Btn("No", canvas.transform, "No", 150, -100));
        Kit.Set(m, "selectSE", Sound(canvas));
    }

    // T2: the version notice; OK closes it (click or 3 s dwell), Link opens the project's page.
    static void VersionNotice()
    {
        var canvas = Kit.Canvas("bildVerCanvas");
        var check = canvas.AddComponent<buildversion>();
        check.BuildCheckTMP_text = Kit.Tmp("BuildCheckText", canvas.transform, "", 0, 60);
        var ok = Kit.Btn("OKButton", canvas.transform, "OK", -100, -60);
        var dwell = ok.gameObject.AddComponent<okbutton>();
        // The dwell slider runs from 0 to 3, and the same okbutton component handles both the
        // click and the Link button.
        dwell.UseSlider = Kit.Sld("Slider", ok.transform, 0, 3).gameObject;
        dwell.button = ok.gameObject;
        ok.onClick.AddListener(dwell.Click);
        Kit.Btn("LinkButton", canvas.transform, "Link", 100, -60, dwell.Link);
        check.buildCanvas = canvas;
        check.button = ok.gameObject;
        // The etc array is left empty, so no extra objects are handed to buildversion.
        check.etc = new GameObject[0];
    }

    // T3: the name panel, its keyboard (keys made by CreateWordPad) and the name manager on Script_Object.
    static void NameKeyboard()
    {
        // The name panel sits at the top left of the title canvas, and the keyboard board starts
        // hidden.
        var panel = Kit.UI("NamePanel", titleCanvas, -600, 400, 400, 80);
        panel.AddComponent<Image>();
        var name = Kit.Tmp("PlayerNameText", panel.transform, "", 0, 0);
        var board = Kit.UI("KeyBoardBackground", titleCanvas, 0, 0, 1000, 400);
        board.AddComponent<Image>();
        var input = Kit.Tmp("InputNameText", board.transform, "", 0, 150);
        board.SetActive(false);

        var pad = panel.AddComponent<CreateWordPad>();
        Kit.Touch("NameButton", panel.transform, "Name", 250, 0, pad.ClickedEnabledBtn);
        // The key prefabs are built only on the first load, because the static fields keep them
        // afterwards; later loads just wire the existing prefabs to the new CreateWordPad. The
        // same out variable, circle, is reused for each of the three keys.
        if (wordPadPrefab == null)
        {
            wordPadPrefab = Key("WordPanel", out var circle);
            var w = wordPadPrefab.AddComponent<WordPanelController>();
            Kit.Set(w, "gazeCircle", circle);
            Kit.Set(w, "firstWordText", Kit.Tmp("FirstWord", wordPadPrefab.transform));
            // The second word is offset by (20, 20) from the first, which sits at the origin.
            Kit.Set(w, "secondWordText", Kit.Tmp("SecondWord", wordPadPrefab.transform, "", 20, 20));
            spetialPadPrefab = Key("SpetialPanel", out circle);
            Kit.Img("ArrowImage", spetialPadPrefab.transform);
            var s = spetialPadPrefab.AddComponent<SpetialPanelController>();
            Kit.Set(s, "gazeCircle", circle);
            Kit.Set(s, "thisWordText", Kit.Txt("Text", spetialPadPrefab.transform));
            enterPadPrefab = Key("EnterPanel", out circle);
            Kit.Img("ArrowImage", enterPadPrefab.transform);
            Kit.Set(enterPadPrefab.AddComponent<EnterPanelController>(), "gazeCircle", circle);
        }
        Kit.Set(pad, "wordPadParent", board);
        Kit.Set(pad, "wordPad", wordPadPrefab);
        Kit.Set(pad, "spetialPad", spetialPadPrefab);
        Kit.Set(pad, "enterPad", enterPadPrefab);
        Kit.Set(pad, "upArrowImage", Kit.Spr("UpArrow"));
        Kit.Set(pad, "leftArrowImage", Kit.Spr("LeftArrow"));
        Kit.Set(pad, "enterArrowImage", Kit.Spr("EnterArrow"));
        Kit.Set(pad, "canvas", titleCanvas.gameObject);

        // Script_Object carries a select sound and the PlayerNameManager. The manager gets the
        // panel's name text and the keyboard's input text, tying the two parts together.
        var script = Kit.Obj("Script_Object");
        Sound(script);
        var names = script.AddComponent<PlayerNameManager>();
        Kit.Set(names, "playerNameText", name);
        Kit.Set(names, "InputNameText", input);
    }

    /// <summary>A keyboard key prefab: an Image with a hidden gaze circle child.</summary>
    static GameObject Key(string name, out Image circle)
    {
        var key = Kit.UI(name, null, 0, 0, 70, 70);
        key.AddComponent<Image>();
        circle = Kit.Img("GazeCircle", key.transform);
        // The gaze circle starts disabled on every key prefab.
        circle.enabled = false;
        return Kit.Prefab(key);
    }

    // T4: the option tabs (racket, sound, colour) with their buttons; returns the sound tab's list.
    static Transform Options(ColorPaletteManager[] palettes)
    {
        // The options root sits on the right side of the title canvas, at x 600.
        var root = Kit.UI("Option", titleCanvas, 600, 0, 640, 700).transform;
        var om = Kit.Obj("OptionManager").AddComponent<OptionManager>();
        var tabNames = new[] { "Racket", "Sound", "Color" };
        var tabs = new Button[3];
        var panels = new GameObject[3];
        // Tabs are placed at x -200, 0 and 200 on y 320. All panels share one rect, so tab i and
        // panel i pair up only by their index in the two arrays.
        for (int i = 0; i < 3; i++)
        {
            tabs[i] = Kit.Btn(tabNames[i] + "TabButton", root, tabNames[i], -200 + 200 * i, 320);
            panels[i] = Kit.UI(tabNames[i] + "Tab", root, 0, -40, 640, 620);
        }
        Kit.Set(om, "OptionTab_Button", tabs);
        Kit.Set(om, "OptionTab_Panel", panels);
        Kit.Set(om, "SelectSE", Sound(om.gameObject));

        var racket = panels[0].transform;
        // The racket rows are at y 200, 100, 0 and -100. The first three send their clicked index
        // to an OptionManager method. The player image row gets no pick, so it has no listener
        // here, and its Images are turned into Buttons.
        om.image_rac_button = Row(racket, new[] { "Control0", "Control1", "Control2" }, new[] { "Mouse", "Click", "Swing" }, 200, i => om.RacketType_Button(i));
        om.RacketFormButton = Row(racket, new[] { "Form0", "Form1" }, new[] { "Round", "Bar" }, 100, i => om.RacketForm(i));
        om.RackeSizeButton = Row(racket, new[] { "Size0", "Size1", "Size2" }, new[] { "Small", "Medium", "Large" }, 0, i => om.RacketSize(i));
        Kit.Set(om, "playerImageButton", Buttons(Row(racket, new[] { "PlayerImage0", "PlayerImage1" }, new[] { "No image", "Image" }, -100, null)));
        Kit.Set(om, "prevPlayerImage", Kit.Img("PlayerImagePreview", racket, 0, -200));

        var color = panels[2].transform;
        // Index 3 of both the background and the puck rows is the "Palette" entry, and the sync
        // image below relies on that.
        var bg = Buttons(Row(color, new[] { "BackGround0", "BackGround1", "BackGround2", "BackGround3" }, new[] { "White", "Black", "Green", "Palette" }, 200, null));
        var puck = Buttons(Row(color, new[] { "Pack0", "Pack1", "Pack2", "Pack3" }, new[] { "White", "Black", "Yellow", "Palette" }, 50, null));
        Kit.Set(om, "backGround_button", bg);
        Kit.Set(om, "Pack_button", puck);
        // open[0] goes to the background palette and open[1] to the puck palette, matching the
        // palettes order.
        var open = new[] { Kit.Btn("BackGroundPalette", color, "Edit", 280, 140), Kit.Btn("PackPalette", color, "Edit", 280, -10) };
        for (int i = 0; i < 2; i++)
        {
            Kit.Set(palettes[i], "paletteColorManagerOpenButton", open[i]);
            // This replaces the empty sync image array that Palette set. The palette then updates
            // the Palette button of its own row.
            Kit.Set(palettes[i], "ColorPaletteSyncImage", new[] { (i == 0 ? bg : puck)[3].GetComponent<Image>() });
        }
        Kit.Set(om, "defalt_Button", Kit.Btn("DefaultButton", color, "Default", 0, -150));
        // The dialog's No and Yes buttons get no listeners here.
        var dialog = Kit.UI("DefaultDialog", color, 0, -150, 400, 200);
        dialog.AddComponent<Image>();
        Kit.Tmp("Text", dialog.transform, "Restore the default colours?", 0, 50);
        Kit.Btn("No", dialog.transform, "No", -100, -50);
        Kit.Btn("Yes", dialog.transform, "Yes", 100, -50);
        dialog.SetActive(false);
        Kit.Set(om, "defalt_dialog_Panel", dialog);
        // The list lives on the Sound tab, panel index 1, and is returned for Music.
        return Kit.UI("List", panels[1].transform, 0, 200, 600, 400).transform;
    }

    /// <summary>A row of labelled buttons; each click calls pick with its index (when given).</summary>
    static Image[] Row(Transform parent, string[] names, string[] labels, float y, System.Action<int> pick)
    {
        var images = new Image[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // k copies i so that each lambda keeps its own index. If i were captured, every button
            // would call pick with names.Length. For three buttons, clicking the first calls
            // pick(0).
            int k = i;
            // Buttons step 140 units from x -240: four buttons land at -240, -100, 40 and 180.
            // labels must be at least as long as names.
            var b = Kit.Btn(names[i], parent, labels[i], -240 + 140 * i, y);
            if (pick != null) b.onClick.AddListener(() => pick(k));
            images[i] = b.GetComponent<Image>();
        }
        return images;
    }

    /// <summary>
    /// ConvertAll maps each Image to the Button on the same object; Row's images come from buttons,
    /// so each has one.
    /// </summary>
    static Button[] Buttons(Image[] images) { return System.Array.ConvertAll(images, i => i.GetComponent<Button>()); }

    // T5: a palette canvas (shown only when opened) with RGB sliders, preview, swatches and an attention panel.
    static ColorPaletteManager Palette(string name, string title, string dataName)
    {
        var canvas = Kit.Canvas(name);
        // The canvas starts disabled and is only drawn once it is enabled.
        canvas.GetComponent<Canvas>().enabled = false;
        var t = canvas.transform;
        Kit.Tmp("Title", t, title, 0, 300);
        var m = canvas.AddComponent<ColorPaletteManager>();
        Kit.Set(m, "btnAudioSource", Sound(canvas));
        Kit.Set(m, "colorPaletteDataName", dataName);
        // The slider order is red, green, blue.
        Kit.Set(m, "paletteSlider", new[] { Kit.Sld("Red", t), Kit.Sld("Green", t), Kit.Sld("Blue", t) });
        Kit.Set(m, "ColorPaletteSyncImage", new Image[0]);
        Kit.Set(m, "paletteImage", Kit.Img("Preview", t, 300, 150));
        Kit.Set(m, "paletteImageSaveButton", Kit.Btn("Save", t, "Save", -200, -250));
        Kit.Set(m, "paletteImageDeleteButton", Kit.Btn("Delete", t, "Delete", 0, -250));
        Kit.Set(m, "paletteImageOkButton", Kit.Btn("OK", t, "OK", 200, -250));
        Kit.Set(m, "paletteImageArrayContentTransform", Kit.UI("Content", t, 0, -100, 800, 100).transform);
        var attention = Kit.UI("AttentionPanel", t, 0, 0, 600, 200);
        attention.AddComponent<Image>();
        Kit.Tmp("Text", attention.transform, "", 0, 40);
        Kit.Btn("OK", attention.transform, "OK", 0, -50);
        attention.SetActive(false);
        Kit.Set(m, "attentionPanelObj", attention);
        // Both palettes share one swatch prefab. The first Palette call builds it, and it is then
        // kept across loads.
        if (swatchPrefab == null)
        {
            swatchPrefab = Kit.UI("ColorPaletteImage", null, 0, 0, 60, 60);
            swatchPrefab.AddComponent<Image>();
            swatchPrefab.AddComponent<Button>();
            swatchPrefab.AddComponent<ColorPaletteImagePrefab>();
            Kit.Prefab(swatchPrefab);
        }
        Kit.Set(m, "paletteImagePrefabObject", swatchPrefab);
        return m;
    }

    // T6: one music dropdown per scene entry (Title, local_Game, Game), the preview source and the title music with SetBGM.
    static void Music(Transform list)
    {
        // The clip order matches sceneBGMEntry below: Title, local_Game, Game.
        var clips = new[] { Kit.Clip("title_bgm"), Kit.Clip("local_bgm"), Kit.Clip("online_bgm") };
        var titleBgm = Kit.Obj("TitleBGM");
        // Only the title music loops. The preview source on BGMManager also starts with the title
        // clip but does not loop.
        Sound(titleBgm, "title_bgm").loop = true;
        titleBgm.AddComponent<SetBGM>();
        var go = Kit.Obj("BGMManager");
        var preview = Sound(go, "title_bgm");
        var s = go.AddComponent<Selected_BGM>();
        if (bgmDropdownPrefab == null)
        {
            bgmDropdownPrefab = Kit.UI("BGMDropdown", null, 0, 0, 600, 60);
            Kit.Tmp("Label", bgmDropdownPrefab.transform, "", -200, 0);
            var d = Kit.UI("Dropdown", bgmDropdownPrefab.transform, 100, 0, 300, 40);
            d.AddComponent<Image>();
            d.AddComponent<TMP_Dropdown>().captionText = Kit.Tmp("Caption", d.transform);
            Kit.Prefab(bgmDropdownPrefab);
        }
        Kit.Set(s, "sceneBGMEntry", new[] { "Title", "local_Game", "Game" });
        Kit.Set(s, "bgmDefaltClip", clips);
        Kit.Set(s, "bgmDropdownObj", bgmDropdownPrefab);
        Kit.Set(s, "bgmDropdownObj_Parent", list);
        Kit.Set(s, "defaltbgm_audiosource", preview);
        Kit.Set(s, "titlebgm_audiosource", titleBgm.GetComponent<AudioSource>());
        // An empty sprite array is passed.
        Kit.Set(s, "audio_sprite", new Sprite[0]);
    }

    // T7: the mute button; its sprite shows sound on (0) or off (1).
    static void Mute()
    {
        var go = Kit.Obj("MuteManager");
        var m = go.AddComponent<BGM_SE_MuteManagement>();
        // The mute button has no label and starts with sprite 0, sound on.
        var button = Kit.Btn("MuteButton", titleCanvas, null, 860, 480);
        var sprites = new[] { Kit.Spr("sound_on"), Kit.Spr("sound_off") };
        button.GetComponent<Image>().sprite = sprites[0];
        Kit.Set(m, "selectSE", Sound(go));
        Kit.Set(m, "muteState_Button", button);
        Kit.Set(m, "muteState_Sprite", sprites);
    }

    // T10: the gaze-mouse switch (one per scene, kept across loads) and its gaze button.
    static void Gaze()
    {
        var exe = Kit.Obj("Exe_Awake").AddComponent<Exe_Awake>();
        // A new 128 by 128 texture is made each time the Title scene is built.
        exe.CursorImage = new Texture2D(128, 128) { name = "GazeCursor" };
        // The gaze button gets no click handler here, only the "exe_awake" tag.
        Kit.Touch("GazeButton", titleCanvas, "Gaze", 860, 400).gameObject.tag = "exe_awake";
    }
}
