/*
 * Shows a match level of one to three by activating that many of three serialized sprites,
 * starting from level1 and counting upward.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PilotMatchLevel : MonoBehaviour {
    [SerializeField]
    private UISprite level1;
    [SerializeField]
    private UISprite level2;
    [SerializeField]
    private UISprite level3;

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Only activates sprites and never deactivates them, so the visible sprites are the union of
    /// all levels set on this object so far. Any value other than 1, 2 or 3 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void SetMatchLevel(int matchLevel)
    {
        switch (matchLevel)
        {
            case 1:
                level1.gameObject.SetActive(true);
                break;
            case 2:
                level2.gameObject.SetActive(true);
                level1.gameObject.SetActive(true);
                break;
            case 3:
                level3.gameObject.SetActive(true);
                level2.gameObject.SetActive(true);
                level1.gameObject.SetActive(true);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
