/*
 * Shows one present entry: its name with a count or unit tags, date, sender and icon. The full
 * form adds a message, unit alert, holding-limit notice and get button. Both Setup and SetupSimple
 * go through SetupCommon, which fills the shared fields, loads the icon by present type and stores
 * the record in data. Setup adds the rest and keeps the get callback, which OnClickGetItem invokes
 * with the stored record.
 */
using UnityEngine;
using System;
using Evmelio.Api.Present;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Api.Common;

public class PresentItem : MonoBehaviour
{
		public delegate void OnGetItemDelegate(PresentItemData data);
		[SerializeField]
		private UILabel _presentName;
		[SerializeField]
		private UILabel _date;
		[SerializeField]
		private UILabel _sendName;
		[SerializeField]
		private UILabel _sendNameUser;
		[SerializeField]
		private UILabel _presentMessage;
		[SerializeField]
		private UITexture _itemTexture;
		[SerializeField]
		private UICheckbox _checkbox;
		[SerializeField]
		private UISprite _background;
		[SerializeField]
		private GameObject _alert;
		[SerializeField]
		private UILabel _notice;
		[SerializeField]
		private GameObject _getButton;
		[SerializeField]
		private ItemTextureProvider _textureProvider;
		[SerializeField]
		private BoxCollider boxCollider;
		[SerializeField]
		private bool ViewFlag;
		/// <summary>
		/// Set only by Setup; rows built with SetupSimple have no callback, so their get click only
		/// plays the sound.
		/// </summary>
		private PresentItem.OnGetItemDelegate _onGetItem;
		private const string ForcedLineFeed = "※所持可能数は";
		public bool isChecked
		{
			get
			{
				return this._checkbox.isChecked;
			}
		}
		public PresentItemData data
		{
			get;
			set;
		}
		public void Setup(PresentItemData data, PresentItem.OnGetItemDelegate onGet)
		{
			// Runs first because SetupCommon assigns data, which SetUnitName below reads through
			// this.data.unit.
			this.SetupCommon(data);
			if (this._presentMessage != null)
			{
				this._presentMessage.text = data.present_message;
			}
			if (data.type == PresentItemData.PresentType.TYPE_PRESENT_UNIT || data.type == PresentItemData.PresentType.TYPE_TRADE_UNIT || data.type == PresentItemData.PresentType.TYPE_BAZAAR_UNIT || data.type == PresentItemData.PresentType.TYPE_BAZAAR_UNIT_CANCEL)
			{
				// Unit types other than 6 and 11 show the alert and grow the background and
				// collider to 400 high, moving the collider centre to -80 to cover the added area.
				if (data.unit.warrior_type != 6 && data.unit.warrior_type != 11)
				{
					this._alert.gameObject.SetActive(true);
					this._background.height = 400;
					this.boxCollider.center = new Vector3(this.boxCollider.center.x, -80f, this.boxCollider.center.z);
					this.boxCollider.size = new Vector3(this.boxCollider.size.x, 400f, this.boxCollider.size.z);
				}
				this.SetUnitName();
			}
			else
			{
				string str = data.present_name;
				// For non-unit presents this rebuilds the same text SetupCommon set, e.g. "Potion"
				// with count 3 gives "[faa500]Potionx3個[-]".
				if (data.present_count > 1)
				{
					str = str + "x" + data.present_count + "個";
				}
				this._presentName.text = string.Format("[faa500]{0}[-]", str);
			}
			if (!string.IsNullOrEmpty(data.no_present))
			{
				// The marker is replaced by a line break and then put back in front, so
				// "A※所持可能数はB" becomes "※所持可能数はA\nB".
				if (data.no_present.Contains("※所持可能数は"))
				{
					string newValue = data.no_present.Replace("※所持可能数は", "\n");
					this._notice.text = "※所持可能数は" + newValue;
				}
				else
				{
					this._notice.text = data.no_present;
				}
				this._notice.gameObject.SetActive(true);
			}
			// Rows marked not receivable lose the get button; any notice stays visible.
			if (!data.receivable)
			{
				this._getButton.SetActive(false);
			}
			this._onGetItem = onGet;
		}
		public void SetupSimple(PresentItemData data)
		{
			this.SetupCommon(data);
		}
		private void SetupCommon(PresentItemData data)
		{
			string str = data.present_name;
			if (data.present_count > 1)
			{
				str = str + "x" + data.present_count + "個";
			}
			this._presentName.text = string.Format("[faa500]{0}[-]", str);
			this._date.text = data.date;
			// A user name switches to the underlined user label; otherwise the plain sender label
			// is shown and the user label hidden.
			if (data.send_user_name != null)
			{
				this._sendName.gameObject.SetActive(false);
				this._sendNameUser.text = "[u]" + data.send_user_name + "[/u]より";
				this._sendNameUser.gameObject.SetActive(true);
			}
			else
			{
				this._sendNameUser.gameObject.SetActive(false);
				this._sendName.text = data.send_name + "より";
				this._sendName.gameObject.SetActive(true);
			}
			this.SetupImage(data);
			this.data = data;
		}
		private void SetupImage(PresentItemData data)
		{
			// Item and treasure icons use present_id and units use unit_id, while yen, friend
			// points and gacha use the fixed ids 200, 201 and 202; other types load no icon.
			switch (data.type)
			{
			case PresentItemData.PresentType.TYPE_PRESNET_ITEM:
			case PresentItemData.PresentType.TYPE_TRADE_ITEM:
				this._textureProvider.LoadItemTexture((int)data.present_id, this._itemTexture);
				break;
			case PresentItemData.PresentType.TYPE_PRESENT_TREASURE:
				this._textureProvider.LoadItemTexture((int)data.present_id, this._itemTexture);
				break;
			case PresentItemData.PresentType.TYPE_PRESENT_YEEN:
				this._textureProvider.LoadItemTexture(200, this._itemTexture);
				break;
			case PresentItemData.PresentType.TYPE_PRESENT_FR_PNT:
				this._textureProvider.LoadItemTexture(201, this._itemTexture);
				break;
			case PresentItemData.PresentType.TYPE_PRESENT_UNIT:
			case PresentItemData.PresentType.TYPE_TRADE_UNIT:
			case PresentItemData.PresentType.TYPE_BAZAAR_UNIT:
			case PresentItemData.PresentType.TYPE_BAZAAR_UNIT_CANCEL:
				this._textureProvider.LoadUnitTexture(data.unit_id, this._itemTexture);
				break;
			case PresentItemData.PresentType.TYPE_PRESENT_GACHA:
				this._textureProvider.LoadItemTexture(202, this._itemTexture);
				break;
			}
		}
		public void OnClickGetItem()
		{
			Debug.Log("OnClickGetItem");
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
			if (this._onGetItem != null)
			{
				this._onGetItem(this.data);
			}
		}
		/// <summary>
		/// Indexed directly by unit.rarity, so rarity must lie between 0 and 10; index 0 is empty.
		/// </summary>
		internal static string[] _choice_rarity_short = new string[]
		{
			string.Empty,
			"[30ff00]【N】[-]",
			"[0263ea]【N+】[-]",
			"[ec0000]【R】[-]",
			"[ec0000]【R】[-]",
			"[797979]【R+】[-]",
			"[797979]【R+】[-]",
			"[797979]【R+】[-]",
			"[ecb900]【SR】[-]",
			"[ecb900]【SR】[-]",
			"[c200ff]【SR+】[-]"
		};
		/// <summary>
		/// Indexed by warrior_type, which must lie between 0 and 11.
		/// </summary>
		internal static string[] _choice_middle_warrior_type = new string[]
		{
			string.Empty,
			string.Empty,
			"[ff0000]【近】[-]",
			"[02ff3e]【中】[-]",
			"[00a8ff]【遠】[-]",
			"[FFA300]【格】[-]",
			"[909090]【他】[-]",
			"[C200FF]【MA】[-]",
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty
		};
		private void SetUnitName()
		{
			UnitMinimum unit = this.data.unit;
			string text = string.Empty;
			string text2 = string.Empty;
			// Only these warrior types get tags, and type 10 reads an empty entry, so it gets a
			// rarity tag but no type tag. For rarity 8, type 3 and name "X", the result is the
			// index 8 rarity tag, then "[faa500]X[-]", then the index 3 type tag.
			if (unit.warrior_type == 2 || unit.warrior_type == 3 || unit.warrior_type == 4 || unit.warrior_type == 5 || unit.warrior_type == 7 || unit.warrior_type == 10)
			{
				text2 = PresentItem._choice_rarity_short[unit.rarity];
				text = PresentItem._choice_middle_warrior_type[unit.warrior_type];
			}
			this._presentName.text = string.Format("{0}[faa500]{1}[-]{2}", text2, unit.name, text);
		}
		public void ShowFriend()
		{
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
			// Opens the sender's user page, e.g. send_user_id 55 gives "webview:/user/details/55".
			string target = "webview:/user/details/"+this.data.send_user_id;
			LoadTargetControl.LoadTarget(target, false, true, true);
		}
}
