/*
 * Fills a local-match scoreboard. Set_Status waits one second, then writes the room label, both
 * names and both scores. The host name is every PlayerNameManager.NameList entry joined. Otherwise
 * it is a random animal plus the final IPv4 number, saved under the name key. The guest name is
 * "Computer" plus that same number. SetScores triggers a rotation animation only for a non-zero
 * score when action is true.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BayatGames.SaveGameFree;
using System.Net;
using System.Net.Sockets;

public class CanvasManager_Local : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI host_name_tmp, guest_name_tmp, host_score_tmp, guest_score_tmp, room_tmp;
    [SerializeField]
    private Animator anim_master, anim_guest;
    /// <summary>
    /// Save key the fallback name is stored under.
    /// </summary>
    const string NAMEKEY = "PlayerName";

    // Start is called before the first frame update
    public void Start()
    {

    }



    /// <summary>
    /// Joins every name entry in order with no separator; an empty list gets the fallback name.
    /// </summary>
    string NameSet()
    {
        string NAME = "";
        try
        {
            //現在のユーザ名取得
            if (PlayerNameManager.NameList.Count != 0)
            {
                foreach (string s in PlayerNameManager.NameList)
                {
                    NAME += s;
                }
            }
            else
            {
                string[] animalList = { "Dog", "Cat", "Lion", "Mouse", "Elephant", "Rabbit", "Penguin", "Panda", "Giraffe", "Hamster" };
                // For example "Cat" plus "23" gives "Cat23".
                NAME = animalList[Random.Range(0, animalList.Length)] + GetLocalIPAddress();
                SaveGame.Save(NAMEKEY, NAME);
            }
            if (PlayerNameManager.NameList == null)
            {
                string[] animalList = { "Dog", "Cat", "Lion", "Mouse", "Elephant", "Rabbit", "Penguin", "Panda", "Giraffe", "Hamster" };
                NAME = animalList[Random.Range(0, animalList.Length)] + GetLocalIPAddress();
                SaveGame.Save(NAMEKEY, NAME);
            }
        }
        catch (System.NullReferenceException e)
        {
            Debug.Log(e);
            string[] animalList = { "Dog", "Cat", "Lion", "Mouse", "Elephant", "Rabbit", "Penguin", "Panda", "Giraffe", "Hamster" };
            NAME = animalList[Random.Range(0, animalList.Length)] + GetLocalIPAddress();
            SaveGame.Save(NAMEKEY, NAME);
        }
        return NAME;
    }
    /// <summary>
    /// ローカルIPアドレスの取得
    /// </summary>
    /// <returns>ローカルIPアドレス</returns>
    public string GetLocalIPAddress()
    {
        var host = Dns.GetHostEntry(Dns.GetHostName());
        // Only the first IPv4 entry counts, and only the text after its last dot is returned.
        foreach (var ip in host.AddressList)
        {
            //IPv4のアドレスをリターン
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                string[] arr = ip.ToString().Split('.');
                return arr[arr.Length - 1];
            }
        }
        // Propagates through NameSet and SetNames to the caller.
        throw new System.Exception("No network adapters with an IPv4 address in the system!");
    }

    /// <summary>
    /// A coroutine, so it has to be run with StartCoroutine for the delay to take effect.
    /// </summary>
    public IEnumerator Set_Status()
    {
        yield return new WaitForSeconds(1.0f);
        room_tmp.text = "Local";

        SetNames();
        // Called once per side with action true, so both animations can fire; both calls write the
        // same texts.
        SetScores(Systems.host_score, Systems.guest_score, true,true);
        SetScores(Systems.host_score, Systems.guest_score, false, true);


    }
    /// <summary>
    /// プレイヤーネーム設定
    /// </summary>
    public void SetNames()
    {
        host_name_tmp.text = NameSet();
        host_name_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f);

        //
        //  能力解除前の名前が「CPULv」となっており、ローカル対戦で見づらいからCPU名を変更する
        //
        guest_name_tmp.text = "Computer" + GetLocalIPAddress();
        guest_name_tmp.color = new Color(224f / 255f, 31f / 255f, 31f / 255f);
    }

    /// <summary>
    /// SocreRoateAction
    /// </summary>
    /// <param name="host_score">hostのスコア</param>
    /// <param name="guest_score">guestのスコア</param>
    /// <param name="host">hostFlag</param>
    public void SetScores(int host_score, int guest_score, bool host, bool action)
    {
        // At 0-0 no animation plays and only the texts and colours are set.
        if (host_score != 0 || guest_score != 0)
        {
            if (action)
            {
                if (host)
                {
                    anim_master.SetTrigger("Rotation_Trigger");
                }
                else
                {
                    anim_guest.SetTrigger("Rotation_Trigger_Guest");
                }
            }
        }

        host_score_tmp.text = host_score.ToString();
        host_score_tmp.color = new Color(66f / 255f, 91f / 255f, 245f / 255f);

        guest_score_tmp.text = guest_score.ToString();
        guest_score_tmp.color = new Color(224f / 255f, 31f / 255f, 31f / 255f);

    }





}
