/*
 * Binds one start-bonus panel to its StartBonus record. Init shows the cleared marker when
 * is_cleard is 1 and wires PanelButton to pass the record to the given callback.
 */
using UnityEngine;
using UnityEngine.Events;
using FenvaTo.Util;
using Evmelio.Api.StartBonus;
using Evmelio.Common;
using UnityEngine.UI;
using Evmelio.Manager;

namespace Evmelio.Tutorial.StartBonus
{
	public class StartBonusPanelItem : MonoBehaviour
	{
		[SerializeField]
		private int PanelType;

		[SerializeField]
		private Button PanelButton;
		[SerializeField]
		private Image PanelImage;
		[SerializeField]
		private Image ClearedImage;
		[SerializeField]
		private Button button;

		private UnityAction<Evmelio.Api.StartBonus.StartBonus> OnPanelClicked = null;
		private Evmelio.Api.StartBonus.StartBonus Bonus;

		private bool isGotoMission;
		private bool isSendPresent;
		private string loadTargetURL;


		public void Init(Evmelio.Api.StartBonus.StartBonus bonus, UnityAction<Evmelio.Api.StartBonus.StartBonus> _OnPanelClicked, bool isClear)
		{
			Bonus = bonus;
			ClearedImage.gameObject.SetActive (Bonus.is_cleard == 1);
			isGotoMission = Bonus.is_cleard == 0 && Bonus.start_bonus_id != 6;
			loadTargetURL = Bonus.url;

			PanelButton.enabled = true;
			PanelButton.onClick.RemoveAllListeners();
			PanelButton.onClick.AddListener(OnButtonClick);
			OnPanelClicked = _OnPanelClicked;

			// Only this second button depends on isClear; PanelButton stays enabled either way.
			button.enabled = isClear ? false : true;
		}

		/// <summary>
		/// Init must have stored a non-null callback, or the click throws.
		/// </summary>
		private void OnButtonClick()
		{
			OnPanelClicked(Bonus);
		}

		public Image GetPanelImage()
		{
			return this.PanelImage;
		}
	}
}
