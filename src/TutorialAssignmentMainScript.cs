/*
 * Holds two button references and has no behaviour of its own.
 */
using UnityEngine;

public class TutorialAssignmentMainScript : MonoBehaviour
{
	public UIButton leaveItButton;
	public UIButton closeButton;
}
