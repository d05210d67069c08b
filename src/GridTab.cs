/*
 * Animates one numbered tab belonging to a GridTabMatrix. Expand and Contract tween the tab's
 * UIWidget height and width with HOTween and play its child TweenAlpha components forward or in
 * reverse. The Immediately variants run the same steps at a tenth of the matrix's tween duration.
 * Start looks up the child label, the parent matrix and the widget, and ToggleActive and SetLabel
 * first wait for those lookups through WaitForVarsOrTimeout.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class GridTab : MonoBehaviour
{
    #region PROPERTIES/FIELDS

    private TweenAlpha[] alphaTweeners;
    private UIWidget bounds;
    private UILabel tabNumber;

    private GridTabMatrix parentTabMatrix;

    public bool IsActive
    {
        // The label text is one-based, so when ActiveGrid is 0 the tab labeled "1" is the active
        // one.
        get { return (parentTabMatrix.ActiveGrid + 1).ToString() == Label; }
    }

    public string Label
    {
        get { return tabNumber.text; }
        set { StartCoroutine(SetLabel(value)); }
    }

    #endregion PROPERTIES/FIELDS

    #region MONO

    void Start()
    {
        // These lookups include inactive children only as far as the NGUI and Unity defaults
        // allow, and must finish before the coroutines read the fields.
        alphaTweeners = GetComponentsInChildren<TweenAlpha>();
        tabNumber = GetComponentInChildren<UILabel>();
        parentTabMatrix = NGUITools.FindInParents<GridTabMatrix>(transform);

        bounds = GetComponent<UIWidget>();
    }

    #endregion MONO

    #region EXPOSED FUNCTIONS

    #region TAB ACTIONS

    public void Expand()
    {
        StartCoroutine(ToggleActive(true));
    }

    public void Contract()
    {
        StartCoroutine(ToggleActive(false));
    }

    public void ExpandImmediately()
    {
        // A durationPercent of 0.1 with a tweenDuration of 1 gives a 0.1 second height tween and a
        // 0.2 second width tween.
        StartCoroutine(ToggleActive(true, 0.1f));
    }

    public void ContractImmediately()
    {
        StartCoroutine(ToggleActive(false, 0.1f));
    }

    #endregion TAB ACTIONS

    #endregion EXPOSED FUNCTIONS

    #region COROUTINES

    #region ANIMATION

    IEnumerator ToggleActive(bool active, float durationPercent = 1.0f)
    {
        // Waits until the label or the parent matrix has been found, or one second has passed.
        yield return StartCoroutine(WaitForVarsOrTimeout());

        // Activate Animation
        if (active)
        {
            // Opening grows the height to 50 using the matrix's curve, and the width tween below
            // is given an extra 0.1 of tweenDuration. With durationPercent 1, for example, height
            // takes 1.0 and width takes 1.1 times tweenDuration.
            HOTween.To
                (
                 bounds,
                 parentTabMatrix.tweenDuration * durationPercent,
                 new TweenParms().Ease(parentTabMatrix.openAnimation).Prop("height", 50)
                );

            HOTween.To
                (
                 bounds,
                 parentTabMatrix.tweenDuration * (durationPercent + 0.1f),
                 new TweenParms().Ease(EaseType.EaseInCirc).Prop("width", 44)
                );
        }

        // Deactivate Animation
        else
        {
            // Closing shrinks the height to 2 and the width to 36, using the same two timings as
            // opening.
            HOTween.To
                (
                 bounds,
                 parentTabMatrix.tweenDuration * durationPercent,
                 new TweenParms().Ease(parentTabMatrix.openAnimation).Prop("height", 2)
                );

            HOTween.To
                (
                 bounds,
                 parentTabMatrix.tweenDuration * (durationPercent + 0.1f),
                 new TweenParms().Ease(EaseType.EaseOutCirc).Prop("width", 36)
                );
        }

        foreach (TweenAlpha alphaTweener in alphaTweeners)
        {
            // The fades are given the height tween's duration on every call, so they finish
            // together with it.
            alphaTweener.duration = parentTabMatrix.tweenDuration * durationPercent;

            if (active)
                alphaTweener.PlayForward();

            else
                alphaTweener.PlayReverse();
        }
    }

    IEnumerator SetLabel(string newLabel)
    {
        yield return StartCoroutine(WaitForVarsOrTimeout());

        tabNumber.text = newLabel;
        // Renames the GameObject, for example to "Tab 3", so each tab can be told apart in the
        // hierarchy.
        name = "Tab " + newLabel;
    }

    IEnumerator WaitForVarsOrTimeout()
    {
        // The one-second timeout is measured on NGUI's RealTime clock.
        float timer = RealTime.time + 1f;

        // Wait for our variables to be set
        while (tabNumber == null && parentTabMatrix == null)
        { if (RealTime.time >= timer) break; yield return null; }
    }

    #endregion ANIMATION

    #endregion COROUTINES
}
