/*
 * Runs a turn-based mission on a hex grid. It builds one cell per board point, sizing the grid
 * from the mission response, and spawns units from the server's forces. The player drags allied
 * units to set a destination or an enemy target. Ending a turn plans each unit's move with A*,
 * records move, wait and attack actions and posts them to the execute API, then replays the
 * server's answer as tweened moves, attacks, unit destruction and container drops. Map weapons
 * take their own path: attackable area, target hex, effect range, then a "skill" action sent
 * through the same execute call. TurnEndTask checks mission status, spawns reinforcements, and
 * either plans another round or hands control back to the player.
 */
using System;
using Gamelogic;
using Gamelogic.Grids;
using FenvaTo;
using FenvaTo.ServerRequest;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using DataDefine;
using Holoville.HOTween;
using Evmelio.Manager.Battle;
using Evmelio.Controller.Battle;
using Evmelio.Common;
using Evmelio.Event;
using Evmelio.Manager;
using Evmelio.Api.Common;
using Evmelio.Util;
using Evmelio.Api.Mission.Main;
using Evmelio.Dialog;

public class GameBoard : GLMonoBehaviour
{
	/// <summary>
	/// Set to true in Start once the cells, the units, the end-turn button binding and the camera
	/// are ready.
	/// </summary>
	public bool IsReady {
		get; set;
	}

	/// <summary>
	/// Prompt shown in the confirm dialog when the memory check prefers a different battle mode
	/// from the current option setting.
	/// </summary>
	private const string DIALOG_MESSAGE_CHANGE_BATTLE_SETTING = "端末の残メモリが不足している為、バトルが正常に表示されない可能性があります。\n簡易バトルに切り替えますか？";
	
	//AssetBundle専用
	public UITexture m_bgTexture;
	public HexCell cellPrefab;
    public HexPathRenderer pathPrefab;
    public GameUnit unitPrefab;
    public GameCamera cameraControl;

    /// <summary>
    /// Sentinel point meaning "no hex": selection, destination and marker fields start with it and
    /// are compared against it with != before use.
    /// </summary>
    protected readonly FlatHexPoint NULL_HEX = new FlatHexPoint(-99, -99);

	/// <summary>
	/// Cell size in board-local units. BuildGameBoard derives the spacing from it: 196 * 0.75 = 147
	/// per column and 96 * 0.5 = 48 per half-row.
	/// </summary>
	protected readonly Vector2 HexDimensions = new Vector2(196, 96);
	/// <summary>
	/// Fallback grid size, used by BuildGameBoard only when no mission scene instance exists.
	/// </summary>
	public int boardWidth = 7;
	public int boardHeight = 10;
	public int tapCellThreshold = 100;

    public MoveDirection m_directionPrefab;
    public UIDialogScript m_dialogPrefab;
    public UIDialogScript m_dialogObject;
	public UILevelUpScript m_levelUpPrefab;
	public AssignmentScript m_assignmentPrefab;
	public GameObject m_3DAttackPrefab;

	// 戦闘UIを生成しない時に使用する
	private const string SESELECTUNIT = "direction_5";
	private const string SEDECIDEUNIT = "lock_on"; // 同じ
	private const string SECANCELUNIT = "lock_off";
	private const string SESTARTUNITMOVE = "jet_start_s";
	private const string SEGETCONTAINER = "get_apple";
	private const string SEBOMB = "exp_l";

	/// <summary>
	/// Set by TurnEndTask when every unit has finished acting; NextTurn reads it to decide whether
	/// the energy check applies when the server's moved list is shorter than the action order.
	/// </summary>
	private bool isAllActionEnd = false;

    /// <summary>
    /// Cells keyed by hex point. Occupant holds the displayed occupancy; CalcedOccupant is the
    /// planning copy that A* reads when isUseCalced is true.
    /// </summary>
    protected Gamelogic.Grids.FlatHexGrid<HexCell> board;
    /// <summary>
    /// Hex-to-3D mapping from the grid library, used by both MapConversion overloads except on
    /// their arithmetic fallback.
    /// </summary>
    protected IMap3D<Gamelogic.Grids.FlatHexPoint> map;
    protected List<GameUnit> units = new List<GameUnit>();
    /// <summary>
    /// The next six spacing values are set in BuildGameBoard and shared by cell placement and the
    /// fallback branches of MapConversion, so they must stay in step with HexDimensions.
    /// </summary>
    protected float _cellNeighborXPosition;
    protected float _cellNeighborYPosition;
    protected float _cellRadiusX;
    protected float _cellRadiusY;
    protected float _boardOffsetX;
    protected float _boardOffsetY;

    protected Gamelogic.Grids.FlatHexPoint DEBUG_start;
    protected Gamelogic.Grids.FlatHexPoint DEBUG_finish;

    /// <summary>
    /// Unit that started the current attack, set by AttackUnit. BattleEndCB and BattleEndTask read
    /// it to reset its textures and mark it done, then BattleEndTask clears it.
    /// </summary>
    protected GameUnit attackUnit;
    /// <summary>
    /// Guards the one-time auto-targeting and arrow creation. Continue and CompleteReset clear it
    /// so a rebuilt board gets fresh arrows.
    /// </summary>
    protected bool gameStarted = false;
    protected bool isUnitSelected = false;
    /// <summary>
    /// Hex of the ally picked up at drag start, or NULL_HEX when no drag is active.
    /// </summary>
    protected Gamelogic.Grids.FlatHexPoint selectedUnit;
    protected Gamelogic.Grids.FlatHexPoint m_selectedMarkerHex;
	/// <summary>
	/// Raised by the finish callback of the lunge tweens in DoUnitsActions; WaitEndBeginBattleMove
	/// polls it.
	/// </summary>
	private bool isEndBeginBattleMove = false;
	public Texture2D m_levelupUnit;
    protected int turnNumber = 1;
    protected int noMoveErrorCount = 0;
    /// <summary>
    /// True from NextTurn until TurnEndTask finds that every unit has acted. While true, taps and
    /// drags are ignored.
    /// </summary>
    protected bool turnInProgress = false;
	/// <summary>
	/// ORs in the server's level-up flag after each round, so a level-up during any round of the
	/// turn opens the level-up screen once at turn end.
	/// </summary>
	protected bool m_levelUpFlag = false;

    protected MoveDirection m_directionObject;
    protected bool isSwipeDetect = false;
    protected Vector3 beginPos;

    /// <summary>
    /// actionsList and ordersList collect one submission's entries and clearPostInfo replaces them.
    /// preActionsList keeps the previous submission so AppendUnitMoveAction can check destination
    /// clashes at the start of a new round.
    /// </summary>
    protected string previousNonceFromServer;
    protected Dictionary<string, object> inputDictionary;
    protected List<Dictionary<string, object>> actionsList;
    protected List<Dictionary<string, object>> ordersList;
    protected List<Dictionary<string, object>> preActionsList;

	/// <summary>
	/// Fired from BattleEndTask with the drop's world position, its container type and the mission
	/// status.
	/// </summary>
	protected ContainerDropEvent _onDropEvent = new ContainerDropEvent();

    public GameObject mapWeaponMaskPlayer;
    public GameObject mapWeaponMaskEnemy;

	/// <summary>
	/// SP granted by UpdateSP when a replayed action is a move (0) or a wait (3).
	/// </summary>
	private const int m_MoveSPPoint = 0; // SpPlus/SE_SPPLUS.wav
	private const int m_WaitSPPoint = 3; // SpPlus/SE_SPPLUS.wav

	public GameObject UnitBattleEffectPrefab;

	/// <summary>
	/// Written by OnExecuteResponse. SendUnitInfomationToServerThroughPOST clears it before a
	/// request and polls until it is filled.
	/// </summary>
	protected Execute _executeApiResponse;

	public GameObject m_prefab_bomb;
	/// <summary>
	/// Last explosion spawned by DestroyUnit. WaitUnitBombAnim polls it until the timed Destroy
	/// makes Unity report it as null.
	/// </summary>
	private GameObject m_bombObject;

	/// <summary>
	/// Path-arrow objects made by CreateHexAllowObject; DestroyHexAllow fades them out and empties
	/// the list.
	/// </summary>
	List<GameObject> m_hexAllowObject = new List<GameObject>(); 

	public Color[] hexAllowColors;
	public GameObject m_fillPrefab;
	public GameObject m_skillIconPrefab;

	/// <summary>
	/// Rows of (x, y) from the attackable-area response. rangeAreas below holds the rows from the
	/// attack-area response, which are the cells the weapon hits.
	/// </summary>
	private int[,] allAreas;
	private int[,] rangeAreas;
	/// <summary>
	/// Unit firing the current map weapon, chosen by a tap for allies or at random among ready
	/// enemies.
	/// </summary>
	private GameUnit useUnit;
	/// <summary>
	/// Centre hex sent with the attack-area request, kept so the response handler can reuse it.
	/// </summary>
	private int _mapAreaX;
	private int _mapAreaY;
	private int[] unitPos = new int[2];

	/// <summary>
	/// Lookups for DispSkillIcon: one icon per skill type, text sprites in up/down pairs per type,
	/// and colour index 0 for a buff, 1 for a debuff.
	/// </summary>
	private string[] iconSpriteName = new string[] { "SkillIcon_attack", "SkillIcon_def", "SkillIcon_range", "SkillIcon_speed", "SkillIcon_skpup" };
	private string[] stringSpriteName = new string[] { "atk_up", "atk_down", "dfe_up", "dfe_down", "mov_up", "mov_down", "spe_up", "spe_down", "sp_up", "sp_down" };
	private Color[] updownColor = new Color[] { Color.cyan, Color.magenta };
	/// <summary>
	/// Two layers of filled hexes: index 0 shows the selectable area and index 1 the effect range,
	/// so either can be cleared alone.
	/// </summary>
	private List<GameObject>[] m_hexAreabject = new List<GameObject>[] { new List<GameObject>(), new List<GameObject>() };


	/// <summary>
	/// Listeners receive the drop's world position, its container type and the mission status.
	/// </summary>
	public void AddDropEventListener(UnityEngine.Events.UnityAction<Vector3, ContainerDropType, int> action_)
	{
		_onDropEvent.AddListener(action_);
	}

    /// <summary>
    /// Releases the battle managers and asset bundles. OnDestroy calls it when battle objects are
    /// cached, and MissionCompleteTask calls it before loading a result scene.
    /// </summary>
    public static void CleanUp()
    {
        MobileSuitManager.UnInit();
        Evmelio.Manager.Battle.ObjectPoolManager.UnInit();
        RenderSettingManager.UnInit();
        BattleController.UnInit();
        AssetManager.UnInit(false);
    }

	/// <summary>
	/// Returns the live list, not a copy, so callers see later additions, removals and re-sorts.
	/// </summary>
	public List<GameUnit> GetOrderedUnits()
	{
		return units;
	}

	public int GetUnitClusterDensity()
	{
		return 52;
	}

