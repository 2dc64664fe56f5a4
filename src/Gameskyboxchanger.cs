using UnityEngine;

public class Gameskyboxchanger : MonoBehaviour
{
    public Material [] SkyBox;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Master and guest see different skyboxes, so SkyBox needs two entries.
        if (PhotonNetwork.player.IsMasterClient)
        {
            RenderSettings.skybox = SkyBox[0];
        }

        else
        {
            RenderSettings.skybox = SkyBox[1];
        }
        SkyboxRot();
    }

    private float _angle=0.01f;
    private  float _rot=270;
    private void SkyboxRot()
    {
        // Turns 0.01 degrees per frame, so the speed follows the frame rate. The angle wraps back
        // into 0–360.
        _rot -= _angle;
        if(_rot <= 0)
        {
            _rot += 360;
        }
        RenderSettings.skybox.SetFloat("_Rotation", _rot);
    }
}
