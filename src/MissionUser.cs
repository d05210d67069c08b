/*
 * Serializable record of a user's status: a name, a level, and current/cap pairs for energy,
 * attack energy, defense energy, experience and friends.
 */
using System;
using FenvaTo.ServerRequest;
using UnityEngine;

/// <summary>
/// ユーザーのステータスを表すDTO
/// </summary>
[Serializable]
public class MissionUser
{
	public string name ;
	public int    level;
	public int    energy;
	public int    energy_max;
	public int    attack_energy;
	public int    attack_energy_max;
	public int    defense_energy;
	public int    defense_energy_max;
	public int    exp;
	public int    next_level_exp;
	public int    friend;
	public int    friend_max;
	public int    yeen;
	public int    param_point;
}
