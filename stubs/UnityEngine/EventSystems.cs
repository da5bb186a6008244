// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): UIBehaviour, the pointer handler
// interfaces and PointerEventData. Pointer events reach handlers when the host calls them.
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Base of the UI components.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	/// <summary>
	/// A pointer event: where the pointer is.
	/// </summary>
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
}
