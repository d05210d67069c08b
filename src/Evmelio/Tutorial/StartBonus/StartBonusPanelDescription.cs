/*
 * Fills the reward description popup: Init sets the texts, rebuilds the reward list from the
 * bonuses, shows the mission button only when a URL is given and stores a one-shot mission
 * callback. FinishMission sends a Finish request with MISSION_TYPE, and the response handler
 * returns to the home scene whatever the result. Each show or hide rechecks the manager's popups
 * to turn NGUI input off or on.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Evmelio.Api.StartBonus;
using UnityEngine.UI;
using Evmelio.Manager;
using Evmelio.Api.Common;

namespace Evmelio.Tutorial.StartBonus
{
	public class StartBonusPanelDescription : MonoBehaviour
	{
		[SerializeField]
		private Text HeaderTitle;
		[SerializeField]
		private Text RewardDescription;
		[SerializeField]
		private Button MissionButton;
		[SerializeField]
		private Text MissionButtonText;
		[SerializeField]
		private GameObject PrefabRewardListItem;
		[SerializeField]
		private Transform RootRewardList;
		[SerializeField]
		private CanvasGroup CanvasGroup;
		[SerializeField]
		private GameObject scrollbar;
		[SerializeField]
		private ScrollRect scrollRect;

		private UnityAction<string> OnGotoMission = null;
		private string URL;

		public STARTBONUS_TYPES MISSION_TYPE;

		public void Init(string title, string description, string mission_text, string url, List<Bonus> bonuses, UnityAction<string> _OnGotoMission)
		{
			HeaderTitle.text = title;
			RewardDescription.text = description;
			MissionButtonText.text = mission_text;
			URL = url;

			// Destroy takes effect at the end of the frame, so the old items stay under
			// RootRewardList until then.
			foreach (Transform t in RootRewardList)
			{
				Destroy(t.gameObject);
			}

			foreach (var b in bonuses)
			{
				StartBonusRewardListItem item = Instantiate(PrefabRewardListItem).GetComponent<StartBonusRewardListItem>();
				string itemName = string.Empty;

				// The label depends on the type: item gives name, x, count (3 of an item named
				// Potion gives "Potionx3"); friend_point puts the count first; yeen puts it last;
				// pilot and unit show the name only; any other type gets an empty label.
				switch (b.type)
				{
				case "item":
					itemName = string.Format("{0}x{1}", b.name, b.count);
					break;
				case "pilot":
				case "unit":
					itemName = string.Format("{0}", b.name);
					break;
				case "friend_point":
					itemName = string.Format("{0}{1}", b.count, b.name);
					break;
				case "yeen":
					itemName = string.Format("{0}{1}", b.name, b.count);
					break;
				}

				// Items here never show as acquired and always hide their frame.
				item.Init(itemName, b.bonus_id, b.type, b.explain, false, true);
				item.transform.SetParent(RootRewardList, false);
			}

			// Cleared first so repeated Init calls do not stack GotoMission listeners.
			MissionButton.onClick.RemoveAllListeners();
			if (!string.IsNullOrEmpty(URL))
			{
				MissionButton.gameObject.SetActive(true);
				MissionButton.onClick.AddListener(GotoMission);
			}
			else
			{
				MissionButton.gameObject.SetActive(false);
			}

			OnGotoMission = _OnGotoMission;

			SetVisible (true);
			// Scrolls to the top; elastic scrolling and the scrollbar apply only when there is
			// more than one bonus.
			scrollRect.verticalNormalizedPosition = 1f;
			scrollRect.movementType = bonuses.Count > 1 ? ScrollRect.MovementType.Elastic : ScrollRect.MovementType.Clamped;

			if (bonuses.Count > 1)
			{
				scrollbar.SetActive (true);
			} 
			else 
			{
				scrollbar.SetActive (false);
			}
		}

		/// <summary>
		/// The callback is dropped after its first use, so later taps only play the click sound
		/// until Init runs again.
		/// </summary>
		public void GotoMission()
		{
			if (OnGotoMission != null)
			{
				OnGotoMission(URL);
			}
			OnGotoMission = null;

			StartBonusManager.PlaySFXClicked();
		}

		public void FinishMission ()
		{
			//URLジャンプしない(自動でfinish)のものはAPIを送る
			var param = new Dictionary<string, object>(){
				{"start_bonus_id" ,(int)MISSION_TYPE}
			};

			// The listener is registered before the request and removed in the handler.
			ApiManager.AddResponseListener<Evmelio.Api.StartBonus.Finish> (OnResponseFinishMission);
			ApiManager.StartRequest<Evmelio.Api.StartBonus.Finish> (param);
		}

		private void OnResponseFinishMission ( ResponseBase _response)
		{
			Finish res = _response as Finish;
			if (res.error.error_code == 0)
			{
				//正常に受け取り完了していたらバナー画面クローズ
				LoadTargetControl.LoadTarget("unity:HomeScene");
			}
			else
			{
				Debug.LogError("Error Finish Mission: " + res.error.error_code);
				LoadTargetControl.LoadTarget("unity:HomeScene");
			}
			ApiManager.RemoveResponseListener<Evmelio.Api.StartBonus.Finish>(OnResponseFinishMission);
		}

		public void OnClickClosed()
		{
			SetVisible (false);
			StartBonusManager.PlaySFXClicked ();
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
