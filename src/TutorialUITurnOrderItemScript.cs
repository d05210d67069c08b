/*
 * Turn-order item for the tutorial whose empty Start skips the base Start.
 */
using UnityEngine;

public class TutorialUITurnOrderItemScript : UITurnOrderItemScript {

	protected override void Start () {
	}
}
