// Stands in for the native movie player: there is no video output here, so a movie ends as soon as it is asked for.
using System;
using UnityEngine;

public class MoviePlayer : MonoBehaviour
{
	public event Action OnFinshMovie;

	public void PlayMovie(string movieName)
	{
		Debug.Log("MoviePlayer: " + movieName);
		if (OnFinshMovie != null)
		{
			OnFinshMovie();
		}
	}
}
