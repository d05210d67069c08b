/*
 * Adds a background animation to the state view base. The background starts hidden, zooms and
 * fades in once the manager signals that this state's animation has finished, and fades out on
 * state exit before a subclass hook runs. Both animations share one sequence field.
 */
using UnityEngine;
using DG.Tweening;

namespace Evmelio.Chronicle
{
	public abstract class BaseAnimatedStateViewController : BaseStateViewController
	{
		[SerializeField] protected UITexture _uiBackground;
		private Sequence _seq;

		protected override void Awake()
		{
			base.Awake();
			if (_uiBackground != null)
			{
				_uiBackground.alpha = 0;
			}
		}

		protected override void OnStateEnter(ChronicleManager.STATE state_)
		{
			base.OnStateEnter(state_);
			// Registers on every entry, and OnAnimationFinished removes the listener again, so it
			// fires once per entry.
			ChronicleManager.AddAnimationFinishListener(_state, OnAnimationFinished);
		}

		protected override void OnStateExit(ChronicleManager.STATE state_)
		{
			base.OnStateExit(state_);

			if (_seq != null && _seq.IsPlaying())
			{
				// Kill(false) leaves the background as it is, so the fade-out starts from the
				// current alpha.
				_seq.Kill(false);
			}

			if (_uiBackground != null)
			{
				_seq = DOTween.Sequence();
				_seq.Insert(0, DOTween.To(()=>{ return _uiBackground.alpha; }, (float val)=>
				{
					_uiBackground.alpha = val;
				}, 0, 0.2f).SetEase(Ease.InOutQuad))
				    .AppendCallback(OnStateExitAnimationFinished)
				    .Play();
			}
		}

		protected virtual void OnStateExitAnimationFinished()
		{
		}

		protected virtual void OnAnimationFinished()
		{
			ChronicleManager.RemoveAnimationFinishListener(_state, OnAnimationFinished);
			
			if (_uiBackground != null)
			{
				// Starts at double size and zero alpha, then shrinks to normal over 0.5 s while
				// fading in over 1 s.
				_uiBackground.transform.localScale = Vector3.one * 2f;
				_uiBackground.alpha = 0;
				_seq = DOTween.Sequence();
				_seq.Insert(0, DOTween.To(()=>{ return _uiBackground.transform.localScale; }, (Vector3 val)=>
				{
					_uiBackground.transform.localScale = val;
				}, Vector3.one, 0.5f).SetEase(Ease.OutExpo))
				    .Insert(0, DOTween.To(()=>{ return _uiBackground.alpha; }, (float val)=>
				{
					_uiBackground.alpha = val;
				}, 1f, 1f).SetEase(Ease.OutExpo))
				    .Play();
			}
		}
	}
}
