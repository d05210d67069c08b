/*
 * Camera whose OnEnable only clears its drag and swipe flags.
 */
using UnityEngine;

public class TutorialGameCamera : GameCamera {
    protected override void OnEnable() {
        isDragging = false;
        isSwipe = false;
        return;
    }
}
