namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// 固定アセットのデータ構造モデル.
	/// </summary>
	public class StaticAsset : Evmelio.DataModel.Common.DataModelBase
	{
		//====================================
		//	Member
		//------------------------------------

		// アセットの名称.
		private string _assetName;

		// オブジェクトの名称リスト.
		private string[] _objectNameList;

		//====================================
		//	Constructor
		//------------------------------------
		/// <summary>
		/// デフォルトコンストラクタ.
		/// </summary>
		public StaticAsset() { }

		//====================================
		//	Public Property
		//------------------------------------
		/// <summary>
		/// アセットの名称を取得・設定します.
		/// </summary>
		/// <value>アセットの名称.</value>
		public string AssetName
		{
			// The asset name is stored as given, without any checks.
			get { return this._assetName; }
			set { this._assetName = value; }
		}

		/// <summary>
		/// オブジェクトのリストを取得設定します.
		/// </summary>
		/// <value>オブジェクトのリスト.</value>
		public string[] ObjectNameList
		{
			// The names of the objects taken from this asset; may be null until set.
			get { return this._objectNameList; }
			set { this._objectNameList = value; }
		}
	}
}
