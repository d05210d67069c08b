// Stands in for OldMoatGames' animated GIF player, which shows nothing here.
using UnityEngine;

namespace OldMoatGames
{
	public class AnimatedGifPlayer : MonoBehaviour
	{
		public TextAsset File;

		public GifPlayerState State { get; private set; }

		/// <summary>Takes the file in: Stopped when there is one, Error when there is none.</summary>
		public void Init ()
		{
			State = File != null ? GifPlayerState.Stopped : GifPlayerState.Error;
		}
	}
}
