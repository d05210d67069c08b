/*
 * Holds per-side banner settings and fills them for the self or enemy mode with fixed RGB colors.
 */
using UnityEngine;

public class ArvSkillData	{
	public	string		mode;
	public	Color		skillTxtColor;
	public	Color		henseiTxtColor;
	public	Color		effColor;
	public	Color		lineColor;
}

public class ArvSkillDataModel	{

	public	const	string	ARV_SKILL_SELF		=	"arv_skill_self";
	public	const	string	ARV_SKILL_ENEMY		=	"arv_skill_enemy";
	
	/// <summary>
	/// Mutates and returns the same instance; an unknown mode leaves it untouched.
	/// </summary>
	public	static	ArvSkillData	SetData(ArvSkillData data,string mode)	{
		if(mode == ARV_SKILL_SELF)	{
			data.mode				=	ARV_SKILL_SELF;
			data.skillTxtColor		=	getColor(101,224,255);
			data.henseiTxtColor		=	getColor(1,1,1);
			data.effColor			=	getColor(6,171,243);
			data.lineColor			=	getColor(101,224,255);
			
		}	else if(mode == ARV_SKILL_ENEMY)	{
			data.mode				=	ARV_SKILL_ENEMY;
			data.skillTxtColor		=	getColor(255,180,184);
			data.henseiTxtColor		=	getColor(0,0,0);
			data.effColor			=	getColor(247,29,49);
			data.lineColor			=	getColor(247,25,109);
		}
		
		return data;
	}
	
	/// <summary>
	/// Scales 0–255 channels to Unity's 0–1 range with alpha 1; e.g. (101, 224, 255) gives about
	/// (0.40, 0.88, 1.0).
	/// </summary>
	public	static	Color	getColor(float r,float g,float b)	{
		return	new	Color(r / 255f,g / 255f,b / 255f);
	}
}
