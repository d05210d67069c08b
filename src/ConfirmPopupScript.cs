/*
 * Drives a confirm/cancel popup: Setup fills the label and stores two optional callbacks, and
 * Confirm or Cancel runs the matching callback, if one was given, then destroys the popup's parent
 * object.
 */
using UnityEngine;

public class ConfirmPopupScript : MonoBehaviour {

    [SerializeField]
    protected UILabel CheckText;

    private UnityEngine.Events.UnityAction OnCancel;
    private UnityEngine.Events.UnityAction OnConfirm;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Confirm()
	{
		if( OnConfirm != null ){
			OnConfirm();
		}
		// The parent is destroyed rather than this object, so the whole popup goes, and only after
		// the callback has run.
		Destroy( transform.parent.gameObject );
	}

	public void Cancel()
	{
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_CLOSE_POPUP.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance );
		if( OnCancel != null ){
			OnCancel();
		}
		Destroy( transform.parent.gameObject );
	}

    public void Setup(
		string message,
		UnityEngine.Events.UnityAction cancel,
		UnityEngine.Events.UnityAction confirm
	){
        //set message
        CheckText.text = message;

        //set functions
		OnCancel = cancel;
		OnConfirm = confirm;
    }
}
