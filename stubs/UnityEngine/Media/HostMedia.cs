// Stand-in's own host-facing API for the media part (not Unity's): placeholders for missing art.
namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>A named blank sprite on a 4x4 white texture, standing in for art the project does not have.</summary>
        public static Sprite BlankSprite(string name)
        {
            var tex = new Texture2D(4, 4) { name = name };
            var white = new Color32[16];
            for (int i = 0; i < white.Length; i++) white[i] = new Color32(255, 255, 255, 255);
            tex.SetPixels32(white);
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
