/*
 * Routes Gesture events to the DigiButton children of this object. Presses, releases and taps
 * below boardData.tapCellThreshold on screen are raycast through uiCamera, and every registered
 * button whose name matches a hit collider is pressed or clicked. A touch that hits a collider
 * sharing this object's name but no button spawns a copy of interferenceSprite at the hit point,
 * which shrinks and is then destroyed. A drag that starts below the threshold sets ignoreDragging,
 * which blocks presses and button handling until the drag ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

using UnityEngine;

/// <summary>
/// UI touch listener.
/// Handles all input regarding buttons
/// </summary>
public class UITouchListener : MonoBehaviour
{	
	public Camera uiCamera;
	
	public UISprite templateColor;
	public GameObject interferenceSprite;

	public GameBoard boardData;

    private bool ignoreDragging = false;
		
	private List<DigiButton> buttons = new List<DigiButton>();
	private List<DigiButton> pressedButtons = new List<DigiButton>();
	
	void Start()
	{
        Gesture.onMultiTapE += OnTapUI;
        Gesture.onChargeStartE += OnPressUI;
        Gesture.onChargeEndE += OnReleaseUI;
        Gesture.onDraggingE += IgnoreDragging;
        Gesture.onDraggingEndE += StopIgnoreDragging;

        // Only buttons with a Collider on their own GameObject are registered, because matching is
        // done against hit colliders.
        foreach (DigiButton child in GetComponentsInChildren<DigiButton>())
        {
            if (child.gameObject.GetComponent<Collider>() != null)
            {
                buttons.Add(child);
            }
        }
        if (buttons.Count <= 1)
        {
            Debug.LogError("UITouchListener found one or less buttons.");
            interferenceSprite.GetComponent<UISprite>().color = buttons[0].sColor;
        }
	}
    public void OnPressUI(ChargedInfo press)
    {
        if (press.pos.y < boardData.tapCellThreshold && !ignoreDragging)
        {
            StartCoroutine(ProcessTouch(press.pos, TOUCH_EVENT.PRESS));
        }
    }

    public void OnReleaseUI(ChargedInfo release)
    {
        // A fully charged hold resets the pressed buttons instead of clicking them. Either way,
        // pressedButtons is emptied afterwards.
        if (release.percent >= 1.0f)
        {
            foreach (DigiButton b in pressedButtons)
            {
                b.ButtonReset();
            }
        }
        else if (release.pos.y < boardData.tapCellThreshold)
        {
            StartCoroutine(ProcessTouch(release.pos, TOUCH_EVENT.RELEASE));
        }

        pressedButtons.Clear();
    }

    public void OnTapUI(Tap tap)
    {
        if (tap.pos.y < boardData.tapCellThreshold)
        {
            StartCoroutine(ProcessTouch(tap.pos, TOUCH_EVENT.TAP));
        }
    }

    public void IgnoreDragging(DragInfo dragInfo)
    {
        if (dragInfo.pos.y < boardData.tapCellThreshold)
        {
            ignoreDragging = true;
        }
    }

    public void StopIgnoreDragging(DragInfo dragInfo)
    {
        ignoreDragging = false;
    }
	
	/// <summary>
	/// The raycast happens at once, but the hits are handled a frame later, so ignoreDragging is
	/// read after that frame.
	/// </summary>
	private IEnumerator ProcessTouch(Vector2 coord, TOUCH_EVENT touchType)
	{
		Ray ray = uiCamera.ScreenPointToRay(coord);
		RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity);
		
		bool bColliderFound = false;
		RaycastHit lowHit = new RaycastHit();
		
		yield return null;
		foreach (RaycastHit hit in hits)
		{
			// Keeps the last hit on a collider named like this object as the place for the
			// invalid-touch marker.
			if (hit.collider.name == this.name)
			{
				lowHit = hit;
			}
			else if (!ignoreDragging)
			{
				foreach (DigiButton button in buttons)
				{
					// Matching is by name, so every registered button sharing a hit collider's
					// name reacts.
					if (hit.collider.name == button.name)
					{
						bColliderFound = true;
						
						if (touchType == TOUCH_EVENT.PRESS)
						{
							button.Press();
							pressedButtons.Add(button);
						}
						else if (touchType == TOUCH_EVENT.RELEASE)
						{
							if (button.requireReactivate)
							{
								button.Click();
							}
							else
							{
								button.Click();
							}
						}
						else
						{
							button.Press();
							// The wait is inside the loop, so any later hits are handled only
							// after this 0.3 s pause.
							yield return new WaitForSeconds(0.3f);
							button.Click();
						}
					}
				}
			}
		}
		
		if (!bColliderFound && lowHit.collider != null)
		{
			GameObject tempSprite = (GameObject)Instantiate(interferenceSprite);
			tempSprite.transform.parent = lowHit.collider.transform;
			tempSprite.transform.localScale = Vector3.one * 0.75f;
			tempSprite.transform.position = lowHit.point;
			tempSprite.transform.localRotation = Quaternion.identity;
			tempSprite.GetComponent<UISprite>().color = buttons[0].GetComponentInChildren<UISprite>().color;
			
			// Shrinks from 0.75 to 0.5 over 0.3 s, then settles to 0.55 over 0.6 s, and the
			// completion callback destroys the copy.
			Sequence invalidTouch = new Sequence(new SequenceParms().OnComplete((x) => { Destroy(tempSprite); }));
			
			invalidTouch.Append(
				HOTween.To(tempSprite.transform, 0.3f, new TweenParms()
				           .Prop("localScale", new Vector3(0.5f, 0.5f, 0f))
				           .Ease(EaseType.EaseOutCirc))
				);
			
			invalidTouch.Append(
				HOTween.To(tempSprite.transform, 0.6f, new TweenParms()
				           .Prop("localScale", new Vector3(0.55f, 0.55f, 0f))
				           .Ease(EaseType.EaseInBounce))
				);
			
			invalidTouch.Play();
		}
	}
}
