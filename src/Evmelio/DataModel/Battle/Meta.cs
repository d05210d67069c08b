/*
 * Holds the description of one battle unit's assets: the model asset name, its ModelObject,
 * TextureAsset and StaticAsset arrays, a string-to-string dynamic asset map, and camera, model,
 * zoom, damage and death animation name arrays. It also holds an animation type string and sound
 * event arrays keyed by string. Every property passes straight through to its private field with
 * no validation, copying or defaulting. Arrays and dictionaries are therefore shared by reference
 * with whoever set them, and each getter returns null until its setter has run.
 */
using System.Collections.Generic;
using Evmelio.DataModel.Common;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// バトルのデータのデータ構造モデル.
	/// </summary>
	public class Meta : DataModelBase
	{
		//====================================
		//	Member
		//------------------------------------

		// モデルデータの名称.
		private string _modelAssetName;

		// モデルデータオブジェクトのリスト.
		private ModelObject[] _modelOblectList;

		// テクスチャデータオブジェクトのリスト.
		private TextureAsset[] _textureAssetList;

		// 固定アセットのリスト.
		private StaticAsset[] _staticAssetList;

		// 動的アセットのリスト.
		private Dictionary<string, string> _dynamicAssetDictionary;

		// カメラ演出モデルアニメーションのリスト.
		private string[] _cameraAnimationList;

		// アニメーションのタイプ.
		private string _animationType;

		// モデルアニメーションのリスト.
		private string[] _modelAnimationList;

		// モデルズーム演出時のリスト.
		private string[] _modelZoomAnimation;

		// ダメージ時のリスト.
		private string[] _damageAnimation;

		// 死亡時カメラアニメーションのリスト.
		private string[] _deadCameraAnimationList;

		// サウンドエフェクトのイベントリスト.
		private Dictionary<string, SoundEvent[]> _soundEventList;

		//====================================
		//	Constructor
		//------------------------------------
		/// <summary>
		/// デフォルトコンストラクタ.
		/// </summary>
		public Meta() { }

		//====================================
		//	Public Property
		//------------------------------------
		/// <summary>
		/// OBJアセット名を取得・設定します.
		/// </summary>
		/// <value>OBJアセット名.</value>
		public string ModelAssetName
		{
			get { return this._modelAssetName; }
			set { this._modelAssetName = value; }
		}

		/// <summary>
		/// OBJアニメーション名のリストを取得・設定します.
		/// </summary>
		/// <value>OBJアニメーション名のリスト.</value>
		public ModelObject[] ModelOblectList
		{
			// Each entry is a ModelObject that pairs an action name with the names of that
			// action's static objects.
			get { return this._modelOblectList; }
			set { this._modelOblectList = value; }
		}

		/// <summary>
		/// テクスチャアセット名を取得・設定します.
		/// </summary>
		/// <value>テクスチャアセット名.</value>
		public TextureAsset[] TextureAssetList
		{
			// Each entry is a TextureAsset that pairs an asset name with a map from object path to
			// an int.
			get { return this._textureAssetList; }
			set { this._textureAssetList = value; }
		}

		/// <summary>
		/// 固定アセット名を取得・設定します.
		/// </summary>
		/// <value>固定アセット名.</value>
		public StaticAsset[] StaticAssetList
		{
			// Each entry is a StaticAsset that pairs an asset name with an array of object names.
			get { return this._staticAssetList; }
			set { this._staticAssetList = value; }
		}

		/// <summary>
		/// 動的エフェクト及びSEを取得・設定します.
		/// </summary>
		/// <value>動的エフェクト及びSE.</value>
		public Dictionary<string, string> DynamicAssetDictionary
		{
			// Maps string keys to string values. The setter stores the given dictionary itself, so
			// later changes made through either reference are visible through both.
			get { return this._dynamicAssetDictionary; }
			set { this._dynamicAssetDictionary = value; }
		}

		/// <summary>
		/// カメラアニメーション名のリストを取得・設定します。
		/// </summary>
		/// <value>カメラアニメーション名のリスト.</value>
		public string[] CameraAnimationList
		{
			get { return this._cameraAnimationList; }
			set { this._cameraAnimationList = value; }
		}
		
		/// <summary>
		/// アニメーションのタイプを取得・設定します。
		/// </summary>
		/// <value>アニメーションのタイプ.</value>
		public string AnimationType
		{
			// Kept as a string here; nothing in this class checks or converts its value.
			get { return this._animationType; }
			set { this._animationType = value; }
		}
		
		/// <summary>
		/// モデルアニメーション名のリストを取得・設定します。
		/// </summary>
		/// <value>モデルアニメーション名のリスト.</value>
		public string[] ModelAnimationList
		{
			get { return this._modelAnimationList; }
			set { this._modelAnimationList = value; }
		}

		/// <summary>
		/// モデルズーム演出時のアニメーション名のリストを取得・設定します。
		/// </summary>
		/// <value>モデルズーム演出時のアニメーション名のリスト.</value>
		public string[] ModelZoomAnimation
		{
			get { return this._modelZoomAnimation; }
			set { this._modelZoomAnimation = value; }
		}

		/// <summary>
		/// ダメージ時のアニメーション名のリストを取得・設定します。
		/// </summary>
		/// <value>ダメージ時のアニメーション名のリスト.</value>
		public string[] DamageAnimation
		{
			get { return this._damageAnimation; }
			set { this._damageAnimation = value; }
		}

		/// <summary>
		/// 死亡時カメラアニメーション名のリストを取得・設定します。
		/// </summary>
		/// <value>死亡時カメラアニメーション名のリスト.</value>
		public string[] DeadCameraAnimationList
		{
			get { return this._deadCameraAnimationList; }
			set { this._deadCameraAnimationList = value; }
		}

		/// <summary>
		/// サウンドエフェクトを再生するイベントリストを取得・設定します。
		/// </summary>
		/// <value>サウンドエフェクトを再生するイベントリスト.</value>
		public Dictionary<string, SoundEvent[]> SoundEffectEvent
		{
			// The property name differs from its backing field _soundEventList. Each key maps to
			// an array of SoundEvent entries, and each entry carries an asset name and a double
			// time.
			get { return this._soundEventList; }
			set { this._soundEventList = value; }
		}
	}
}
