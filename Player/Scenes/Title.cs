// The Title scene: menu (start, local, online), title texts, arrow, sky, keys; other title parts add themselves.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

static partial class Scenes
{
    /// <summary>
    /// Both are static so that TitleOptions and TitleLobby, which run at the end of Title, can
    /// reach the canvas and the RoomCreate built here. They must be assigned before those two
    /// calls.
    /// </summary>
    static Transform titleCanvas;
    static RoomCreate roomCreate;

    /// <summary>
    /// Order matters here. titleCanvas and roomCreate are set before any button that uses them, and
    /// TitleLobby, called last, finds "OnlineButton" under titleCanvas by name. So the Local and
    /// Online buttons must already exist when it runs.
    /// </summary>
    static void Title()
    {
        MainCamera();
        Kit.Obj("GameController", null, "GameController").AddComponent<GameController>();
        Kit.Obj("KeyManager").AddComponent<KeyManager>();
        var sky = Kit.Obj("SkyBox").AddComponent<skyboxchanger>();
        sky.SkyBox = new[] { Kit.Mat("Sky0"), Kit.Mat("Sky1") };

        var canvas = Kit.Canvas("Canvas");
        titleCanvas = canvas.transform;
        var rcObj = Kit.Obj("RoomCreate");
        rcObj.AddComponent<AudioSource>().clip = Kit.Clip("select");
        rcObj.AddComponent<PhotonView>();
        roomCreate = rcObj.AddComponent<RoomCreate>();

        // Menu backgrounds (con) and the title texts, shown until a choice is made.
        var menu = Kit.UI("MenuBackground", titleCanvas, 0, 0, 800, 500);
        menu.AddComponent<Image>();
        menu.AddComponent<ResizeOptionBackground>();
        Kit.Set(menu.GetComponent<ResizeOptionBackground>(), "optionCanvas", (RectTransform)titleCanvas);
        var title = Kit.UI("TitleText", menu.transform);
        var texts = new GameObject[3];
        // The three title lines stack 60 units apart: i = 0 sits at y 150, 1 at y 90 and 2 at y
        // 30.
        for (int i = 0; i < 3; i++) texts[i] = Kit.Tmp("Text" + i, title.transform, "", 0, 150 - 60 * i).gameObject;
        var making = title.AddComponent<TitleTextMaking>();
        making.Texts = texts;
        making.texts = new TMP_Text[3];
        // The Start button's handler is a method of roomCreate, which is why RoomCreate is built
        // before the menu.
        var start = Kit.Touch("StartButton", menu.transform, "Start", 0, -120, roomCreate.GameStart);
        var arrow = Kit.Img("Arrow", menu.transform, 0, -70);
        arrow.gameObject.AddComponent<HoppinArrow>();

        // The two choices the start button shows.
        var local = Kit.Touch("LocalButton", titleCanvas, "Local", -200, -120, roomCreate.LocalGame).gameObject;
        var online = Kit.Touch("OnlineButton", titleCanvas, "Online", 200, -120, roomCreate.ConnectPhoton).gameObject;
        local.SetActive(false);
        online.SetActive(false);
        // The array order is Local first, then Online.
        Kit.Set(roomCreate, "local_or_online", new[] { local, online });
        roomCreate.con = new[] { menu };
        roomCreate.TMP_conectingplayer = Kit.Tmp("PlayerCount", titleCanvas, "", 0, 250);
        // TitleLobby overwrites this empty array with the back button.
        Kit.Set(roomCreate, "extend_obj", new GameObject[0]);

        // TitleOptions runs before TitleLobby; both use the static titleCanvas and roomCreate set
        // above.
        TitleOptions();
        TitleLobby();
    }

    static partial void TitleOptions();
    static partial void TitleLobby();
}
