// Part of the Unity engine stand-in: the UI event system's base behaviour and event data (no events are sent: there is no input).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class PointerEventData
	{
	}
}
