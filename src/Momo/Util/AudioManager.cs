/*
 * Singleton sound manager that BootManager initialises during startup. Its one playback helper,
 * Play, plays a clip once at a world position.
 */
using Momo.Common;
using UnityEngine;

namespace Momo.Util
{
	/// <summary>
	/// サウンドマネージャ
	/// </summary>
	public class AudioManager : SingletonMonobehaviour<AudioManager>
	{
		// ==============================================
		#region unity base method
		// ==============================================

		private void OnEnable ()
		{
		}
		// ==============================================
		#endregion unity base method
		// ==============================================
		// ==============================================
		#region private method
		// ==============================================
		
		/// <summary>
		/// 指定した場所でSEを1回再生する
		/// </summary>
		/// <param name="clip">再生するSEのClip</param>
		/// <param name="pos">再生する位置</param>
		private void Play (AudioClip clip, Vector3 pos)
		{
			// PlayClipAtPoint creates a temporary AudioSource at pos and destroys it when the clip
			// ends, so this object keeps no source of its own.
			AudioSource.PlayClipAtPoint (clip, pos);
		}
		
		// ==============================================
		#endregion private method
		// ==============================================
	}
}
