/*
 * Displays a popup with a title and message. It opens itself with an animation on its first frame,
 * and removeMenu plays a close sound and destroys it.
 */
using UnityEngine;
using Evmelio.Common;

public class PresentPopup : MonoBehaviour
{

	[SerializeField] UILabel _title;
	[SerializeField] UILabel _info;

	bool isShowing = false;

	public Animator animator;

	void Start()
	{
		Toggle ();
	}

	public void Setup(string title, string info)
	{
		_title.text = title;
		_info.text = info;
	}

	public void Toggle()
	{
		// Alternate calls fire the open and close triggers. The first call, from Start, also
		// recentres the popup before it opens.
		if (!isShowing) {
			gameObject.transform.localPosition = new Vector3(0, 0, 0);
			animator.SetTrigger("start");
			isShowing = true;
		}
		else {
			animator.SetTrigger("close");
			isShowing = false;
		}
   }

  public void removeMenu(){
      SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
      gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
      Object.Destroy(gameObject);
  }
}
