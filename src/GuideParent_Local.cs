/*
 * Attaches a guide line object to the racket found in the scene. After a short wait it resizes the
 * line so its world height equals lossy_y, then moves it to world z 0 while keeping the racket's x
 * and y. Both branches of set_position do the same scaling and placement. The only difference is
 * the x scale left on the line: 1 in mode two and 2 otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuideParent_Local : MonoBehaviour
{
    Vector3 MeScale;//生成時のmeshのscaleを代入しておく変数
    GameObject rac;
    private const float r = 30; //puckが1ゲームにかける平均時間

    private const float lossy_y = 2.8f;//ガイドラインの長さ

    /// <summary>
    /// Uses the first active Racket_Local; in a scene without one, Start throws before the
    /// coroutine starts.
    /// </summary>
    void Start()
    {
        //相手のラケット
        rac = FindObjectOfType<Racket_Local>().gameObject;

        StartCoroutine(set_position());//これがないとうまく初期位置が設定できない
    }

    IEnumerator set_position() {
        transform.parent = rac.transform;
        // The scale is computed after the wait, using the parent chain's scale as it stands at
        // that moment.
        yield return new WaitForSeconds(0.5f);
        GameManager_Local gm_local = FindObjectOfType<GameManager_Local>();
        MeScale = transform.localScale; //初期のfloor倍率におけるガイドラインの長さを計算して直したりするのに使う
        #region local-game
        if (gm_local.pt_m == GameManager_Local.PointType_Remote.modeTwo) {
            transform.localScale = new Vector3(1, 1, 1f);//GuidParentのscaleを1に
            transform.localEulerAngles = new Vector3(0, 0, 0);//回転を全部０に直して
            // With the local y scale set to 1, this is the parent chain's world y scale; e.g. 4
            // gives a local y of 2.8 / 4 = 0.7, so the world height is 2.8.
            float parent_y = transform.lossyScale.y/transform.localScale.y;//迷路からのサイズ規定値(floorのスケーリングによって変わる）
            transform.localScale = new Vector3(transform.localScale.x, lossy_y/parent_y, transform.localScale.z);//ガイドラインが目標サイズと同じになるように逆数をかける。floor_puk(parentPlane)が10倍のサイズのとき、ガイドラインも10倍。
            #region カメラのZ軸修正
            //親平面が遠くにあったら親からの相対位置ではガイドラインは出てこないから、カメラのZ軸に動きに合わせてガイドラインを動かす必要がある。
            Vector3 parentpos = transform.parent.position;
            // With local position zero the object sits on the parent's origin, so subtracting the
            // parent's z puts it at world z 0; a parent at (1, 2, 5) leaves the guide at (1, 2,
            // 0).
            transform.localPosition = new Vector3(0, 0, 0);
            Vector3 MyPos = transform.position;
            transform.position = new Vector3(MyPos.x, MyPos.y, MyPos.z - parentpos.z);
            #endregion
        }
        else
        {
            //親がステートレスの場合、親からの相対位置でしか設定できないためガイドラインが横方向にわざわざ長いのを作って、ステートレスゴールの場所から自分を最短距離に回転するためにあるステートレスゴールの長さ＋向かい側までの長さに直した。
            float height = 10;
            // The y of this scale is replaced two lines down, so only the x of 2 remains.
            transform.localScale = new Vector3(2, height * 2, 1f);
            transform.localEulerAngles = new Vector3(0, 0, 0);//回転を全部０に直して
            float parent_y = transform.lossyScale.y / transform.localScale.y;//迷路からのサイズ規定値(floorのスケーリングによって変わる）
            transform.localScale = new Vector3(transform.localScale.x, lossy_y / parent_y, transform.localScale.z);//ガイドラインが目標サイズと同じになるように逆数をかける。floor_puk(parentPlane)が10倍のサイズのとき、ガイドラインも10倍。

            #region カメラのZ軸修正
            //親平面が遠くにあったら親からの相対位置ではガイドラインは出てこないから、カメラのZ軸に動きに合わせてガイドラインを動かす必要がある。
            Vector3 parentpos = transform.parent.position;
            transform.localPosition = new Vector3(0, 0, 0);
            Vector3 MyPos = transform.position;
            transform.position = new Vector3(MyPos.x, MyPos.y, MyPos.z - parentpos.z);
            #endregion
        }
        #endregion
    }

    void Update()
    {
       
    }
}                    
