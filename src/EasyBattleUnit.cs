/*
 * One unit sprite in a battle force. Initialize places it from UIEasyBattleMain.m_placement, sets
 * a standby texture and an HP bar, and colors its hex. StartAttack hides the bar and moves the
 * unit forward. ResetPosition moves it back and starts Bomb, which drains the displayed life
 * toward after_life frame by frame and spawns an explosion with a sound when the unit ends dead.
 * IsFinish tells the force when that drain is done.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Evmelio.Api.Common;
using Evmelio.Api.Unit;
using FenvaTo;
using Evmelio.Common;
using Evmelio.Mission;

public class EasyBattleUnit : MonoBehaviour
{
	public Color[] m_hex_color              = null;   //!< ヘックスの色
	public Vector3[] m_life_offset          = null;   //!< HP表示の座標
	public GameObject m_prefab_bomb         = null;   //!< ライフが無くなったときのエフェクト

	private UIEasyBattleMain.EasyBattleUnitData m_unit;
	private UISlider m_bar;
    private int m_force_no;
	private float m_life;
    private const string SEBOMB = "exp_l";
	private Vector3 _oriPos;


	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void Initialize(UIEasyBattleMain.EasyBattleUnitData unit, Transform parent, int force_no)
    {
		m_unit = unit;
		m_force_no = force_no;
		transform.parent = parent;
		// placement indexes the second dimension of the 2x7 table, so it must be in 0..6.
		transform.localPosition = UIEasyBattleMain.m_placement[force_no, unit.placement];
       	transform.localScale = Vector3.one;
		
        if (unit.before_life > 0)
        {
			// Force 0 loads standby02 and force 1 loads standby01.
			string[] file_name={"standby02", "standby01"}; 
			Texture2D	texture = Resources.Load("Texture/Mission/EasyBattleTest/"+file_name[force_no]) as Texture2D;
			SetTexture(texture);

            // m_life is set only for units alive at the start; for the rest it keeps its default
            // of 0.
            m_life = unit.before_life;
		}
		else
		{
			transform.Find("BillBord").gameObject.SetActive(false);
		}
		m_bar = transform.Find("BillBord").Find("Progress Bar").GetComponent<UISlider>();
		m_bar.value = GetHpRate();
		// Placements below 4 use the other force's offset (force_no^1 flips 0 and 1); for example
		// force 0 at placement 2 uses m_life_offset[1].
		transform.Find("BillBord").Find("Progress Bar").transform.localPosition = m_life_offset[unit.placement < 4 ? (m_force_no^1): m_force_no];
		transform.Find("Hex").GetComponent<UISprite>().color = m_hex_color[m_force_no];
		_oriPos = transform.localPosition;
    }
	
	/// <summary>
	/// Fraction of max life currently shown, fed to the slider.
	/// </summary>
	float GetHpRate()
	{
		return m_life / m_unit.max_life;
	}

	public void StartAttack()
	{
		transform.Find("BillBord").Find("Progress Bar").gameObject.SetActive(false);

        // Moves to local (0,0,90) inside the force's transform over 0.14 seconds.
        transform.DOLocalMove(new Vector3(0f, 0f, 90f), 0.14f).SetEase(Ease.InOutQuad);
    }

    public void ResetPosition()
    {
		// Units that started dead never took part, so they have nothing to animate.
		if( m_unit.before_life <= 0 )return;
		transform.Find("BillBord").Find("Progress Bar").gameObject.SetActive(true);
        transform.DOLocalMove(_oriPos, 0.2f);
		StartCoroutine(Bomb(0.1f));
    }

	IEnumerator Bomb(float delay)
	{
		// Random.Range with ints excludes the upper bound, so the drain takes 60 to 89 steps; for
		// example 100 life down to 40 with a divisor of 60 removes 1 per frame.
		float sub_rate = (m_life - m_unit.after_life) / Random.Range(60, 90);
		// The last step can take m_life a little below after_life, which still ends the loop.
		while (m_unit.after_life < m_life)
		{
            m_life -= sub_rate;
            m_bar.value = GetHpRate();
			// Yielding 0 resumes on the next frame, so one step is taken per frame.
			yield return 0;
		}

		// The explosion depends on the result from the data, not on the drained m_life.
		if (m_unit.after_life <= 0)
		{
			transform.Find("BillBord").gameObject.SetActive(false);
			transform.Find("BillBord").Find("Progress Bar").gameObject.SetActive(false);
			GameObject bomb = Instantiate(m_prefab_bomb) as GameObject;
            bomb.transform.parent = transform;
			bomb.transform.localPosition = Vector3.zero;
			bomb.transform.localScale = Vector3.one;
			// Puts the explosion's first child where the BillBord's first child sits.
			bomb.transform.GetChild(0).transform.localPosition = transform.Find("BillBord").transform.GetChild(0).transform.localPosition;
			SoundManager.Instance.LoadAndPlayBattleSE(SEBOMB, AudioClipLoader.Instance);
		}
	}

    public bool IsAlive()
    {
        // Uses the battle result, so this is known before any animation has run.
        return m_unit.after_life > 0;
    }

	public void SetTexture(Texture2D texture)
	{
		UITexture target = transform.Find("BillBord").Find("Texture").GetComponent<UITexture>();
		target.mainTexture = texture;
		// Before Initialize has stored unit data, only the texture and its size are set.
		if (m_unit != null)
		{
			// Force 0 units at placements 4 to 6 and force 1 units at placements 0 to 3 draw one
			// depth higher.
			if (m_force_no == 0 && m_unit.placement > 3)
			{
				target.depth += 1;
			}
			else if (m_force_no == 1 && m_unit.placement <= 3)
			{
				target.depth += 1;
			}
		}
		
		if(texture != null){
			
			// Textures taller than 256 pixels get a 560 frame raised to y=85; others get 290 at
			// y=40.
			if(texture.height > 256){
				target.transform.localPosition = new Vector3(0f, 85f, 0f);
				target.SetDimensions(560, 560);
			}else{
				target.transform.localPosition = new Vector3(0f, 40f, 0f);
				target.SetDimensions(290, 290);
			}
		}
	}
	
	public bool IsFinish()
	{
		// True once the drain has reached after_life; a unit whose after_life is not below its
		// life is finished from the start.
		return (m_unit.after_life >= m_life);
	}

}
