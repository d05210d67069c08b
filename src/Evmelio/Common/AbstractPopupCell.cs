/*
 * Base popup cell whose GetShowMotion makes the widget transparent and returns a 0.2 s HOTween
 * fade to full alpha.
 */
using UnityEngine;
using Holoville.HOTween;

namespace Evmelio.Common
{
    public abstract class AbstractPopupCell : MonoBehaviour
    {

        public UITexture titleTexture;
        public UIWidget widget;

        public Tweener GetShowMotion()
        {
            widget.alpha = 0.0f;
            return HOTween.To(widget, 0.2f, "alpha", 1);
        }
    }
}
