// Stands in for NGUI: the frame animation of a sprite; the game only turns it on and off, so it holds nothing more.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
}
