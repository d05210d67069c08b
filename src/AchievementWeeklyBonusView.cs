using UnityEngine;

/// <summary>
/// The bonus row under an achievement; its mark shows when the bonus is this week's.
/// </summary>
public class AchievementWeeklyBonusView : MonoBehaviour
{
	public UILabel label;
	public GameObject weeklyBonusMark;

	public string text
	{
		get { return label.text; }
		set { label.text = value; }
	}

	public bool isWeeklyBonus
	{
		get { return weeklyBonusMark.activeSelf; }
		set { weeklyBonusMark.SetActive(value); }
	}
}
