/*
 * Static entry points that battle code calls for 2D unit-container effects and the pre-skill
 * cut-in, all routed through the one scene instance. Awake stores that instance and OnDestroy
 * clears it, so the static methods work only while the controller exists. Each target's container
 * is found by its positionInt, and the container's coroutines run on this controller.
 */
using UnityEngine;
using System.Collections;
using Evmelio.Extensions;
using Evmelio.Common;
using Evmelio.Controller.Battle;
using Evmelio.Controller.Common;
using FenvaTo;
using UnityEngine.Events;
using Evmelio.DataModel.Battle;

namespace Evmelio.Controller.Battle
{
    public class Camera2dController : ControllerBase {
        public BeforeSkillCutin beforeSkillSequenceCutin;
        static Camera2dController instance;

        void Awake () {
            instance = this;
        }

        protected override void OnDestroy () {
            base.OnDestroy ();
            instance = null;
        }
		
        /// <summary>
        /// Waits for UnitContainerController to set up containers for the given mobile suits;
        /// BattleController.Start yields on this.
        /// </summary>
        public static IEnumerator Formation2DInit ( MSObject[] objectMSList ) {
            yield return instance.StartCoroutine(UnitContainerController.InitMobileSuitDatas( objectMSList ));
		}
		
        public static void DispEffect ( MSObject[] targetList, string skillName ) {
            foreach ( var target in targetList ) {
                UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer( target.positionInt );
                // The effect coroutines are started without waiting, so all targets animate
                // together.
                instance.StartCoroutine( unitContainer.SetSkillEffect( skillName ) );
            }
        }

        public static void AddStatus ( MSObject[] targetList, string skillName, string skillIcons ) {
			// Icons arrive as one colon-separated string. With None, empty items are kept, so
			// "a::b" gives three entries with an empty one in the middle.
			string[] skillIconArray = skillIcons.Split( new string[]{ ":" }, System.StringSplitOptions.None );
            foreach ( var target in targetList ) {
                UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer( target.positionInt );
                instance.StartCoroutine( unitContainer.SetSkill( skillName, skillIconArray ) );
            }
        }

        /// <summary>
        /// Same as AddStatus, but the status is applied at once on each container without a
        /// coroutine.
        /// </summary>
        public static void AddStatusWithoutAnimation ( MSObject[] targetList, string skillName, string skillIcons ) {
			string[] skillIconArray = skillIcons.Split( new string[]{ ":" }, System.StringSplitOptions.None );
			foreach ( var target in targetList ) {
				UnitContainer unitContainer = UnitContainerController.ReturnUnitContainer( target.positionInt );
				unitContainer.SetSkillWithoutAnimation( skillName, skillIconArray );
			}
		}

        /// <summary>
        /// Attaches the cut-in to the player or enemy anchor according to objMS.isFriend. It then
        /// initializes the cut-in with the pilot image for the unit's starting position, or an
        /// empty name when there is none; hasPilot counts as true only when it is exactly 1. With
        /// no pilot list the cut-in is moved but not initialized.
        /// </summary>
        public static void DisplayAttackSkillCharactor ( int hasPilot, string skillName, MSObject objMS, bool isHeadVisible_ = true ) {
            // 自軍敵軍の判別
            instance.beforeSkillSequenceCutin.SelfObject.transform.parent = objMS.isFriend ? instance.beforeSkillSequenceCutin.attackSkillPlayer.transform : instance.beforeSkillSequenceCutin.attackSkillEnemy.transform;
		
            if ( BattleController.Instance.listPilots != null ) {
                string strCharFileName = BattleController.GetCharacterFileName( objMS.strInitPosition );
                
                instance.beforeSkillSequenceCutin.Init(	
                    strCharFileName, /* プレイヤーのファイル名 */
                    skillName, 		/* スキル名 */
                    objMS, 			/* このスキルを発動するMSのパラメータ */
                    (hasPilot == 1), /* パイロットが乗っているかどうか */
                    null,
                    isHeadVisible_
                );
            }
        }

        // スキル発動前に保持しておいたパイロット画像　破棄
        public static void CancelDisplayBeforeSkill () {
            instance.beforeSkillSequenceCutin.Reset();
        }

	}
}
