/*
 * Shows one result box under the "BoxFrame" object. The box opens with its sprite tweens and a
 * white flash, and then swaps in an item texture held by child index 2.
 */
using UnityEngine;

public class UIResultContainer : MonoBehaviour {

	public UIResultContainerSprite[] m_container;
	public GameObject m_white;
	public Texture2D m_wideTexture = null;

	public UISprite m_isNewLabel;
	bool has_texture;
	bool isNew = false;

    public int type = 1;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Initialize(int rarity, float x, float y, int dropCode)
	{
		transform.parent = GameObject.Find("BoxFrame").transform;
		transform.localPosition = new Vector3(x, y, 0);
		// Starts at zero scale in x and y, so the box stays unseen until its scale is raised.
		transform.localScale = new Vector3(0, 0, 1);

		string[] tex_name = new string[]{"R+", "SR"};

		// rarity must be 1 or 2: 1 picks "R+" and "R+_c", 2 picks "SR" and "SR_c".
		m_container[0].GetComponent<UISprite>().spriteName = tex_name[rarity - 1] + "_c";
		m_container[1].GetComponent<UISprite>().spriteName = tex_name[rarity - 1]; 

		if (dropCode > 0)
		{
			isNew = true;
		}
	}

	public void BoxOpen()
	{
		foreach (var render in m_container)
		{
			render.BoxOpen();
		}

		m_white.SetActive(true);

		if (isNew)
		{
			m_isNewLabel.alpha = 0;
			m_isNewLabel.GetComponent<TweenAlpha>().PlayForward();
			m_isNewLabel.enabled = true;
		}
	}

	public bool IsOpenBox()
	{
		// Counts as open once the white object's tweener is disabled.
		return !m_white.GetComponent<UITweener>().enabled;
	}

	public void Close()
	{
		TweenAlpha.Begin(transform.GetChild(2).gameObject, 0.1f, 0f);

		Destroy(this.gameObject, 0.1f);
	}

	public void ChangeItemTexture(UIResultScript.ResultDrops drop)
	{
		m_container[1].DisableTween();
		TweenAlpha.Begin(m_container[0].gameObject, 0f, 0f);
		TweenAlpha.Begin(m_container[1].gameObject, 0.1f, 0f);

		GameObject target = transform.GetChild(2).gameObject;

		TweenAlpha.Begin(target, 0.2f, 1f);
        target.SetActive(true);
	}

	public void SetTexture(Texture2D texture)
	{
		// A null texture leaves the image unchanged, yet has_texture is still set.
		if (texture)
		{
            transform.GetChild(2).gameObject.GetComponent<UITexture>().mainTexture = texture;
		}
		has_texture = true;
	}

	public bool GetTexture(ref Texture texture)
	{
		if (has_texture)
		{
			texture = transform.GetChild(2).gameObject.GetComponent<UITexture>().mainTexture;
		}
		return has_texture;
	}
	public bool GetWideTexture(ref Texture texture)
	{
		// Reports false when there is no wide texture, and otherwise whether SetTexture has run.
		if (m_wideTexture == null)
		{
			return false;
		}
		if (has_texture)
		{
			texture = m_wideTexture;
		}
		return has_texture;
	}
}
