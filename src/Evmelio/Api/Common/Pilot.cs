/*
 * Adds the pilot's display and combat values to the fields of PilotBase, and every property is a
 * plain field accessor with no checks. The before_ pair and the current pair are set
 * independently, so nothing here keeps them in step or computes the difference between them.
 */
using System;
using System.Collections.Generic;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// A pilot with its name, rarity, cost, skills and its attack and defense rates (percent),
	 /// also as they were before a change.
	 /// </summary>
	 [Serializable]
	public class Pilot : PilotBase
	{
		public Pilot()
		{
		}

		 private string _pilot_name;

		 private int _rarity;

		 private int _total_cost;

		 private float _attack;

		 private float _defense;

		 private float _before_attack;

		 private float _before_defense;

		 /// <summary>
		 /// Null until assigned, because the parameterless constructor creates no list, so readers
		 /// must handle a missing skills value.
		 /// </summary>
		 private List<Skills> _skills;

		 public string pilot_name
		{
			get {return this._pilot_name;}
			set {this._pilot_name = value;}
		}

		 public int rarity
		{
			get {return this._rarity;}
			set {this._rarity = value;}
		}

		 public int total_cost
		{
			get {return this._total_cost;}
			set {this._total_cost = value;}
		}

		 public float attack
		{
			get {return this._attack;}
			set {this._attack = value;}
		}

		 public float defense
		{
			get {return this._defense;}
			set {this._defense = value;}
		}

		 public float before_attack
		{
			get {return this._before_attack;}
			set {this._before_attack = value;}
		}

		 public float before_defense
		{
			get {return this._before_defense;}
			set {this._before_defense = value;}
		}

		 public List<Skills> skills
		{
			get {return this._skills;}
			set {this._skills = value;}
		}
	}

}
