/*
 * Overrides SendConfirmRequest with a body that only writes a debug log entry.
 */
using UnityEngine;

public class DominatePartyManager : MissionPartyManager {
	public override void SendConfirmRequest() {
		Debug.Log("hoge");
	}
}
