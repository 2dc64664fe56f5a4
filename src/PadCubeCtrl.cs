/*
 * Shows three cubes along the direction of the static Pad_Vector while the static Exist_flag is
 * true, and hides them when it turns false. Setup runs only when the Photon player name is
 * "Player". Positions are computed once each time Exist_flag turns true, and only the master
 * client moves the cubes.
 */
using UnityEngine;

public class PadCubeCtrl : MonoBehaviour
{
    //角度を出してPadの落下地点を計算し、そこにCubeを敷いてゲームを盛り上げる作だま><

    public GameObject[] PadCube;
    private GameObject Pad;

    public static bool Exist_flag = false;

    public static Vector3 Pad_Vector;

    //角度
    private float Arc; //弧度法
    [SerializeField] private float R = 50;
    private float Rad; //角度

    private Vector3 Scale;
    private float delta;
    private float dx,dy;
    private float x,y;

    private bool Calc_flag = false;

    // Start is called before the first frame update
    void Start()
    {
        if(PhotonNetwork.playerName == "Player")
        {
            Scale = PadCube[0].transform.localScale;
            // Half the difference between the cube's x and y scale; Calc uses it as the offset
            // between its cubes.
            delta = 0.5f*Scale.x-0.5f*Scale.y;
            // Waits 1.5 s before looking for the object named "Pad(Clone)".
            Invoke("Pad_Get",1.5f);
            Exist_flag = false;
            Calc_flag = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(Exist_flag)
        {
            // Calc_flag limits positioning to once per true period; clearing it in the else branch
            // makes the next true period recompute.
            if(!Calc_flag)
            {
                Calc2();
                PadCube[0].SetActive(true);
                PadCube[1].SetActive(true);
                PadCube[2].SetActive(true);
                Calc_flag = true;
            }
        }
        else
        {
            // PadCube needs at least three entries, because indices 0 to 2 are used directly.
            PadCube[0].SetActive(false);
            PadCube[1].SetActive(false);
            PadCube[2].SetActive(false);
            Calc_flag = false;
        }
    }

    private void Pad_Get()
    {
        //あえて返すゴリ押しな作りをしてみる><
        Pad = GameObject.Find("Pad(Clone)");
    }

    private void Calc()
    {
        Debug.Log("Pad_Vector"+Pad_Vector);

        Arc = Mathf.Atan2(Pad_Vector.y,Pad_Vector.x);

        //角度{degree or Rad} = 360*弧度/2π

        Rad = Arc*(360f/(2f*Mathf.PI));

        dx = delta*Mathf.Sign(Pad_Vector.x);
        dy = delta*Mathf.Sign(Pad_Vector.y);

        x=R*Mathf.Cos(Arc);
        y=R*Mathf.Sin(Arc)+210;

        PadCube[0].transform.position = new Vector3(x-dx,y,0);

        PadCube[1].transform.position = new Vector3(x,y-dy,0);

        PadCube[2].transform.position = new Vector3(x+(-1)*dx,y+(-1)*dy,0);

        // The third cube turns to +135° when x and y have the same sign and to -135° when they
        // differ; a zero component gives 0°.
        PadCube[2].transform.localEulerAngles = new Vector3(0,0,Mathf.Sign(dx)*Mathf.Sign(dy)*135);
    }

    private void Calc2()
    {
        // Other clients still activate the cubes, but at their last positions.
        if(PhotonNetwork.player.IsMasterClient)
        {
            Debug.Log("Pad_Vector"+Pad_Vector);

            // Atan2 returns radians in (-π, π]; for example, Pad_Vector (1, 1) gives π/4.
            Arc = Mathf.Atan2(Pad_Vector.y,Pad_Vector.x);

            //角度{degree or Rad} = 360*弧度/2π

            Rad = Arc*(360f/(2f*Mathf.PI));

            dx = delta*Mathf.Sign(Pad_Vector.x);
            dy = delta*Mathf.Sign(Pad_Vector.y);

            // The cubes sit at R, 1.5R and 2R from the point (0, 210). With R = 50 and an angle of
            // 0 they land at x = 50, 75 and 100, all at y = 210.
            x=R*Mathf.Cos(Arc);
            y=R*Mathf.Sin(Arc) + 210;

            PadCube[0].transform.position = new Vector3(x,y,0);

            x=1.5f*R*Mathf.Cos(Arc);
            y=1.5f*R*Mathf.Sin(Arc) + 210;

            PadCube[1].transform.position = new Vector3(x,y,0);

            x=2.0f*R*Mathf.Cos(Arc);
            y=2.0f*R*Mathf.Sin(Arc) + 210;
            PadCube[2].transform.position = new Vector3(x,y,0);
        }
    }
}
