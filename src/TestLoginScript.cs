/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using Evmelio.Common;
using UnityEngine;

public class TestLoginScript : MonoBehaviour
{
}
