/*
 * Shows a unit's small card texture with type and rarity sprites, and hides the sprites when the
 * model is not a Unit. OnClick plays a button sound and then raises onClickEvent.
 */
using Evmelio.Api.Common;
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.View {
	/// <summary>
	/// Unit icon view.
	/// </summary>
	public class UnitIconView : BaseView {
		public const string ASSET_URL = "Image/card/small/";
		public const string PREFIX = "small_";
		public const string SUFFIX = ".png";

		private static readonly string[] _Types = new string[] {
			string.Empty,
			string.Empty,
			"srt",
			"mid",
			"lng",
			"fgt",
			"oth",
			"ma",
		};

		private static readonly string[] _Rarities = new string[] {
			"n",
			"n",
			"np",
			"r",
			"rp",
			"sr",
			"srp",
			"ur",
		};

		public UnityEvent onClickEvent;

		[SerializeField]
		protected UITexture _uiTexture;
		[SerializeField]
		protected UISprite _uiRarity;
		[SerializeField]
		protected UISprite _uiType;
		[SerializeField]
		protected GameObject _goSelectBtn;

		protected override void OnDestroy() {
		}

		/// <summary>
		/// 初期化用
		/// このデータで表示を更新する
		/// </summary>
		/// <param name="model_">Model.</param>
		public override void UpdateView(object model_) {
			Unit unit = model_ as Unit;
			if (unit == null) {
				this._uiType.gameObject.SetActive(false);
				this._uiRarity.gameObject.SetActive(false);
				return;
			}
			// For example, unit_id 123 gives "card/small/small_123.png".
			string _url = string.Format("card/small/{0}{1}{2}", PREFIX, unit.unit_id, SUFFIX);

			AssetManager.LoadCacheOrDownLoadObject (
				_url, AssetManager.AssetBundleNameToVersion(_url), typeof(Texture),
				(obj, info) => {
						if (obj != null) {
							Texture _tex = obj as Texture;
							if (_tex != null) {
								this._uiTexture.mainTexture = _tex;
							}
						}
				}, null, "Image");

			// Both arrays are indexed directly, so ms_type and rarityGroupId must be in 0 to 7;
			// any other value throws.
			this._uiType.spriteName = string.Format("{0}_{1}", "ico_type", _Types[unit.ms_type]);
			this._uiRarity.spriteName = string.Format("{0}_{1}", "ico_rearity", _Rarities[unit.rarityGroupId]);
		}

		public void OnClick() {
            // The sound is played before the listeners run.
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
			this.onClickEvent.Invoke();
		}
	}
}
