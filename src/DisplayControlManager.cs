/*
 * Plays a battle back from a queue of sequence entries, turning each entry into timed 2D and 3D
 * animation, sound and unit-container updates, and lets the player skip ahead. StartSequence is
 * the dispatcher: it waits for the preloader, peeks at the head of the queue and starts the
 * matching Run handler by name. Each handler animates its entry, dequeues it and starts
 * StartSequence again, except RunEnd, which ends the chain. State shared across these coroutines
 * lives on the instance assigned in Awake and in statics: previousSequenceBase, the two skip
 * flags, and attackFinishedDelay, which RunAttack passes to AttackFinished. StopSequence and the
 * two skip routines cut the running handler short, apply the outcome of queued entries without
 * animation, and then restart the dispatcher.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Evmelio.Controller.Battle;

public class DisplayControlManager : MonoBehaviour
{
    /// <summary>
    /// Resources paths for the three result windows RunEnd instantiates; Sequence_end.end_flag
    /// chooses among them.
    /// </summary>
    private const string YOULOSE_PATH = "Prefabs/Battle/Window/YOULOSE";
    private const string YOUWIN_PATH = "Prefabs/Battle/Window/YOUWIN";
    private const string DRAW_PATH = "Prefabs/Battle/Window/DRAW";
    /// <summary>
    /// Camera animation event sources for the two sides. RunAttack picks one by the attacker's
    /// isFriend flag and hooks its weapon and extend-time handlers onto it. Several handlers call
    /// AllEventReset on both sources so that no hook carries over into a later sequence.
    /// </summary>
    public CameraAnimationEventController _playerCameraAnimationEvent;
    public CameraAnimationEventController _enemyCameraAnimationEvent;
    
    /// <summary>
    /// Skip-all control; RunEnd hides it as soon as the result sequence begins.
    /// </summary>
    public GameObject _skipAll;

    [SerializeField]
    private TurnContainer turnContainer;


    private List<GameObject> _playerObject;
    private List<GameObject> _enemyObject;
    ///get "MotionRoot" gameobject
    public GameObject MotionRoot = null;
    public GameObject SquadronRoot = null;
    public GameObject allySideRoot = null; // モデルの子として使用
    public GameObject enemySideRoot = null;
    public GameObject shutterGameObject = null;
    public GameObject battleStartGameObject = null;
    public Camera playerCamera = null; // モデルの子として使用            
    public Camera enemyCamera = null;  // モデルの子として使用
    public GameObject transparentCameraTexture = null;
    public GameObject destoryExplosionGameObject = null; // unit container として使用

    public GameObject explosionPrefab = null;
    public GameObject destroyExplosionPrefab = null;

    
    public GameObject _playerModelObject = null;
    public GameObject _enemyModelObject = null;
    
    public BattleStartSctiptView _battleStartScriptView = null;
    public NowLoadingAction _nowLoadingActionScript = null;
    
    public Animation _bgShakeSkill = null;
    
    /// <summary>
    /// isSkippingEnable is cleared at the start of most handlers and by both skip routines. It is
    /// set true only in RunAttack, and only when the previously dequeued sequence was not an
    /// attack_skill. isAllSkippingEnable is set true when the opening animation ends and cleared
    /// when SkipAllSeachAndCalcSequence runs.
    /// </summary>
    public static bool isSkippingEnable = false;
    public static bool isAllSkippingEnable = false;
    
    private SequenceBase currentSequenceBase = null;
    /// <summary>
    /// Holds the entry most recently dequeued by a handler. RunAttack reads its type, so it must be
    /// non-null before the first attack; OnStartedAnimation ensures this by seeding it with the
    /// queue head.
    /// </summary>
    private SequenceBase previousSequenceBase = null;

    // 調整用
    private float attackFinishedDelay = 0;
    
    // スキルアニメーションDict
    public static Dictionary<string, string> playerSkillDictionary = null;
    public static Dictionary<string, string> enemySkillDictionary = null;

    /// <summary>
    /// Tween shown during a skip. The skip routines wait half its duration before the instant
    /// catch-up and half after it, so the queue changes at the tween's midpoint.
    /// </summary>
    public TweenPosition skipGradiation;

    /// <summary>
    /// Single instance set in Awake. The static coroutines start their work through it, so it must
    /// be assigned before any of them run.
    /// </summary>
    public static DisplayControlManager instance = null;
    void Awake()
    {
        instance = this;
        // Maps a sequence's effect name to the effect name handed to UnitContainer. Keys found in
        // playerSkillDictionary are applied to the acting unit; keys found in enemySkillDictionary
        // are applied to each target. The player dictionary is checked first. Several keys share
        // one value; for example atk_up, atk_up_my and attack_up all become attack_up.
        // Dictionary.Add throws on a repeated key, so a duplicate entry here makes Awake fail.
        playerSkillDictionary = new Dictionary<string, string>();
        playerSkillDictionary.Add("def_up", "def_up");
        playerSkillDictionary.Add("speedup", "speedup");
        playerSkillDictionary.Add("atk_up", "attack_up");
        // ATK＋
        playerSkillDictionary.Add("atk_up_my", "attack_up");
        playerSkillDictionary.Add("atk_up_my_no_damage", "attack_up");
        playerSkillDictionary.Add("speed_up", "speedup");
        playerSkillDictionary.Add("attack_up", "attack_up");
        
        enemySkillDictionary = new Dictionary<string, string>();
        enemySkillDictionary.Add("stun", "stun");
        // シールド抑止
        enemySkillDictionary.Add("def_down_short", "def_down");
        enemySkillDictionary.Add("def_down_fly", "def_down");
        enemySkillDictionary.Add("def_down_long", "def_down");
        // ATK-
        enemySkillDictionary.Add("attack_down", "attack_down");
        // 詔書
        enemySkillDictionary.Add("sentence", "sentence");

        // Tag11追加011
        // ミサイル誘導ジャミング
        enemySkillDictionary.Add("silence", "silence");
        // シールド抑止ツ
        enemySkillDictionary.Add("def_down", "def_down");
        // ビーム攪乱
        enemySkillDictionary.Add("scope1_bef", "direct_bef_bg");
        enemySkillDictionary.Add("direct_bef_bg", "direct_bef_bg");
        // ATK-
        enemySkillDictionary.Add("atk_down", "attack_down");
        // 攪乱幕
        enemySkillDictionary.Add("mist_all_eff", "def_down");

        // Tag13追加012
        // 移動速度低下
        enemySkillDictionary.Add("speeddown", "speeddown");
    }
    /// <summary>
    /// Returns the instance assigned in Awake, or null before any DisplayControlManager has woken.
    /// </summary>
    public static DisplayControlManager GetInstance()
    {
        return instance;
    }
    
    /// <summary>
    /// Firing-sound names indexed by a unit's attack_se. The property builds a new array on every
    /// read, and slot 0 holds the empty string. GetStatusToSefileName checks the index against
    /// Length before reading.
    /// </summary>
    private static string[] BATTLE_SE_INFO {
        get{
            return new string[]{string.Empty, 
                "beam_riful",
                "beam_riful_gundam",
                "beam_riful_z",
                "vulcan_real_roop",
                "machinegun",
                "machinegun_zeon_roop",
                "machinegun_zeon",
                "vulcan_real_roop",
                "vulcan_real",
                "bazooka",
                "bazooka_zeon",
                "beam_spray",
                "saber_on",
                "ax_on",
                "naginata",
                "mega_general",
                "funnel",
                "finfunnel",
                "missile_1",
                "missile_3",
                "cannon_180"
            };
        }
    }
    
    /// <summary>
    /// Hit sounds indexed in step with BATTLE_SE_INFO. The same attack_se number picks the firing
    /// sound in RunAttack and the impact sound in PlayExplosionAnimation, so both arrays must keep
    /// matching order and length. For example, attack_se 13 gives saber_on and then hit_saber_1.
    /// </summary>
    private static string[] HIT_SE_INFO {
        get{
            return new string[]{string.Empty, 
                "hit_beam",
                "hit_beam",
                "hit_beam",
                "hit_real_shot",
                "hit_real_shot",
                "hit_real_shot",
                "hit_real_shot",
                "hit_real_shot",
                "hit_real_shot",
                "hit_real_shot",
                "hit_real_shot",
                "hit_beam",
                "hit_saber_1",
                "hit_ax_1",
                "hit_impact",
                "hit_mega_large",
                "hit_beam",
                "hit_beam",
                "hit_real_shot",
                "hit_real_shot",
                "hit_real_shot"
            };
        }
    }
    
    /// <summary>
    /// Skill sound table read by RunAttackSkill with skil_sound_type. Valid indexes are 0 to 2, and
    /// 0 gives the empty string.
    /// </summary>
    private static string[] SKILL_SE_INFO {
        get{
            return new string[]{string.Empty, 
                "blow_1",
                "new_type"
            };
        }
    }
    
    /// <summary>
    /// Sparse table for SEType.SE, keyed by sound id rather than by position; RunBeforeSkill reads
    /// it with skil_se. Unlike the array tables, an unknown id returns the empty string without
    /// logging an error.
    /// </summary>
    private static Dictionary<int, string> SE_INFO {
        get{
            return new Dictionary<int, string>{
                {8016, "exp_m"},
                {8020, "effect_down"},
                {8021, "effect_up"}
            };
        }
    }
    /// <summary>
    /// Chooses which table GetStatusToSefileName consults.
    /// </summary>
    public enum SEType:byte
    {
        BATTLE,
        HIT,
        SKILL,
        SE,
    }
    // sequenceにより、バトル中のセリフを決めた
    public IEnumerator RunTurn(SequenceBase sequenceBase)
    {
        // Shows the turn banner for three seconds. Turn 2 shows "02", turn 3 shows "last", and any
        // other value leaves the container's current label. The "as" casts in every handler yield
        // null on a mismatch, so an entry's type string must match its class for the dispatch in
        // StartSequence to work.
        isSkippingEnable = false;
        Sequence_turn sequenceTurn = sequenceBase as Sequence_turn;
        if (sequenceTurn.turn == 2)
        {
            turnContainer.ChangeTurnNum("02");
        }else if (sequenceTurn.turn == 3)
        {
            turnContainer.ChangeTurnNum("last");
        }       
        turnContainer.gameObject.SetActive(true);
        yield return new WaitForSeconds(3);//ターンのセリフ表示時間　待機
        turnContainer.gameObject.SetActive(false);

        // StartSequence only peeks, so each handler must dequeue its own entry exactly once before
        // restarting StartSequence; otherwise the same entry would be dispatched again.
        previousSequenceBase = BattleSequenceManager.DequeueSequenceBase();//キュー情報

        StartCoroutine(StartSequence());
    }

    public IEnumerator RunBeforeSkill(SequenceBase sequenceBase)
    {
        // Timeline: bring the acting unit forward, after 0.34 s show the skill caption, after
        // another 1.36 s send the unit back and apply the effect to the targets, then move on
        // after 0.6 s. That is about 2.3 s in all.
        isSkippingEnable = false;
        Sequence_before_skill beforeSkillSequence = sequenceBase as Sequence_before_skill;

        ObjectMS_Manager.AllModelEnable();

        ObjectMS beforeSkillObjMS = ObjectMS_Manager.GetId_forObject(beforeSkillSequence.unitID);

        //set UnitContainer
        UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(beforeSkillObjMS.positionInt);
        unitContainer.FrontMobileSuit();
        List<ObjectMS> objMSList = ObjectMS_Manager.GetId_param0ForObjects(beforeSkillSequence.unitID_target);

        yield return new WaitForSeconds(0.34f);

        // skill_2 UI の変更
        Camera2D_Manager.DisplayAttackSkillCharactor(beforeSkillSequence.hasPilot, beforeSkillSequence.skil_name, beforeSkillObjMS);

        yield return new WaitForSeconds(1.36f);
        unitContainer.BackMobileSuit();

        //偵散幕のエフェクトを表示
        if (!string.IsNullOrEmpty(beforeSkillSequence.skil_effect_1))
        {
            Camera2D_Manager.DispEffect(objMSList, beforeSkillSequence.skil_effect_1);

            ///debug strname → string effectName ///
            string[] iconList = beforeSkillSequence.status.Split(':');
            foreach (string icon in iconList)
            {
                Camera2D_Manager.AddStatus(objMSList, icon, beforeSkillSequence.status);
                break;
            }
            // skil_se is looked up in the sparse SE_INFO table; an id not present yields an empty
            // name, which is still passed to playSE.
            SoundManager.playSE(GetStatusToSefileName(SEType.SE, beforeSkillSequence.skil_se));
        }

        yield return new WaitForSeconds(0.6f);

        previousSequenceBase = BattleSequenceManager.DequeueSequenceBase();

        StartCoroutine(StartSequence());
        
        for(int i=0;i < objMSList.Count; i++){
            objMSList[i] = null;
        }
        objMSList.Clear();
        objMSList = null;
    }

    public IEnumerator RunAttackSkill(SequenceBase sequenceBase)
    {
        // Clears any stun shown on the acting unit before bringing it forward. The timing mirrors
        // RunBeforeSkill: 0.34 s, then the caption and skill sound, then 1.36 s.
        isSkippingEnable = false;
        Sequence_attack_skill attackSkillSequence = sequenceBase as Sequence_attack_skill;

        ObjectMS_Manager.AllModelEnable();
        ObjectMS objMS = ObjectMS_Manager.GetId_forObject(attackSkillSequence.unitID);

        //set UnitContainer前設置setting
        UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(objMS.positionInt);
        unitContainer.CancelSkill("stun");
        //set UnitContainer
        unitContainer.FrontMobileSuit();

        yield return new WaitForSeconds(0.34f);

        ///skill_2 UI 追加した
        Camera2D_Manager.DisplayAttackSkillCharactor(attackSkillSequence.hasPilot, attackSkillSequence.skil_name, objMS);

        SoundManager.playSE(GetStatusToSefileName(SEType.SKILL, attackSkillSequence.skil_sound_type));

        yield return new WaitForSeconds(1.36f);
        // Both event sources are reset before the next sequence starts, so no hook from an earlier
        // attack stays attached.
        _playerCameraAnimationEvent.AllEventReset();
        _enemyCameraAnimationEvent.AllEventReset();

        previousSequenceBase = BattleSequenceManager.DequeueSequenceBase();
        
        StartCoroutine(StartSequence());
    }

    public IEnumerator RunAttack(SequenceBase sequenceBase)
    {
        // attackFinishedDelay is zeroed for each attack and can be raised by the onExtendTime hook
        // below; AttackFinished reads it when it starts. previousSequenceBase must be non-null
        // here because its type is read directly.
        attackFinishedDelay = 0;
        isSkippingEnable = !(previousSequenceBase.type == "attack_skill");//skip クイック
        Sequence_attack attackSequence = sequenceBase as Sequence_attack;
        // Reactivates the attacker's container in a separate coroutine, so that coroutine's 0.5 s
        // wait does not hold up this method.
        instance.StartCoroutine(PlayStartActionAnimation(ObjectMS_Manager.GetId_forObject(attackSequence.unitID)));

        ObjectMS_Manager.AllModelEnable();
        ObjectMS attackObjMS = ObjectMS_Manager.GetId_forObject(attackSequence.unitID);//set攻撃unitな
        
        //set UnitContainer
        UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(attackObjMS.positionInt);
        unitContainer.CancelSkill("stun");
        unitContainer.FrontMobileSuit();
        
        yield return new WaitForSeconds(0.34f);
        
        if (attackObjMS.isFriend)
            Camera3D_Manager.ObjectDeploy(attackObjMS, 0);//配置
        else
            Camera3D_Manager.ObjectDeploy(attackObjMS, 0);//配置
            
        //attack target collection
        List<ObjectMS> front_target_objectMSList = new List<ObjectMS>();
        foreach(int position in attackSequence.unitID_target)
        {
            ObjectMS objMS = ObjectMS_Manager.GetId_forObject(position);
            front_target_objectMSList.Add(objMS);
        }

        //***** assetbundle load for animation *****//
        string cameraAnimationFileName = attackObjMS.getCameraAnimationList(attackObjMS.isFriend?0:1);
        string modelAnimationFileName = string.Empty;
        
        if(attackObjMS.getAnimationType() == (long)AnimationType.ActionAnimation)
        {
            modelAnimationFileName = attackObjMS.getModelAnimationList(attackObjMS.isFriend? 0 : 1);
        }
        else if(attackObjMS.getAnimationType() == (long)AnimationType.CameraAnimation){
            // animation_type:2 defult animation then.
        }
        object cameraAnimObject = AssetManager.AssetBundleLoad(cameraAnimationFileName);
        object modelAnimObject = null;
        if (!string.IsNullOrEmpty(modelAnimationFileName))
        {
            yield return AssetManager.LoadCacheOrDownLoadObject(modelAnimationFileName, AssetManager.AssetBundleNameToVersion(modelAnimationFileName), typeof(AnimationClip), (obj, info) =>
            {
                modelAnimObject = obj;
            }, null, null, "Dummy/Battle/animation_dummy");
        }
        AnimationClip cameraAnimClip = cameraAnimObject as AnimationClip;
        AnimationClip modelAnimClip = null;
        // The model clip is taken from a second load of the same name, and that load runs only
        // when the first load produced an object.
        if (modelAnimObject != null)
        {
            yield return AssetManager.LoadCacheOrDownLoadObject(modelAnimationFileName, AssetManager.AssetBundleNameToVersion(modelAnimationFileName), typeof(AnimationClip), (obj, info) =>
            {
                modelAnimClip = obj as AnimationClip;
            }, null, null, "Dummy/Battle/animation_dummy");
        }
        
        // Starts the transparent camera overlay for the attacker's side.
        // StopTransparentCameraAnimation, called from AttackFinished or StopSequence, returns it
        // to Idle.
        PlayTransparentCameraAnimation(ObjectMS_Manager.GetId_forObject(attackSequence.unitID).isFriend);
        
        #region Tag3 追記: approach movie
        Camera3D_Manager.instance.AnimationPlay_Attack(attackObjMS, cameraAnimClip, modelAnimClip, 88.0f);
        #endregion
        
        // Each hook below first replaces the event's whole delegate with a no-op. It therefore
        // fires at most once per attack even if the animation raises the event again, and the
        // replacement also drops any other subscribers.
        CameraAnimationEventController cameraAttackAnimationEvent = attackObjMS.isFriend? instance._playerCameraAnimationEvent: instance._enemyCameraAnimationEvent;

        // Weapon start plays the firing sound that attack_se selects from BATTLE_SE_INFO and
        // starts the attack_weapon action through WeaponEffect.
        cameraAttackAnimationEvent.onAttack_weapon_start += ()=>{
            cameraAttackAnimationEvent.onAttack_weapon_start = ()=>{};
            Debug.Log("========== AttackWeaponStart - Start ==========");
            //sound add
            SoundManager.playSE(GetStatusToSefileName(SEType.BATTLE, attackObjMS.attack_se));
            
            StartCoroutine(WeaponEffect(attackObjMS));
            Debug.Log("AttackWeaponStart - End");
        };
        cameraAttackAnimationEvent.onAttack_weapon_end += ()=>{
            cameraAttackAnimationEvent.onAttack_weapon_end = ()=>{};
            Debug.Log("========== AttackWeaponEnd - Start ==========");
            Queue<string> actionNameQueue = new Queue<string>();
            actionNameQueue.Enqueue("attack_weapon");
            attackObjMS.stopAction(actionNameQueue);
            Debug.Log("AttackWeaponEnd - End");
        };
        // Extend-time adds to attackFinishedDelay. AttackFinished reads the delay when it begins,
        // so only an event raised during the 1.53 s wait below lengthens this attack. For example,
        // an extendTime of 0.8 makes cleanup start 2.33 s after the 3D animation starts.
        cameraAttackAnimationEvent.onExtendTime += (float extendTime)=>{
            cameraAttackAnimationEvent.onExtendTime = (float a)=>{};
            Debug.Log("========== ExtendTime - Start ==========");
            attackFinishedDelay += extendTime;
            Debug.Log("ExtendTime - End"+attackFinishedDelay);
        };

        // After 1.53 s, AttackFinished is started by name. Unity's name-based StopCoroutine
        // matches only coroutines started by name, which is what lets StopSequence stop it.
        yield return new WaitForSeconds(1.53f);

        //attack finish processing.
        StartCoroutine("AttackFinished", attackSequence);

        for (int i = 0; i < front_target_objectMSList.Count; i++)
        {
            front_target_objectMSList[i] = null;
        }
        front_target_objectMSList.Clear();
        front_target_objectMSList = null;
        
    }

    /// <summary>
    /// Runs after the extra delay. It stops the weapon action and the overlay, starts the skill
    /// effect if one is named (adding 0.34 s), resets the camera hooks and sends the attacker back.
    /// It then starts a hit display for each damaged target, one after another.
    /// </summary>
    private IEnumerator AttackFinished(Sequence_attack attackSequence)
    {
        Debug.Log("=== wait - st - ===, delay:"+attackFinishedDelay);
        yield return new WaitForSeconds(attackFinishedDelay);
        Debug.Log("=== wait - end - ===");
        Queue<string> stopEffectQueue = new Queue<string>();
        stopEffectQueue.Enqueue("attack_weapon");
        ObjectMS_Manager.GetId_forObject(attackSequence.unitID).stopAction(stopEffectQueue);
        StopTransparentCameraAnimation();
        
        if (!string.IsNullOrEmpty(attackSequence.skil_effect_name))
        {
            StartCoroutine(AttackSkillEffect(attackSequence));
            yield return new WaitForSeconds(0.34f);
        }

        //attack target collection
        List<ObjectMS> front_target_objectMSList = new List<ObjectMS>();
        foreach(int position in attackSequence.unitID_target)
        {
            ObjectMS objMS = ObjectMS_Manager.GetId_forObject(position);
            front_target_objectMSList.Add(objMS);
        }
        _playerCameraAnimationEvent.AllEventReset();
        _enemyCameraAnimationEvent.AllEventReset();
        
        Debug.Log("End attackFinish");

        ObjectMS attackMobileSuit = ObjectMS_Manager.GetId_forObject(attackSequence.unitID);
        UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(attackMobileSuit.positionInt);
        unitContainer.BackMobileSuit();
        foreach (ObjectMS targetMobileSuit in front_target_objectMSList)
        {
            // A target without a damage_value key gets no hit or miss display. A key whose value
            // is 0 reaches PlayExplosionAnimation and shows the miss sprite.
            if (attackSequence.damage_value.ContainsKey(targetMobileSuit.positionInt))
            {
                yield return instance.StartCoroutine(instance.PlayExplosionAnimation(attackMobileSuit, targetMobileSuit, (float)attackSequence.damage_value[targetMobileSuit.positionInt]));
            }
        }

        // Two fixed waits, 0.93 s in total, come before the lasting status is applied; 0.34 s more
        // passes before the next sequence.
        yield return new WaitForSeconds(0.33f);
        yield return new WaitForSeconds(0.6f);

        StartCoroutine(AttackAfterSkillEffect(attackSequence));

        yield return new WaitForSeconds(0.34f);
        previousSequenceBase = BattleSequenceManager.DequeueSequenceBase();

        StartCoroutine(StartSequence());
        
        for (int i = 0; i < front_target_objectMSList.Count; i++)
        {
            front_target_objectMSList[i] = null;
        }
        front_target_objectMSList.Clear();
        front_target_objectMSList = null;
    }

    /// <summary>
    /// Adds a status icon to the targets with no timed wait. IconFinished then dequeues the entry
    /// and restarts the dispatcher.
    /// </summary>
    public IEnumerator RunIcon(SequenceBase sequenceBase)
    {
        Sequence_icon iconSequence = sequenceBase as Sequence_icon;
        List<ObjectMS> objMSList = ObjectMS_Manager.GetId_forObjects(iconSequence.unitID_target);

        ///debug strname → string effectName ///
        string[] iconList = iconSequence.status_name.Split(':');
        foreach (string icon in iconList)
        {
            Camera2D_Manager.AddStatus(objMSList, icon, iconSequence.status_name);
            break;
        }

        instance.StartCoroutine(instance.IconFinished());

        yield return null;
    }

    private IEnumerator IconFinished()
    {
        Debug.Log("End IconFinish");
        previousSequenceBase = BattleSequenceManager.DequeueSequenceBase();

        StartCoroutine(StartSequence());

        yield return null;
    }

    public IEnumerator RunIconEnd(SequenceBase sequenceBase)
    {
        // Cancels every colon-separated name in status_name on every target. For example,
        // "stun:silence" with two targets makes four CancelSkill calls.
        Sequence_icon_end iconEndSequence = sequenceBase as Sequence_icon_end;
        List<ObjectMS> objMSList = ObjectMS_Manager.GetId_forObjects(iconEndSequence.unitID_target);

        ///debug strname → string effectName ///
        string[] iconList = iconEndSequence.status_name.Split(':');
        foreach(ObjectMS objMS in objMSList)
        {
            UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(objMS.positionInt);
            foreach (string icon in iconList)
            {
                unitContainer.CancelSkill(icon);
            }
        }

        instance.StartCoroutine(instance.IconEndFinished());

        yield return null;
    }

    private IEnumerator IconEndFinished()
    {
        Debug.Log("End IconEndFinish");
        previousSequenceBase = BattleSequenceManager.DequeueSequenceBase();

        StartCoroutine(StartSequence());

        yield return null;
    }
    
    /// <summary>
    /// Queues the attack_weapon action under "act". The same action name is stopped by the
    /// weapon-end hook and again in AttackFinished.
    /// </summary>
    private IEnumerator WeaponEffect(ObjectMS attackMSObject)
    {
        Debug.Log("武器エフェクト");
        Queue<string> actionNameQueue = new Queue<string>();

        actionNameQueue.Enqueue("attack_weapon");
        
        attackMSObject.playAction("act", actionNameQueue);

        yield return null;
    }
    
    /// <summary>
    /// The array tables accept indexes 0 through Length-1; outside that range they log an error and
    /// return the empty string, and index 0 itself also gives the empty string. For example, BATTLE
    /// 3 returns beam_riful_z, while BATTLE 22 logs an error and returns empty. SEType.SE uses a
    /// key lookup instead of an index.
    /// </summary>
    public static string GetStatusToSefileName(SEType type, int seNo)
    {
        Debug.Log("SENo."+seNo);
        if(type == SEType.BATTLE){
            if(seNo<0 || seNo>(BATTLE_SE_INFO.Length-1)){
                Debug.LogError("the seNo is invaild!");
                return string.Empty;
            }
            return BATTLE_SE_INFO[seNo];
        }else if(type == SEType.HIT){
            if(seNo<0 || seNo>(HIT_SE_INFO.Length-1)){
                Debug.LogError("the seNo is invaild!");
                return string.Empty;
            }
            return HIT_SE_INFO[seNo];
        }else if(type == SEType.SKILL){
            if(seNo<0 || seNo>(SKILL_SE_INFO.Length-1)){
                Debug.LogError("the seNo is invaild!");
                return string.Empty;
            }
            return SKILL_SE_INFO[seNo];
        }else if(type == SEType.SE){
            if(SE_INFO.ContainsKey(seNo)){
                return SE_INFO[seNo];
            }else{
                return string.Empty;
            }
        }

        Debug.LogError("SEType is NotFound");
        return string.Empty;
    }

    /// <summary>
    /// Starts the move animation on every listed unit at once and waits 0.5 s. It then swaps each
    /// unit id with the id three lower and calls MoveTopExecute on the container found after the
    /// swap. For example, unit 5 trades places with unit 2.
    /// </summary>
    public IEnumerator RunMoveTop(SequenceBase sequenceBase)
    {
        isSkippingEnable = false;
        Sequence_move_top seqMoveTop = sequenceBase as Sequence_move_top;
        foreach (int unitId in seqMoveTop.unitIDs)
        {
            ObjectMS ObjMS = ObjectMS_Manager.GetId_forObject(unitId);
            UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(ObjMS.positionInt);
            StartCoroutine(unitContainer.MoveTopAnimation());
        }
        yield return new WaitForSeconds(0.5f);

        foreach (int unitId in seqMoveTop.unitIDs)
        {
            // StopSequence and both skip routines repeat this offset of 3. All four must agree, or
            // a skipped move and a played move would leave units in different places.
            int nextUnitId = unitId - 3;
            ObjectMS_Manager.SwitchPosition(unitId, nextUnitId);
            ObjectMS ObjMS = ObjectMS_Manager.GetId_forObject(nextUnitId);
            UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(ObjMS.positionInt);
            unitContainer.MoveTopExecute();
        }

        instance.StartCoroutine(instance.MoveTopFinished());

        yield return null;
    }

    private IEnumerator MoveTopFinished()
    {
        Debug.Log("End MoveTopFinish");
        previousSequenceBase = BattleSequenceManager.DequeueSequenceBase();

        StartCoroutine(StartSequence());

        yield return null;
    }

    /// <summary>
    /// Starts the visible destroy effect in its own coroutine. It then loads an effect of the same
    /// name again only to read its Xffect LifeTime, and waits that long plus 0.34 s so the next
    /// sequence starts after the explosion's lifetime.
    /// </summary>
    public IEnumerator RunDead(SequenceBase sequenceBase)
    {
        isSkippingEnable = false;
        Sequence_dead deadSequence = sequenceBase as Sequence_dead;

        instance.StartCoroutine(instance.PlayDestroyAnimation(ObjectMS_Manager.GetId_forObject(deadSequence.unitID)));
        IDictionary statusName = ObjectMS_Manager.GetId_forObject(deadSequence.unitID).getStatusFileName();
        string fileName = "dead_earth";

        //[Tag6]
        if(BattleSceneScript.instance._fieldType != null)
        {
            // When set, _fieldType must parse as an integer: values up to 1 choose the dead_earth
            // entry and larger values choose dead_space. For example, "2" picks dead_space, and a
            // null field type picks dead_earth.
            fileName = (string)statusName[int.Parse(BattleSceneScript.instance._fieldType) <= 1 ? "dead_earth" : "dead_space"];
        }
        else
        {
            fileName = (string)statusName["dead_earth"];
        }
        // If the load returns null, the lifetime wait is skipped and only the 0.34 s pause
        // remains.
        GameObject effectObject = AssetManager.AssetBundleLoad(fileName) as GameObject;
        if (null != effectObject)
        {
            GameObject effectGameObject = GameObject.Instantiate(effectObject) as GameObject;
            float waitTime = effectGameObject.GetComponentInChildren<Xft.XffectComponent>().LifeTime;
            // The copy is deactivated at once; it exists only so its lifetime can be read.
            effectGameObject.SetActive(false);
            yield return new WaitForSeconds(waitTime);
        }
        yield return new WaitForSeconds(0.34f);

        _playerCameraAnimationEvent.AllEventReset();
        _enemyCameraAnimationEvent.AllEventReset();

        previousSequenceBase = BattleSequenceManager.DequeueSequenceBase();

        StartCoroutine(StartSequence());
        
        GameObject.Destroy(effectObject);
        effectObject = null;
    }

    /// <summary>
    /// Ends the chain: unlike the other handlers, it neither dequeues nor restarts StartSequence.
    /// end_flag 1 shows YOULOSE, 2 shows YOUWIN and 3 shows DRAW, with BGM only for 1 and 2.
    /// end_flag must be one of these three because endObject is dereferenced afterwards.
    /// </summary>
    public IEnumerator RunEnd(SequenceBase sequenceBase)
    {
        isSkippingEnable = false;
        _skipAll.SetActive(false);
        Sequence_end seqEnd = sequenceBase as Sequence_end;
        StopCoroutine(StartSequence());
        SoundManager.stopBGM();
        yield return new WaitForSeconds(0.5f);

        GameObject endObject = null;
        
        if (seqEnd.end_flag == 1)
        {   
            SoundManager.setBGMtoPlay("AW2_JGL03", 1, true);
            endObject = GameObject.Instantiate(Resources.Load(YOULOSE_PATH)) as GameObject;
            endObject.GetComponent<BattleEndScriptVuew>().init(BattleSceneScript.instance._url);

        }
        else if(seqEnd.end_flag == 2)
        {
            SoundManager.setBGMtoPlay("AW2_JGL02", 1, true);
            endObject = GameObject.Instantiate(Resources.Load(YOUWIN_PATH)) as GameObject;
            endObject.GetComponent<BattleEndScriptVuew>().init(BattleSceneScript.instance._url);
        }else if(seqEnd.end_flag == 3)
        {
            endObject = GameObject.Instantiate(Resources.Load(DRAW_PATH)) as GameObject;
            endObject.GetComponent<BattleEndScriptVuew>().init(BattleSceneScript.instance._url);
        }


        endObject.transform.localPosition = Vector3.zero;
        // Scales the result window by the local scale of the 2D camera's parent.
        endObject.transform.localScale = BattleSequenceManager._instance.Camera2D.transform.parent.localScale;

        yield return null;
    }

    /// <summary>
    /// Dispatcher for the chain. It polls once per frame until the preloader reports the current
    /// Index ready, then peeks at the head (it never dequeues) and starts the matching handler by
    /// method name. Starting by name lets StopSequence stop a running handler by name. An empty
    /// queue or an unrecognised type starts nothing, which halts the chain.
    /// </summary>
    public static IEnumerator StartSequence()
    {
        Debug.Log("===== StartSequence wait Start =====");
        Debug.Log("Index is" + BattleSequenceManager.Index);
        while (! ObjectPreLoadManager.isSequenceReadyCheck(BattleSequenceManager.Index))
        {
            yield return null;
        }
        Debug.Log("===== StartSequence wait End =====");

        if (BattleSequenceManager.hasSequenceBase())
        {
            SequenceBase seqBase = BattleSequenceManager.PeekSequenceBase();
            Debug.Log(seqBase.type.ToString());
            
            if (seqBase.type == "before_skill")
            {
                instance.StartCoroutine("RunBeforeSkill", seqBase);
            }
            else if (seqBase.type == "attack_skill")
            {                
                instance.StartCoroutine("RunAttackSkill", seqBase);
            }
            else if (seqBase.type == "attack")
            {
                instance.StartCoroutine("RunAttack", seqBase);
            }
            else if(seqBase.type == "dead")
            {
                instance.StartCoroutine("RunDead", seqBase);
            }
            else if(seqBase.type == "end")
            {
                instance.StartCoroutine("RunEnd", seqBase);
            }
            else if(seqBase.type == "move_top")
            {
                instance.StartCoroutine("RunMoveTop", seqBase);
            }
            else if(seqBase.type == "turn")
            {
                instance.StartCoroutine("RunTurn", seqBase);
            }
            else if (seqBase.type == "icon")
            {
                instance.StartCoroutine("RunIcon", seqBase);
            }
            else if (seqBase.type == "icon_end")
            {
                instance.StartCoroutine("RunIconEnd", seqBase);
            }
        }
        
        yield return null;
    }

    /// <summary>
    /// Abandons the head sequence mid-animation and applies its outcome without animation. For
    /// before_skill it adds the status directly; for attack it stops both coroutines, resets the
    /// hooks and the 3D animation, and writes damage silently; for move_top it performs the swaps.
    /// Every unit is then sent back and the head is dequeued. It does not restart StartSequence.
    /// </summary>
    public static IEnumerator StopSequence()
    {
        if (BattleSequenceManager.hasSequenceBase())
        {
            instance.StopCoroutine(StartSequence());
            
            SequenceBase sequenceBase = BattleSequenceManager.PeekSequenceBase();
            if (sequenceBase.type == "before_skill")
            {
                Sequence_before_skill seqBeforeSkill = sequenceBase as Sequence_before_skill;
                instance.StopCoroutine("RunBeforeSkill");
                Camera2D_Manager.CancelDisplayBeforeSkill();
                
                ObjectMS beforeSkillObjMS = ObjectMS_Manager.GetId_forObject(seqBeforeSkill.unitID);
                
                List<ObjectMS> objMSList = ObjectMS_Manager.GetId_param0ForObjects(seqBeforeSkill.unitID_target);
                
                Camera2D_Manager.AddStatusWithoutAnimation(objMSList, seqBeforeSkill.skil_effect_1, seqBeforeSkill.status);
                
                for( int i = 0 ; i < objMSList.Count; i++)
                {
                    objMSList[i] = null;
                }
                objMSList.Clear();
                objMSList = null;
            }
            else if (sequenceBase.type == "attack_skill")
            {
                instance.StopCoroutine("RunAttackSkill");
                Camera2D_Manager.CancelDisplayBeforeSkill();
            }
            else if (sequenceBase.type == "attack")
            {
                Sequence_attack seq_attack = sequenceBase as Sequence_attack;
                instance.StopCoroutine("AttackFinished");
                instance.StopCoroutine("RunAttack");
                instance._playerCameraAnimationEvent.AllEventReset();
                instance._enemyCameraAnimationEvent.AllEventReset();
                Camera3D_Manager.instance.CancelAnimation();
                
                // Each target position must be a key in damage_value here, because the value is
                // read through the indexer rather than checked first.
                foreach (ObjectMS targetMobileSuit in ObjectMS_Manager.GetId_forObjects(seq_attack.unitID_target))
                {
                    UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(targetMobileSuit.positionInt);
                    unitContainer.SetDamagePointWithoutShowing((float)seq_attack.damage_value[targetMobileSuit.positionInt]);
                }
                StopTransparentCameraAnimation();
            }
            else if(sequenceBase.type == "dead")
            {
                Sequence_dead seqDead = (Sequence_dead)sequenceBase;
            }
            else if(sequenceBase.type == "end")
            {
                Sequence_end seqEnd = sequenceBase as Sequence_end;
            }
            else if(sequenceBase.type == "move_top")
            {
                Sequence_move_top seqMoveTop = sequenceBase as Sequence_move_top;
                foreach (int unitId in seqMoveTop.unitIDs)
                {
                    int nextUnitId = unitId - 3;
                    ObjectMS_Manager.SwitchPosition(unitId, nextUnitId);
                    ObjectMS ObjMS = ObjectMS_Manager.GetId_forObject(nextUnitId);
                    UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(ObjMS.positionInt);
                    unitContainer.MoveTopExecute();
                }

            }
            foreach (ObjectMS mobileSuitObject in ObjectMS_Manager.GetObjectList())
            {
                UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(mobileSuitObject.positionInt);
                unitContainer.BackMobileSuit();
            }
            
            BattleSequenceManager.DequeueSequenceBase();
        }
        
        yield return null;
    }

    /// <summary>
    /// Fast-forwards to the next attack_skill or end entry, or to the _skip index, and returns at
    /// once if already there. Otherwise it starts the skip tween, waits half its length and
    /// abandons the current entry through StopSequence. It then applies each following attack's
    /// damage, each dead unit and each move_top swap directly while dequeuing; other entry types
    /// are dequeued with no effect.
    /// </summary>
    public static IEnumerator NextAttackSkillSeachAndCalcSequence()
    {
        SequenceBase seqBase = BattleSequenceManager.PeekSequenceBase();
        if (BattleSequenceManager.Index >= BattleSceneScript.instance._skip || seqBase.type == "attack_skill" || seqBase.type == "end")
        {
            Debug.LogError(string.Format("index:{0}, type:{1}", BattleSequenceManager.Index, seqBase.type));
            yield break;

        }
        isSkippingEnable = false;
        instance.PlaySkipAnimation();
        yield return new WaitForSeconds(instance.skipGradiation.duration / 2.0f);
        yield return instance.StartCoroutine(StopSequence());
        SequenceBase previousSequenceBase = null;
        while (true)
        {
            seqBase = BattleSequenceManager.PeekSequenceBase();
            // The stop test runs before dequeuing, so the attack_skill or end entry that stops the
            // loop stays at the head and is played normally by the restarted dispatcher.
            if (BattleSequenceManager.Index >= BattleSceneScript.instance._skip || seqBase.type == "attack_skill" || seqBase.type == "end")
            {
                Debug.LogError(string.Format("index:{0}, type:{1}", BattleSequenceManager.Index, seqBase.type));
                break;
            }

            if (seqBase.type == "attack")
            {
                Sequence_attack seq_attack = (Sequence_attack)seqBase;

                foreach (int position in seq_attack.unitID_target)
                {
                    ObjectMS attackObjMS = ObjectMS_Manager.GetId_forObject(position);
                    UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(attackObjMS.positionInt);
                    // Damage is written to the container of the target found by position;
                    // damage_value needs a key for every listed target.
                    unitContainer.SetDamagePointWithoutShowing((float)seq_attack.damage_value[position]);
                }
            }
            else if (seqBase.type == "dead")
            {
                Sequence_dead deadSequence = (Sequence_dead)seqBase;
                ObjectMS deadObjMS = ObjectMS_Manager.GetId_forObject(deadSequence.unitID);
                UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(deadObjMS.positionInt);
                unitContainer.DeadContainer();
            }
            else if (seqBase.type == "move_top")
            {
                Sequence_move_top seqMoveTop = (Sequence_move_top)seqBase;
                foreach (int unitId in seqMoveTop.unitIDs)
                {
                    int nextUnitId = unitId - 3;
                    ObjectMS_Manager.SwitchPosition(unitId, nextUnitId);
                    ObjectMS ObjMS = ObjectMS_Manager.GetId_forObject(nextUnitId);
                    UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(ObjMS.positionInt);
                    unitContainer.MoveTopExecute();
                }

            }

            previousSequenceBase = BattleSequenceManager.DequeueSequenceBase();
        }

        // The preloader is told the reached Index before the dispatcher restarts, because
        // StartSequence waits on isSequenceReadyCheck for that same Index.
        ObjectPreLoadManager.SkipSequence(BattleSequenceManager.Index);

        yield return new WaitForSeconds(instance.skipGradiation.duration / 2.0f);
        instance.StartCoroutine(StartSequence());
        yield return null;
    }
    

    /// <summary>
    /// Same catch-up as the per-attack skip, but it stops only at the _skip index. Any attack_skill
    /// or end entry before that index is dequeued without playing, and before_skill entries are
    /// dequeued with no effect. Here the preloader is told after the second half-wait, the reverse
    /// of NextAttackSkillSeachAndCalcSequence.
    /// </summary>
    public static IEnumerator SkipAllSeachAndCalcSequence()
    {
        SequenceBase seqBase = BattleSequenceManager.PeekSequenceBase();
        if (BattleSequenceManager.Index >= BattleSceneScript.instance._skip)
        {
            Debug.LogError(string.Format("index:{0}, type:{1}", BattleSequenceManager.Index, seqBase.type));
            yield break;
        }
        instance.StopCoroutine(NextAttackSkillSeachAndCalcSequence());

        isAllSkippingEnable = false;
        isSkippingEnable = false;

        instance.PlaySkipAnimation();
        yield return new WaitForSeconds(instance.skipGradiation.duration / 2.0f); 
        yield return instance.StartCoroutine(StopSequence());


        while (true)
        {
            seqBase = BattleSequenceManager.PeekSequenceBase();
            if (BattleSequenceManager.Index >= BattleSceneScript.instance._skip)
            {
                Debug.Log(string.Format("index:{0}, type:{1}", BattleSequenceManager.Index, seqBase.type));
                break;
            }
            if (seqBase.type == "before_skill")
            {
                Sequence_before_skill seqBeforeSkill = (Sequence_before_skill)seqBase;
            }
            else if (seqBase.type == "attack")
            {
                Sequence_attack seq_attack = (Sequence_attack)seqBase;

                foreach (int position in seq_attack.unitID_target)
                {
                    ObjectMS attackObjMS = ObjectMS_Manager.GetId_forObject(position);
                    UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(attackObjMS.positionInt);
                    unitContainer.SetDamagePointWithoutShowing((float)seq_attack.damage_value[position]);
                }
            }
            else if (seqBase.type == "dead")
            {
                Sequence_dead deadSequence = (Sequence_dead)seqBase;
                ObjectMS deadObjMS = ObjectMS_Manager.GetId_forObject(deadSequence.unitID);
                UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(deadObjMS.positionInt);
                unitContainer.DeadContainer();
            }
            else if(seqBase.type == "move_top")
            {
                Sequence_move_top seqMoveTop = (Sequence_move_top)seqBase;
                foreach (int unitId in seqMoveTop.unitIDs)
                {
                    int nextUnitId = unitId - 3;
                    ObjectMS_Manager.SwitchPosition(unitId, nextUnitId);
                    ObjectMS ObjMS = ObjectMS_Manager.GetId_forObject(nextUnitId);
                    UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(ObjMS.positionInt);
                    unitContainer.MoveTopExecute();
                }

            }
            instance.previousSequenceBase = BattleSequenceManager.DequeueSequenceBase();

        }

        yield return new WaitForSeconds(instance.skipGradiation.duration / 2.0f);
        ObjectPreLoadManager.SkipSequence(BattleSequenceManager.Index);
        instance.StartCoroutine(StartSequence());
    }

    /// <summary>
    /// Rewinds the tween to its beginning before playing, so each skip shows the full transition.
    /// </summary>
    void PlaySkipAnimation()
    {
        skipGradiation.enabled = true;
        skipGradiation.ResetToBeginning();
        skipGradiation.Play();
    }

	/// <summary>
	/// Waits out the three-second opening and removes the BATTLE START object. It then enables
	/// skip-all and seeds previousSequenceBase with the queue head so RunAttack's type check has a
	/// value, and finally starts the first dispatch.
	/// </summary>
	public IEnumerator OnStartedAnimation()
	{
		yield return new WaitForSeconds(3.0f); //バトル画面開始時のアニメーション時間
		Destroy(battleStartGameObject);
        isAllSkippingEnable = true;
        previousSequenceBase = BattleSequenceManager.PeekSequenceBase();
		StartCoroutine(StartSequence());
	}

    /// <summary>
    /// Static so that AttackFinished and StopSequence can share it; the instance must already be
    /// assigned. The side flag is set before the Motion state is played.
    /// </summary>
    public static void PlayTransparentCameraAnimation(bool isFriend)
    {
        Animator tCamAnimator = instance.transparentCameraTexture.GetComponent<Animator>();
        tCamAnimator.SetBool("isFriend", isFriend);
        tCamAnimator.Play("Motion");
    }

    /// <summary>
    /// Returns the animator to Idle and moves the texture to a fixed position.
    /// </summary>
    public static void StopTransparentCameraAnimation()
    {
        Animator tCamAnimator = instance.transparentCameraTexture.GetComponent<Animator>();
        tCamAnimator.Play("Idle");
        instance.transparentCameraTexture.transform.position = new Vector3(-1500, -800, 0);
    }

    /// <summary>
    /// Opens the shutter, shows BATTLE START and starts OnStartedAnimation by name. In this class,
    /// that is the only path that starts the first dispatch.
    /// </summary>
    public void PlayBattleStartAnimation()
    {
		// シャター（画面フェードイン）演出
		Animator shutterAnimator = shutterGameObject.GetComponent<Animator>();
		shutterAnimator.SetTrigger("isItOpen");
		
		// BATTLE START! 演出
		battleStartGameObject.SetActive(true);
		
		StartCoroutine("OnStartedAnimation");
    }
    
    /// <summary>
    /// Fires the same isItOpen trigger that PlayBattleStartAnimation uses.
    /// </summary>
    public void PlayBattleCompleteAnimation()
    {
		// シャター（画面フェードアウト）演出
		Animator shutterAnimator = shutterGameObject.GetComponent<Animator>();
		shutterAnimator.SetTrigger("isItOpen");
    }

    /// <summary>
    /// The trailing 0.5 s wait only delays the end of this coroutine; RunAttack does not yield on
    /// it.
    /// </summary>
    public static IEnumerator PlayStartActionAnimation(ObjectMS mobileSuit)
    {
        UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(mobileSuit.positionInt);
        unitContainer.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// スキル演出を行う
    /// </summary>
    /// <returns>The skill effect.</returns>
    /// <param name="sequence">Sequence.</param>
    IEnumerator AttackSkillEffect(Sequence_attack sequence)
    {
        // For the two atk_up_my variants, the effect is shown only if at least one target's
        // damage_value is negative. For example, {4: 0, 5: -0.2} shows it and {4: 0} does not.
        // Player-dictionary effects go to the container for sequence.unitID and enemy-dictionary
        // effects go to each target; names in neither dictionary do nothing.
        string skillEffectName = sequence.skil_effect_name;
        if (skillEffectName.Equals("atk_up_my_no_damage") || skillEffectName.Equals("atk_up_my"))
        {
            bool is_damage = false;
            foreach (int position in sequence.unitID_target)
            {
                if (sequence.damage_value[position] < 0)
                {
                    is_damage = true;
                    break;
                }
            }
            if (is_damage == false)
            {
                yield break;
            }
        }
        if (playerSkillDictionary.ContainsKey(skillEffectName))
        {
            string skillName = playerSkillDictionary[skillEffectName];
            UnitContainer targetContainer = UnitContainerController.ReturnUnitContainer(sequence.unitID);
            StartCoroutine(targetContainer.SetSkillEffect(skillName));
        }
        else if (enemySkillDictionary.ContainsKey(skillEffectName))
        {
            string skillName = enemySkillDictionary[skillEffectName];
            foreach (int unitID in sequence.unitID_target)
            {
                UnitContainer targetContainer = UnitContainerController.ReturnUnitContainer(unitID);
                StartCoroutine(targetContainer.SetSkillEffect(skillName));
            }
        }
        yield return null;
    }
    IEnumerator AttackAfterSkillEffect(Sequence_attack sequence)
    {

        // Applies the lasting status after the hits, and status_name takes priority. If
        // status_name is empty, the atk_up_my variants fall back to skil_effect_name under the
        // same negative-damage rule as AttackSkillEffect. The resolved name goes through the same
        // dictionaries and targets, and SetSkill receives a one-element list.
        string skillEffectName = sequence.status_name;
        if (skillEffectName.Length <= 0)
        {
            if (sequence.skil_effect_name.Equals("atk_up_my_no_damage") || sequence.skil_effect_name.Equals("atk_up_my"))
            {
                foreach (int position in sequence.unitID_target)
                {
                    if (sequence.damage_value[position] < 0)
                    {
                        skillEffectName = sequence.skil_effect_name;
                        break;
                    }
                }
            }
        }
        if (!string.IsNullOrEmpty(skillEffectName))
        {
            if (playerSkillDictionary.ContainsKey(skillEffectName))
            {

                string skillName = playerSkillDictionary[skillEffectName];
                UnitContainer targetContainer = UnitContainerController.ReturnUnitContainer(sequence.unitID);
                string[] strList = { skillName };
                StartCoroutine(targetContainer.SetSkill(skillName, strList));
            }
            else if (enemySkillDictionary.ContainsKey(skillEffectName))
            {
                string skillName = enemySkillDictionary[skillEffectName];
                foreach (int unitID in sequence.unitID_target)
                {
                    UnitContainer targetContainer = UnitContainerController.ReturnUnitContainer(unitID);
                    string[] strList = { skillName };
                    StartCoroutine(targetContainer.SetSkill(skillName, strList));
                }
            }
        }

        yield return null;

    }

    public IEnumerator PlayExplosionAnimation(ObjectMS attackMobileSuit, ObjectMS defenseMobileSuit, float damagePoint)
    {
        UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(defenseMobileSuit.positionInt);
        IDictionary statusFileName = attackMobileSuit.getStatusFileName();

        // A hit counts as a miss when |damagePoint| × max_hp is zero or less. Damage 0 or a max_hp
        // of 0 shows the miss sprite and loads nothing, while -0.2 against a max_hp of 1000 gives
        // 200 and proceeds.
        if( Math.Abs(damagePoint) * defenseMobileSuit.max_hp <= 0 )
        {
            unitContainer.StartCoroutine(unitContainer.ShowMissSprite());
            yield break;
        }
        // The damage number and the hit sound run inside the load callback before the status
        // check, so they appear even when the effect fails to load; only the particle object is
        // skipped then. A loaded effect is parented to the defender's explosion anchor at zero
        // offset and unit scale, and destroyed after 2 s.
        Action<object, ConnectResponceInfo> callbackExplosionDownload = (downloadObject, info) =>
        {
            // this is explosion sound.
            unitContainer.SetDamagePoint(damagePoint);
            SoundManager.playSE(GetStatusToSefileName(SEType.HIT, attackMobileSuit.attack_se));
            if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
            {
                Debug.LogError("---------- LoadMetaData_CallBack error ----------");
                Debug.LogError("    statusCode:" + info.statusCode);
                Debug.LogError("    infoText:" + info.infoText);
                return;
            }
            GameObject unitAttackHitPrefab = (GameObject)downloadObject;
            GameObject explosionObject = (GameObject)Instantiate(unitAttackHitPrefab);
            explosionObject.transform.parent = unitContainer.explosionGameObject.transform;
            explosionObject.transform.localPosition = Vector3.zero;
            explosionObject.transform.localScale = Vector3.one;
            GameObject.Destroy(explosionObject, 2.0f);
            explosionObject = null;
        };

        // The effect name comes from the attacker's attack_hit entry, while the damage is shown on
        // the defender's container.
        AssetManager.LoadCacheOrDownLoadObject((string)statusFileName["attack_hit"], AssetManager.AssetBundleNameToVersion((string)statusFileName["attack_hit"]), typeof(GameObject), callbackExplosionDownload, null,
                    null, "Dummy/Battle/effect_dummy");
        // Returns right after starting the load, so AttackFinished's yield on this coroutine does
        // not wait for the effect to appear.
        yield return null;
    }

    public IEnumerator PlayDestroyAnimation(ObjectMS mobileSuit)
    {
        UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(mobileSuit.positionInt); 
        IDictionary statusFileName = mobileSuit.getStatusFileName();
        // Same callback pattern as PlayExplosionAnimation. Marking the container dead, the exp_m
        // sound and the background shake happen even if the load fails, and a loaded effect lives
        // 3 s.
        Action<object, ConnectResponceInfo> callbackDestroyDownload = (downloadObject, info) =>
        {
            unitContainer.DeadContainer();
            SoundManager.playSE("exp_m");
            _bgShakeSkill.Play("bg_shake_skill");
            if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
        {
            Debug.LogError("---------- LoadMetaData_CallBack error ----------");
            Debug.LogError("    statusCode:" + info.statusCode);
            Debug.LogError("    infoText:" + info.infoText);
            return;
        }
        GameObject unitAttackHitPrefab = (GameObject)downloadObject;
        GameObject explosionObject = (GameObject)Instantiate(unitAttackHitPrefab);
        explosionObject.transform.parent = unitContainer.explosionGameObject.transform;
        explosionObject.transform.localPosition = Vector3.zero;
        explosionObject.transform.localScale = Vector3.one;
        GameObject.Destroy(explosionObject, 3.0f);
        explosionObject = null;
        };
        string fileName = "dead_earth";

        //[Tag6]
        if(BattleSceneScript.instance._fieldType != null)
        {
            // Uses the same earth-or-space rule as RunDead, read from the destroyed unit's own
            // status file names.
            fileName = (string)statusFileName[int.Parse(BattleSceneScript.instance._fieldType) <= 1 ? "dead_earth" : "dead_space"];
        }
        else
        {
            fileName = (string)statusFileName["dead_earth"];
        }
        AssetManager.LoadCacheOrDownLoadObject(fileName, AssetManager.AssetBundleNameToVersion(fileName), typeof(GameObject), callbackDestroyDownload, null,
            null, "Dummy/Battle/effect_dummy");

        yield return null;
    }
}
