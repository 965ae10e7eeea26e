// Stand-in for UnityEngine.EventSystems (Unity engine): the pointer data and handler interfaces the game scripts use.
namespace UnityEngine.EventSystems
{
    // Made by whoever delivers a press (the host or a test): only the screen position is read.
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
