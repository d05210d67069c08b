/*
 * Sets up skill panel titles from a unit's awakening count and reports each slot's skill type.
 * TitleChange walks the slots from skill_max down to 1 and labels the top slots as leader or boost
 * while awake_count allows. It gives the rest a numbered title, blanks each name, activates the
 * panel and hides its next-level widgets. The properties expose the type numbers and title
 * strings.
 */
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Manager;
using Evmelio.Util;

public class SkillTitleChange : MonoBehaviour 
{
	const string SKILL_TITLE = "スキル";
	const string SKILL_TITLE_L = "L";
	const string SKILL_TITLE_B = "B";
	const int AWAKE_MAX = 3;
	const int LEADER_SKILL = 3;
	const int BOOST_SKILL = 2;
	const int NORMAL_SKILL = 1;
	

	/// <summary>
	/// _skillPanel must hold at least skill_max panels; the null default makes the indexing throw.
	/// With skill_max 4 and awake_count 3, slot 4 is leader, slot 3 is boost and slots 2 and 1 are
	/// normal, returned after Reverse as [1,1,2,3] and indexed by slot minus 1. awake_count 2 gives
	/// only a boost on the top slot, and any other value gives all normal.
	/// </summary>
	public List<int> TitleChange(int skill_max, int awake_count, SkillPanel[] _skillPanel = null){
		List<int> typeList = new List<int>();
		for(int i = skill_max ; i > 0 ; i--){
			if(awake_count == AWAKE_MAX){
				typeList.Add(3);
				SetSkillTitle(_skillPanel,i,"Lスキル");
				awake_count --;
			}else if(awake_count == 2){
				typeList.Add(2);
				SetSkillTitle(_skillPanel,i,"Bスキル");
				awake_count --;
			}else{
				typeList.Add(1);
				SetSkillTitle(_skillPanel,i,SKILL_TITLE+i);
			}

			SetSkillName(_skillPanel[i-1].skillLabel,"-");

			_skillPanel[i-1].gameObject.SetActive(true);

			//nextLvの非表示
			if(_skillPanel[i-1].skillNextLevelBar != null){
				_skillPanel[i-1].nextSkillLabel.gameObject.SetActive(false);
				_skillPanel[i-1].nextLevelLabel.gameObject.SetActive(false);
				_skillPanel[i-1].skillNextLevelBar.gameObject.SetActive(false);
			}
		}
		typeList.Reverse();

		return typeList;
	}

	private void SetSkillTitle(SkillPanel[] _skillPanel,int skillNumber,string str){
		_skillPanel[skillNumber-1].skillText.text = str;
	}

	private void SetSkillName(UILabel _skillLabel, string str){
		_skillLabel.text = str;
	}

	//アクセサ
	public int leader_skill{
		get{
			//リーダースキルの種類
			return LEADER_SKILL;
		}
	}
	//アクセサ
	public int boost_skill{
		get{
			//ブーストスキルの種類
			return BOOST_SKILL;
		}
	}
	//アクセサ
	public int normal_skill{
		get{
			//通常スキルの種類
			return NORMAL_SKILL;
		}
	}
	//アクセサ
	public string leader_skill_str{
		get{
			//リーダースキルの表記
			return SKILL_TITLE_L;
		}
	}
	//アクセサ
	public string boost_skill_str{
		get{
			//ブーストスキルの表記
			return SKILL_TITLE_B;
		}
	}
	//アクセサ
	public string skill_str{
		get{
			//通常スキルの表記
			return SKILL_TITLE;
		}
	}

	//スキルの詳細
	public void SkillNextLvSetActive(SkillPanel[] _skillPanel,int skillNumber,bool setBool){
		_skillPanel[skillNumber-1].nextSkillLabel.gameObject.SetActive(setBool);
		_skillPanel[skillNumber-1].nextLevelLabel.gameObject.SetActive(setBool);
		_skillPanel[skillNumber-1].skillNextLevelBar.gameObject.SetActive(setBool);
	}
}
