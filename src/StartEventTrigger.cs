/*
 * Calls FenvaTo.GameConfig.Init when the object wakes, then fires the serialized inspector event
 * once in Start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Evmelio.Controller.Common;

public class StartEventTrigger : MonoBehaviour
{
	public MSViewController msViewController;

    [SerializeField]
    private UnityEvent _event;

    void Awake()
    {
		FenvaTo.GameConfig.Init ();
    }

    void Start()
    {
        _event.Invoke();
    }
}
