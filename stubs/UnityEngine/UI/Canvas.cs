// Stand-in for UnityEngine's Canvas (Unity engine API): a disabled canvas hides the UI under it, no rendering.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }
}
