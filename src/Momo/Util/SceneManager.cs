/*
 * Switches between scenes behind an animated cover screen and keeps registered scene roots alive
 * so they can be reactivated later instead of reloaded. LoadLevel shows the screen, plays the
 * closing animation and starts CoLoadLevel. That coroutine preloads an unregistered scene, waits
 * until OnScreenHideEnd reports that the cover is in place, swaps the active root, finishes
 * activation and sets isClosed. OnScreenShowEnd hides the screen again. Awake only logs the
 * animator's layers, clips and animation events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Momo.Common;
using Momo.Dialog;

namespace Momo.Util
{
	public class SceneManager : SingletonMonobehaviourWithPrefab<SceneManager>
	{
		[SerializeField] protected Animator _animator;
		[SerializeField] protected GameObject _goScreen;
		[SerializeField] protected Transform _poolT;

		protected Dictionary<int, GameObject> _pool;

		protected int _currentActiveSceneId;
		protected bool _isAnimationDone = false;
		protected int _isClosed = Animator.StringToHash( "isClosed" );

		protected override void Awake()
		{
			base.Awake();

			_pool = new Dictionary<int, GameObject>();

			// animation eventもチェック
			Debug.Log( string.Format( "animator layer count: {0} ", _animator.layerCount ) );
			for( int i = _animator.layerCount, n = 0; n < i; n++ )
			{
				string layerName = _animator.GetLayerName( n );
				int idx = _animator.GetLayerIndex( layerName );

				RuntimeAnimatorController animController = _animator.runtimeAnimatorController;
				string animControllerName = animController.name;
				AnimationClip[] clips = animController.animationClips;

				Debug.Log( string.Format( "layerName: {0} index: {1} animController.name: {2}", layerName, idx, animControllerName ) );

				for( int j = 0; j < clips.Length; j++ )
				{
					AnimationClip clip = clips[ j ];
					Debug.Log( string.Format( "Layer: {0}, clip: {1}, events: {2}", layerName, clip.name, clip.events.Length ) );

					for( int k = 0; k < clip.events.Length; k++ )
					{
						AnimationEvent e = clip.events[ k ];
						Debug.Log( string.Format( "event: {0}, time: {1}", e.functionName, e.time ) );
					}
				}
			}
		}

		public void Register( GameObject go )
		{
			Debug.Log( "Register: " + go.name );

			// Roots are keyed by the hash of their GameObject name, so a root whose name equals a
			// scene name is matched by CoLoadLevel. The root registered last becomes the current
			// one.
			int id = go.name.GetHashCode();

			if( _pool.ContainsKey( id ) )
			{
				Debug.LogError( "GameObject " + go.name + " already registered." );
				return;
			}

			go.transform.SetParent( Instance._poolT );
			_currentActiveSceneId = id;
			_pool.Add( id, go );
		}

		public void LoadLevel( string sceneName )
		{
			_goScreen.SetActive( true );

			_animator.SetBool( _isClosed, false );
			_isAnimationDone = false;
			_animator.Play( "SceneClose", 0, 0f );

			CoroutineUtil.Start( CoLoadLevel( sceneName ) );
		}

		IEnumerator CoLoadLevel( string sceneName )
		{
			int sceneId = sceneName.GetHashCode();

			AsyncOperation async = null;
			if( !_pool.ContainsKey( sceneId ) )
			{
				async = Application.LoadLevelAsync( sceneName );
				// With activation held back, the load reports progress up to 0.9 and pauses there,
				// so this loop ends once the scene data is ready.
				async.allowSceneActivation = false;

				while( async.progress < 0.9f )
				{
					yield return null;
				}
			}

			// wait animation
			while( !_isAnimationDone )
			{
				yield return null;
			}


			// A registered current root is required here; otherwise this lookup throws
			// KeyNotFoundException.
			_pool[ _currentActiveSceneId ].SetActive( false );

			if( _pool.ContainsKey( sceneId ) )
			{
				_pool[ sceneId ].SetActive( true );
			}

			_currentActiveSceneId = sceneId;
			
			if( async != null )
			{
				async.allowSceneActivation = true;

				while( !async.isDone )
				{
					yield return null;
				}
			}

			_animator.SetBool( _isClosed, true );
		}

		public void OnScreenHideEnd()
		{
			_isAnimationDone = true;
		}

		public void OnScreenShowEnd()
		{
			_goScreen.SetActive( false );
		}
	}
}
