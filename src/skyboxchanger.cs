using UnityEngine;

public class skyboxchanger : MonoBehaviour
{
    int i;
    private float _angle = 0.05f;
    private float _rot = 270;

    public Material[] SkyBox;

    // Start is called before the first frame update
    void Start()
    {
        // -1 matches no index, so the first Update always applies a skybox.
        i = -1;
    }

    // Update is called once per frame
    void Update()
    {
        if(i != RoomCreate.SkyBoxChange)
        {
            // SkyBoxChange must be a valid index into SkyBox.
            RenderSettings.skybox = SkyBox[RoomCreate.SkyBoxChange];
            i = RoomCreate.SkyBoxChange;
        }
        SkyboxRot();
    }

    

    void SkyboxRot()
    {
        // 0.05 degrees per frame, so speed follows frame rate: 3 degrees per second at 60 fps. The
        // value wraps to stay above 0.
        _rot -= _angle;
        if (_rot <= 0)
        {
            _rot += 360;
        }
        RenderSettings.skybox.SetFloat("_Rotation", _rot);
    }
}
