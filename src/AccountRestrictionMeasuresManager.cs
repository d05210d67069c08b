/*
 * Requests the account restriction notice each time the object is enabled. It lays the notice out
 * as a title plus a downward stack of labels cloned from textOrigin, with the home button placed
 * below them. The listener is removed on the first reply, so each enable handles one response. The
 * back and navigation buttons hide the screen and hand off to the back-button stack or the common
 * menu.
 */
using Evmelio.Api;
using Evmelio.Api.Common;
using Evmelio.Manager;
using UnityEngine;
using UnityEngine.Events;
using Evmelio.Common;

public class AccountRestrictionMeasuresManager : MonoBehaviour
{
	[SerializeField] private UILabel				titleLabel;
	[SerializeField] private UILabel				textOrigin;
	[SerializeField] private GameObject				textParent;
	[SerializeField] private UIButton				homeButton;
	[SerializeField] private CommonMenuManager		commonMenuManager;
	[SerializeField] private UIPanel				upperBarPanel;
	[SerializeField] private GameObject				SceneChangeActiveFalseObject;

	private void OnEnable()
	{
		ApiManager.AddResponseListener<Evmelio.Api.account_constraint.account_constraint>(OnResponse);
		ApiManager.StartRequest<Evmelio.Api.account_constraint.account_constraint>();
	}

	/// <summary>
	/// Entry 0 becomes the title and is skipped in the loop, so the response must hold at least one
	/// constraint.
	/// </summary>
	private void OnResponse(ResponseBase _response)
	{
		ApiManager.RemoveResponseListener<Evmelio.Api.account_constraint.account_constraint>(OnResponse);
		Evmelio.Api.account_constraint.account_constraint _accountConstraintResponse = _response as Evmelio.Api.account_constraint.account_constraint;
		
		int offsetY		=	320;
		UILabel prevLabel = null;

		titleLabel.text	=	_accountConstraintResponse.constraint[0].text.Replace("<br>","\n");

		int	Count		=	0;   
		foreach (Evmelio.Api.account_constraint.Constraint _accountConstraint in _accountConstraintResponse.constraint)
		{
			if (Count != 0)
			{
				var _uiLabel = Instantiate(textOrigin);
				_uiLabel.transform.SetParent(textParent.transform, false);

				if (prevLabel != null)
				{
					// Each label after the first steps down by the previous label's height plus
					// 10, and 30 more for type 1; e.g. from 320 with a 40-high previous label and
					// type 1, the next label sits at 240.
					offsetY -= prevLabel.height + 10;
					if (_accountConstraint.type == 1) offsetY -= 30;
				}
				_uiLabel.transform.localPosition		=	new Vector3(textOrigin.transform.localPosition.x, offsetY, 0.0f);
				
				_uiLabel.text = _accountConstraint.text.Replace("<br>","\n");
				_uiLabel.gameObject.SetActive(true);
				prevLabel = _uiLabel;
			}
			Count++;
		}
		// The home button sits 200 units below the last label's position; with only a title it
		// goes to 120.
		homeButton.transform.localPosition	=	new	Vector3(homeButton.transform.localPosition.x,offsetY - 200, 0.0f);

		textParent.SetActive(true);
	}

	public void OnBackButtonClick(UIButton uiButton_)
	{
		// With nothing on the back stack there is no screen to return to, so back acts like home.
		if (SingletonMonoBehaviour<BackButtonController>.Instance.CheckStackCount() == 0)
		{
			OnHomeBtnClick();
		}
		else
		{
			gameObject.SetActive(false);
			SceneChangeActiveFalseObject.SetActive(false);
			SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
		}
	}

	//	各種ボタンクリック
	public void OnHomeBtnClick()
	{
		HideAccountRestriction();
		commonMenuManager.OnHomeBtnClick();
	}
	
	public void OnGachaBtnClick()
	{
		HideAccountRestriction();
		commonMenuManager.OnGachaBtnClick();
	}
	
	public void OnMissionBtnClick()
	{
		HideAccountRestriction();
		commonMenuManager.OnMissionBtnClick();
	}
	
	public void OnDockBtnClick()
	{
		HideAccountRestriction();
		commonMenuManager.OnDockBtnClick();
	}
	
	public void OnMenuClick()
	{
		HideAccountRestriction();
		commonMenuManager.OnMenuClick();
	}
	
	private void HideAccountRestriction()
	{
		// Clearing the back stack before leaving keeps a later back press from returning here.
		SingletonMonoBehaviour<BackButtonController>.Instance.Clear();
		gameObject.SetActive(false);
		SceneChangeActiveFalseObject.SetActive(false);
	}
}
