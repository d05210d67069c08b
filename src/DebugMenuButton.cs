/*
 * Empty MonoBehaviour component with no fields or behavior of its own.
 */
using UnityEngine;
using Evmelio.Common;

public class DebugMenuButton : MonoBehaviour {
}
