/*
 * Builds one result window for a numbered force. Initialize parents it under ResultRoot, labels it
 * and plays its opening animation, then AddUnit and AddPilot fill up to five slots with level and
 * experience displays. IsGetExpFinish is polled until every filled slot has finished its
 * experience animation, and Close then plays the closing animation and destroys the window.
 * Initialize must run first, since it allocates the slot arrays and the animation list the other
 * methods use.
 */
using UnityEngine;

public class UIResultForceWindow : MonoBehaviour 
{
	public UIResultUnit prefab_fource_unit;
	public UIResultPilot prefab_fource_pilot;
	public float[] start_delay;

	UIPlaySoundWithTween[] window_animation;

	int force_no;
	UIResultUnit[] unit;
	UIResultPilot[] pilot;
	
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	/// <summary>
	/// no is one-based: window number 1 reads start_delay[0], so start_delay needs an entry for
	/// each window number used.
	/// </summary>
	public void Initialize(int no,float ofs_y,int exp =0)
	{
		transform.parent = GameObject.Find("ResultRoot").transform;
		transform.localPosition = new Vector3(0, ofs_y, 0);
		transform.localScale = Vector3.one;

		transform.GetChild(0).Find ("flm").Find ("Label_num").GetComponent<UILabel>().text = no.ToString();

		unit = new UIResultUnit[5];
		pilot = new UIResultPilot[5];
		window_animation = transform.GetChild(0).GetComponents<UIPlaySoundWithTween>();
		window_animation[0].Start(start_delay[no - 1],true);

		force_no = no;
	}

	public void AddUnit(System.Action callBackAnonymousMethod, int no,  int unit_id, int level, int level_max, int level_up, int before_exp, int after_exp)
	{
		if(no >=0 && no < 5 )
		{
			UIResultUnit ins = Instantiate(prefab_fource_unit);
			ins.Initialize(callBackAnonymousMethod, no, transform.GetChild(0).GetChild(no), unit_id, level, level_max, level_up, before_exp, after_exp);
			unit[no] = ins;
		}
	}

	public void AddPilot(System.Action callBackAnonymousMethod, int no,  int unit_id, int level, int level_max, int level_up, int before_exp, int after_exp)
	{

		if(no >=0 && no < 5 )
		{
			UIResultPilot ins = Instantiate(prefab_fource_pilot);
			ins.Initialize(callBackAnonymousMethod, no, transform.GetChild(0).GetChild(no).GetChild(0), unit_id, level, level_max, level_up, before_exp, after_exp);
			pilot[no] = ins;
		}
	}

	/// <summary>
	/// A slot counts as finished once it reaches step 2; empty slots fail Unity's object test and
	/// are skipped.
	/// </summary>
	public bool IsGetExpFinish()
	{
		for(int i=0;i<unit.Length;i++)
		{
			if(unit[i] && unit[i].GetStep() < 2)
			{
				return false;
			}
		}

		for(int i=0;i<pilot.Length;i++)
		{
			if(pilot[i] && pilot[i].GetStep() < 2)
			{
				return false;
			}
		}
		
		return true;
	}

	public void Close()
	{
		window_animation[1].Start(start_delay[force_no - 1],true);

		Destroy(gameObject,start_delay[force_no - 1] + 1);
	}
}
