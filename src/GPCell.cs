/*
 * Fills one GP purchase row from a server dictionary. InitCommon stores the bundle id and price
 * and writes both labels. InitBonus does the same, then passes each GPWithBonus entry to the
 * matching serialized GPBonus slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GPCell : MonoBehaviour {

	public string GPBundleID { get; private set; }
	public int Price { get; private set; }

	[SerializeField]
	private UILabel GPNumLabel = null;
	[SerializeField]
	private UILabel GPPriceLabel = null;

	[SerializeField] private List<GPBonus> GPBonusList = new List<GPBonus>();

	private void InitCommon(IDictionary info) {
		int gp = GAWUtils.GetInt (info, "GP");
		Price = GAWUtils.GetInt (info, "Price");
		GPBundleID = GAWUtils.GetString (info, "GPBundleID");
		GPNumLabel.text = gp + "[0080FFFF]GP";
		GPPriceLabel.text = "￥" + Price;
	}

	public void InitNormal(IDictionary info) {
		InitCommon (info);
	}

	public void InitBonus(IDictionary info) {
		InitCommon (info);
		var gpBonusList = info ["GPWithBonus"] as IList;
		if (gpBonusList == null)
			return;
		for (int i = 0; i < gpBonusList.Count; i++) {
			IDictionary gpBonusInfo = gpBonusList[i] as IDictionary;
			// Entries beyond the serialized slots are ignored. With three slots and five entries,
			// only the first three are shown.
			if (i < GPBonusList.Count) {
				GPBonusList[i].Init(gpBonusInfo);
			}
		}
	}
}
