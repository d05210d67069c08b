/*
 * Pairs a texture asset name with a dictionary that maps object path strings to ints. Both
 * properties store and return the given references unchanged, so the dictionary is shared with the
 * caller and stays null until it is set.
 */
using System.Collections.Generic;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// テクスチャデータのデータ構造モデル.
	/// </summary>
	public class TextureAsset : Evmelio.DataModel.Common.DataModelBase
	{
		//====================================
		//	Member
		//------------------------------------

		// アセットの名称.
		private string _assetName;

		// 適用するオブジェクトのパスリスト.
		private Dictionary<string, int> _objectPathList;

		//====================================
		//	Constructor
		//------------------------------------
		/// <summary>
		/// デフォルトコンストラクタ.
		/// </summary>
		public TextureAsset() { }

		//====================================
		//	Public Property
		//------------------------------------
		/// <summary>
		/// アセットの名称を取得・設定します.
		/// </summary>
		/// <value>アセットの名称.</value>
		public string AssetName
		{
			get { return this._assetName; }
			set { this._assetName = value; }
		}

		/// <summary>
		/// 適用するオブジェクトのパスリストを取得・設定します.
		/// </summary>
		/// <value>適用するオブジェクトのパスリスト.</value>
		public Dictionary<string, int> ObjectPathList
		{
			// Has no default dictionary, so callers must check for null before adding entries.
			get { return this._objectPathList; }
			set { this._objectPathList = value; }
		}
	}
}
