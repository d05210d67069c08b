namespace Evmelio.DataModel.Common
{
	/// <summary>
	/// データ構造モデルの基底クラス.
	/// </summary>
	public class DataModelBase
	{
		/// <summary>
		/// デフォルトコンストラクタ.
		/// </summary>
		public DataModelBase() { }
	}
}
