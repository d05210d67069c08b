using UnityEngine;
using Evmelio.Api.Mission.Common;

/// <summary>
/// One row of a mission bonus list: what kind of bonus it is, its name and how many.
/// </summary>
public class UIBonusInfoContainer : MonoBehaviour
{
	public UILabel typeLabel;	/* 種類 */
	public UILabel nameLabel;	/* 名称 */
	public UILabel countLabel;	/* 個数 */

	public void Initialize(UIBriefingScript.BonusInfo bonus)
	{
		SetLabels(bonus.type_name, bonus.name, bonus.count);
	}

	public void Initialize(FirstBonus bonus)
	{
		SetLabels(bonus.type_name, bonus.name, bonus.count);
	}

	public void Initialize(CompleteBonus bonus)
	{
		SetLabels(bonus.type_name, bonus.name, bonus.count);
	}

	/// <summary>
	/// The count reads with grouped thousands, e.g. "x12,000".
	/// </summary>
	private void SetLabels(string typeName, string bonusName, int count)
	{
		typeLabel.text = typeName;
		nameLabel.text = bonusName;
		countLabel.text = string.Format("x{0:#,0}", count);
	}
}
