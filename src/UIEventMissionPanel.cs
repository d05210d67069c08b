/*
 * Hands a decision press on this panel to the event mission manager's move controller.
 */
using UnityEngine;

public class UIEventMissionPanel : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
    
    public void OnDecided()
    {
        Evmelio.Common.SingletonMonoBehaviour<Evmelio.Manager.EventMissionManager>.Instance.MoveController.MoveDecided();
    }
}
