/*
 * Opens a popup that lists ten descending cost choices based on the user's attack or defense
 * energy maximum. SetCostList checks DockPartySettingScript's party_flag to pick which maximum to
 * use. It fills the grid with CostLabelScript labels whose close callback dismisses this popup,
 * then repositions the grid and resets the scroll view.
 */
using System;
using UnityEngine;
using Evmelio.Common;
using Evmelio.Manager;

public class SettingPowerPopScript : MonoBehaviour {

	public GameObject costlabelPrefab;

    private bool isShowing;
    public Animator animator;
	
	
	/// <summary>
	/// Fixed number of labels generated, which is also the divisor for the step.
	/// </summary>
	private int COST_COUNT_MAX = 10;
	
	// Use this for initialization
	void Start () {
		Toggle();
		SetCostList();
	}
	
	private void SetCostList()
	{
		GameObject costLabelGrid = GameObject.Find ("CostScrollView/Grid");
		var index = ApiManager.GetResponse <Evmelio.Api.User.Index >();
		var user = index.user;
		var attack_energy_max = user.attack_energy_max;
		var defense_energy_max = user.defense_energy_max;

		int count = 0;
		// party_flag 0 selects attack and 1 selects defense; any other value leaves count at 0, so
		// every label shows 0.
		if(GameObject.Find ("DockPartySettingScript").GetComponent<DockPartySettingScript>().party_flag == 0)
		{
			count = attack_energy_max;
			
		}else if(GameObject.Find ("DockPartySettingScript").GetComponent<DockPartySettingScript>().party_flag == 1)
		{
			count = defense_energy_max;
		}
		
		
		GameObject labelInstance = null;
		// Integer division happens before the float cast, so the step is count/10 rounded down. A
		// maximum of 95 gives a step of 9 and labels 95, 86, …, 14.
		int add = (int)Mathf.Round((float)(count / COST_COUNT_MAX));
		for(int i = 0; i < COST_COUNT_MAX; i++)
		{
			labelInstance = (GameObject)Instantiate(costlabelPrefab);
			// Scale is saved and restored because reparenting under the grid can change
			// localScale.
			Vector3 oldScale = labelInstance.transform.localScale;
			labelInstance.transform.parent = costLabelGrid.transform;
            labelInstance.transform.localScale = oldScale;
			labelInstance.GetComponent<CostLabelScript>().CloseCallback = () =>
			{
				removeMenu();
			};
            
			labelInstance.GetComponent<UILabel>().text = count.ToString();
			count -= add;
		}
		
		// Hides the child sprite on the last label, which holds the smallest value.
		if (labelInstance != null)
		{
			labelInstance.GetComponentInChildren<UISprite>().enabled = false;
		}

		GameObject.Find ("CostScrollView/Grid").GetComponent<UIGrid>().Reposition();
		GameObject.Find ("CostScrollView").GetComponent<UIScrollView>().ResetPosition();

	}
	
    public void Toggle()
    {
        if (!isShowing)
        {
            // 表示前の処理
			this.gameObject.transform.localPosition = new Vector3(0,0,0);
            animator.SetTrigger("start");
            isShowing = true;
        }
        else
        {
            // 表示中の処理
            animator.SetTrigger("close");
            isShowing = false;
        }
    }
	
	// Update is called once per frame
	void Update () {
	}
	
	public void removeMenu()
	{
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_CLOSE_POPUP), AudioClipLoader.Instance);
		this.gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
		// Destroys the panel tagged DetailPopPanel after parking this popup off-screen.
		Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));
	}
}
