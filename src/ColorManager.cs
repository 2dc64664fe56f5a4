/*
 * Recolors three assigned materials from a fixed palette of white, black, a blue host color and a
 * red guest color. Each method uses its argument as an index into that palette, so only 0–3 are
 * accepted. Because the materials are shared assets, every renderer using them changes colour.
 */
using UnityEngine;

public class ColorManager : MonoBehaviour {
    private static Color hostcolor = new Color(66 / 255.0f, 91 / 255.0f,245 / 255.0f);
    private static Color guestcolor = new Color(224 / 255.0f, 31 / 255.0f, 31 / 255.0f);
    /// <summary>
    /// Static fields are initialized before instance fields, so hostcolor and guestcolor are ready
    /// when this array is built.
    /// </summary>
    Color[] colors = new Color[]{Color.white,  Color.black,   hostcolor,  guestcolor };
    [SerializeField] private Material battlefloor;

    [SerializeField] private Material myracket;
    [SerializeField] private Material enemyracket;

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void FildColorChange(int color_num) {
        battlefloor.color = colors[color_num];
    }

    public void HostRacketColorChange(int color_num) {
        myracket.color = colors[color_num];
    }

    public void EnemyRacketColorChange(int color_num) {
        enemyracket.color = colors[color_num];
    }
}
