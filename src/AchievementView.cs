using UnityEngine;

/// <summary>
/// One achievement row of a party's ability list.
/// </summary>
public class AchievementView : MonoBehaviour
{
	public UILabel label;

	public int achievementId;

	public string text
	{
		get { return label.text; }
		set { label.text = value; }
	}
}
