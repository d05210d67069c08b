// Stands in for NGUI: the sound that a button plays; only its clip is kept (no sound is played here).
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
}
