/*
 * Drives a two-player room's scoreboard by showing the room name, both players' names and both
 * scores from Photon room custom properties, and by passing player images between clients. Start
 * launches a coroutine that waits one second, reads those properties, calls SetScores and then
 * InitPlayerImage. Names are read again when a player named "Player" joins or when room properties
 * change. Images travel as raw Color32 bytes plus width and height through two RPCs. The
 * non-master client asks every client to send its image, each client named "Player" sends its
 * sprite to the others, and receivers fill the matching slot only while it is empty.
 */
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.StructWrapping;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;
using TMPro;
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using UnityEngine.UI;

public class StatsManager : Photon.MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI host_name_tmp;
    [SerializeField]
    private TextMeshProUGUI guest_name_tmp;
    [SerializeField]
    private TextMeshProUGUI host_score_tmp;
    [SerializeField]
    private TextMeshProUGUI guest_score_tmp;
    [SerializeField]
    private TextMeshProUGUI room_tmp;
    [SerializeField]
    private Animator anim_master;
    [SerializeField]
    private Animator anim_guest;
    [SerializeField]
    private Image mImg;
    [SerializeField]
    private Image gImg;

    [SerializeField]
    private PhotonView _pv;



    public void Start()
    {
        StartCoroutine(Set_Status());
    }

    public IEnumerator Set_Status()
    {
        // The casts below throw if "MasterScore" or "GuestScore" is missing or does not hold a
        // boxed int.
        yield return new WaitForSeconds(1.0f);
        room_tmp.text = PhotonNetwork.room.name;

        StartCoroutine(SetNames());


        ExitGames.Client.Photon.Hashtable ht = PhotonNetwork.room.CustomProperties;
        int masterScore = (int)ht["MasterScore"];
        int guestScore = (int)ht["GuestScore"];

        // Passing host and action as true means the first display also fires the master's rotation
        // trigger.
        SetScores(masterScore, guestScore, true, true);

        InitPlayerImage();


    }




    private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // Only a newcomer whose nickname is exactly "Player" causes a name refresh, and that
        // refresh waits one more second.
        if (newPlayer.NickName == "Player")
        { StartCoroutine(SetNames()); }

    }
    private IEnumerator SetNames()
    {
        yield return new WaitForSeconds(1.0f);
        ExitGames.Client.Photon.Hashtable ht = PhotonNetwork.room.CustomProperties;
        host_name_tmp.text = (string)ht["MasterName"];
        // Blue for the host and red for the guest, matching the colours in SetScores and
        // OnPhotonCustomRoomPropertiesChanged.
        host_name_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f, 1.0f);
        guest_name_tmp.text = (string)ht["GuestName"];
        guest_name_tmp.color = new Color(224f / 255f, 31f / 255f, 31f / 255f, 1.0f);

    }

    /// <summary>
    /// action decides whether any animation plays at all, and host picks which animator gets its
    /// trigger; the two trigger names differ.
    /// </summary>
    public void SetScores(int host_score, int guest_score, bool host, bool action)
    {
        host_score_tmp.text = host_score.ToString();
        host_score_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f, 1.0f);
        guest_score_tmp.text = guest_score.ToString();
        guest_score_tmp.color = new Color(224f / 255f, 31f / 255f, 31f / 255f, 1.0f);

        if (action)
        {
            if (host) { anim_master.SetTrigger("Rotation_Trigger"); }
            else { anim_guest.SetTrigger("Rotation_Trigger_Guest"); }

        }



    }




    /// <summary>
    /// This updates names only, not scores. Photon passes only the changed keys, so the names are
    /// read from the whole room.
    /// </summary>
    private void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        ExitGames.Client.Photon.Hashtable customRoomProperties = PhotonNetwork.room.CustomProperties;
        host_name_tmp.text = (string)customRoomProperties["MasterName"];
        host_name_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f, 1.0f);
        guest_name_tmp.text = (string)customRoomProperties["GuestName"];
        guest_name_tmp.color = new Color(224f / 255f, 31f / 255f, 31f / 255f, 1.0f);
    }





    private void InitPlayerImage()
    {
        // The master sets its own image locally and starts no exchange. The guest sets its own
        // image only when its name is "Player", then asks all clients, itself included, to send.
        if (PhotonNetwork.isMasterClient) { mImg.sprite = OptionManager.PlayerImageSprite; }
        else
        {
            if (PhotonNetwork.playerName == "Player") { gImg.sprite = OptionManager.PlayerImageSprite; }


            _pv.RPC("PlayerImageSend_PunRPC", PhotonTargets.All);
        }
    }


    [PunRPC]
    void PlayerImageSend_PunRPC()
    {
        if (PhotonNetwork.playerName == "Player")
        {

            // With no sprite nothing is sent, so the other side's slot stays as it was.
            if (OptionManager.PlayerImageSprite == null) { return; }
            byte[] colorData = Color32ArrayToByteArray(OptionManager.PlayerImageSprite.texture.GetPixels32());

            // Slot 0 marks the sender as master and 1 as guest. Width and height go along so the
            // receiver can rebuild the texture.
            if (PhotonNetwork.isMasterClient) { _pv.RPC("PlayerImageRecieved_PunRPC", PhotonTargets.Others, 0, colorData, OptionManager.PlayerImageSprite.texture.width, OptionManager.PlayerImageSprite.texture.height); }
            else { _pv.RPC("PlayerImageRecieved_PunRPC", PhotonTargets.Others, 1, colorData, OptionManager.PlayerImageSprite.texture.width, OptionManager.PlayerImageSprite.texture.height); }

        }

    }


    [PunRPC]
    void PlayerImageRecieved_PunRPC(int num, byte[] data, int w, int h)
    {
        if (num == 0)
        {
            // The first image to arrive is kept and later sends are ignored. Slot numbers other
            // than 0 or 1 do nothing.
            if (mImg.sprite != null) { return; }
            else
            {
                if (data == null) { mImg.sprite = null; }
                else { mImg.sprite = ByteArrayToSprite(data, w, h); }
            }
        }
        else if (num == 1)
        {
            if (gImg.sprite != null) { return; }
            else
            {
                if (data == null) { gImg.sprite = null; }
                else { gImg.sprite = ByteArrayToSprite(data, w, h); }
            }
        }








    }


    /// <summary>
    /// Pins the array and copies its memory straight into bytes, four per Color32 in r, g, b, a
    /// order, so two colours give 8 bytes. A null or empty array returns null.
    /// </summary>
    private static byte[] Color32ArrayToByteArray(UnityEngine.Color32[] colors)
    {
        if (colors == null || colors.Length == 0)
            return null;

        int lengthOfColor32 = Marshal.SizeOf(typeof(UnityEngine.Color32));
        int length = lengthOfColor32 * colors.Length;
        byte[] bytes = new byte[length];

        GCHandle handle = default(GCHandle);
        try
        {
            handle = GCHandle.Alloc(colors, GCHandleType.Pinned);
            IntPtr ptr = handle.AddrOfPinnedObject();
            Marshal.Copy(ptr, bytes, 0, length);
        }
        finally
        {
            // The handle is freed only if Alloc succeeded.
            if (handle != default(GCHandle))
                handle.Free();
        }

        return bytes;
    }



    private UnityEngine.Sprite ByteArrayToSprite(byte[] color32_bytedata, int w, int h)
    {
        // Dimensions that are zero, negative or above the device's maximum texture size give no
        // sprite.
        if (w <= 0 || h <= 0 || w > SystemInfo.maxTextureSize || h > SystemInfo.maxTextureSize) { return null; }
        // The byte count must equal w*h*4, so a 64x64 image needs 16384 bytes. The product is
        // computed as long so large sizes cannot overflow.
        if ((long)w * h * 4L != color32_bytedata.Length) { return null; }

        int num = color32_bytedata.Length / 4;
        int num2 = num * 4;
        UnityEngine.Color32[] array = new UnityEngine.Color32[num];
        Debug.Log("Length" + color32_bytedata.Length.ToString());
        Debug.Log("num" + num2.ToString());
        // Each group of four bytes becomes one Color32, the same layout Color32ArrayToByteArray
        // produces.
        for (int i = 0; i < num2; i += 4)
        {
            array[i / 4] = new UnityEngine.Color32(color32_bytedata[i], color32_bytedata[i + 1], color32_bytedata[i + 2], color32_bytedata[i + 3]);
        }
        UnityEngine.Texture2D texture2D = new UnityEngine.Texture2D(w, h, UnityEngine.TextureFormat.RGBA32, false);
        texture2D.SetPixels32(array);
        texture2D.Apply();
        // Vector2.zero puts the sprite's pivot at its bottom-left corner.
        return UnityEngine.Sprite.Create(texture2D, new UnityEngine.Rect(0f, 0f, texture2D.width, texture2D.height), UnityEngine.Vector2.zero);
    }




}
