/*
 * A ScrollRect subclass whose drag begin and end handlers pass straight to the base scroll
 * behaviour; it also holds a tutorial controller reference that the viewer assigns through
 * ScrollRectExInit once the unit list has been built.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Evmelio
{
    namespace Tutorial
    {
        public class ScrollRectEx : ScrollRect
        {
            public TutorialState010Controller tutorialState010Controller;
            private bool isMoving;
            private float lastPositionY;

            /// <summary>
            /// The viewer calls this at the end of CreateScrollList; it only stores the reference.
            /// </summary>
            public void ScrollRectExInit(TutorialState010Controller _tutorialState010Controller) {
                tutorialState010Controller = _tutorialState010Controller;
            }

            /// <summary>ドラッグ開始時</summary>
            public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
            {
                base.OnBeginDrag(eventData);
            }

            /// <summary>ドラッグ終了時</summary>
            public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
            {
                base.OnEndDrag(eventData);
            }

            void Update() {
                
            }
        }
    }
}
