/*
 * Static helpers that store the prediction-line toggle as a bool room custom property under Key
 * and read it back. Value returns false when the property is missing or is not a bool.
 */
using UnityEngine;

public class RoomPropaty_IsPredictionLine : MonoBehaviour 
{
    public const string Key = "IsPredictionLine ";

    public static void Set(Room room, bool value)
    {
        ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();

        hashtable[Key] = value;

        room.SetCustomProperties(hashtable);
    }

    public static bool Value(Room room)
    {
        if(room.CustomProperties[Key] is bool is_Display)
        {
            return is_Display;
        }

        return false;
    }
}
