/*
 * Toggles a tournament button between its checked visual and its normal visual, and disables
 * clicks while it is checked.
 */
using UnityEngine;

public class TournamentButton : MonoBehaviour {
	[SerializeField]
	private UIButton _button;

	[SerializeField]
	private GameObject _checked;

	[SerializeField]
	private GameObject _normal;

	public void Checked(bool ischecked)
	{
		_button.enabled = !ischecked;
		_checked.SetActive (ischecked);
		_normal.SetActive (!ischecked);
	}
}
