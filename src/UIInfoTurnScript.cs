/*
 * Drives the turn-order strip, with one slot per living force laid out from forcePosition[0] in
 * steps of offsetPosition. Each slot shows HP, skill points, stat effect icons and the formation
 * of the force's members. UpdateTurn rebuilds every slot and records in m_turnForceID which force
 * each slot shows. UpdateTurnNumber uses that mapping to slide slots left as forces finish acting,
 * and the end marker follows the last visible slot.
 */
using UnityEngine;
using System.Collections.Generic;
using FenvaTo;
using System;

public class UIInfoTurnScript : MonoBehaviour 
{
	public UIMissionMainScript m_uiMissionMain;
	public UIScrollView m_scrollView;
	public GameObject[] turnMainObject;
	public GameObject turnEndObject;
	public Vector3[] forcePosition;
	public Color[] forceColor;

	private int m_nowTurnOrder;
	public Vector3[] miniBasePosition = new Vector3[] {
		new Vector3(-21f,-3.5f,0f),
		new Vector3(-7.5f,4.5f,0f),
		new Vector3(6.5f,12.5f,0f),
		new Vector3(-7.5f,-12f,0f),
		new Vector3(6f,-4f,0f),
		new Vector3(19.5f,4f,0f),
	};
	public Vector3 offsetPosition = new Vector3(150f,0f,0f);

	/// <summary>
	/// Force ID shown by each slot, indexed like turnMainObject, with -1 marking an unused slot.
	/// </summary>
	private int[] m_turnForceID = { -1, -1, -1, -1, -1, -1 };

	void	Start()		{ TweenPosition.Begin(m_scrollView.gameObject, 0.2f, Vector3.zero); }

	/// <summary>
	/// Keeps the panel's clip offset opposite to the scroll view's local position so the clipped
	/// area follows the scrolled content.
	/// </summary>
	void Update()	{ m_scrollView.GetComponent<UIPanel>().clipOffset = new Vector2 (-m_scrollView.transform.localPosition.x,-m_scrollView.transform.localPosition.y); }

	/// <summary>
	/// Turns drag-scrolling off on every slot while suspended and stops any spring motion already
	/// moving the panel; resuming re-enables dragging only.
	/// </summary>
	public	void	Suspend(bool suspend)
	{
		foreach(GameObject tag in turnMainObject)
		{
			tag.GetComponent<UIDragScrollView>().enabled = !suspend;
		}
		if(m_scrollView.GetComponent<SpringPanel>())
		{
			m_scrollView.GetComponent<SpringPanel>().enabled = false;
		}
	}
	public	void	ResetScroll()	{ TweenPosition.Begin(m_scrollView.gameObject, 0.2f, Vector3.zero); }

	public	void	UpdateTurn(List<GameUnit> units)
	{
		 // True when no force had acted before this call, as on the first call; in that case the
		 // new-turn sound does not play.
		 bool isInit = (m_nowTurnOrder == 0);
		m_nowTurnOrder = 0;
		int turnLastNo = -1;
		int p = 0;

		// Living units take consecutive slots in list order, so dead or null entries leave no gap;
		// p is the next free slot.
		for (int u = 0; u < units.Count; u++)
		{
			GameUnit unit = units[u];
			// A null unit entry gets no rate.
			float hpRate = (unit != null) ? GetForceHpRate(unit) : 0f;

			if(unit != null && unit.Life > 0f)
			{
				UITurnOrderItemScript turnOrderItem = turnMainObject[p].GetComponent<UITurnOrderItemScript>();
				m_turnForceID[p] = unit.m_forceID;

				turnOrderItem.LoadTexture(UITurnOrderItemScript.TEX_KIND.TEX_UNIT, unit.m_leaderID);

				// Only the member whose unit ID matches the leader supplies the pilot picture, and
				// a leader without a pilot clears it.
				for (int i = 0; i < unit.m_forceUnits.Length; i++)
				{
					if(unit.m_forceUnits[i].m_unit_id == unit.m_leaderID)
					{
						if(unit.m_forceUnits[i].m_pilot != null)
						{
							turnOrderItem.LoadTexture(UITurnOrderItemScript.TEX_KIND.TEX_PILOT, unit.m_forceUnits[i].m_pilot.unit_id);
						}
						else
						{
							turnOrderItem.DeletePilotTexture();
						}
						break;
					}
				}

				SetTurnFrameColor(p, (int)unit.team);
				SetTurnPosition(p);
				SetTurnHp(p, GetForceHpRate(unit));
				SetTurnForcePosition(p, unit);
				SetTurnSp(p, unit);
				SetSkillIcon(p, unit);
				turnOrderItem.ForceID = unit.m_forceID;
         turnOrderItem.m_selectCB = m_uiMissionMain.TurnOrderUnitCB;

				turnMainObject[p].SetActive(true);
				turnLastNo = p++;

				if (unit.isActionEnd) m_nowTurnOrder++;
			}
		}

		for (int t = p; t < turnMainObject.Length; t++)
		{
			m_turnForceID[t] = -1;
			turnMainObject[t].SetActive(false);
		}
		UpdateTurnEnd(turnLastNo, (m_nowTurnOrder == 0));

		// Once some forces have acted, the slots are shifted at once; otherwise a new round has
		// started and the turn-update sound plays.
		if (m_nowTurnOrder > 0)
		{
			UpdateTurnNumber(units);
		}
		else
		{
			if (!isInit) m_uiMissionMain.SeOn(UIMissionMainScript.SE_MISSION.SE_TURN_UPDATE);
		}
	}

