// Stand-in for the Unity engine: UnityEngine.EventSystems pointer events, handler interfaces and UIBehaviour.
namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    /// <summary>
    /// Made here with no arguments; Unity's PointerEventData constructor requires an EventSystem.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
    }
}
