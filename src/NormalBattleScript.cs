/*
 * Builds a two-force battle record from an attacking unit and its prey for the normal battle
 * display, and takes each member's life after the fight from the mission's stored execute
 * response. NormalBattleFinished then copies those after-battle lives onto the unit data and
 * resets the step counter to -1.
 */
using UnityEngine;
using System;

public class NormalBattleScript : MonoBehaviour {
	[System.Serializable]
	public class NormalBattleResponse
	{
		public NormalBattleForcesData[] forces;
	}
	[System.Serializable]
	public class NormalBattleForcesData
	{
		public bool is_attack;
		public NormalBattleUnitData[] unit;
	}
	[System.Serializable]
	public class NormalBattleUnitData
	{
		public int		unit_id;
		public int		placement;
		public int		before_life;
		public int		after_life;
		public int		max_life;
		
		public FenvaTo.GameUnitData		unit;
		
	}
	
	public NormalBattleForce		m_prefab_force;
	public NormalBattleResponse		m_response;
	
	
	public int						m_step = -1;
	
	
	[System.Serializable]
	public class NormalBattleForce
	{
		public NormalBattleUnit	m_prefab_unit;
		
	}
	[System.Serializable]
	public class NormalBattleUnit
	{
		public NormalBattleUnitData	m_unit;
		
	}
	
	void Awake()
	{
		
		
		
	}
	
	/// <summary>
	/// Requires unit.prey and SceneMissionScript.Instance.ExecuteResponse to be set; loop index 0
	/// loads the attacker, index 1 its prey.
	/// </summary>
	public void Initialize(FenvaTo.GameUnit unit)
	{
		Debug.Log("攻撃 " + unit + " <-> 反撃 " + unit.prey);
		
		m_response = new NormalBattleResponse();
		m_response.forces = new NormalBattleForcesData[2];
		
		for (int load_idx = 0; load_idx < 2; ++load_idx)
		{
			
			FenvaTo.GameUnit ld_unit = (load_idx == 0) ? unit : unit.prey;
			// Allies always go to slot 0 and the opponent to slot 1, whichever side attacked. If
			// both units are on the same team, the second one takes the remaining slot.
			int _idx = ld_unit.team == OCC_TYPE.ALLY ? 0 : 1;
			if (m_response.forces[_idx] != null) _idx = 1 - _idx;
			
			m_response.forces[_idx] = new NormalBattleForcesData();
			
			// Only the force loaded from the attacking unit is flagged as the attacker.
			m_response.forces[_idx].is_attack = (unit == ld_unit);
			m_response.forces[_idx].unit = new NormalBattleUnitData[ld_unit.m_forceUnits.Length];
			
			for (int i = 0; i < ld_unit.m_forceUnits.Length; ++i)
			{
				m_response.forces[_idx].unit[i] = new NormalBattleUnitData();
				
				m_response.forces[_idx].unit[i].unit_id = ld_unit.m_forceUnits[i].m_unit_id;
				m_response.forces[_idx].unit[i].placement = ld_unit.m_forceUnits[i].m_position;
				m_response.forces[_idx].unit[i].before_life =  ld_unit.m_forceUnits[i].m_life;
				m_response.forces[_idx].unit[i].after_life = GetLifeFromExecuteResponse(ld_unit.m_forceID, ld_unit.m_forceUnits[i].m_force_unit_id);	//レスポンスから取得
				m_response.forces[_idx].unit[i].max_life = ld_unit.m_forceUnits[i].m_max_life;
				
				// Keeps the unit data itself so that NormalBattleFinished can write the final life
				// back onto it.
				m_response.forces[_idx].unit[i].unit = ld_unit.m_forceUnits[i];
			}
		}
	}
	
	public void NormalBattleFinished()
	{
		//終了したらレスポンスのライフを反映する
		
		m_step = -1;
		
		// Must follow Initialize, because m_response is only created there.
		foreach(NormalBattleForcesData force in m_response.forces)
		{
			foreach(NormalBattleUnitData unit in force.unit)
			{
				unit.unit.m_life = unit.after_life;
			}
		}
	}
	
	/// <summary>
	/// Finds the force with the given id, then the unit in it by force unit id. Only the first
	/// matching force is searched, and 0 is returned when either one is absent.
	/// </summary>
	int GetLifeFromExecuteResponse(int forceId, int unitId)
	{
		foreach(Evmelio.Api.Common.Force force in SceneMissionScript.Instance.ExecuteResponse.forces)
		{
			if (force.force_id == forceId)
			{
				foreach(Evmelio.Api.Common.Unit unit in force.units)
				{
					if (unit.force_unit_id == unitId)
					{
						return unit.life;
					}
				}
				break;
			}
		}
		return 0;
	}
}
