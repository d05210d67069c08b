/*
 * Runs a short battle between two forces as a step machine kept in m_step. Data arrives either
 * from the inspector-set m_response, when no mission scene exists, or from one of the public
 * Initialize overloads, which build m_response from a pair of mission units and then create up to
 * two EasyBattleForce objects. BattleStart sets step 1. Each step then hands over through
 * WaitNextStatus, which parks m_step at -1 for a delay so Update idles. Step 1 starts the attack,
 * step 2 pulls units back and starts a long camera rotation, step 3 waits for both forces' life
 * drains, and step 4 shows the win or lose result. EasyBattleFinished then fades out the scene,
 * notifies the mission board and runs the caller's callback.
 */
using UnityEngine;
using System.Collections;
using Evmelio.Common;
using Evmelio.Mission;
using FenvaTo;
using Xft;


public class UIEasyBattleMain : MonoBehaviour
{
	[System.Serializable]
	public class EasyBattleResponse
	{
		/// <summary>
		/// Slot 0 is read as the allied side and slot 1 as the opposing side by the steps below.
		/// </summary>
		public EasyBattleForcesData[] forces;
	}
	
	[System.Serializable]
	public class EasyBattleForcesData
	{
		public bool					is_attack;
		public EasyBattleUnitData[] unit;
	}
	
	[System.Serializable]
	public class EasyBattleUnitData
	{
		public int				  unit_id;
		public int				  placement;
		public int				  before_life;
		public int				  after_life;
		public int                max_life;
		public RangeType          warrior_type;
    }
	
	public EasyBattleForce           m_prefab_force    = null;              //!< 味方のプレファブ
	public EasyBattleResponse        m_response        = null;
	/// <summary>
	/// Indexed [force, placement]: two forces with seven placements each, read by
	/// EasyBattleUnit.Initialize.
	/// </summary>
	public static Vector3[,]         m_placement =   {
		{
			new Vector3(0f,    0f, 0f),
			new Vector3(0f,    0f, 0f),
			new Vector3(-100f, 0f, 0f),
			new Vector3( 100f, 0f, 0f),
			new Vector3( -50f, 0f, -90f),
			new Vector3(-150f, 0f, -90f),
			new Vector3(  50f, 0f, -90f)
		},
		{
			new Vector3(0f,   0f, 0f),
			new Vector3(100f, 0f, 0f),
			new Vector3(-100f,0f, 0f),
			new Vector3(0f  , 0f, 0f),
			new Vector3(  50f, 0f, -90f),
			new Vector3(-150f, 0f, -90f),
			new Vector3(  -50f, 0f, -90f)
		}
		
		
	};

	/// <summary>
	/// -1 means idle; Update then does nothing, through the default branch.
	/// </summary>
	public int m_step                               = -1;                //!< 状態
	protected EasyBattleForce[] m_forces            = null;              //!< 味方オブジェクト
	/// <summary>
	/// Written back as the BGM group volume when the battle finishes with a result shown.
	/// </summary>
	protected float m_before_volume                 = 0f;
	public XffectComponent ImpacrEffect             = null; 
    /// <summary>
    /// Set when any unit built by an Initialize overload has range type MA.
    /// </summary>
    protected bool hasMA                            = false;
    protected UnityEngine.Events.UnityAction SpriteForceCallback;

	// Use this for initialization
	void Awake()
	{
		// Without a mission scene, the inspector-set m_response is used directly.
		if(SceneMissionScript.Instance==null)
		{
			Initialize();
		}
	}
	
	void Start ()
	{
    	if(SceneMissionScript.Instance!=null)
        {

            // Inside a mission the BGM group is lowered by 6 while the battle plays.
            SoundEffector.Instance.VolumeChangeGroup(SoundType.BGM, -6.0f);
        }

	}
	
	void OnDestroy()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		switch (m_step)
		{
		case 0:
			//// 開始処理中 -> なにもしない

			break;
			
		case 1:
			//// ゲーム開始時 -> 攻撃処理の開始

			foreach(var force in m_forces )
			{
                force.BattleBegin();
			}
			
			// SEを鳴らす
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_HITIMPACT.GetSoundName(), AudioClipLoader.Instance);
			
			// StartCoroutine runs WaitNextStatus up to its first yield at once, so m_step becomes
			// -1 before the next frame and this step runs only once.
			StartCoroutine(WaitNextStatus(0.5f, 2));
			break;

        case 2:
            //// 一定時間後 -> 終了処理の開始
            
            foreach (var oneforce in m_forces)
            {
                oneforce.BattleEnd();
            }

            // The 60-second rotation's finish calls EasyBattleFinished.
            TweenRotation rot = TweenRotation.Begin(transform.Find("UI Root (3D)").Find("BattleMain").gameObject, 60.0f, Quaternion.Euler(0, 180, 0));
			transform.Find("UI Root (2D)").Find("buttonbase").gameObject.SetActive(true);
			rot.SetOnFinished(new EventDelegate(EasyBattleFinished));
			transform.Find("UI Root (2D)").Find("buttonbase").gameObject.SetActive(false);

