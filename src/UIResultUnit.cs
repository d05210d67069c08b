/*
 * Drives one unit's result panel. Initialize tints its sprites, parents it, builds an ExpBase from
 * the old and new level and exp, and starts a coroutine that downloads a background texture. While
 * m_step is 1, Update adds one exp point per frame and shows a level-up effect for each level
 * gained. When the targets are reached it adds a max-level marker if needed and moves to step 2,
 * which callers can poll through GetStep.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Holds a level and an exp value, where each level takes 100 exp points, and counts upward from
/// the starting values toward m_level_up and m_exp_max.
/// </summary>
public class ExpBase
{
	public UILabel m_label;
	public UISlider m_bar;

	public int m_level;
	public int m_level_up;
	public int m_level_max;
	public int m_exp;
	public int m_exp_max;

	//-------------------------------------------------------------
	public bool AddExp()
	{
		bool isLevelUp = false;
		// Example: level 3, exp 98, targets 4 and 20: the second call wraps exp to 0 at level 4
		// and returns true, then 20 more calls reach exp 20.
		if (m_level < m_level_up || m_exp < m_exp_max)
		{
			// debug for touch
			if (Input.GetMouseButtonDown(0))
			{
				// A click jumps straight to the targets and reports a level-up only if the level
				// changes.
				isLevelUp = !(m_level == m_level_up);
				m_level  = m_level_up;
				m_exp = m_exp_max;
			}
			else if (++m_exp >= 100)
			{
				// アニメ演出終了
				m_exp -= 100;
				m_level++;

				isLevelUp = true;
			}

			if (m_label && isLevelUp )
			{
				m_label.text = "Lv." + m_level;
			}
			if (m_bar)
			{
				m_bar.value = m_exp / 100.0f;
			}
		}
		// At max level the bar is drawn full, whatever the exp.
		if(m_level == m_level_max) {
			m_bar.value = 1;
		}
		return isLevelUp;
	}
	public bool IsFinish()
	{
		bool result = false;
		if( m_level >= m_level_up && m_exp >= m_exp_max )
			result = true;

		return result;
	}
	public void SetLabel( Transform trs ) {
		if (trs)
		{
			m_label = trs.GetComponent<UILabel>();
			m_label.text = "Lv."+m_level;
		}
	}

	public void SetBar( Transform trs ) {
		if (trs)
		{
			m_bar = trs.GetComponent<UISlider>();
			m_bar.value = m_exp / 100.0f;
		}
	}
}

public class UIResultUnit : MonoBehaviour
{
	public UIResultLevelUp m_levelup;
	public GameObject m_levelMaxPrefab;
	public Color[] m_color;
	public string m_texture_change;

	UIResultLevelUp m_levelup_instance;

	ExpBase m_exp;
	int m_step;
	
	//-------------------------------------------------------------
	void Start ()
	{
	}

	//-------------------------------------------------------------
	// Update is called once per frame
	//-------------------------------------------------------------
	void Update ()
	{
		switch( m_step )
		{
		case 1:
			if (m_exp.AddExp())
			{
				// The effect is created once, then restarted on later level-ups.
				if (m_levelup_instance == null)
				{
					m_levelup_instance = Instantiate(m_levelup) as UIResultLevelUp;
					m_levelup_instance.Initialize(transform, 20);
				}
				else
				{
					m_levelup_instance.Restart();
				}
			}

			if( m_exp.IsFinish() ) {
				if( m_exp.m_level == m_exp.m_level_max ) {
					GameObject go = Instantiate(m_levelMaxPrefab) as GameObject;
					go.transform.parent = transform.parent;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = new Vector3( 54, 36, 0 );
				}

				// Update handles only step 1, so step 2 ends the animation.
				m_step ++;
			}
			break;
		}
	}

	//-------------------------------------------------------------
	public void Initialize( Action callBackAnonymousMethod, int no, Transform trs, int unit_id,int level, int levelMax, int level_up, int before_exp, int after_exp )
	{
		// 通信して画像持ってくる
		StartCoroutine( LoadBackgroundTexture( callBackAnonymousMethod, unit_id ) );

		UISprite ms_sprite = transform.Find("MS_re").GetComponent<UISprite>();
		UISprite pf_sprite = transform.Find("PilotFrm").GetComponent<UISprite>();
		// Unit no 0 gets the first color, every other unit the second.
		Color col = m_color[no == 0 ? 0 : 1];
		ms_sprite.color = col;
		pf_sprite.color = col;

		transform.parent = trs;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		// ステータス系
		m_exp = new ExpBase();
		// The starting level is the final level minus the levels gained.
		m_exp.m_level = level - level_up;
		m_exp.m_level_max = levelMax;
		m_exp.m_level_up = level;
		m_exp.SetLabel( transform.GetChild(0).Find("Label_MS_lv") );

		m_exp.m_exp = before_exp;
		m_exp.m_exp_max = after_exp;
		m_exp.SetBar(  transform.GetChild(0).Find("Progress Bar") );

		m_step = 1;
	}
	
	//-------------------------------------------------------------
	public int GetStep()
	{
		return m_step;
	}


	private IEnumerator LoadBackgroundTexture( Action callBackAnonymousMethod, int no ) {
		while( !Caching.ready ) {
			yield return null;
		}

		// 画像をダウンロードしてもってくる
		AssetManager.LoadCacheOrDownLoadObject(
			string.Format( "card/mypage/mypage_{0:0000}.png", no ),
			1,
			typeof(Texture),
			( System.Object obj, ConnectResponceInfo info ) => {
				Texture2D tex = obj as Texture2D;

				// On success the texture fades in from transparent over 0.5 seconds; the callback
				// runs either way.
				if( tex != null ) {
					GameObject go = transform.GetChild( 0 ).Find( m_texture_change ).gameObject;
					UITexture texture = go.GetComponent<UITexture>();
					// テクスチャ差し替え
					texture.mainTexture = tex;
					// アルファ処理
					texture.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
					TweenAlpha.Begin( go, 0.5f, 1 );
				}
				callBackAnonymousMethod();
			},
			null,
			"Image",
			null
		);
	}
}
