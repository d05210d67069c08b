/*
 * Shows a raid boss icon with an HP bar: UpdateView sets the bar's fill from current over maximum
 * HP, then loads the boss image by ID through AssetManager and applies it in a callback.
 */
using UnityEngine;
using Evmelio.ApiData;

namespace Evmelio.View
{
	public class RaidIconView_old : BaseView
	{
		/// <summary>アセットのパス</summary>
		public const string ASSET_URL = "card/mypage/";

		/// <summary>ファイル名のプレフィクス</summary>
		public const string PREFIX = "mypage_";
		/// <summary>ファイル名のサフィクス</summary>
		public const string SUFFIX = ".png.unity3d";

		public UITexture uiTexture;
		public UISprite spHpFg;

		protected override void OnDestroy()
		{
		}

		public override void UpdateView(object model)
		{
			if (model == null)
			{
				return;
			}

			RaidBoss fvo = model as RaidBoss;
			// For hp 300 and hp_max 1200 the fill is 0.25; the float casts keep the division
			// fractional.
			spHpFg.fillAmount = ((float)fvo.hp) / ((float)fvo.hp_max);
			UnityEngine.Events.UnityAction<object, ConnectResponceInfo> uniAct = (object downloadObject, ConnectResponceInfo info) =>
			{
				if (downloadObject == null)
				{
					return;
				}
				Texture texture = downloadObject as Texture;
				if (texture != null)
				{
					uiTexture.mainTexture = texture;
				}
			};
			// The path joins the folder, the prefix and the boss ID, e.g. raid_boss_id 7 gives
			// "card/mypage/mypage_7".
			AssetManager.LoadCacheOrDownLoadObject(ASSET_URL + PREFIX + fvo.raid_boss_id, 0, typeof(Texture), uniAct, null, "Image", null);
		}
	}
}
