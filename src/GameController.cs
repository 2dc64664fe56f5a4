/*
 * Keeps one tagged GameController alive across scene loads, destroying any other copy in Awake and
 * clearing the static reference when the kept one is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BayatGames.SaveGameFree;

public class GameController : MonoBehaviour
{
    private static GameController instance;

    public static GameController Instance
    {
        get
        {
            // The lookup by tag runs only while instance is null and needs an object tagged
            // "GameController" that has this component.
            return instance ?? (instance = GameObject.FindWithTag("GameController").GetComponent<GameController>());
        }
    }

    void Awake()
    {
        if (this != Instance)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }
    private void OnDestroy()
    {
        if (this == Instance)
        {
            instance = null;
        }
    }
}
