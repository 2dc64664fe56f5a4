/*
 * Runs a puck. It tints the puck's first two materials with OptionManager.PackColor and sets its
 * launch velocity. On each collision it reflects the stored velocity about the contact normal,
 * spawns a star particle and plays a hit sound. afterReflectVero holds the last velocity this
 * script set, and reflection uses it instead of the body's current velocity. Each velocity change
 * repaints the prediction line.
 */
using UnityEngine;

public class Pad_Local : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem starParticle;
    [SerializeField]
    private MeshRenderer mr;

    [SerializeField]
    private Rigidbody rb;
    private Vector3 vec = Vector3.zero;

    private Vector3 objNormalVector = Vector3.zero;

    [HideInInspector] public Vector3 afterReflectVero = Vector3.zero;

    private int hit = 0;

    void Start()
    {
        // The renderer needs at least two materials; the edited array is assigned back to apply
        // the tint.
        Material[] mats = mr.materials;
        Material currentMat1 = mats[1];
        currentMat1.color = OptionManager.PackColor;
        mats[1] = currentMat1;
        Material currentMat0 = mats[0];
        currentMat0.color = OptionManager.PackColor;
        mats[0] = currentMat0;
        mr.materials = mats;
        hit = 0;
    }


    //開始時の速度
    public void Velocity_Change(float vz,int sign,int sign_x)
    {
        // sign picks the z direction: even gives +vz, odd gives -vz. For example vz = 5, sign = 1,
        // sign_x = 1 gives (-0.6, 0, -5).
        rb.velocity = new Vector3(-0.6f*sign_x,0,vz*Mathf.Pow(-1,sign));
        afterReflectVero = rb.velocity;
        GetComponent<Painter_PredictionLine>().Paint_PredictionLine();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ObjectVelocityChange(bool up)
    {
        if(up)
        {
            // Speed 6 becomes 9 when up is true and 4 when it is false; afterReflectVero is
            // updated so the next bounce keeps the new speed.
            rb.velocity *= 1.5f;
        }
        else
        {
            rb.velocity /= 1.5f;
        }
        afterReflectVero = rb.velocity;
    }

    void OnCollisionEnter(Collision collision)
    {

             // Only the first contact point is used for both the normal and the particle position.
             objNormalVector = collision.contacts[0].normal;
             //反射座標
             var reflect = Vector3.Reflect(afterReflectVero, objNormalVector);
             var particle = Instantiate(starParticle.gameObject);
             particle.transform.position = collision.contacts[0].point;
             if(collision.gameObject.tag == "SideWall")
             {
                 SeManager_Local.PlayOneShot(1,1.0f);
                 hit++;
             }
             if(collision.gameObject.tag == "Wall")
             {
                 SeManager_Local.PlayOneShot(1,1.0f);
                 hit++;
             }

             if(collision.gameObject.tag == "MyRacket")
             {
                 SeManager_Local.PlayOneShot(0,1.0f);
                 var racket = collision.gameObject.GetComponent<Racket_Local>();
                 // The racket's sideways speed is added to x and its magnitude to z. For example,
                 // reflect (1, 0, 4) with a racket velocity x of -2 gives (-1, 0, 6).
                 rb.velocity = new Vector3(reflect.x + racket.racket_pos_velocity.x,reflect.y,reflect.z+Mathf.Abs(racket.racket_pos_velocity.x));
                 afterReflectVero = rb.velocity;
             }
             else
             {
                  if(collision.gameObject.tag == "EnemyRacket")
                  {SeManager_Local.PlayOneShot(0,1.0f);}
                  // Every hit that is not MyRacket, walls included, takes the plain reflection.
                  rb.velocity = reflect;
                  afterReflectVero = rb.velocity;
             }
             // Unity calls the OnCollisionEnter of this object's scripts in no set order, so the
             // line is painted again from the velocity set above.
             GetComponent<Painter_PredictionLine>().Paint_PredictionLine();
    }
}
