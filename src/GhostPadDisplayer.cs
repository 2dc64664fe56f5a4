/*
 * Shows or hides the scene object named Ghost_Pad by toggling its MeshRenderer, and moves it to
 * the given point when shown. Both methods look the object up again if Start didn't find it.
 */
using UnityEngine;

public class GhostPadDisplayer : MonoBehaviour 
{
    private GameObject Ghost_Pad;


    private void Start()
    {
        Ghost_Pad = GameObject.Find("Ghost_Pad");
    }

    public void Display_Pad(Vector3 display_point)
    {
        if (Ghost_Pad == null) { Ghost_Pad = GameObject.Find("Ghost_Pad"); }

        Ghost_Pad.transform.position = display_point;
        Ghost_Pad.GetComponent<MeshRenderer>().enabled = true;
    }

    public void Hide_Pad()
    {
        if (Ghost_Pad == null) { Ghost_Pad = GameObject.Find("Ghost_Pad"); }

        Ghost_Pad.GetComponent<MeshRenderer>().enabled = false;
    }
}