	public	void	UpdateTurnNumber(List<GameUnit> units)
	{
		int n = 0;
		// n becomes the number of leading slots whose force is missing, dead or done, stopping at
		// the first force still to act.
		for (int i = 0; i < turnMainObject.Length; i++)
		{
			GameUnit unit = GetGameUnitFromForceId(units, m_turnForceID[i]);
			if (unit != null && !unit.isActionEnd && unit.Life > 0) break;
			n++;
		}
		m_nowTurnOrder = n;

		int turnLastNo = -1;
		int deletCount = 0;
		for (int i = 0; i < turnMainObject.Length; i++)
		{
			GameUnit unit = GetGameUnitFromForceId(units, m_turnForceID[i]);
			if (unit != null && unit.Life > 0)
			{
				SetTurnHp(i, GetForceHpRate(unit));
				SetTurnForcePosition(i, unit);
				SetTurnSp(i, unit);
				SetSkillIcon(i, unit);
				Vector3 moveValue;
				// Example with four slots shown, where slot 0 has acted and slot 2 has died, so n
				// is 1: slot 0 gets -1 and slides off left, slot 1 gets 0 at the head, slot 2 is
				// hidden and counted, and slot 3 gets (3-1)-1 = 1.
				int a = (i - deletCount) - n;
				moveValue = forcePosition[0] + offsetPosition * a;

				UITweener tween = TweenPosition.Begin(turnMainObject[i], 0.2f, moveValue);
				tween.delay = 0f;
				SetTurnPositionSound(tween, a);

				tween.delay = 0f;
				turnLastNo = i - deletCount;
			}
			else
			{
				turnMainObject[i].SetActive(false);
				// Only dead slots after the head close up a gap; those before it are already
				// counted in n.
				if (i >= n) deletCount++;
			}
		}

		// turnLastNo is the compacted index, which UpdateTurnEnd turns back into a position by
		// subtracting m_nowTurnOrder.
		if (turnLastNo >= 0) UpdateTurnEnd(turnLastNo, false);
	}
 
	private	GameUnit	GetGameUnitFromForceId(List<GameUnit> units, int forceId)
	{
		foreach (GameUnit unit in units)
		{
			if (unit != null && unit.m_forceID == forceId) return unit;
		}
		return null;
	}

	private	void	SetTurnFrameColor(int no, int group_id)
	{
		// Team values start at 1 when indexing forceColor, and a team of NOBODY is drawn white.
		Color color = (group_id == (int)OCC_TYPE.NOBODY) ? Color.white : forceColor[group_id - 1];
		turnMainObject[no].GetComponent<UISprite>().color = color;
	}
	private	void	SetTurnPosition(int no)
	{
		// Each slot starts 300 units right of its place and slides in after 0.2 * no seconds, so
		// slot 3 waits 0.6 seconds.
		turnMainObject[no].transform.localPosition = forcePosition[0] + offsetPosition * no + new Vector3(300f, 0f, 0f);
		UITweener tween = TweenPosition.Begin(turnMainObject[no], 0.2f, forcePosition[0] + offsetPosition * no);
		tween.delay = 0.2f * no;
		SetTurnPositionSound(tween, no);
	}

