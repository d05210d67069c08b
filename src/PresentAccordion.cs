/*
 * Collapsible section of the present list: a title, a count line and a table of simplified
 * PresentItem rows clipped by its own panel. Setup fills the rows and anchors the section under
 * the previous one. After a frame, it sizes the clip region to the rows. Toggle animates the clip
 * between a fixed collapsed strip and the full height computed by GetPanelClip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PresentAccordion : MonoBehaviour
{
    [SerializeField] UIPanel _panel;

    [SerializeField] UITable _table;

    [SerializeField] Transform _listRoot;

    [SerializeField] UIWidget _widget;

    [SerializeField] UILabel _title;

    [SerializeField] UILabel _countInfo;

    [SerializeField] GameObject _unitWarning;

    [SerializeField] PresentItem _presentItemPrefab;

    [SerializeField] UIScrollView _scrollView;

    /// <summary>
    /// Starts expanded; CoToggle reads it before Toggle flips it.
    /// </summary>
    bool _isShowing = true;

    public const string TEXT_YEEN = "資金";
    public const string TEXT_FRIEND_POINT = "友情pt";
    public const string TEXT_ALL_UNIT = "ユニット";

    public UIPanel panel {
        get {
            return _panel;
        }
    }

    public List<PresentItemData> dataList { get; set; }

    public void Setup(string title, int count, List<PresentItemData> itemlist, PresentAccordion last)
    {
        _title.text = title;
        dataList = itemlist;

        if (string.Equals(title, TEXT_YEEN))
        {
            // The funds count gets thousands separators inside orange markup, e.g. 1234567 gives
            // "[faa500]1,234,567[-]]".
            _countInfo.text = string.Format("[faa500]{0:#,##0}[-]]", count);
        }
        else if (string.Equals(title, TEXT_FRIEND_POINT))
        {
            _countInfo.text = string.Format("{0}友情pt]", count);
        }
        else
        {
            // Only the unit section shows the warning object.
            if (string.Equals (title, TEXT_ALL_UNIT)) {
                _unitWarning.SetActive (true);
            }

            _countInfo.text = string.Format("{0}件]", count);
        }

        if (last != null) {
            // Anchoring to the previous section's panel stacks the sections; the first one, with
            // last null, keeps its own anchor.
            _widget.SetAnchor(last.panel.transform);
        }

        foreach (var i in itemlist) {
            var item = Instantiate<PresentItem>(_presentItemPrefab);
            item.transform.parent = _table.transform;
            item.transform.localScale = Vector3.one;
            item.SetupSimple(i);
        }

        _table.Reposition();

        StartCoroutine(Reposition());
    }

    IEnumerator Reposition()
    {
        // Widget bounds are measured after the frame, once the table layout has been applied.
        yield return new WaitForEndOfFrame();

        _panel.baseClipRegion = GetPanelClip();
    }

    public void Toggle()
    {
        // The coroutine runs up to its first yield at once, so it picks its target from the value
        // before the flip: a showing section collapses to the fixed strip, and a hidden one
        // expands to the measured clip.
        StartCoroutine(CoToggle());
        _isShowing = !_isShowing;

        _scrollView.ResetPosition();
    }

    IEnumerator CoToggle() {
        var time = 0.5f;

        {
            var target = new Vector4(0, -25, 644, 20);

            if (!_isShowing) {
                target = GetPanelClip();
            }

            DOTween.To(() => _panel.baseClipRegion, (val) => {
                _panel.baseClipRegion = val;
            }, target, time).SetEase(Ease.Linear);

            // Waits for the tween's duration, then marks the scroll view panel dirty so it
            // rebuilds with the final clip.
            yield return new WaitForSeconds(time);
        }

        _scrollView.panel.SetDirty();
    }

    private Vector4 GetPanelClip()
    {
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform, _listRoot);

        int offset = 30;

        // Width is fixed at 644 and 30 is added to the content height, so rows 300 high give a
        // clip 330 high centred on them.
        Vector4 vector = new Vector4(bounds.center.x, bounds.center.y, 644, bounds.size.y + offset);

        return vector;
    }
}
