/*
 * Fills the NGUI labels of one terms-of-service block, turning each <br> into a line break, and
 * can place the block directly below a previous one.
 */
using System.Collections.Generic;
using UnityEngine;

public class TermsOfServiceItem : MonoBehaviour {
	[SerializeField] private UILabel itemTitle;
	[SerializeField] private List<UILabel> mainTexts;
	[SerializeField] private List<UILabel> specialTexts;
	private List<int> specialNums = new List<int>();
	public void SetTexts(string _itemTitle, List<string> _mainTexts, List<string> _specialTexts, List<int> _specialNums, TermsOfServiceItem oneUpItem = null) {
		itemTitle.text = (_itemTitle).Replace ("<br>", "\n");
		var i = 0;
		// Strings beyond the number of labels are skipped, because i only advances when a label is
		// filled.
		foreach (var str in _mainTexts) {
			if (mainTexts.Count > i) {
				mainTexts [i].text = (str).Replace ("<br>", "\n");
				i++;
			}
		}
		i = 0;
		foreach (var str in _specialTexts) {
			if (specialTexts.Count > i) {
				specialTexts [i].text = (str).Replace ("<br>", "\n");
				i++;
			}
		}
		foreach (var num in _specialNums) {
			if (specialNums.Count > i) {
				specialNums.Add (num);
			}
		}
		if (oneUpItem != null) {
			// Example: a previous block at y -100 with title height 20 and label heights 40 and 30
			// gives -100 - 30 - 40 - 30 = -200.
			var top = oneUpItem.transform.localPosition.y - (oneUpItem.itemTitle.height * 1.5f);
			foreach (var main in oneUpItem.mainTexts) {
				top -= main.height;
			}
			foreach (var main in oneUpItem.specialTexts) {
				top -= main.height;
			}
			gameObject.transform.localPosition = new Vector3 (0f, top, 0f);
		}
	}
}
