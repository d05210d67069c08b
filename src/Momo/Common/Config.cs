/*
 * Holds shared constants: the default frame rate that SceneRoot applies in Start, and the prefab
 * path prefixes.
 */
namespace Momo.Common
{
	/// <summary>
	/// コンフィグ
	/// </summary>
	public class Config
	{
		// 画面更新頻度
		public const int TARGET_FRAME_RATE = 60;
		// プレハブへのパス
		public const string PREFAB_BASE_PATH = "Prefabs/";
		public const string DIALOG_PREFAB_BASE_PATH = "Prefabs/Dialog/";
	}
}
