/*
 * Runs a turn-based skirmish on a hex grid between two sides of SpriteForce units, built either
 * from a chronicle Create response or from randomly generated test forces. Each press of Next
 * plans one round (CalculatePathsOfUnits), turning every unit's plan into move, wait or attack
 * dictionaries in actionsList and reserving cells through the grid's calced occupancy. When an
 * attack is planned, a Battle API request goes out first and its response starts Step; otherwise
 * Step starts at once and plays the actions back. Unit events (LAUNCHED, MOVED, ATTACKED,
 * RETREATED, DAMAGED, DESTROYED) arrive in OnSpriteForceEvent, which updates grid occupancy,
 * releases Step's wait on moves and counts destructions before TurnEndTask decides between
 * victory, defeat, another planning pass or re-enabling the Next button. Create must run before
 * Next, and CleanUp removes the listeners that Create registers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Evmelio.Mission;
using Gamelogic.Grids;
using Evmelio.Common;
using Evmelio.Chronicle;
using Evmelio.Event;
using Evmelio.Api.Events.Chronicle;
using Evmelio.Api.Common;
using Evmelio.Manager.Battle;


namespace Evmelio.Manager
{
	/// <summary>
	/// イベントミッションの管理を行うマネージャークラスです.
	/// </summary>
	public class EventMissionManager : SingletonMonoBehaviour<EventMissionManager> 
	{
		#region Fields

		/// <summary>
		/// Live units, re-sorted by descending Force.action_speed before each planning pass and
		/// launch; OnSpriteForceEvent removes a unit when it is destroyed.
		/// </summary>
		[SerializeField]
		protected List<SpriteForce> _units;
		[SerializeField]
		protected SpriteForce SpriteForcePrefab;
		[SerializeField]
		public EventMissionMoveController MoveController;
		protected UIButton _nextButton;

		/// <summary>
		/// Each entry has "force_id", "action_type" ("move", "wait" or "attack") and, for move and
		/// attack, an "action_data" dictionary; move entries also carry the full path under
		/// "action_data_as_list".
		/// </summary>
		protected List<Dictionary<string, object>> actionsList;
		protected List<Dictionary<string, object>> ordersList;
		/// <summary>
		/// Refers to the action list of the previous planning pass, so AppendUnitMoveAction can
		/// still check for cell conflicts while the new list is empty.
		/// </summary>
		protected List<Dictionary<string, object>> preActionsList;
		/// <summary>
		/// Sentinel for "no cell"; AssignTarget and CheckIfThereIsPotentialFightChance rely on it
		/// failing grid.Contains.
		/// </summary>
		protected readonly FlatHexPoint NULL_HEX = new FlatHexPoint(-99, -99);

		/// <summary>
		/// These offsets and spacings are read only by the arithmetic fallback in the two
		/// MapConversion overloads.
		/// </summary>
		protected float _boardOffsetX;
		protected float _boardOffsetY;
		protected float _cellNeighborXPosition;
		protected float _cellNeighborYPosition;
		protected float _cellRadiusX;
		protected float _cellRadiusY;
		public MoveDirection m_directionPrefab;
		public GameObject m_hexAllowPrefab;
		public Color[] hexAllowColors;
		/// <summary>
		/// Path arrow objects created by CreateHexAllowObject and faded out and destroyed by
		/// DestroyHexAllow.
		/// </summary>
		private List<GameObject> m_hexAllowObject = new List<GameObject>();

		/// <summary>
		/// Counts destruction-related events after a fight; TurnEndTask is started when the
		/// DESTROYED handler sees it reach 2.
		/// </summary>
		private int CounterSFEvent;
		/// <summary>
		/// Set by Step before a unit moves and cleared by the MOVED event, so Step waits until the
		/// move animation reports that it is finished.
		/// </summary>
		private bool IsStepWaitingForCallback;

		private Create _createResponse;
		/// <summary>
		/// Most recent Battle API result, passed to Attack and Damage so the animations use the
		/// server's outcome.
		/// </summary>
		private Api.Events.Chronicle.Battle _lastBattleResponse;

		/// <summary>
		/// Static so that Create can reset it; Next uses it to run Initialize only on the first
		/// press of each battle.
		/// </summary>
		public static bool BattleInitialized = false;

		#endregion //Fields

		#region Properties

		/// <summary>
		/// 現在のユニットを保持しているリストを取得します.
		/// </summary>
		/// <value>ユニットリスト</value>
		public List<SpriteForce> Units { get { return _units; } }
		/// <summary>
		/// ミッション画面終了を通知するボタンのインスタンスを取得します.
		/// </summary>
		/// <value>The next button.</value>
		public UIButton NextButton
		{
			get { return _nextButton; }
			set { _nextButton = value; }
		}

		#endregion //Properties

		#region Create

		/// <summary>
		/// Builds the 10 by 10 grid as a child of this manager and fills it from the response, or
		/// with test units when response is null; the chosen method runs as the grid creation
		/// callback.
		/// </summary>
		public static void Create(Evmelio.Api.Events.Chronicle.Create response = null)
		{
			GridsManager.InitWithPrefab();
			GridsManager.Instance.transform.SetParent(EventMissionManager.Instance.transform);
			GridsManager.Instance.transform.localScale = Vector3.one;
			GridsManager.Instance.transform.localPosition = Vector3.zero;

			Instance._createResponse = response;

			if (Instance._createResponse != null) {
				GridsManager.Create(10, 10, Instance.CreateFromResponse);
			} else {
				GridsManager.Create(10, 10, Instance.CreateDummyUnits);
			}
			
			// Registered here and removed in CleanUp, so each Create call needs a matching CleanUp
			// or the handlers are added twice.
			SpriteForce.AddToAllEventListener(Instance.OnSpriteForceEvent);

			ApiManager.AddResponseListener<Api.Events.Chronicle.Battle>(Instance.OnResponseBattle);

			BattleInitialized = false;
		}

		/// <summary>
		/// Runs once per battle: gives every unit its closest opponent as prey and gives each
		/// allied unit a MoveDirection arrow pointing at that prey, or at itself when no opponent
		/// is reachable.
		/// </summary>
		void Initialize()
		{
			if (BattleInitialized == false) {
				BattleInitialized = true;

				InitVariables();

				foreach (var unit in _units) {
					AssignTarget(unit, GetClosestOpponent(unit));

					if (unit.team == OCC_TYPE.ALLY) {
						unit.m_direction = GameObject.Instantiate(m_directionPrefab) as MoveDirection;
						unit.m_direction.transform.parent = transform;
						unit.m_direction.transform.localPosition = Vector3.zero;
						unit.m_direction.transform.localRotation = Quaternion.identity;
						unit.m_direction.transform.localScale = Vector3.one;

						// With no prey, start and end points are the same, which produces a
						// zero-length arrow.
						unit.m_direction.Init(unit.transform.localPosition, unit.Prey != null ? unit.Prey.transform.localPosition : unit.transform.localPosition, true);
						unit.m_direction.SetColor(Color.red);
						unit.m_direction.SetObject(unit.gameObject);
						unit.m_direction.SetTargetObject(unit.Prey != null ? unit.Prey.gameObject : null);
					}
				}
			}
		}

		#endregion //Create

		#region UpdateMethods

		/// <summary>
		/// Player entry point for a round; it keeps the last action list as preActionsList before
		/// ClearVariables swaps in new lists, then plans in a coroutine.
		/// </summary>
		public void Next()
		{
			if (NextButton != null) {
				NextButton.enabled = false;		// 「進む」の多重ヒット
			}

			if (BattleInitialized == false)
				Initialize();

			preActionsList = actionsList;

			ClearVariables();
			StartCoroutine(CalculatePathsOfUnits());
		}

		/// <summary>
		/// InitVariables also resets preActionsList, whereas ClearVariables keeps it so conflict
		/// checks can still see the previous round.
		/// </summary>
		private void InitVariables()
		{
			actionsList = new List<Dictionary<string, object>>();
			ordersList = new List<Dictionary<string, object>>();
            preActionsList = new List<Dictionary<string, object>>();
		}

		private void ClearVariables()
		{
			actionsList = new List<Dictionary<string, object>>();
			ordersList = new List<Dictionary<string, object>>();
		}

		/// <summary>
		/// Adds an attack entry whose target is the opponent's force id, parsed from the string; a
		/// non-numeric id makes Convert.ToInt32 throw.
		/// </summary>
		private bool AppendUnitAttackAction(SpriteForce unit, string oppositeId)
		{
			var attackDictionary = new Dictionary<string, object>();
			attackDictionary["target"] = System.Convert.ToInt32(oppositeId);

			var actionDictionary = new Dictionary<string, object>();
			actionDictionary["force_id"] = unit.Force.force_id;
			actionDictionary["action_type"] = "attack";
			actionDictionary["action_data"] = attackDictionary;

			actionsList.Add(actionDictionary);

            return true;
		}

		/// <summary>
		/// Returns true only when a move entry was added; when it returns false a wait was added
		/// instead, and the caller keeps the unit's TargetPosition unchanged.
		/// </summary>
		private bool AppendUnitMoveAction(SpriteForce unit, List<FlatHexPoint> moves)
		{
			var destinationPoint = moves[moves.Count - 1];
			var startPoint = MapConversion(unit.transform.localPosition);

			// A path that ends on the unit's current cell is treated as waiting.
			if (startPoint == destinationPoint) {
				AppendUnitWaitAction(unit);
				return false;
			}

            Dictionary<string, object> actionExists;
            // At the start of a pass actionsList is empty, so conflicts are looked up in the
            // previous pass's list; later units are checked against this pass's entries.
            if (actionsList.Count == 0 && preActionsList.Count != 0) {
                actionExists = preActionsList.Find(
                    (action) => {
                        if (action["action_type"] == "move") {
                            var data = action["action_data"] as Dictionary<string, object>;
                            return int.Parse(data["x"].ToString()) == destinationPoint.X && int.Parse(data["y"].ToString()) == destinationPoint.Y;
                        } else if (action["action_type"] == "wait") {
                            int actionForceId = int.Parse(action["force_id"].ToString());
                            foreach (var waitingUnit in _units) {
                                if (Convert.ToInt32(waitingUnit.Force.force_id) == actionForceId) {
                                    var priorPoint = MapConversion(waitingUnit.transform.localPosition);

                                    if (priorPoint.X == destinationPoint.X && priorPoint.Y == destinationPoint.Y) {
                                        return true;
                                    }
                                    break;
                                }
                            }
                        }
                        return false;
                    }
                );
            } else {
                actionExists = actionsList.Find(
                    (action) => {
                        if (action["action_type"] == "move") {
                            var data = action["action_data"] as Dictionary<string, object>;
                            return int.Parse(data["x"].ToString()) == destinationPoint.X && int.Parse(data["y"].ToString()) == destinationPoint.Y;
                        } else if (action["action_type"] == "wait") {
                            int actionForceId = int.Parse(action["force_id"].ToString());
                            foreach (var waitingUnit in _units) {
                                if (Convert.ToInt32(waitingUnit.Force.force_id) == actionForceId) {
                                    var priorPoint = MapConversion(waitingUnit.transform.localPosition);

                                    if (priorPoint.X == destinationPoint.X && priorPoint.Y == destinationPoint.Y) {
                                        return true;
                                    }
                                    break;
                                }
                            }
                        }
                        return false;
                    }
                );
            }

            // Another unit already moves to this hex or waits on it, so this unit waits rather
            // than stacking on the cell.
            if (actionExists != null) {
				AppendUnitWaitAction(unit);
				return false;
			}

			var actionData = new Dictionary<string, object>();

			actionData["x"] = destinationPoint.X;
			actionData["y"] = destinationPoint.Y;
		
			var actionDictionary = new Dictionary<string, object>();
			actionDictionary["force_id"] = unit.Force.force_id;
			actionDictionary["action_type"] = "move";
			actionDictionary["action_data"] = actionData;
			// The full path is kept so Step can animate each hex and not just jump to the final
			// cell.
			actionDictionary["action_data_as_list"] = moves;

			actionsList.Add(actionDictionary);

			// Move and wait entries each add an order that copies the force's command; attack
			// entries add none.
			var orderDictionary = new Dictionary<string, object>();
			orderDictionary["force_id"] = unit.Force.force_id;
			orderDictionary["order_type"] = unit.Force.command;		// Copy order from command
			ordersList.Add(orderDictionary);

            return true;
		}

		/// <summary>
		/// Always returns true; the wait entry carries no action_data.
		/// </summary>
		private bool AppendUnitWaitAction(SpriteForce unit)
		{
			var actionDictionary = new Dictionary<string, object>();
			actionDictionary["force_id"] = unit.Force.force_id;
			actionDictionary["action_type"] = "wait";
			
			actionsList.Add(actionDictionary);

			var orderDictionary = new Dictionary<string, object>();
			orderDictionary["force_id"] = unit.Force.force_id;
			orderDictionary["order_type"] = unit.Force.command;		// Copy order from command
			ordersList.Add(orderDictionary);

            return true;
		}

		/// <summary>
		/// Plays back actionsList in order; a move blocks until the MOVED event, a wait blocks for
		/// one second, and an attack hands control to the event chain and ends the coroutine.
		/// </summary>
		private IEnumerator Step()
		{
            DestroyHexAllow();
			for (int i = 0; i < actionsList.Count; i++) {
				Dictionary<string, object> actionDictionary = actionsList[i];

				int forceId = int.Parse(actionDictionary["force_id"].ToString());
				SpriteForce unit = GetUnitAtId(forceId);

				// Units already done this round are skipped, which lets Step resume over a list
				// after some units have acted.
				if (unit.isActionEnd) {
					continue;
				}

				if (actionDictionary["action_type"].Equals("move")) {
                    // Draws the whole remaining route from LastTargetPosition with no move limit
                    // and real occupancy; arrows beyond the move range get a different sprite.
                    CreateHexAllowObject(unit, GetNextPosition(unit, true, true, false), .01f);

					var moves = actionDictionary["action_data_as_list"] as List<FlatHexPoint>;
					unit.PlaySE("direction_5");
					Vector3[] Positions    = GridsManager.Instance.FlatHexPointToVector3   (moves.ToArray());
					Vector3[] RotationRefs = GridsManager.Instance.FlatHexPointToHexCellsVector3(moves.ToArray());
					Vector3 position = Positions[Positions.Length - 1];
					MoveController.MoveToTarget(position);
					unit.Move(Positions, RotationRefs);

					// The flag is cleared in the MOVED case of OnSpriteForceEvent; if that event
					// never arrives this loop keeps waiting.
					IsStepWaitingForCallback = true;
					while (IsStepWaitingForCallback) {
						yield return new WaitForEndOfFrame();
					}
					yield return new WaitForSeconds(0.25f);
					DestroyHexAllow();
				} else if (actionDictionary["action_type"].Equals("wait")) {
					MoveController.MoveToTarget(GridsManager.Instance.FlatHexPointToVector3(unit.CurrentPosition));
                    yield return new WaitForSeconds(1f);
				} else if (actionDictionary["action_type"].Equals("attack")) {
					MoveController.MoveToTarget(GridsManager.Instance.FlatHexPointToVector3(unit.CurrentPosition));

					SpriteForce opposite = null;
					var data = actionDictionary["action_data"] as Dictionary<string, object>;
					var targetId = int.Parse(data["target"].ToString());
					foreach(var candidate in _units){
						if(candidate.Force.force_id == targetId){
							opposite = candidate;
							break;
						}
					}

					// Order "Attack"
					unit.Attack(opposite, _lastBattleResponse);

					// If attacked, this coroutine break for MissionCompleteTask
					yield break;
				}

				// A unit is marked finished only when the next entry belongs to another force, so
				// consecutive entries for one force (for example move then attack) are all played.
				var nextActionDictionary = (i + 1 < actionsList.Count) ? actionsList[i + 1] : null;
				
				if (nextActionDictionary == null || Convert.ToInt32(nextActionDictionary["force_id"]) != forceId) {
					unit.isActionEnd = true;
				}
			}

			yield return StartCoroutine(TurnEndTask());
		}

		/// <summary>
		/// Plans one pass of the round: sorts units by speed, rebuilds reservations and gives each
		/// unfinished unit a move, wait or attack, stopping at the first planned attack.
		/// </summary>
		private IEnumerator CalculatePathsOfUnits()
		{
			// Sorts in descending order: speeds 18 and 12 give 18 - 12 = 6 for the pair (12, 18),
			// so the faster unit goes first.
			_units.Sort((c1, c2) => c2.Force.action_speed - c1.Force.action_speed);

			// Clears all reservations first, then reserves every unit's TargetPosition, so paths
			// avoid cells that other units already plan to hold.
			foreach (var point in GridsManager.Instance.FlatHexGrid) {
				GridsManager.SetCalcedOccupant(point, OCC_TYPE.NOBODY);
			}

			foreach (var unit in _units) {
				GridsManager.SetCalcedOccupant(unit.TargetPosition, unit.team);
			}

			for (int i = 0; i < _units.Count; i++) {
				if (_units[i].isActionEnd)
					continue ;

				SpriteForce unit = _units[i];

				// Enemies re-pick the closest opponent every pass, while allies keep the target
				// set by Initialize or ChangeTargetDirection.
				if (unit.team == OCC_TYPE.ENEMY)
					AssignTarget(unit, GetClosestOpponent(unit));

				// Units that have no prey and whose Destination is still NULL_HEX only wait.
				if (unit.Prey != null || unit.Destination != NULL_HEX) {
					List<FlatHexPoint> moves = GetNextPosition(unit, false, false, true);

					if (moves != null){
						// On success the reservation moves from the old target cell to the new
						// one, so units planned later route around it.
						if (AppendUnitMoveAction(unit, moves)){
							unit.PreviousPosition = unit.TargetPosition;
							unit.TargetPosition = moves[moves.Count-1];

							GridsManager.SetCalcedOccupant(unit.PreviousPosition, OCC_TYPE.NOBODY);
							GridsManager.SetCalcedOccupant(unit.TargetPosition, unit.team);
						}
					}else{
						AppendUnitWaitAction(unit);
					}

					// Checked against planned positions; the break leaves slower units unplanned
					// in this pass, and TurnEndTask plans them in a later pass.
					if (CheckIfThereIsPotentialFightChance(unit)) {
						AppendUnitAttackAction(unit, unit.Prey.Force.force_id.ToString());
                        break;				// 途中まで動いて，そこから戦う
					}

				} else {
					AppendUnitWaitAction(unit);
				}
            }

            // Keeps a reference to the list just built, which is the list SimulateBattleViaPOST
            // and Step will read.
            preActionsList = actionsList;

            yield return StartCoroutine(SimulateBattleViaPOST());
        }

		/// <summary>
		/// Finds the first attack of an unfinished unit and asks the server to resolve it;
		/// OnResponseBattle then starts Step, and without an attack Step starts directly.
		/// </summary>
		private IEnumerator SimulateBattleViaPOST()
		{
			for (int i = 0; i < actionsList.Count; i++) {
				Dictionary<string, object> actionDictionary = actionsList[i];
				int     forceId = int.Parse(actionDictionary["force_id"].ToString());
				SpriteForce unit = GetUnitAtId(forceId);

				if (unit.isActionEnd)
					continue ;

				if (actionDictionary["action_type"].Equals("attack")) {
					// Query attack
					SpriteForce opposite = null;
					var data = actionDictionary["action_data"] as Dictionary<string, object>;
					var targetId = int.Parse(data["target"].ToString());
					foreach(var candidate in _units){
						if(candidate.Force.force_id == targetId){
							opposite = candidate;
							break;
						}
					}

					ApiManager.StartRequest<Api.Events.Chronicle.Battle>(new Dictionary<string,object>() {
						{ "attacker_force_id", unit.Force.force_id },
						{ "defender_force_ids", new long[]{ opposite.Force.force_id } },
						{ "is_side_attack", 0 },
						{ "is_map_weapon" , 0 },
					});

					// Step is not started here; it starts from OnResponseBattle once the Battle
					// response arrives.
					yield break;
				}
			}

			StartCoroutine(Step());
			yield return null;
		}

		/// <summary>
		/// Keeps the response for Attack and Damage and then plays back the planned actions.
		/// </summary>
		protected void OnResponseBattle(ResponseBase response_)
		{
			_lastBattleResponse = response_ as Api.Events.Chronicle.Battle;
			StartCoroutine(Step());
		}

		private IEnumerator TurnEndTask()
		{
			// Short pause so the last animation settles before the outcome is checked; victory is
			// checked before defeat.
			yield return new WaitForSeconds(.25f);

			// Check won/lost
			if (HasPlayerWon()) {
				StartCoroutine(MissionCompleteTask());
				yield break ;
			}
			if (HasPlayerLost()) {
				StartCoroutine(MissionFaildTask());
				yield break;
			}

			// Check all unit actions are end
			bool isBattleFormationMove = true;
			// The round is over only when every live unit has isActionEnd set.
			foreach (var unit in _units) {
				if (!unit.isActionEnd)
					isBattleFormationMove = false;
			}

			// Action Continuous
			// Perform   or   Battle Formation Move
			if (isBattleFormationMove == true) {
				// All flags are reset for the next round and the player may press Next again.
				foreach (var unit in _units) {
					unit.isActionEnd = false;
				}

				NextButton.enabled = true;
			} else {
				// Some units have not acted yet, so another planning pass runs over just those
				// units.
				preActionsList = actionsList;

				ClearVariables();
				StartCoroutine(CalculatePathsOfUnits());
			}

			yield return null;
		}

		private void CreateFromResponse()
		{
			StartCoroutine(EnumCreateFromResponse());
		}

		/// <summary>
		/// Creates one SpriteForce per force in the response, in order, waiting for each EnumCreate
		/// to finish before the next starts.
		/// </summary>
		private IEnumerator EnumCreateFromResponse()
		{
			InitVariables();

			// Replaces any units assigned in the inspector with the forces from the response.
			_units = new List<SpriteForce>();

			foreach (var force in _createResponse.forces) {
				var sf = GameObject.Instantiate(SpriteForcePrefab) as SpriteForce;
				yield return StartCoroutine(sf.EnumCreate(force.units, force));

				sf.transform.SetParent(transform);
				_units.Add(sf);
			}

			// After one frame, render objects and the battle object pool are released, and units
			// are placed on the board 0.35 seconds later.
			yield return new WaitForEndOfFrame();
			MSIsometricManager.Instance.ClearRenderObjects();
			Battle.ObjectPoolManager.UnInit();
			Invoke("DummyLaunch", .35f);		// wait a bit to prevent glow on hex grids
			MoveController.Initialize();
		}

		/// <summary>
		/// Builds six test forces, ids 166402 to 166404 in group 1 and 186402 to 186404 in group 2,
		/// each holding the same Unit instance twice.
		/// </summary>
		private IEnumerator EnumCreateDummyUnits()
		{
			InitVariables();

			_units = new List<SpriteForce>();

			for (int i = 0; i < 3; i++) {
				var sf = GameObject.Instantiate(SpriteForcePrefab) as SpriteForce;
				var unit = new Unit();
				// Integer Random.Range excludes its maximum, so life lies in 1000 to 9999, attack
				// in 1000 to 2999, speed in 10 to 59 and action_speed in 10 to 19.
				unit.life = UnityEngine.Random.Range(1000, 10000);
				unit.attack = UnityEngine.Random.Range(1000, 3000);
				unit.speed = UnityEngine.Random.Range(10, 60);
				unit.unit_id = 3126;
				unit.user_unit_id = 31 + i;
				var force = new Force();
				force.leader_unit = 4632;
				force.force_id = 166402 + i;
				force.group_id = 1;
				force.units = new Unit[] { unit, unit };
				force.action_speed = UnityEngine.Random.Range(10, 20);
				force.move = 2;
				yield return StartCoroutine(sf.EnumCreate(force.units, force));
				MSIsometricManager.Instance.ClearRenderObjects();

				sf.transform.SetParent(transform);
				_units.Add(sf);
			}
			for (int i = 0; i < 3; i++) {
				var sf = GameObject.Instantiate(SpriteForcePrefab) as SpriteForce;
				var unit = new Unit();
				unit.life = UnityEngine.Random.Range(1000, 10000);
				unit.attack = UnityEngine.Random.Range(1000, 3000);
				unit.speed = UnityEngine.Random.Range(10, 60);
				unit.user_unit_id = 42 + i;
				var force = new Force();
				force.leader_unit = 4632;
				force.force_id = 186402 + i;
				force.group_id = 2;
				force.action_speed = UnityEngine.Random.Range(10, 20);
				force.move = 2;
				force.units = new Unit[] { unit, unit };
				yield return StartCoroutine(sf.EnumCreate(force.units, force));
				MSIsometricManager.Instance.ClearRenderObjects();

				sf.transform.SetParent(transform);
				_units.Add(sf);
			}

			yield return new WaitForEndOfFrame();
			MSIsometricManager.Instance.ClearRenderObjects();
			Battle.ObjectPoolManager.UnInit();
			Invoke("DummyLaunch", .35f);		// wait a bit to prevent glow on hex grids
			MoveController.Initialize();
		}

		private void CreateDummyUnits()
		{
			StartCoroutine(EnumCreateDummyUnits());
		}

		/// <summary>
		/// Places each enemy on a random enemy cell and each ally on a random player cell, marking
		/// both real and calced occupancy, then enables the Next button.
		/// </summary>
		void DummyLaunch()
		{
			_units.Sort((c1, c2) => c2.Force.action_speed - c1.Force.action_speed);
			for (int i = 0; i < _units.Count; i++) {
				if (_units[i].team == OCC_TYPE.ENEMY) {
					var cell = GridsManager.GetRandomEnemyCell();
					_units[i].Launch(cell.transform.localPosition);
					cell.Occupant = OCC_TYPE.ENEMY;
					cell.CalcedOccupant = OCC_TYPE.ENEMY;
				}
				else if (_units[i].team == OCC_TYPE.ALLY) {
					var cell = GridsManager.GetRandomPlayerCell();
					_units[i].Launch(cell.transform.localPosition);
					cell.Occupant = OCC_TYPE.ALLY;
					cell.CalcedOccupant = OCC_TYPE.ALLY;
				}

				// All units start the first round unfinished.
				_units[i].isActionEnd = false;
			}

			NextButton.enabled = true;
		}

		/// <summary>
		/// Returns the first unit whose CurrentPosition equals the point, or null if none does.
		/// </summary>
		public SpriteForce GetUnitOnPoint(FlatHexPoint point)
		{
			foreach (var unit in Units) {
				if (unit.CurrentPosition == point) {
					return unit;
				}
			}

			return null;
		}

		///////////////////////////////////////////////////////////////
        // Test Methods //

        public void TestBeginRandom()
		{
			// Picks a random live unit, lights its cell and starts an interactive move; the
			// callback turns the light off when the move is chosen.
			var unit = _units[UnityEngine.Random.Range(0, _units.Count)];
			var cell = GridsManager.instance.Vector3ToHexCell(unit.transform.position);
			cell.GlowOn = true;
			MoveController.BeginMove(unit, (point) =>{
				cell.GlowOn = false;
			});
		}

		#endregion //Update

		#region Destroy

		/// <summary>
		/// スプライトフォースのイベント削除や保持しているインスタンスの削除を行います.
		/// </summary>
		public static void CleanUp()
		{
			// Undoes what Create set up: destroys the grid, removes both listeners and clears
			// sprite sheets.
			GridsManager.DestroyInstance();

			SpriteForce.RemoveAllEventListener(Instance.OnSpriteForceEvent);

			ApiManager.RemoveResponseListener<Api.Events.Chronicle.Battle>(Instance.OnResponseBattle);

			MSIsometricManager.Instance.ClearSpriteSheets();
		}

		#endregion //Destroy

		#region Checks

		/// <summary>
		/// True when no ally remains, which also holds for an empty list; TurnEndTask checks
		/// HasPlayerWon first.
		/// </summary>
		public bool HasPlayerLost()
		{
			for (int i = 0; i < _units.Count; i++) {
				if (_units[i].team == OCC_TYPE.ALLY) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True when no enemy remains; with no units at all this also returns true.
		/// </summary>
		public bool HasPlayerWon()
		{
			for (int i = 0; i < _units.Count; i++) {
				if (_units[i].team == OCC_TYPE.ENEMY) {
                    return false;
				}
			}
			return true;
		}

		#endregion //Checks

		#region CallBacks

		/// <summary>
		/// Event-driven second half of each action; the cases move occupancy, release Step and
		/// chain attack, retreat, damage and destruction back into TurnEndTask.
		/// </summary>
		public void OnSpriteForceEvent(SpriteForceState state, SpriteForce sf)
		{
			var grid = GridsManager.Instance.FlatHexGrid;

			switch (state) {
			case SpriteForceState.LAUNCHED:
				// All three positions start at the launch cell found from the unit's world
				// position.
				sf.TargetPosition = sf.CurrentPosition = sf.PreviousPosition = GridsManager.Instance.Vector3ToFlatHexPoint(sf.transform.position);
				sf.TargetPosition = sf.TargetPosition;

				// The group id is cast straight to OCC_TYPE, so groups 1 and 2 must match the ally
				// and enemy values of that enum.
				grid[sf.TargetPosition].Occupant = (OCC_TYPE)sf.Force.group_id;

				break;
			case SpriteForceState.MOVED:
				// Moves real occupancy from the old cell to the new one before CurrentPosition is
				// updated to the new cell.
				grid[sf.CurrentPosition].Occupant = OCC_TYPE.NOBODY;
				grid[sf.TargetPosition].Occupant = sf.team;

				sf.CurrentPosition = sf.TargetPosition;
				sf.TargetPosition = sf.TargetPosition;

				IsStepWaitingForCallback = false;

				break;
			case SpriteForceState.ATTACKED:
				// Resets the destruction counter at the start of each fight; the attacker retreats
				// and has finished acting for this round.
				CounterSFEvent = 0;

				sf.Retreat();
				sf.isActionEnd = true;
				break;

			case SpriteForceState.RETREATED:
				// The attacker's DAMAGED event is triggered from its damage callback, and its prey
				// is damaged from the same response.
				sf.Damage(_lastBattleResponse, () => { SpriteForce.TriggerSpriteForceEvent(SpriteForceState.DAMAGED, sf); });
				sf.Prey.Damage(_lastBattleResponse);
				break;

			case SpriteForceState.DAMAGED:
				// Dead units are destroyed; the counter is then set to 1, so one DESTROYED event
				// makes it 2 and ends the turn.
				if (sf.Life <= 0) {
					sf.Destroy();
				}

				if (sf.Prey.Life <= 0) {
					sf.Prey.Destroy();
				}

				CounterSFEvent = 1;

				// If both survive the turn ends here; if both have Life exactly 0 the counter goes
				// back to 0 so it reaches 2 only after both DESTROYED events.
				if (sf.Life > 0 && sf.Prey.Life > 0) {
					StartCoroutine(TurnEndTask());
				} else if (sf.Life == 0 && sf.Prey.Life == 0) {
					CounterSFEvent = 0;
				}
				break;

			case SpriteForceState.DESTROYED:
				// For example one unit dies: DAMAGED sets 1, this increment makes 2, and
				// TurnEndTask starts below.
				CounterSFEvent++;

				GridsManager.SetOutline(sf.CurrentPosition, false);
				GridsManager.SetOccupant(sf.CurrentPosition, OCC_TYPE.NOBODY);

				// Units that were chasing the destroyed unit pick a new target before it leaves
				// the list.
				foreach (var unit in _units) {
					if (unit.Life > 0 && unit != sf && unit.Prey == sf) {
						ChangeTargetDirection(unit, sf);
					}
				}
					
				_units.Remove(sf);

				sf.gameObject.SetActive(false);
				Destroy(sf.gameObject, 1f);

				if (CounterSFEvent == 2) {
					StartCoroutine(TurnEndTask());
				}
				break;
			}
		}

		#endregion //CallBacks

		#region Mission Terminate

		/// <summary>
		/// Waits one second, cleans up listeners and unused assets, then switches the chronicle
		/// state.
		/// </summary>
		protected IEnumerator MissionCompleteTask()
		{
			yield return new WaitForSeconds(1f);

			CleanUp();
			yield return Resources.UnloadUnusedAssets();

			ChronicleManager.ChangeState(ChronicleManager.STATE.STATE_200, false);
		}

		/// <summary>
		/// Unlike MissionCompleteTask this path calls neither CleanUp nor UnloadUnusedAssets before
		/// switching the state.
		/// </summary>
		protected IEnumerator MissionFaildTask()
		{
			yield return new WaitForSeconds(1f);

			ChronicleManager.ChangeState(ChronicleManager.STATE.STATE_200, false);
		}

		#endregion //Mission Terminate

		#region Utilities

		/// <summary>
		/// 攻撃を受けた際のターゲットへの移動方向の変更.
		/// </summary>
		/// <param name="unit">変更を起こすユニット.</param>
		/// <param name="prev">変更して移動しようとしていた前のターゲット.</param>
		protected void ChangeTargetDirection(SpriteForce unit, SpriteForce prev)
		{
			// Clears the old prey so AssignTarget sets DestinationType only when a new opponent is
			// found; otherwise it stays NOBODY.
			unit.DestinationType = OCC_TYPE.NOBODY;
			unit.Prey = null;

			AssignTarget(unit, GetClosestOpponent(unit));

			if (unit.team == OCC_TYPE.ALLY) {
				// A new enemy prey gets a red arrow to that unit; with no prey, a Destination
				// inside the grid gets a blue arrow and a cursor.
				if (unit.DestinationType == OCC_TYPE.ENEMY) {
					if (unit.team == OCC_TYPE.ALLY) {
						unit.m_direction.IsPathFix = true;
						unit.m_direction.SetColor(Color.red);
						unit.m_direction.SetEndPos(unit.Prey.transform.localPosition);
						unit.m_direction.SetTargetObject(unit.Prey.gameObject);
						unit.ShowSelectCursorCB(Vector3.zero, false);
					}

					unit.ShowSelectCursorCB(Vector3.zero, false);
				} else if (unit.DestinationType == OCC_TYPE.NOBODY) {
					if (unit.team == OCC_TYPE.ALLY && GridsManager.Instance.FlatHexGrid.Contains(unit.Destination)) {
						unit.m_direction.IsPathFix = true;
						unit.m_direction.SetColor(Color.blue);
						unit.m_direction.SetEndPos(GridsManager.instance.FlatHexPointToVector3(unit.Destination));
						unit.m_direction.SetTargetObject(null);
						unit.ShowSelectCursorCB(GridsManager.instance.FlatHexPointToVector3(unit.Destination), true);
					}

					unit.ShowSelectCursorCB(GridsManager.instance.FlatHexPointToVector3(unit.Destination), true);
				}
			}
		}
			

		/// <summary>
		/// 指定ユニットが指定ユニットを攻撃するか否かのチェック.
		/// </summary>
		/// <returns><c>true</c>, if there is potential fight chance was checked, <c>false</c> otherwise.</returns>
		/// <param name="unit">Unit.</param>
		private bool CheckIfThereIsPotentialFightChance(SpriteForce unit)
		{
			FlatHexGrid<HexCell> grid = GridsManager.Instance.FlatHexGrid;
			FlatHexPoint myPoint = unit.TargetPosition;
			// Without a prey the check uses NULL_HEX, which fails Contains, so the result is
			// false.
			FlatHexPoint prey = NULL_HEX;

			if (unit.Prey != null) {
				prey = unit.Prey.TargetPosition;
			}

			// A fight is possible only when the planned cells of the two units are neighbours on
			// the grid.
			if (grid.Contains(myPoint) && grid.Contains(prey)) {
				IEnumerable<FlatHexPoint> neighbors = grid.GetNeighbors(myPoint);
				foreach (var neighbor in neighbors) {
					if (neighbor == prey) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// NULL_HEX or an off-grid point leaves the current destination unchanged.
		/// </summary>
		private void AssignTarget(SpriteForce unit, FlatHexPoint dest)
		{
			FlatHexGrid<HexCell> grid = GridsManager.Instance.FlatHexGrid;

			if (dest != NULL_HEX && grid.Contains(dest)) {
				unit.Destination = dest;
				unit.DestinationType = OCC_TYPE.NOBODY;
			}
		}

		/// <summary>
		/// 指定のユニットの次の移動ポイントを獲得.
		/// </summary>
		/// <returns>The next position.</returns>
		/// <param name="unit">Unit.</param>
		/// <param name="ignoreSpeed">If set to <c>true</c> ignore the unit's max movement point.</param>
		/// <param name="isLastPosition">If set to <c>true</c> is last position.</param>
		private List<FlatHexPoint> GetNextPosition(SpriteForce unit, bool ignoreSpeed, bool isLastPosition, bool isUseCalced)
		{
			// isLastPosition plans from LastTargetPosition (used for the route arrows), otherwise
			// from the planned TargetPosition.
			FlatHexPoint prevPosition = isLastPosition ? unit.LastTargetPosition : unit.TargetPosition;
			List<FlatHexPoint> moves = new List<FlatHexPoint>();
			// 99 effectively removes the move limit for display purposes.
			int move = (ignoreSpeed == true) ? 99 : unit.Force.move;

			if (GridsManager.Instance.FlatHexGrid.Contains(prevPosition)) {
				if (unit.DestinationType == OCC_TYPE.NOBODY) {
					var path = GridsManager.GetBestApproach(prevPosition, unit.Destination, isUseCalced);
					if (path != null) {
						foreach (var move2 in path) {
							// Keeps the first move + 1 points of the path: with move 2 the counter
							// checks 2, 1 and 0, so three points are added.
							if (move-- >= 0) {
								moves.Add(move2);
							}
						}
					}else{
						moves = null;
					}
				} else if (unit.Prey != null) {
					FlatHexPoint preyPosition = isLastPosition ? unit.Prey.LastTargetPosition : unit.Prey.TargetPosition;

					if (GridsManager.Instance.FlatHexGrid.Contains(preyPosition)) {
						var path = GridsManager.GetBestApproach(prevPosition, preyPosition, isUseCalced);
						if (path != null) {
							foreach (var move2 in path) {
								if (move-- >= 0) {
									moves.Add(move2);
								}
							}
						}else{
							moves = null;
						}
					} else {
						moves = null;
					}
				} else {
					moves = null;
				}
			} else {
				moves = null;
			}

			// Returns null rather than an empty list, so callers only need a null check.
			return (moves != null && moves.Count > 0) ? moves : null;
		}

		/// <summary>
		/// Setting a prey sets DestinationType to the prey's team; a null prey clears Prey but
		/// leaves DestinationType as it was.
		/// </summary>
		private void AssignTarget(SpriteForce unit, SpriteForce prey)
		{
			unit.Prey = prey;

			if (prey != null) {
				unit.DestinationType = prey.team;
			}
		}

		/// <summary>
		/// Measures each candidate by the number of points in the best path from the caller's
		/// current cell and returns the nearest or the farthest one.
		/// </summary>
		private SpriteForce GetClosestOrFurthestUnit(SpriteForce fromWho, List<SpriteForce> unitList, bool closest, out int dist)
		{
			bool find = true;
			int counter = 0;
			int prevCounter = 0;
			int firstCounter = 0;

			// The start value 9000 means any real path is shorter; when searching for the
			// farthest, 0 means any path is longer.
			int mostCloseDistance = (closest == find) ? 9000 : 0;
			FlatHexPoint start = MapConversion(fromWho.transform.localPosition);
			dist = -1;

			if (unitList.Count <= 0) {
				return null;
			} else {
				foreach(var unit1 in unitList) {
					FlatHexPoint goal = MapConversion(unit1.transform.localPosition);
					var path = GridsManager.GetBestApproach(start, goal, false);
					int distance = 0;
					// Unreachable candidates and zero-length paths are skipped, but counter still
					// advances so it stays equal to the list index.
					if (path == null) {
						counter++;
						continue ;
					}
					foreach (var temp in path) {
						distance++;
					}
					if (distance == 0) {
						counter++;
						continue ;
					}
					if (closest == find) {
						if (distance < mostCloseDistance) {
							mostCloseDistance = distance;
							prevCounter = counter;
							firstCounter++;
						}
					} else {
						if (distance > mostCloseDistance) {
							mostCloseDistance = distance;
							prevCounter = counter;
							firstCounter++;
						}
					}
					counter++;
				}

				dist = mostCloseDistance;

				// If no candidate had a usable path, prevCounter stays 0, so the first entry is
				// returned with dist at its start value.
				return unitList[prevCounter];
			}
		}

		/// <summary>
		/// Returns null when no live opponent exists; the distance is not used.
		/// </summary>
		private SpriteForce GetClosestOpponent(SpriteForce unit)
		{
			List<SpriteForce> units = GetOpponents(unit);
			int dist = 0;
			
			if (units.Count <= 0) {
				return null;
			} else {
		        return GetClosestOrFurthestUnit(unit, units, true, out dist);
			}
		}

		/// <summary>
		/// Opponents are live units on a different team from forWho.
		/// </summary>
		private List<SpriteForce> GetOpponents(SpriteForce forWho)
		{
			List<SpriteForce> list = new List<SpriteForce>();

			foreach (var unit in _units) {
				if (unit.team != forWho.team && unit.Life > 0) {	// Only alive attacks
					list.Add(unit);
				}
			}

			return list;
		}

		/// <summary>
		/// Converts a local position to a hex point through the grid map; any exception, including
		/// the one forced for device models with the checked prefix, falls back to arithmetic.
		/// </summary>
		private FlatHexPoint MapConversion(Vector3 localPos)
		{
			try {
				if (SystemInfo.deviceModel.StartsWith("samsung SC")) {
					throw new UnityException("Samsung device, GOTO catch");
				}

				return GridsManager.Instance.Map[localPos];
			} catch (Exception e) {
				Debug.Log(e);

				// For example with offsets 0, neighbour X spacing 1 and radius Y 1, the position
				// (2, 4) gives x = 2 and y = (4 - 2) * 0.5 = 1, that is hex (2, 1).
				float x = (localPos.x + _boardOffsetX) / _cellNeighborXPosition;
				float y = ((localPos.y + _boardOffsetY) / _cellRadiusY - x) * .5f;
				return new FlatHexPoint(Mathf.RoundToInt(x), Mathf.RoundToInt(y));
			}
		}

		/// <summary>
		/// Inverse of the overload above, with the same try and fallback pattern.
		/// </summary>
		private Vector3 MapConversion(FlatHexPoint localPos)
		{
			try {
				if (SystemInfo.deviceModel.StartsWith("samsung SC")) {
					throw new UnityException("Samsung device, GOTO catch");
				}

				return GridsManager.Instance.Map[localPos];
			} catch (Exception e) {
				Debug.Log(e);

				// For example hex (2, 1) with offsets 0 and both spacings 1 gives x = 2 and y = (2
				// + 2) * 1 = 4.
				float x = localPos.X * _cellNeighborXPosition - _boardOffsetX;
				float y = (localPos.X + localPos.Y * 2) * _cellNeighborYPosition - _boardOffsetY;
				return new Vector3(x, y, localPos.Z);
			}
		}

		/// <summary>
		/// Get the <see cref="SpriteForce"/> unit at id <paramref name="unitId">.
		/// </summary>
		/// <returns>The unit at id.</returns>
		/// <param name="unitId">Unit identifier.</param>
		private SpriteForce GetUnitAtId(int unitId)
		{
			// Matches by force id, returning the first match or null.
			foreach (var unit in _units) {
				if (unit.Force.force_id == unitId) {
					return unit;
				}
			}

			return null;
		}

        /// <summary>
        /// Creates one arrow per path hex under the unit's parent; the first arrow sits on the
        /// unit's own cell and is hidden.
        /// </summary>
        private void CreateHexAllowObject(SpriteForce unit, List<FlatHexPoint> moves, float delay)
        {
            // Fewer than two points draw nothing, which also guarantees that _prev is set before
            // the last arrow copies its rotation.
            if (moves != null && moves.Count > 1) {
                GameObject _prev = null;
                for (int j = 0; j < moves.Count; j++) {
                    GameObject myObj = Instantiate(m_hexAllowPrefab) as GameObject;
                    myObj.transform.parent = unit.transform.parent;
                    myObj.transform.localScale = Vector3.one;
                    myObj.transform.localPosition = MapConversion(moves[j]);

                    bool lastOfUnit = (j + 1 >= moves.Count);
                    if (lastOfUnit) {
                        myObj.transform.localRotation = _prev.transform.localRotation;
                    } else {
                        Vector3 dir = (MapConversion(moves[j + 1]) - MapConversion(moves[j])).normalized;                        
                        // The sprite points up by default, hence the minus 90: a step to the right
                        // gives atan2 0 and a rotation of -90 degrees.
                        float dzRot = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                        var quat = Quaternion.identity;
                        quat.eulerAngles = new Vector3(0, 0, dzRot - 90);
                        myObj.transform.localRotation = quat;                        
                    }

                    // Hexes with index up to Force.move are reachable this turn and use the first
                    // sprite; hexes farther along use the second.
                    myObj.GetComponentInChildren<UISprite>().spriteName = (j <= unit.Force.move) ? "hex_arrow1" : "hex_arrow2";
                    // Tweens are staggered by index: with delay 0.01, hex 1 starts at 0 and hex 3
                    // at 0.02.
                    myObj.GetComponentInChildren<TweenAlpha>().delay = (j - 1) * delay;
                    myObj.GetComponentInChildren<TweenPosition>().delay = (j - 1) * delay;
                    myObj.GetComponentInChildren<TweenScale>().delay = (j - 1) * delay;

                    if (j == 0) {
                        myObj.SetActive(false);
                    }

                    m_hexAllowObject.Add(myObj);
                    _prev = myObj;
                }
            }
        }

        /// <summary>
        /// Visible arrows fade to transparent over 0.2 seconds, every arrow is destroyed after 0.2
        /// seconds, and the list is emptied at once.
        /// </summary>
        private void DestroyHexAllow()
        {
            foreach (GameObject go in m_hexAllowObject) {
                if (go.activeInHierarchy) {
                    go.GetComponentInChildren<TweenAlpha>().enabled = false;
                    TweenAlpha.Begin(go, .2f, 0);
                }
                Destroy(go, .2f);
            }
            m_hexAllowObject.Clear();
        }
		#endregion //Utilities
	}//class EventMissionManager

}//namespace
