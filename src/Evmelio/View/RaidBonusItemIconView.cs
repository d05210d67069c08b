/*
 * Loads the image for a bonus drop item into a UITexture and picks the source by the item's type.
 * Type 1 loads a small unit card through AssetManager; any other type requests a PNG directly from
 * the game server. Both paths apply the optional depth and pixel-perfect settings once a texture
 * arrives.
 */
using Evmelio.ApiData;
using FenvaTo;
using FenvaTo.ServerRequest;
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.View {
	public class RaidBonusItemIconView : BaseView {
		public const string ASSET_URL_MS = "Image/card/small/";
		public const string ASSET_URL_OTHER = "card/item/";

		public const string PREFIX_MS = "small_";
		public const string SUFFIX = ".unity3d";
		/// <summary>
		/// Pads drop_id to four digits; for example, 7 gives "0007.png".
		/// </summary>
		public const string FORMAT_ID = "{0:0000}.png";

		public const string IMAGE_DIR = "/img_cyredex/";

		public UITexture uiTexture;
		public bool makePixelPerfect;
		public int depth;

		protected override void OnDestroy() {
			// nop.
		}

		public override void UpdateView(object model) {
			if (model == null) {
				return;
			}

			BonusDropItemData _model = model as BonusDropItemData;

			string assetURL = string.Empty;
			string prefix = string.Empty;
			if (_model.type == 1) {
				assetURL = ASSET_URL_MS;
				prefix = PREFIX_MS;

				UnityAction<object, ConnectResponceInfo> successLoadAction = (downloadObject, info) => {
					Texture texture = downloadObject as Texture;
					if (texture != null) {
						this.uiTexture.mainTexture = texture;

						// The depth is applied only when positive, so 0 keeps the widget's own
						// depth.
						if (this.depth > 0) {
							this.uiTexture.depth = depth;
						}

						if (this.makePixelPerfect) {
							this.uiTexture.MakePixelPerfect();
						}
					}
				};

				// For example, drop_id 42 gives "Image/card/small/small_0042.png".
				string url = assetURL + prefix + string.Format(FORMAT_ID, _model.drop_id);

				AssetManager.LoadCacheOrDownLoadObject(url, 0, typeof(Texture), successLoadAction, null, string.Empty);
			} else {
				// For example, drop_id 42 gives IMAGE_DIR, then IMG_VER, then
				// "card/item/0042.png", and ServerDomain is put in front of it all.
				string path = IMAGE_DIR + GameConfig.IMG_VER + ASSET_URL_OTHER + string.Format(FORMAT_ID, _model.drop_id);

				BaseServerRequest request = ServerRequest.Create(
					GameConfig.ServerDomain + path,
					ResponseType.Texture,
					0, 30f);
				request.SuccessRequestEvent += (iRequest, response) => {
					Texture2D texture = response as Texture2D;
					// A response that is not a texture clears the previous image, while the type 1
					// path keeps it.
					if (texture == null) {
						this.uiTexture.mainTexture = null;
					} else {
						this.uiTexture.mainTexture = texture;

						if (this.depth > 0) {
							this.uiTexture.depth = depth;
						}

						if (this.makePixelPerfect) {
							this.uiTexture.MakePixelPerfect();
						}
					}
				};
				request.FailRequestEvent += (iRequest, reason) => {
					// なし
				};

				StartCoroutine(request.Request());
			}
		}
	}
}
