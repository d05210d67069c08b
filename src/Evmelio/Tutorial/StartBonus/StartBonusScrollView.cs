/*
 * Sets up the scroll view footer in one of two layouts, a single coloured button or a left and
 * right pair. It moves the buttons under the reward list so they scroll with it, and toggles
 * scrolling and the title.
 */
using UnityEngine;
using Evmelio.Common;
using Evmelio.Manager;

namespace Evmelio.Tutorial.StartBonus
{
	public class StartBonusScrollView : MonoBehaviour
	{
		public Transform RootRewardList;
		public GameObject Header;

		[SerializeField]
		private GameObject buttonsParent;

		[SerializeField]
		private GameObject OnlyBackButtonPrefab;

		[SerializeField]
		private UnityEngine.UI.Image typeOneButton;

		[SerializeField]
		private UnityEngine.UI.Text buttonText;

		[SerializeField]
		private GameObject BackAndPressentButtonPrefab;

		[SerializeField]
		private UnityEngine.UI.Image typeTwoButtonLeft;

		[SerializeField]
		private UnityEngine.UI.Image typeTwoButtonRight;

		[SerializeField]
		private GameObject scrollbar;

		[SerializeField]
		private UnityEngine.UI.ScrollRect scrollRect;

		[SerializeField]
		private UnityEngine.UI.Text titleText;

		//===============

		//SETUP BUTTON===============
		public void SetButtonActionOnly(System.Action callback, Color color, string text) //type 1
		{
			OnlyBackButtonPrefab.SetActive (true);
			BackAndPressentButtonPrefab.SetActive (false);
			SetButtonAction (callback, typeOneButton.gameObject);
			// SetParent keeps the world position by default, so the buttons change parent without
			// moving on screen.
			buttonsParent.transform.SetParent (RootRewardList);

			Debug.Log ( typeOneButton.name + " : " + color);
			typeOneButton.color = color;

			buttonText.text = text;
		}

		public void SetButtonBackAndPressent(System.Action callbackLeft, System.Action callbackRight) //type 2
		{
			OnlyBackButtonPrefab.SetActive (false);
			BackAndPressentButtonPrefab.SetActive (true);
			SetButtonAction (callbackLeft, typeTwoButtonLeft.gameObject);
			SetButtonAction (callbackRight, typeTwoButtonRight.gameObject);
			buttonsParent.transform.SetParent (RootRewardList);
		}

		/// <summary>
		/// Adds without removing, so each setup call on the same button adds another listener, and
		/// one tap then runs every stored callback; the callback runs before the click sound.
		/// </summary>
		private void SetButtonAction(System.Action callback, GameObject buttonObject)
		{
			UnityEngine.UI.Button tempButton = buttonObject.GetComponent<UnityEngine.UI.Button>();
			tempButton.onClick.AddListener(delegate
			{
				callback.Invoke();

				StartBonusManager.PlaySFXClicked();
			});
		}
		//====================

		public void ScrollbarAct(bool isAct)
		{
			scrollRect.enabled = isAct;
			scrollbar.SetActive (isAct);
		}

		public void SetTitle(string _text)
		{
			titleText.text = _text;
		}


	}
}
