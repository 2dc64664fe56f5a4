/*
 * Only for the player named "Player", builds the same torus construction as PadPorigon but with a
 * tube radius of 2 and a ring radius scaled by a paddle-size room property. Update then draws it
 * every frame at the root object's x and y, at z equal to minus the root's y scale. The size key
 * is picked so it always belongs to the side that owns this object's PhotonView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;

public class Porigon : Racket
{
    GameObject Rackets;

    [SerializeField]
    Material _material;

    Mesh _mesh;

    /// <summary>
    /// Mesh and Rackets are only set when the player name is "Player"; otherwise Update draws
    /// nothing.
    /// </summary>
    void Awake()
    {
        if(PhotonNetwork.playerName == "Player")
        {

            Rackets = this.transform.root.gameObject;

            float XZRange = 13f; //中心からトーラス全体(外周まで)の半径
            ExitGames.Client.Photon.Hashtable CustomProperties = PhotonNetwork.room.CustomProperties;

            // Owned on the master, or not owned on the guest, both mean the master's racket, so
            // those cases read MasterPaddleSize; the other two cases read GuestPaddleSize.
            if (photonView.isMine)
            {
                if (PhotonNetwork.isMasterClient)
                {

                    // TryGetValue leaves paddle_size null if the key is absent, and the int cast then
                    // throws; size 0 gives a 0.75 factor, each step adds 0.25, e.g. size 2 gives
                    // 13 * 1.25 = 16.25.
                    CustomProperties.TryGetValue("MasterPaddleSize", out object paddle_size);
                    XZRange = XZRange * (0.75f + ((int)paddle_size * 0.25f));
                }
                else
                {
                    CustomProperties.TryGetValue("GuestPaddleSize", out object paddle_size);
                    XZRange = XZRange * (0.75f + ((int)paddle_size * 0.25f));
                }
            }
            else
            {
                if (PhotonNetwork.isMasterClient == false)
                {
                    CustomProperties.TryGetValue("MasterPaddleSize", out object paddle_size);
                    XZRange = XZRange * (0.75f + ((int)paddle_size * 0.25f));
                }
                else
                {
                    CustomProperties.TryGetValue("GuestPaddleSize", out object paddle_size);
                    XZRange = XZRange * (0.75f + ((int)paddle_size * 0.25f));
                }
            }
            float YRange = 2f; //円の半径(高さは2倍)
            int div_n = 20; //分割数

            //Meshのインスタンスを生成
            this._mesh = new Mesh();

            // メッシュの座標を計算する。
            var points = new System.Collections.Generic.List<Vector3>();
            var tri_indexs = new System.Collections.Generic.List<int>();
            var normals = new System.Collections.Generic.List<Vector3>();
            //y軸方向(高さ)に関するループ
            for (int i = 0; i <= div_n; i++)
            {
                // With div_n 20 the grid has 21 by 21 vertices with the seam duplicated, and the
                // face loop below makes 800 triangles from 2400 indices.
                var v = 2f * Mathf.PI * i / div_n;
                var z = Mathf.Cos(v) * YRange;
                var y = Mathf.Sin(v) * YRange;

                //XZ平面(円柱の底面円状)に関するループ
                for (int j = 0; j <= div_n; j++)
                {
                    var u = 2f * Mathf.PI * j / div_n;
                    // x and zz lie on a circle of radius XZRange + z, with z between -2 and 2;
                    // e.g. XZRange 16.25 makes the ring span 14.25 to 18.25 from the centre.
                    var x = Mathf.Cos(u) * (XZRange + z);
                    var zz = Mathf.Sin(u) * (XZRange + z);
                    points.Add(new Vector3(x, y, zz));
                    normals.Add(new Vector3(z * Mathf.Cos(u), y, z * Mathf.Sin(u)));
                }
            }

            // メッシュの面を計算
            for (int i = 0; i < div_n; i++)
            {
                for (int j = 0; j < div_n; j++)
                {
                    var v = (div_n + 1) * j + i;
                    tri_indexs.Add(v);
                    tri_indexs.Add(v + div_n + 2);
                    tri_indexs.Add(v + 1);
                    tri_indexs.Add(v);
                    tri_indexs.Add(v + div_n + 1);
                    tri_indexs.Add(v + div_n + 2);
                }
            }

            // メッシュにデータを設定
            this._mesh.vertices = points.ToArray();
            // Triangles are set after vertices because Unity rejects indices beyond the current
            // vertex count.
            this._mesh.triangles = tri_indexs.ToArray();
            this._mesh.normals = normals.ToArray();
            this._mesh.RecalculateBounds();
        }
        

    }
    void Update()
    {
        if (Rackets == null) return;
        // DrawMesh lasts one frame, so it runs each Update; Euler(90, 0, 0) turns the ring from
        // the XZ plane into the XY plane.
        Graphics.DrawMesh(this._mesh, new Vector3(Rackets.transform.position.x, Rackets.transform.position.y, -Rackets.transform.localScale.y), Quaternion.Euler(90, 0, 0), _material, 0);
    }
}
