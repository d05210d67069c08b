/*
 * Fills one party card for the dissolution popup. It sets the number, force and cost-title labels,
 * then clones each unit icon under the root transform with the same index, using a one-frame
 * coroutine. The popup reads Number and isEnable back when it centers on the card. isEnable turns
 * true as soon as any icon clone is placed, so a card with every slot empty stays false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DockDissolutionPartyView : MonoBehaviour {

    [SerializeField]
    private UILabel _ledForceLabel;
    [SerializeField]
    private UILabel _partyNumLabel;
    [SerializeField]
    private UILabel _costTitleLabel;

    [SerializeField]
    private GameObject _prefab;

	[SerializeField]
	private List<Transform> _rootList = new List<Transform>();

	[SerializeField]
	private List<GameObject> _blankMarkList = new List<GameObject>();

	public int Number{get;set;}

    public bool isEnable{get;set;}

    public void SetPartyView(int partyNum, string ledForce, DockUnitIcon[] unitDatas)
    {
        _ledForceLabel.text = ledForce;
        // The cost title is hidden when ledForce is null or empty, so the force label then shows
        // without its heading.
        _costTitleLabel.gameObject.SetActive(!string.IsNullOrEmpty(ledForce));
        _partyNumLabel.text = partyNum.ToString();
		this.Number = partyNum;
		
		List<int> nullIconList = new List<int>();
        // The loop runs over _rootList, so unitDatas needs at least that many entries. Each
        // non-null entry is cloned into the root of the same index, and each null slot index is
        // collected.
        for (int i = 0; i < _rootList.Count; i++)
        {
            if(unitDatas[i] != null)
            {
                GameObject icon = unitDatas[i].gameObject;
                if(icon != null)
                {
					StartCoroutine(GenerateIcon(icon, _rootList[i]));
                }
            }else{
				nullIconList.Add (i);
            }
        }
		
		// A blank mark is shown only when exactly one slot is empty. For example, nulls at 1 and 3
		// leave every mark off.
		if(nullIconList.Count == 1){
			int index = nullIconList[0];
			_blankMarkList[ index ].SetActive(true);
		}
    }

	private IEnumerator GenerateIcon(GameObject icon, Transform parent)
	{
		// The clone gets layer 10, scale 1 and local position zero on its root slot. Its
		// BoxCollider is switched off, so the source icon must carry one.
		GameObject work = Instantiate(icon) as GameObject;
		work.layer = 10;
		work.transform.parent = parent;
		work.transform.localScale = new Vector3(1f, 1f, 1f);
		work.transform.localPosition = Vector3.zero;
		work.GetComponent<BoxCollider>().enabled = false;
        this.isEnable = true;
		yield return null;
	}
}
