// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Pointer event data and handler interfaces. There is no EventSystem here: the host sends
// pointer events to the handlers itself, as Unity's EventSystem would.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;

        /// <summary>Marks the event as used, so later handlers may ignore it.</summary>
        public virtual void Use() { m_Used = true; }
        public virtual bool used => m_Used;
    }

    public class BaseEventData : AbstractEventData
    {
        /// <summary>Unity's constructor takes the EventSystem; the stand-in has none.</summary>
        public BaseEventData() { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        /// <summary>Unity's constructor takes the EventSystem; the stand-in has none.</summary>
        public PointerEventData() { }

        /// <summary>The mouse button of a click.</summary>
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>Base of the UI components (a MonoBehaviour, as in Unity).</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }

        /// <summary>Active in the hierarchy and enabled.</summary>
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
