/*
 * Keeps the online prediction-line toggle in a Photon room custom property, so clients in the room
 * share one setting. Start reads the property, a toggle writes it through the Is_Display setter,
 * and Photon's property-changed callback copies new values into the field. On each change, the
 * master client clears the networked line and the button is recolored white or gray.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlinePredictionLine_DomainService : MonoBehaviour 
{
    [SerializeField]
    private Image buttonImage;

    private bool is_Display;

    private void Start()
    {
        is_Display = RoomPropaty_IsPredictionLine.Value(PhotonNetwork.room);
        DisplayUpdate();
    }

    public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable i_propertiesThatChanged)
    {
        foreach(object key in i_propertiesThatChanged.Keys)
        {
            // Other room properties are skipped; the key must match
            // RoomPropaty_IsPredictionLine.Key exactly.
            if (((string)key) != RoomPropaty_IsPredictionLine.Key){ continue; }

            // The field is set directly here, so a received value is not written back to the room.
            is_Display = (bool)i_propertiesThatChanged[key];
            Apply();
        }
    }

    public void Swich_IsDisplay()
    {
        Is_Display = !Is_Display;

        Apply();
    }


    private void Apply()
    {
        OnlinePainter_PredictionLine painter = FindObjectOfType<OnlinePainter_PredictionLine>();
        if (painter != null && PhotonNetwork.isMasterClient)
        {
            painter.Clear();
        }

        DisplayUpdate();
    }

    private void DisplayUpdate()
    {
        Color active = Color.white;
        Color inactive = Color.gray;

        if (is_Display)
        {
            buttonImage.color = active;
        }
        else
        {
            buttonImage.color = inactive;
        }
    }

    public bool Is_Display
    {
        get => is_Display;
        private set
        {
            is_Display = value;
            RoomPropaty_IsPredictionLine.Set(PhotonNetwork.room, is_Display);
        }
    }
}
