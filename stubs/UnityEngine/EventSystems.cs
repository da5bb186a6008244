// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): UIBehaviour, the pointer handler
// interfaces and PointerEventData, which the game's classes name. Nothing delivers pointer events here.
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Base of the UI components.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	/// <summary>
	/// A pointer event.
	/// </summary>
	public class PointerEventData
	{
	}

	public interface IPointerDownHandler
	{
	}

	public interface IPointerUpHandler
	{
	}
}
