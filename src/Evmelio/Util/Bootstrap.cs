/*
 * Initializes SoundSetting, then loads the Login scene asynchronously and waits for it plus one
 * frame.
 */
using UnityEngine;
using System.Collections;
using FenvaTo;
using UnityEngine.SceneManagement;

namespace Evmelio.Util
{
	public class Bootstrap : MonoBehaviour
	{
		const string LOGIN_SCENE = "Login";

		IEnumerator Start ()
		{
			SoundSetting.InitInstance ();

			AsyncOperation sync = SceneManager.LoadSceneAsync (LOGIN_SCENE);

			yield return sync;

			yield return null;
		}
	}
}
