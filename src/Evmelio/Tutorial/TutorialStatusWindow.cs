/*
 * Holds Inspector-assigned NGUI widgets for a unit status window: name, rarity, level and
 * next-level bar, four limit sprites, attack, defense and speed, two field-type sprites, skill
 * rows, total cost, movement and frame type.
 */
using UnityEngine;

namespace Evmelio.Tutorial { public class TutorialStatusWindow : MonoBehaviour
	{
		[SerializeField] public GameObject MSFrame;
		[SerializeField] public UILabel MSName;
		[SerializeField] public UISprite MSRarity;
		[SerializeField] public UILabel Level;
		[SerializeField] public UILabel NextLevel;
		[SerializeField] public UISlider NextLevelBar;
		[SerializeField] public UISprite limit01;
		[SerializeField] public UISprite limit02;
		[SerializeField] public UISprite limit03;
		[SerializeField] public UISprite limit04;
		[SerializeField] public UILabel Attack;
		[SerializeField] public UILabel Defense;
		[SerializeField] public UILabel Speed;
		[SerializeField] public UISprite FieldType1Sprite;
		[SerializeField] public UISprite FieldType2Sprite;
		/// <summary>
		/// One TutorialSkillPanel per skill row.
		/// </summary>
		[SerializeField] public TutorialSkillPanel[] SkillPanel;
		[SerializeField] public UILabel TotalCost;
		[SerializeField] public UILabel Movement;
		[SerializeField] public UISprite MSFrameType;
	}

	}
