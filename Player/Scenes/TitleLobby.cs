// The Title scene's online lobby (RoomCreate): room panel and Join/Watch prefabs, back button, notice panel.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

static partial class Scenes
{
    static partial void TitleLobby()
    {
        // Room panel: the room name first (RoomButtonSlider.Click passes the first label), the two player names, the
        // master's and the guest's control, paddle and size icons; sprite index 3, 2, 3 is the empty look.
        var room = Kit.UI("RoomPanel", null, 0, 0, 220, 100);
        room.AddComponent<Image>();
        var button = room.AddComponent<Button>();
        var setting = room.AddComponent<RoomSetting>();
        Kit.Set(setting, "texts", new[] { Kit.Tmp("RoomName", room.transform, "", 0, 35),
            Kit.Tmp("MasterName", room.transform, "", -55, 10), Kit.Tmp("GuestName", room.transform, "", 55, 10) });
        var images = new Image[6];
        for (int i = 0; i < 6; i++) images[i] = Kit.Img((i < 3 ? "Master" : "Guest") + i % 3, room.transform, -85 + 30 * i + (i < 3 ? 0 : 20), -20);
        Kit.Set(setting, "images", images);
        Kit.Set(setting, "sprites_con", new[] { Kit.Spr("Control0"), Kit.Spr("Control1"), Kit.Spr("Control2"), Kit.Spr("NoControl") });
        Kit.Set(setting, "sprites_type", new[] { Kit.Spr("Paddle0"), Kit.Spr("Paddle1"), Kit.Spr("NoPaddle") });
        Kit.Set(setting, "sprites_size", new[] { Kit.Spr("Size0"), Kit.Spr("Size1"), Kit.Spr("Size2"), Kit.Spr("NoSize") });
        var slider = room.AddComponent<RoomButtonSlider>();
        slider.UseSlider = Kit.Sld("Slider", room.transform, 0, 3).gameObject;
        button.onClick.AddListener(slider.Click);
        roomCreate.room_fab = Kit.Prefab(room);

        // Join / Watch: one prefab, told apart by the label RoomSelect writes.
        var jw = Kit.Btn("JoinWatch", null, "", 0, 0);
        ((RectTransform)jw.transform).sizeDelta = new Vector2(300, 150);
        var jwSlider = jw.gameObject.AddComponent<RoomButtonSlider>();
        jwSlider.UseSlider = Kit.Sld("Slider", jw.transform, 0, 3).gameObject;
        jw.onClick.AddListener(jwSlider.JoinOrWach);
        Kit.Set(roomCreate, "join_watch_rooms", Kit.Prefab(jw.gameObject));

        // Back: part of the lobby view, so shown by the Online button (as its inspector wiring would) and when the scene
        // opens still connected (back from a room: RoomCreate.Start then hides the menu); ExitLobby hides it (extend_obj).
        var back = Kit.Touch("BackButton", titleCanvas, "Back", -800, 450, roomCreate.ExitLobby).gameObject;
        back.SetActive(PhotonNetwork.connected);
        titleCanvas.Find("OnlineButton").GetComponent<Button>().onClick.AddListener(() => back.SetActive(true));
        Kit.Set(roomCreate, "extend_obj", new[] { back });

        var notice = Kit.UI("MasterLeftNotice", titleCanvas, 0, 150, 600, 80);
        notice.AddComponent<Image>();
        Kit.Tmp("Text", notice.transform, "The room's master left the room.");
        notice.SetActive(false);
        Kit.Set(roomCreate, "leaveRoom_Resion_MasterPlayerLeave_Panel", notice);
    }
}

static partial class Kit
{
    /// <summary>A remote player creates a room as this game's RoomCreate.CreateRoom does (its default properties); further nicks join it.</summary>
    public static void PeerRoom(string name, params string[] nicks)
    {
        PhotonPeers.CreateRoom(name, nicks);
        object[] defaults = { RoomCreate.RoomName_RoomProP, name, RoomCreate.MasterName_RoomProP, "", RoomCreate.GuestName_RoomProP, "",
            RoomCreate.MasterPaddleControl_RoomProP, 0, RoomCreate.GuestPaddleControl_RoomProP, 0, RoomCreate.MasterPaddle_RoomProP, 0,
            RoomCreate.GuestPaddle_RoomProP, 0, RoomCreate.MasterPaddleSize_RoomProP, 0, RoomCreate.GuestPaddleSize_RoomProP, 0,
            RoomCreate.PlayerNum_RoomProP, 0, RoomCreate.BattlePlayerNum_RoomProP, 2, RoomCreate.MasterScore_RoomProP, 0,
            RoomCreate.GuestScore_RoomProP, 0, RoomCreate.BattleSetNum_RoomProP, 0, RoomCreate.GoalSize_RoomProP, 0,
            RoomCreate.MatchScore_RoomProP, 5, RoomCreate.MatchTime_RoomProP, 300f, RoomCreate.NumOfPack_RoomProP, 0,
            RoomCreate.DimensionalMotion_RoomProP, 0 };
        for (int i = 0; i < defaults.Length; i += 2) PhotonPeers.SetRoomProperty((string)defaults[i], defaults[i + 1], name);
    }
}
