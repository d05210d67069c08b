using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Example script showing how one object's scale can be bound to another object's bounds.
/// Attach to any object with a UI widget to make it, for example, match the size of another widget.
/// </summary>
[ExecuteInEditMode]
public class RelativeSize : MonoBehaviour {

    /// <summary>
    /// Per-axis sizing rule: size = target size * ratio + offset, then capped at max when max is
    /// positive, then raised to min.
    /// </summary>
    [System.Serializable]
    public class Setting
    {
        public bool enable = false;
        public float offset = 0;
        public float max = 0;
        public float ratio = 1.0f;
        public float min = 1.0f;
    }

    //
    // フィールド
    //

    /// <summary>
    /// Target whose bounds the widget's size follows.
    /// </summary>

    public Transform target;

    public Setting x;
    public Setting y;

    /// <summary>
    /// After the change has taken place, this script will be disabled.
    /// </summary>

    public bool runOnlyOnce = false;


    private UIWidget _widget;

    private List<float> _targetSize = new List<float> { 0, 0 };
    /// <summary>
    /// Filled from x and y on each call so one loop can handle both axes.
    /// </summary>
    private List<Setting> _settings = new List<Setting> { null, null };
    private List<float> _newValues = new List<float> { 0, 0 };

    //
    // メソッド
    //

    void Start()
    {
        _widget = GetComponent<UIWidget>();
    }


    /// <summary>
    /// Resize the widget to match the target's bounds.
    /// </summary>

    public void CalculateSize()
    {
        if (target != null && _widget != null)
        {
            if (x.enable || y.enable)
            {
                Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, target);
                // The bounds are multiplied by this object's local scale.
                _targetSize[0] = b.size.x * transform.localScale.x;
                _targetSize[1] = b.size.y * transform.localScale.y;

                // Starting from the current size means a disabled axis keeps its size apart from
                // the rounding below.
                _newValues[0] = _widget.width;
                _newValues[1] = _widget.height;

                _settings[0] = x;
                _settings[1] = y;

                for(var i = 0; i < 2; i++)
                {
                    if(_settings[i].enable)
                    {
                        _newValues[i] = _targetSize[i] * _settings[i].ratio + _settings[i].offset;

                        // A max of zero or less turns the cap off.
                        if (_settings[i].max > 0 && _newValues[i] > _settings[i].max)
                        {
                            _newValues[i] = _settings[i].max;
                        }

                        // Min is applied after max, so min wins when the two conflict.
                        if (_newValues[i] < _settings[i].min)
                        {
                            _newValues[i] = _settings[i].min;
                        }

                    }
                }

                // 切り捨てがあるので切り上げるて整数に格納する
                _newValues[0] = _newValues[0] + 0.5f;
                // Adding 0.5 before the int cast rounds positive values to nearest; for example
                // 99.6 becomes 100.
                _newValues[1] = _newValues[1] + 0.5f;
                _widget.width = (int)_newValues[0];
                _widget.height = (int)_newValues[1];

            }
        }
    }



    void LateUpdate() 
    {
        CalculateSize();

        // In edit mode it keeps running every frame; in play mode it sizes once and then turns
        // itself off.
        if (runOnlyOnce && Application.isPlaying)
            this.enabled = false;
    }
}
