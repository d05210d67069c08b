using UnityEngine;

/// <summary>
/// These are plain flags for other scripts to read; this script does not read them itself.
/// </summary>
public class StubFlgScript : MonoBehaviour {
	public bool isStub = true;
	public bool isStandAlone = true;

	// Use this for initialization
	void Start () {
	}
}
