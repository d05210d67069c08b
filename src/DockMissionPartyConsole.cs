/*
 * Holds the summary totals for the mission party screen; each property setter stores its value and
 * writes it straight to a UILabel, so reading it back gives the last value set. It also tracks
 * which slot list belongs to the centered party. SetSlot stores the per-party lists, after which
 * UpdateSlots switches lists when the party name, such as "Party2", changes.
 */
using UnityEngine;
using Evmelio;
using System.Collections.Generic;

public class DockMissionPartyConsole : MonoBehaviour {
	/// <summary>
	/// Backing fields for the totals below; ClearInfo resets only the labels, so these keep their
	/// last values after it.
	/// </summary>
	private int _power;
	private int _attack;
	private int _defense;
	private int _speed;
	private int _cost;
	private float _move;

	/// <summary>
	/// 現在のパーティコンテナ
	/// </summary>
	[SerializeField]
	private UICenterOnChild PartyContainer;

	/// <summary>
	/// 最後のセンター
	/// </summary>
	protected string _lastCenter = string.Empty;

	/// <summary>
	/// 区画内マスのリスト
	/// </summary>
	protected List<List<GameObject>> _unitSlots = new List<List<GameObject>>();
	/// <summary>
	/// 区画下マルチプルマス
	/// </summary>
	protected List<GameObject> _currentUnits = new List<GameObject>();
	protected List<GameObject> _lastUnits = new List<GameObject>();
	protected List<GameObject> _slots = new List<GameObject>();

	//表示を戦力からATKとDEFに変更。
	[SerializeField]
	private UILabel Attack;

	[SerializeField]
	private UILabel Defence;

	[SerializeField]
	private UILabel Command;

	//速度と移動を追加
	[SerializeField]
	private UILabel Speed;

	[SerializeField]
	private UILabel Move;

	/// <summary>
	/// power and attack both write to the Attack label, so whichever was set last is shown.
	/// </summary>
	public int power {
		get {
			return _power;
		}
		set {
			_power = value;
			this.Attack.text = this._power.ToString ();
		}
	}

	public int attack {
		get {
			return _attack;
		}
		set {
			_attack = value;
			this.Attack.text = this._attack.ToString ();
		}
	}

	public int defense {
		get {
			return _defense;
		}
		set {
			_defense = value;
			this.Defence.text = this._defense.ToString ();
		}
	}

	public int speed {
		get {
			return _speed;
		}
		set {
			_speed = value;
			this.Speed.text = this._speed.ToString ();
		}
	}

	public int cost {
		get {
			return _cost;
		}
		set {
			_cost = value;
			this.Command.text = this._cost.ToString ();
		}
	}

	public float move {
		get {
			return _move;
		}
		set {
			_move = value;
			// Move is shown floored: 3.7 displays as "3".
			this.Move.text = string.Format ("{0}", Mathf.FloorToInt (_move));
		}
	}

	// Use this for initialization
	void Awake () {
		_slots = new List<GameObject>();
		
		_currentUnits.Clear();
		_lastUnits.Clear();
		
		// Both unit lists start with six null entries so positions can be assigned by index.
		for (int i = 0; i < 6; i++) {
			_currentUnits.Add(null);
			_lastUnits.Add(null);
		}
	}
	
	private int _lastPartyCount;
	void Start () 
	{
		_lastPartyCount = MissionPartyManager.GetPartyCount();
		// Adds lists until _unitSlots holds the party count plus one: with 3 parties and an empty
		// list, indices 0 through 3 are created.
		for (int i = _unitSlots.Count; i <= _lastPartyCount; i++) {
			_unitSlots.Add(new List<GameObject>());
		}
	}
	
	private string _lastPartyStr;
	/// <summary>
	/// Skips work when the party name repeats; otherwise "Party2" picks the second stored list, and
	/// nothing changes until SetSlot has stored lists.
	/// </summary>
	private void UpdateSlots(string party)
	{
		if (_lastPartyStr == party) {
			return;
		}
		
		if (memorySlotsList.Count > 0)
		{
			_slots = memorySlotsList[int.Parse(party.Replace("Party", string.Empty)) - 1];
		}
		
		_lastPartyStr = party;
	}

	private List<List<GameObject>> memorySlotsList = new List<List<GameObject>>();
	/// <summary>
	/// The centered child of PartyContainer, named like "Party1", selects the active list; the
	/// whole list is kept for later UpdateSlots calls.
	/// </summary>
	public void SetSlot(List<List<GameObject>> slotsList) {
		_slots = slotsList[int.Parse(PartyContainer.centeredObject.name.Replace("Party", string.Empty)) - 1];
		memorySlotsList = slotsList;
	}

	public void ClearInfo(){
		Attack.text = "0";
		Defence.text = "0";
		Command.text = "0";
		Speed.text = "0";
		Move.text = "0";
	}
}
