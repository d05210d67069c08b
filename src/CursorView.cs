/*
 * Shows a looping drag-and-drop hint with the cursor sprite. moveStart fades the sprite in, and
 * once the fade completes, moveTo builds an endless HOTween sequence that shrinks the cursor,
 * moves it to targetPosition, restores its scale and returns it to initPosition, switching between
 * drag and drop images on the way. pause and restart fade the sprite and pause or restart that
 * sequence.
 */
using UnityEngine;
using Holoville.HOTween;

public class CursorView : MonoBehaviour {
	
	public UISprite cursor;
	public float moveTime = 1.3f;
	public float backTime = 0.2f;
	
	/// <summary>
	/// Local position the cursor travels to on each loop; default(Vector3) leaves it at the origin
	/// unless it is set in the inspector or by other code.
	/// </summary>
	public Vector3 targetPosition = default(Vector3);
	
	private Vector3 initPosition;
	private Transform cur_tra;
	private Holoville.HOTween.Sequence seq;

	public delegate void OnComplete();

	void Start() {
		// initPosition is this object's own local position captured here, and the cursor's
		// transform is sent back to it at the end of each loop.
		initPosition = this.gameObject.transform.localPosition;
		cur_tra = cursor.gameObject.transform;
		this.is_drag(false);
		cursor.alpha = 0;
	}
	
	public void moveStart(){
		TweenParms tp1 = new TweenParms ();
		tp1.Prop ("alpha", 0.85f);
		tp1.Ease (EaseType.EaseOutQuad);
		tp1.OnComplete(moveTo);
		HOTween.To(cursor, 0.4f, tp1);
	}
	
	private void moveTo(){
		Vector3 def = new Vector3(1, 1, 1);
		Vector3 to = new Vector3(0.9f , 0.9f ,1.0f);
		
		TweenParms tp1 = new TweenParms ();
		tp1.Prop ("localScale", to);
		tp1.Ease(EaseType.EaseInOutQuad);

		TweenParms tp2 = new TweenParms ();
		tp2.Prop ("localPosition", targetPosition);
		tp2.Ease(EaseType.EaseInOutQuad);
		
		TweenParms tp3 = new TweenParms ();
		tp3.Prop ("localScale", def);
		tp3.Ease(EaseType.EaseInOutQuad);
		
		TweenParms tp4 = new TweenParms ();
		tp4.Prop ("localPosition", initPosition);
		tp4.Prop ("localScale", def);
		tp4.Ease(EaseType.EaseInOutQuad);
		
		// Loops(-1) repeats without end. With the defaults one pass lasts 0.2 + 1.3 + 0.2 + 0.2 =
		// 1.9 seconds, and the drag image shows only during the move to targetPosition.
		seq = new Holoville.HOTween.Sequence(new SequenceParms().Loops(-1));
		seq.Append(HOTween.To(cur_tra, 0.2f, tp1));
		seq.AppendCallback(dragHandler);
		seq.Append(HOTween.To(cur_tra, moveTime, tp2));
		seq.AppendCallback(dropHandler);
		seq.Append(HOTween.To(cur_tra, 0.2f, tp3));
		seq.Append(HOTween.To(cur_tra, backTime, tp4));
		seq.Play ();
	}
	
	/// <summary>
	/// seq only exists after moveStart's fade has completed, so pause and restart before then do
	/// nothing.
	/// </summary>
	public void pause(){
		if (seq == null) return;
		print ("pause * " + seq.isSequenced);
		alphaTo (0);
		seq.Pause ();
	}
	
	public void restart(){
		if (seq == null) return;
		print ("restart : " + seq.isPaused);
		if (seq.isPaused) {
			alphaTo (0.85f);
			seq.Restart();
		}
	}
	
	private void alphaTo(float value){
		TweenParms tp1 = new TweenParms ();
		tp1.Prop ("alpha", value);
		tp1.Ease (EaseType.EaseOutQuad);
		HOTween.To (cursor, 0.2f, tp1);
	}
	private void dragHandler() {
		this.is_drag(true);
	}
	
	private void dropHandler() {
		this.is_drag(false);
	}
	private void is_drag(bool drag){
		// Builds cursor_drag or cursor_drop; the check skips the change when the cursor sprite is
		// missing or destroyed.
		string sp = "cursor_";
		if(drag ) {
			sp += "drag";
		} else {
			sp += "drop";
		}
		if(cursor) {
			cursor.spriteName = sp;
		}
	}	
}
