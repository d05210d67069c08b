/*
 * Fills one result card for a newly obtained pilot or unit: name, level as current/max, cost,
 * rarity icon, type icon, skill names and attack/defense figures. Each PanelInit overload first
 * grows the layout when there are two or more skills. It then picks a single-value view when the
 * before value is zero, or a before/after view with arrows otherwise. Layout moves are relative to
 * the current transforms, and the height bonus is kept in a field, so a second call on the same
 * instance shifts the objects again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Evmelio.Tutorial
{
	public class GachaGetMSPanel : MonoBehaviour
	{
		// 初期化
		public void PanelInit(Evmelio.Api.Common.Pilot pilotData)
		{
			name.text = pilotData.pilot_name;
			level.text = pilotData.level + "/" + pilotData.max_level;
			cost.text = pilotData.total_cost.ToString();
			SetRarity (pilotData.rarity);
			attackHeader.text = "攻撃補正値";
			defenseHeader.text = "耐久補正値";

			// Skill names go into the skills Text list in order, one entry per skill. With no
			// skills, only the first Text shows a dash.
			List<Evmelio.Api.Common.Skills> skill = pilotData.skills;
			if (skill.Count != 0)
			{
				int count = 0;
				foreach (var obj in skill)
				{
					skills[count].text = obj.skill_name;
					count++;
				}

				// パイロットスキル2
				if (skill.Count >= 2) {
					// With two or more skills, the extra 40 units of height is stored in addHight
					// so the minHeight set below includes it. The main objects shift up 36 (18 *
					// 2) and the dialog background grows by 40. With one skill, the second-skill
					// row is hidden instead.
					addHight = 40;
					
					foreach (GameObject obj in mainObjects)
					{
						obj.transform.localPosition = new Vector3(obj.transform.localPosition.x,obj.transform.localPosition.y + 18 * 2,obj.transform.localPosition.z);
					}
					mainDialogImage.rectTransform.sizeDelta = new Vector2 (mainDialogImage.rectTransform.sizeDelta.x, mainDialogImage.rectTransform.sizeDelta.y + addHight);
				}
				else
				{
					foreach (GameObject obj in skill2Objects) obj.SetActive(false);
				}

			}
			else
			{
				skills[0].text = "--";
			}

			// A zero before_attack picks the single-value view: the top objects are shown and only
			// the current attack/defense appear. Otherwise the before value goes in the first Text
			// and the current value in the second, with arrows between them. Example: two skills
			// and before_attack 0 give minHeight 270 + 40 = 310; one skill and a nonzero
			// before_attack give 220.
			if(pilotData.before_attack == 0)
			{
				foreach(GameObject obj in topObjects) obj.SetActive(true);
				layoutElement.minHeight = 270 + addHight;

				// パイロットスキル2
				foreach(GameObject obj in mainObjects) obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - 20, 0);
				foreach(GameObject obj in topObjects) obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y + 10, 0);

				// Values are shown with two decimals and a percent sign, so 12.5 becomes "12.50%".
				attack[0].text = string.Format("{0}%",pilotData.attack.ToString("f2"));;
				defense[0].text = string.Format("{0}%",pilotData.defense.ToString("f2"));;
				attack[1].gameObject.SetActive(false);
				defense[1].gameObject.SetActive(false);
				attackArrow.SetActive(false);
				defenseArrow.SetActive(false);
			}
			else
			{
				layoutElement.minHeight = 220 + addHight;
				attack[0].text = string.Format("{0}%",pilotData.before_attack.ToString("f2"));
				defense[0].text = string.Format("{0}%",pilotData.before_defense.ToString("f2"));
				attack[1].text = string.Format("{0}%",pilotData.attack.ToString("f2"));;
				defense[1].text = string.Format("{0}%",pilotData.defense.ToString("f2"));;
				attack[1].gameObject.SetActive(true);
				defense[1].gameObject.SetActive(true);
				attackArrow.SetActive(true);
				defenseArrow.SetActive(true);
			}
		}
		
		/// <summary>
		/// Same flow as the pilot overload, but the skills come as an array and a type icon is set.
		/// The stats are whole raw values with no percent sign, and the single-value view uses 260
		/// as its base height with a 25-unit shift.
		/// </summary>
		public void PanelInit(Evmelio.Api.Common.TutorialGachaGetUnit unitData)
		{
			name.text = unitData.ms_name;
			level.text = unitData.level + "/" + unitData.max_level;
			cost.text = unitData.ms_cost.ToString();
			SetRarity (unitData.rarity);
			SetType (unitData.ms_type);

			Evmelio.Api.Common.Skills[] skill = unitData.skills;
			if (skill.Length != 0)
			{
				int count = 0;
				foreach (var obj in skill)
				{
					skills[count].text = obj.skill_name;
					count++;
				}

				// パイロットスキル2
				if (skill.Length >= 2) {
					addHight = 40;

					foreach (GameObject obj in mainObjects) {
						obj.transform.localPosition = new Vector3 (obj.transform.localPosition.x, obj.transform.localPosition.y + 18 * 2, obj.transform.localPosition.z);
					}
					mainDialogImage.rectTransform.sizeDelta = new Vector2 (mainDialogImage.rectTransform.sizeDelta.x, mainDialogImage.rectTransform.sizeDelta.y + addHight);
				}
				else
				{
					foreach (GameObject obj in skill2Objects) obj.SetActive(false);
				}
			}
			else
			{
				skills[0].text = "--";
			}

			attackHeader.text = "攻撃力";
			defenseHeader.text = "耐久力";
			if(unitData.before_ms_attack == 0)
			{
				foreach(GameObject obj in topObjects) obj.SetActive(true);
				layoutElement.minHeight = 260 + addHight;

				// パイロットスキル2
				foreach(GameObject obj in mainObjects) obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - 25, obj.transform.localPosition.z);
				foreach(GameObject obj in topObjects) obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y + 25, obj.transform.localPosition.z);

				attack[0].text = unitData.ms_attack.ToString();
				defense[0].text = unitData.ms_defense.ToString();
				attack[1].gameObject.SetActive(false);
				defense[1].gameObject.SetActive(false);
				attackArrow.SetActive(false);
				defenseArrow.SetActive(false);
			}
			else
			{
				layoutElement.minHeight = 220 + addHight;
				attack[0].text = unitData.before_ms_attack.ToString();
				defense[0].text = unitData.before_ms_defense.ToString();
				attack[1].text = unitData.ms_attack.ToString();
				defense[1].text = unitData.ms_defense.ToString();
				attack[1].gameObject.SetActive(true);
				defense[1].gameObject.SetActive(true);
				attackArrow.SetActive(true);
				defenseArrow.SetActive(true);
			}
		}


		// レアリティ
		void SetRarity(int _rarity)
		{
			// Rarity values map onto six sprites: 1 to index 0, 2 to 1, 3-4 to 2, 5-7 to 3, 8-9 to
			// 4 and 10 to 5. Any other value only logs and leaves the previous sprite.
			if (_rarity == 1) {
				rarity.sprite = raritys [0];
			}else if(_rarity == 2) {
				rarity.sprite = raritys [1];
			}else if (_rarity == 3 || _rarity == 4) {
				rarity.sprite = raritys [2];
			}else if (_rarity == 5 || _rarity == 6 || _rarity == 7) {
				rarity.sprite = raritys [3];
			}else if(_rarity == 8 || _rarity == 9) {
				rarity.sprite = raritys [4];
			} else if (_rarity == 10) {
				rarity.sprite = raritys [5];
			} else {
				Debug.Log ("error rarity !!");
			}
		}

		// タイプ
		void SetType(int ms_type)
		{
			// Types 0 and 1 leave the type icon untouched. Any other value shows the icon and
			// indexes types directly by ms_type, so types needs an entry at every index up to the
			// largest type used.
			if (ms_type != 0 && ms_type != 1) 
			{
				type.gameObject.SetActive(true);
				type.sprite = types [ms_type];
			}
		}
		
		/// <summary>
		/// Objects of the second skill row, hidden when there is exactly one skill.
		/// </summary>
		[SerializeField]
		private List<GameObject> skill2Objects;
		
		[SerializeField]
		private UnityEngine.UI.Image rarity;
		
		[SerializeField]
		private UnityEngine.UI.Image type;	
		
		[SerializeField]
		private UnityEngine.UI.Text name;
		
		[SerializeField]
		private UnityEngine.UI.Text level;
		
		[SerializeField]
		private UnityEngine.UI.Text attackHeader;	
		
		[SerializeField]
		private UnityEngine.UI.Text defenseHeader;	
		
		[SerializeField]
		private List<UnityEngine.UI.Text> attack;

		[SerializeField]
		private GameObject attackArrow;
		
		[SerializeField]
		private List<UnityEngine.UI.Text> defense;	

		[SerializeField]
		private GameObject defenseArrow;
		
		[SerializeField]
		private UnityEngine.UI.Text cost;	
		
		[SerializeField]
		private List<UnityEngine.UI.Text> skills;

		/// <summary>
		/// Its minHeight is set by PanelInit so the parent layout reserves room for the card.
		/// </summary>
		[SerializeField]
		private UnityEngine.UI.LayoutElement layoutElement;
		
		/// <summary>
		/// Public so the creating controller can assign the unit's picture after PanelInit.
		/// </summary>
		public Image unitImage;

		// パイロットスキル2
		[SerializeField] private List<GameObject> mainObjects;

		/// <summary>
		/// Shown only in the single-value view, where these move up while mainObjects move down.
		/// </summary>
		[SerializeField] private List<GameObject> topObjects;
		
		[SerializeField] private Image mainDialogImage;
		/// <summary>
		/// Extra height from the two-skill case, added into every minHeight set afterwards; once
		/// set to 40 it is never reset.
		/// </summary>
		private float addHight = 0;


		// ms rarity icon
		[SerializeField] private GameObject statusParent;

		/// <summary>
		/// Six rarity sprites, indexed by SetRarity.
		/// </summary>
		[SerializeField]
		private List<Sprite> raritys;

		// ms type icon
		[SerializeField]
		private List<Sprite> types;
	}
}
