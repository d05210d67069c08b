/*
 * Holds the label that displays a result popup's message.
 */
using UnityEngine;

public class ResultPopup : MonoBehaviour {

	public UILabel checkText;
}
