/*
 * Shows a raid boss icon with an HP bar colored by the health left, greys out the image when HP is
 * zero, and loads the boss texture by raid_boss_id.
 */
using Evmelio.ApiData;
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.View {
	public class RaidIconView : BaseView {
		public const string ASSET_URL = "card/mypage/";
		public const string PREFIX = "mypage_";
		public const string SUFFIX = ".png.unity3d";

		public UITexture uiTexture;

		public UISprite spHpFg;

		private Color32 _clrHigh = new Color32(100, 208, 12, 255);
		private Color32 _clrMid = new Color32(208, 195, 12, 255);
		private Color32 _clrLow = new Color32(255, 65, 12, 255);

		public Shader shGrayscale;

		protected override void OnDestroy() {
			// nop.
		}

		public override void UpdateView(object model) {
			if (model == null) {
				return;
			}

			RaidBoss _model = model as RaidBoss;
            
			// Above half HP, the range 0.5 to 1 maps from the mid color to the high color; below
			// half, 0 to 0.5 maps from low to mid. For example, 75 of 100 gives 0.75, then 0.25,
			// then 0.5, which is halfway from mid to high. 20 of 100 gives 0.4 from low toward
			// mid.
			float rate = (float)_model.hp / (float)_model.hp_max;
			float rawRate = rate;
			Color32 clra = _clrHigh;
			Color32 clrb = _clrMid;
			if (rate < 0.5f) {
				clra = _clrMid;
				clrb = _clrLow;
			} else {
				rate -= 0.5f;
			}
			rate *= 2.0f;
            
			this.spHpFg.fillAmount = rawRate;
			this.spHpFg.color = Color32.Lerp(clrb, clra, rate);
		
			if (_model.hp == 0) {
				// 戦死していたら画像にグレースケールを掛ける
				Material material = new Material(shGrayscale);
				// A defeated boss gets the grayscale shader plus a dark tint.
				this.uiTexture.material = material;
				this.uiTexture.color = new Color32(80, 80, 80, 255);
			}
            
			UnityAction<object, ConnectResponceInfo> _successLoadAction = (downloadObject, info) => {
				if (downloadObject == null) {
					return;
				}
                
				Texture _tex = downloadObject as Texture;
				if (_tex != null) {
					this.uiTexture.mainTexture = _tex;
				}
			};

			// For example, raid_boss_id 5 gives "card/mypage/mypage_5".
			string assetURL = ASSET_URL + PREFIX + _model.raid_boss_id;

			AssetManager.LoadCacheOrDownLoadObject(assetURL, 0, typeof(Texture), _successLoadAction, null, "Image");
		}
	}
}
