/*
 * Plays the opening as a chain of Animator states chosen by the integer parameter index, from 1 up
 * to lastIndex 7, with motionEnd stepping to the next one. The first tap anywhere jumps to the
 * last motion; once that has ended, a tap asks the server for the next scene and loads it. Awake
 * swaps the background music to the opening track.
 */
using UnityEngine;
using System.Collections;
using FenvaTo;
using FenvaTo.ServerRequest;
using System;
using Evmelio.Common;
using Evmelio.Manager;

public class OpeningSceneManager : MonoBehaviour
{
		private int index = 1;
		private int lastIndex = 7;
		private bool is_click;
		private bool is_fix;

		private void Awake()
		{
				SoundManager.Instance.FadeOutBGM(1.0f);
				SoundManager.Instance.LoadAndPlayBGM(SoundDivExtentions.GetSoundName(SoundDiv.BGM_TUTORIAL_OPENING),SingletonMonoBehaviour<AudioClipLoader>.Instance);
		}

		public void OnEnable () {
		// As the NGUI fall-through target, this object receives clicks that hit no other UI, which
		// is how OnClick fires.
		UICamera.fallThrough = this.gameObject;
		}
	
		public void OnDisable () {
		UICamera.fallThrough = null;
		}

		private void OnClick()
		{
				if (!this.is_click) {
						this.is_click = !this.is_click;
						// Jumps to lastIndex - 1 so the following motionEnd lands on 7; a tap
						// during motion 3 goes straight to motion 7.
						this.index = this.lastIndex - 1;
						this.motionEnd ();			
				}

				// If is_fix is already set when the first tap arrives, the same tap both replays
				// motion 7 and starts finalize.
				if (this.is_fix) {
						this.finalize ();
				}
		}

		public void motionEnd(){	
				this.index++;
				
				// When motion 7 ends, index becomes 8, which sets is_fix instead of starting
				// another motion.
				if (this.index <= this.lastIndex) {
						Animator anim = GetComponent<Animator>();
						anim.SetInteger ("index", this.index);	
				} else {
						this.is_fix = true;
				}
		}

	public void playSE(){
		//サウンド
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_UNIT_LANDING.GetSoundName(),SingletonMonoBehaviour<AudioClipLoader>.Instance);
	}

	//終了
	private void finalize()
	{
		// Clearing is_fix first stops repeated clicks from sending more requests; after a server
		// failure it is set again so a later click retries.
		this.is_fix = false;

		ServerRequestJson sceneRequest = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/tutorial/start/next/Opening", ResponseType.Text, 0,30.0f, true);
		sceneRequest.SuccessRequestEvent += (request, jsonDictionary) =>
		{
			Debug.Log(request.RawResponse);
			// レスポンス解析
			System.Collections.IDictionary error_scene = request.Error;
			string _next_scene = jsonDictionary["next_scene"] as string;
			
			object error_code_scene = error_scene["error_code"];
			if(Convert.ToInt32(error_code_scene) == 0)
			{
				// The returned scene is loaded only for error code 0.
				LoadTargetControl.LoadTarget(_next_scene,false,true,true);
			}
			else
			{
				string error_message_s = error_scene["error_message"] as string;
				Debug.Log("OpeningSceneManager : Error Code : " + error_code_scene + " ErrorMessage : " + error_message_s );
				this.is_fix = true;
			}
		};
		sceneRequest.FailRequestEvent += (request, reason) =>
		{
			Debug.Log("OpeningSceneManager : Communication Failed! Reason : " + reason);
			this.is_fix = true;
		};
		StartCoroutine(sceneRequest.Request());
	}
}
