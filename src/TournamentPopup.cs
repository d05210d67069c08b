/*
 * A popup that animates in on Start and holds one battle log id. Toggle alternates the "start" and
 * "close" animator triggers. Confirming plays the stored battle and then closes the popup.
 */
using UnityEngine;

public class TournamentPopup : MonoBehaviour 
{
    private bool isShowing = false;
    public Animator animator;

    private long log_battle_id;

    void Start() 
    {
        Toggle();
    }

	public void Toggle() 
    {
        if (!isShowing)
        {
			gameObject.transform.localPosition=new Vector3(0,0,0);
            animator.SetTrigger("start");
            isShowing = true;
        }
        else
        {
            animator.SetTrigger("close");
            isShowing = false;
        }
	}

    public void removeMenu()
    {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);
	    
		// Moves the popup off-screen before Destroy, which Unity applies only at the end of the
		// frame, so the popup disappears right away.
		gameObject.transform.localPosition = new Vector3(1000, 0, 0);
        Destroy(gameObject);
    }


    public void Setup(long log_battle_id)
    {
        this.log_battle_id = log_battle_id;
    }

    public void OnPressedDesitionBtn()
    {
        // Setup must have run first; otherwise the log id is still 0.
        TournamentSceneManager.Instance.PlayBattle(log_battle_id);
        removeMenu();
       
    }
}
