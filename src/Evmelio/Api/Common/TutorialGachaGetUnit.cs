/*
 * Serializable Unit with two extra ints, before_ms_attack and before_ms_defense, kept next to the
 * inherited ms_attack and ms_defense so that one object carries both pairs.
 */
using System;

namespace Evmelio.Api.Common
{
	 [Serializable]
	public class TutorialGachaGetUnit : Unit
	{
		public TutorialGachaGetUnit()
		{
		}

		 private int _before_ms_attack;

		 private int _before_ms_defense;

		 public int before_ms_attack
		{
			get {return this._before_ms_attack;}
			set {this._before_ms_attack = value;}
		}

		 public int before_ms_defense
		{
			get {return this._before_ms_defense;}
			set {this._before_ms_defense = value;}
		}
	}

}
