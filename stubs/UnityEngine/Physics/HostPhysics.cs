// Host-facing API of the engine stand-in (its own, not Unity's): physics part.
namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Names a layer, as a project's tag manager does.</summary>
        public static void DefineLayer(int index, string name)
        {
            LayerMask.names[index] = name;
        }
    }
}
