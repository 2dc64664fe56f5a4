/*
 * Gives each prefab instance its own ColorPalette in Awake. thisColorChange paints the first Image
 * found on this object or its children with the colour the palette returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorPaletteImagePrefab : MonoBehaviour {
    public ColorPalette colorPalette { get; private set; }

    private void Awake() {
        colorPalette = new ColorPalette();
    }

    public void thisColorChange() {
        GetComponentInChildren<Image>().color = colorPalette.ReturnColor();
    }
}
