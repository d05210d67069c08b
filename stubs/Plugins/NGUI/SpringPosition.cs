// Stands in for NGUI: the spring that moves an object to a position; the game only turns it off, so it holds nothing more.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
}