	private	void	SetTurnPositionSound(UITweener tween, int no)
	{
		if (no == 0)
		{
			// TweenPosition.Begin reuses the tweener already on the object, so the other slots
			// clear any finish callback left from earlier turns.
			EventDelegate.Set(tween.onFinished, OnTurnNumberFinished);
		}
		else
		{
			tween.onFinished.Clear();
		}
	}

	private	void	OnTurnNumberFinished()
	{
		m_uiMissionMain.SeOn(UIMissionMainScript.SE_MISSION.SE_TURN_NUMBER);
	}

	private	void	SetTurnHp(int no, float hp)
	{
		// The bar is 114 wide at full HP, so a rate of 0.5 gives 57.
		turnMainObject[no].transform.Find("HP").transform.Find("hp_bar").GetComponent<UISprite>().width = (int)(114f * hp);
	}

	private	void	SetTurnSp(int no, GameUnit unit)
	{
		Transform pg = turnMainObject[no].transform.Find("Skill").transform.Find("hp_bar");	
		UISprite sprite = pg.GetComponent<UISprite>();
		TweenColor tween = pg.GetComponent<TweenColor>();
		
		// A force with no skill cost shows a full grey bar and dashes instead of numbers.
		if (unit.m_need_skill_point > 0)
		{
			float sp = GetForceSpRate(unit);
			if (sp >= 1f)
			{
				sprite.color = new Color(255f / 255f, 185f / 255f, 0f / 255f, 255f / 255f);
				// The color tween runs only when the rate is 1 or more.
				tween.enabled = true;
			}
			else
			{
				sprite.color = new Color(255f / 255f, 185f / 255f, 0f / 255f, 255f / 255f);
				tween.enabled = false;
			}
			
			sprite.width = (int)(144f * sp);
			turnMainObject[no].transform.Find("Skill_n").Find("Label_05").GetComponent<UILabel>().text = string.Format("{0:00}", unit.m_skill_point);
			turnMainObject[no].transform.Find("Skill_n").Find("Label_10").GetComponent<UILabel>().text = string.Format("{0:00}", unit.m_need_skill_point);
		}
		else
		{
			float sp = GetForceSpRate(unit);
			sprite.color = Color.gray;
			tween.enabled = false;
			sprite.width = 144;
			turnMainObject[no].transform.Find("Skill_n").Find("Label_05").GetComponent<UILabel>().text = "--";
			turnMainObject[no].transform.Find("Skill_n").Find("Label_10").GetComponent<UILabel>().text = "--";
		}
	}

	private	void	SetSkillIcon(int no, GameUnit gameUnit)
	{
		string[] skillParams = { "Atk", "Def", "Rng", "Spd" };

		Color non = new Color(180f / 255f, 180f / 255f, 180f / 255f);
		Color up = new Color(81f / 255f, 141f / 255f, 255f / 255f);
		Color down = new Color(255f / 255f, 71f / 255f, 89f / 255f);
		Color[] attackColors = { non, up, down };

		Evmelio.Api.Mission.Main.Index missionData = SceneMissionScript.Instance.m_missionResponse;
		Transform iconParent = turnMainObject[no].transform.Find("SkillIcon");

		// The force is looked up by ID in the mission response. Each of the four icons takes its
		// color from effect_symbols at the same index, where 0, 1 and 2 select neutral, up and
		// down.
		for (int i = 0; i < missionData.forces.Length; i++)
		{
			if (missionData.forces[i].force_id == gameUnit.m_forceID)
			{
				for(int j = 0; j < skillParams.Length; j++)
				{
					iconParent.Find(skillParams[j]).GetComponent<UISprite>().color = attackColors[(int)missionData.forces[i].effect_symbols[j]];
				}
			}
		}
	}

