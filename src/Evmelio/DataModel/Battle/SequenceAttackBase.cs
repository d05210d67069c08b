/*
 * Holds the fields that each parsed attack line shares: attacker id, target ids, attack type, and
 * skill and status names and flags. Subclasses fill them in initObject and expose them through the
 * read-only properties.
 */
using UnityEngine;
using Evmelio.Manager.Battle;
using Evmelio.Interface.Battle;

namespace Evmelio.DataModel.Battle
{
	public abstract class SequenceAttackBase : SequenceBase, ISequenceAttack
	{
		protected int _unitID;
		protected int[] _targetUnitIds;
		protected string _attackType;
		protected bool _skillFlg;
		protected string _statusName;
		protected string _skillReactionName;
		protected string _skillReactionEffectName;
		protected string _skillEffectName;
		protected bool _skillCriticalFlg;
		protected bool _skillPursuitFlg;
		protected bool _statusAvoidFlg;
		protected bool _statusPursuitFlg;
		protected bool _skillGamanFlg;

		protected SequenceAttackBase() {}

		public int unitId
		{
			get {
				return _unitID;
			}
		}

		public int[] targetUnitIds
		{
			get {
				return _targetUnitIds;
			}
		}

		public string statusName
		{
			get {
				return _statusName;
			}
		}

		public string skillEffectName
		{
			get {
				return _skillEffectName;
			}
		}
		
		/// <summary>
		/// The base default reports no value for any target, and both GetApplyValue overloads
		/// return 0. A subclass that stores values must override all three methods.
		/// </summary>
		public virtual bool GetApplyValueExist(int index)
		{
			return false;
		}

		public virtual long GetApplyValue(int index)
		{
			return 0;
		}

		public virtual long GetApplyValue(Evmelio.Controller.Battle.MSObject msObject)
		{
			return 0;
		}
	}
}
