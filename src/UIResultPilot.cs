/*
 * Shows one pilot's portrait and animates its level and experience. Initialize sets up an ExpBase
 * and moves to step 1. Update then advances it each frame, showing a level-up badge on each gained
 * level, and moves to step 2 when done. Step 2 is the value UIResultForceWindow.IsGetExpFinish
 * waits for.
 */
using UnityEngine;
using System.Collections;

public class UIResultPilot : MonoBehaviour 
{
	public UIResultLevelUp m_levelup;
	public Color[] m_color;
	public string m_texture_change;
	public GameObject m_levelMaxPrefab;
	
	UIResultLevelUp m_levelup_instance;
	ExpBase m_exp;
	int m_step;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(m_step)
		{
		case 0:
			break;
		
		case 1:
			if(m_exp.AddExp())
			{
				// The badge is created once, then replayed for each later level.
				if(m_levelup_instance == null)
				{
					m_levelup_instance = Instantiate(m_levelup);
					m_levelup_instance.Initialize(transform, -20);
				}else{
					m_levelup_instance.Restart();
				}
			}
			
			if(m_exp.IsFinish())
			{
				
				if(m_exp.m_level == m_exp.m_level_max)
				{
					GameObject max_ins = Instantiate(m_levelMaxPrefab);
					max_ins.transform.parent = transform.parent;
					max_ins.transform.localScale = Vector3.one;
					max_ins.transform.localPosition = new Vector3(-51, -33, 0);
				}
				
				m_step++;
			}
			
			break;
		
		default:
			break;
		}
	}

	public void Initialize(System.Action callBackAnonymousMethod, int no, Transform trs, int unit_id, int level, int level_max, int level_up, int before_exp, int after_exp)
	{
		StartCoroutine(LoadBackgroundTexture(callBackAnonymousMethod, unit_id));
		Color col = m_color[no == 0? 0 : 1];
		
        transform.Find ("PI_re").GetComponent<UISprite>().color = col;
	
		transform.parent = trs;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		
		// The animation runs from the earlier level to the final one: level 12 with level_up 2
		// starts at 10 and targets 12.
		m_exp = new ExpBase();
		m_exp.m_level = level - level_up;
		m_exp.m_level_max = level_max;
		m_exp.m_level_up = level;
		m_exp.SetLabel(transform.GetChild(0).Find("Label_PI_lv"));
		
		m_exp.m_exp = before_exp;
		m_exp.m_exp_max = after_exp;
		m_exp.SetBar(transform.GetChild(0).Find("Progress Bar"));
	
		m_step = 1;
	}

	public int GetStep()
	{
		return m_step;
	}

	private IEnumerator LoadBackgroundTexture(System.Action callBackAnonymousMethod, int no)
    {
        while (!Caching.ready) { yield return null; }

        // The id is padded to five digits, so 42 gives mypage_00042.png. The texture fades in from
        // alpha 0 over 0.5 seconds, and the callback runs even when no texture loaded.
        AssetManager.LoadCacheOrDownLoadObject(string.Format("card/pilot/mypage/mypage_{0:00000}.png", no), 1, typeof(Texture), (obj, info) =>
        {
			Texture2D tex = obj as Texture2D;
            if (tex != null)
            {
           		GameObject obj_ins = transform.GetChild(0).Find(m_texture_change).gameObject;
				UITexture uit = obj_ins.GetComponent<UITexture>();
				uit.mainTexture = tex;
            	uit.color = new Color(1, 1, 1, 0);
				
				TweenAlpha.Begin(obj_ins, 0.5f, 1);
             }
			
			callBackAnonymousMethod();
			
        });
	}
}
