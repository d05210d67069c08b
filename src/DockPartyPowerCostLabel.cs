/*
 * Shows the summed total_cost of the units in whichever party, attack or defense, is centered in a
 * scroll grid. LateUpdate picks the party list and type from the centered child's name. It
 * recomputes only when the party changes or the SettingPower label text changes, not every frame.
 * UpdateInfo resolves each forward and back unit id against DockResponseManager.units.
 */
using System.Collections;
using UnityEngine;

public class DockPartyPowerCostLabel : MonoBehaviour
{
	[SerializeField]
	private UICenterOnChild PartyContainer;

	[SerializeField]
	private UILabel PowerCostLabel;

	[SerializeField]
	private UILabel SettingPowerLabel;

	protected string mCurPowerText = string.Empty;

	protected string mLastPowerText = string.Empty;

	protected string mCurrentParty = string.Empty;

	protected string mLastParty = string.Empty;

	/// <summary>
	/// Read once when the component is created; LateUpdate reassigns it every frame before use.
	/// </summary>
	protected IList mPartyDummy = DockResponseManager.party;

	private void UpdateInfo()
	{
		// For example, forward units costing 10 and 12 and one back unit costing 8 give 30; ids
		// with no matching unit add nothing.
		int num = 0;
		foreach (IDictionary item in mPartyDummy)
		{
			IDictionary dictionary = item["units"] as IDictionary;
			if (item["party_type"].ToString() == mCurrentParty)
			{
				foreach (long item2 in dictionary["forward"] as IList)
				{
					foreach (IDictionary unit in DockResponseManager.units)
					{
						if (unit["user_unit_id"].ToString() == item2.ToString())
						{
							num += GAWUtils.GetInt(unit, "total_cost");
						}
					}
				}
				foreach (long item3 in dictionary["back"] as IList)
				{
					foreach (IDictionary unit2 in DockResponseManager.units)
					{
						if (unit2["user_unit_id"].ToString() == item3.ToString())
						{
							num += GAWUtils.GetInt(unit2, "total_cost");
						}
					}
				}
			}
			PowerCostLabel.text = num.ToString();
		}
	}

	private void LateUpdate()
	{
		mPartyDummy = DockResponseManager.party;
		if (PartyContainer.centeredObject.name == "AttackParty")
		{
			mPartyDummy = DockResponseManager.party_attack;
			mCurrentParty = "attack";
		}
		else if (PartyContainer.centeredObject.name == "DefenceParty")
		{
			mPartyDummy = DockResponseManager.party_defense;
			mCurrentParty = "defense";
		}
		// Nothing happens until the party data has loaded.
		if (mPartyDummy == null)
		{
			return;
		}
		// A party switch returns early, so a power-text change in the same frame is compared on
		// the next frame.
		if (mCurrentParty != mLastParty)
		{
			UpdateInfo();
			mLastParty = mCurrentParty;
			return;
		}
		mCurPowerText = SettingPowerLabel.text;
		if (mCurPowerText != mLastPowerText)
		{
			UpdateInfo();
			mLastPowerText = mCurPowerText;
		}
	}
}
