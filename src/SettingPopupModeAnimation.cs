/*
 * Extends SettingPopup with inspector-assigned references for two toggle rows, effect view and
 * move speed. Each row has a container, a button, OFF and ON objects and a knob, and there are
 * also a cancel button and a background. Every reference is a private serialized field paired with
 * a public property that both reads and replaces it; the class adds no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Api.Common;
using Evmelio.Api.User;
using Evmelio;
using Evmelio.Extensions;

public class SettingPopupModeAnimation : SettingPopup {

	/// <summary>
	/// Effect view toggle row: container, button, OFF and ON objects, and knob, in that order.
	/// </summary>
	[SerializeField]
	private GameObject
	effectViewObjects;

    public GameObject EffectViewObjects
    {
        get { return effectViewObjects; }
        set { effectViewObjects = value; }
    }

    [SerializeField]
	private UIButton
	effectViewButton;

    public UIButton EffectViewButton
    {
        get { return effectViewButton; }
        set { effectViewButton = value; }
    }

    [SerializeField]
	private GameObject
	effectViewOFF;

    public GameObject EffectViewOFF
    {
        get { return effectViewOFF; }
        set { effectViewOFF = value; }
    }

    [SerializeField]
	private GameObject
	effectViewON;

    public GameObject EffectViewON
    {
        get { return effectViewON; }
        set { effectViewON = value; }
    }

    [SerializeField]
	private GameObject
	effectViewKnob;

    public GameObject EffectViewKnob
    {
        get { return effectViewKnob; }
        set { effectViewKnob = value; }
    }

    /// <summary>
    /// Move speed toggle row, laid out the same way as the effect view fields.
    /// </summary>
    [SerializeField]
	private GameObject
	moveSpeedObjects;

    public GameObject MoveSpeedObjects
    {
        get { return moveSpeedObjects; }
        set { moveSpeedObjects = value; }
    }

    [SerializeField]
	private UIButton
	moveSpeedButton;

    public UIButton MoveSpeedButton
    {
        get { return moveSpeedButton; }
        set { moveSpeedButton = value; }
    }

    [SerializeField]
	private GameObject
	moveSpeedOFF;

    public GameObject MoveSpeedOFF
    {
        get { return moveSpeedOFF; }
        set { moveSpeedOFF = value; }
    }

    [SerializeField]
	private GameObject
	moveSpeedON;

    public GameObject MoveSpeedON
    {
        get { return moveSpeedON; }
        set { moveSpeedON = value; }
    }

    [SerializeField]
	private GameObject
	moveSpeedKnob;

    public GameObject MoveSpeedKnob
    {
        get { return moveSpeedKnob; }
        set { moveSpeedKnob = value; }
    }
	
	[SerializeField]
	private UIButton
	cancelButton;

    public UIButton CancelButton
    {
        get { return cancelButton; }
        set { cancelButton = value; }
    }
	//--------ここまでExport時に必要---------//
	
	[SerializeField]
	private GameObject
	backGround;

    /// <summary>
    /// Like every other property here, the setter replaces the serialized reference.
    /// </summary>
    public GameObject BackGround
    {
        get { return backGround; }
        set { backGround = value; }
    }
}
