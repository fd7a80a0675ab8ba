// Stand-in for UnityEngine.EventSystems (Unity engine): the pointer-click handler interface and its event data.
// The host delivers a click by calling OnPointerClick with the pointer's screen position.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
    }
}
