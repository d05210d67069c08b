/*
 * Demo sequence that clones one banner prefab for the player and one for the enemy. A coroutine
 * then fades the black overlay, opens both banners, and updates and closes them one second apart.
 * Finally it plays the overlay's second alpha tween.
 */
using UnityEngine;
using System.Collections;

public class ArvSkillViewManager : MonoBehaviour {
	private	ArvSkillView PlayerSkillView;
	private	ArvSkillView EnemySkillView;
	private	TweenAlpha[] TAlphas;
	
	public	UISprite	ArvBlack;
	public	ArvSkillView	SkillView;
	
	// Use this for initialization
	void Start () {
		TAlphas			=	ArvBlack.GetComponents<TweenAlpha>();
		
		// One data object is reused: SetData overwrites it for the enemy, which works because init
		// applies every value to the player view immediately.
		ArvSkillData data	=	new ArvSkillData();
		PlayerSkillView		=	SetSkillView(SkillView,ArvSkillDataModel.SetData(data,ArvSkillDataModel.ARV_SKILL_SELF));
		EnemySkillView		=	SetSkillView(SkillView,ArvSkillDataModel.SetData(data,ArvSkillDataModel.ARV_SKILL_ENEMY));
		
		StartCoroutine("Sample");
	}
	
	private	ArvSkillView SetSkillView(ArvSkillView view,ArvSkillData data)	{
		ArvSkillView skillView	=	(ArvSkillView)Instantiate(view,Vector3.zero,Quaternion.identity);

		skillView.transform.parent			=	transform;
		skillView.init(data);
		return	skillView;
	}
	
	private	IEnumerator Sample()	{
		yield return	new WaitForSeconds(1);
		
		TAlphas[0].Play();
		
		PlayerSkillView.Open("白い悪魔");
		EnemySkillView.Open("赤い彗星");
		
		yield return	new WaitForSeconds(1);
		
		PlayerSkillView.UpdateText("幻の撃墜王");
		EnemySkillView.Close();

		yield return	new WaitForSeconds(1);

		PlayerSkillView.UpdateText("ソロモンの悪夢");
		
		yield return	new WaitForSeconds(1);
		
		PlayerSkillView.Close();
		
		motionEnd();
		
		yield return	null;
	}
	
	private	void	motionEnd()	{
		TAlphas[1].Play();
	}
}
