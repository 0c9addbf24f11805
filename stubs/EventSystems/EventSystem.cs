// Stand-in for UnityEngine.EventSystems (EventSystem, UIBehaviour, pointer data and handler interfaces; no raycasting).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;

        protected virtual void OnEnable() { current = this; }
        protected virtual void OnDisable() { if (current == this) current = null; }

        /// <summary>
        /// This stub only stores the object, whereas Unity's EventSystem also sends deselect and
        /// select events to the old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        /// <summary>
        /// This is always false in this stub; Unity raycasts the pointer against the UI to answer.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
    }

    public class BaseEventData
    {
        public bool used;
        public BaseEventData(EventSystem eventSystem) { }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public int pointerId;
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public int clickCount;
        public bool dragging;
        public InputButton button;
        public GameObject pointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
