using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PadController : MonoBehaviour
{
    const string Collision_EffectName = "StarParticle";
    

    Vector3 def_pos;

    void Awake()
    {
        // Each instance keeps its own spawn point, captured on Awake.
        def_pos = transform.position;
    }
    private void OnCollisionEnter(Collision collision)
    {
    }

    //コルーチン
    public IEnumerator PadResetAndPush(float wait, int sign_y)
    {
        //pad Object is invalid
        GetComponent<MeshRenderer>().enabled = false;
        // Same reset as Pad. The puck is hidden and held still at its spawn point for wait seconds,
        // then launched with a z speed of 0.1–0.7 and a sign from a 1–9 roll.
        transform.position = def_pos;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        float pad_vec_z = Random.Range(0.1f, 0.7f);
        int pad_sign = Random.Range(1, 10);
        PadCubeCtrl.Exist_flag = true;
        yield return new WaitForSeconds(wait);
        //pad Object is valid
        GetComponent<MeshRenderer>().enabled = true;
        PadCubeCtrl.Exist_flag = false;

        Velocity_Change(pad_vec_z, pad_sign, sign_y);
    }
    /// <summary>
    /// x is -0.6 × sign_x and z is vz × (-1)^sign, so an odd sign sends the puck toward negative z.
    /// </summary>
    public void Velocity_Change(float vz, int sign, int sign_x)
    {
        //pad Object push
        GetComponent<Rigidbody>().velocity = new Vector3(-0.6f * sign_x, 0, vz * Mathf.Pow(-1, sign));
    }
}
