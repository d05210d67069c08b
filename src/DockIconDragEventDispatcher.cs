/*
 * Relays drag start and release to this GameObject and all of its descendants by broadcasting
 * OnDragEventStarted and OnDragEventReleased. Because DontRequireReceiver is passed, objects
 * without a matching method are skipped rather than logged as errors.
 */
using UnityEngine;

public class DockIconDragEventDispatcher : MonoBehaviour
{
    #region MONO

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    #endregion MONO

    #region SEND EVENTS

    public void OnDragEventStart(object parameter)
    {
        this.BroadcastMessage("OnDragEventStarted", parameter, SendMessageOptions.DontRequireReceiver);
    }

    public void OnDragEventRelease()
    {
        this.BroadcastMessage("OnDragEventReleased", SendMessageOptions.DontRequireReceiver);
    }

    #endregion SEND EVENTS
}
