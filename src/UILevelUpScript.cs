/*
 * Level-up popup that plays the level-up sound and shows the given face texture on init, then runs
 * the callback and destroys itself when its tween finishes.
 */
using UnityEngine;

public class UILevelUpScript : MonoBehaviour {

	public UITexture	m_unitTex;
	private System.Action		m_cb;


	void Start () {
	
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public	void	Init(System.Action cb, Texture2D faceTex)
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_USER_LEVEUP.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
		m_cb = cb;
		Material	newMat = new Material(Shader.Find("Unlit/Transparent Colored"));
		newMat.mainTexture = faceTex;
		m_unitTex.material = newMat;
	}

	public	void	TweenFinishCB()
	{
		if(m_cb != null)
		{
			m_cb();
		}

		Destroy(this.gameObject);
	}
}
