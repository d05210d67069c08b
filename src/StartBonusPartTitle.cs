/*
 * Sets the part title text shown by this component.
 */
using UnityEngine;
using UnityEngine.UI;
using Evmelio.Manager;

public class StartBonusPartTitle : MonoBehaviour
{
	[SerializeField]
	private Text partTitle;

	public void Init(string _title){
	
		partTitle.text = _title;
	
	}


}
