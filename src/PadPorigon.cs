/*
 * Builds a torus mesh once in Awake and draws it every frame with Graphics.DrawMesh, which renders
 * for that frame only, so Update has to keep calling it. The ring is built around the Y axis and
 * turned 90 degrees about X so it faces along Z, at the root object's x and y.
 */
using UnityEngine;

public class PadPorigon : MonoBehaviour
{
    GameObject Pads;

    [SerializeField]
    Material _material;

    Mesh _mesh;

    void Awake()
    {
        Pads = this.transform.root.gameObject;

        float XZRange = 6.0f; //中心からトーラス全体(外周まで)の半径
        float YRange = 1.5f; //円の半径(高さは2倍)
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
            // Both loops run to div_n inclusive, giving a 21 by 21 grid of 441 vertices; the first
            // and last angles coincide, so the seam is duplicated rather than wrapped.
            var v = 2f * Mathf.PI * i / div_n;
            var z = Mathf.Cos(v) * YRange;
            var y = Mathf.Sin(v) * YRange;

            //XZ平面(円柱の底面円状)に関するループ
            for (int j = 0; j <= div_n; j++)
            {
                var u = 2f * Mathf.PI * j / div_n;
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
                // A vertex from the loops above sits at row * 21 + column; here j picks the row
                // and i the column, and +21 and +22 reach the next row, so the largest index, 418
                // + 22 = 440, stays inside the 441 vertices.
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
        // Vertices are assigned before triangles because Unity checks triangle indices against the
        // current vertex count.
        this._mesh.triangles = tri_indexs.ToArray();
        this._mesh.normals = normals.ToArray();
        this._mesh.RecalculateBounds();

    }
    void Update()
    {
        Graphics.DrawMesh(this._mesh, new Vector3(Pads.transform.position.x, Pads.transform.position.y, 1 - Pads.transform.localScale.y), Quaternion.Euler(90, 0, 0), _material, 0);
    }
}
