/*
 * Tutorial step 160 shows the pilots drawn by the step-150 PilotGacha request as icons. A
 * coroutine builds one icon per pilot, styles it by rarity and waits for textures. It then enables
 * input, opens the shutter, dismisses the loading overlay and starts the animator. RotateStart
 * spins a background in a repeating loop, BackGroundBoost plays a scale-and-fade burst, and
 * NextState moves to step 170.
 */
using UnityEngine;
using DG.Tweening;
using Evmelio.Common;

namespace Evmelio.Tutorial
{
	public class TutorialState160Controller : BaseStateViewController
	{
		[SerializeField]
		TutorialState170Controller tutorialState170Controller;

		[SerializeField]
		private Animator thisAnimator;

		[SerializeField]
		private TutorialGachaPilotIcon PilotIcon;

		[SerializeField]
		private GameObject PilotIconParent01;
		[SerializeField]
		private GameObject PilotIconParent02;
		[SerializeField]
		private GameObject PilotIconParent03;

		[SerializeField]
		private System.Collections.Generic.List<Sprite>	IconFrame;
		[SerializeField]
		private System.Collections.Generic.List<Sprite>	IconBg;
		[SerializeField]
		private System.Collections.Generic.List<Sprite>	RarityIcon;

		[SerializeField]
		private CanvasGroup CanvasGroup;


		protected override void OnEnable()
		{
			_state = (int)TutorialNewManager.STATE.STATE_160;
			_stateManager = TutorialNewManager.Instance;
			base.OnEnable();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected override void OnStateEnter(int state_)
		{
			base.OnStateEnter(state_);

			StartCoroutine(PreloadPilotIcons());


		}

	
		
		private System.Collections.IEnumerator PreloadPilotIcons()
		{

			// Takes the pilots from the PilotGacha response held by ApiManager rather than sending
			// a new request.
			var getUnits = Manager.ApiManager.GetResponse<Evmelio.Api.Tutorial.PilotGacha>().pilots;
			for(int i = 0; i < getUnits.Length; i++)
			{
				TutorialGachaPilotIcon createObj = (TutorialGachaPilotIcon)Instantiate(PilotIcon);

				createObj.Rarity = getUnits[i].rarity;
				// The first three pilots go into the three slots; a fourth or later icon is not
				// reparented. SetParent with false keeps the icon's local position and scale.
				switch(i)
				{
					case 0: createObj.transform.SetParent(PilotIconParent01.transform,false);break;
					case 1: createObj.transform.SetParent(PilotIconParent02.transform,false);break;
					case 2: createObj.transform.SetParent(PilotIconParent03.transform,false);break;
				}
				createObj.gameObject.SetActive(true);

				TutorialAssetsManager.Instance.SetTexture(getUnits[i].unit_id, TutorialAssetsManager.TexturePattern.PILOTGASHA,createObj.UnitImage);

				// Same rarity bands as GachaGetMSPanel.SetRarity: 1, 2, 3-4, 5-7, 8-9 and 10
				// select indexes 0 to 5 in all three sprite lists, so each list needs six entries.
				// Any other value only logs.
				switch (getUnits[i].rarity)
				{
					case 1:createObj.RarityImage.sprite = RarityIcon[0];
					createObj.FrameImage.sprite = IconFrame[0];
					createObj.BgImage.sprite = IconBg[0];
					break;
					case 2:createObj.RarityImage.sprite = RarityIcon[1];
					createObj.FrameImage.sprite = IconFrame[1];
					createObj.BgImage.sprite = IconBg[1];
					break;
					case 3:
					case 4:	createObj.RarityImage.sprite = RarityIcon[2];
					createObj.FrameImage.sprite = IconFrame[2];
					createObj.BgImage.sprite = IconBg[2];
					break;
					case 5:
					case 6:
					case 7:	createObj.RarityImage.sprite = RarityIcon[3];
					createObj.FrameImage.sprite = IconFrame[3];
					createObj.BgImage.sprite = IconBg[3];
					break;
					case 8:
					case 9:	createObj.RarityImage.sprite = RarityIcon[4];
					createObj.FrameImage.sprite = IconFrame[4];
					createObj.BgImage.sprite = IconBg[4];
					break;
					case 10:	createObj.RarityImage.sprite = RarityIcon[5];
					createObj.FrameImage.sprite = IconFrame[5];
					createObj.BgImage.sprite = IconBg[5];
					break;
					default:Debug.Log("error rarity !!" + getUnits[i].rarity);
					break;
				}
				
				// A nonzero before_attack hides the new label on that icon.
				if(getUnits[i].before_attack != 0) createObj.NewLabel.gameObject.SetActive(false);

			}
			
			while(TutorialAssetsManager.isLoad)
			{
				yield return null;
			}

			// Input, the shutter and the animator are released only once the loading flag has
			// cleared.
			CanvasGroup.interactable = true;

			TutorialNewManager.ShutterOpen();

			// Dismisses the loading overlay that step 150 showed before its request.
			LoadingManager.Instance.Dismiss();
			thisAnimator.enabled = true;
			
			yield break;
		}
		
		protected override void OnStateExit(int state_)
		{
			base.OnStateExit(state_);
		}
		
		public void NextState()
		{
			TutorialNewManager.Instance.ChangeState((int)TutorialNewManager.STATE.STATE_170, false);
		}

		// 背景回転処理
		public void RotateStart()
		{
			rotateLoop1();
		}

		[SerializeField]
		private RectTransform rotateObject;

		/// <summary>
		/// Three chained 20-second linear tweens turn the object to -120, -240 and -360 degrees,
		/// one full turn per minute. Only this first step checks whether the object is active, so
		/// the loop stops at the start of a new turn.
		/// </summary>
		private void rotateLoop1()
		{
			if (gameObject.activeSelf == false) return;
			Debug.Log ("aa!!");
			rotateObject.DOLocalRotate(new Vector3(0, 0, -120), 20f).SetEase(Ease.Linear).OnComplete(() =>
			{
				rotateLoop2();
			});
		}
		private void rotateLoop2()
		{
			rotateObject.DOLocalRotate(new Vector3(0, 0, -240), 20f).SetEase(Ease.Linear).OnComplete(() =>
            {
                rotateLoop3();
            });
		}

		private void rotateLoop3()
		{

			rotateObject.DOLocalRotate(new Vector3(0, 0, -360), 20f).SetEase(Ease.Linear).OnComplete(() =>
            {
				rotateLoop1();
			});
		}
		
		[SerializeField]
		private UnityEngine.UI.Image boostObject;
		[SerializeField]
		private float	fadeSpeed;
		[SerializeField]
		private float fadeDelay;
		[SerializeField]
		private float fadeScalse;

		/// <summary>
		/// Resets the scale to 1, then after fadeDelay grows it to fadeScalse over fadeSpeed while
		/// alpha goes to 0 in just under fadeSpeed. The getter forces alpha to 1, so the fade
		/// always starts opaque whatever the current color.
		/// </summary>
		public void BackGroundBoost()
		{
			boostObject.transform.localScale = new UnityEngine.Vector3(1,1,1);
			boostObject.transform.DOScale(new Vector3(fadeScalse,fadeScalse,1),fadeSpeed).SetEase(Ease.Linear).SetDelay(fadeDelay);
			DOTween.ToAlpha(
            () => new UnityEngine.Color(boostObject.color.r,boostObject.color.g,boostObject.color.b,1) ,
            color => boostObject.color = color,
            0,
            fadeSpeed - 0.001f
            ).SetEase(Ease.Linear).SetDelay(fadeDelay);
		}
	}
}
