/*
 * Tutorial version of the mission board that runs a guided first battle on top of the normal turn
 * flow. NextTurn will not advance while the tutorial talk is showing or a step waits for the
 * player; otherwise it starts path calculation. SendUnitInfomationToServerThroughPOST can swap in
 * a canned execute response and passes prepared battle data one entry at a time. DoUnitsActions
 * plays the action list and hands off to a 3D or easy battle, and BattleEndCB or TurnEndTask picks
 * the flow back up afterwards. Tutorial steps are reached by looking up the TutorialManager(Clone)
 * object each time, and drag input, the guide arrow and the manual move cursor are limited to the
 * hexes the lesson uses.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Main;
using Gamelogic;
using Gamelogic.Grids;
using HtmlAgilityPack;

public class TutorialGameBoard : GameBoard {
    /// <summary>
    /// Canned execute response. While it is non-null, any action list that holds an attack gets
    /// this JSON decoded into ExecuteResponse.
    /// </summary>
    public static string tutorialJSONDummyResponse;
    public static string waveForceJSONString;
    public static string sideAttackJSONString;

    public GameObject arrowPrefab;
    private GameObject arrowGameObject;

    public GameObject manualMoveCursorPrefab;
    public GameObject manualMoveCursorGameObject;

    private bool isItEnableMissionMainUI;
    private bool isItEnableActionTypeButton;
    private bool isItEnableManualMove;
    private bool isItEnableOnlyPlayerAttack;
    private bool isItEnableOnlyEnemyAttack;

    /// <summary>
    /// Counts how many entries of the resource's TUTORIAL_BATTLE_INFO_JSON have been used. It only
    /// ever grows, so each prepared battle is used once, in order.
    /// </summary>
    private int afterTurnJSONIndex;
    private int Battle3DJSONIndex;

    /// <summary>
    /// When manual move is enabled, a drag may begin only on this hex.
    /// </summary>
    protected readonly FlatHexPoint UNLOCK_HEX = new FlatHexPoint(6, -2);

    /// <summary>
    /// Stores the flag; no code in this class reads it.
    /// </summary>
    public void SetEnableMissionMainUI(bool enable) {
        isItEnableMissionMainUI = enable;
    }

    public void SetEnableActionTypeButton(bool enable) {
        isItEnableActionTypeButton = enable;
    }

    public void SetEnableManualMove(bool enable) {
        isItEnableManualMove = enable;
    }

    /// <summary>
    /// When set, DoUnitsActions removes every non-ally attack before it plays the list.
    /// </summary>
    public void SetEnableOnlyPlayerAttack(bool enable) {
        isItEnableOnlyPlayerAttack = enable;
    }
    public HexCell GetHexGridOfCell(FlatHexPoint hexPoint) {
        return board[hexPoint];
    }

    public TutorialGameUnit GetTutorialMyUnit() {
         TutorialGameUnit unit = GetUnitAtHex(selectedUnit) as TutorialGameUnit;
         return unit;
     }
    /// <summary>
    /// Removes every attack action whose force belongs to the ally team. Matches are gathered first
    /// and removed in a second pass, so actionsList never changes while it is being indexed. Every
    /// force_id in the list must resolve to a unit through GetUnitAtId.
    /// </summary>
    public void RemovePlayerUnitAttackActions() {
        List<Dictionary<string, object>> removeList = new List<Dictionary<string, object>>();
        for (int i = 0; i < actionsList.Count; i++) {
            Dictionary<string, object> actionDictionary = actionsList[i];
            int forceId = Convert.ToInt32(actionDictionary["force_id"]);
            GameUnit unit = GetUnitAtId(forceId);
            if (unit.team == OCC_TYPE.ALLY) {
                // The stored value is an object, so Equals compares it with "attack" by string
                // value when it holds a string.
                if (actionDictionary["action_type"].Equals("attack")) {
                    removeList.Add(actionDictionary);
                }
            }
        }
        for(int i = 0; i < removeList.Count; i++) {
            Dictionary<string, object> actionDictionary = removeList[i];
            actionsList.Remove(actionDictionary);
        }
    }

    /// <summary>
    /// Mirror of RemovePlayerUnitAttackActions. It removes attacks by any unit whose team is not
    /// ALLY, which includes enemies and any other occupant type.
    /// </summary>
    public void RemoveEnemyUnitAttackActions() {
        List<Dictionary<string, object>> removeList = new List<Dictionary<string, object>>();
        for (int i = 0; i < actionsList.Count; i++) {
            Dictionary<string, object> actionDictionary = actionsList[i];
            int forceId = Convert.ToInt32(actionDictionary["force_id"]);
            GameUnit unit = GetUnitAtId(forceId);
            if (unit.team != OCC_TYPE.ALLY) {
                if (actionDictionary["action_type"].Equals("attack")) {
                    removeList.Add(actionDictionary);
                }
            }
        }
        for(int i = 0; i < removeList.Count; i++) {
            Dictionary<string, object> actionDictionary = removeList[i];
            actionsList.Remove(actionDictionary);
        }
    }

    /// <summary>
    /// Spawns a bouncing guide arrow as a child of the given cell. The field keeps only the latest
    /// arrow, and that is the one OnDragEnd destroys when the lesson step is done.
    /// </summary>
    public void InduceCell(FlatHexPoint arrowHexPoint) {
        HexCell cellObject = GetHexGridOfCell(arrowHexPoint);
        Vector3 parentLocalPosition = cellObject.transform.localPosition;
        arrowGameObject = Instantiate(arrowPrefab) as GameObject;
        arrowGameObject.transform.parent = cellObject.transform;
        arrowGameObject.transform.localPosition = Vector3.zero;
        arrowGameObject.transform.localScale = Vector3.one;
        TweenPosition tweenAlpha = arrowGameObject.AddComponent<TweenPosition>();
        tweenAlpha.from = arrowGameObject.transform.position;
        // The tween targets come from the arrow's position after placement, with the end point 30
        // units higher on y. PingPong bounces between the two, each leg taking 0.3 s.
        tweenAlpha.to = new Vector3(arrowGameObject.transform.position.x, arrowGameObject.transform.position.y+30f, arrowGameObject.transform.position.z);
        tweenAlpha.duration = 0.3f;
        tweenAlpha.style = UITweener.Style.PingPong;
        tweenAlpha.Play();
    }

    /// <summary>
    /// Shows an animated cursor that slides from one cell towards another to demonstrate a drag.
    /// The prefab sits at the origin of "Board Root", so cell local positions can be used directly
    /// as the cursor's coordinates. The start is 400 units below the source cell and the end 110
    /// below the target, both shifted 50 on x.
    /// </summary>
    public void ShowManualCursor(FlatHexPoint fromPos, FlatHexPoint toPos) {
        GameObject rootGameObject = GameObject.Find("MissionRoot");
        Transform boardRootTransform = rootGameObject.transform.Find("Board Root");
        HexCell fromCell = GetHexGridOfCell(fromPos);
        Vector3 from = new Vector3(fromCell.transform.localPosition.x+50f, fromCell.transform.localPosition.y-400f, fromCell.transform.localPosition.z);
        HexCell toCell = GetHexGridOfCell(toPos);
        Vector3 to = new Vector3(toCell.transform.localPosition.x+50f, toCell.transform.localPosition.y-110f, toCell.transform.localPosition.z);
        // The instance is kept in a field so HideManualCursor can destroy it later.
        manualMoveCursorGameObject = Instantiate(manualMoveCursorPrefab) as GameObject;
        manualMoveCursorGameObject.transform.parent = boardRootTransform;
        manualMoveCursorGameObject.transform.localPosition = Vector3.zero;
        manualMoveCursorGameObject.transform.localScale = Vector3.one;
        Transform cursorObjectTransform = manualMoveCursorGameObject.transform.Find("cursor");
        cursorObjectTransform.localPosition = from;
        CursorView cursorOject = cursorObjectTransform.GetComponent<CursorView>();
        cursorOject.targetPosition = to;
        cursorOject.moveStart();
    }

    /// <summary>
    /// Destroys the cursor at once and clears the field, so a later ShowManualCursor starts from
    /// nothing.
    /// </summary>
    public void HideManualCursor() {
        DestroyImmediate(manualMoveCursorGameObject);
        manualMoveCursorGameObject = null;
    }

    /// <summary>
    /// Resumes the mission after a 3D battle. If a battle scene was loaded, the hidden roots are
    /// turned back on, textures of the mission scene and of the tutorial manager are reloaded, and
    /// the battle root is destroyed. After that, the BGM restarts, every force unit's life is
    /// copied from the execute response, and BattleEndTask runs.
    /// </summary>
    public override IEnumerator BattleEndCB() {
        if(SceneRootGameObjectContainer.BattleRootGameObject != null) {
            SceneRootGameObjectContainer.TeltarelGameObject.SetActive(true);
            SceneRootGameObjectContainer.MissionRootGameObject.SetActive(true);

            yield return SceneMissionScript.Instance.StartCoroutine(
                SceneMissionScript.Instance.ReloadTexture()
            );

            GameObject tutorialManagerGameObject = GameObject.Find("TutorialManager(Clone)");
            if(tutorialManagerGameObject) {
                TutorialManagerScript tutorialManager = tutorialManagerGameObject.GetComponent<TutorialManagerScript>();
                yield return tutorialManager.StartCoroutine(
                    tutorialManager.ReloadTexture()
                );
            }

            // Short pause after reloading textures and before the battle root is destroyed.
            yield return new WaitForSeconds(0.2f);
            DestroyImmediate(SceneRootGameObjectContainer.BattleRootGameObject);
            SceneRootGameObjectContainer.BattleRootGameObject = null;
        }

        SceneMissionScript.Instance.UPBar.PlayMainBGM();
        foreach (GameUnit unit in units) {
            foreach(GameUnitData unitData in unit.m_forceUnits) {
                unitData.m_life = SceneMissionScript.Instance.GetLifeFromExecuteResponse(unit.m_forceID, unitData.m_force_unit_id);
            }
        }
        StartCoroutine(BattleEndTask());
    }

    /// <summary>
    /// Advances a turn unless the tutorial forbids it. The guards return silently, so a press of
    /// the turn button does nothing while the talk camera is active or the current step expects
    /// another input.
    /// </summary>
    public override void NextTurn()
    {
        GameObject tutorialManagerGameObject = GameObject.Find("TutorialManager(Clone)");
        if (tutorialManagerGameObject) {
            TutorialManagerScript tutorialManager = tutorialManagerGameObject.GetComponent<TutorialManagerScript>();
            if(tutorialManager.m_tutorialTalk.transform.Find("Camera").gameObject.activeInHierarchy == true) {
                return;
            }
        }
        if (turnInProgress == false)
        {
            if (tutorialManagerGameObject) {
                TutorialManagerScript tutorialManager = tutorialManagerGameObject.GetComponent<TutorialManagerScript>();
                TUTORIAL_TYPE currentTutorialType = tutorialManager.m_tutorialTalk.currentTutorialType;
                // These steps block the turn: REQUIRE_PUSH_TURN_BUTTON only while its action is
                // still playing, BEFORE_3D_BATTLE only once its action has finished, and the
                // action type, manual move and mission complete steps always.
                if((currentTutorialType == TUTORIAL_TYPE.REQUIRE_PUSH_TURN_BUTTON && tutorialManager.m_tutorialTalk.isPlayingAction == true)
                    || currentTutorialType == TUTORIAL_TYPE.REQUIRE_PUSH_ACTION_TYPE_BUTTON
                    || currentTutorialType == TUTORIAL_TYPE.MANUEL_MOVE
                    || (currentTutorialType == TUTORIAL_TYPE.BEFORE_3D_BATTLE && tutorialManager.m_tutorialTalk.isPlayingAction == false)
                    || currentTutorialType == TUTORIAL_TYPE.COMPLETE_MISSION) {
                    return;
                }
            }

            // Energy is spent and the UI suspended before any path work starts, so the turn cannot
            // be started twice.
            SceneMissionScript.Instance.energy -= SceneMissionScript.Instance.consumption;
            turnInProgress = true;
            SceneMissionScript.Instance.m_missionMainUI.Suspend = turnInProgress;

            GameObject upbarGameObject = GameObject.Find("UpbarRoot(Clone)");
            if(upbarGameObject) {
                TutorialTeltaRelJSON tutorialTeltarel = upbarGameObject.GetComponent<TutorialTeltaRelJSON>();
                tutorialTeltarel.SetCurrentPointGage();
            }

            // ターン進行予測
            foreach (GameUnit unit in units)
            {
                if (unit.team == OCC_TYPE.ALLY)
                {
                    // Allies take their order from the main UI's current order type.
                    unit.m_orderType = (UNIT_STATE)SceneMissionScript.Instance.m_missionMainUI.OrderType;
                }

                foreach (FlatHexPoint p in unit.pathList)
                {
                    // Occupancy left by the previous path is cleared before the list is emptied;
                    // otherwise those cells would stay marked as occupied.
                    board[p].PathOccupant = OCC_TYPE.NOBODY;
                }

                unit.pathList.Clear();
            }

            InitializeVariables();
            StartCoroutine(CalculatePathsOfUnits());
        }
    }

    /// <summary>
    /// Fades the BGM out over 0.5 s and then starts MissionCompleteTask through the fade's
    /// callback.
    /// </summary>
    public void CompleteMission() {
        SoundManager.Instance.FadeOutBGM(0.5f, MissionCompleteTaskCoroutine);
    }

    /// <summary>
    /// The flag is ignored; the method only starts the completion coroutine.
    /// </summary>
    protected void MissionCompleteTaskCoroutine(bool flag=false) {
        StartCoroutine(MissionCompleteTask());
    }

    /// <summary>
    /// If the tutorial has a pre-battle hook, runs it and waits one frame at a time until the talk
    /// reports it is entering battle. The flag is then reset so the next battle waits again.
    /// Without a manager or a hook, it finishes at once.
    /// </summary>
    protected IEnumerator WaitForTutorialTalk() {
        GameObject tutorialManagerGameObject = GameObject.Find("TutorialManager(Clone)");
        if(tutorialManagerGameObject) {
            TutorialManagerScript tutorialManager = tutorialManagerGameObject.GetComponent<TutorialManagerScript>();
            if (tutorialManager.onBefore3DBattle != null) {
                tutorialManager.onBefore3DBattle();

                while (tutorialManager.m_tutorialTalk.isItEnteringBattle == false) {
                    yield return null;
                }

                tutorialManager.m_tutorialTalk.isItEnteringBattle = false;
            }
        }
    }

    /// <summary>
    /// Plays the turn's actions in order. A move commits the unit's position and may play a joint
    /// animation. An attack starts either a full 3D battle scene or an easy battle and ends this
    /// coroutine, so the rest of the list is not played here.
    /// </summary>
    protected override IEnumerator DoUnitsActions()
    {
        cameraControl.SetCameraTargetStart();

        if (isItEnableOnlyPlayerAttack) {
            RemoveEnemyUnitAttackActions();
        }
        // 対戦
        for (int i = 0; i < actionsList.Count; ++i)
        {
            Dictionary<string, object> actionDictionary = actionsList[i];

            int forceId = Convert.ToInt32(actionDictionary["force_id"]);
            GameUnit unit = GetUnitAtId(forceId);
            // Units marked done in an earlier pass are skipped. This lets the list be replayed
            // after TurnEndTask recalculates paths.
            if (unit.isActionEnd == true) {
                continue;
            }
            if (actionDictionary["action_type"].Equals("move"))
            {
                UpdateWillAttackMark();
                List<FlatHexPoint> moves = actionDictionary["action_data_as_list"] as List<FlatHexPoint>;
                if (unit.isFighting == false && moves != null)
                {
                    PlaySeStartUnitMove();
                }
                // The camera aims at the last hex of the move path.
                cameraControl.SetCameraTarget(board[moves[moves.Count - 1]].transform.position, 60f, 1f);
                yield return StartCoroutine(MoveGamePiece(unit, moves));

                // The position used for path calculation becomes the real position once the move
                // has finished.
                unit.CurrentPosition = unit.PositionForCalculating;

                // ジョイント判定
                if (unit.prey != null)
                {
                    FlatHexPoint unitHexPoint = map[unit.gameObject.transform.localPosition];
                    FlatHexPoint preyHexPoint = map[unit.prey.gameObject.transform.localPosition];
                    // A joint plays only when the unit ends next to its prey, meaning a hex
                    // distance of exactly 1.
                    if (unitHexPoint.DistanceFrom(preyHexPoint) == 1)
                    {
                        Vector3 fromPosition = board[unitHexPoint].transform.localPosition;
                        Vector3 toPosition = board[preyHexPoint].transform.localPosition;

                        unit.PlayPlayerJointAnimation();
                        yield return unit.StartCoroutine(unit.PlayEnemyJointAnimation(unit.prey.gameObject.transform.position));
                    }
                }
            }
            else if (actionDictionary["action_type"].Equals("wait")) {}
            else if (actionDictionary["action_type"].Equals("attack"))
            {
                cameraControl.SetCameraTarget(unit.transform.position, 50f, 1f);
                // Only the first short battle's side attack flag is checked. The side attack
                // window must close before the attack is resolved.
                if (SceneMissionScript.Instance.ExecuteResponse.battles.short_battle[0].side_attack_flag == 1) {
                    SceneMissionScript.Instance.OpenSideAttackWindow();
                    yield return StartCoroutine(SceneMissionScript.Instance.WaitEndSideAttackWindow());
                }
                AttackUnit(unit, unit.prey);

                // Battle mode 0 always uses the 3D battle. Mode 1 uses it only when either side
                // has role 1. Every other case takes the easy battle branch.
                if (SceneMissionScript.Instance.BattleMode == 0 || (SceneMissionScript.Instance.BattleMode == 1 && (unit.prey.m_role == 1 || unit.m_role == 1))) {
                    yield return StartCoroutine(WaitForTutorialTalk());

                    // ノーマル戦闘
                    SceneMissionScript.Instance.UPBar.OpenLoading();

                    SceneMissionScript.Instance.IsPlayNormalBattle = true;
                    // The battle scene is loaded additively. The mission, up bar and battle roots
                    // are stored in SceneRootGameObjectContainer so BattleEndCB can switch them
                    // back and destroy the battle root.
                    AsyncOperation loadOperation = Application.LoadLevelAdditiveAsync("Battle");
                    yield return loadOperation;

                    // 戦闘中
                    SceneMissionScript.Instance.UPBar.DestroyLoading();

                    SceneRootGameObjectContainer.TeltarelGameObject = SceneMissionScript.Instance.UPBar.GetComponentInParent<Transform>().gameObject;
                    SceneRootGameObjectContainer.MissionRootGameObject = GameObject.Find("MissionRoot");
                    SceneRootGameObjectContainer.BattleRootGameObject = GameObject.Find("BattleRoot");
                    SceneRootGameObjectContainer.GameBoardScript = this;
                    SceneRootGameObjectContainer.TeltarelGameObject.SetActive(false);
                    SceneRootGameObjectContainer.BattleRootGameObject.SetActive(true);
                    SceneRootGameObjectContainer.MissionRootGameObject.SetActive(false);

                    yield break;
                } else {
                    yield return StartCoroutine(WaitForTutorialTalk());

                    // The easy battle reaches this board through the container, so it is pointed
                    // here before EasyBattleCB runs.
                    if (SceneRootGameObjectContainer.GameBoardScript != this) {
                        SceneRootGameObjectContainer.GameBoardScript = this;
                    }

                    SceneMissionScript.Instance.EasyBattleCB(unit);
                    yield break;
                }
            }
            // A unit counts as done only when the next action belongs to another force or the list
            // ends. For example, in [A move, A wait, B move], A is marked done after its wait, and
            // B after its move.
            Dictionary<string, object> nextActionDictionary = (i + 1 < actionsList.Count) ? actionsList[i + 1] : null;
            if (nextActionDictionary == null || Convert.ToInt32(nextActionDictionary["force_id"]) != forceId)
            {
                unit.isActionEnd = true;
                SceneMissionScript.Instance.m_missionMainUI.UpdateTurnNumber(units);
                yield return new WaitForSeconds(0.2f);
            }
        }

        // Runs only when the whole list played without starting a battle.
        StartCoroutine(TurnEndTask());
    }

    /// <summary>
    /// Settles the end of an action pass. A completed or failed mission branches off at once.
    /// Otherwise reinforcements are placed, and either a new turn begins or paths are recalculated
    /// for units that have not acted.
    /// </summary>
    protected override IEnumerator TurnEndTask() {
        switch (SceneMissionScript.Instance.ExecuteResponse.mission.status) {
            case 1:        // Completed
                StartCoroutine(MissionCompleteTask());
                yield break;
            case 2:        // Failed
                StartCoroutine(MissionFaildTask());
                yield break;
            default:    // In Progress
                break;
        }

        if (SceneMissionScript.Instance.ExecuteResponse.wave_forces.Length > 0)
        {
            Vector3 camera_ponit = Vector3.zero;
            foreach (Force force in SceneMissionScript.Instance.ExecuteResponse.wave_forces)
            {
                // Reinforcements are marked as already acted, so they do not move during the pass
                // that brought them.
                GameUnit unit = CreateGameUnit(force, 1f);
                unit.isActionEnd = true;
                units.Add(unit);
                unit.UnitUpdate((int)unit.transform.localPosition.y);
                camera_ponit += unit.transform.position;

                // 方向オブジェクト取得
                if (unit.team == OCC_TYPE.ALLY)
                {
                    // Allied reinforcements get a red direction marker that points at their prey,
                    // or at themselves when they have none.
                    unit.m_direction = MoveDirection.Instantiate<MoveDirection>(m_directionPrefab);
                    unit.m_direction.transform.parent = this.transform;
                    unit.m_direction.transform.localPosition = Vector3.zero;
                    unit.m_direction.transform.localRotation = Quaternion.identity;
                    unit.m_direction.transform.localScale = Vector3.one;
                    unit.m_direction.Init(unit.transform.localPosition,
                                          unit.prey != null ? unit.prey.transform.localPosition : unit.transform.localPosition,
                                          false);
                    unit.m_direction.SetColor(Color.red);
                    unit.m_direction.SetObject(unit.gameObject);
                    unit.m_direction.SetTargetObject(unit.prey != null ? unit.prey.gameObject : null);
                    if (unit.prey != null)
                    {
                        unit.prey.AddShowCursorCB(unit);
                    }
                    unit.m_direction.m_gameBoard = this;
                }
            }
            // The camera moves to the average position of the new units; for two units at x 0 and
            // x 10, it aims at x 5.
            camera_ponit /= (float)SceneMissionScript.Instance.ExecuteResponse.wave_forces.Length;
            cameraControl.SetCameraTarget(camera_ponit, 60f, 1.5f);
            foreach (GameUnit unit in units)
            {
                if (unit.prey == null && unit.m_orderType != UNIT_STATE.WAIT)
                {
                    ChangeTargetDirection(unit, null);
                }
            }
            // The comparison returns c2 minus c1, so faster units come first; with speeds 8 and 5,
            // the result is -3 and the unit with speed 8 sorts before the other.
            units.Sort(delegate(GameUnit c1, GameUnit c2)
            {
                return c2.Speed - c1.Speed;
            });

            SceneMissionScript.Instance.OpenZouenWindow();
            yield return StartCoroutine(SceneMissionScript.Instance.WaitEndZouenWindow());
            // Emptied after use, so a later turn does not add the same forces again.
            SceneMissionScript.Instance.ExecuteResponse.wave_forces = new Force[0];
        }

        // Once set, the level-up flag stays set until the new turn consumes it, even if later
        // responses report 0.
        m_levelUpFlag = m_levelUpFlag ? m_levelUpFlag : (SceneMissionScript.Instance.ExecuteResponse.level_up_flag == 1);
        bool isAllActionEnd = true;
        foreach (GameUnit unit in units)
        {
            if (unit.isActionEnd == false)
            {
                isAllActionEnd = false;
                break;
            }
        }
        // All units have acted: their flags are reset, the turn counter goes up by one and the
        // camera centres on the allies.
        if (isAllActionEnd)
        {
            foreach (GameUnit unit in units)
            {
                unit.isActionEnd = false;
            }
            yield return new WaitForSeconds(0.5f);
            SceneMissionScript.Instance.m_missionMainUI.CurrentTurn = SceneMissionScript.Instance.m_missionMainUI.CurrentTurn + 1;
            SceneMissionScript.Instance.m_missionMainUI.UpdateTurn(units);
            SetCenterPlayerCamera(OCC_TYPE.ALLY, 0.5f);

            if (m_levelUpFlag)
            {
                m_levelUpFlag = false;
                // With parameter points to spend, the level-up effect and then the assignment
                // screen take over. Only the assignment's finish event unlocks the turn and
                // restores energy, so this path returns before the tutorial hooks below.
                if (SceneMissionScript.Instance.UPBar.paramPoint > 0)
                {
                    // レベルアップ演出
                    UILevelUpScript levelUp = Instantiate(m_levelUpPrefab) as UILevelUpScript;
                    levelUp.Init(delegate()
                    {
                        TutorialAssignmentScript assignment = Instantiate(m_assignmentPrefab) as TutorialAssignmentScript;
                        assignment.OnFinishedEvent += delegate()
                        {
                            SceneMissionScript.Instance.UPBar.RecoverEnergy();
                            turnInProgress = false;
                            SetButtonsEnable(true);
                        };
                        GameObject tutorialManagerGameObject = GameObject.Find("TutorialManager(Clone)");
                        if(tutorialManagerGameObject) {
                            TutorialManagerScript tutorialManager = tutorialManagerGameObject.GetComponent<TutorialManagerScript>();
                            // Replaces the completion callback with an empty one, then skips the
                            // current talk and shows the talk again.
                            tutorialManager.onCompletedAllTutorial = () => {};
                            tutorialManager.m_tutorialTalk.PressSkipButton();
                            tutorialManager.ShowTutorialTalk();
                            tutorialManager.m_tutorialTalk.isPlayingAction = false;
                        }
                    }, m_levelupUnit);
                    yield break;
                }
            }
            if(isAllActionEnd == true) {
                GameObject tutorialManagerGameObject = GameObject.Find("TutorialManager(Clone)");
                if(tutorialManagerGameObject) {
                    TutorialManagerScript tutorialManager = tutorialManagerGameObject.GetComponent<TutorialManagerScript>();
                    // Tutorial hooks that advance the lesson after a turn, including one that
                    // follows a 3D battle.
                    if(tutorialManager.onAfterProceedNextAction != null) {
                        tutorialManager.onAfterProceedNextAction();
                    }
                    if(tutorialManager.onAfter3DBattle != null) { 
                        tutorialManager.onAfter3DBattle();
                    }
                }
            }
            turnInProgress = false;
            SetButtonsEnable(true);
        }
        else
        {
            // Some units still have actions, so paths are calculated again for another pass.
            InitializeVariables();
            StartCoroutine(CalculatePathsOfUnits());
        }
    }

    /// <summary>
    /// Despite its name, this method sends nothing in the code shown here. It may replace
    /// ExecuteResponse with the canned tutorial response, load the next prepared battle data when
    /// battles are present, and always starts DoUnitsActions.
    /// </summary>
    protected override IEnumerator SendUnitInfomationToServerThroughPOST(string func) {
        if(ContainsAttackAction() && tutorialJSONDummyResponse != null) {
            SceneMissionScript.Instance.ExecuteResponse = Evmelio.Api.Utils.DecodeJson<Execute>(tutorialJSONDummyResponse);
        }

        if(SceneMissionScript.Instance.ExecuteResponse.battles!= null) {
            TutorialJSONData tutorialBattleInfoJSON = Resources.Load("TutorialJSONData") as TutorialJSONData;
            if(Battle3DJSONIndex < tutorialBattleInfoJSON.TUTORIAL_BATTLE_INFO_JSON.Length) {
                // The post-increment consumes this entry, so the next battle reads the following
                // one. Once the array runs out, no new battle data is set.
                string bettleInfoJSONString = tutorialBattleInfoJSON.TUTORIAL_BATTLE_INFO_JSON[Battle3DJSONIndex++];
                BattleTransitionManager.SetBattleData(bettleInfoJSONString);
                IDictionary dic = MiniJSON.Json.Deserialize(bettleInfoJSONString) as IDictionary;
                if (dic.Contains("mem_info"))
                {
                    IDictionary memArrayIDic = dic["mem_info"] as IDictionary;
                    MemInfo memInfo = SceneMissionScript.Instance.memoryInfo;
                    if (memArrayIDic.Contains("3d_required_min"))
                    {
                        // MiniJSON returns whole numbers as long, so each value is unboxed as long
                        // before it is narrowed to int.
                        memInfo.d3_required_min = (int)(long)memArrayIDic["3d_required_min"];
                    }
                    if (memArrayIDic.Contains("3d_required_max"))
                    {
                        memInfo.d3_required_max = (int)(long)memArrayIDic["3d_required_max"];
                    }
                    int beforeBattleMode = OptionScript.CurrentBattleMode;
                    OptionScript.Battle3dAnimationState animationState = OptionScript.CurrentBattle3dAnimationState;
                    // The memory limits are checked against the current battle mode and animation
                    // state. The battle mode is adjusted only if the check changed it.
                    CheckMemoryLimit(ref beforeBattleMode, ref animationState);
                    AutoSettingBattleAnimationModeByMemoryLimit(animationState);
                    if (beforeBattleMode != OptionScript.CurrentBattleMode)
                    {
                        AutoSettingBattleModeByMemoryLimit(beforeBattleMode, false);
                    }
                }
            }
            StartCoroutine(DoUnitsActions());
        } else {
            StartCoroutine(DoUnitsActions());
        }
        yield return null;
    }

    /// <summary>
    /// A drag starts only while manual move is enabled and the pointer is on UNLOCK_HEX. Every
    /// other drag is dropped before the base handler runs.
    /// </summary>
    protected override void OnDragBegin(DragInfo dragInfo)
    {
        if(isItEnableManualMove == false) {
            return;
        }
        if(FlatHexPointOnDrag() != UNLOCK_HEX) {
            return;
        }
        
        base.OnDragBegin(dragInfo);
    }

    /// <summary>
    /// Applies a unit's drag to a new destination or target, based on what occupies the dropped
    /// hex. It ignores input while a conversation or dialog is open, and always clears selectedUnit
    /// at the end.
    /// </summary>
    protected override void OnDragEnd(DragInfo dragInfo) {
        if (SceneMissionScript.Instance.m_isConversation || (m_dialogObject != null && m_dialogObject.gameObject.activeSelf))
        {
            return;
        }
        cameraControl.isSwipe = false;
        if (selectedUnit != NULL_HEX)
        {
            GameUnit unit = GetUnitAtHex(selectedUnit);
            if (unit == null)
            {
                selectedUnit = NULL_HEX;
                return;
            }
            // The drop hex comes from the direction marker's drag position, not from the pointer.
            FlatHexPoint newHex = map[unit.m_direction.GetDragPos()];
            GameUnit oldPrey = unit.prey;
            if (board.Contains(newHex))
            {
                switch (board[newHex].Occupant)
                {
                    case OCC_TYPE.NOBODY:
                        // On an empty hex, the unit moves there with no target, and the path
                        // marker turns blue.
                        unit.dest = newHex;
                        unit.targetType = OCC_TYPE.NOBODY;
                        unit.prey = null;
                        GetNextMoveFor(unit, true);
                        unit.m_direction.IsPathFix = true;
                        unit.m_direction.SetColor(Color.blue);
                        unit.m_direction.SetEndPos(board[newHex].transform.localPosition);
                        break;
                    case OCC_TYPE.ALLY:
                        // An ally hex is not a valid drop. The marker is restored, and oldPrey is
                        // cleared so the current prey's cursor callback stays registered.
                        unit.m_direction.Restore();
                        newHex = unit.dest;
                        oldPrey = null;
                        isSwipeDetect = false;
                        break;
                    case OCC_TYPE.ENEMY:
                        // On an enemy hex, the unit targets whichever unit stands there; if none
                        // does, the prey is cleared. Either way, the marker turns red.
                        if (GetUnitAtHex(newHex) != null)
                        {
                            AssignTarget(unit, GetUnitAtHex(newHex));
                            GetNextMoveFor(unit, true);
                        }
                        else
                        {
                            unit.prey = null;
                        }
                        unit.m_direction.IsPathFix = true;
                        unit.m_direction.SetColor(Color.red);
                        unit.m_direction.SetEndPos(board[newHex].transform.localPosition);

                        // Dropping on hex (5, 1) finishes the manual move step. The cursor, arrow
                        // and induce marker are removed, manual move is switched off, the singun
                        // button is enabled, and the tutorial talk moves to its next entry.
                        if(newHex.X == 5 && newHex.Y == 1) {
                            HideManualCursor();
                            DestroyImmediate(arrowGameObject);
                            SetEnableManualMove(false);
                            SceneMissionScript.Instance.m_missionMainUI.m_singunButton.isEnabled = true;
                            TutorialGameUnit turorialUnit = unit as TutorialGameUnit;
                            turorialUnit.HideInduceCell();
                            GameObject tutorialManagerGameObject = GameObject.Find("TutorialManager(Clone)");
                            if(tutorialManagerGameObject) {
                                TutorialManagerScript tutorialManager = tutorialManagerGameObject.GetComponent<TutorialManagerScript>();
                                tutorialManager.ShowTutorialTalk();
                                tutorialManager.m_tutorialTalk.ShowNextTalk();
                                tutorialManager.m_tutorialTalk.DoActionOfTutorialTalk();
                                tutorialManager.m_tutorialTalk.isPlayingAction = false;
                            }
                        }
                        break;
                }
                unit.m_direction.m_selectedMarkerHex = newHex;
                unit.m_direction.SetTargetObject(unit.prey != null ? unit.prey.gameObject : null);
            }
            else
            {
                // A drop outside the board restores the previous marker and destination.
                unit.m_direction.Restore();
                newHex = unit.dest;
                oldPrey = null;
            }
            // カーソル表示処理
            if (oldPrey != null)
            {
                oldPrey.DelShowCursorCB(unit);
            }
            if (unit.prey != null)
            {
                unit.prey.AddShowCursorCB(unit);
                unit.ShowSelectCursorCB(Vector3.zero, false);
            }
            else if (board.Contains(newHex))
            {
                unit.ShowSelectCursorCB(board[newHex].transform.localPosition, true);
            }
        }
        selectedUnit = NULL_HEX;
    }
    /// <summary>
    /// Finishes after one frame without doing anything.
    /// </summary>
    protected IEnumerator ShowReinforcement()
    {
        yield return null;
    }

    /// <summary>
    /// Returns the hex under the pointer. It builds a ray from the camera through the pointer and
    /// intersects it with the world plane y = 0.
    /// </summary>
    private FlatHexPoint FlatHexPointOnDrag() {
        // For ScreenToWorldPoint, z is the distance from the camera: z 0 gives a point at the
        // camera and z 1 a point one unit along the pointer's ray.
        Vector3 before = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
        Vector3 after = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1);

        before = Camera.main.ScreenToWorldPoint(before);
        after = Camera.main.ScreenToWorldPoint(after);

        after = (after - before).normalized;

        // This is the ray parameter at which y reaches 0. For example, a start at y 10 with a
        // direction y of -0.5 gives t = 20.
        float t = -before.y / after.y;

        after = new Vector3(before.x + after.x * t, 0, before.z + after.z * t);
        // The hit point is converted into board local space, because map converts local positions
        // to hexes.
        after = base.transform.InverseTransformPoint(after);

        return map[after];
    }


    /// <summary>
    /// Returns true as soon as any pending action is an attack. The static Equals compares the
    /// boxed value with "attack" by value.
    /// </summary>
    private bool ContainsAttackAction() {
        for (int i = 0; i < actionsList.Count; ++i)
        {
            Dictionary<string, object> actionDictionary = actionsList[i];
            if (Equals(actionDictionary["action_type"], "attack"))
            {
                return true;
            }
        }
        return false;
    }
}
