/*
 * Draws a UI band between an outer and an inner outline, given as pairs of points scaled by the
 * RectTransform size. Each pair adds two vertices, and each pair of neighboring pairs is joined by
 * two triangles. With _isClosed, the last pair is also joined back to the first. Every vertex
 * takes its UV from the center of the sprite, so the band shows that one texel tinted by the
 * graphic's color.
 */
using UnityEngine;
using UnityEngine.UI;
using BayatGames.SaveGameFree;

public class FieldManager : Graphic
{
    public Sprite sprite;

    [SerializeField]
    bool _isClosed;

    [SerializeField]
    VertexPair[] _vertices;

    public override Texture mainTexture
    {
        get
        {
            if (sprite != null) return sprite.texture;
            return base.mainTexture;
        }
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        // A strip needs at least two pairs; with fewer, the mesh stays empty.
        if (_vertices.Length < 2) return;
        Vector2 uv0;
        uv0 = new Vector2();
        var size = rectTransform.sizeDelta;
        if (sprite != null)
        {
            float xMin = sprite.rect.x;
            float yMin = sprite.rect.y;
            // A packed sprite's position in its atlas comes from textureRect rather than rect.
            if (sprite.packed)
            {
                xMin = sprite.textureRect.x;
                yMin = sprite.textureRect.y;
            }
            uv0.x = (xMin + sprite.rect.width / 2f) / sprite.texture.width;
            uv0.y = (yMin + sprite.rect.height / 2f) / sprite.texture.height;
        }

        var position = new Vector2();
        for (int i = 0; i < _vertices.Length; i++)
        {
            var pair = _vertices[i];
            position = pair.outer;
            // Points are fractions of the rect size; for example, (0.5, 0.25) on a 200×100 rect
            // becomes (100, 25), measured from the pivot.
            position.x *= size.x;
            position.y *= size.y;
            vh.AddVert(position, color, uv0);
            position = pair.inner;
            position.x *= size.x;
            position.y *= size.y;
            vh.AddVert(position, color, uv0);
        }

        // Pair i owns vertex 2i (outer) and 2i+1 (inner); for example, 4 pairs give 8 vertices and
        // 6 triangles, plus 2 more when closed.
        for (int i = 0; i < _vertices.Length - 1; i++)
        {
            vh.AddTriangle(i * 2, i * 2 + 1, (i + 1) * 2);
            vh.AddTriangle(i * 2 + 1, (i + 1) * 2, (i + 1) * 2 + 1);
        }

        if (_isClosed)
        {
            var lastIndex = _vertices.Length - 1;
            vh.AddTriangle(0, 1, lastIndex * 2);
            vh.AddTriangle(1, lastIndex * 2 + 1, lastIndex * 2);
        }
    }

    [System.Serializable]
    struct VertexPair
    {
        public Vector2 outer;
        public Vector2 inner;
    }
}
