/*
 * Plays back the battle's queue of sequences as timed visual and sound effects. StartSequence
 * looks at the head of BattleSequenceManager's queue each frame without removing it. It maps the
 * type string to one of the Run* coroutines through CoroutineNameDic, starts that coroutine by
 * name and waits for it. The Run* coroutines dequeue their own sequence, except RunEnd, which ends
 * everything with StopAllCoroutines. When defense skills follow an attack, its damage display is
 * held back and RunDefenseSkill shows it after the last one. StopSequence and the two skip
 * routines stop the running coroutine and apply the results of skipped sequences without animation
 * while the skip tween plays, then restart the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Evmelio.Manager.Battle;
using Evmelio.Common;
using Evmelio.Controller;
using Evmelio.Controller.Battle;
using String = System.String;

namespace Evmelio.Manager.Battle
{
	using Evmelio.DataModel.Battle;
	/// <summary>
	/// Other classes reach this through the Instance of its singleton base. Its coroutines all run
	/// on this one MonoBehaviour, so StopAllCoroutines in RunEnd or PlayBattleStartAnimation ends
	/// the sequence loop and every effect started here. Coroutines started on a UnitContainer, such
	/// as the miss sprite in PlayDefenseAnimation, belong to that container and keep running.
	/// </summary>
	public class DisplayManager : SingletonMonoBehaviour<DisplayManager>
	{
        /// <summary>
        /// Only the full, unshortened path of RunAttack sets this true. RunTurn, the three skill
        /// coroutines, RunMoveTop, RunDead, RunEnd and both skip routines clear it. RunRecovery,
        /// RunIcon and RunIconEnd leave it unchanged.
        /// </summary>
        public bool isSkippingEnable;
        /// <summary>
        /// AchievementEffectDone sets this true when it starts the sequence loop, and
        /// SkipAllSeachAndCalcSequence clears it once it actually begins skipping.
        /// </summary>
        public bool isAllSkippingEnable;
        /// <summary>
        /// Used in three ways: as the seconds RunBeforeSkill waits at its end, as the base scale
        /// given to a unit container whose isMA flag is false after a move, and as the factor that
        /// shrinks the dodge distance in DefenseSkillEffect.
        /// </summary>
        public const float VALUE_MA_SCALE = 0.6f;

        /// <summary>
        /// Resources paths of the result window prefabs. RunEnd picks one from end_flag: 1 loads
        /// this one, 2 loads YOUWIN_PATH and 3 loads DRAW_PATH.
        /// </summary>
        private const string YOULOSE_PATH = "Prefabs/Battle/Window/YOULOSE";
        private const string YOUWIN_PATH = "Prefabs/Battle/Window/YOUWIN";
        private const string DRAW_PATH = "Prefabs/Battle/Window/DRAW";
        /// <summary>
        /// Maps skill effect names to the effect file names that are played on the acting unit's
        /// own container. Several aliases collapse to one file: "atk_up", "atk_up_my" and
        /// "atk_up_my_no_damage" all map to "attack_up". AttackSkillEffect and
        /// AttackAfterSkillEffect check this dictionary before EnemySkillDictionary.
        /// </summary>
        public static readonly Dictionary<string, string> PlayerSkillDictionary = new Dictionary<string, string>()
		{
			{"def_up","def_up"},
			{"speedup","speedup"},
			{"atk_up","attack_up"},
			{"atk_up_my","attack_up"},
			{"atk_up_my_no_damage","attack_up"},
			{"speed_up","speedup"},
			{"attack_up","attack_up"},
		};

        /// <summary>
        /// Maps skill effect names to file names that are played on each target container instead
        /// of the actor's. Names missing from both dictionaries produce no effect. Aliases such as
        /// "def_down_short", "def_down_long" and "mist_all_eff" all resolve to "def_down".
        /// </summary>
        public static readonly Dictionary<string, string> EnemySkillDictionary = new Dictionary<string, string>()
		{
			{"stun","stun"},
		    {"break_shield","break_shield"},			
			{"shield","shield"},
		    {"avoid","avoid"},
			{"def_down_short","def_down"},
			{"def_down_fly","def_down"},
			{"def_down_long","def_down"},
			{"attack_down","attack_down"},
			{"sentence","sentence"},
			{"silence","silence"},
			{"def_down","def_down"},
			{"scope1_bef","direct_bef_bg"},
			{"direct_bef_bg","direct_bef_bg"},
			{"atk_down","attack_down"},
			{"mist_all_eff","def_down"},
			{"speeddown","speeddown"},
			{"charm","charm"},
			{"ma_stun","ma_stun"},
			{"heat","heat"},
			{"blind","blind"},
			{"fear","fear"},
			{"berserk","berserk"},
			{"slip_damage","slip_damage"},
			{"ma_silence","ma_silence"},
			{"weakness","weakness"},
		};

        /// <summary>
        /// Selects which table GetStatusToSefileName reads. BATTLE, HIT and SKILL use the position
        /// in an array, and SE looks up a key in a dictionary.
        /// </summary>
        public enum SEType : byte
        {
            BATTLE,
            HIT,
            SKILL,
            SE,
        };

        /// <summary>
        /// Index 0 is the empty string. The index comes from an MSObject's attackSe and is played
        /// when the weapon starts firing. HIT_SE_INFO uses the same index, so the two arrays are
        /// parallel: attackSe 10 gives "bazooka" here and "hit_real_shot" there. The array has 22
        /// entries, so valid indices are 0 to 21.
        /// </summary>
        private static readonly string[] BATTLE_SE_INFO = new String[] { string.Empty,"beam_riful","beam_riful_gundam","beam_riful_z",
            "vulcan_real_roop","machinegun","machinegun_zeon_roop","machinegun_zeon","vulcan_real_roop",
            "vulcan_real","bazooka","bazooka_zeon","beam_spray","saber_on","ax_on","naginata","mega_general","funnel","finfunnel","missile_1",
            "missile_3","cannon_180"};

        /// <summary>
        /// Hit sound for each attackSe value, read by ApplyAttackResult for every target that takes
        /// a non-zero value. It must keep the same length and order as BATTLE_SE_INFO.
        /// </summary>
        private static readonly string[] HIT_SE_INFO = new String[] { string.Empty,"hit_beam","hit_beam","hit_beam",
            "hit_real_shot","hit_real_shot","hit_real_shot","hit_real_shot",
            "hit_real_shot","hit_real_shot","hit_real_shot","hit_real_shot","hit_beam","hit_saber_1","hit_ax_1",
            "hit_impact","hit_mega_large","hit_beam","hit_beam","hit_real_shot",
            "hit_real_shot","hit_real_shot"};

        /// <summary>
        /// Indexed by skil_sound_type in RunAttackSkill and RunDefenseSkill. Index 1 is "blow_1",
        /// index 2 is "new_type", and anything outside 0 to 2 logs an error and returns empty.
        /// </summary>
        private static readonly string[] SKILL_SE_INFO = new String[] { string.Empty,"blow_1","new_type" };

        /// <summary>
        /// Looked up by key for SEType.SE, as with skil_se in RunBeforeSkill. A key that is not
        /// listed returns an empty string without logging anything, unlike the array tables.
        /// </summary>
        private static readonly Dictionary<int, string> SE_INFO = new Dictionary<int, string>()
		{
			{8016,"exp_m"},
			{8020,"effect_down"},
			{8021,"effect_up"},
		};

        private List<UnityEngine.GameObject> _playerObject;
        private List<UnityEngine.GameObject> _enemyObject;

        Evmelio.DataModel.Battle.SequenceBase currentSequenceBase;
        /// <summary>
        /// Set to each sequence as it is dequeued, and by AchievementEffectDone to the queue head
        /// when the loop starts.
        /// </summary>
        Evmelio.DataModel.Battle.SequenceBase previousSequenceBase;
        /// <summary>
        /// The attack whose damage display was put off because a defense skill sequence came next.
        /// RunDefenseSkill passes it to ApplyAttackResult once no further defense skill follows.
        /// </summary>
        Evmelio.DataModel.Battle.SequenceAttackBase _previousAttackSequence;
        /// <summary>
        /// Counts attack skills in a row from the same position id. The count starts over at 0 when
        /// the acting position changes, and it only grows while
        /// BattleSequenceManager.ShortenMaxSequences is above 0.
        /// </summary>
        int _shortenedSequenceCount;
        int _shortenPositionId;
        /// <summary>
        /// Once set by RunAttackSkill, this makes RunDefenseSkill skip its display and makes
        /// RunAttack skip all 3D and animation work. ApplyAttackResult also uses shorter waits. It
        /// is cleared only when an attack skill comes from a different position.
        /// </summary>
        bool _isShortenEnabled;
        /// <summary>
        /// Hit effect template filled by the download callback in LoadAttackHitEffect and copied
        /// for each damaged target by PlayExplosionAnimation. ApplyAttackResult sets it back to
        /// null at its end, so each attack loads its own effect.
        /// </summary>
        UnityEngine.GameObject _srcExplosionEffect;
        /// <summary>
        /// Seconds that AttackFinished waits before it ends the attack. RunAttack's full path sets
        /// it to 0, and each onExtendTime camera event adds its extension time.
        /// </summary>
        float attackFinishedDelay;
        /// <summary>
        /// Handle of the StartSequence loop when it was started by AchievementEffectDone or a skip
        /// routine. StopSequence uses it to stop the loop before it finishes the current sequence.
        /// </summary>
        Coroutine _sequenceCoroutine;

        /// <summary>
        /// Keyed by the hash code of the sequence type string. GetCoroutineNameBySequence hashes
        /// seqBase.type the same way. The values are method names given to StartCoroutine(string,
        /// object), so each must match a coroutine method here that takes one argument. Types not
        /// listed get no coroutine.
        /// </summary>
        private static readonly Dictionary<Int32, String> CoroutineNameDic = new Dictionary<Int32, String>
		{
            {"before_skill".GetHashCode(), "RunBeforeSkill"},
            {"attack_skill".GetHashCode(), "RunAttackSkill"},
            {"defense_skill".GetHashCode(), "RunDefenseSkill"},
            {"attack".GetHashCode(), "RunAttack"},
            {"recovery".GetHashCode(), "RunRecovery"},
            {"dead".GetHashCode(), "RunDead"},
            {"end".GetHashCode(), "RunEnd"},
            {"move_top".GetHashCode(), "RunMoveTop"},
            {"turn".GetHashCode(), "RunTurn"},
            {"icon".GetHashCode(), "RunIcon"},
            {"icon_end".GetHashCode(), "RunIconEnd"},
		};

        #region Sequence
        /// <summary>
        /// Shows the turn banner for 2 seconds. Turn 2 sets the label "02" and turn 3 sets "last".
        /// Any other turn number leaves whatever label the container already has.
        /// </summary>
        public System.Collections.IEnumerator RunTurn(Evmelio.DataModel.Battle.SequenceBase sequenceBase)
        {
            isSkippingEnable = false;
            var sequenceTurn = sequenceBase as Sequence_turn;
            if (sequenceTurn.turn == 2)
            {
                BattleController.Instance.turnContainer.ChangeTurnNum("02");
            }
            if (sequenceTurn.turn == 3)
            {
                BattleController.Instance.turnContainer.ChangeTurnNum("last");
            }
            BattleController.Instance.turnContainer.gameObject.SetActive(true);
            yield return new WaitForSeconds(2.0f);
            BattleController.Instance.turnContainer.gameObject.SetActive(false);
            previousSequenceBase = BattleSequenceManager.Instance.DequeueSequenceBase();
        }
        
        #region 技発動演出系
        /// <summary>
        /// Pre-battle skill: the user comes to the front, shows its skill name, then goes back. If
        /// skil_effect_1 is set, the effect, status icon and sound are applied to the targets.
        /// Total time is 0.34 + 1.36 + 0.6 = 2.3 seconds.
        /// </summary>
        public IEnumerator RunBeforeSkill(Evmelio.DataModel.Battle.SequenceBase sequenceBase)
        {
            isSkippingEnable = false;
            Sequence_before_skill beforeSkillSequence = sequenceBase as Sequence_before_skill;
            MSObject beforeSkillObjMS = MobileSuitManager.GetCharacter3dControllerByPositionId(beforeSkillSequence.unitID);

            var unitContainer = UnitContainerController.ReturnUnitContainer(beforeSkillObjMS.positionInt);
            unitContainer.FrontMobileSuit();

            MSObject[] objMSList = MobileSuitManager.GetCharacter3dControllersByParam0(beforeSkillSequence.unitID_target);

            yield return new WaitForSeconds(0.34f);

            // 戦場の俺MAに技名文字を表示
            Camera2dController.DisplayAttackSkillCharactor(beforeSkillSequence.hasPilot, beforeSkillSequence.skil_name, beforeSkillObjMS, true);
            yield return new WaitForSeconds(1.36f);
            unitContainer.BackMobileSuit();

            if (!string.IsNullOrEmpty(beforeSkillSequence.skil_effect_1))
            {
                // アドオでコマ演出
                Camera2dController.DispEffect(objMSList, beforeSkillSequence.skil_effect_1);
                // MAにバフ・デバフを表示
                string[] effectSplit = beforeSkillSequence.status.Split(':');
                // The loop stops after its first pass, so only the first ':'-separated entry is
                // passed as the icon, together with the whole status string. For example,
                // "def_down:silence" calls AddStatus(objMSList, "def_down", "def_down:silence").
                foreach (string item in effectSplit)
                {
                    Camera2dController.AddStatus(objMSList, item, beforeSkillSequence.status);
                    break;
                }

                // The sound is only played when skil_effect_1 is set. It is looked up in SE_INFO,
                // so an unknown skil_se plays an empty name.
                SoundManager.Instance.LoadAndPlayUISE(GetStatusToSefileName(SEType.SE, beforeSkillSequence.skil_se), SingletonMonoBehaviour<AudioClipLoader>.Instance);
            }

            yield return new WaitForSeconds(VALUE_MA_SCALE);
            previousSequenceBase = BattleSequenceManager.Instance.DequeueSequenceBase();
        }

        /// <summary>
        /// Shows the skill name and sound for an attack skill, or marks the following sequences as
        /// shortened once too many skills in a row came from one position. It always dequeues the
        /// sequence, whichever branch it takes.
        /// </summary>
        public IEnumerator RunAttackSkill(Evmelio.DataModel.Battle.SequenceBase sequenceBase)
        {
            isSkippingEnable = false;
            Sequence_attack_skill attackSkillSequence = sequenceBase as Sequence_attack_skill;
            MSObject objMS = MobileSuitManager.GetCharacter3dControllerByPositionId(attackSkillSequence.unitID);
            int currentPositionId = objMS.positionInt;
            // A different acting position starts a new run: the counter goes back to 0 and
            // shortening ends.
            if (_shortenPositionId != currentPositionId)
            {
                _shortenPositionId = currentPositionId;
                _shortenedSequenceCount = 0;
                _isShortenEnabled = false;
            }

            if (BattleSequenceManager.ShortenMaxSequences > 0)
            {
                _shortenedSequenceCount++;
            }

            // With ShortenMaxSequences = 2, the first and second skills from the same position
            // give counts 1 and 2 and are shown, while the third gives 3 and turns shortening on.
            // With a maximum of 0 the count stays 0 and every skill is shown. With a negative
            // maximum the count stays 0, 0 is never less than or equal to it, and every skill is
            // shortened.
            if (_shortenedSequenceCount <= BattleSequenceManager.ShortenMaxSequences)
            {
                var unitContainer = UnitContainerController.ReturnUnitContainer(currentPositionId);
                // Clears any stun display on the actor's container before its skill presentation.
                unitContainer.CancelSkill("stun");
                unitContainer.FrontMobileSuit();

                yield return new WaitForSeconds(0.34f);

                // 戦場の俺MAに技名文字を表示
                Camera2dController.DisplayAttackSkillCharactor(attackSkillSequence.hasPilot, attackSkillSequence.skil_name, objMS, true);
                SoundManager.Instance.LoadAndPlayBattleSE(GetStatusToSefileName(SEType.SKILL, attackSkillSequence.skil_sound_type), SingletonMonoBehaviour<AudioClipLoader>.Instance);

                yield return new WaitForSeconds(1.36f);

                // Clears any camera animation callbacks left over on both sides before the attack
                // that follows subscribes new ones.
                BattleController.Instance.playerCameraAnimationEvent.AllEventReset();
                BattleController.Instance.enemyCameraAnimationEvent.AllEventReset();
            }
            else
            {
                _isShortenEnabled = true;
            }

            previousSequenceBase = BattleSequenceManager.Instance.DequeueSequenceBase();
        }

        /// <summary>
        /// Shows a defense skill's name, sound and optional effect unless shortening is on. After
        /// dequeuing, it looks at the next sequence to decide whether the deferred attack result
        /// should be shown now.
        /// </summary>
        public System.Collections.IEnumerator RunDefenseSkill(Evmelio.DataModel.Battle.SequenceBase sequenceBase)
        {
            isSkippingEnable = false;
            SequenceDefenseSkill seq = sequenceBase as SequenceDefenseSkill;
            MSObject objMS = MobileSuitManager.GetCharacter3dControllerByPositionId(seq.unitID);

            if (!_isShortenEnabled)
            {
                // 戦場の俺MAに技名文字を表示
                Camera2dController.DisplayAttackSkillCharactor(seq.hasPilot, seq.skil_name, objMS, true);
                SoundManager.Instance.LoadAndPlayBattleSE(GetStatusToSefileName(SEType.SKILL, seq.skil_sound_type), SingletonMonoBehaviour<AudioClipLoader>.Instance);
                yield return new WaitForSeconds(1.36f);

                BattleController.Instance.playerCameraAnimationEvent.AllEventReset();
                BattleController.Instance.enemyCameraAnimationEvent.AllEventReset();

                // スキル演出が必要ならスキルエフェクト表示
                if (!string.IsNullOrEmpty(seq.skil_effect_name))
                {
                    // The effect is started without waiting for it. Only 0.24 seconds pass before
                    // the sequence is dequeued, so an effect such as the 0.4-second dodge keeps
                    // running while the next sequence starts.
                    StartCoroutine(DefenseSkillEffect(seq));
                    yield return new WaitForSeconds(0.24f);
                }
            }
            
            
            previousSequenceBase = BattleSequenceManager.Instance.DequeueSequenceBase();

            // If the next sequence maps to a coroutine and is not another defense skill, the
            // attack saved by RunAttack is resolved now. This way several defense skills in a row
            // all play before the damage appears. Started by name so StopSequence can stop it with
            // StopCoroutine("ApplyAttackResult").
            var nextSeq = BattleSequenceManager.Instance.PeekSequenceBase();
            var coName = GetCoroutineNameBySequence(nextSeq);
            if (!string.IsNullOrEmpty(coName) && coName != "RunDefenseSkill")
            {
                yield return StartCoroutine("ApplyAttackResult", _previousAttackSequence);
            }
        }
        #endregion

        #region 攻撃アニメーション演出系
        /// <summary>
        /// Plays one attack. In the full path it brings the attacker forward, loads the camera and
        /// model animations, adds sound events to the camera clip and subscribes one-shot camera
        /// callbacks, then plays the attack. In both paths it waits for AttackFinished, dequeues,
        /// and either shows the damage or leaves that to RunDefenseSkill.
        /// </summary>
        public IEnumerator RunAttack(Evmelio.DataModel.Battle.SequenceBase sequenceBase)
        {
            var attackSequence = sequenceBase as SequenceAttackBase;

            var attackObjMS = MobileSuitManager.GetCharacter3dControllerByPositionId(attackSequence.unitId);
            var unitContainer = UnitContainerController.ReturnUnitContainer(attackObjMS.positionInt);

            Transform attachT = attackObjMS.isFriend ? BattleController.Instance.playerModelObject.transform : BattleController.Instance.enemyModelObject.transform;
            List<MSObject> front_target_objectMSList = new List<MSObject>();

            // 3Dモデル・アニメ演出
            if (!_isShortenEnabled)
            {
                if (BattleSequenceManager.Display3d)
                {
                    attackObjMS.ModelEnable(attachT);
                }
                // The full path starts the wait from zero. Only onExtendTime callbacks fired
                // during this attack add to it before AttackFinished reads it.
                attackFinishedDelay = 0.0f;
                isSkippingEnable = true;
                // Started without waiting for it. It only activates the attacker's container,
                // which then runs alongside the steps below.
                StartCoroutine(PlayStartActionAnimation(MobileSuitManager.GetCharacter3dControllerByPositionId(attackSequence.unitId)));
                unitContainer.CancelSkill("stun");
                unitContainer.FrontMobileSuit();
                yield return new WaitForSeconds(0.24f);
                Camera3dController.ObjectDeploy(attackObjMS, 0);

                // ターゲットとなるMSを取得
                foreach (var targetId in attackSequence.targetUnitIds)
                {
                    MSObject targetMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(targetId);
                    front_target_objectMSList.Add(targetMSObject);
                }

                // カメラとモデルのアニメーションのファイル名を取得
                var cameraAnimationFileName = attackObjMS.GetCameraAnimationList(attackObjMS.isFriend ? 0 : 1);
                // Stays empty for animation type 2 and any type other than 1. In that case no
                // model clip is loaded, and AnimationPlay_Attack receives null for the model clip.
                var modelAnimationFileName = string.Empty;
                // ModelAnimationType が Modelオリジナル(1) だった時
                if (attackObjMS.getAnimationType() == 1)
                {
                    modelAnimationFileName = attackObjMS.GetModelAnimationList(attackObjMS.isFriend ? 0 : 1);
                }
                // ModelAnimationType が Cameraと同じ(2) だった時
                else if (attackObjMS.getAnimationType() == 2)
                {
                    // 特に何もしない
                }

                // アニメーションクリップ取得
                AnimationClip cameraAnimClip = null;
                AnimationClip modelAnimClip = null;

                bool hasSoundStartEvent = false;
                
                // 3Dオン
                if (BattleSequenceManager.Display3d)
                {
                    // コールバック内だとグローバル変数を参照できないので、ローカル変数に代入しておく
                    object cameraAnimObject = AssetManager.AssetBundleLoad(cameraAnimationFileName);
                    object modelAnimObject = null;

                    // The first load only shows that the model clip exists: it sets
                    // modelAnimObject, and the clip itself is taken from a second load below.
                    if (!String.IsNullOrEmpty(modelAnimationFileName))
                    {
                        yield return AssetManager.LoadCacheOrDownLoadObject(modelAnimationFileName,
                            AssetManager.AssetBundleNameToVersion(modelAnimationFileName),
                            typeof(AnimationClip),
                            (object obj, ConnectResponceInfo info) =>
                            {
                                modelAnimObject = obj;
                            }, null, null, "Dummy/Battle/animation_dummy");
                    }

                    cameraAnimClip = cameraAnimObject as AnimationClip;
                    modelAnimClip = null;

                    hasSoundStartEvent = false;
                    AnimationEvent[] soundEventList = MobileSuitManager.GetSoundEventList(attackObjMS.hashMetaId, attackObjMS.isFriend);

                    // カメラアニメーションにSE演出を登録
                    if (cameraAnimClip != null)
                    {
                        // SE演出リスト取得
                        AnimationEvent[] cameraEventList = cameraAnimClip.events;

                        // A sound event is added only if SoundEventExists finds no matching
                        // "sound_start" event on the clip, so replaying the same clip does not add
                        // it twice. hasSoundStartEvent becomes true when the unit has any sound
                        // events, even if every one was already present. If the camera clip fails
                        // to load, it stays false.
                        int soundEventCount = soundEventList.Length;
                        for (int j = 0; j < soundEventCount; j++)
                        {
                            // クレジット分攻撃アニメは削除後、再アタッチしているため、二重登録チェック
                            if (SoundEventExists(cameraAnimClip, soundEventList[j]) == false)
                            {
                                cameraAnimClip.AddEvent(soundEventList[j]);
                            }
                        }
                        hasSoundStartEvent = (soundEventCount > 0);
                    }

                    // モデルアニメーションの取得
                    if (modelAnimObject != null)
                    {
                        yield return AssetManager.LoadCacheOrDownLoadObject(modelAnimationFileName,
                            AssetManager.AssetBundleNameToVersion(modelAnimationFileName),
                            typeof (AnimationClip),
                            (object obj, ConnectResponceInfo info) => { modelAnimClip = obj as AnimationClip; }, null, null,
                            "Dummy/Battle/animation_dummy");
                    }
                }
                // カメラ側のイベント追加(この処理は3Dオフでも必要)
                CameraAnimationEventController cameraAttackAnimationEvent;
                // Subscribes to the attacker's own side, friend or enemy. This is done even with
                // 3D display off, because onExtendTime feeds attackFinishedDelay and the weapon
                // callbacks stop the action.
                if (attackObjMS.isFriend)
                {
                    cameraAttackAnimationEvent = BattleController.Instance.playerCameraAnimationEvent;
                }
                else
                {
                    cameraAttackAnimationEvent = BattleController.Instance.enemyCameraAnimationEvent;
                }
                //----------------
                // カメラのイベント
                //----------------
                cameraAttackAnimationEvent.onAttack_weapon_start += delegate()
                {
                    // Each handler replaces the whole delegate with an empty one the first time it
                    // runs. It therefore fires only once per attack, and any other handlers
                    // subscribed to the same event are dropped as well.
                    cameraAttackAnimationEvent.onAttack_weapon_start = delegate() { };
                    Debug.Log("========== AttackWeaponStart - Start ==========");
                    // When the clip already carries sound events, the weapon sound is left to
                    // them. Otherwise the BATTLE_SE_INFO entry for attackSe is played here.
                    if (!hasSoundStartEvent)
                    {
                        SoundManager.Instance.LoadAndPlayBattleSE(GetStatusToSefileName(SEType.BATTLE, attackObjMS.attackSe),
                            SingletonMonoBehaviour<AudioClipLoader>.Instance);
                    }
                    WeaponEffect(attackObjMS);
                    Debug.Log("AttackWeaponStart - End");
                };

                cameraAttackAnimationEvent.onAttack_weapon_end += delegate()
                {
                    cameraAttackAnimationEvent.onAttack_weapon_end = delegate() { };
                    Debug.Log("========== AttackWeaponEnd - Start ==========");
                    attackObjMS.StopAction();
                    Debug.Log("AttackWeaponEnd - End");
                };

                cameraAttackAnimationEvent.onExtendTime += delegate(float extendTime)
                {
                    cameraAttackAnimationEvent.onExtendTime = delegate(float a) { };
                    Debug.Log("========== ExtendTime - Start ==========");
                    // Extensions add up. For example, two events of 0.5 and 0.3 make
                    // AttackFinished wait 0.8 seconds.
                    attackFinishedDelay += extendTime;
                    Debug.Log("ExtendTime - End" + attackFinishedDelay);
                };

                // 3Dオン
                if (BattleSequenceManager.Display3d)
                {
                    attackObjMS.PlayCurrentState();

                    PlayTransparentCameraAnimation(MobileSuitManager.GetCharacter3dControllerByPositionId(attackSequence.unitId).isFriend);
                    // Fixed value passed on to AnimationPlay_Attack as its duration ratio
                    // argument.
                    var durationRatio = 88f;
                    Camera3dController.instance.AnimationPlay_Attack(attackObjMS, cameraAnimClip, modelAnimClip, durationRatio, null, null);

                    // A fixed 1.53 seconds of playback before AttackFinished's own wait begins.
                    // With 3D off, only 0.13 seconds are spent here.
                    yield return new WaitForSeconds(1.53f);
                }
                else
                {
                    yield return new WaitForSeconds(0.13f);
                }
            }

            // Started by name so StopSequence can stop it with StopCoroutine("AttackFinished"). It
            // runs even when shortening is on, using whatever attackFinishedDelay last held.
            yield return StartCoroutine("AttackFinished", attackSequence);
            // コルーチンから抜けても前のアニメーションにつなげるために保存	
            previousSequenceBase = BattleSequenceManager.Instance.DequeueSequenceBase();

            // Decides where the damage display happens. If a defense skill comes next, the attack
            // is saved for RunDefenseSkill. Otherwise it is applied here. If the next type has no
            // coroutine name, neither happens.
            var nextSeq = BattleSequenceManager.Instance.PeekSequenceBase();
            var coName = GetCoroutineNameBySequence(nextSeq);
            if (!string.IsNullOrEmpty(coName))
            {
                if (coName == "RunDefenseSkill")
                {
                    _previousAttackSequence = attackSequence;
                }
                else
                {
                    yield return StartCoroutine("ApplyAttackResult", attackSequence);
                }
            }

            // Sets the list's entries to null and clears the list before dropping it. The targets
            // are not used again here.
            int msCount = front_target_objectMSList.Count;
            for (int i = 0; i < msCount; i++)
            {
                front_target_objectMSList[i] = null;
            }
            front_target_objectMSList.Clear();
            front_target_objectMSList = null;
        }

        /// <summary>
        /// Treats the event as already on the clip if the clip has a "sound_start" event at the
        /// same time with a non-empty string parameter. Times are compared as formatted strings, so
        /// 0.5 matches only a time that formats as "0.5". The new event's own function name and
        /// parameter are not compared.
        /// </summary>
        private bool SoundEventExists(AnimationClip clip_, AnimationEvent event_)
        {
            var events = clip_.events;
            var functionName = event_.functionName;
            var timeString = event_.time.ToString();

            for (int i = 0; i < events.Length; i++)
            {
                var curEvent = events[i];
                if (curEvent.functionName == "sound_start")
                {
                    if (curEvent.time.ToString() == timeString && string.IsNullOrEmpty(curEvent.stringParameter) == false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Waits out the accumulated delay, ends the attacker's action and the camera overlay
        /// animation, starts the attack skill effect if there is one, resets both camera event sets
        /// and moves the attacker's container back. It looks the attacker up again by unitId
        /// because positions may have changed.
        /// </summary>
        IEnumerator AttackFinished(Evmelio.DataModel.Battle.SequenceAttackBase attackSequence)
        {
            Debug.Log("=== wait - st - ===, delay:" + attackFinishedDelay);
            yield return new WaitForSeconds(attackFinishedDelay);
            Debug.Log("=== wait - end - ===");

            MSObject attackMobileSuit = MobileSuitManager.GetCharacter3dControllerByPositionId(attackSequence.unitId);
            attackMobileSuit.OnAttackFinished();
            StopTransparentCameraAnimation();

            // 攻撃側演出開始
            if (!string.IsNullOrEmpty(attackSequence.skillEffectName))
            {
                //ここでスキルエフェクト発動	
                StartCoroutine(AttackSkillEffect(attackSequence));
                yield return new WaitForSeconds(0.24f);
            }

            BattleController.Instance.playerCameraAnimationEvent.AllEventReset();
            BattleController.Instance.enemyCameraAnimationEvent.AllEventReset();
            Debug.Log("End attackFinish");

            // 戻します
            MSObject attackMobileSuit_b = MobileSuitManager.GetCharacter3dControllerByPositionId(attackSequence.unitId);
            var attackContainer = UnitContainerController.ReturnUnitContainer(attackMobileSuit_b.positionInt);
            attackContainer.BackMobileSuit();

            attackMobileSuit_b.DisableDynamicObjects(); // メディコンなどエフェクト停止
        }
        #endregion

        #region ダメージ演出系
        /// <summary>
        /// Shows an attack's outcome on each target. It loads the attacker's hit effect first, then
        /// shows a miss for a zero value or a hit sound, damage number and explosion for any other
        /// value. After a pause it applies lasting statuses through AttackAfterSkillEffect.
        /// </summary>
        IEnumerator ApplyAttackResult(Evmelio.DataModel.Battle.SequenceAttackBase seq_)
        {
            List<MSObject> front_target_objectMSList = new List<MSObject>();
            // カメラ目線の攻撃なのか
            // 前方攻撃（単体攻撃含む、範囲攻撃）
            // ターゲットとなるMSを取得
            int[] targetUnitIds = seq_.targetUnitIds;
            MSObject attackMobileSuit = MobileSuitManager.GetCharacter3dControllerByPositionId(seq_.unitId);

            // Shortening cuts the pauses from 0.93 and 0.34 seconds to 0.5 and 0.2, making the
            // tail of the result 0.7 seconds long instead of 1.27.
            float delayBefore = _isShortenEnabled ? 0.5f : 0.93f;
            float delayAfter = _isShortenEnabled ? 0.2f : 0.34f;

            foreach (var targetId in targetUnitIds)
            {
                MSObject targetMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(targetId);
                front_target_objectMSList.Add(targetMSObject);
            }

            yield return StartCoroutine(LoadAttackHitEffect(attackMobileSuit));

            foreach (var targetMSObject in front_target_objectMSList)
            {
                // Targets with no value recorded in the sequence are skipped entirely, with no
                // miss or hit shown. Math.Abs on long.MinValue throws OverflowException, so that
                // value would stop this coroutine.
                if (!seq_.GetApplyValueExist(targetMSObject.positionInt))
                {
                    continue;
                }

                long applyValue = seq_.GetApplyValue(targetMSObject);
                if (Math.Abs(applyValue) == 0)
                {
                    yield return StartCoroutine(PlayDefenseAnimation(attackMobileSuit, targetMSObject));
                    continue;
                }
                if (attackMobileSuit != null)
                {
                    SoundManager.Instance.LoadAndPlayBattleSE(GetStatusToSefileName(SEType.HIT, attackMobileSuit.attackSe), SingletonMonoBehaviour<AudioClipLoader>.Instance);
                }

                PlayExplosionAnimation(attackMobileSuit, targetMSObject, applyValue);
            }

            // 喰らい判定が終わってから、後処理（バフ消去など）
            yield return new WaitForSeconds(delayBefore);
            // Not awaited: statuses are applied while the shorter delayAfter wait runs.
            StartCoroutine(AttackAfterSkillEffect(seq_));
            yield return new WaitForSeconds(delayAfter);
            // Cleared so the next attack cannot reuse this attacker's hit effect, even if its own
            // download fails.
            _srcExplosionEffect = null;

            for (int i = 0; i < front_target_objectMSList.Count; i++)
            {
                front_target_objectMSList[i] = null;
            }
            front_target_objectMSList.Clear();
            front_target_objectMSList = null;
        }
        //------------------------
        // リカバリー
        //------------------------
        IEnumerator RunRecovery(Evmelio.DataModel.Battle.SequenceBase sequenceBase)
        {
            // Healing-type sequence. The skill effect starts first, then each target that has a
            // recorded value shows it through SetApplyValue, one after another, followed by a
            // 0.23-second pause and the dequeue. Unlike the other Run* coroutines, it does not
            // touch isSkippingEnable.
            SequenceAttackBase attackSequence = sequenceBase as SequenceAttackBase;
            List<MSObject> targetMSObjectList = new List<MSObject>();
            // ターゲットとなるMSを取得
            int[] targetUnitIds = attackSequence.targetUnitIds;

            // リカバリー側演出開始
            if (!string.IsNullOrEmpty(attackSequence.skillEffectName))
            {
                //ここでスキルエフェクト発動	
                StartCoroutine(AttackSkillEffect(attackSequence));
                yield return new WaitForSeconds(0.24f);
            }

            foreach (var targetId in targetUnitIds)
            {
                MSObject targetMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(targetId);
                targetMSObjectList.Add(targetMSObject);
            }

            foreach (var targetMSObject in targetMSObjectList)
            {
                if (!attackSequence.GetApplyValueExist(targetMSObject.positionInt))
                {
                    continue;
                }

                long applyValue = attackSequence.GetApplyValue(targetMSObject);
                yield return StartCoroutine(PlayApplyValueAnimation(targetMSObject, applyValue));
            }

            yield return new WaitForSeconds(0.23f);

            previousSequenceBase = BattleSequenceManager.Instance.DequeueSequenceBase();
        }
        #endregion

        #region バフ・デバフ追加・削除系
        /// <summary>
        /// Adds a buff or debuff icon to the targets and then dequeues through IconFinished.
        /// </summary>
        public System.Collections.IEnumerator RunIcon(Evmelio.DataModel.Battle.SequenceBase sequenceBase)
        {
			Sequence_icon iconSequence = sequenceBase as Sequence_icon;
		
            MSObject[] objMSList = SingletonMonoBehaviour<MobileSuitManager>.Instance.GetCharacter3dControllersById(iconSequence.unitID_target);
            
            // MAにバフ・デバフを表示
            string[] iconList = iconSequence.status_name.Split(':');
            // Only the first ':'-separated entry is used as the icon, along with the whole string.
            // For example, "atk_up:def_up" passes "atk_up" and "atk_up:def_up".
            foreach (string item in iconList)
            {
                Camera2dController.AddStatus(objMSList, item, iconSequence.status_name);
                break;
            }

			yield return StartCoroutine(IconFinished());
		}
		
        /// <summary>
        /// Dequeues, then yields one frame so that RunIcon, which waits on it, ends on the
        /// following frame.
        /// </summary>
        IEnumerator IconFinished()
        {
			previousSequenceBase = BattleSequenceManager.Instance.DequeueSequenceBase();
			yield return null;
		}

        /// <summary>
        /// Removes statuses from the targets: every ':'-separated name is cancelled on every
        /// target's container. For example, "stun:silence" on two targets makes four CancelSkill
        /// calls.
        /// </summary>
        public System.Collections.IEnumerator RunIconEnd(Evmelio.DataModel.Battle.SequenceBase sequenceBase)
        {
			Sequence_icon_end iconEndSequence = sequenceBase as Sequence_icon_end;
		
			MSObject[] objMSList = SingletonMonoBehaviour<MobileSuitManager>.Instance.GetCharacter3dControllersById(iconEndSequence.unitID_target);
			
			string[] iconList = iconEndSequence.status_name.Split(':');
			foreach (MSObject mo in objMSList)
			{
				UnitContainer uc = UnitContainerController.ReturnUnitContainer(mo.positionInt);
				foreach (string s in iconList) uc.CancelSkill(s);
			}
            
			yield return StartCoroutine(IconEndFinished());
		}
		
        /// <summary>
        /// Same as IconFinished, for RunIconEnd.
        /// </summary>
        IEnumerator IconEndFinished()
        {
			previousSequenceBase = BattleSequenceManager.Instance.DequeueSequenceBase();
			yield return null;
		}
		
		#endregion

        //--------------
        // 武器エフェクト発動
        //--------------
        void WeaponEffect(MSObject attackMSObject)
        {
            // Runs the attacker's "act" action with a one-item queue holding "attack_weapon". The
            // onAttack_weapon_start camera event calls this.
            Queue<string> queue = new Queue<string>();
            queue.Enqueue("attack_weapon");
            attackMSObject.PlayAction("act", queue);
        }

        /// <summary>
        /// Turns a sound number into a sound file name for the given table. For the three arrays, a
        /// number below 0 or past the end logs an error and returns empty, and 0 also returns
        /// empty. For example, HIT with 13 gives "hit_saber_1", while BATTLE with 22 is out of
        /// range.
        /// </summary>
        public string GetStatusToSefileName(SEType type, int seNo)
        {
            Debug.Log("SENo." + seNo);
            // 戦闘SE
            if (type == SEType.BATTLE)
            {
                if (seNo < 0 || seNo > BATTLE_SE_INFO.Length - 1)
                {
                    Debug.LogError("the seNo is invaild!");
                    return string.Empty;
                }
                return BATTLE_SE_INFO[seNo];
            }
            // ヒットSE
            if (type == SEType.HIT)
            {
                if (seNo < 0 || seNo > HIT_SE_INFO.Length - 1)
                {
                    Debug.LogError("the seNo is invaild!");
                    return string.Empty;
                }
                return HIT_SE_INFO[seNo];
            }
            // 技SE
            if (type == SEType.SKILL)
            {
                if (seNo < 0 || seNo > SKILL_SE_INFO.Length - 1)
                {
                    Debug.LogError("the seNo is invaild!");
                    return string.Empty;
                }
                return SKILL_SE_INFO[seNo];
            }
            // The SE table is a dictionary, so a missing key returns empty without the error log
            // the array tables produce.
            if (type == SEType.SE)
            {
                if (SE_INFO.ContainsKey(seNo))
                {
                    return SE_INFO[seNo];
                }
                return string.Empty;
            }
            Debug.LogError("SEType is NotFound");		
            return string.Empty;
        }

        #region 移動演出系
        // 移動演出
        public IEnumerator RunMoveTop(Evmelio.DataModel.Battle.SequenceBase sequenceBase)
        {
            // Moves each listed unit up by three position ids. The row-move animations run for 0.5
            // seconds first, then the positions and container flags are swapped and the sequence
            // is dequeued. StopSequence and both skip routines repeat the same swap without the
            // animation.
            isSkippingEnable = false;

            Sequence_move_top seqMoveTop = sequenceBase as Sequence_move_top;

            // アニメーション再生
            foreach (int unitId in seqMoveTop.unitIDs)
            {
                MSObject targetMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(unitId);
                var unitContainer = UnitContainerController.ReturnUnitContainer(targetMSObject.positionInt);
                StartCoroutine(unitContainer.MoveTopAnimation());
            }

            // The move animations were started without being awaited. This fixed wait covers them
            // before the positions are actually swapped.
            yield return new WaitForSeconds(0.5f);

            foreach (int unitId in seqMoveTop.unitIDs)
            {
                // The destination is always three ids lower. For example, unit 5 moves to 2.
                // SwitchPosition is given both ids.
                int targetId = unitId - 3;

                MobileSuitManager.SwitchPosition(unitId, targetId);

                MSObject current_targetMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(targetId);

                UnitContainer aContainer = UnitContainerController.GetUnitContainerByPositionId(unitId);
                UnitContainer bContainer = UnitContainerController.GetUnitContainerByPositionId(targetId);
                // The destination container takes over the source's isMA flag and the source's
                // flag is cleared. For example, if the source was true, the destination gets scale
                // 1.0 and the source gets VALUE_MA_SCALE (0.6). If the source was false, both end
                // at 0.6.
                bContainer.isMA = aContainer.isMA;
                aContainer.isMA = false;
                aContainer.UpdateBaseScale(aContainer.isMA ? 1.0f : VALUE_MA_SCALE);
                bContainer.UpdateBaseScale(bContainer.isMA ? 1.0f : VALUE_MA_SCALE);
                aContainer.MoveTopExecute();
            }

            yield return StartCoroutine(MoveTopFinished());
        }

        IEnumerator MoveTopFinished()
        {
            previousSequenceBase = BattleSequenceManager.Instance.DequeueSequenceBase();
            yield return null;
        }
        #endregion

        #region 格納庫へ
        // 格納庫へ
        public IEnumerator RunDead(Evmelio.DataModel.Battle.SequenceBase sequenceBase)
        {
            isSkippingEnable = false;
            var deadSequence = sequenceBase as Sequence_dead;
            // The destroy animation is started without waiting for it. Its asset loads in the
            // background, so the container is marked dead only when the download callback runs,
            // which may be after this sequence has been dequeued.
            StartCoroutine(PlayDestroyAnimation(MobileSuitManager.GetCharacter3dControllerByPositionId(deadSequence.unitID)));
            yield return new WaitForSeconds(0.24f);
            BattleController.Instance.playerCameraAnimationEvent.AllEventReset();
            BattleController.Instance.enemyCameraAnimationEvent.AllEventReset();
            previousSequenceBase = BattleSequenceManager.Instance.DequeueSequenceBase();
        }
        #endregion

        #region　リザルト画面
        /// <summary>
        /// Final sequence: it fades the BGM over 1 second, then after 0.5 seconds plays the result
        /// music and creates the result window for end_flag 1 to 3. It does not dequeue its
        /// sequence. The StopAllCoroutines at the end stops the StartSequence loop along with any
        /// effects still running.
        /// </summary>
        public IEnumerator RunEnd(Evmelio.DataModel.Battle.SequenceBase sequenceBase)
        {
            isSkippingEnable = false;
            BattleController.Instance.skipAll.SetActive(false);
            var seqEnd = sequenceBase as Sequence_end;
			
            // SequenceManagerを止める
            StopCoroutine(StartSequence());
            
            // BGM終わらせる
            SoundManager.Instance.FadeOutBGM(1f);
            yield return new WaitForSeconds(0.5f);

            // Draw (3) plays no new BGM after the fade-out. Any end_flag other than 1, 2 or 3
            // leaves the prefab null, so only the error is logged and no window appears.
            GameObject prefab = null;
            // Youlose (endFlag == 1)
            if (seqEnd.end_flag == 1)
            {
                SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_BATTLE_YOULOSE.GetSoundName(),
                SingletonMonoBehaviour<AudioClipLoader>.Instance, 1f);
                prefab = Resources.Load(YOULOSE_PATH) as GameObject;
            }

            // YouWin  (endFlag == 2)
            else if (seqEnd.end_flag == 2)
            {
                SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_BATTLE_YOUWIN.GetSoundName(),
                SingletonMonoBehaviour<AudioClipLoader>.Instance, 1f);
                prefab = Resources.Load(YOUWIN_PATH) as GameObject;
            }

            //  Draw	(endFlag == 3)
            else if (seqEnd.end_flag == 3)
            {
                prefab = Resources.Load(DRAW_PATH) as GameObject;//DRAW
            }

            if (prefab != null)
            {
                GameObject result = Instantiate(prefab) as GameObject;
                result.GetComponent<BattleEndScriptVuew>().init(BattleController.Instance.url);
                // The window copies the UI root's scale so it matches the rest of the battle UI.
                result.transform.localScale = BattleController.Instance.UIRoot.transform.localScale;

            }
            else
            {
				Debug.LogError("prefab is null!!!");
            }

            // 残ったコルーチンを止める
            StopAllCoroutines();
        }
        #endregion
        
        #region　シーケンスマネージャーを管理
        /// <summary>
        /// The main loop. Each frame it looks at the queue head, starts the mapped coroutine by
        /// name and waits for it, then yields one more frame. The sequence is never removed here,
        /// so the named coroutine must dequeue it, or the same head is found again on the next
        /// pass.
        /// </summary>
        public IEnumerator StartSequence()
        {
            while (true)
            {
                Debug.Log("Index is" + SingletonMonoBehaviour<BattleSequenceManager>.Instance.Index);
                if (SingletonMonoBehaviour<BattleSequenceManager>.Instance.hasSequenceBase())
                {
                    Evmelio.DataModel.Battle.SequenceBase seqBase = SingletonMonoBehaviour<BattleSequenceManager>.Instance.PeekSequenceBase();
                    Debug.Log(seqBase.type.ToString());
                    var coName = GetCoroutineNameBySequence(seqBase);
                    if (!string.IsNullOrEmpty(coName))
                    {
                        // The string form of StartCoroutine is what lets StopSequence stop these
                        // coroutines with StopCoroutine(name). Unity's StopCoroutine(string) only
                        // affects coroutines started by name.
                        yield return StartCoroutine(coName, seqBase);
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// Ends the sequence currently on screen at once and applies its lasting effect without
        /// animation. It handles before-skill status, attack damage and row moves. It then moves
        /// every container back and removes the sequence from the queue. An empty queue only yields
        /// one frame.
        /// </summary>
        public IEnumerator StopSequence()
        {
            if (!SingletonMonoBehaviour<BattleSequenceManager>.Instance.hasSequenceBase())
            {
                yield return null;
                yield break;
            }

            // シーケンスを止める
            if (_sequenceCoroutine != null)
            {
                // Stops the loop first so it does not start the next sequence while this one is
                // being finished by hand.
                StopCoroutine(_sequenceCoroutine);
                _sequenceCoroutine = null;
            }
            Evmelio.DataModel.Battle.SequenceBase seqBase = SingletonMonoBehaviour<BattleSequenceManager>.Instance.PeekSequenceBase();
            //技演出中にスキップ 
            if (seqBase.type == "before_skill")
            {
                Sequence_before_skill beforeSkillSequence = seqBase as Sequence_before_skill;

                // 技演出止める
                StopCoroutine("RunBeforeSkill");
                // For a before-skill, only the final icon state is added. The effect, name display
                // and sound that RunBeforeSkill would play are skipped.
                Camera2dController.CancelDisplayBeforeSkill();

                MSObject[] objMSList = MobileSuitManager.GetCharacter3dControllersByParam0(beforeSkillSequence.unitID_target);
                // 最後の1コマだけ出す
                Camera2dController.AddStatusWithoutAnimation(objMSList, beforeSkillSequence.skil_effect_1, beforeSkillSequence.status);

                // MSObjectを解放
                for (int i = 0, iLength = objMSList.Length; i < iLength; i++)
                {
                    objMSList[i] = null;
                }
            }
            //攻撃技演出中にスキップ 
            else if (seqBase.type == "attack_skill")
            {
                // 技演出止める
                StopCoroutine("RunAttackSkill");
                Camera2dController.CancelDisplayBeforeSkill();
            }
            //攻撃演出中にスキップ 
            else if (seqBase.type == "attack")
            {
                Evmelio.DataModel.Battle.SequenceAttackBase attackSequence = seqBase as Evmelio.DataModel.Battle.SequenceAttackBase;

                // 攻撃演出止める
                StopCoroutine("AttackFinished");
                StopCoroutine("ApplyAttackResult");
                StopCoroutine("RunAttack");

                // Resets both camera event sets so that the attack's one-shot handlers do not fire
                // after it has been cut, then hides all models and cancels the camera animation.
                BattleController.Instance.playerCameraAnimationEvent.AllEventReset();
                BattleController.Instance.enemyCameraAnimationEvent.AllEventReset();
                BattleController.HideAllMSModels();
                Camera3dController.instance.CancelAnimation();

                // Damage numbers are applied without being shown, so health values match where the
                // cut attack would have left them. When a defense skill was next, RunAttack had
                // not yet applied this damage itself.
                MSObject[] objMSList = MobileSuitManager.GetCharacter3dControllersById(attackSequence.targetUnitIds);
                foreach (MSObject mobileSuit in objMSList)
                {
                    long applyValue = attackSequence.GetApplyValue(mobileSuit);
                    UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(mobileSuit.positionInt);
                    unitContainer.SetDamagePointWithoutShowing(applyValue);
                }

                StopTransparentCameraAnimation();
            }
                //移動演出中にスキップ
            else if (seqBase.type == "move_top")
            {
                Sequence_move_top seqMoveTop = seqBase as Sequence_move_top;
                // The same position swap as in RunMoveTop. The row-move animations already started
                // are not waited for.
                foreach (int unitId in seqMoveTop.unitIDs)
                {
                    int targetId = unitId - 3;

                    MobileSuitManager.SwitchPosition(unitId, targetId);

                    MSObject current_targetMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(targetId);

                    UnitContainer aContainer = UnitContainerController.GetUnitContainerByPositionId(unitId);
                    UnitContainer bContainer = UnitContainerController.GetUnitContainerByPositionId(targetId);
                    bContainer.isMA = aContainer.isMA;
                    aContainer.isMA = false;
                    aContainer.UpdateBaseScale(aContainer.isMA ? 1.0f : VALUE_MA_SCALE);
                    bContainer.UpdateBaseScale(bContainer.isMA ? 1.0f : VALUE_MA_SCALE);
                    aContainer.MoveTopExecute();
                }
            }

            // パイロットエフェクトが表示中なら非表示に
            foreach (var mobileSuit in MobileSuitManager.GetCharacter3dControllerList())
            {
                // Any container left brought forward by the cut presentation is moved back.
                var uc = UnitContainerController.ReturnUnitContainer(mobileSuit.positionInt);
                uc.BackMobileSuit();
            }

        	// The result is not stored in previousSequenceBase, unlike the Run* coroutines.
        	SingletonMonoBehaviour<BattleSequenceManager>.Instance.DequeueSequenceBase();
            yield return null;
        }
        
        /// <summary>
        /// Skips ahead to the next attack skill. It does nothing if the skip point has been reached
        /// or if the head is already an attack skill or the end sequence. Otherwise it cuts the
        /// current sequence, applies the results of the skipped ones silently while the skip tween
        /// plays, and restarts the loop. Because it returns early, calling it again at a stop point
        /// does nothing.
        /// </summary>
        public IEnumerator NextAttackSkillSeachAndCalcSequence()
        {
            Evmelio.DataModel.Battle.SequenceBase seqBase = SingletonMonoBehaviour<BattleSequenceManager>.Instance.PeekSequenceBase();
            // スキップ時間を過ぎたら、
            // 攻撃技シーケンスだったら
            // endシーケンスだったら(スキップ時間を過ぎてるのに、終戦シーケンスが来た場合)
            if (SingletonMonoBehaviour<BattleSequenceManager>.Instance.Index >= BattleController.Instance.skip ||
                seqBase.type == "attack_skill" ||
                seqBase.type == "end")
            {
                Debug.Log("index:" + SingletonMonoBehaviour<BattleSequenceManager>.Instance.Index + ", type:" + seqBase.type); 
                yield break;
            }

            isSkippingEnable = false;

            // The skip tween's duration is split in half around the silent work. With a 1.0-second
            // duration, 0.5 seconds pass before the cut and 0.5 seconds before the loop restarts.
            PlaySkipAnimation();

            yield return new WaitForSeconds(BattleController.Instance.skipGradiation.duration / 2);

            yield return StartCoroutine(StopSequence());

            // Consumes sequences until the skip index, an attack skill or the end sequence is at
            // the head. Only attack, dead and move_top change state here. Turn banners, icons,
            // defense skills, recoveries and before-skills are dequeued with no effect applied.
            while (true)
            {
                seqBase = SingletonMonoBehaviour<BattleSequenceManager>.Instance.PeekSequenceBase();
                // スキップ時間を過ぎたら、
                // 攻撃技シーケンスだったら
                // endシーケンスだったら(スキップ時間を過ぎてるのに、終戦シーケンスが来た場合)
                if (SingletonMonoBehaviour<BattleSequenceManager>.Instance.Index >= BattleController.Instance.skip ||
                    seqBase.type == "attack_skill" ||
                    seqBase.type == "end")
                {
                    Debug.Log("index:" + SingletonMonoBehaviour<BattleSequenceManager>.Instance.Index + ", type:" + seqBase.type); 
                    break;
                }
                // アニメーション演出中だったら、演出の終了点を表示
                else if (seqBase.type == "attack")
                {
                    // Unlike RunAttack, this applies damage straight away without checking for
                    // following defense skills, then stops the attacker's action.
                    SequenceAttackBase attackSequence = seqBase as SequenceAttackBase;
                    var targetUnitIds = attackSequence.targetUnitIds;

                    foreach (var unitId in targetUnitIds)
                    {
                        var targetMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(unitId);
                        long applyValue = attackSequence.GetApplyValue(targetMSObject);
                        UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(targetMSObject.positionInt);
                        unitContainer.SetDamagePointWithoutShowing(applyValue);
                    }
                    MSObject attackMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(attackSequence.unitId);
                    attackMSObject.StopAction();
                }
                else if (seqBase.type == "dead")
                {
                    Sequence_dead deadSequence = (Sequence_dead)seqBase;
                    MSObject deadMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(deadSequence.unitID);
                    UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(deadMSObject.positionInt);
                    unitContainer.DeadContainer();
                }
                    //移動演出中にスキップ
                else if (seqBase.type == "move_top")
                {
                    Sequence_move_top seqMoveTop = (Sequence_move_top)seqBase;
                    foreach (int unitId in seqMoveTop.unitIDs)
                    {
                        int targetId = unitId - 3;

                        MobileSuitManager.SwitchPosition(unitId, targetId);

                        MSObject current_targetMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(targetId);

                        UnitContainer aContainer = UnitContainerController.GetUnitContainerByPositionId(unitId);
                        UnitContainer bContainer = UnitContainerController.GetUnitContainerByPositionId(targetId);
                        bContainer.isMA = aContainer.isMA;
                        aContainer.isMA = false;
                        aContainer.UpdateBaseScale(aContainer.isMA ? 1.0f : VALUE_MA_SCALE);
                        bContainer.UpdateBaseScale(bContainer.isMA ? 1.0f : VALUE_MA_SCALE);
                        aContainer.MoveTopExecute();
                    }
                }
                // The sequence that stops the loop is left at the head, so the restarted
                // StartSequence plays it normally.
                previousSequenceBase = SingletonMonoBehaviour<BattleSequenceManager>.Instance.DequeueSequenceBase();
            }

            // Second half of the skip tween. The restarted loop's handle is stored so a later
            // StopSequence can stop it.
            yield return new WaitForSeconds(BattleController.Instance.skipGradiation.duration / 2);
            _sequenceCoroutine = StartCoroutine(StartSequence());
        }

        /// <summary>
        /// Skips everything up to BattleController's skip index. It first checks the index, clears
        /// both skip flags, and cuts the current sequence like NextAttackSkillSeachAndCalcSequence.
        /// Its loop then stops only on the index, so attack skills and an end sequence reached
        /// before it are also dequeued without playing. Only attack damage, deaths and row moves
        /// are applied.
        /// </summary>
        public IEnumerator SkipAllSeachAndCalcSequence()
        {
            Evmelio.DataModel.Battle.SequenceBase seqBase = SingletonMonoBehaviour<BattleSequenceManager>.Instance.PeekSequenceBase();
            // 3ターン終わった後は何もしない
            if (SingletonMonoBehaviour<BattleSequenceManager>.Instance.Index >= BattleController.Instance.skip)
            {
                Debug.Log("index:" + SingletonMonoBehaviour<BattleSequenceManager>.Instance.Index + ", type:" + seqBase.type); 
                yield break;
            }

            StopCoroutine(NextAttackSkillSeachAndCalcSequence());

            isAllSkippingEnable = false;
            isSkippingEnable = false;

            PlaySkipAnimation();
           
            yield return new WaitForSeconds(BattleController.Instance.skipGradiation.duration / 2);
            yield return StartCoroutine(StopSequence());

            // The empty branches for before_skill, attack_skill and end mean those sequences are
            // consumed here without any state change.
            while (true)
            {
                seqBase = SingletonMonoBehaviour<BattleSequenceManager>.Instance.PeekSequenceBase();
                // 3ターン終わったら
                if (SingletonMonoBehaviour<BattleSequenceManager>.Instance.Index >= BattleController.Instance.skip)
                {
                    Debug.Log("index:" + SingletonMonoBehaviour<BattleSequenceManager>.Instance.Index + ", type:" + seqBase.type); 
                    break;
                }
                else if (seqBase.type == "before_skill")
                {
                }
                else if (seqBase.type == "attack_skill")
                {
                }
                else if (seqBase.type == "attack")
                {
                    SequenceAttackBase attackSequence = seqBase as SequenceAttackBase;
                    var targetUnitIds = attackSequence.targetUnitIds;

                    foreach (var unitId in targetUnitIds)
                    {
                        var targetMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(unitId);
                        long applyValue = attackSequence.GetApplyValue(targetMSObject);

                        UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(targetMSObject.positionInt);
                        unitContainer.SetDamagePointWithoutShowing(applyValue);
                    }
                }
                else if (seqBase.type == "dead")
                {
                    Sequence_dead deadSequence = (Sequence_dead)seqBase;
                    MSObject deadMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(deadSequence.unitID);
                    UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(deadMSObject.positionInt);
                    unitContainer.DeadContainer();
                }
                    //移動演出中にスキップ
                else if (seqBase.type == "move_top")
                {
                    Sequence_move_top seqMoveTop = (Sequence_move_top)seqBase;
                    foreach (int unitId in seqMoveTop.unitIDs)
                    {
                        int targetId = unitId - 3;

                        MobileSuitManager.SwitchPosition(unitId, targetId);

                        MSObject current_targetMSObject = MobileSuitManager.GetCharacter3dControllerByPositionId(targetId);

                        UnitContainer aContainer = UnitContainerController.GetUnitContainerByPositionId(unitId);
                        UnitContainer bContainer = UnitContainerController.GetUnitContainerByPositionId(targetId);
                        bContainer.isMA = aContainer.isMA;
                        aContainer.isMA = false;
                        aContainer.UpdateBaseScale(aContainer.isMA ? 1.0f : VALUE_MA_SCALE);
                        bContainer.UpdateBaseScale(bContainer.isMA ? 1.0f : VALUE_MA_SCALE);
                        aContainer.MoveTopExecute();
                    }

                }
                else if (seqBase.type == "end")
                {
                }

                previousSequenceBase = SingletonMonoBehaviour<BattleSequenceManager>.Instance.DequeueSequenceBase();
            }

            // Like the single skip, the loop restarts after the second half of the tween with the
            // sequence at the skip index at the head.
            yield return new WaitForSeconds(BattleController.Instance.skipGradiation.duration / 2);
            _sequenceCoroutine = StartCoroutine(StartSequence());
        }

        /// <summary>
        /// Returns null for any type not in CoroutineNameDic. StartSequence then starts nothing,
        /// and RunAttack and RunDefenseSkill neither store nor apply the attack result.
        /// </summary>
        string GetCoroutineNameBySequence(SequenceBase seqBase_)
        {
            int key = seqBase_.type.GetHashCode();
			
            if (CoroutineNameDic.ContainsKey(key))
            {
                return CoroutineNameDic[key];
            }
			
            return null;
        }
        #endregion

        #region 3D演出系
        /// <summary>
        /// Restarts the skip tween from its beginning, playing forward. The skip routines time
        /// their silent work against half of its duration.
        /// </summary>
        void PlaySkipAnimation()
		{
			BattleController.Instance.skipGradiation.enabled = true;
			BattleController.Instance.skipGradiation.ResetToBeginning();
			BattleController.Instance.skipGradiation.Play(true);
		}

        /// <summary>
        /// Sets the Animator's isFriend flag and plays its "Motion" state. With no Animator given,
        /// it uses the one on BattleController's transparent camera texture. The attack path calls
        /// this with the attacker's side.
        /// </summary>
        public void PlayTransparentCameraAnimation(bool isFriend, Animator CameraTexture = null)
        {
            if (CameraTexture != null)
            {
                CameraTexture.SetBool("isFriend", isFriend);
                CameraTexture.Play("Motion");
            }
            else
            {
                Animator animator = BattleController.Instance.transparentCameraTexture.GetComponent<Animator>();
                animator.SetBool("isFriend", isFriend);
                animator.Play("Motion");
            }
        }

        /// <summary>
        /// Returns the Animator to "Idle" and moves its transform to the fixed position (-1500,
        /// -800, 0). AttackFinished and StopSequence both call this, so a cut attack ends in the
        /// same state as one that finished.
        /// </summary>
        public void StopTransparentCameraAnimation(Animator CameraTexture = null)
        {
            if (CameraTexture != null)
            {
                CameraTexture.Play("Idle");
                CameraTexture.transform.position = new Vector3(-1500.0f, -800.0f, 0.0f);
            }
            else{
                Animator animator = BattleController.Instance.transparentCameraTexture.GetComponent<Animator>();
                animator.Play("Idle");
                BattleController.Instance.transparentCameraTexture.transform.position = new Vector3(-1500.0f, -800.0f, 0.0f);
            }
        }


        /// <summary>
        /// Only stops every coroutine on this component, including any running StartSequence loop.
        /// </summary>
        public void PlayBattleStartAnimation()
		{
			StopAllCoroutines();
		}

        /// <summary>
        /// Starts sequence playback: all-skip is enabled, the current head is recorded as the
        /// previous sequence, and the loop handle is kept for StopSequence.
        /// </summary>
        public void AchievementEffectDone()
        {
            isAllSkippingEnable = true;
            previousSequenceBase = BattleSequenceManager.Instance.PeekSequenceBase();
            _sequenceCoroutine = StartCoroutine(Instance.StartSequence());
        }

        /// <summary>
        /// Sets the "isItOpen" trigger on the shutter's Animator.
        /// </summary>
        public void PlayBattleCompleteAnimation()
        {
            Animator shuttle = BattleController.Instance.shutterGameObject.GetComponent<Animator>();
            shuttle.SetTrigger("isItOpen");
        }

		/// <summary>
		/// Makes the unit's container active, then waits 0.5 seconds with nothing after the wait.
		/// RunAttack does not wait for it.
		/// </summary>
		public IEnumerator PlayStartActionAnimation(MSObject mobileSuit)
		{
			UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer(mobileSuit.positionInt);
			unitContainer.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.5f);
		}

        /// <summary>
        /// Plays a one-off skill effect when an attack or recovery finishes its action. Player-side
        /// names play on the actor's container and enemy-side names play on each target's. For
        /// "atk_up_my" and "atk_up_my_no_damage", at least one target must have a value below zero.
        /// </summary>
        private IEnumerator AttackSkillEffect(Evmelio.DataModel.Battle.SequenceAttackBase sequence)
        {
            // atk_up_my、atk_up_my_no_damage の場合は、攻撃出来た場合のみ
            string skillEffectName = sequence.skillEffectName;
            // For example, target values of 0 and -120 let the effect play as "attack_up", while
            // values of 0 and 0 end the coroutine with no effect.
            if (skillEffectName.Equals("atk_up_my_no_damage") || skillEffectName.Equals("atk_up_my"))
            {
                bool isDamage = false;
                int[] targetUnitIds = sequence.targetUnitIds;
                foreach (int id in targetUnitIds)
                {
                    if (sequence.GetApplyValue(id) < 0)
                    {
                        isDamage = true;
                        break;
                    }
                }

                if (isDamage == false)
                {
                    yield break;
                }
            }
            // Containers here are looked up by the sequence's unitId and targetUnitIds directly,
            // not by an MSObject's positionInt as in most other methods.
            if (PlayerSkillDictionary.ContainsKey(skillEffectName))
            {
                string skillSencsfileName = PlayerSkillDictionary[skillEffectName];
                UnitContainer uc = UnitContainerController.ReturnUnitContainer(sequence.unitId);
                StartCoroutine(uc.SetSkillEffect(skillSencsfileName));
            }
            else if (EnemySkillDictionary.ContainsKey(skillEffectName))
            {
                string skillSencsfileName = EnemySkillDictionary[skillEffectName];
                var targetUnitIds = sequence.targetUnitIds;
                foreach (int targetId in targetUnitIds)
                {
                    UnitContainer uc = UnitContainerController.ReturnUnitContainer(targetId);
                    StartCoroutine(uc.SetSkillEffect(skillSencsfileName));
                }
            }

            yield return null;
        }

        /// <summary>
        /// Plays a defense skill's effect on the defender. "avoid" also moves the container to
        /// dodge and returns after 0.4 seconds. Any other name waits until the effect coroutine
        /// itself finishes.
        /// </summary>
        private IEnumerator DefenseSkillEffect(Evmelio.DataModel.Battle.SequenceDefenseSkill seq_)
        {
            string skillEffectName = seq_.skil_effect_name;
            UnitContainer targetContainer = UnitContainerController.ReturnUnitContainer(seq_.unitID);

            // 回避は専用処理
            if (seq_.skil_effect_name == "avoid")
            {
                StartCoroutine(targetContainer.SetSkillEffect(skillEffectName));
                MSObject objMS = MobileSuitManager.GetCharacter3dControllerByPositionId(seq_.unitID);
                // The base dodge is 0.2 seconds over 50 units. A RangeType.MA unit gets 0.28
                // seconds and 30 units (50 × VALUE_MA_SCALE).
                float duration = 0.2f;
                float distance = 50f;
                if (objMS.rangeType == RangeType.MA)
                {
                    duration *= 1.4f;
                    distance *= VALUE_MA_SCALE;
                }
                targetContainer.Avoid(duration, distance);
                yield return new WaitForSeconds(0.4f);
            }
            else
            {
                yield return StartCoroutine(targetContainer.SetSkillEffect(skillEffectName));
            }
        }
        

        //------------------------
        // 攻撃スキルエフェクト発動
        //------------------------
        private IEnumerator AttackAfterSkillEffect(Evmelio.DataModel.Battle.SequenceAttackBase sequence)
        {
            // atk_up_my_no_damage と atk_up_my は、ダメージが1以上のMSがいなければ演出しない

            // スキルを優先
            string skillEffectName = sequence.statusName;
                        
            // statusName wins whenever it is non-empty. Only when it is empty does the sequence's
            // skillEffectName fill in, and only for the two "atk_up_my" names with at least one
            // target value below zero.
            if (skillEffectName.Length <= 0)
            {
                if (sequence.skillEffectName.Equals("atk_up_my_no_damage") ||
                    sequence.skillEffectName.Equals("atk_up_my"))
                {
                    int[] targetUnitIds = sequence.targetUnitIds;
                    foreach (int id in targetUnitIds)
                    {
                        if(sequence.GetApplyValue(id) < 0)
                        {
                            skillEffectName = sequence.skillEffectName;
                            break;
                        }
                    }
                }
            }

            // Same dictionary routing as AttackSkillEffect, but through SetSkill with a
            // one-element values array holding the file name. Names found in neither dictionary
            // are ignored.
            if (!string.IsNullOrEmpty(skillEffectName))
            {
                if (PlayerSkillDictionary.ContainsKey(skillEffectName))
                {
                    string skillSencsfileName = PlayerSkillDictionary[skillEffectName];
                    UnitContainer uc = UnitContainerController.ReturnUnitContainer(sequence.unitId);
                    string[] values = { skillSencsfileName };
                    StartCoroutine(uc.SetSkill(skillSencsfileName, values));
                }
                else if (EnemySkillDictionary.ContainsKey(skillEffectName))
                {
                    string skillSencsfileName = EnemySkillDictionary[skillEffectName];
                    int[] targetUnitIds = sequence.targetUnitIds;
                    foreach (int targetId in targetUnitIds)
                    {
                        UnitContainer uc = UnitContainerController.ReturnUnitContainer(targetId);
                        string[] values = { skillSencsfileName };
                        StartCoroutine(uc.SetSkill(skillSencsfileName, values));
                    }
                }
            }
            yield return null;
        }

        /// <summary>
        /// Shows the miss sprite for a target that took zero. The coroutine runs on the defender's
        /// container, so it is not stopped by this component's StopCoroutine calls.
        /// </summary>
        public IEnumerator PlayDefenseAnimation(MSObject attackMobileSuit_, MSObject defenseMobileSuit_)
        {
            UnitContainer defenseUc = UnitContainerController.ReturnUnitContainer(defenseMobileSuit_.positionInt);
            IDictionary statusFileName = attackMobileSuit_.GetDynamicAssetDictionary();

            defenseUc.StartCoroutine(defenseUc.ShowMissSprite());
            yield return null;
        }

        /// <summary>
        /// Loads the attacker's "attack_hit" asset and waits for the load. On success the result
        /// goes into _srcExplosionEffect. On a failed status it only logs, leaving the field null
        /// after the previous ApplyAttackResult, so targets then show damage numbers without an
        /// explosion.
        /// </summary>
        private IEnumerator LoadAttackHitEffect(MSObject attackMobileSuit_)
        {
            IDictionary statusFileName = attackMobileSuit_.GetDynamicAssetDictionary();

            // 着弾エフェクトダウンロードコールバック
            UnityAction<object, ConnectResponceInfo> callbackExplosionDownload = delegate(object downloadObject, ConnectResponceInfo info)
            {
                if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
                {
                    Debug.LogError("---------- LoadMetaData_CallBack error ----------");
                    Debug.LogError("    statusCode:" + info.statusCode);
                    Debug.LogError("    infoText:" + info.infoText);
                }
                else
                {
                    _srcExplosionEffect = downloadObject as GameObject;
                }
            };
            yield return AssetManager.LoadCacheOrDownLoadObject((string)statusFileName["attack_hit"],
                AssetManager.AssetBundleNameToVersion((string)statusFileName["attack_hit"]),
                typeof(GameObject), callbackExplosionDownload, null, null, "Dummy/Battle/effect_dummy");
        }
 
        /// <summary>
        /// Shows the damage number first, then, if a hit effect was loaded, places a copy under the
        /// defender's explosion object at local origin and unit scale and destroys it after 2
        /// seconds.
        /// </summary>
        public void PlayExplosionAnimation(MSObject attackMobileSuit, MSObject defenseMobileSuit, long damagePoint)
        {
            UnitContainer defenseUc = UnitContainerController.ReturnUnitContainer(defenseMobileSuit.positionInt);
            IDictionary statusFileName = attackMobileSuit.GetDynamicAssetDictionary();

            defenseUc.SetDamagePoint(damagePoint);

            if (_srcExplosionEffect != null)
            {
                GameObject ExplosionEffect = Instantiate(_srcExplosionEffect) as GameObject;

                ExplosionEffect.transform.parent = defenseUc.explosionGameObject.transform;
                ExplosionEffect.transform.localPosition = Vector3.zero;
                ExplosionEffect.transform.localScale = Vector3.one;
                Destroy(ExplosionEffect, 2f);
                ExplosionEffect = null;
            }
        }
        
        private IEnumerator PlayApplyValueAnimation(MSObject defenseMobileSuit, long applyValue)
        {
            UnitContainer defenseUc = UnitContainerController.ReturnUnitContainer(defenseMobileSuit.positionInt);
            defenseUc.SetApplyValue(applyValue);
            yield return null;
        }

        /// <summary>
        /// Loads the death effect by field type and returns after one frame without waiting for the
        /// load. Everything else happens in the callback: the container is marked dead, the "exp_m"
        /// sound and background shake play, and on success the effect is placed and destroyed after
        /// 3 seconds.
        /// </summary>
        public IEnumerator PlayDestroyAnimation(MSObject mobileSuit)
        {
            UnitContainer attackUc = UnitContainerController.ReturnUnitContainer(mobileSuit.positionInt);
            IDictionary statusFileName = mobileSuit.GetDynamicAssetDictionary();

            // The dead state, sound and shake are applied whether or not the download succeeded.
            // Only placing the effect depends on the status code.
            UnityAction<object, ConnectResponceInfo> callbackDestroyDownload = delegate(object downloadObject, ConnectResponceInfo info)
            {
                attackUc.DeadContainer();
                SoundManager.Instance.LoadAndPlayBattleSE("exp_m",SingletonMonoBehaviour<AudioClipLoader>.Instance);
                BattleController.Instance.bgShakeSkill.Play("bg_shake_skill");
                if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
                {
                    Debug.LogError("---------- LoadMetaData_CallBack error ----------");
                    Debug.LogError("    statusCode:" + info.statusCode);
                    Debug.LogError("    infoText:" + info.infoText);
                }
                else
                {
                    GameObject destroyEffect = downloadObject as GameObject;
                    GameObject effect = Instantiate(destroyEffect) as GameObject;

                    effect.transform.parent = attackUc.explosionGameObject.transform;
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.localScale = Vector3.one;
                    Destroy(effect, 3f);
                    effect = null;
                }
            };
            // A fieldType above 1 selects the "dead_space" asset; 0, 1 or any lower value selects
            // "dead_earth".
            string key = BattleController.Instance.fieldType > 1 ? "dead_space" : "dead_earth";
            string fileName = statusFileName[key].ToString();
            AssetManager.LoadCacheOrDownLoadObject(fileName,
                AssetManager.AssetBundleNameToVersion(fileName),
                typeof(GameObject), callbackDestroyDownload, null, null, "Dummy/Battle/effect_dummy");
            yield return null;
        }
        #endregion
        #endregion
    }
}