	private	void	SetTurnForcePosition(int no, GameUnit gameUnit)
	{
		GameObject miniBaseObject = turnMainObject[no].transform.Find("mini_base").gameObject;
		int forceType = (gameUnit.team == OCC_TYPE.NOBODY) ? (int)OCC_TYPE.ALLY : (int)gameUnit.team;
		ResetMiniBase(miniBaseObject);
		for (int i = 0; i < gameUnit.m_forceUnits.Length; i++)
		{
			ActiveMiniBase(miniBaseObject, i, forceType, gameUnit.m_forceUnits[i].m_position, gameUnit.m_forceUnits[i].m_life);
		}
	}

	private	void	ResetMiniBase(GameObject miniBaseObject)
	{
		for (int i = 0; i < 5; i++)
		{
			miniBaseObject.transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	private	void	ActiveMiniBase(GameObject miniBaseObject, int no, int group, int position, int life)
	{
		int[,] list = { 
									{2, 1, 3, 5, 4, 6},
									{3, 1, 2, 6, 4, 5}
								};
		// Maps a 1-based formation position to a marker slot for each group. Group 1 position 1
		// reads 2 and lands at miniBasePosition[1]; group 2 position 1 reads 3 and lands at
		// miniBasePosition[2]. Group must be 1 or 2, and position must be 1 to 6.
		int index = list[group - 1, position - 1] - 1;

		GameObject child = miniBaseObject.transform.GetChild(no).gameObject;
		UISprite sprite = child.GetComponent<UISprite>();
		sprite.spriteName = (life > 0) ? "ma_t_miniu" : "ma_t_minid";
		sprite.color = (life > 0) ? forceColor[group - 1] : Color.white;
		sprite.transform.localPosition = miniBasePosition[index];

		child.SetActive(true);
	}

	private	void	UpdateTurnEnd(int endNo, bool is_begin)
	{
		if (endNo < 0) return;

		// pos is the marker's place after the head slot. With endNo 3 and two forces done, pos is
		// 1 and x is forcePosition[0].x + 150 + 182 at the default offset.
		int pos = endNo - m_nowTurnOrder;
		Vector3 endPosition = new Vector3(forcePosition[0].x + offsetPosition.x * pos + 182f , 0f, 0f);
		if (is_begin) turnEndObject.transform.localPosition = endPosition + new Vector3(300f, 0f, 0f);
		
		UITweener tween = TweenPosition.Begin(turnEndObject, 0.2f, endPosition);
		tween.delay = (is_begin) ? 0.2f * pos : 0f;
		
		turnEndObject.SetActive(true);
	}

	private	float	GetForceHpRate(MissionForceMain force)
	{
		int life = 0;
		int maxLife = 0;
		foreach (MissionUnit unit in force.units)
		{
			life += unit.life;
			maxLife += unit.max_life;
		}
		return (float)life / (float)maxLife;
	}

	private	float	GetForceHpRate(GameUnit unit)
	{
		int life = 0;
		int maxLife = 0;
		foreach (GameUnitData unitData in unit.m_forceUnits)
		{
			life += unitData.m_life;
			maxLife += unitData.m_max_life;
		}
		return (float)life / (float)maxLife;
	}


	private	float	GetForceSpRate(MissionForceMain force)
	{
		if (force == null || force.force_skill == null) return 0f;
		
		int sp = 0;
		int maxSp = 0;

		sp = force.skill_point;
		maxSp = force.force_skill.cost;

		return (float)sp / (float)maxSp;
	}

	private	float	GetForceSpRate(GameUnit unit)
	{
		int sp = 0;
		int maxSp = 0;
		sp = unit.m_skill_point;
		maxSp = unit.m_need_skill_point;

		// A cost of zero gives a rate of zero instead of dividing by zero.
		if (maxSp == 0f) return 0f;

		return (float)sp / (float)maxSp;
	}
	public void ClearSPGauge(GameUnit unit)
	{
		// Redraws the skill gauge from the unit's current points in every slot that shows its
		// force.
		for (int i = 0; i < m_turnForceID.Length; i++)
		{
			if (m_turnForceID[i] == unit.m_forceID)
			{
				 SetTurnSp(i, unit);
			}
		}
	}

	public bool IsDragging()
	{
		return gameObject.activeInHierarchy && m_scrollView.isDragging;
	}
}
