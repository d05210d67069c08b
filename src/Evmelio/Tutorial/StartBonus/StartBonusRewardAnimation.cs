/*
 * Plays the reward animation: each Play method fires an Animator trigger, starts an endless swirl
 * rotation and keeps a callback. OnFinishedAnimation later runs that callback once before hiding.
 * The private particle and sound methods start the effects one at a time.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using Evmelio.Common;
using Evmelio.Manager;

namespace Evmelio.Tutorial.StartBonus
{
	public class StartBonusRewardAnimation : MonoBehaviour
	{
		[SerializeField]
		private Animator RewardAnimator;
		[SerializeField]
		private CanvasGroup RewardCanvasGroup;
		[SerializeField]
		private ParticleSystem Particle1;
		[SerializeField]
		private ParticleSystem Particle2;
		[SerializeField]
		private GameObject SwirlImage;

		private UnityAction OnFinishedCallback;


		public void PlayBasicRewardAnimation (UnityAction callback)
		{
			RewardAnimator.ResetTrigger("PlayBasic");
			RewardAnimator.SetTrigger("PlayBasic");
			// Incremental loops add 180 degrees every 2 seconds without end, so after 4 seconds
			// the swirl has turned 360 degrees; only DOKill in OnFinishedAnimation stops it.
			SwirlImage.transform.DORotate(new Vector3(0f, 0f, 180f), 2f).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
			OnFinishedCallback = callback;
		}

		public void PlayCompletedAllRewardAnimation (UnityAction callback)
		{
			RewardAnimator.ResetTrigger("PlaySpecial");
			RewardAnimator.SetTrigger("PlaySpecial");
			SwirlImage.transform.DORotate(new Vector3(0f, 0f, 180f), 2f).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
			OnFinishedCallback = callback;
		}

		/// <summary>
		/// The Hide trigger fires only when a callback was waiting, but the swirl and particle
		/// looping stop in every case. Clearing the callback makes a second call skip it.
		/// </summary>
		public void OnFinishedAnimation ()
		{
			if (OnFinishedCallback != null)
			{
				OnFinishedCallback();

				RewardAnimator.ResetTrigger("Hide");
				RewardAnimator.SetTrigger("Hide");
			}

			Particle2.loop = false;
			SwirlImage.transform.DOKill();
			OnFinishedCallback = null;
		}

		private void PlayParticle1 ()
		{
			Particle1.Play();
		}

		private void PlayParticle2 ()
		{
			Particle2.loop = true;
			Particle2.Play();
		}

		private void PlaySFX1 ()
		{
			SoundManager.Instance.LoadAndPlayUISE(
				SoundDiv.SE_GACHA_START_SFX.GetSoundName(), 
				AudioClipLoader.Instance);
		}

		private void PlaySFX2 ()
		{
			SoundManager.Instance.LoadAndPlayUISE(
				SoundDiv.SE_GACHA_FINISH_SFX.GetSoundName(),
				AudioClipLoader.Instance);
		}
	}
}
