/*
 * Holds six flags, one for each step of the start bonus, and each flag is true once the player has
 * cleared that step. Every flag is a private field behind a property that reads or writes it
 * without checks.
 */
using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Which steps of the start bonus the player has cleared.
	 /// </summary>
	 [Serializable]
	public class BonusTutorial
	{
		/// <summary>
		/// A new instance has every flag false, so no step counts as cleared until the reply or a
		/// caller sets it.
		/// </summary>
		public BonusTutorial()
		{
		}

		 private bool _login_cleared;

		 private bool _gacha_cleared;

		 private bool _mission_cleared;

		 private bool _param_cleared;

		 private bool _dock_cleared;

		 private bool _battle_cleared;

		 public bool login_cleared
		{
			get {return this._login_cleared;}
			set {this._login_cleared = value;}
		}

		 public bool gacha_cleared
		{
			get {return this._gacha_cleared;}
			set {this._gacha_cleared = value;}
		}

		 public bool mission_cleared
		{
			get {return this._mission_cleared;}
			set {this._mission_cleared = value;}
		}

		 public bool param_cleared
		{
			get {return this._param_cleared;}
			set {this._param_cleared = value;}
		}

		 public bool dock_cleared
		{
			get {return this._dock_cleared;}
			set {this._dock_cleared = value;}
		}

		 public bool battle_cleared
		{
			get {return this._battle_cleared;}
			set {this._battle_cleared = value;}
		}
	}

}
