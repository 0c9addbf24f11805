// Stand-in for UnityEngine.UI Selectable and Button (interactable state; onClick fires on Invoke or a pointer click).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        Graphic m_TargetGraphic;

        // Falls back to a Graphic on the same object, as Unity sets it up when the component is added.
        public Graphic targetGraphic
        {
            get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); }
            set { m_TargetGraphic = value; }
        }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        public virtual bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }
}
