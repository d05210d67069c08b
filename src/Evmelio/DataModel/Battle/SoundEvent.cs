namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// サウンドイベントのデータ構造モデル.
	/// </summary>
	public class SoundEvent : Evmelio.DataModel.Common.DataModelBase
	{
		//====================================
		//	Member
		//------------------------------------

		// アセット名.
		private string _assetName;

		// 再生する位置.
		private double _time;

		//====================================
		//	Public Property
		//------------------------------------
		/// <summary>
		/// アセット名を取得・設定します.
		/// </summary>
		/// <value>アセット名.</value>
		public string AssetName
		{
			get {
				return this._assetName;
			}
			set {
				this._assetName = value;
			}
		}

		/// <summary>
		/// 再生する位置を取得・設定します.
		/// </summary>
		/// <value>再生する位置.</value>
		public double time
		{
			// A double, so sub-frame playback positions keep their precision.
			get {
				return this._time;
			}
			set {
				this._time = value;
			}
		}
	}
}