            StartCoroutine(WaitNextStatus(0.1f, 3));
            break;

        case 3:
            //// 終了処理完了 -> 終了確認とゲーム終了処理の開始

            if( !m_forces[0].IsFinish())break;
            if( !m_forces[1].IsFinish())break;
            
            StartCoroutine(WaitNextStatus(1.0f, 4));
            break;

        case 4:
            //// ゲーム終了 -> 結果画面の表示

			transform.Find("UI Root (2D)").Find("buttonbase").gameObject.SetActive(true);

            // Slot 0 losing means the allied side has no surviving unit.
            if (m_forces[0].IsLose())
            {
                transform.Find("UI Root (2D)").Find("lose").gameObject.SetActive(true);
                SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_BATTLE_YOULOSE.GetSoundName(), AudioClipLoader.Instance, 1.0f);
                m_step = 5;
            }
            if (m_forces[1].IsLose())
            {
                transform.Find("UI Root (2D)").Find("win").gameObject.SetActive(true);
                SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_BATTLE_YOUWIN.GetSoundName(), AudioClipLoader.Instance, 1.0f);
            }

            if (m_forces[1].IsLose())//ゲームオーバーの時はresult画面は出さない
            {
                // A player win moves to 5 here, as a loss did above, so this case runs once.
                m_step = 5;
            }

	        break;

        case 5:
            //MeuクローズのイベントにてResultModalSceneにて画面表示開始
            break;

        case 6:
            //クローズボタンを押した処理

            foreach (var force in m_forces)
            {
                // Force objects are destroyed here, and the array is dropped so it is not reused.
                Object.Destroy(force.gameObject);
            }
            m_forces = null;
            m_step = -1;
            break;
        default:
            break;
		}
	}

    IEnumerator WaitNextStatus(float time, int next_step)
    {
        // Parks the machine until the wait ends, then jumps to next_step.
        m_step = -1;
        yield return new WaitForSeconds(time);
        m_step = next_step;
    }

    /// <summary>
    /// Called once the intro animation has ended; ImpacrEffect must be assigned.
    /// </summary>
    public void BattleStart()
	{
       		// 開始（戦闘アニメーションがおわったあと)
        m_step = 1;
		
        // SEを鳴らしてエフェクト再生
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_EASY_BATTLE_IN.GetSoundName(), AudioClipLoader.Instance);
		ImpacrEffect.Active();
    }

    /// <summary>
    /// Creates at most two forces, and the index i is passed as the force number that picks player
    /// or enemy placement, color and texture folder.
    /// </summary>
    private void Initialize()
    {
        if (m_response.forces.Length > 0)
        {
            m_forces = new EasyBattleForce[m_response.forces.Length];
            for (int i = 0; i < 2 && i < m_response.forces.Length; i++)
            {
				m_forces[i] = Instantiate(m_prefab_force) as EasyBattleForce;
                m_forces[i].Initialize(i, m_response.forces[i]);
            }
        }
    }
	
	/// <summary>
	/// 戦闘終了
	/// </summary>
	public void EasyBattleFinished()
	{
		// Blocks a second press, then cross-fades the 3D root out and the 2D root in before this
		// object is destroyed 0.5s later.
		transform.Find("UI Root (2D)").Find("buttonbase").GetComponentInChildren<UIButton>().isEnabled = false;
		transform.Find("UI Root (3D)").gameObject.GetComponent<TweenAlpha>().Play(false);
		transform.Find("UI Root (2D)").gameObject.GetComponent<TweenAlpha>().Play(true);
		Destroy(this.gameObject, 0.5f);
		m_step = -1;

		// 以降は、バックアップしていたボリューム値を戻してBGMをフェードアウトさせる
		if (transform.GetChild (1).Find ("win").gameObject.activeInHierarchy) {
			SoundManager.Instance.FadeOutBGM(0.5f, null);
			SoundEffector.Instance.VolumeChangeGroup(SoundType.BGM, m_before_volume);
		}
		else if(transform.GetChild (1).Find ("lose").gameObject.activeInHierarchy){
			SoundManager.Instance.FadeOutBGM(0.5f, null);
			SoundEffector.Instance.VolumeChangeGroup(SoundType.BGM, m_before_volume);
		}
		if (SceneMissionScript.Instance != null) {
			// Lets the mission board go on with its own end-of-battle handling.
			SceneMissionScript.Instance.m_gameBoard.StartCoroutine(SceneMissionScript.Instance.m_gameBoard.BattleEndCB());
		}

		if (SpriteForceCallback != null) {
			SpriteForceCallback();
		}
	}
	
	/// <summary>
	/// Builds m_response only when it has no forces yet, so a response set in the inspector is
	/// kept; m_response and its forces array must be non-null. The first argument is the attacker
	/// (is_attack true) and the second the defender.
	/// </summary>
	public void Initialize(SpriteForce unit, SpriteForce prey, UnityEngine.Events.UnityAction callback, Evmelio.Api.Events.Chronicle.Battle ExecuteBattleResponse = null)
	{
		SpriteForceCallback = callback;
		
		if(m_response.forces.Length == 0)
		{
			m_response = new EasyBattleResponse();
			m_response.forces = new EasyBattleForcesData[2];
			for( int i = 0 ; i < 2 ; ++ i )
			{
				SpriteForce target_force = (i == 0)? unit : prey;
				// Allies always go to slot 0, whichever side attacked; if both are on the same team,
				// the second one takes the remaining slot.
				int index = (target_force.team == OCC_TYPE.ALLY)? 0 : 1;
				if (m_response.forces[index] != null) index = 1 - index;
				m_response.forces[index] = new EasyBattleForcesData();
				m_response.forces[index].is_attack = target_force == unit;
				m_response.forces[index].unit = new EasyBattleUnitData[target_force.Units.Length];
				for( int j = 0 ; j < target_force.Units.Length ; ++ j )
				{
					m_response.forces[index].unit[j] = new EasyBattleUnitData();
					m_response.forces[index].unit[j].unit_id = target_force.Units[j].m_unit_id;
					m_response.forces[index].unit[j].placement = target_force.Units[j].m_position;
					m_response.forces[index].unit[j].before_life = target_force.Units[j].m_life;
					// Without a battle response every unit gets after_life 0, so every unit ends
					// dead.
					m_response.forces[index].unit[j].after_life = (ExecuteBattleResponse != null) ? GetLifeFromExecuteResponse(ExecuteBattleResponse, target_force.Force.force_id, target_force.Units[j].m_force_unit_id) : 0;
					m_response.forces[index].unit[j].max_life =  target_force.Units[j].m_max_life;
					if (target_force.Units[j].rangeType == RangeType.MA)
					{
						hasMA = true;
					}
				}
			}
		}

        Initialize();
    }

    /// <summary>
    /// Same build as the SpriteForce overload, with the defender taken from unit.prey and
    /// after-battle life read from the mission scene when it exists.
    /// </summary>
    public void Initialize(GameUnit unit)
    {
        Debug.Log("攻撃 " + unit + " <-> 反撃 " + unit.prey);
        if (m_response.forces.Length == 0)
        {
            m_response = new EasyBattleResponse();
            m_response.forces = new EasyBattleForcesData[2];
            for (int i = 0; i < 2; ++i)
            {
                GameUnit target_force = (i == 0) ? unit : unit.prey;
                int index = (target_force.team == OCC_TYPE.ALLY) ? 0 : 1;
                if (m_response.forces[index] != null) index = 1 - index;
                m_response.forces[index] = new EasyBattleForcesData();
                m_response.forces[index].is_attack = target_force == unit;
                m_response.forces[index].unit = new EasyBattleUnitData[target_force.m_forceUnits.Length];
                for (int j = 0; j < target_force.m_forceUnits.Length; ++j)
                {
                    m_response.forces[index].unit[j] = new EasyBattleUnitData();
                    m_response.forces[index].unit[j].unit_id = target_force.m_forceUnits[j].m_unit_id;
                    m_response.forces[index].unit[j].placement = target_force.m_forceUnits[j].m_position;
                    m_response.forces[index].unit[j].before_life = target_force.m_forceUnits[j].m_life;
                    m_response.forces[index].unit[j].after_life = (SceneMissionScript.Instance != null) ? SceneMissionScript.Instance.GetLifeFromExecuteResponse(target_force.m_forceID, target_force.m_forceUnits[j].m_force_unit_id) : 0;
                    m_response.forces[index].unit[j].max_life = target_force.m_forceUnits[j].m_max_life;
                    if (target_force.m_forceUnits[j].rangeType == RangeType.MA)
                    {
                        hasMA = true;
                    }
                }
            }
        }

        Initialize();
    }
	
	/// <summary>
	/// Returns the life of the unit with the given force and unit id. The search stops at the first
	/// matching force, and it returns 0 when either id is not found.
	/// </summary>
	public int GetLifeFromExecuteResponse(Evmelio.Api.Events.Chronicle.Battle  ExecuteResponse, int forceId, int unitId)
	{
		foreach (var force in ExecuteResponse.forces){
			if (force.force_id == forceId){
				foreach (var unit in force.units){
					if (unit.force_unit_id == unitId){
						return unit.life;
					}
				}
				break;
			}
		}
		
		return 0;
	}
	
	public int GetLifeFromExecuteResponse(Evmelio.Api.Mission.Main.Execute ExecuteResponse, int forceId, int unitId)
	{
        foreach (var force in ExecuteResponse.forces)
        {
            if (force.force_id == forceId)
            {
                foreach (var unit in force.units)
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
