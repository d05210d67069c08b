/*
 * Shows a drop item's icon: UpdateView builds an asset path from the item's type and drop ID and
 * asks AssetManager to load it, and the callback puts the resulting texture on uiTexture, applying
 * depth and pixel-perfect sizing when configured.
 */
using UnityEngine;
using Evmelio.ApiData;

namespace Evmelio.View
{
	public class RaidBonusItemIconView_old : BaseView
	{
		/// <summary>マスタースチル用</summary>
		public const string ASSET_URL_MS = "Image/card/small/";
		/// <summary>マスタースチル以外</summary>
		public const string ASSET_URL_OTHER = "Image/card/item/";
		/// <summary>マスタースチル用</summary>
		public const string PREFIX_MS = "small_";
		/// <summary>マスタースチル以外</summary>
		public const string PREFIX_OTHER = "item_";
		/// <summary>ファイル名のサフィクス</summary>
		public const string SUFFIX = ".unity3d";
		/// <summary>ファイル名のフォーマッと指定ID</summary>
		public const string FORMAT_ID = "{0:0000}.png";

		public UITexture uiTexture;
		public bool makePixelPerfect = false;
		/// <summary>
		/// Only values above zero are applied to the texture depth; 0 leaves the widget's own depth
		/// in place.
		/// </summary>
		public int depth = 0;

		protected override void OnDestroy()
		{
		}

		public override void UpdateView(object model)
		{
			if (model == null)
			{
				return;
			}

			BonusDropItemData fvo = model as BonusDropItemData;
			string assetName = string.Empty;
			string prefix = string.Empty;
			// Type 1 uses the small-card folder and prefix, and any other type uses the item
			// folder, e.g. type 1 with drop_id 5 gives "Image/card/small/small_0005.png" and type
			// 2 with drop_id 123 gives "Image/card/item/item_0123.png".
			if (fvo.type == 1)
			{
				assetName = ASSET_URL_MS;
				prefix = PREFIX_MS;
			}
			else
			{
				assetName = ASSET_URL_OTHER;
				prefix = PREFIX_OTHER;
			}

			UnityEngine.Events.UnityAction<object, ConnectResponceInfo> uniAct = (object downloadObject, ConnectResponceInfo info) =>
			{
				// Null results and objects that are not a Texture leave the current texture
				// untouched.
				if (downloadObject == null)
				{
					return;
				}
				Texture texture = downloadObject as Texture;
				if (texture != null)
				{
					uiTexture.mainTexture = texture;

					if (depth > 0)
					{
						uiTexture.depth = depth;
					}

					// Runs after the texture is assigned, so the widget is resized to the new
					// texture.
					if (makePixelPerfect == true)
					{
						uiTexture.MakePixelPerfect();
					}
				}
			};
			AssetManager.LoadCacheOrDownLoadObject(assetName + prefix + string.Format(FORMAT_ID, fvo.drop_id), 0, typeof(Texture), uniAct, null, string.Empty, null);
		}
	}
}
