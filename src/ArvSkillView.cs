/*
 * Drives one skill-name banner. init picks the background texture, caption sprite and vertical
 * position from the data's mode, and tints the sprites and particles. Open, UpdateText and Close
 * then step an Animator through integer states.
 */
using UnityEngine;
using Evmelio.Common;

public class ArvSkillView : MonoBehaviour {

	private	Vector3	InitPosition	=	Vector3.one;
	public	UILabel	ArvSkiiiName;
	public	UITexture   ArvSKillBg;
	public	UISprite LineBTop;
	public	UISprite LineBBottom;
	public	UISprite HBonus;
	public	UISprite HShadow;
	public	UISprite HPlayerEnemy;
	public	UISprite ShadowEffect;
	public	ParticleSystem Ring;
	public	ParticleSystem Star1;
	public	ParticleSystem Star2;
	
	public	Texture2D ArvSelfBg;
	public	Texture2D ArvEnemyBg;
	
	private	Texture2D ArvSKillBgTexture;
	private string HPlayerEnemySpriteName;
	
	private	const	string	ANIMATION_STATE			=	"state";
	private	const	string 	UPDATE_ANIMATION		=	"ArvSkillAnimationUpdate";
	
	[SerializeField]
	private	Animator anim;

	// Use this for initialization
	void Start () {
	
	}
	
	public	void init(ArvSkillData data)	{
		SetVars(data);
		SetTransforme(data);
		SetViewColor(data);
	}
	
	/// <summary>
	/// Only the two mode strings are handled; any other mode keeps the previous texture, sprite
	/// name and position, with the position starting from Vector3.one.
	/// </summary>
	private	void SetVars(ArvSkillData data)	{
		if(data.mode == "arv_skill_self"){
			ArvSKillBgTexture		=	ArvSelfBg;
			HPlayerEnemySpriteName	=	"arv_self_txt";
			// Self banners sit 200 units below the parent's origin and enemy banners 200 above.
			InitPosition.y			=	-200;
		}	else if(data.mode == "arv_skill_enemy")	{
			ArvSKillBgTexture		=	ArvEnemyBg;
			HPlayerEnemySpriteName	=	"arv_enemy_txt";
			InitPosition.y			=	200;
		}
	}
	
	private	void SetTransforme(ArvSkillData data)	{
		transform.localPosition	=	InitPosition;
		transform.localScale	=	Vector3.one;
	}
	
	private	void	SetViewColor(ArvSkillData data)	{
		ArvSKillBg.mainTexture		=	ArvSKillBgTexture;
		HPlayerEnemy.spriteName		=	HPlayerEnemySpriteName;
		ArvSkiiiName.color			=	data.skillTxtColor;
		SetColor(LineBTop,		data.lineColor);
		SetColor(LineBBottom,	data.lineColor);

		SetColor(HBonus,		data.henseiTxtColor);
		SetColor(HShadow,		data.effColor);
		SetColor(ShadowEffect,	data.effColor);
		
		Ring.startColor		=	data.effColor;
		Star1.startColor	=	data.effColor;
		Star2.startColor	=	data.effColor;
	}
	
	/// <summary>
	/// MarkAsChanged makes NGUI rebuild the sprite so the new color shows at once.
	/// </summary>
	private	void SetColor(UIBasicSprite target,Color col)	{
		target.color		=	col;
		target.MarkAsChanged();
	}
	
	//========================================================================
	// textコンポーネントのセット
	//========================================================================
	
	private	void SetText(string str)	{
		ArvSkiiiName.text		=	str;
	} 
	
	public	void Open(string str)	{
		SetText(str);
		
		anim.SetInteger(ANIMATION_STATE,1);
		
	}
	
	public	void UpdateText(string str)	{
		// Play restarts the update clip from time 0 on layer 0, so each new text replays the
		// animation even when the state is already 3.
		SetText(str);
		anim.SetInteger(ANIMATION_STATE,3);
		anim.Play(UPDATE_ANIMATION,0,0);
	}
	
	public	void Close()	{
		anim.SetInteger(ANIMATION_STATE,2);
		
	}
	
	public	bool IsPlaying()	{
		// A fresh Animator reads 0 here, so a banner counts as playing before Open too, and stops
		// counting only once Close sets 2.
		return	anim.GetInteger(ANIMATION_STATE) != 2;
	}
	
	/// <summary>
	/// Both methods play the hit-impact sound through the battle SE mixer group, loading the clip
	/// by name.
	/// </summary>
	private void PlaySEFirst()	{
		SoundManager.Instance.LoadAndPlayBattleSE(
			SoundDiv.SE_HITIMPACT.GetSoundName(),
			SingletonMonoBehaviour<AudioClipLoader>.Instance);
	}
	
	private void PlaySE()	{
		SoundManager.Instance.LoadAndPlayBattleSE(
			SoundDiv.SE_HITIMPACT.GetSoundName(),
			SingletonMonoBehaviour<AudioClipLoader>.Instance);
	}
}