	/// <summary>
	/// Frees the managers and unloads unused assets only when battle objects are cached.
	/// </summary>
	void OnDestroy()
	{
		if(GameConfig.CACHE_BATTLE_GAMEOBJECT){
			CleanUp();
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// Order matters: cells must exist before units are placed on them, and the units must exist
	/// before the end-turn button is bound and the camera starts.
	/// </summary>
	void Start ()
	{
        InitializeVariables();
        BuildGameBoard();
		// Without server forces, six fixed units are placed instead.
		if (SceneMissionScript.Instance.m_missionResponse == null || SceneMissionScript.Instance.m_missionResponse.forces == null) {
			PlaceGamePieces();
		} else {
			CreateGamePieces (SceneMissionScript.Instance.m_missionResponse.forces);
		}
		List<EventDelegate> listMethodName = new List<EventDelegate> ();
		EventDelegate nextTurnMethodName = new EventDelegate ();
		nextTurnMethodName.target = this;
		nextTurnMethodName.methodName = "NextTurn";
		listMethodName.Add (nextTurnMethodName);
		// Bound by method name, so NextTurn must keep that name and stay public.
		SceneMissionScript.Instance.m_missionMainUI.m_singunButton.onClick = listMethodName;
        IsReady = true;
        cameraControl.StartCamera();

		// ミッションの勝敗判定
		switch ( SceneMissionScript.Instance.m_missionResponse.mission.status )
		{
		case (int)TASK_STATUS.FINISH:
			StartCoroutine(MissionCompleteTask());
			break;
		case (int)TASK_STATUS.RESCUE:
			StartCoroutine(MissionFaildTask());
			break;
		case (int)TASK_STATUS.FAILED:
		case (int)TASK_STATUS.LOSE_ALL:
			StartCoroutine(MissionFaildTask());
			break;
		}
		// Without this listener _executeApiResponse is never filled, and the POST coroutine waits
		// forever.
		ApiManager.AddResponseListener<Execute>(OnExecuteResponse);
	}

    private void BuildGameBoard()
    {
		if( SceneMissionScript.Instance == null )
		{
			// Grid size comes from mission.area_x/area_y when the mission script exists, and from
			// the inspector fields otherwise.
			board = Gamelogic.Grids.FlatHexGrid<HexCell>.FatRectangle(boardWidth, boardHeight); 
		}
		else
		{
		   board = Gamelogic.Grids.FlatHexGrid<HexCell>.FatRectangle(SceneMissionScript.Instance.m_missionResponse.mission.area_x, SceneMissionScript.Instance.m_missionResponse.mission.area_y); 
		}
        // The library map is centred in a screen-sized window. MapConversion uses it, but cells
        // are placed with the hand formula below.
        map = new FlatHexMap(HexDimensions)
            .WithWindow(new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height))
            .AlignMiddleCenter(board).To3DXY();

        selectedUnit = NULL_HEX;
        m_selectedMarkerHex = NULL_HEX;

        // Derived spacing: radius 98 x 48, and one column step moves 147 across and 48 up.
        _cellRadiusX = HexDimensions.x * 0.5f;
        _cellRadiusY = HexDimensions.y * 0.5f;
        _cellNeighborXPosition = HexDimensions.x * 0.75f;
        _cellNeighborYPosition = HexDimensions.y * 0.5f;

        // Centres the board. For area_x 7: 7 * 147 * 0.5 - 73.5 = 441, and for area_y 10: 10 * 96
        // * 0.5 - 48 = 432. Both read the mission response directly.
        _boardOffsetX = (SceneMissionScript.Instance.m_missionResponse.mission.area_x * _cellNeighborXPosition * 0.5f) - (_cellNeighborXPosition*0.5f);
		_boardOffsetY = (SceneMissionScript.Instance.m_missionResponse.mission.area_y * (_cellNeighborYPosition * 2.0f) * 0.5f) - (_cellNeighborYPosition * 2 * 0.5f);

        foreach (var myCell in board)
        {
			HexCell cell = Instantiate(cellPrefab) as HexCell;

            // x = X * 147 - offsetX and y = (X + 2Y) * 48 - offsetY, so each column shifts half a
            // cell up. With the offsets above, (1, 0) lands at (-294, -384). MapConversion inverts
            // this formula.
            Vector3 pos = new Vector3((myCell.X * _cellNeighborXPosition) - _boardOffsetX, ((myCell.X + myCell.Y * 2) * _cellNeighborYPosition) - _boardOffsetY, (float)myCell.Z);

            cell.transform.parent = transform;
            // Stretches the cell prefab horizontally to fill the 196 x 96 footprint.
            cell.transform.localScale = new Vector3(1.75f, 1, 1);
             
            //もともとはcell.transform.localPosition = map[new Gamelogic.Grids.FlatHexPoint(myCell.X, myCell.Y)]; これをしていたが、
			//localPositionが汎用的ではないと感じたため、独自処理を追加。                                                                         
			cell.transform.localPosition = pos;
            cell.SetText(myCell.ToString());

            cell.coordinates = myCell;
            cell.PathOutlineOn = false;

			//MissionCellBaseのUIをDepth調整
			UIWidget[] uiWidgetArray = cell.GetComponentsInChildren<UIWidget> ();
			foreach( UIWidget uiWid in uiWidgetArray )
			{
				// Adds local y + 2000 to each widget's depth, so widget depth follows the cell's
				// vertical position, and bombs and icons placed on the cell can stack above it.
				uiWid.depth += (int)(cell.transform.localPosition.y) + 2000;
			}
			// Stored so effects on this cell use the same depth base as its widgets.
			cell.m_HexEffectDepth = (int)(cell.transform.localPosition.y) + 2000;

            board[myCell] = cell;
        }

        // The overwrite manager lets a new HOTween tween on the same property replace one still
        // running, for example a unit's position.
        HOTween.Init(false, false, true);
        HOTween.EnableOverwriteManager(true);
    }

	/// <summary>
	/// Linear search on force ID; the first match wins and null means none.
	/// </summary>
	public GameUnit GetGameUnit( int forceId )
	{
		foreach( GameUnit unit in units )
		{
			if( unit.m_forceID == forceId )
			{
				return unit;
			}
		}

		return null;
	}

    /// <summary>
    /// Searches every pilot of every unit and returns the first whose unit_id matches, or null.
    /// </summary>
    public string GetLeaderPilotName(int unitID)
    {
        foreach (var unit in units)
        {
            foreach (GameUnitData unitData in unit.m_forceUnits)
            {
                if (unitData.m_pilot != null && unitData.m_pilot.unit_id == unitID)
                {
                    return unitData.m_pilot.name;
                }
            }
        }

        return null;
    }

	/// <summary>
	/// First unit in list order that matches both the team and the leader ID.
	/// </summary>
	public GameUnit GetLeaderUnit( OCC_TYPE type, int leaderID )
	{
		foreach( GameUnit unit in units )
		{
			if( unit.team == type && unit.m_leaderID == leaderID )
			{
				return unit;
			}
		}
		
		return null;
	}

	/// <summary>
	/// First unit of the team in the current list order, which changes after the sorts in
	/// PlaceGamePieces and TurnEndTask.
	/// </summary>
	public GameUnit GetLeaderUnit( OCC_TYPE type )
	{
		foreach( GameUnit unit in units )
		{
			if( unit.team == type )
			{
				return unit;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns an array snapshot, unaffected by later changes to units.
	/// </summary>
	public GameUnit[] GetGameUnits( OCC_TYPE type )
	{
		List<GameUnit> list = new List<GameUnit>();

		foreach( GameUnit unit in units )
		{
			if( unit.team == type )
			{
				list.Add(unit);
			}
		}

		return list.ToArray();
	}

	protected GameUnit CreateGameUnit( Force forceMain, float delay = 1.0f )
	{
		GameUnit unit = Instantiate(unitPrefab) as GameUnit;
		unit.transform.parent = transform;
		unit.transform.localScale = Vector3.one;

		string prefabNamge = "MSPrefab" ;
		string path;
		// Allied forces use the MSPrefab001 model and all other groups the MSPrefabE001 model,
		// loaded from Resources under Prefabs/Mission.
		if( forceMain.group_id == (int)OCC_TYPE.ALLY)
		{
			path = prefabNamge + "001";
		}
		else
		{
			prefabNamge += "E";
			path = prefabNamge + "001";
		}
		
		path = "Prefabs/Mission/" + path;
		// Placed at the cell's local position, so BuildGameBoard must already have filled the
		// board.
		unit.Initialize(Resources.Load(path) as GameObject, forceMain, board[new FlatHexPoint(forceMain.position.x,forceMain.position.y)].transform.localPosition);
		// Current, planning and previous positions all start at the spawn hex. The cell is marked
		// occupied by casting group_id to the team value.
		unit.CurrentPosition = unit.PositionForCalculating = unit.PreviousPosition = new FlatHexPoint(forceMain.position.x,forceMain.position.y);
		unit.PositionForCalculating = unit.PositionForCalculating;
		board[unit.PositionForCalculating].Occupant = (OCC_TYPE)forceMain.group_id;
		unit.m_orderType = (UNIT_STATE)forceMain.command;

		// The unit grows from zero to full scale over 0.2 s after the delay. The cell effect takes
		// the same delay, or 0.001 when the delay is 0, so it always gets a positive value.
		unit.transform.localScale = Vector3.zero;
		TweenScale tween = TweenScale.Begin(unit.gameObject, 0.2f, Vector3.one);
		tween.delay = delay;
		board[unit.PositionForCalculating].EffectOn = tween.delay > 0 ? tween.delay : 0.001f;	
		// Role-1 forces get the boss marker only once the grow tween has finished.
		if( forceMain.role == 1 )
		{
			EventDelegate.Set(tween.onFinished, delegate(){
				unit.SetBossSymbol(true);
			});
		}

		return unit;
	}

	public void CreateGamePieces(Force[] unitInfos)
	{
		units = new List<GameUnit>();
		// Starts at 1 and drops to 0 once any ally holds an order other than WAIT. The UI order
		// type is this value + 1.
		int otherTeamChange = 1;

		// When moved lists as many forces as action_order, no unit starts as already acted.
		// Otherwise forces listed in moved start with isActionEnd set.
		bool isNoInclopse = SceneMissionScript.Instance.m_missionResponse.mission.moved.Length >= SceneMissionScript.Instance.m_missionResponse.mission.action_order.Length;
		// Units are created in the server's action order, which is the order the planning loop
		// later walks them.
		foreach( int forceId in SceneMissionScript.Instance.m_missionResponse.mission.action_order )
		{
			Force forceMain = null;
			foreach( Force fp in unitInfos )
			{
				if(fp != null && fp.force_id == forceId )
				{
					forceMain = fp;
					break;
				}
			}
			
			bool isActionEnd = false;
			if( !isNoInclopse )
			{
				foreach( int forceId2 in SceneMissionScript.Instance.m_missionResponse.mission.moved )
				{
					if( forceMain.force_id == forceId2 )
					{
						isActionEnd = true;
						break;
					}
				}			
			}
			
			GameUnit unit = CreateGameUnit(forceMain);
			unit.isActionEnd = isActionEnd;
			if( unit.team == OCC_TYPE.ALLY && unit.m_orderType != UNIT_STATE.WAIT )
			{
				otherTeamChange = 0;
			}

			units.Add(unit);
		}

		// Dead units are collected first because DestroyUnit removes from units, and removing
		// inside the foreach would throw.
		List<GameUnit> deleteGameUnitList = new List<GameUnit>();
		foreach( GameUnit g in units )
		{
			if( g.Life <= 0)
			{
				deleteGameUnitList.Add(g);
			}
		}

		foreach( GameUnit g in deleteGameUnitList )
		{
			DestroyUnit(g);
		}

        if (!gameStarted)		//一度だけ初期化
        {
            gameStarted = true;
            foreach (var myCell in units)
            {
                // Only units with neither a target type nor a destination are auto-targeted at the
                // nearest reachable opponent.
                if (myCell.targetType == 0 && myCell.dest == NULL_HEX)
                {
					AssignTarget(myCell, GetClosestOpponent(myCell));

					if( myCell.team ==  OCC_TYPE.ALLY )
					{
						//矢印生成
						myCell.m_direction = Instantiate(m_directionPrefab) as MoveDirection;
						myCell.m_direction.transform.parent = this.transform;
						myCell.m_direction.transform.localPosition = Vector3.zero;
						myCell.m_direction.transform.localRotation = Quaternion.identity;
						myCell.m_direction.transform.localScale = Vector3.one;
						// The arrow runs to the prey, or collapses onto the unit itself when no
						// opponent could be reached.
						myCell.m_direction.Init(myCell.transform.localPosition, myCell.prey != null ? myCell.prey.transform.localPosition : myCell.transform.localPosition, false);
						myCell.m_direction.SetColor(Color.red);

						myCell.m_direction.SetObject(myCell.gameObject);
						myCell.m_direction.SetTargetObject(myCell.prey != null ? myCell.prey.gameObject : null);


						if( myCell.prey != null )
						{
							// Registers this ally with its prey so the prey can show the targeting
							// cursor.
							myCell.prey.AddShowCursorCB(myCell);
						}

						myCell.m_direction.m_gameBoard = this;
					}
				}
			}
        }

		// activeButtonsStateを_orderTypeにあったステート番号に更新する。
		AdoptCurrentOrderToUnits (otherTeamChange + 1);
		SceneMissionScript.Instance.m_missionMainUI.OrderType = otherTeamChange + 1;
		SceneMissionScript.Instance.m_missionMainUI.UpdateTurn (units);
    }

    /// <summary>
    /// Fallback layout used when the mission response carries no forces: three ally and three enemy
    /// units at fixed hexes.
    /// </summary>
    private void PlaceGamePieces()
    {
		units = new List<GameUnit>();
		for (int i = 0; i < 6; i++)
		{
			units.Add(Instantiate(unitPrefab) as GameUnit);
			units[i].transform.parent = transform;
			units[i].transform.localScale = Vector3.one;
		}
		// This local hides the field of the same name and passes the full hex width to Initialize.
		float _cellNeighborXPosition = HexDimensions.x;
        units[0].Initialize(Resources.Load("Prefabs/Mission/MSPrefab001") as GameObject,OCC_TYPE.ALLY,18992,37193, 2, RangeType.Close, TERRAIN_TYPE.SPACE, board[new FlatHexPoint(5, -2)].transform.localPosition, _cellNeighborXPosition);
		units[0].id = "1001";
        board[new FlatHexPoint(5, -2)].Occupant = OCC_TYPE.ALLY;
        units[0].PositionForCalculating = new FlatHexPoint(5, -2);


        units[1].Initialize(Resources.Load("Prefabs/Mission/MSPrefabE001") as GameObject,OCC_TYPE.ENEMY,18992,37193, 2, RangeType.Close, TERRAIN_TYPE.SPACE, board[new FlatHexPoint(5, 5)].transform.localPosition, _cellNeighborXPosition);
		units[1].id = "2001";
        board[new FlatHexPoint(5, 5)].Occupant = OCC_TYPE.ENEMY;
        units[1].PositionForCalculating = new FlatHexPoint(5, 5);

        units[2].Initialize(Resources.Load("Prefabs/Mission/MSPrefab002") as GameObject,OCC_TYPE.ALLY,34095,28194, 2, RangeType.Middle, TERRAIN_TYPE.SPACE, board[new FlatHexPoint(4, -2)].transform.localPosition, _cellNeighborXPosition);
		units[2].id = "1002";
        board[new FlatHexPoint(4, -2)].Occupant = OCC_TYPE.ALLY;
        units[2].PositionForCalculating = new FlatHexPoint(4, -2);

        units[3].Initialize(Resources.Load("Prefabs/Mission/MSPrefabE002") as GameObject,OCC_TYPE.ENEMY,34095,28194, 2, RangeType.Middle, TERRAIN_TYPE.SPACE, board[new FlatHexPoint(6, 5)].transform.localPosition, _cellNeighborXPosition);
		units[3].id = "2002";
        board[new FlatHexPoint(6, 5)].Occupant = OCC_TYPE.ENEMY;
        units[3].PositionForCalculating = new FlatHexPoint(6, 5);

        units[4].Initialize(Resources.Load("Prefabs/Mission/MSPrefab003") as GameObject,OCC_TYPE.ALLY,38889,26679, 2, RangeType.Far, TERRAIN_TYPE.SPACE, board[new FlatHexPoint(6, -3)].transform.localPosition, _cellNeighborXPosition);
		units[4].id = "1003";
        board[new FlatHexPoint(6, -3)].Occupant = OCC_TYPE.ALLY;
        units[4].PositionForCalculating = new FlatHexPoint(6, -3);


        units[5].Initialize(Resources.Load("Prefabs/Mission/MSPrefabE003") as GameObject,OCC_TYPE.ENEMY,38889,38889, 2, RangeType.Far, TERRAIN_TYPE.SPACE, board[new FlatHexPoint(4, 6)].transform.localPosition, _cellNeighborXPosition);
		units[5].id = "2003";
        board[new FlatHexPoint(4, 6)].Occupant = OCC_TYPE.ENEMY;
        units[5].PositionForCalculating = new FlatHexPoint(4, 6);

        // Sorted by ascending initiative, so lower initiative acts first in the planning loop.
        units.Sort(delegate(GameUnit c1, GameUnit c2)
        {
            return c1.initiative - c2.initiative;
        });


        if (!gameStarted)		//一度だけ初期化
        {
            gameStarted = true;
            foreach (var myCell in units)
            {
                if (myCell.targetType == 0 && myCell.dest == NULL_HEX)
                {
					AssignTarget(myCell, GetClosestOpponent(myCell));

					if( myCell.team ==  OCC_TYPE.ALLY )
					{
						//矢印生成
						myCell.m_direction = Instantiate(m_directionPrefab) as MoveDirection;
						myCell.m_direction.transform.parent = this.transform;
						myCell.m_direction.transform.localPosition = Vector3.zero;
						myCell.m_direction.transform.localRotation = Quaternion.identity;
						myCell.m_direction.transform.localScale = Vector3.one;
						myCell.m_direction.Init(myCell.transform.localPosition, myCell.prey.transform.localPosition, false);
						myCell.m_direction.SetColor(Color.red);

						myCell.m_direction.SetObject(myCell.gameObject);
						myCell.m_direction.SetTargetObject(myCell.prey != null ? myCell.prey.gameObject : null);

						if( myCell.prey != null )
						{
							myCell.prey.AddShowCursorCB(myCell);
						}

						myCell.m_direction.m_gameBoard = this;
					}
				}
			}
        }

    }
		
    //---------------------------------ユニット移動
    /// <summary>
    /// 目標地点の設定
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="dest"></param>
    public void AssignTarget(GameUnit unit, FlatHexPoint dest)
    {
        if (dest != NULL_HEX && board.Contains(dest))
        {
            unit.dest = dest;
            unit.targetType = OCC_TYPE.NOBODY;
        }
    }

    /// <summary>
    /// 敵対象（対象は敵ユニット）の設定
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="prey"></param>
    public void AssignTarget(GameUnit unit, GameUnit prey)
    {
        unit.prey = prey;
        if (prey != null)
        {
            unit.targetType = prey.team;
        }
    }

    /// <summary>
    /// With no target, A* runs to dest. With a prey, A* runs to each neighbour of the prey and the
    /// shortest path wins. isLastPosition picks the LastPosition fields over the planning ones, and
    /// isUseCalced makes IsAccessible read planning occupancy.
    /// </summary>
    public List<FlatHexPoint> GetNextPosition(GameUnit unit, bool ignoreSpeed, bool isLastPosition, bool isUseCalced)
    {
        FlatHexPoint unitLoc = isLastPosition ? unit.LastPositionForCalculating : unit.PositionForCalculating;
        List<FlatHexPoint> moves = new List<FlatHexPoint>();

        // 99 acts as unlimited length for full-path previews.
        int locLength = ignoreSpeed ? 99 : unit.Locomotion;

        if (board.Contains(unitLoc))
        {
            if ((int)unit.targetType == (int)OCC_TYPE.NOBODY)
            {
				IEnumerable<FlatHexPoint> path = board.AStar(
					unitLoc,
					unit.dest,
					(FlatHexPoint p1, FlatHexPoint p2) => { return p1.DistanceFrom(p2); },
					(x) => x.IsAccessible(isUseCalced),
					(FlatHexPoint p1, FlatHexPoint p2) => { return p1.DistanceFrom(p2); }
					);

				if (path != null)
				{
					foreach (FlatHexPoint myLoc in path)
					{
						// Post-decrement keeps Locomotion + 1 points. Locomotion 2 keeps points 0,
						// 1 and 2, then the counter goes negative.
						if (locLength-- >= 0)
						{
							moves.Add(myLoc);
						}
					}
				}
				else
				{
					moves = null;
				}
				
            }
            else if (unit.prey != null)
            {
                FlatHexPoint preyLoc = isLastPosition ? unit.prey.LastPositionForCalculating : unit.prey.PositionForCalculating;
                if (board.Contains(preyLoc))
                {
                    List<IEnumerable<FlatHexPoint>> approaches = GetAllApproaches(unitLoc, preyLoc, isUseCalced);
                    if (approaches.Count > 0)
                    {
                        IEnumerable<FlatHexPoint> path = GetBestApproach(approaches);

                        foreach (FlatHexPoint myLoc in path)
                        {
                            if (locLength-- >= 0)
                            {
                                moves.Add(myLoc);
                            }
                        }
                    }
                    else
                    {	// no way to get there this turn!
                        moves = null;
                    }
                }
                else
                {
                    moves = null;
                }
            }
        }
        else
        {
            moves = null;
        }
        // An empty result becomes null, so callers test only for null.
        return (moves != null && moves.Count > 0) ? moves : null;
    }

    /// <summary>
    /// Same choice as GetNextPosition, but start and prey hexes come from live transforms and A*
    /// reads displayed occupancy. Returns an empty list, not null, when the target type is set but
    /// prey is null.
    /// </summary>
    public List<FlatHexPoint> GetNextMoveFor(GameUnit unit, bool ignoreSpeed)
    {
		FlatHexPoint unitLoc = MapConversion(unit.gameObject.transform.localPosition);
        Debug.Log("unit transform is" + unit.gameObject.transform.localPosition);
        Debug.Log("unitLoc is" + unitLoc);
        List<FlatHexPoint> moves = new List<FlatHexPoint>();

        int locLength = ignoreSpeed ? 99 : unit.Locomotion;

        if (!board.Contains(unitLoc))
        {
            return null;
        }	
        if (unit.targetType == OCC_TYPE.NOBODY)
        {
			IEnumerable<FlatHexPoint> path = board.AStar(
				unitLoc,
				unit.dest,
				(FlatHexPoint p1, FlatHexPoint p2) => { return p1.DistanceFrom(p2); },
				(x) => x.IsAccessible(false),
				(FlatHexPoint p1, FlatHexPoint p2) => { return p1.DistanceFrom(p2); }
				);
			if (path == null)
			{
				return null;
			}

			foreach (FlatHexPoint myLoc in path)
			{
				if (locLength-- >= 0)
				{
					moves.Add(myLoc);
				}
			}
        }
        else if (unit.prey != null)
        {
            FlatHexPoint preyLoc = MapConversion(unit.prey.gameObject.transform.localPosition);
            if (!board.Contains(preyLoc))
            {
                return null;
            }

            List<IEnumerable<FlatHexPoint>> approaches = GetAllApproaches(unitLoc, preyLoc, false);
            if (approaches.Count > 0)
            {
                IEnumerable<FlatHexPoint> path = GetBestApproach(approaches);

                foreach (FlatHexPoint myLoc in path)
                {
                    if (locLength-- >= 0)
                    {
                        moves.Add(myLoc);
                    }
                }
            }
            else
            {	// no way to get there this turn!
                return null;
            }

        }
        return moves;
    }

	/// <summary>
	/// Runs one A* per neighbour of the prey and drops the neighbours that cannot be reached. The
	/// list is empty when every neighbour is blocked or off the board.
	/// </summary>
	List<IEnumerable<FlatHexPoint>> GetAllApproaches(FlatHexPoint unitLoc, FlatHexPoint preyLoc, bool isUseCalced)
    {
        List<IEnumerable<FlatHexPoint>> approaches = new List<IEnumerable<FlatHexPoint>>();
        IEnumerable<FlatHexPoint> neighbors = board.GetNeighbors(preyLoc);

		foreach (FlatHexPoint loc in neighbors)
		{
			IEnumerable<FlatHexPoint> path = board.AStar(
		    	unitLoc,
		        loc,
		        (FlatHexPoint p1, FlatHexPoint p2) => { return p1.DistanceFrom(p2); },
		        (x) => x.IsAccessible(isUseCalced),
		        (FlatHexPoint p1, FlatHexPoint p2) => { return p1.DistanceFrom(p2); }
		        );

		    if (path != null)
		    {
		    	approaches.Add(path);
		    }
		}

        return approaches;
    }

    /// <summary>
    /// Counts each path by enumerating it and keeps the shortest. A strict &lt; means the earlier
    /// index wins a tie, and 9000 is the starting minimum. Returns null for a null or empty list.
    /// </summary>
    protected IEnumerable<FlatHexPoint> GetBestApproach(List<IEnumerable<FlatHexPoint>> unsortedApproaches)
    {
        int iterator = 0;
		int count = 0;
        int bestApproachIndex = 0;

        int minDist = 9000;
        
        if (unsortedApproaches == null || unsortedApproaches.Count == 0)
        {
            return null;
        }
        for (iterator = 0; iterator < unsortedApproaches.Count; iterator++)
        {
            count = 0;
            foreach (FlatHexPoint fhp in unsortedApproaches[iterator])
            {
                count++;
            }

            if (count < minDist)
            {
                minDist = count;
                bestApproachIndex = iterator;
            }
        }
        return unsortedApproaches[bestApproachIndex];
    }

    /// <summary>
    /// Builds one HOTween sequence: a 0.1 s pause, then a 0.25 s tween to each path point that
    /// differs from the unit's current hex. Each tween's start shifts cell occupancy one step, and
    /// each step re-sorts depth by y. The coroutine ends when the sequence completes.
    /// </summary>
    protected IEnumerator MoveGamePiece(GameUnit unit, List<FlatHexPoint> moves)
    {
		int i = 0;
        FlatHexPoint unitLoc = MapConversion(unit.transform.localPosition);

        Sequence seq = new Sequence();
		seq.AppendInterval (0.1f);
        foreach (FlatHexPoint fhp in moves)
        {
            if (unitLoc != fhp)
            {
				// A fresh copy per iteration, so each OnStart closure gets its own step index,
				// counted only over tweens actually appended.
				int val = i++;
                seq.Append(HOTween.To(unit.transform, 0.25f, new TweenParms().
                                      Prop("localPosition", board[fhp].transform.localPosition).
				                      OnStart(UpdateCells, new object[] { moves, val, unit.team }).
				                      OnStepComplete( delegate() {
					unit.UnitUpdate((int)(unit.transform.localPosition.y));
				})));
            }
        }

		seq.Play();
		yield return StartCoroutine(seq.WaitForCompletion());
    }

	/// <summary>
	/// The caller must pass a non-empty path; the planned position becomes its last point.
	/// </summary>
	protected void SetUnitPositionForCalculating(GameUnit unit, List<FlatHexPoint> moves)
	{
		unit.PositionForCalculating = moves[moves.Count - 1];
	}

    /// <summary>
    /// For step i, clears occupancy at moves[i] and sets the mover's team at moves[i + 1]. With [A,
    /// B, C], step 0 frees A and fills B. Any drag selection is dropped when a move starts.
    /// </summary>
    protected void UpdateCells(TweenEvent data)
    {
        List<FlatHexPoint> moves = (List<FlatHexPoint>)data.parms[0];
        int moveIndex = (int)data.parms[1];
        OCC_TYPE occ = (OCC_TYPE)data.parms[2];

        if (moveIndex < moves.Count)
        {
            board[moves[moveIndex]].Occupant = 0;	
            board[moves[moveIndex + 1]].Occupant = occ;
        }

        if (selectedUnit != NULL_HEX)
        {
            selectedUnit = NULL_HEX;
            isUnitSelected = false;
        }
    }

    /// <summary>
    /// Only living units of another team count. Returns null when none remain, otherwise the one
    /// with the shortest approach path.
    /// </summary>
    private GameUnit GetClosestOpponent(GameUnit unit)
    {
        List<GameUnit> enemyUnits = new List<GameUnit>();

        enemyUnits = GetOpponents(unit);
        int furthestDist;

		if ( enemyUnits.Count <= 0 )
        {
			return null;
        }

        return GetClosestOrFurthestUnit(unit, enemyUnits, true, out furthestDist);
    }

	/// <summary>
	/// The out argument overwrites the starting 12. The result is the longest approach length, -1
	/// for an empty units list, and 0 when no path exists.
	/// </summary>
	public int GetDistanceToFurthestUnit(GameUnit fromWho)
	{
		int distance = 12;
		GetClosestOrFurthestUnit(fromWho, units, false, out distance);
		return distance;
	}

    private List<GameUnit> GetOpponents(GameUnit forWho)
    {
        List<GameUnit> opponents = new List<GameUnit>();
        foreach (GameUnit unit in units)
        {
            if (unit.team != forWho.team && unit.Life > 0)
            {
                opponents.Add(unit);
            }
        }
        return opponents;
    }

    /// <summary>
    /// Distance is the number of points in the best path from this unit's hex to a neighbour of the
    /// other unit. Units with no path or a zero-length path are skipped. If none qualify, besti
    /// stays 0, so the first list entry is returned with dist 9000 (closest) or 0 (furthest).
    /// </summary>
    private GameUnit GetClosestOrFurthestUnit(GameUnit fromWho, List<GameUnit> unitList, bool closest, out int dist)
    {
        int besti = 0;			
        int lcl_dist = 0;	
        int orgi = 0;			
        // Starting best value: 9000 so any real path is shorter when seeking the closest, 0 so any
        // path is longer when seeking the furthest.
        int bestDist = closest ? 9000 : 0;			
        FlatHexPoint orgLoc = MapConversion(fromWho.transform.localPosition);		
        dist = -1;	

        if (unitList.Count <= 0 )
        {
            return null;
        }

        foreach (GameUnit unit in unitList)
        {
            FlatHexPoint loc = MapConversion(unit.transform.localPosition);
            IEnumerable<FlatHexPoint> path = GetBestApproach(GetAllApproaches(orgLoc, loc, false));
            lcl_dist = 0;

            if (path == null)
            {
                orgi++;
                continue;
            }
            foreach (FlatHexPoint fhp in path)
            {
                lcl_dist++;
            }
            if (lcl_dist == 0)		// we just looked at that unit!
            {
                orgi++;
                continue;
            }
            if (closest)
            {
                if (lcl_dist < bestDist)
                {
                    bestDist = lcl_dist;
                    besti = orgi;
                }
                orgi++;
            }
            else
            {
                if (lcl_dist > bestDist)
                {
                    bestDist = lcl_dist;
                    besti = orgi;
                }
                orgi++;
            }
        }
        dist = bestDist;
        return unitList[besti];
    }

	/// <summary>
	/// Maps an item ID to the dialog icon's sprite name; unknown IDs give null.
	/// </summary>
	private string GetSpriteName( int itemID )
	{
		switch( itemID ) {
		case 1:
		case 8:
			return "0001";
		case 100:
			return "0100";
		case 2:
		case 9:
			return "0002";
		case 101:
			return "0100";
		}
		return null;
	}

	//--ターン終了ボタン
    public virtual void NextTurn()
    {
        if (!turnInProgress)
        {
			UnityEngine.Debug.Log("next turn");

			bool allMove;
			// allMove is forced true when the server reports every force as moved; otherwise it
			// follows isAllActionEnd from the last turn end.
			if( SceneMissionScript.Instance.m_missionResponse.mission.moved.Length >= SceneMissionScript.Instance.m_missionResponse.mission.action_order.Length )
			{
				allMove = true;
			}
			else
			{
				allMove = isAllActionEnd;
			}

			// 残りEPチェック
			if( ( SceneMissionScript.Instance.UPBar.CurrentEnergy - SceneMissionScript.Instance.UseEnergy ) < 0 && allMove)
			{
				SceneMissionScript.Instance.m_missionMainUI.Suspend = true;
				
				// The dialog object is reused by re-activating it, rather than instantiated again.
				if( m_dialogObject  == null )
				{
					m_dialogObject = Instantiate(m_dialogPrefab);
				}
				else
				{
					m_dialogObject.gameObject.SetActive(true);
				}

				if(SceneMissionScript.Instance.CurrentItem!=null && SceneMissionScript.Instance.CurrentItem.Length > 0)
				{
					List<DialogItemObject> items = new List<DialogItemObject> ();
					for(int i=0;i< SceneMissionScript.Instance.CurrentItem.Length;++i)
					{
						items.Add(new DialogItemObject(string.Format("行動ENが足りません\n\n\n\n\n\n所持数{0}個\n{1}を使いますか？\n\n\n"
                            , SceneMissionScript.Instance.CurrentItem[i].item_count,  SceneMissionScript.Instance.CurrentItem[i].item_name),GetSpriteName(SceneMissionScript.Instance.CurrentItem[i].item_id)));
					}
					m_dialogObject.OpenMessageBoxDialog(items.ToArray()
					  	                                   		, (index)=> {

                        // Request arguments: title, stage and, when an event prefix is set, that
                        // prefix preceded by a slash.
                        object[] args = { TitleSceneScript.select_title, TitleSceneScript.select_stage, (TitleSceneScript.m_event_prefix != string.Empty) ? string.Format("/{0}", TitleSceneScript.m_event_prefix) : string.Empty };
						Dictionary<string, object> input = new Dictionary<string, object>();
						input["item_id"] = SceneMissionScript.Instance.CurrentItem[index].item_id;
						input["use_count"] = 1;

						// The listener is added before the request and removed by
						// OnUseItemResponse; the callback stored next closes the dialog only after
						// a successful response.
						ApiManager.AddResponseListener<Evmelio.Api.Item.UseItem>(OnUseItemResponse);
						callbackActionOnForm =delegate() {
							Destroy(m_dialogObject.gameObject, 0.2f);
						};
						ApiManager.StartRequest<Evmelio.Api.Item.UseItem>(input,args,true, true,false, true, null, false);

					}, delegate() {
						SceneMissionScript.Instance.m_missionMainUI.Suspend = false;
						Destroy(m_dialogObject.gameObject);
						
					});
				}
				else 
				{
					m_dialogObject.OpenMessageBoxDialog( new DialogItemObject[]{new DialogItemObject(string.Format("行動ENが足りません\n\n\n\n\n\n所持数{0}個\nショップへ移動しますか？\n\n\n", 0),GetSpriteName(1))}
                          , (index)=> {
                            SceneMissionScript.Instance.UPBar.ToItemShop();
							Destroy(m_dialogObject.gameObject);
					}, delegate() {
						SceneMissionScript.Instance.m_missionMainUI.Suspend = false;
						Destroy(m_dialogObject.gameObject);

					});
				}
				return;
				
			}

			// Energy is deducted locally before the server sees the turn.
			SceneMissionScript.Instance.energy -= SceneMissionScript.Instance.consumption;
			
            turnInProgress = true;
            SceneMissionScript.Instance.m_missionMainUI.Suspend = turnInProgress;
			SceneMissionScript.Instance.m_missionMainUI.m_uiInfoTurn.ResetScroll();

			foreach ( GameUnit unit in units )
			{
				if ( unit.team == OCC_TYPE.ALLY )
				{
					// Every ally takes the order currently selected in the UI.
					unit.m_orderType = (UNIT_STATE)SceneMissionScript.Instance.m_missionMainUI.OrderType;
				}
			}

			// The previous submission is kept for clash checks before clearPostInfo empties the
			// lists.
			preActionsList = actionsList;

			clearPostInfo();
			
			// If any enemy can fire a map weapon, that flow runs first. Planning starts later
			// through FinishMapWeapon or EnemyMapWeaponAreaSelect.
			if( !UseMapWeaponEnemy() )
			{
				StartCoroutine(CalculatePathsOfUnits());
			}
        }
    }


    /// <summary>
    /// Same use-item request as the energy dialogs, with a caller-supplied callback run after
    /// success; item 2 by default.
    /// </summary>
    public void UseBpItem(int itemId = 2, Action callback = null)
	{
        callbackActionOnForm = callback;
        object[] args = { TitleSceneScript.select_title, TitleSceneScript.select_stage, (TitleSceneScript.m_event_prefix != string.Empty) ? string.Format("/{0}", TitleSceneScript.m_event_prefix) : string.Empty };
		Dictionary<string, object> input = new Dictionary<string, object>();
		input["item_id"] = itemId;
		input["use_count"] = 1;
		ApiManager.AddResponseListener<Evmelio.Api.Item.UseItem>(OnUseItemResponse);


        ApiManager.StartRequest<Evmelio.Api.Item.UseItem>(input,args,true, true, false, true, null, false);
    }

    /// <summary>
    /// Removes the listener first so repeated requests do not stack handlers. An error sends the
    /// player home and tears down the mission scene. Success refreshes energies, BP and held items,
    /// unsuspends the UI and runs the stored callback once.
    /// </summary>
    private void OnUseItemResponse(ResponseBase responseBase)
    {
        ApiManager.RemoveResponseListener<Evmelio.Api.Item.UseItem>(OnUseItemResponse);

        if (responseBase == null || responseBase.error.error_code != 0)
        {
            SceneMissionScript.Instance.UPBar.m_prevBackCB = delegate() {
				UnityEngine.Object.Destroy(SceneMissionScript.Instance.gameObject);
			};
            SceneMissionScript.Instance.UPBar.ToHome();
			
		}
        else
        {
            Evmelio.Api.Item.UseItem apiResult = (responseBase as Evmelio.Api.Item.UseItem);

            UpperBarJSON.GetInstance().Create(apiResult.user, false);

            Evmelio.Api.Common.GameUser userInfo = apiResult.user;
            SceneMissionScript.Instance.UPBar.CurrentEnergy = userInfo.energy;
            SceneMissionScript.Instance.UPBar.CurrentAttackEnergy = userInfo.attack_energy;
            SceneMissionScript.Instance.UPBar.CurrentDefenseEnergy = userInfo.defense_energy;
            SceneMissionScript.Instance.UPBar.Bp = userInfo.bp;

            var items = apiResult.items;
            if (items != null)
            {
                Evmelio.Api.Common.Items[] responseItems = new Evmelio.Api.Common.Items[items.Count];
                for (int i = 0; i < items.Count; ++i)
                {
                    var validData = items[i];

                    responseItems[i] = new Evmelio.Api.Common.Items();
                    responseItems[i].item_id = validData.item_id;
                    responseItems[i].item_name = validData.item_name;
                    responseItems[i].item_count = validData.item_count;
                    // BP recovery points are copied only in raid mode.
                    if (TitleSceneScript.mRaidType > 0)
                    {
                        responseItems[i].bp_cure_point = validData.bp_cure_point;
                    }
                }
                SceneMissionScript.Instance.CurrentItem = responseItems;
            }

            SceneMissionScript.Instance.m_missionMainUI.Suspend = false;

            if (callbackActionOnForm != null)
            {
                callbackActionOnForm();
            }

            callbackActionOnForm = null;
        }


    }

    /// <summary>
    /// One-shot callback set before a use-item request and cleared after it runs.
    /// </summary>
    Action callbackActionOnForm;

	
	//--高速バトル
    protected IEnumerator CalculatePathsOfUnits()
    {
        // first reset the grids state (only relevent to unitPathMover units on their last move)
        foreach (var myLoc in board)
        {
            board[myLoc].CalcedOccupant = OCC_TYPE.NOBODY;
        }

        // update the enitire board with the unit on it's last move, so that the 
        // movement of one unit will be taken into account for the next units
        foreach (GameUnit unit in units)
        {
            board[unit.PositionForCalculating].CalcedOccupant = unit.team;
        }

        for (int i = 0; i < units.Count; ++i)
        {
			// Units that already acted this turn add no action.
			if( units[i].isActionEnd )
			{
				continue;
			}

			GameUnit unit = units[i];

			// Enemies re-pick the nearest opponent every round, while allies keep the target or
			// destination the player set.
			if (unit.team == OCC_TYPE.ENEMY)
			{
				AssignTarget(unit, GetClosestOpponent(unit));
			 }

            if (unit.prey != null || unit.dest != NULL_HEX)
            {

                List<FlatHexPoint> validMoves = GetNextPosition(unit, false, false, true);
				
				// An enemy in map-weapon mode without enough SP holds position instead of moving.
				if(
					unit.team == OCC_TYPE.ENEMY		//相手チームは
					&& unit.m_skill_point < unit.m_need_skill_point		//マップ兵器が使えなくて
					&& unit.ForceMain.use_mission_skill == true		//マップ兵器使うモード
				   ){
					AppendUnitWaitAction(unit);
				}
                else if (validMoves != null)
                {
                    // An accepted move updates planning occupancy. A rejected move was already
                    // recorded as a wait inside AppendUnitMoveAction.
                    if (AppendUnitMoveAction(unit, validMoves))
					{
						unit.PreviousPosition = unit.PositionForCalculating;
					    unit.PositionForCalculating = validMoves[validMoves.Count - 1];

					    board[unit.PreviousPosition].CalcedOccupant = OCC_TYPE.NOBODY;
					    board[unit.PositionForCalculating].CalcedOccupant = unit.team;
					}
                }
                else
                {
                    AppendUnitWaitAction(unit);
                }
				
                /* Check For Fight! */
                if (CheckIfThereIsPotentialFightChance(unit))
                {
                    AppendUnitAttackAction(unit, unit.prey.id);
					break;
                }
            }
            else
            {
				AppendUnitWaitAction(unit);
			}
		}

		// The name is started as a coroutine once the server has answered.
		StartCoroutine(SendUnitInfomationToServerThroughPOST("DoUnitsActions"));
		yield return null;
    }

	protected virtual IEnumerator DoUnitsActions()
	{
		DestroyHexAllow(); 
        cameraControl.SetCameraTargetStart();
		for( int i = 0; i < actionsList.Count; ++i )
		{
			Dictionary<string, object> actionDictionary = actionsList[i];
			int forceId = System.Convert.ToInt32( actionDictionary["force_id"] );
			// The force_id in each action is matched against the unit's id string.
			GameUnit unit = GetUnitAtId(forceId);
			
			// 移動してないならスルー
			if( unit.isActionEnd )
			{
				continue;
			}

			bool is_update_sp = false;

			if( actionDictionary["action_type"].Equals("move") )
			{
				List<FlatHexPoint> moves = actionDictionary["action_data_as_list"] as List<FlatHexPoint>;
				// Shows the full path from the last planned position, not only this turn's steps.
				CreateHexAllowObject(unit, GetNextPosition(unit, true, true, false), 0.01f);
				yield return new WaitForSeconds(0.1f);

                if (!unit.isFighting && moves != null)
                {
                    PlaySeStartUnitMove();
                }

                cameraControl.SetCameraTarget(board[moves[moves.Count - 1]].transform.position, 60, 1);


				yield return StartCoroutine( MoveGamePiece(unit, moves) );
				DestroyHexAllow();

                // 行動が終了したら、ユニットの状態を更新する
                unit.CurrentPosition = unit.PositionForCalculating;
                unit.PositionForCalculating = unit.PositionForCalculating;

				// APバー更新
				is_update_sp = unit.UpdateSP(m_MoveSPPoint);
			}
			else if( actionDictionary["action_type"].Equals("wait") )
			{
				// APバー更新
				is_update_sp = unit.UpdateSP( m_WaitSPPoint );
				if( is_update_sp )
				{
					cameraControl.SetCameraTarget(unit.transform.position, 60, 1);
				}
			}
			else if( actionDictionary["action_type"].Equals("attack") )
			{
                cameraControl.SetCameraTarget(unit.transform.position, 50, 1);

                // The side-attack window opens when the first short battle in the response sets
                // its flag.
                if (SceneMissionScript.Instance.ExecuteResponse.battles.short_battle[0].side_attack_flag == 1)
                {
                    SceneMissionScript.Instance.OpenSideAttackWindow();
                    yield return StartCoroutine(SceneMissionScript.Instance.WaitEndSideAttackWindow());
                }

				AttackUnit(unit, unit.prey);

				// Outside raids, the unit's textures lunge 30 units toward the prey over 0.5 s
				// before the battle starts. Direction (1, 0, 0) becomes (30, 0, 0).
				if (TitleSceneScript.mRaidType <= 0)
				{
					Vector3 direction = (unit.prey.transform.localPosition - unit.transform.localPosition).normalized;
					direction.x *= 30;
					direction.y *= 30;
					isEndBeginBattleMove = false;
					UITexture[] uideUITextureArray = unit.GetComponentsInChildren<UITexture>();
					foreach( UITexture uiTexture in uideUITextureArray )
					{
						TweenPosition tween = TweenPosition.Begin( uiTexture.gameObject, 0.50f,  uiTexture.transform.localPosition + direction );
						EventDelegate.Set(tween.onFinished, delegate
						{						
							isEndBeginBattleMove = true;
						});
					}
					yield return StartCoroutine( WaitEndBeginBattleMove() );
				}

				//疑似バトルの呼び出し
				if (TitleSceneScript.mRaidType > 0)
				{
					// In raids, a full battle runs for mode 0, or for mode 1 when either side has
					// role 1; otherwise the quick effect plays.
					if (SceneMissionScript.Instance.BattleMode == 0 ||
						(SceneMissionScript.Instance.BattleMode == 1 && (unit.prey.m_role == 1 ||unit.m_role == 1)))
					{
						//レイドで通常戦闘する時だけアニメーションさせる
						Vector3 direction = (unit.prey.transform.localPosition - unit.transform.localPosition).normalized;
						direction.x *= 30;
						direction.y *= 30;
						isEndBeginBattleMove = false;
						UITexture[] uideUITextureArray = unit.GetComponentsInChildren<UITexture>();
						foreach (UITexture uiTexture in uideUITextureArray)
						{
							TweenPosition tween = TweenPosition.Begin(uiTexture.gameObject, 0.50f, uiTexture.transform.localPosition + direction);
							EventDelegate.Set(tween.onFinished, delegate
							{
								isEndBeginBattleMove = true;
							});
						}
						yield return StartCoroutine(WaitEndBeginBattleMove());

						SceneMissionScript.Instance.UPBar.OpenLoading();

                        SceneMissionScript.Instance.IsPlayNormalBattle = true;

						// Loads the battle scene additively, hides the mission and upper-bar roots
						// and shows the battle root. The coroutine stops here, so later actions in
						// the list are not replayed by this call.
						AsyncOperation loadOperation = Application.LoadLevelAdditiveAsync("Battle");
						yield return loadOperation;

						
						SceneMissionScript.Instance.UPBar.DestroyLoading();

						SceneRootGameObjectContainer.TeltarelGameObject = SceneMissionScript.Instance.UPBar.GetComponentInParent<Transform>().gameObject;
						SceneRootGameObjectContainer.MissionRootGameObject = GameObject.Find("MissionRoot");
						SceneRootGameObjectContainer.BattleRootGameObject = GameObject.Find("BattleRoot");
						SceneRootGameObjectContainer.GameBoardScript = this;

						SoundManager.Instance.FadeOutBGM(1, null);

						SceneRootGameObjectContainer.TeltarelGameObject.SetActive(false);
						SceneRootGameObjectContainer.BattleRootGameObject.SetActive(true);
						SceneRootGameObjectContainer.MissionRootGameObject.SetActive(false);
                        yield break;
					}
					else
					{
						//レイドで疑似バトルする時は、ターゲットだけ移動
						Vector3 direction = (unit.prey.transform.localPosition - unit.transform.localPosition).normalized;
						direction.x *= 30;
						direction.y *= 30;
						isEndBeginBattleMove = false;
						UITexture[] uideUITextureArray = unit.GetComponentsInChildren<UITexture>();
						foreach (UITexture uiTexture in uideUITextureArray)
						{
							TweenPosition tween = TweenPosition.Begin(uiTexture.gameObject, 0.15f, uiTexture.transform.localPosition + direction);
							EventDelegate.Set(tween.onFinished, delegate
							{
								isEndBeginBattleMove = true;
							});
						}
						yield return StartCoroutine(WaitEndBeginBattleMove());
						//疑似バトルの呼び出し
						
                        yield return StartCoroutine(PlayMissionRaidQuickBattle());
                        yield break;
					}
				}
				else
				{

					Vector3 direction = (unit.prey.transform.localPosition - unit.transform.localPosition).normalized;
					direction.x *= 30;
					direction.y *= 30;
					isEndBeginBattleMove = false;
					UITexture[] uideUITextureArray = unit.GetComponentsInChildren<UITexture>();
					foreach( UITexture uiTexture in uideUITextureArray )
					{
						TweenPosition tween = TweenPosition.Begin( uiTexture.gameObject, 0.50f,  uiTexture.transform.localPosition + direction );
						EventDelegate.Set(tween.onFinished, delegate
						{						
							isEndBeginBattleMove = true;
						});
					}
					yield return StartCoroutine( WaitEndBeginBattleMove() );
				}

				// Outside raids the same mode rule picks a full battle; otherwise the easy-battle
				// path hands the unit to the mission script.
				if( SceneMissionScript.Instance.BattleMode == 0 ||
					( SceneMissionScript.Instance.BattleMode == 1 && ( unit.prey.m_role == 1 || unit.m_role == 1 ) ) ) {
					SceneMissionScript.Instance.UPBar.OpenLoading();

                    SceneMissionScript.Instance.IsPlayNormalBattle = true;

					AsyncOperation loadOperation = Application.LoadLevelAdditiveAsync("Battle");
					yield return loadOperation;

					SceneMissionScript.Instance.UPBar.DestroyLoading();

					SceneRootGameObjectContainer.TeltarelGameObject = SceneMissionScript.Instance.UPBar.GetComponentInParent<Transform>().gameObject;
					SceneRootGameObjectContainer.MissionRootGameObject = GameObject.Find("MissionRoot");
					SceneRootGameObjectContainer.BattleRootGameObject = GameObject.Find("BattleRoot");
					SceneRootGameObjectContainer.GameBoardScript = this;

					SoundManager.Instance.FadeOutBGM(1, null);

					SceneRootGameObjectContainer.TeltarelGameObject.SetActive(false);
					SceneRootGameObjectContainer.BattleRootGameObject.SetActive(true);
					SceneRootGameObjectContainer.MissionRootGameObject.SetActive(false);
					yield break;
				}

				//疑似バトルする時は、バトル起動しない。
				SceneRootGameObjectContainer.GameBoardScript = this;
				SceneMissionScript.Instance.EasyBattleCB(unit);
                yield break;
			}

			// 次のユニットを見て行動の終わりを判定し、終わり時のみ終わり判定を更新する
			Dictionary<string, object> nextActionDictionary = (i + 1 < actionsList.Count) ? actionsList[i+1] : null;
			if( nextActionDictionary == null || System.Convert.ToInt32( nextActionDictionary["force_id"] ) != forceId )
			{
				unit.isActionEnd = true;
				SceneMissionScript.Instance.m_missionMainUI.UpdateTurnNumber( units );
				if( is_update_sp )
				{
					yield return new WaitForSeconds( 1.30f );
				}
				else
				{
					yield return new WaitForSeconds( 0.2f );
				}
			}
		}

		// After every action has played, SP is synced from the execute response.
		foreach( GameUnit unit in units )
		{
			unit.UpdateSP(SceneMissionScript.Instance.ExecuteResponse);
		}

		// A set turn limit reached without the mission finishing is marked as LOSE_ALL here, which
		// TurnEndTask then routes to the failure task.
		if( SceneMissionScript.Instance.m_missionResponse.mission.turn_max != 0 && 
		   SceneMissionScript.Instance.ExecuteResponse.mission.status != ( int )TASK_STATUS.FINISH &&
		   SceneMissionScript.Instance.ExecuteResponse.mission.turn >= SceneMissionScript.Instance.m_missionResponse.mission.turn_max )
		{
			SceneMissionScript.Instance.ExecuteResponse.mission.status = (int)TASK_STATUS.LOSE_ALL;
		}
		StartCoroutine(TurnEndTask());
	}

	/// <summary>
	/// Raid quick battle: plays the hit sound, fades in the effect overlay, waits 0.2 s, then runs
	/// BattleEndCB on the mission script's board.
	/// </summary>
	private IEnumerator PlayMissionRaidQuickBattle()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_HITIMPACT), AudioClipLoader.Instance);
		
		//レイド疑似差分、背景演出
		WhiteBGTween = UnityEngine.Object.Instantiate( UnitBattleEffectPrefab ).GetComponent<TweenAlpha>();
		WhiteBGTween.enabled = true;
		WhiteBGTween.value = 0;
		WhiteBGTween.PlayForward();
		yield return new WaitForSeconds(0.2f);
		OnFinishedRaidBattleCallback();
	}

    TweenAlpha WhiteBGTween;

	private void OnFinishedRaidBattleCallback()
	{
		SceneMissionScript.Instance.m_gameBoard.StartCoroutine(SceneMissionScript.Instance.m_gameBoard.BattleEndCB());
	}

	//---------------------------------------

	//--SESTARTUNITMOVE
    public void PlaySeStartUnitMove()
    {
        SoundManager.Instance.LoadAndPlayUISE(SESTARTUNITMOVE, AudioClipLoader.Instance);
    }

	//---------------------------------------

	private IEnumerator WaitEndBeginBattleMove()
	{
		while( !isEndBeginBattleMove )
		{
			yield return null;
		}
	}

	/// <summary>
	/// Restores the mission roots and reloads textures. The battle root is destroyed after
	/// disabling models when objects are cached, and immediately otherwise. Then the skybox is
	/// cleared, the main BGM plays, unit lives are synced from the response and the attacker's
	/// textures are reset.
	/// </summary>
	public virtual IEnumerator BattleEndCB()
	{
		if( SceneRootGameObjectContainer.BattleRootGameObject != null )
		{
			SceneRootGameObjectContainer.TeltarelGameObject.SetActive(true);
			SceneRootGameObjectContainer.MissionRootGameObject.SetActive(true);

			//リロードが終わるまではMissionScriptも止めたいね
			yield return SceneMissionScript.Instance.StartCoroutine(SceneMissionScript.Instance.ReloadTexture());

			//戦闘待機時間必要ですよ
			yield return new WaitForSeconds(0.2f);
			
			if (GameConfig.CACHE_BATTLE_GAMEOBJECT)
			{
				BattleController.AllModelDisable();
				Destroy (SceneRootGameObjectContainer.BattleRootGameObject);
			}
			else
			{
				UnityEngine.Object.DestroyImmediate(SceneRootGameObjectContainer.BattleRootGameObject);
			}
			
			SceneRootGameObjectContainer.BattleRootGameObject = null;
			
			RenderSettings.skybox = null;
		}
		
        SceneMissionScript.Instance.UPBar.PlayMainBGM();
		foreach( GameUnit unit in units )
		{
			foreach( GameUnitData data in unit.m_forceUnits )
			{
				data.m_life = SceneMissionScript.Instance.GetLifeFromExecuteResponse( unit.m_forceID , data.m_force_unit_id  );
			}
		}

		if (TitleSceneScript.mRaidType > 0)
		{

			attackUnit.SmoothResetMSTexPosition();
			
		}else if (attackUnit != null)
		{
			attackUnit.ResetMsTexPosition();
			
		}
		
		StartCoroutine(BattleEndTask());
	}

	/// <summary>
	/// バトル終了タスク
	/// </summary>
	public IEnumerator BattleEndTask()
	{
		// 行動終了になったやつだけだぜ
		bool updateTurn = false;
		if( attackUnit != null )
		{	
			updateTurn = true;
			attackUnit.isActionEnd = true;
            attackUnit.SetJoint(false);
            attackUnit.prey.SetJoint(false);

			board[attackUnit.PositionForCalculating].OutlineOn = true;
			board[attackUnit.prey.PositionForCalculating].OutlineOn = true;

			attackUnit = null;
		}

		List<GameUnit> destroyUnits = new List<GameUnit>();
		foreach( GameUnit unit in units )
		{
			if( !unit.UpdateLife() )
			{
				destroyUnits.Add( unit );
			}
			else
			{
				unit.UpdateSP( SceneMissionScript.Instance.ExecuteResponse );
			}
		}

		yield return new WaitForSeconds( 0.5f );
		if( updateTurn )
		{
			SceneMissionScript.Instance.m_missionMainUI.UpdateTurnNumber( units );
		}

		int drop_count = 0;
		foreach( GameUnit unit in destroyUnits )
		{
			FlatHexPoint destroyPoint = unit.PositionForCalculating;
			DestroyUnit( unit );
			yield return new WaitForSeconds( 0.20f );

			//撃破したユニットがドロップボックスより少ないならドロップ
			if( unit.team == OCC_TYPE.ENEMY	&& 
			   SceneMissionScript.Instance.ExecuteResponse.drops != null && 
			   SceneMissionScript.Instance.ExecuteResponse.drops.Length > drop_count )
			{
				bool isRare = SceneMissionScript.Instance.ExecuteResponse.drops[drop_count].drop_rarity == 2;
                // The drop effect waits until the explosion object is gone.
                StartCoroutine(WaitUnitBombAnim());
                yield return new WaitForFixedUpdate();
				board[destroyPoint].EffectOn = 0.01f;
                PlaySeGetContainer();
				//ドロップしたやつを誰かに取らせる
				_onDropEvent.Invoke(board[destroyPoint].transform.position, (isRare) ? ContainerDropType.GOLD : ContainerDropType.SILVER, SceneMissionScript.Instance.ExecuteResponse.mission.status);
				drop_count++;
			}
		}

		StartCoroutine(TurnEndTask());
	}

    //--SEGETCONTAINER
    public void PlaySeGetContainer()
    {
        SoundManager.Instance.LoadAndPlayUISE(SEGETCONTAINER, AudioClipLoader.Instance);
    }

    /// <summary>
    /// ターン終了処理タスク
    /// </summary>
	protected virtual IEnumerator TurnEndTask()
	{
		switch( SceneMissionScript.Instance.ExecuteResponse.mission.status )
		{
		case (int)TASK_STATUS.FINISH:
			StartCoroutine(MissionCompleteTask());
			break;
		case (int)TASK_STATUS.RESCUE:
			StartCoroutine(MissionFaildTask());
			break;
		case (int)TASK_STATUS.FAILED:
		case (int)TASK_STATUS.LOSE_ALL:
			StartCoroutine(MissionFaildTask());
			break;
		default:

			// 増援チェック
			if( SceneMissionScript.Instance.ExecuteResponse.wave_forces.Length > 0 )
			{
                Vector3 pos = Vector3.zero;
                foreach (Force force in SceneMissionScript.Instance.ExecuteResponse.wave_forces)
                {
                    pos += board[new FlatHexPoint(force.position.x, force.position.y)].transform.position;
                }
                // The camera targets the centroid of the reinforcements' cells. Cells at (0,0,0)
                // and (100,0,0) give (50,0,0).
                cameraControl.SetCameraTarget(pos / SceneMissionScript.Instance.ExecuteResponse.wave_forces.Length,80,1);
				//--暗転
				SceneMissionScript.Instance.OpenZouenWindow();
				yield return StartCoroutine(SceneMissionScript.Instance.WaitEndZouenWindow());

				foreach( Force forceMain in SceneMissionScript.Instance.ExecuteResponse.wave_forces )
				{
                    cameraControl.SetCameraTarget(board[new FlatHexPoint(forceMain.position.x, forceMain.position.y)].transform.position, 50, 1);
					//出現場所チラ見せ
					yield return new WaitForSeconds( 0.20f );
					
					// Reinforcements appear with no grow delay and count as already acted, so they
					// first move next turn.
					GameUnit unit = CreateGameUnit( forceMain, 0 );
					unit.isActionEnd = true;
					units.Add(unit);
					unit.UnitUpdate((int)(unit.transform.localPosition.y));
					
					//増援が追加されるモーション
					yield return new WaitForSeconds( 0.80f );
				}
				
				foreach ( GameUnit unit in units )
				{
					// prey（攻撃対象）がいなくなったら再ロックオンする
					if( unit.prey == null && unit.m_orderType != UNIT_STATE.WAIT )
					{
						ChangeTargetDirection( unit, null );
					}
				}
				
				// Re-sorted by descending Speed, so faster units plan first from now on.
				units.Sort(delegate (GameUnit c1, GameUnit c2){
					return c2.Speed - c1.Speed;
				});
			}

			m_levelUpFlag = m_levelUpFlag || SceneMissionScript.Instance.ExecuteResponse.level_up_flag == 1;

			
			// turnInProgress is false here only when a map weapon ran outside a normal turn, and
			// that path ends with FinishMapWeapon.
			if( turnInProgress )
			{
				// プレイヤー側の行動判定
				isAllActionEnd = true;
				foreach( GameUnit unit in units )
				{
					if( !unit.isActionEnd )
					{
						isAllActionEnd = false;
						break;
					}
				}
				
				if( isAllActionEnd )
				{
					// When every unit has acted, all flags reset for the next turn and the turn
					// counter updates from the server.
					foreach( GameUnit unit in units )
					{
						unit.isActionEnd = false;
					}
					
					yield return new WaitForSeconds(0.5f);
					
					SceneMissionScript.Instance.m_missionMainUI.CurrentTurn = SceneMissionScript.Instance.ExecuteResponse.mission.turn;
					SceneMissionScript.Instance.m_missionMainUI.UpdateTurn(units);

					SetCenterPlayerCamera(OCC_TYPE.ALLY, 0.5f);

					if( m_levelUpFlag )
					{
						m_levelUpFlag = false;
						// The level-up screen opens only when parameter points are available. Its
						// assignment screen unlocks the UI on finish, so this coroutine stops
						// without unlocking.
						if (SceneMissionScript.Instance.UPBar.paramPoint > 0)
						{
							UILevelUpScript levelUpScript = Instantiate(m_levelUpPrefab) as UILevelUpScript;
							levelUpScript.Init(delegate()
							{
								AssignmentScript assginmentScript = GameObject.Instantiate( m_assignmentPrefab ) as AssignmentScript;
								
								assginmentScript.OnFinishedEvent += delegate 
								{
									SceneMissionScript.Instance.UPBar.RecoverEnergy();

									turnInProgress = false;
									SetButtonsEnable(true);
								};
							}
							,m_levelupUnit);
							yield break;
						}
					}
					
					turnInProgress = false;
					SetButtonsEnable(true);
				}
				else
				{
					// When units remain, another planning round starts within the same turn.
					preActionsList = actionsList;
					clearPostInfo();
					
					StartCoroutine(CalculatePathsOfUnits());
				}
			}
			else
			{
				FinishMapWeapon();
			}
            break;
		}

	}

	/// <summary>
	/// ミッションコンプリートタスク
	/// </summary>
	protected IEnumerator MissionCompleteTask()
	{
		//会話中なら待機
		while( SceneMissionScript.Instance.m_isConversation )
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(1);
		
		//会話チェック
		SceneMissionScript.Instance.ConversationOpen((int)TalkScript.CONVERSATION_TIMING.AFTER_CLEAR);
		
		//会話中なら待機
		while( SceneMissionScript.Instance.m_isConversation )
		{
			yield return null;
		}
		
		CleanUp();
        yield return Resources.UnloadUnusedAssets();

        // タスクリストチュートリアル用の処理
        GameObject tutorialManagerGameObject = GameObject.Find("TutorialManager(Clone)");
        if(tutorialManagerGameObject)
        {
			if(Application.loadedLevelName == "StartBonus_Tutorial_Mission_Stage")
			{
			    UpperBarJSON.LoadNextScene("StartBonus_TutorialResultScene");
			}
			else
		    {
		        UpperBarJSON.LoadNextScene("TutorialResultScene");
		    }
        }
        else
        {
            UpperBarJSON.LoadNextScene("ResultScene");
        }
		
        SceneMissionScript.Instance.gameObject.SetActive(false);
        Destroy(SceneMissionScript.Instance.gameObject);
	}

	/// <summary>
	/// ミッション失敗タスク
	/// </summary>
	protected IEnumerator MissionFaildTask()
	{
		//会話中なら待機
		while( SceneMissionScript.Instance.m_isConversation )
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(1);
		
		SceneMissionScript.Instance.OpenContinue();
		
		//会話中なら待機
		while( SceneMissionScript.Instance.m_isConversation )
		{
			yield return null;
		}

        cameraControl.SetCameraTargetFinish();
	}

    /// <summary>
    /// Matches by exact equality of local positions, so a unit mid-tween matches no hex. Returns
    /// null for an off-board point or no match.
    /// </summary>
    protected GameUnit GetUnitAtHex(FlatHexPoint myPoint)
    {
        foreach (var myUnit in units)
        {
            if (board.Contains(myPoint) && board[myPoint].transform.localPosition == myUnit.transform.localPosition)
            {
                return myUnit;
            }
        }
        return null;
    }

	/// <summary>
	/// Compares the unit's id string with the number's decimal text.
	/// </summary>
	protected GameUnit GetUnitAtId(int unitId)
	{
		foreach ( GameUnit myUnit in units )
		{
			if (myUnit.id.Equals(unitId.ToString()))
			{
				return myUnit;
			}
		}
        return null;
    }

	/// <summary>
	/// ユニットの座標の平均値を取得
	/// </summary>
	/// <returns>ユニットの座標（X,Z）</returns>
	public Vector2 GetAverageUnitPositionXZ()
	{
		Vector2 retPos = new Vector2(0.0f,0.0f);
		foreach( GameUnit unit in units )
		{
			retPos.x += unit.transform.position.x;
			retPos.y += unit.transform.position.z;
		}
		
		retPos /= (float)units.Count;
		return new Vector2(retPos.x,retPos.y);
	}

    //============================
	// Movement Stuff
	//============================

	private bool CheckIfThereIsPotentialFightChance(GameUnit unit)
	{
		FlatHexPoint unitLoc = unit.PositionForCalculating;
		FlatHexPoint targetLoc = NULL_HEX;
		if (unit.prey != null)
		{
			targetLoc = unit.prey.PositionForCalculating;
		}

		if (board.Contains(unitLoc) && board.Contains(targetLoc))
		{
			IEnumerable<FlatHexPoint> neighbors = board.GetNeighbors(unitLoc);

			foreach (var fhp in neighbors)
			{
				if (fhp == targetLoc)
				{
					return true; //相手がすぐ近くにいるので、戦闘に入る。
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 戦闘に入るユニットの表示の更新
	/// </summary>
	protected void UpdateWillAttackMark()
	{
		foreach (var myUnit in units)
		{
            var joint = myUnit.transform.Find("Joint_enemy");
			if (joint == null)
			{
				continue;
			}

			//ないとは思うが、相手ユニットが消えているのにマークが残ってしまっていたのを防ぐチェックとしては有効そう
			if (myUnit.prey != null)
			{
				if (myUnit.prey.PositionForCalculating.Equals(myUnit.prey.CurrentPosition) == false)
				{
                    myUnit.RemoveEnemyJointsAfterJointAnimation();
                    myUnit.RemovePlayerJointsAfterJointAnimation();
				}
			}
			else
			{
				myUnit.RemoveEnemyJointsAfterJointAnimation();
				myUnit.RemovePlayerJointsAfterJointAnimation();
			}
		}
	}

	/// <summary>
	/// アタックユニット
	/// </summary>
	/// <param name="playerUnit">プレイヤーのユニット</param>
	/// <param name="enemyUnit">敵のユニット</param>
	protected void AttackUnit(GameUnit playerUnit, GameUnit enemyUnit)
	{
		FlatHexPoint myLoc = playerUnit.PositionForCalculating;
		FlatHexPoint otherLoc = NULL_HEX;
		if (playerUnit.prey != null)
		{
			otherLoc = MapConversion(playerUnit.prey.transform.localPosition);
		}

		playerUnit.isFighting = enemyUnit.isFighting = true;
        playerUnit.SetJoint(true);
        enemyUnit.SetJoint(true);

		board[myLoc].OutlineOn = false;
		board[otherLoc].OutlineOn = false;

		attackUnit = playerUnit;
	}

	protected void SetButtonsEnable(bool enable)
	{
		SceneMissionScript.Instance.m_missionMainUI.Suspend = !enable;
	}

	/// <summary>
	/// Resets a unit to "no order": no destination, no prey, target type NOBODY.
	/// </summary>
	private void ClearTheUnitTartGetAndDestination( GameUnit unit )
	{
		unit.dest = NULL_HEX;
		unit.prey = null;
		unit.targetType = OCC_TYPE.NOBODY;
	}
	
	/// <summary>
	/// Skips units standing on an enemy-occupied cell, so only the other units are cleared.
	/// </summary>
	private void ClearAllyUnitsTargetAndDestination()
	{
		foreach ( GameUnit unit in units )
		{
			FlatHexPoint point = MapConversion(unit.gameObject.transform.localPosition);
			if ( board[point].Occupant == OCC_TYPE.ENEMY )
			{
				continue;
			}
			ClearTheUnitTartGetAndDestination(unit);
		}
	}
	
	/// <summary>
	/// Same skip rule; true only when every remaining unit has IsItOrdered set.
	/// </summary>
	private bool CheckIfAllOfAllyUnitsIsOrdered()
	{
		foreach ( GameUnit unit in units )
		{
			FlatHexPoint point = MapConversion(unit.gameObject.transform.localPosition);
			if ( board[point].Occupant == OCC_TYPE.ENEMY )
			{
				continue;
			}
			
			if ( !unit.IsItOrdered )
			{
				return false;
			}
		}
		return true;
	}
	
	private void ClearFactAllyUnitsAreOrdered()
	{
		foreach ( GameUnit unit in units )
		{
			unit.IsItOrdered = false;
		}
	}

	/// <summary>
	/// ファイトステータスをconditionの引数によって無効・有効化する
	/// </summary>
	/// <param name="unit">変更するユニット</param>
	/// <param name="condition">ファイトステータスの変更（true→有効）</param>
	private void SetFightCondition(GameUnit unit, bool condition )
	{
		FlatHexPoint loc = MapConversion(unit.transform.localPosition);
		unit.isFighting = condition;
        unit.SetJoint(condition);
        board[loc].OutlineOn = !condition;
	}

    /// <summary>
    /// 現在の移動オーダー方針を全ユニットに採用する
    /// </summary>
    public void AdoptCurrentOrderToUnits( int orderType )
    {
		DestroyHexAllow();

        foreach (GameUnit unit in units)
        {
			if(unit.team == OCC_TYPE.ALLY){
            	unit.m_orderType = (UNIT_STATE)orderType;
	
				switch(unit.m_orderType){
				case UNIT_STATE.ATTACK:
					if (unit.prey == null)
	            	{
						// prey（攻撃対象）がいなくなったら再ロックオンする
	                	ChangeTargetDirection(unit, null);
	            	}
					break;
				case UNIT_STATE.WAIT:
					FlatHexPoint unitLoc = MapConversion(unit.gameObject.transform.localPosition);
                    unit.dest = NULL_HEX;
                	unit.targetType = OCC_TYPE.NOBODY;
                	GetNextMoveFor(unit, true);
					
					unit.m_direction.IsPathFix = true;
					unit.m_direction.SetColor(Color.blue);
					unit.m_direction.SetEndPos(board[unitLoc].transform.localPosition);
					unit.m_direction.m_selectedMarkerHex = unitLoc;
					unit.m_direction.SetTargetObject(null);
					unit.ShowSelectCursorCB(Vector3.zero, false);
				
					if( unit.prey != null )
					{
						unit.prey.DelShowCursorCB( unit);
					}
					unit.prey = null;
					break;
				}
			}
        }
    }

	/// <summary>
	/// Fresh request lists. When called from Start, units is still empty, so the fight reset loop
	/// does nothing.
	/// </summary>
	protected void InitializeVariables()
	{
		inputDictionary = new Dictionary<string, object>();
		actionsList = new List<Dictionary<string, object>>();
		ordersList = new List<Dictionary<string, object>>();
		preActionsList = new List<Dictionary<string, object>>();

		for (int i = 0; i < units.Count; i++)
		{
			SetFightCondition(units[i], false);
		}
	}

	/// <summary>
	/// preActionsList is left as is, so clash checks can still see the last submission.
	/// </summary>
	protected void clearPostInfo()
	{
		inputDictionary = new Dictionary<string, object>();
		actionsList = new List<Dictionary<string, object>>();
		ordersList = new List<Dictionary<string, object>>();
	}

	/// <summary>
	/// Strips the local path lists, sends turn, actions and orders, then waits for
	/// OnExecuteResponse. The response is stored on the mission script. With battles, the battle
	/// log is fetched and a memory check runs before func starts; without, func starts at once.
	/// </summary>
	protected virtual IEnumerator SendUnitInfomationToServerThroughPOST(string func)
	{
		// 送信用に経路情報を除いたアクションを作る
		List<Dictionary<string, object>> actionsListForSending = new List<Dictionary<string, object>>();
		foreach (Dictionary<string, object> action in actionsList)
		{
			Dictionary<string, object> sendingAction = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> pair in action)
			{
				if (pair.Key.Equals("action_data_as_list"))
				{
					continue;
				}
				sendingAction.Add(pair.Key, pair.Value);
			}
			actionsListForSending.Add(sendingAction);
		}

		preActionsList = actionsList;

		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("turn", SceneMissionScript.Instance.m_missionMainUI.CurrentTurn);
		dic.Add("actions", actionsListForSending);
		dic.Add("orders", ordersList);
		object[] args = { TitleSceneScript.m_event_prefix };

		_executeApiResponse = null;
		// Waits on the request's enumerator, then polls, because the response arrives through the
		// listener added in Start.
		yield return ApiManager.StartRequest<Execute>(dic, args, false, true, false, true, null, false);
		while (_executeApiResponse == null)
		{
			yield return null;
		}

		int forceCount = _executeApiResponse.forces.Length;
		for (int i = 0; i < forceCount; i++)
		{
			Force force = _executeApiResponse.forces[i];
			// effect_rate gets one entry per effect symbol, filled from up to four rates in order.
			// Two symbols give strength and life only.
			int symbolCount = force.effect_symbols.Length;
			if (symbolCount > 0)
			{
				force.effect_rate = new string[symbolCount];
				force.effect_rate[0] = force.strength_rate.ToString();
				if (symbolCount > 1) force.effect_rate[1] = force.life_rate.ToString();
				if (symbolCount > 2) force.effect_rate[2] = force.move_increase.ToString();
				if (symbolCount > 3) force.effect_rate[3] = force.speed_rate.ToString();
			}
		}

		SceneMissionScript.Instance.ExecuteResponse = _executeApiResponse;
		SceneMissionScript.Instance.UPBar.Create(_executeApiResponse.user, false);

		if (_executeApiResponse.battles != null)
		{
			// Only the first short battle's log is fetched.
			string url = GameConfig.ServerDomain + "/api/mission/main/battle_log/" + SceneMissionScript.Instance.ExecuteResponse.battles.short_battle[0].log_id;
			ServerRequestJson battleLogRequest = ServerRequest.NewJsonRequest(url, ResponseType.Text, 0, 30f, true);

			Action openErrorDialog = delegate() {
				UIDialogScript dialog_script = Instantiate(m_dialogPrefab) as UIDialogScript;
				dialog_script.OpenMessageBoxDialog("通信エラーが発生しました。\n\n", delegate() {
					Destroy(dialog_script.gameObject, 0.2f);
					SceneMissionScript.Instance.UPBar.m_prevBackCB = delegate() {
						UnityEngine.Object.Destroy(SceneMissionScript.Instance.gameObject);
					};
					SceneMissionScript.Instance.UPBar.ToHome();
				});
			};

			battleLogRequest.SuccessRequestEvent += (ServerRequestJson battleLogrequest, IDictionary jsonDic) => {
				Debug.Log("battleLogRequest response:" + battleLogrequest.RawResponse);
				BattleTransitionManager.SetBattleData(battleLogrequest.RawResponse);

				// A log without mem_info skips the memory check and starts func at once.
				if (!jsonDic.Contains("mem_info"))
				{
					StartCoroutine(func);
					return;
				}

				IDictionary memInfoDic = jsonDic["mem_info"] as IDictionary;
				MemInfo memoryInfo = SceneMissionScript.Instance.memoryInfo;
				if (memInfoDic.Contains("3d_required_min"))
				{
					// JSON integers arrive boxed as long, so they are unboxed as long before
					// narrowing. A direct int cast on the boxed value would throw.
					memoryInfo.d3_required_min = (int)(long)memInfoDic["3d_required_min"];
				}
				if (memInfoDic.Contains("3d_required_max"))
				{
					memoryInfo.d3_required_max = (int)(long)memInfoDic["3d_required_max"];
				}

				int preferredBattleMode = OptionScript.CurrentBattleMode;
				OptionScript.Battle3dAnimationState preferredBattle3dAnimState = OptionScript.CurrentBattle3dAnimationState;
				// Animation state is lowered without asking. A battle-mode change is confirmed by
				// dialog, and both answers go on to start func.
				CheckMemoryLimit(ref preferredBattleMode, ref preferredBattle3dAnimState);
				AutoSettingBattleAnimationModeByMemoryLimit(preferredBattle3dAnimState);

				if (preferredBattleMode != OptionScript.CurrentBattleMode)
				{
					DialogConfirm confirm = DialogManager.Open<DialogConfirm>();
					confirm.onOk = (DialogBase dialog) => {
						AutoSettingBattleModeByMemoryLimit(preferredBattleMode, false);
						StartCoroutine(func);
						dialog.Close();
					};
					confirm.onCancel = (DialogBase dialog) => {
						StartCoroutine(func);
						dialog.Close();
					};
					confirm.message = DIALOG_MESSAGE_CHANGE_BATTLE_SETTING;
				}
				else
				{
					StartCoroutine(func);
				}
			};
			battleLogRequest.FailRequestEvent += (IServerRequest battleLogrequest, string battleLogreason) => {
				openErrorDialog();
			};
			battleLogRequest.TimeoutEvent += (IServerRequest battleLogrequest) => {
				openErrorDialog();
			};
			battleLogRequest.SuppressError(400);
			StartCoroutine(battleLogRequest.Request(null));
		}
		else
		{
			StartCoroutine(func);
		}
		yield return null;
	}

	/// <summary>
	/// Left null when the response is not an Execute.
	/// </summary>
	protected void OnExecuteResponse(ResponseBase response_)
	{
		_executeApiResponse = response_ as Execute;
	}

	/// <summary>
	/// The destination is the path's last point. A path that ends where the unit stands becomes a
	/// wait and returns false. Otherwise a move entry with x and y and the local path is added,
	/// plus a matching order entry.
	/// </summary>
	private bool AppendUnitMoveAction(GameUnit unit, List<FlatHexPoint> moves)
	{
		FlatHexPoint destinationPoint = moves[moves.Count - 1];
		FlatHexPoint currentPoint = MapConversion(unit.transform.localPosition);
		if (currentPoint == destinationPoint)
		{
			AppendUnitWaitAction(unit);
			return false;
		}

		// 同じ地点に移動する、または留まるユニットがいれば待機にする
		Predicate<Dictionary<string, object>> isSameDestination = (Dictionary<string, object> action) => {
			string actionType = action["action_type"] as string;
			if (actionType == "move")
			{
				Dictionary<string, object> actionData = action["action_data"] as Dictionary<string, object>;
				// Coordinates are parsed from their text because they may be stored as int or
				// long.
				return int.Parse(actionData["x"].ToString()) == destinationPoint.X && int.Parse(actionData["y"].ToString()) == destinationPoint.Y;
			}
			if (actionType == "wait")
			{
				int waitForceId = int.Parse(action["force_id"].ToString());
				foreach (GameUnit other in units)
				{
					if (System.Convert.ToInt32(other.id) == waitForceId)
					{
						FlatHexPoint otherPoint = MapConversion(other.transform.localPosition);
						return otherPoint.X == destinationPoint.X && otherPoint.Y == destinationPoint.Y;
					}
				}
			}
			return false;
		};

		// At the start of a round actionsList is empty, so the previous submission is searched
		// instead.
		List<Dictionary<string, object>> searchList = (actionsList.Count == 0 && preActionsList.Count != 0) ? preActionsList : actionsList;
		if (searchList.Find(isSameDestination) != null)
		{
			AppendUnitWaitAction(unit);
			return false;
		}

		Dictionary<string, object> actionDataJson = new Dictionary<string, object>();
		actionDataJson["x"] = destinationPoint.X;
		actionDataJson["y"] = destinationPoint.Y;

		Dictionary<string, object> actionJson = new Dictionary<string, object>();
		actionJson["force_id"] = long.Parse(unit.id);
		actionJson["action_type"] = "move";
		actionJson["action_data"] = actionDataJson;
		actionJson["action_data_as_list"] = moves;
		actionsList.Add(actionJson);

		Dictionary<string, object> orderJson = new Dictionary<string, object>();
		orderJson["force_id"] = long.Parse(unit.id);
		orderJson["order_type"] = (int)unit.m_orderType;
		ordersList.Add(orderJson);
		return true;
	}

	/// <summary>
	/// A wait also adds an order entry carrying the unit's current order type.
	/// </summary>
	private void AppendUnitWaitAction(GameUnit unit)
	{
		Dictionary<string, object> actionJson = new Dictionary<string, object>();
		actionJson["force_id"] = long.Parse(unit.id);
		actionJson["action_type"] = "wait";
		actionsList.Add(actionJson);

		Dictionary<string, object> orderJson = new Dictionary<string, object>();
		orderJson["force_id"] = long.Parse(unit.id);
		orderJson["order_type"] = (int)unit.m_orderType;
		ordersList.Add(orderJson);
	}

	/// <summary>
	/// Attacks add no order entry; the target is the prey's numeric id.
	/// </summary>
	private void AppendUnitAttackAction(GameUnit unit, string oppositeId)
	{
		Dictionary<string, object> actionDataJson = new Dictionary<string, object>();
		actionDataJson["target"] = long.Parse(oppositeId);

		Dictionary<string, object> actionJson = new Dictionary<string, object>();
		actionJson["force_id"] = long.Parse(unit.id);
		actionJson["action_type"] = "attack";
		actionJson["action_data"] = actionDataJson;
		actionsList.Add(actionJson);
	}

	/// <summary>
	/// Destroys every child (cells, units and arrows) and runs Start again, which rebuilds the
	/// board from the mission response.
	/// </summary>
	public void CompleteReset()
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in transform)
		{
			children.Add(child.gameObject);
		}
		children.ForEach(child => Destroy(child));

		gameStarted = false;
		Start();
	}


	/// <summary>
	/// Ignored while a turn runs, during conversations or unit info, while the UI is suspended or a
	/// dialog is open. Picking an ally's cell starts an arrow at that cell and detaches the unit
	/// from its prey's cursor.
	/// </summary>
	protected virtual void OnDragBegin(DragInfo dragInfo)
	{
		if ( turnInProgress ||
			 SceneMissionScript.Instance.m_missionMainUI.IsActiveArea == false ||
			 SceneMissionScript.Instance.m_isConversation ||
			 SceneMissionScript.Instance.m_isViewUnitInfo ||
			 SceneMissionScript.Instance.m_missionMainUI.Suspend ||
			(m_dialogObject != null && m_dialogObject.gameObject.activeSelf == true ) )
		{
			return;
		}

		if (selectedUnit == NULL_HEX)
        {
			FlatHexPoint selected = FlatHexPointFromCursor();
			if (board.Contains(selected) && board[selected].Occupant == OCC_TYPE.ALLY)
			{
                PlaySeSelectUnit();
				cameraControl.isSwipe = true;
				selectedUnit = selected;
				isSwipeDetect = true;
				beginPos = board[selected].transform.localPosition;
				GameUnit unit = GetUnitAtHex(selectedUnit);
				unit.m_direction.IsPathFix = false;
				unit.m_direction.SetBeginPos(beginPos);
				unit.m_direction.SetEndPos(beginPos);
				unit.ShowSelectCursorCB(Vector3.zero, false);
			
				if( unit.prey != null )
				{
					unit.prey.DelShowCursorCB( unit);
				}
				cameraControl.isSwipe = true;
			}
		}
	}

	//--SESELECTUNIT
	protected void PlaySeSelectUnit()
	{
		SoundManager.Instance.LoadAndPlayUISE(SESELECTUNIT, AudioClipLoader.Instance);
	}

	/// <summary>
	/// The arrow's drag end picks the order. An empty hex sets a destination with a blue arrow and
	/// a path preview. An enemy sets the target with a red arrow. An ally hex or a point off the
	/// board cancels back to the old arrow.
	/// </summary>
	protected virtual void OnDragEnd(DragInfo dragInfo)
	{
		if ( SceneMissionScript.Instance.m_isConversation ||
			(m_dialogObject != null && m_dialogObject.gameObject.activeSelf == true) )
		{
			return;
		}

		cameraControl.isSwipe = false;

		if (selectedUnit != NULL_HEX)
		{
			GameUnit myUnit = GetUnitAtHex(selectedUnit);
			if ( myUnit == null )
			{
				selectedUnit = NULL_HEX;
				return;
			}
			FlatHexPoint movement = MapConversion(myUnit.m_direction.GetDragPos());
			GameUnit temp = myUnit.prey;
			if (board.Contains(movement))
			{
				switch (board[movement].Occupant)
				{
				case OCC_TYPE.NOBODY:
					PlaySeDecideUnit();
					myUnit.dest = movement;
                    myUnit.targetType = OCC_TYPE.NOBODY;
					myUnit.prey = null;
					GetNextMoveFor(myUnit, true);
					myUnit.m_direction.IsPathFix = true;
					myUnit.m_direction.SetColor(Color.blue);
					myUnit.m_direction.SetEndPos(board[movement].transform.localPosition);
                    CreateHexAllow(myUnit, null);
					break;

				case OCC_TYPE.ALLY:
					PlaySeCancelUnit();
					myUnit.m_direction.Restore();
					// On cancel, movement falls back to the old destination so the cursor redraws
					// there, and temp is cleared so the old prey keeps its cursor.
					movement = myUnit.dest;
					temp = null;
					isSwipeDetect = false;
					break;

				case OCC_TYPE.ENEMY:
					PlaySeDecideUnit();
					if ( GetUnitAtHex(movement) != null)
					{
						AssignTarget(myUnit, GetUnitAtHex(movement));
						GetNextMoveFor(myUnit, true);
                        CreateHexAllow(myUnit, null);
					}
					else
					{
						myUnit.prey = null;
					}
					myUnit.m_direction.IsPathFix = true;
					myUnit.m_direction.SetColor(Color.red);
					myUnit.m_direction.SetEndPos(board[movement].transform.localPosition);
					break;
				}
				myUnit.m_direction.m_selectedMarkerHex = movement;
				myUnit.m_direction.SetTargetObject(myUnit.prey != null ? myUnit.prey.gameObject : null);
			}
			else
			{
				PlaySeCancelUnit();
				myUnit.m_direction.Restore();
				movement = myUnit.dest;
				temp = null;
			}
            // The old prey loses this ally's cursor callback and the new prey gains it.
            if ( temp != null )
            {
			    temp.DelShowCursorCB( myUnit );
            }

			if ( myUnit.prey != null )
			{
				myUnit.prey.AddShowCursorCB( myUnit );
				myUnit.ShowSelectCursorCB(Vector3.zero, false);
			}
			else if(board.Contains(movement))
			{
				myUnit.ShowSelectCursorCB(board[movement].transform.localPosition, true);
			}
		}

		selectedUnit = NULL_HEX;
	}

	//--SEDECIDEUNIT
	public void PlaySeDecideUnit()
	{
        SoundManager.Instance.LoadAndPlayUISE(SEDECIDEUNIT, AudioClipLoader.Instance);
    }

	//--SECANCELUNIT;
	public void PlaySeCancelUnit()
	{
        SoundManager.Instance.LoadAndPlayUISE(SECANCELUNIT, AudioClipLoader.Instance);
	}

    /// <summary>
    /// While dragging, the cursor follows the arrow's end hex and hides when off the board.
    /// </summary>
    public void UpdateCursorPosition()
    {
		if ( selectedUnit != NULL_HEX )
		{
			GameUnit unit = GetUnitAtHex(selectedUnit);
			FlatHexPoint movement = MapConversion(unit.m_direction.GetDragPos());
			if ( board.Contains(movement) )
			{
                unit.ShowSelectCursorCB(board[movement].transform.localPosition, true);
            }
            else
            {
                unit.ShowSelectCursorCB(Vector3.zero, false);
            }
		}
    }

	/// <summary>
	/// ユニットを破壊する
	/// </summary>
	/// <param name="destroyUnit">破壊するユニット</param>
	private void DestroyUnit( GameUnit destroyUnit )
	{
        cameraControl.SetCameraTarget(destroyUnit.transform.position, 40, 1);
		FlatHexPoint point = MapConversion(destroyUnit.transform.localPosition);
		
		foreach ( GameUnit unit in units )
		{
			if ( unit != destroyUnit && unit.prey == destroyUnit )
			{
				unit.dest = point;
				ChangeTargetDirection( unit, destroyUnit );
			}
		}

		board[point].Occupant = OCC_TYPE.NOBODY;
		board[point].OutlineOn = true;

		m_bombObject = (GameObject)Instantiate(m_prefab_bomb);
		m_bombObject.transform.parent = this.transform;
		m_bombObject.transform.localPosition = destroyUnit.transform.localPosition;
		m_bombObject.transform.localScale = Vector3.one;
		m_bombObject.GetComponentInChildren<UISprite>().depth = destroyUnit.model.GetComponentInChildren<UIWidget>().depth;
		Destroy(m_bombObject, 1.0f);
		PlaySeBomb();

		units.Remove(destroyUnit);
		destroyUnit.Destroy();
	}

	//--SEBOMB
	public void PlaySeBomb()
	{
        SoundManager.Instance.LoadAndPlayUISE(SEBOMB, AudioClipLoader.Instance);
	}

	/// <summary>
	/// ユニットにプレイヤーの移動方向を適用する
	/// </summary>
	/// <param name="unit">移動するユニット</param>
	/// <param name="prev">もとの移動先。動かした後、片付ける</param>
	protected void ChangeTargetDirection( GameUnit unit, GameUnit prev )
	{
        unit.targetType = OCC_TYPE.NOBODY;
        unit.prey = null;
		AssignTarget(unit, GetClosestOpponent(unit));
		if ( unit.team == OCC_TYPE.ALLY )
		{
			if(prev != null){
				prev.DelShowCursorCB( unit );
			}

			if ( unit.targetType == OCC_TYPE.ENEMY )
			{
				if ( unit.team == OCC_TYPE.ALLY )
				{
					unit.m_direction.IsPathFix = true;
					unit.m_direction.SetColor(Color.red);
					unit.m_direction.SetEndPos(unit.prey.transform.localPosition);
					unit.m_direction.SetTargetObject(unit.prey.gameObject);
					unit.prey.AddShowCursorCB(unit);
					unit.ShowSelectCursorCB(Vector3.zero, false);
				}
			}
			else if( unit.targetType == OCC_TYPE.NOBODY && unit.team == OCC_TYPE.ALLY && board.Contains(unit.dest) )
			{
				unit.m_direction.IsPathFix = true;
				unit.m_direction.SetColor(Color.blue);
				unit.m_direction.SetEndPos(board[unit.dest].transform.localPosition);
				unit.m_direction.SetTargetObject(null);
				unit.ShowSelectCursorCB(board[unit.dest].transform.localPosition, true);
			}
		}
	}

	/// <summary>
	/// Rebuilds all units from the original mission response and restores the turn number and the
	/// upper bar from it.
	/// </summary>
	public void Continue()
	{

		foreach(GameUnit unit in units)
		{
			unit.Destroy();
		}
		units.RemoveRange(0,units.Count);

		InitializeVariables();

        gameStarted = false;

		CreateGamePieces (SceneMissionScript.Instance.m_missionResponse.forces);
		UpperBarJSON.GetInstance().Create(SceneMissionScript.Instance.m_missionResponse.user, false);
		SceneMissionScript.Instance.m_missionMainUI.CurrentTurn = SceneMissionScript.Instance.m_missionResponse.mission.turn;

        turnInProgress = false;
	}

    /// <summary>
    /// A destroyed Unity object compares equal to null, so this ends once the timed Destroy has
    /// run.
    /// </summary>
    private IEnumerator WaitUnitBombAnim()
    {
        while (m_bombObject != null)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Starts every tweener, then destroys the object after the longest duration + delay. 0.5 + 0.3
    /// and 1.0 + 0 give 1.0 s.
    /// </summary>
    private void ShowContainerEffect( GameObject containerObject )
    {
        float length = 0.0f;
        UITweener[] uiTweenerArray = containerObject.GetComponentsInChildren<UITweener>();
        foreach( UITweener tweener in uiTweenerArray )
        {
            tweener.enabled = true;
            if( tweener.duration + tweener.delay > length )
            {
                length = tweener.duration + tweener.delay; 
            }
        }
        
        Destroy( containerObject, length );
    }

	public void UpdateHexEffect(GameUnit unit, int effect)
	{
        cameraControl.SetCameraTarget(unit.transform.position, 50, 1);

		// Even effect codes are buffs and odd codes are debuffs, the same parity DispSkillIcon
		// uses.
		bool isUp = (effect % 2) == 0;
		
		unit.SetSkillEffect( isUp );
        DispSkillIcon(unit, effect);
    }

	/// <summary>
	/// カメラ原点の設定（プレイヤー・敵の重心座標）
	/// </summary>
	/// <param name="team">プレイヤーか</param>
	/// <param name="time">時間</param>
	public void SetCenterPlayerCamera(OCC_TYPE team, float time)
	{
		if(units.Count > 0)
		{
			Vector3 average = Vector3.zero;
			int count = 0;
			foreach( GameUnit unit in units )
			{
				if ( unit.team == team )
				{
					average += unit.transform.position;
					++count;
				}
			}

			if ( count > 0 )
			{
				average /= count;
				cameraControl.SetCameraTarget( average, 80, time );
			}
		}
		else
		{
			StartCoroutine(StartCenterPlayerCamera(team, time));
		}
	}
	
    //allyがまだゲーム始まっても無いうちに指定された場合は、始まった時点まで持ち越しの処理
	protected IEnumerator StartCenterPlayerCamera(OCC_TYPE team, float time)
	{
		while( units.Count == 0 )
		{
			yield return null;
		}
		SetCenterPlayerCamera(team, time);
	}

	/// <summary>
	/// Device memory in MB comes from the plugin's byte counts divided by 1,048,576. When the first
	/// ratio reaches total_limit, it compares the app ratio as a fraction. Otherwise it compares
	/// projected use plus 180 MB or 100 MB as a percentage against app_limit.
	/// </summary>
	protected void CheckMemoryLimit(ref int preferredBattleMode, ref OptionScript.Battle3dAnimationState preferredBattle3dAnimState)
	{
		MemInfo memoryInfo = SceneMissionScript.Instance.m_missionResponse.mem_info;
		int systemMemorySize = SystemInfo.systemMemorySize;
		
		float mb = 1.048576e+06f;
		float total_used_memory, free_size_for_device, total_free_memory_rate, app_free_memory_rate;
		float battle_required_memory_min = 100.0f;
		float battle_required_memory_max = 180.0f;

		total_used_memory = Momo.Util.DeviceInfoPlugin.GetDeviceActiveMemorySize() / mb;
		free_size_for_device = Momo.Util.DeviceInfoPlugin.GetDeviceFreeMemorySize() / mb;
		
		total_free_memory_rate = (systemMemorySize - free_size_for_device) / systemMemorySize;
		app_free_memory_rate = total_used_memory / systemMemorySize;
		
		if(total_free_memory_rate >= memoryInfo.total_limit)
		{
			if(app_free_memory_rate >= memoryInfo.app_limit)
			{
				preferredBattleMode = 2; //戦闘を簡略化
				//プレイヤーアニメーションを止める
				preferredBattle3dAnimState = OptionScript.Battle3dAnimationState.Normal;
			}
		}
		else
		{
			// With 2048 MB and 1000 MB used, (1000 + 180) / 2048 = 0.576, so 57.6. App_limit 55
			// picks mode 2. App_limit 60 then checks (1000 + 100) / 2048 = 53.7 and changes
			// nothing.
			float not_required_rate_max = (total_used_memory + battle_required_memory_max) / systemMemorySize;
			float not_required_rate_min = (total_used_memory + battle_required_memory_min) / systemMemorySize;

			//サーバー指定の空き容量より容量が低ければ、簡易バトル指定
			if(not_required_rate_max * 100 > memoryInfo.app_limit)
			{
				preferredBattleMode = 2; //戦闘を簡略化
				//プレイヤーアニメーションを止める
				preferredBattle3dAnimState = OptionScript.Battle3dAnimationState.Normal;
			}
			//サーバー指定の空き容量より容量が低ければ、アニメーションなし指定
			else if(not_required_rate_min * 100 > memoryInfo.app_limit)
			{
				//プレイヤーアニメーションを止める
				preferredBattle3dAnimState = OptionScript.Battle3dAnimationState.Normal;
			}
		}
	}

	/// <summary>
	/// Writes the option only when it differs, with an optional notice dialog.
	/// </summary>
	public void AutoSettingBattleModeByMemoryLimit( int preferredBattleMode, bool showDialog )
	{
		if( preferredBattleMode != OptionScript.CurrentBattleMode )
		{	
			OptionScript.CurrentBattleMode = preferredBattleMode;
			Debug.Log ("Option has changed battleMode: " + preferredBattleMode);
			if( showDialog )
			{	
				DialogNormal dialog = DialogManager.Open<DialogNormal>();
				dialog.onOk = (Evmelio.Dialog.DialogBase dialogBase) => {
					dialogBase.Close ();
				};
				dialog.message = "設定を切り替えました。";
			}
		}
	}
	
	public void AutoSettingBattleAnimationModeByMemoryLimit( OptionScript.Battle3dAnimationState preferredBattle3dAnimState )
	{
		if (preferredBattle3dAnimState != OptionScript.CurrentBattle3dAnimationState)
		{
			Debug.Log("Option has changed battle3dAnimation: " + preferredBattle3dAnimState);
			OptionScript.CurrentBattle3dAnimationState = preferredBattle3dAnimState;
		}
	}

	//Map座標conversion
	Gamelogic.Grids.FlatHexPoint MapConversion(Vector3 localPos)
	{
        //サムスン機のビルド順が悪かったようなので、そのリカバリー
        try {
            if (SystemInfo.deviceModel.StartsWith("samsung SC", StringComparison.Ordinal))
			{
                throw new UnityException("Samsung device, GOTO catch");
			}else{
            	return map[localPos];
			}
        }
		catch (Exception e)
		{
			Debug.Log(e);            
			float my_x = (localPos.x + _boardOffsetX) / _cellNeighborXPosition;
            float my_y = ((localPos.y + _boardOffsetY) / _cellRadiusY - my_x) * 0.5f;
			return new FlatHexPoint(Mathf.RoundToInt(my_x), Mathf.RoundToInt(my_y));
        }
	}

	//Map座標conversion
	Vector3 MapConversion(Gamelogic.Grids.FlatHexPoint localPos)
    {
        //サムスン機のビルド順が悪かったようなので、そのリカバリー
        try {
			if (SystemInfo.deviceModel.StartsWith("samsung SC", StringComparison.Ordinal))
			{
				throw new UnityException("Samsung device, GOTO catch");
			}else{
            	return map[localPos];
			}
        }
		catch (Exception e)
		{
			Debug.Log(e);
			return new Vector3((localPos.X * _cellNeighborXPosition) - _boardOffsetX, ((localPos.X + localPos.Y * 2) * _cellNeighborYPosition) - _boardOffsetY, localPos.Z);
        }
	}
	
	/// <summary>
	/// Gesture handlers are attached while enabled. The map-weapon flow calls OnDisable and
	/// OnEnable directly to block board input.
	/// </summary>
	void OnEnable()
	{
		Gesture.onMultiTapE += OnTapCell;
		Gesture.onDraggingStartE += OnDragBegin;
		Gesture.onDraggingEndE += OnDragEnd;
	}
	
	void OnDisable()
	{
		Gesture.onMultiTapE -= OnTapCell;
		Gesture.onDraggingStartE -= OnDragBegin;
		Gesture.onDraggingEndE -= OnDragEnd;
	}
	
	/// <summary>
	/// Same blocking rules as drag start. Tapping an ally whose map weapon is ready runs the energy
	/// check like NextTurn, then fires the weapon. Only the first ally on that hex is handled.
	/// </summary>
	public void OnTapCell(Tap tap)
	{	
		if ( turnInProgress ||
		    SceneMissionScript.Instance.m_missionMainUI.IsActiveArea == false ||
		    SceneMissionScript.Instance.m_isConversation ||
		    SceneMissionScript.Instance.m_isViewUnitInfo ||
		    SceneMissionScript.Instance.m_missionMainUI.Suspend ||
            (m_dialogObject != null && m_dialogObject.gameObject.activeSelf == true))
		{
			return;
		}
		
		FlatHexPoint selected = FlatHexPointFromCursor();
		
		foreach ( var myUnit in units )
		{
			if ( myUnit.team == OCC_TYPE.ALLY && selected == myUnit.PositionForCalculating )
			{
                if(myUnit.CheckMapWeaponOK())
                {
					// 残りEPチェック
					if( ( SceneMissionScript.Instance.UPBar.CurrentEnergy - SceneMissionScript.Instance.UseEnergy ) < 0 )
					{
						SceneMissionScript.Instance.m_missionMainUI.Suspend = true;
						
						if( m_dialogObject  == null )
						{
							m_dialogObject = Instantiate(m_dialogPrefab);
						}
						else
						{
							m_dialogObject.gameObject.SetActive(true);
						}

						if(SceneMissionScript.Instance.CurrentItem!=null && SceneMissionScript.Instance.CurrentItem.Length > 0)
						{
							List<DialogItemObject> items = new List<DialogItemObject> ();
							for(int i=0;i< SceneMissionScript.Instance.CurrentItem.Length;++i)
							{
								items.Add(new DialogItemObject(string.Format("行動ENが足りません\n\n\n\n\n\n所持数{0}個\n{1}を使いますか？\n\n\n"
								              , SceneMissionScript.Instance.CurrentItem[i].item_count,  SceneMissionScript.Instance.CurrentItem[i].item_name),GetSpriteName(SceneMissionScript.Instance.CurrentItem[i].item_id)));
							}
							m_dialogObject.OpenMessageBoxDialog(items.ToArray()
							     		                                    , (index)=> {

								object[] args = { TitleSceneScript.select_title, TitleSceneScript.select_stage, (TitleSceneScript.m_event_prefix != string.Empty) ? string.Format("/{0}", TitleSceneScript.m_event_prefix) : string.Empty };
                                Dictionary<string, object> input = new Dictionary<string, object>();
								input["item_id"] = SceneMissionScript.Instance.CurrentItem[index].item_id;
                                input["use_count"] = 1;

                                ApiManager.AddResponseListener<Evmelio.Api.Item.UseItem>(OnUseItemResponse);
                                callbackActionOnForm =delegate() {
                                    Destroy(m_dialogObject.gameObject, 0.2f);
                                };
								ApiManager.StartRequest<Evmelio.Api.Item.UseItem>(input,args,true, true, false, true, null, false);

								}, delegate() {
									SceneMissionScript.Instance.m_missionMainUI.Suspend = false;
									Destroy(m_dialogObject.gameObject);
									
								});
						}
						else 
						{
							m_dialogObject.OpenMessageBoxDialog( new DialogItemObject[]{new DialogItemObject(string.Format("行動ENが足りません\n\n\n\n\n\n所持数{0}個\nショップへ移動しますか？\n\n\n", 0),GetSpriteName(1))}
                                                                       , (index)=> {
                                SceneMissionScript.Instance.UPBar.ToItemShop();
                                Destroy(m_dialogObject.gameObject);
							}, delegate() {
								SceneMissionScript.Instance.m_missionMainUI.Suspend = false;
                                Destroy(m_dialogObject.gameObject);
							});
						}
					}
					else
					{
						UseMapWeapon( myUnit );
					}
				}
				break;
			}
		}
	}

	// PC用 タップでユニット壊す
	public void OnRightClickCell( Vector2 pos )
	{
		if( Application.isEditor )
		{
			Ray ray = Camera.main.ScreenPointToRay( pos );
			RaycastHit hitInfo;
			if ( Physics.Raycast(ray, out hitInfo, float.PositiveInfinity) )
			{
				Gamelogic.Grids.FlatHexPoint point = map[hitInfo.collider.transform.localPosition];
				if ( board.Contains(point) )
				{
					board[point].Occupant = OCC_TYPE.ENEMY;
					board[point].AllSpritesOff();
				}
			}
		}
	}
	
	/// <summary>
	/// Casts from the cursor through two depths and intersects the line with world y = 0. With
	/// origin y 10 and direction y -0.5, the scale is 20. The hit point is then moved into board
	/// space and mapped to a hex.
	/// </summary>
	private Gamelogic.Grids.FlatHexPoint FlatHexPointFromCursor()
    {
		Vector3 origin = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f);
        Vector3 direction = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1.0f);

		origin = Camera.main.ScreenToWorldPoint(origin);
		direction = Camera.main.ScreenToWorldPoint(direction);
		direction = (direction - origin).normalized;
		float scalar = (-origin.y / direction.y);

		direction = new Vector3(origin.x + (direction.x * scalar), 0.0f, origin.z + (direction.z * scalar));
		direction = transform.InverseTransformPoint( direction );

        Gamelogic.Grids.FlatHexPoint fhp = MapConversion(direction);
		return fhp;
    }

	public bool IsCursorOnGrid()
	{
		return board.Contains( FlatHexPointFromCursor() );
	}

	/// <summary>
	/// One arrow per path point, each rotated toward the next point; the -90 turns a sprite drawn
	/// pointing up. The last arrow copies the previous rotation, which exists because Count &gt; 1.
	/// Points within Locomotion use hex_arrow1 and further ones hex_arrow2. Fade-ins are staggered
	/// by (i - 1) * delay, and the first point is hidden.
	/// </summary>
	void CreateHexAllowObject(GameUnit unit, List<FlatHexPoint> moves, float delay )
	{
		if( moves != null && moves.Count > 1 )
		{
			GameObject preObj = null;
			for( int movesCount = 0; movesCount < moves.Count; ++movesCount )
			{
				GameObject obj = GameObject.Instantiate( m_hexAllowPrefab ) as GameObject;
				obj.transform.parent = unit.transform.parent;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = MapConversion(moves[movesCount]);
				
				if( movesCount + 1 >= moves.Count )
				{
					obj.transform.localRotation = preObj.transform.localRotation;
				}
				else
				{
					Vector3 diff = (MapConversion(moves[movesCount + 1]) - MapConversion(moves[movesCount])).normalized;
					float angle = Mathf.Atan2( diff.y, diff.x ) * Mathf.Rad2Deg;
					Quaternion rot = Quaternion.identity;
					rot.eulerAngles = new Vector3( 0, 0, angle - 90 );
					obj.transform.localRotation = rot;
				}
				
				obj.GetComponentInChildren<UISprite>().spriteName = ( movesCount <= unit.Locomotion )? "hex_arrow1": "hex_arrow2";
				
				obj.GetComponentInChildren<TweenAlpha>().delay = (movesCount - 1) * delay;
				obj.GetComponentInChildren<TweenPosition>().delay = (movesCount - 1) * delay;
				obj.GetComponentInChildren<TweenScale>().delay = (movesCount - 1) * delay;
				
				if( movesCount == 0 )
				{
					obj.SetActive( false );
				}

				m_hexAllowObject.Add( obj );
				preObj = obj;
			}
		}
	}

	/// <summary>
	/// Clears old arrows first. Null moves means a full-length preview from the unit's planned
	/// position.
	/// </summary>
	void CreateHexAllow(GameUnit unit, List<FlatHexPoint> moves, float delay = 0.1f )
	{
		DestroyHexAllow();

		if( moves == null )
		{
			moves = GetNextPosition( unit, true, false, false );
		}

		CreateHexAllowObject(unit, moves, delay);

	}

	/// <summary>
	/// Redraws arrows for every move still pending in actionsList.
	/// </summary>
	void CreateHexAllowAll()
	{
		DestroyHexAllow();

		for( int i = 0; i < actionsList.Count; ++i )
		{
			Dictionary<string, object> actionDictionary = actionsList[i];
			int forceId = System.Convert.ToInt32( actionDictionary["force_id"] );
			GameUnit unit = GetUnitAtId(forceId);
			
			// 移動してないならスルー
			if( unit.isActionEnd )
			{
				continue;
			}

			if( actionDictionary["action_type"].Equals("move") )
			{
				List<FlatHexPoint> moves = actionDictionary["action_data_as_list"] as List<FlatHexPoint>;
				CreateHexAllowObject(unit, moves, 0.1f);
			}
		}
	}

	/// <summary>
	/// Active arrows fade over 0.2 s and every arrow is destroyed after 0.2 s. The list is emptied
	/// at once, so new arrows can be added straight away.
	/// </summary>
	void DestroyHexAllow()
	{
		foreach( GameObject obj in m_hexAllowObject )
		{
			if( obj.activeInHierarchy )
			{
				obj.GetComponentInChildren<TweenAlpha>().enabled = false;
				TweenAlpha.Begin( obj, 0.2f, 0f );
			}
			GameObject.Destroy( obj, 0.2f);
		}
		
		m_hexAllowObject.Clear();
	}

	public GameObject m_hexAllowPrefab;

	/// <summary>
	/// Shows the weapon window, then spawns the 3D attack built from the skill and response and
	/// waits until it destroys itself. When effects[0] is 1, lives sync, each range cell explodes
	/// 0.1 s apart, hit targets update, and BattleEndTask follows. Otherwise each target shows its
	/// effect icons one second apart, then FinishMapWeapon runs.
	/// </summary>
	IEnumerator MapWeaponAction()
	{
		SceneMissionScript.Instance.OpenMapWeaponWindow();
		PlaySeGetContainer();
		yield return StartCoroutine(SceneMissionScript.Instance.WaitEndMapWeaponWindow());

		Evmelio.Api.Common.ForceSkill skill = useUnit.ForceMain.force_skill;

		GameObject obj = GameObject.Instantiate(m_3DAttackPrefab) as GameObject;
		MapWeaponRoot root = obj.GetComponentInChildren<MapWeaponRoot>();
		root._skillName = skill.name;
		root._explain = skill.explain;
		root._nameField = SceneMissionScript.Instance.ExecuteResponse.skill.effect.field_name;
		root._objectList = SceneMissionScript.Instance.ExecuteResponse.skill.effect.object_list;
		root.mapWeaponMaskPlayer = this.mapWeaponMaskPlayer;
		root.mapWeaponMaskEnemy = this.mapWeaponMaskEnemy;
		root.useUnit = useUnit;

		while( obj != null )
		{
			yield return null;            
		}

		useUnit.DisableMSSkillEffect(useUnit);
		
		if( skill.effects[0] == 1 )
		{
			foreach( GameUnit unit in units )
			{
				foreach( GameUnitData data in unit.m_forceUnits )
				{
					data.m_life = SceneMissionScript.Instance.GetLifeFromExecuteResponse( unit.m_forceID , data.m_force_unit_id  );
				}
			}

			for( int i = 0; i < rangeAreas.GetLength(0); ++i )
			{
				yield return new WaitForSeconds(0.1f);
				FlatHexPoint hexPoint = new FlatHexPoint( rangeAreas[i,0], rangeAreas[i,1] );
				HexCell cell = board[hexPoint];

				GameObject bombObject = (GameObject)Instantiate(m_prefab_bomb);
				bombObject.transform.parent = this.transform;
				bombObject.transform.localPosition = cell.transform.localPosition;
				bombObject.transform.localScale = Vector3.one;
				bombObject.GetComponentInChildren<UISprite>().depth = cell.GetComponentInChildren<UIWidget>().depth + 1;
				Destroy(bombObject, 1.0f);
				PlaySeBomb();

				if( cell.Occupant != OCC_TYPE.NOBODY )
				{
					foreach( GameUnit unit in units )
					{
						if( unit.PositionForCalculating == hexPoint )
						{	
							foreach( long target in SceneMissionScript.Instance.ExecuteResponse.skill.target_force_ids ) {
								int targetId = (int)target;
								if( unit.m_forceID == targetId ) {
									cameraControl.SetCameraTarget( unit.transform.position, 50, 1 );
									unit.UpdateLife();
									bombObject.GetComponentInChildren<UISprite>().depth = unit.model.GetComponentInChildren<UIWidget>().depth + 1;
									break;
								}
							}
							break;
						}
					}
				}
			}

			SceneMissionScript.Instance.m_missionMainUI.UpdateTurnNumber( units );
			yield return new WaitForSeconds( 1.00f );
			StartCoroutine(BattleEndTask());
		}
		else
		{
			foreach( GameUnit unit in units )
			{
				foreach( long l_forceId in SceneMissionScript.Instance.ExecuteResponse.skill.target_force_ids )
				{
					int forceId = (int)l_forceId;
					if( unit.m_forceID == forceId )
					{
                        cameraControl.SetCameraTarget(unit.transform.position, 50, 1);

						foreach( int effect in skill.effects )
						{
                            DispSkillIcon(unit, effect);

                            yield return new WaitForSeconds( 1.00f );
						}
						break;
					}
				}
			}
			
			yield return new WaitForSeconds( 1.00f );
			FinishMapWeapon();
		}
	}

	/// <summary>
	/// After an ally's weapon, input returns to the player. After an enemy's weapon, the normal
	/// planning round starts with the turn marked in progress.
	/// </summary>
	public void FinishMapWeapon()
	{
        cameraControl.SetCameraTargetFinish();
		DestroyDispArea(1);
		
		if( useUnit.team == OCC_TYPE.ALLY )
		{
			SceneMissionScript.Instance.m_missionMainUI.Suspend = false;
			OnEnable();
		}
		else
		{
			turnInProgress = true;
			InitializeVariables();
			StartCoroutine(CalculatePathsOfUnits());
		}
		SceneMissionScript.Instance.m_missionMainUI.EnableMissionMainUI(true);
	}

	/// <summary>
	/// Requires a skill and map-weapon mode. Input is locked and gestures detached before the
	/// attackable-area request.
	/// </summary>
	void UseMapWeapon( GameUnit unit )
	{
		useUnit = unit; //automatically sets it as the attacker

		Evmelio.Api.Common.ForceSkill skill = useUnit.ForceMain.force_skill;
		if( skill != null && useUnit.ForceMain.use_mission_skill == true )
		{
            cameraControl.SetCameraTargetStart();

            SceneMissionScript.Instance.m_missionMainUI.Suspend = true;
			
			OnDisable();
            
			unitPos[0] = unit.PositionForCalculating.X;
			unitPos[1] = unit.PositionForCalculating.Y;
			
			SendMapWeaponStartToServerThroughPOST();
			SceneMissionScript.Instance.m_missionMainUI.EnableMissionMainUI(false);
		}
	}
	


	/// <summary>
	/// Checks the mouse each frame. A click inside the allowed area requests the effect range; a
	/// click elsewhere cancels and restores input. It is started by name from
	/// OnAttackableAreaResponse.
	/// </summary>
	IEnumerator MapWeaponAreaSelect()
	{
		SetTargetCameraMapWeapon();

		while( true )
		{	
			yield return null;
			if( Input.GetMouseButtonDown(0) )
			{
				FlatHexPoint selected = FlatHexPointFromCursor();
				if( IsAreaInPoint( allAreas, selected.X, selected.Y ) )
				{
					SendMapWeaponRangeToServerThroughPOST( selected.X, selected.Y );
					break;
				}
				else
				{
					cameraControl.SetCameraTargetFinish();

					DestroyDispArea(0);
					SceneMissionScript.Instance.m_missionMainUI.Suspend = false;
					OnEnable();
					SceneMissionScript.Instance.m_missionMainUI.EnableMissionMainUI(true);
					break;
				}
			}
		}
	}

	/// <summary>
	/// The confirm dialog commits the skill action and posts with MapWeaponAction as the follow-up;
	/// cancel clears both layers and restores input. The dialog panel is moved down and shrunk
	/// after opening.
	/// </summary>
	private void MapWeaponAreaSelectFinal( int x, int y )
	{
        cameraControl.SetCameraTarget(useUnit.transform.position, 80, 1);

		Evmelio.Api.Common.ForceSkill skill = useUnit.ForceMain.force_skill;

		UIDialogScript dialog = Instantiate(m_dialogPrefab) as UIDialogScript;
		dialog.OpenMessageBoxDialog (skill.name, "\nを発動しますか？\n\n" + "【効果】" + skill.explain + "\n\n" ,
			delegate() {
			Destroy(dialog.gameObject, 0.2f);
			DestroyDispArea(0);
			AppendUnitMapWeaponAction( useUnit.m_forceID, x, y );

			StartCoroutine(SendUnitInfomationToServerThroughPOST("MapWeaponAction"));

		}, delegate() {
			Destroy(dialog.gameObject, 0.2f);

            cameraControl.SetCameraTargetFinish();
			DestroyDispArea(0);
			DestroyDispArea(1);
			SceneMissionScript.Instance.m_missionMainUI.Suspend = false;
			OnEnable();
			SceneMissionScript.Instance.m_missionMainUI.EnableMissionMainUI(true);

		});

        GameObject panelGameObject = dialog.transform.Find("Camera").transform.Find("ConfirmDialogPanel").gameObject;
		panelGameObject.transform.Find("BG").gameObject.SetActive( false );	
        panelGameObject.transform.localPosition = new Vector3( panelGameObject.transform.localPosition.x, -430, panelGameObject.transform.localPosition.z );
        panelGameObject.transform.GetComponent<UIWidget>().height = 260;
    }

	/// <summary>
	/// Replaces the given layer with one tinted fill per (x, y) row.
	/// </summary>
	void CreateDispArea( int idx, int[,] areas, Color col )
	{
		DestroyDispArea( idx );
		
		for( int i = 0; i < areas.GetLength(0); ++i )
		{
			GameObject prefab = GameObject.Instantiate( m_fillPrefab ) as GameObject;
			
			prefab.transform.parent = this.transform;
			prefab.transform.localPosition = board[new FlatHexPoint( areas[i,0], areas[i,1] )].transform.localPosition;
			prefab.transform.localScale = new Vector3( 1.75f, 1, 1 );
			prefab.GetComponent<UISprite>().color = col;
			
			m_hexAreabject[idx].Add( prefab );
		}
	}
	
	//--
	void DestroyDispArea( int idx )
	{
		foreach( GameObject obj in m_hexAreabject[idx] )
		{
			if( obj.activeInHierarchy )
			{
				obj.GetComponentInChildren<TweenAlpha>().enabled = false;
				TweenAlpha.Begin( obj, 0.2f, 0f );
			}
			GameObject.Destroy( obj, 0.2f);
		}
		
		m_hexAreabject[idx].Clear();
	}
	
	/// <summary>
	/// Linear search over the (x, y) rows.
	/// </summary>
	bool IsAreaInPoint( int[,] areas, int x, int y )
	{
		for( int i = 0; i < areas.GetLength(0); ++i )
		{
			if( areas[i,0] == x && areas[i,1] == y )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Aims the camera at the centroid of the allowed cells, or at the firing unit when there are
	/// none.
	/// </summary>
	void SetTargetCameraMapWeapon()
	{
        Vector3 pos = Vector3.zero;
        if (allAreas.GetLength(0) > 0)
        {
            for (int i = 0; i < allAreas.GetLength(0); ++i)
            {
                pos += board[new FlatHexPoint(allAreas[i, 0], allAreas[i, 1])].transform.position;
            }
            pos /= allAreas.GetLength(0);
        }
        else
        {
			pos = useUnit.transform.position;
        }
        cameraControl.SetCameraTarget(pos, 100, 1);
	}

    /// <summary>
    /// Even effects are buffs, and (effect - 2) / 2 gives the type. Effect 4 gives SkillIcon_def
    /// and dfe_up in cyan; effect 5 gives type 1 again with dfe_down in magenta. Child 0 is the
    /// icon, 1 the background and 2 the text. Debuffs start 100 higher and tween down.
    /// </summary>
    public void DispSkillIcon(GameUnit unit, int effect)
    {
		bool isPlus = (effect & 1) == 0;
		int skillType = (effect - 2) / 2;

		GameObject parent_obj = GameObject.Instantiate(m_skillIconPrefab) as GameObject;
		parent_obj.transform.parent = this.transform;
		parent_obj.transform.localPosition = unit.transform.localPosition;
		parent_obj.transform.localScale = Vector3.one;

		//アイコン
		UISprite iconSprite = parent_obj.transform.GetChild(0).GetComponent<UISprite>();
		iconSprite.spriteName = iconSpriteName[skillType];
		iconSprite.color = updownColor[isPlus ? 0 : 1];
		iconSprite.depth = unit.model.GetComponentInChildren<UIWidget>().depth + 1;
		
		//アイコンのトゥイーン
		Vector3 vFrom,vTo;
		if( isPlus )
		{
			vFrom =  new Vector3(-70.0f,0.0f,0.0f);
			vTo =  new Vector3(-70.0f,100.0f,0.0f);
		}else{
			vFrom =new Vector3(-70.0f,100.0f,0.0f);
			vTo =  new Vector3(-70.0f,0.0f,0.0f);

			iconSprite.transform.localPosition = new Vector3(iconSprite.transform.localPosition.x,iconSprite.transform.localPosition.y + 100, iconSprite.transform.localPosition.z);
		}
		iconSprite.transform.GetComponent<TweenPosition>().from = vFrom;
		iconSprite.transform.GetComponent<TweenPosition>().to = vTo;

		//文字
		UISprite letterSprite = parent_obj.transform.GetChild(2).GetComponent<UISprite>();
		letterSprite.spriteName = stringSpriteName[skillType * 2 + (isPlus ? 0 : 1)];
		letterSprite.color = updownColor[isPlus ? 0 : 1];
		letterSprite.depth = unit.model.GetComponentInChildren<UIWidget>().depth + 1;

		//文字のトゥイーン
		if( isPlus ){
			vFrom =  new Vector3(18.0f,0.0f,0.0f);
			vTo =  new Vector3(18.0f,100.0f,0.0f);
		}else{
			vFrom = new Vector3(18.0f,100.0f,0.0f);
			vTo =  new Vector3(18.0f,0.0f,0.0f);

			letterSprite.transform.localPosition = new Vector3(letterSprite.transform.localPosition.x,letterSprite.transform.localPosition.y + 100, letterSprite.transform.localPosition.z);
		}
		letterSprite.transform.GetComponent<TweenPosition>().from = vFrom;
		letterSprite.transform.GetComponent<TweenPosition>().to = vTo;
		
		//背景
		UISprite bgSprite = parent_obj.transform.GetChild(1).GetComponent<UISprite>();
		bgSprite.transform.localRotation =  Quaternion.Euler (0.0f,0.0f, isPlus ? 180 : 0);
		bgSprite.color = updownColor[isPlus ? 0 : 1];
		bgSprite.depth = unit.model.GetComponentInChildren<UIWidget>().depth + 2;
		
		//背景のトゥイーン
		if( isPlus ){
			vFrom = new Vector3(-54.0f,28.0f,0.0f);
			vTo =  new Vector3(-54.0f,128.0f,0.0f);
		}else{
			vFrom = new Vector3(-54.0f,128.0f,0.0f);
			vTo =  new Vector3(-54.0f,28.0f,0.0f);
			
			bgSprite.transform.localPosition = new Vector3(iconSprite.transform.localPosition.x,iconSprite.transform.localPosition.y + 100, iconSprite.transform.localPosition.z);
		}
		bgSprite.transform.GetComponent<TweenPosition>().from = vFrom;
		bgSprite.transform.GetComponent<TweenPosition>().to = vTo;
		
		//最後処理
		GameObject.Destroy( parent_obj, 1.2f );
	}

	
	/// <summary>
	/// Asks the server which hexes the chosen unit's weapon may target; the answer goes to
	/// OnAttackableAreaResponse.
	/// </summary>
	void SendMapWeaponStartToServerThroughPOST()
	{
		ApiManager.AddResponseListener<Evmelio.Api.Mission.Skill.AttackableArea>(OnAttackableAreaResponse);
		Dictionary<string, object> input = new Dictionary<string, object>();
		input["force_id"] = useUnit.m_forceID;
		ApiManager.StartRequest<Evmelio.Api.Mission.Skill.AttackableArea>(input, null, false, true, false, true, null, false);
	}
	
	/// <summary>
	/// マップ兵器の選択可能範囲を受け取る
	/// </summary>
	/// <param name="responseBase">Response base.</param>
	void OnAttackableAreaResponse(Evmelio.Api.Common.ResponseBase responseBase)
	{
		Evmelio.Api.Mission.Skill.AttackableArea apiResult = (responseBase as Evmelio.Api.Mission.Skill.AttackableArea);
		IList areas = apiResult.areas;

		allAreas = new int[areas.Count,2];
		for( int i = 0; i < areas.Count; ++i )
		{
			IList area = areas[i] as IList;
			allAreas[i,0] = int.Parse( area[0].ToString() );
			allAreas[i,1] = int.Parse( area[1].ToString() );
		}

		if( useUnit.team == OCC_TYPE.ALLY )
		{
			CreateDispArea( 0, allAreas, Color.yellow );
			StartCoroutine("MapWeaponAreaSelect");
		}
		else
		{
			EnemyMapWeaponAreaSelect();
		}

		ApiManager.RemoveResponseListener<Evmelio.Api.Mission.Skill.AttackableArea>(OnAttackableAreaResponse);
	}
	
	/// <summary>
	/// Keeps the centre so the response handler can build the skill action from it.
	/// </summary>
	void SendMapWeaponRangeToServerThroughPOST(int x, int y)
	{
		ApiManager.AddResponseListener<Evmelio.Api.Mission.Skill.AttackArea>(OnAttackAreaResponse);
		Dictionary<string, object> input = new Dictionary<string, object>();
		input["force_id"] = useUnit.m_forceID;
		input["x"] = x;
		input["y"] = y;
		_mapAreaX = x;
		_mapAreaY = y;
		ApiManager.StartRequest<Evmelio.Api.Mission.Skill.AttackArea>(input,null, false, true, false, true, null, false);
	}
	
	/// <summary>
	/// マップ兵器の効果範囲を受け取る
	/// </summary>
	void OnAttackAreaResponse(Evmelio.Api.Common.ResponseBase responseBase)
	{
		Evmelio.Api.Mission.Skill.AttackArea apiResult = (responseBase as Evmelio.Api.Mission.Skill.AttackArea);
		IList areas = apiResult.areas;

		rangeAreas = new int[areas.Count,2];
		for( int i = 0; i < areas.Count; ++i )
		{
			IList area = areas[i] as IList;
			rangeAreas[i,0] = int.Parse( area[0].ToString() );
			rangeAreas[i,1] = int.Parse( area[1].ToString() );
		}
		
		CreateDispArea( 1, rangeAreas, Color.magenta );
		DestroyDispArea( 0 );
   
		if( useUnit.team == OCC_TYPE.ALLY )
		{

			MapWeaponAreaSelectFinal(_mapAreaX, _mapAreaY);
		}
        else
		{
			AppendUnitMapWeaponAction(useUnit.m_forceID ,_mapAreaX ,_mapAreaY );
			
			StartCoroutine(SendUnitInfomationToServerThroughPOST("MapWeaponAction"));
		}



		ApiManager.RemoveResponseListener<Evmelio.Api.Mission.Skill.AttackArea >(OnAttackAreaResponse);
	}

	/// <summary>
	/// Empties the pending lists so the skill is the only action in this submission.
	/// </summary>
	void AppendUnitMapWeaponAction(int id, int x ,int y )
	{
        actionsList.Clear();
        ordersList.Clear();

		Dictionary<string, object> actionDataJson = new Dictionary<string, object>();
		actionDataJson["x"] = x;
		actionDataJson["y"] = y;
		
		Dictionary<string, object> actionJson = new Dictionary<string, object>();
		actionJson["force_id"] = id;
		actionJson["action_type"] = "skill";
		actionJson["action_data"] = actionDataJson;
		actionsList.Add(actionJson);
	}
	
	/// <summary>
	/// Picks one ready enemy at random and returns true, or false when none is ready.
	/// </summary>
	bool UseMapWeaponEnemy()
	{
		List<GameUnit> usableUnitList = new List<GameUnit>();
		foreach( GameUnit unit in units )
		{
			if( unit.team == OCC_TYPE.ENEMY )
			{
				if( unit.CheckMapWeaponOK() )
				{
					usableUnitList.Add( unit );
				}
			}
		}
		
		if( usableUnitList.Count <= 0 )
		{
			return false;
		}
		useUnit = usableUnitList[UnityEngine.Random.Range(0,usableUnitList.Count)];
		
		SendMapWeaponStartToServerThroughPOST();
		return true;
	}
	
	/// <summary>
	/// SELF skills target the user's own hex. ENEMY skills target the first enemy whose prey stands
	/// inside the allowed area. In any other case, including ALLY skills, normal planning starts.
	/// Clearing turnInProgress makes the later TurnEndTask route through FinishMapWeapon.
	/// </summary>
	void EnemyMapWeaponAreaSelect()
	{
		Evmelio.Api.Common.ForceSkill skill = useUnit.ForceMain.force_skill;
		if( skill.target == (int)RANGE_TYPE.SELF )
		{
			turnInProgress = false;
			SceneMissionScript.Instance.m_missionMainUI.EnableMissionMainUI(false);
            cameraControl.SetCameraTargetStart();
			SendMapWeaponRangeToServerThroughPOST( useUnit.PositionForCalculating.X, useUnit.PositionForCalculating.Y );
		}
		else
		{
			foreach( GameUnit unit in units )
			{
				if( skill.target == (int)RANGE_TYPE.ALLY && unit.team != OCC_TYPE.ALLY )
				{
					continue;
				}
				if( skill.target == (int)RANGE_TYPE.ENEMY && unit.team != OCC_TYPE.ENEMY )
				{
					continue;
				}
				if( skill.target == (int)RANGE_TYPE.ENEMY && unit.prey != null )
				{
					if( IsAreaInPoint( allAreas, unit.prey.PositionForCalculating.X, unit.prey.PositionForCalculating.Y ) )
					{
						turnInProgress = false;
						SceneMissionScript.Instance.m_missionMainUI.EnableMissionMainUI(false);
                        cameraControl.SetCameraTargetStart();
						SendMapWeaponRangeToServerThroughPOST( unit.prey.PositionForCalculating.X, unit.prey.PositionForCalculating.Y );
						return;
					}
				}
			}
			
			InitializeVariables();
			StartCoroutine(CalculatePathsOfUnits());
		}
	}
}
