/*
 * Renders one reward row with its name, a texture chosen by type, an optional details button and
 * greyed acquired styling. The details button opens the manager's reward detail popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Evmelio.Common;
using Evmelio.Manager;

namespace Evmelio.Tutorial.StartBonus
{
	public class StartBonusRewardListItem : MonoBehaviour
	{
		[SerializeField]
		private Text ItemName;
		[SerializeField]
		private Image ItemImage;
		[SerializeField]
		private GameObject DetailedItems;
		[SerializeField]
		private Image UnitFrame;
		[SerializeField]
		private Text AcquiredText;
		[SerializeField]
		private Image ItemFrame;

		string ExplainText;

		public void Init(string name, int object_id, string type, string explain, bool isClear = false, bool removeFrame = false)
		{
			ItemName.text = name;


			TutorialAssetsManager.TexturePattern pattern = TutorialAssetsManager.TexturePattern.ITEM;
			bool detailFlag = true;

			//ピックアップユニットだったら…パイロットの要素にした
			switch (type)
			{
			// Units and pilots use the SMALL texture and never offer details; every other type
			// uses ITEM and shows details only when an explanation exists.
			case "unit":
			case "pilot":
				pattern = TutorialAssetsManager.TexturePattern.SMALL;
				detailFlag = false;
				break;
			}

			TutorialAssetsManager.Instance.SetTexture(object_id, pattern, ItemImage);

			ExplainText = explain;
			if (detailFlag && !string.IsNullOrEmpty(ExplainText))
			{
				DetailedItems.SetActive(true);
			}
			else
			{
				DetailedItems.SetActive(false);
			}

			if (isClear)
			{
				// Acquired rows use grey 91/255, about 0.36 per channel.
				ItemName.color = new Color(91.0f / 255.0f, 91.0f / 255.0f, 91.0f / 255.0f);
			}
			else
			{
				ItemName.color = Color.white;
			}
			AcquiredText.gameObject.SetActive(isClear);
			ItemFrame.gameObject.SetActive(!removeFrame);
		}


		public void OnClickDetails()
		{
			StartBonusManager.PlaySFXClicked();
			// Passes the label as shown, such as "Potionx3", not the bare name.
			StartBonusManager.ShowRewardDetails(ItemName.text, ExplainText, ItemImage.sprite);
		}
	}
}
