/*
 * A tutorial pop-up that Init opens with a 0.2-second vertical scale tween. Close hides it through
 * its CanvasGroup, collapses it again and runs the stored callback once.
 */
using Evmelio.Common;
using Evmelio.Manager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Evmelio.Tutorial
{
    public class TutorialInfoPopup : MonoBehaviour
    {
        [SerializeField]
        private RectTransform PanelRect;
        [SerializeField]
        private CanvasGroup PanelCanvasGroup;

        [SerializeField]
        private Text MessageText;

        private string Message;
        private UnityEngine.Events.UnityAction Callback;

        public void Init(string msg, UnityEngine.Events.UnityAction callback)
        {
            PanelCanvasGroup.alpha = 1f;
            PanelCanvasGroup.interactable = true;
            PanelCanvasGroup.blocksRaycasts = true;

            // The Y scale starts at zero and tweens to one, so the panel grows open vertically.
            PanelRect.localScale = new Vector3(1, 0, 1);
            PanelRect.DOScale(Vector3.one, 0.2f);

            MessageText.text = msg;
            Callback = callback;
        }

        public void Close()
        {
            TutorialNewManager.PlaySFX();
            PanelCanvasGroup.alpha = 0f;
            PanelCanvasGroup.interactable = false;
            PanelCanvasGroup.blocksRaycasts = false;

            // Collapsed again so that the next Init animates from the same starting scale.
            PanelRect.localScale = new Vector3(1, 0, 1);

            MessageText.text = string.Empty;
            UnityEngine.Events.UnityAction pending = Callback;
            // Cleared before invoking, so a second Close without a new Init does not run the
            // callback twice.
            Callback = null;
            if(pending != null)
            {
                pending.Invoke();
            }
        }
    }
}
