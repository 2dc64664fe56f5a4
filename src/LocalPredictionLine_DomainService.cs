/*
 * Holds the offline on/off setting for the prediction line. It is loaded from SaveGame at Start
 * with a default of off, and saved through the Is_Display setter on each toggle. The button image
 * is white when on and gray when off. After a toggle, any Painter_PredictionLine is painted and
 * then cleared, leaving no line or ghost pad.
 */
using UnityEngine;
using UnityEngine.UI;
using BayatGames.SaveGameFree;

public class LocalPredictionLine_DomainService : MonoBehaviour 
{
    [SerializeField]
    private Image buttonImage;

    private bool is_Display;

    private const string Key_IsPredictionLine = "IsPredictionLine";

    private void Start()
    {
        // This assigns the field directly rather than through the setter, so loading doesn't write
        // the value back.
        is_Display = SaveGame.Load<bool>(Key_IsPredictionLine, false);
        DisplayUpdate();
    }

    public void Swich_IsDisplay()
    {
        Is_Display = !Is_Display;
        DisplayUpdate();

        Painter_PredictionLine painter = FindObjectOfType<Painter_PredictionLine>();
        if (painter != null)
        {
            painter.Paint_PredictionLine();
            painter.ClearLine();
        }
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
            SaveGame.Save(Key_IsPredictionLine, value);
        }
    }
}
