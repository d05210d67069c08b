/*
 * Tutorial step 170 lists the pilots from the PilotGacha response as GachaGetMSPanel cards,
 * reusing the sprites loaded in step 160. Before building them, it stores a comeback flag in
 * PlayerPrefs from the response's next scene. NextState moves to step 175 once the dialogue has
 * closed.
 */
using DG.Tweening;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Api.Tutorial;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Evmelio.Tutorial
{
	public class TutorialState170Controller : BaseStateViewController
	{
		[SerializeField]
		private GachaGetMSPanel msPanel;
		
		[SerializeField]
		private GameObject panelsParent;
		
		[SerializeField]
		private GameObject nextButton;

        private bool isNext;
        
        TutorialNewManager.STATE nextState = TutorialNewManager.STATE.STATE_175;

        public Dictionary<int, Sprite> memorySprite = new Dictionary<int, Sprite>();

		protected override void OnEnable()
		{
			_state = (int)TutorialNewManager.STATE.STATE_170;
			_stateManager = TutorialNewManager.Instance;
			base.OnEnable();

		
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected override void OnStateEnter(int state_)
		{
			// The coroutine has no yield before it finishes, so the panels are built before
			// base.OnStateEnter runs.
			StartCoroutine(LoadList());
			base.OnStateEnter(state_);
			
            TutorialNewManager.ArrowPop(nextButton, new Vector3(100,0,0));
            
            TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(170), delegate() { 
                isNext = true;
                TutorialNewManager.HideAllDialogue();
            });
		}

		private IEnumerator LoadList()
		{

			PilotGacha response = ApiManager.GetResponse<Evmelio.Api.Tutorial.PilotGacha>();
			var getUnits = response.pilots;



			// comeback becomes 1 when next_scene parses to step 190 and 0 for any other step. An
			// empty next_scene leaves the stored value unchanged.
			if (response != null)
			{
				if(!string.IsNullOrEmpty(response.next_scene))
				{
					if (TutorialNewManager.ParseNextState(response.next_scene) == TutorialNewManager.STATE.STATE_190)
					{
						PlayerPrefs.SetInt("comeback",1);
					}
					else
					{
						PlayerPrefs.SetInt("comeback",0);
					}
				}
			}

			foreach (var obj in getUnits)
			{
				GachaGetMSPanel panel = (GachaGetMSPanel)Instantiate(msPanel);
				panel.transform.SetParent(panelsParent.transform);
                panel.transform.localScale = Vector3.one;
				panel.PanelInit(obj);
				// Uses the PILOTGASHA pattern, the same one step 160 passed to SetTexture for
				// these unit ids.
				panel.unitImage.sprite = TutorialAssetsManager.Instance.GetSprite(obj.unit_id, TutorialAssetsManager.TexturePattern.PILOTGASHA);
			}
			
			yield break;
		}
		
		protected override void OnStateExit(int state_)
		{
			base.OnStateExit(state_);
		}

		public void NextState()
		{
		    if(isNext)
            {
			    TutorialNewManager.PlaySFX();
			    TutorialNewManager.Instance.ChangeState((int)nextState, false);
            }
		}
	}
}
