/*
 * Shows a text banner whose front and back graphics take the given colors, with its tweens' start
 * delays set by the caller. Init must run first. A first mouse click skips the wait once, and
 * EfectFinishCB runs the callback and destroys the banner.
 */
using UnityEngine;

public class UIInfoWindowScript : MonoBehaviour 
{

	public Transform	m_changeFrontBG;
	public Transform	m_changeBackBG;
	public UILabel		m_label;
	private System.Action				m_cb;
	private bool								m_isCancel;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Only the first click acts. Tweens still waiting on a long delay restart almost at once,
		// labels immediately and others after 0.1 seconds, while short-delay tweens are stopped.
		if (m_isCancel == false && Input.GetMouseButtonDown (0))
		{
			UITweener[]		tweens = this.gameObject.GetComponentsInChildren<UITweener>();
			foreach (UITweener tween in tweens) 
			{
				if (tween.enabled)
				{
          if (tween.delay > 1f)
          {
            if (tween.tweenFactor <= 0f)
            {
              tween.delay = (tween.GetComponent<UILabel>() == null) ? 0.1f : 0f;
              tween.ResetToBeginning();
            }
          }
          else
          {
            tween.enabled = false;
          }
				}
			}
			
			m_isCancel = true;
		}
	}
	public void	Init(System.Action cb, string text, Color frontColor, Color backColor, float delay)
	{
		// The floor of 1.2 keeps every adjusted delay above 1, so Update can still tell these
		// tweens apart.
		if (delay < 1.2f) delay = 1.2f;

		m_cb = cb;
		m_label.text = text;

		Transform[]	wigets = m_changeFrontBG.GetComponentsInChildren<Transform>();
		foreach (Transform t in wigets)
		{
			UIWidget w = t.GetComponent<UIWidget>();
			if (w)
			{
				// Setting color overwrites alpha, so each widget's alpha is saved and put back.
				float	alpha = t.GetComponent<UIWidget>().alpha;
				t.GetComponent<UIWidget>().color = frontColor;
				t.GetComponent<UIWidget>().alpha = alpha;
			}
		}
		wigets = m_changeBackBG.GetComponentsInChildren<Transform>();
		foreach (Transform t in wigets)
		{
			UIWidget w = t.GetComponent<UIWidget>();
			if (w)
			{
				float	alpha = t.GetComponent<UIWidget>().alpha;
				t.GetComponent<UIWidget>().color = backColor;
				t.GetComponent<UIWidget>().alpha = alpha;
			}
		}

		UITweener[]		tweens = this.gameObject.GetComponentsInChildren<UITweener>();
		foreach (UITweener tween in tweens)
		{
			if (tween.delay > 1f)
			{
				// Labels start 0.1 seconds before the graphics, so a delay of 2.0 gives 1.9 for
				// labels.
				tween.delay = (tween.GetComponent<UILabel>() == null) ? delay : delay - 0.1f;
			}
		}

		m_isCancel = false;
	}

  public void Init(System.Action cb, string text, Color frontColor, Color backColor, Color textColor, float delay)
  {
	Init(cb, text, frontColor, backColor, delay);
    m_label.color = textColor;
  }

	public void	EfectFinishCB()
	{
		if(m_cb != null)
		{
			m_cb();
		}

		Destroy(this.gameObject);
	}
}
