/*
 * Removes its object three seconds after the object starts.
 */
using UnityEngine;

//爆発エフェクト用のオブジェクトに配置する自壊スクリプト
public class SelfDestroyScript : MonoBehaviour
{
    private void Start()
    {
        Destroy(this.gameObject, 3.0f);
    }
}
