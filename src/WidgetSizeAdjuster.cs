/*
 * Every frame, resizes and moves the attached UIWidget to match the combined widget bounds under
 * _targetRoot.
 */
using UnityEngine;
/// <summary>
/// 指定のトランスフォームに合わせて、Widgetのサイズと位置を調整する
/// </summary>
[RequireComponent(typeof(UIWidget))]
class WidgetSizeAdjuster : MonoBehaviour
{
    private UIWidget _self;
    private UIWidget Self
    {
        get{
            if ( _self == null )    _self = GetComponent<UIWidget>();
            return _self;
        }
    }

    [SerializeField]
    Transform _targetRoot;

    void Update()
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(_targetRoot);    //境界を計算
        // The int cast truncates, so a bound width of 120.7 becomes 120.
        Self.width = (int)bounds.size.x;
        Self.height = (int)bounds.size.y;
        Self.cachedTransform.localPosition = bounds.center;
    }
}
