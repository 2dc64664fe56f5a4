/*
 * Networked puck: Awake paints it with OptionManager.PackColor and records its spawn point, and
 * PadResetAndPush hides, parks and relaunches it. Each collision broadcasts a star effect to all
 * clients and notes which goal zone was touched. The statics hit, color and Pos_Pad are shared
 * with other scripts; HitCount displays hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pad : MonoBehaviour
{
    [SerializeField] private ParticleSystem starParticle;
    [SerializeField] private PhotonView _photonView;
    [SerializeField] private MeshRenderer mr;
    int which;
    int mystart;
    Vector3 vec;
    float speed;
    public static int hit;
    public static int color;    //境界判定のための変数

    const float pow = 0.01f;        //エアーホッケーのコマの質量設定
    const float base_vec = 450f;    //コマの射出速度を線形的に比例定数としている
    const float vertical = 0.0f;
    const float horizon_min = 1f;
    const float horizon_max = 7f;

    private bool Padstart_flag;
    private bool Goal_flag;
    private bool RacketHitSE_flag;
    /**
     * 自身の位置
     * 得点計算に必要
     */
    public static float Pos_Pad;

    private void Awake()
    {
        color = 0;

        Padstart_flag = false;
        def_pos = transform.position;
        // Renderer.materials returns a copy of the array, so the tinted entries are written back;
        // slots 0 and 1 are both tinted, so the renderer needs at least two materials.
        Material[] materials = mr.materials;

        Material material = materials[1];
        material.color = OptionManager.PackColor;
        materials[1] = material;

        material = materials[0];
        material.color = OptionManager.PackColor;
        materials[0] = material;

        mr.materials = materials;
    }
    // Start is called before the first frame update
    void Start()
    {
        RacketHitSE_flag = false;
        hit = 0;
        color = 0;
        speed = 1.0f;
    }

    float vx;
    int sign;
    /// <summary>
    /// Being static, def_pos is shared by every Pad and holds the spawn point of whichever ran
    /// Awake last.
    /// </summary>
    static Vector3 def_pos;
    // Update is called once per frame
    void Update()
    {
        if (Systems.One) {
            color = 0;
        }
        if (!Padstart_flag) {
            Padstart_flag = true;
        }
    }
    //コルーチン
    public IEnumerator PadResetAndPush(float wait, int sign_y)
    {
        //pad Object is invalid
        GetComponent<MeshRenderer>().enabled = false;
        // The puck is hidden and held still at its spawn point with Exist_flag true for wait
        // seconds, then shown and launched.
        transform.position = def_pos;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        float pad_vec_z = Random.Range(0.1f, 0.7f);
        // pad_sign is 1..9 since the int overload excludes the top; odd values flip z negative, so
        // five rolls in nine head toward negative z.
        int pad_sign = Random.Range(1, 10);
        PadCubeCtrl.Exist_flag = true;
        yield return new WaitForSeconds(wait);
        //pad Object is valid
        GetComponent<MeshRenderer>().enabled = true;
        PadCubeCtrl.Exist_flag = false;

        Velocity_Change(pad_vec_z, pad_sign, sign_y);
    }
    /// <summary>
    /// x speed is always 0.6 toward -sign_x and z is vz times (-1)^sign: vz 0.4, sign 3 and sign_x
    /// 1 give (-0.6, 0, -0.4).
    /// </summary>
    public void Velocity_Change(float vz, int sign, int sign_x)
    {
        //pad Object push
        GetComponent<Rigidbody>().velocity = new Vector3(-0.6f * sign_x, 0, vz * Mathf.Pow(-1, sign));
    }

    /**
     * 手動で移動させる
     */
    private void Mo()
    {
        PadCubeCtrl.Exist_flag = true;
        if (mystart == 0)
        {
            PadCubeCtrl.Pad_Vector = new Vector3(vx * Mathf.Pow(-1, sign), -0, 0);
        }
        else
        {
            PadCubeCtrl.Pad_Vector = new Vector3(vx * Mathf.Pow(-1, sign), 0, 0);
        }
    }

    //パックの速度変化
    public void ObjectVelocityChange(bool up)
    {
        // Multiplying and dividing by 1.5 are exact inverses: a speed of 2 becomes 3, then returns
        // to 2.
        if(up)
        {
            GetComponent<Rigidbody>().velocity *= 1.5f;
        }
        else
        {
            GetComponent<Rigidbody>().velocity /= 1.5f;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Every collision sends the RPC to all clients, this one included, to spawn a star at the
        // first contact point.
        _photonView.RPC("MakeStarParticle_PunRPC", PhotonTargets.All, collision.contacts[0].point);
        if (collision.gameObject.tag == "MyOutZone" && !Goal_flag)
        {
            SeManager_Local.PlayOneShot(2);
            mystart = 0;
        }
        else if (collision.gameObject.tag == "EnemyOutZone" && !Goal_flag)
        {
            SeManager_Local.PlayOneShot(2);
            mystart = 1;
        }
    }

    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
    [PunRPC]
    void MakeStarParticle_PunRPC(Vector3 pos){
        Instantiate(starParticle).transform.position = pos;
    }
}
