// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic, Image, Text, VertexHelper and UIVertex (Unity engine API), no rendering.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount => vertices.Count;

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }
    }

    // Builds its mesh with OnPopulateMesh when enabled, and again in LateUpdate after being marked dirty.
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        bool m_VerticesDirty;

        // The stand-in's own: vertex count of the last OnPopulateMesh, for tests.
        public int populatedVertexCount { get; private set; }

        public virtual Color color
        {
            get => m_Color;
            set { m_Color = value; SetVerticesDirty(); }
        }

        // Without its own material a graphic uses the default UI material, shared by all graphics.
        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set { m_Material = value; SetAllDirty(); }
        }

        // Whether the graphic takes the pointer (HostUI), as Unity's GraphicRaycaster asks.
        public bool raycastTarget { get; set; } = true;
        public virtual Material defaultMaterial => s_DefaultMaterial ?? (s_DefaultMaterial = new Material(Shader.Find("UI/Default")));
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// Only marks the vertices dirty; Unity's also marks layout and material dirty.
        /// </summary>
        public virtual void SetAllDirty() { SetVerticesDirty(); }
        public virtual void SetVerticesDirty() { m_VerticesDirty = true; }

        protected virtual void OnEnable() { Rebuild(); }

        void LateUpdate()
        {
            if (m_VerticesDirty) Rebuild();
        }

        void Rebuild()
        {
            m_VerticesDirty = false;
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            // Only the vertex count is kept; Unity fills the mesh that the canvas renderer draws.
            populatedVertexCount = vh.currentVertCount;
        }

        // One quad over the rect, centred on the pivot.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            // Uses sizeDelta and ignores the pivot value; Unity uses the rect, which differs under
            // stretched anchors or a pivot off centre.
            var half = rectTransform != null ? rectTransform.sizeDelta / 2f : Vector2.zero;
            vh.AddVert(new Vector3(-half.x, -half.y), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(-half.x, half.y), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(half.x, half.y), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(half.x, -half.y), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite
        {
            get => m_Sprite;
            set { m_Sprite = value; SetAllDirty(); }
        }

        public override Texture mainTexture => m_Sprite != null ? m_Sprite.texture : base.mainTexture;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        /// <summary>
        /// Shows one base quad, where Unity's Text builds glyph quads from its font.
        /// </summary>
        public virtual string text
        {
            get => m_Text;
            set
            {
                if (m_Text == value) return;
                m_Text = value ?? "";
                SetVerticesDirty();
            }
        }
    }
}
