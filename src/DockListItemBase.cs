/*
 * Turns NGUI press, drag and click messages into two callbacks. A press held for LONG_TAP_TIME
 * seconds fires onLongSelect and suppresses the click that follows the release. A drag or release
 * before that cancels the pending long tap.
 */
using System;
using UnityEngine;

public class DockListItemBase : MonoBehaviour
{
    public Action<GameObject> onSelect { get; set; }
    public Action<GameObject> onLongSelect { get; set; }

    const float LONG_TAP_TIME = 0.4f;

    private bool _isLongTapEnable;
    private bool _inClickEnable;

    void OnDestroy()
    {
        onSelect = null;
        onLongSelect = null;
    }

    public void Setup(Action<GameObject> onSelect, Action<GameObject> onLongSelect = null)
    {
        this.onSelect = onSelect;
        this.onLongSelect = onLongSelect;
        // A long tap is scheduled only when a long-select callback was given.
        _isLongTapEnable = (onLongSelect != null);
    }

    public void OnClick()
    {
        // A click fires only after a press that did not become a long tap.
        if (!_inClickEnable)
        {
            return;
        }

        if (onSelect != null)
        {
            onSelect(this.gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            _inClickEnable = true;
            if (_isLongTapEnable)
            {
                Invoke("LongTap", LONG_TAP_TIME);
            }
        }
        else
        {
            CancelLongTap();
        }
    }

    void OnDrag(Vector2 delta)
    {
        CancelLongTap();
    }

    private void CancelLongTap()
    {
        CancelInvoke("LongTap");
    }

    void LongTap()
    {
        if (onLongSelect != null)
        {
            onLongSelect(this.gameObject);
        }
        // Turning off the click flag makes the click that follows this release do nothing.
        _inClickEnable = false;
    }
}
