/*
 * Holds Inspector-assigned NGUI references for one skill row: its caption objects, skill labels
 * and next-level progress bar.
 */
using UnityEngine;

namespace Evmelio.Tutorial { public class TutorialSkillPanel : MonoBehaviour
{
		[SerializeField]
		public GameObject SkillText;

		[SerializeField]
		public UILabel Skill;

		[SerializeField]
		public GameObject NextLevelText;

		[SerializeField]
		public UISlider SkillNextLevelBar;

		[SerializeField]
		public UILabel NextSkill;
}

}
