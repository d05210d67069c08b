/*
 * Lists a unit's skills of one type as panels stacked by hand under a scroll view. skillType and
 * unit are write-only and must be set before Start, which opens the popup and calls SkillSet on
 * the stored unit. Each shown skill becomes an activated SkillPanel clone whose height grows with
 * its explanation text.
 */
using System;
using System.Collections;
using UnityEngine;
using Evmelio.Util;
using Evmelio.Manager;

public class SkillListPopUp : MonoBehaviour 
{
	[SerializeField]
	private Animator _animator;
	private string user_unit_id;
	bool isShowing;
	private int _skillType;
	[SerializeField]
	private GameObject _popup;
	private IDictionary _unit;
	private int _skillCount;
	[SerializeField]
	private SkillPanel _skillPanel;
	[SerializeField]
	private GameObject _skillListPopupPrefab;
	[SerializeField]
	private UIGrid _grid;
	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
	private GameObject _skillList;
	[SerializeField]
	private UIScrollView _scrollView;
	const string skillTitle = "スキル";

	public int skillType{
		set{_skillType = value;}
	}
	
	public IDictionary unit{
		set{_unit = value;}
	}

	void Start()
	{
		Toggle();
		SkillSet(_unit);
	}

	private void SkillSet(IDictionary iUnit)
	{
		int i = 1;
		IList skills = iUnit["skills"] as IList;
		int panelY = 215;
		int disY = 18;
		foreach (IDictionary skill in skills){
			// Skills without a skill_type key are shown for every type.
			if(skill.Contains("skill_type")){
				if(int.Parse(skill["skill_type"].ToString()) != _skillType){
					continue;
				}
			}
			SkillPanel clone;
			clone = Instantiate(_skillPanel) as SkillPanel;

			//クローンに各入力
			clone.skillExplainLabel.text = skill["explain"].ToString();
			clone.skillLabel.text = skill["name"].ToString();

			// Type 1 titles are numbered by position among the shown skills, starting at 1. Types
			// 2 and 3 get fixed titles, and any other type leaves the clone's title unchanged.
			switch(_skillType){
			case 1:
				clone.skillText.text = skillTitle+i.ToString ();
				break;
			case 2:
				clone.skillText.text = "Bスキル";
				break;
			case 3:
				clone.skillText.text = "Lスキル";
				break;
			}

			// The threshold is level squared times 10 plus 1, so level 2 with exp 10 gives 41,
			// leaving 31. nextLevelLabel shows the current level.
			double skillExp = Math.Pow(int.Parse(skill["level"].ToString()), 2) * 10 + 1;
			double toLvUp = skillExp - int.Parse(skill["exp"].ToString());
			int isExp = int.Parse(skill["exp"].ToString());

			clone.skillNextLevelBar.value = (float)(isExp/skillExp);
			clone.nextLevelLabel.text = skill["level"].ToString();
			clone.nextSkillLabel.text = toLvUp.ToString();

			clone.transform.parent = _scrollView.transform;
			clone.transform.localPosition = new Vector3(4,panelY,0);
			clone.transform.localScale = Vector3.one;
			// The panel grows by its label height minus 18, and the next panel starts 10 below it:
			// a 60-high panel with a 40-high explanation becomes 82, moving the next y from 215 to
			// 123.
			clone.skillWidget.height += clone.skillExplainLabel.height - disY;
			clone.gameObject.SetActive(true);
			i++;
			panelY -= clone.skillWidget.height + 10;
		}
	}

	private void Toggle()
	{
		if(!isShowing)
		{
			_popup.transform.localPosition = new Vector3(0f,0f,0f);
			_animator.SetTrigger("start");
			isShowing = true;
		}
		else
		{
			_animator.SetTrigger("close");
			isShowing = false;
		}
	}
	public void removeMenu(){
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_CLOSE_POPUP.GetSoundName(),AudioClipLoader.Instance);
		
		_popup.transform.localPosition = new Vector3(1000f, 0f, 0f);

		// Destroys the object referenced as _skillListPopupPrefab rather than this component's own
		// object.
		Destroy(_skillListPopupPrefab);
	}

}
