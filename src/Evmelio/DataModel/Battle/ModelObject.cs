using Evmelio.DataModel.Common;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// OBJデータのデータ構造モデル.
	/// </summary>
	public class ModelObject : DataModelBase
	{
		//====================================
		//	Member
		//------------------------------------

		//アクションの名称.
		private string _actionName;

		// 固定オブジェクトの名称.
		private string[] _staticObjectNameList;

		//====================================
		//	Constructor
		//------------------------------------
		/// <summary>
		/// デフォルトコンストラクタ.
		/// </summary>
		public ModelObject() { }

		//====================================
		//	Public Property
		//------------------------------------
		/// <summary>
		/// アクションの名称を取得・設定します.
		/// </summary>
		/// <value>アクションの名称.</value>
		public string ActionName
		{
			get { return this._actionName; }
			set { this._actionName = value; }
		}

		/// <summary>
		/// 固定オブジェクトの名称リストを取得・設定します.
		/// </summary>
		/// <value>固定オブジェクトの名称リスト.</value>
		public string[] StaticObjectNameList
		{
			get { return this._staticObjectNameList; }
			set { this._staticObjectNameList = value; }
		}
	}
}
