// Stand-in for UnityEngine's Canvas (Unity engine API): a disabled canvas hides the UI under it; sortingOrder orders the
// canvases for the pointer (HostUI), no rendering.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
