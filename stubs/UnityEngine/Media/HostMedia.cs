// Stand-in's own host-facing API for the media part (not Unity's): placeholders for missing art, waiting for web requests.
using System.Diagnostics;
using System.Threading;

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

        /// <summary>WWW and UnityWebRequest fetches still running (they run in real time, frames may run faster).</summary>
        public static int PendingWebRequests { get { lock (WebFetch.gate) return WebFetch.pending; } }

        /// <summary>Blocks up to the given real seconds until no fetch is running; true when none is.</summary>
        public static bool WaitForWebRequests(float seconds)
        {
            var clock = Stopwatch.StartNew();
            lock (WebFetch.gate)
                while (WebFetch.pending > 0)
                {
                    int left = (int)(seconds * 1000) - (int)clock.ElapsedMilliseconds;
                    if (left <= 0) return false;
                    Monitor.Wait(WebFetch.gate, left);
                }
            return true;
        }
    }
}
