/*
 * Acts as a static front for one scene instance that Awake stores: the skill methods look up each
 * target's UnitContainer by its positionInt and apply effects or status icons, starting coroutines
 * on the stored instance. It also places and starts or resets the cut-in shown before an attack
 * skill.
 */
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class Camera2D_Manager : MonoBehaviour
{
    public BeforeSkillCutin beforeSkillSequenceCutin;

    /// <summary>
    /// Set in Awake; every static method below that reaches a coroutine or the cut-in needs this
    /// instance.
    /// </summary>
    private static Camera2D_Manager instance;

    private void Awake()
    {
        instance = this;
    }

    private void Destroy()
    {
        instance = null;
    }

    //-------------------------------------
    // Init
    //-------------------------------------
	public static void Formation2DInit( List<ObjectMS> objectMSList )
	{
		UnitContainerController.InitMobileSuitDatas( objectMSList );
	}


	//=============================================================================================
	#region スキル系
	//--------------------------------
	//スキルエフェクト表示
	//--------------------------------
	public static void DispEffect( List<ObjectMS> targetList, string skillName )
	{
		foreach( ObjectMS targetMS in targetList )
		{
			UnitContainer target = UnitContainerController.ReturnUnitContainer( targetMS.positionInt );
            instance.StartCoroutine(target.SetSkillEffect( skillName ));
		}
	}

	//--------------------------------
	//スキルステータス表示
	//--------------------------------
	public static void AddStatus( List<ObjectMS> targetList, string skillName, string skillIcons )
	{
		// Icons are colon-separated; StringSplitOptions.None keeps empty entries, so "a::b" gives
		// three icons, the middle one empty.
		string[] icons = skillIcons.Split(new string[]{":"}, System.StringSplitOptions.None);
		
		foreach( ObjectMS targetMS in targetList )
		{
			UnitContainer target = UnitContainerController.ReturnUnitContainer( targetMS.positionInt );
			// Runs as a coroutine on the shared instance so the animation can span frames, unlike
			// the direct call in AddStatusWithoutAnimation.
			instance.StartCoroutine(target.SetSkill( skillName, icons ));
		}
	}

	//--------------------------------
	//スキルステータス表示(アニメーションなし)
	//--------------------------------
	public static void AddStatusWithoutAnimation( List<ObjectMS> targetList, string skillName, string skillIcons )
	{
		string[] icons = skillIcons.Split(new string[]{":"}, System.StringSplitOptions.None);

		foreach( ObjectMS targetMS in targetList )
		{
			UnitContainer target = UnitContainerController.ReturnUnitContainer( targetMS.positionInt );
			target.SetSkillWithoutAnimation( skillName, icons );
		}
	}

	//--------------------------------
	//攻撃時スキルの直前のカットインを表示する。
	//--------------------------------
	public static void DisplayAttackSkillCharactor( int hasPilot, string skillName, ObjectMS objMS )
	{
		
		// The cut-in is parented under the player anchor for friendly units and under the enemy
		// anchor otherwise.
		instance.beforeSkillSequenceCutin.SelfObject.transform.parent = objMS.isFriend ? instance.beforeSkillSequenceCutin.attackSkillPlayer.transform : instance.beforeSkillSequenceCutin.attackSkillEnemy.transform;

		string modelName = objMS.charcterFileName;

		// Only hasPilot 1 means true; any other value is passed on as false.
		instance.beforeSkillSequenceCutin.Init( modelName, skillName, objMS, (hasPilot==1), null );
	}

	//--------------------------------
	//攻撃前カットインを表示をキャンセル
	//--------------------------------
	public static void CancelDisplayBeforeSkill()
	{
		instance.beforeSkillSequenceCutin.Reset();
	}

	#endregion
	//=============================================================================================
}
