/*
 * Shows a reward's name and explanation in a popup and closes it on request. After each change it
 * rechecks the manager's popups, so NGUI input stays off while any popup is open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evmelio.Tutorial.StartBonus
{
	public class StartBonusRewardDetails : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup CanvasGroup;
		[SerializeField]
		private Text ItemName;
		[SerializeField]
		private Text ItemDescription;

		// Use this for initialization
		void Start ()
		{
			
		}

		public void Init (string _name, string _description, Sprite sprite)
		{
			// Made visible first, which already turns NGUI input off.
			SetVisible(true);
			ItemName.text = _name;
			ItemDescription.text = _description;
		}

		public void OnClickClose ()
		{
			SetVisible(false);
			StartBonusManager.PlaySFXClicked();
		}

		public void SetVisible(bool value)
		{
			this.CanvasGroup.alpha = value ? 1.0f : 0.0f;
			this.CanvasGroup.blocksRaycasts = value;
			this.CanvasGroup.interactable = value;

			StartBonusManager.EnableNGUIInput(StartBonusManager.CheckPopDialog() ? false : true);
		}
	}
}
