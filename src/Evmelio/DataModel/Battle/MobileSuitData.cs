using UnityEngine;
using Evmelio.DataModel.Common;
using Evmelio.Manager.Battle;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// One unit's stats, read from a single "position:fields" line of the battle log.
	/// </summary>
	public class MobileSuitData : DataModelBase
	{
		/// <summary>
		/// Set by the int constructor or by ParseCSV; the default constructor leaves it 0.
		/// </summary>
		int _idInt;				//	整数の戦士番号
		string _position;		//	戦士位置
		int _param0;
		long _nowHp;			//	現在HP
		long _maxHp;			//	最大HP
		string _id;				//	機体ID
		string _name;			//	機体名
		string _param5;
		string _param6;
		int _effectPosX;		//	エフェクト位置
		int _effectPosY;		//	エフェクト位置
		int _armType;			//	攻撃武器の種類
		float _effectRotate;
		string _isRaid;			//	レイド戦フラグ (F)・ボス戦フラグ (B)
		string _hasPilot;		//	パイロット指定ユニットかどうか(0 指定しない 1 指定する)
		int _attackSe;			//	攻撃SE(0 ビーム 1 ガン 2 実弾)
		bool _isFriend;			//	[フラグ]戦士が味方かどうか
		int _positionInt;		//	整数の戦士位置
		bool _isFront;			//	[フラグ]戦士は前衛かどうか
		RangeType _warriorType;	//	単体型・範囲型

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public MobileSuitData() { }

		/// <param name="msId">機体ID</param>
		public MobileSuitData(int msId)
		{
			// Both forms of the id are kept so that string and int lookups agree.
			this._id = msId.ToString();
			this._idInt = msId;
		}

		/// <summary>
		/// 整数の戦士番号を取得
		/// </summary>
		public int idInt
		{
			get { return this._idInt; }
		}

		/// <summary>
		/// 戦士位置を取得
		/// </summary>
		public string strPosition
		{
			get { return this._position; }
		}

		/// <summary>
		/// パラメータ0を取得
		/// </summary>
		public int param0
		{
			get { return this._param0; }
		}

		/// <summary>
		/// 現在HPを取得
		/// </summary>
		/// <value>現在HP</value>
		public long nowHp
		{
			get { return this._nowHp; }
		}
		
		/// <summary>
		/// 最大HPを取得
		/// </summary>
		public long maxHp
		{
			get { return this._maxHp; }
		}
		
		/// <summary>
		/// 機体IDを取得
		/// </summary>
		public string id
		{
			get { return this._id; }
		}
		
		/// <summary>
		/// 機体名を取得
		/// </summary>
		public string msName
		{
			get { return this._name; }
		}
		
		public string param5
		{
			get { return this._param5; }
		}

		public string param6
		{
			get { return this._param6; }
		}
		
		/// <summary>
		/// 攻撃武器の種類を取得
		/// </summary>
		public int armType
		{
			get { return this._armType; }
		}
		
		/// <summary>
		/// エフェクト位置を取得
		/// </summary>
		public int effectPosX
		{
			get { return this._effectPosX; }
		}

		/// <summary>
		/// エフェクト位置を取得
		/// </summary>
		public int effectPosY
		{
			get { return this._effectPosY; }
		}
		
		public float effectRotate
		{
			get { return this._effectRotate; }
		}
		
		/// <summary>
		/// レイド戦フラグ (F)・ボス戦フラグ (B)を取得
		/// </summary>
		public string isRaid
		{
			get { return this._isRaid; }
		}
		
		/// <summary>
		/// パイロット指定ユニットかどうか(0 指定しない 1 指定する)を取得
		/// </summary>
		public string hasPilot
		{
			get { return this._hasPilot; }
		}
		
		public int attackSe
		{
			get { return this._attackSe; }
		}
		
		/// <summary>
		/// 戦士が味方かどうか
		/// </summary>
		public bool isFriend
		{
			get { return this._isFriend; }
		}
		
		/// <summary>
		/// 整数の戦士位置
		/// </summary>
		public int positionInt
		{
			get { return this._positionInt; }
		}
		
		/// <summary>
		/// 戦士が前衛かどうか
		/// </summary>
		public bool isFront
		{
			get { return this._isFront; }
		}

		/// <summary>
		/// 単体型・範囲型
		/// </summary>
		public RangeType warriorType
		{
			get { return this._warriorType; }
			set { this._warriorType = value; }
		}

		/// <summary>
		/// CSVで受け取った配列の整形
		/// </summary>
		/// <param name="param"></param>
		public void ParseCSV(string param)
		{
			// The limit of 2 splits only at the first colon, so the unit fields may hold further
			// colons.
			string[] data = param.Split(new string[]{":"}, 2, System.StringSplitOptions.None);
			// Needs at least 14 comma fields; fewer throws IndexOutOfRangeException.
			string[] unitData = data[1].Split(new string[]{","}, System.StringSplitOptions.None);
			_position = data[0];		// 戦士位置
			_param0 = int.Parse(unitData[0]);
			_nowHp = long.Parse(unitData[1]);
			_maxHp = long.Parse(unitData[2]);
			_id = unitData[3];
			// The id must be numeric, or int.Parse throws a FormatException.
			_idInt = int.Parse(_id);
			_name = unitData[4];
			_param5 = unitData[5];
			_param6 = unitData[6];
			_effectPosX = int.Parse(unitData[7]);
			_effectPosY = int.Parse(unitData[8]);
			_armType = int.Parse(unitData[9]);
			// float.Parse uses the invariant culture, so the decimal separator does not depend on the
			// device locale.
			_effectRotate = float.Parse(unitData[10], System.Globalization.CultureInfo.InvariantCulture);
			_isRaid = unitData[11];	
			_hasPilot = unitData[12];
			_attackSe = int.Parse(unitData[13]);
			// The first character of the position is skipped; for example "P4" gives 4, a friend,
			// and "P8" gives 8, an enemy.
			_isFriend = (int.Parse(_position.Substring(1)) <= 6);
			_positionInt = int.Parse(_position.Substring(1));
			// Slots 1-3 and 7-9 are front rows, one block of three per side.
			if ((1 <= _positionInt && _positionInt <= 3) || (7 <= _positionInt && _positionInt <= 9)) {
				_isFront = true;
			} else {
				_isFront = false;
			}

			// Logs in format 0 hold HP in units 100 times coarser, so for example 35 becomes 3500.
			if (BattleSequenceManager.LogFormatVersion == 0) {
				_nowHp *= 100;
				_maxHp *= 100;
			}
		}
	}
}
