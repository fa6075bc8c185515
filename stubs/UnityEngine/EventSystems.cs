// Stand-in for the Unity engine (UnityEngine.EventSystems): UIBehaviour, pointer event data and the handler interfaces.
namespace UnityEngine.EventSystems
{
    // Base of the UI components, as in Unity.
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    // The scene's event system; holds nothing here (the host sends pointer events itself).
    public class EventSystem : UIBehaviour
    {
    }

    // One pointer (finger) event, as the host hands it to the handlers below.
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public int pointerId { get; set; }

        // Screen position in pixels.
        public Vector2 position { get; set; }

        // True from press until the pointer starts a drag; the click handler runs only while true.
        public bool eligibleForClick { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
