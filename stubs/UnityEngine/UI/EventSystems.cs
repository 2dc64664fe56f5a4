// Stand-in for UnityEngine.EventSystems (Unity engine API): pointer handler interfaces and event data.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { }

    /// <summary>
    /// Unlike Unity's, this is built without an EventSystem and carries only these two fields.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
    }
}
