// Stand-in for the Unity engine (UnityEngine.EventSystems): the drag handler interface and its pointer data.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 delta { get; set; }
    }
}
