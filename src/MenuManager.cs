/*
 * A menu popup that animates its MenuButton children with HOTween. Show collects the buttons,
 * narrows each background to 50 wide and hides it. It then staggers a widen to 224 by 72 and a
 * fade-in. Close staggers a shrink to 100 wide and a fade-out, then calls base.Close at the end of
 * the sequence. Once closed, the menu is moved to x 2000.
 */
using UnityEngine;
using Holoville.HOTween;
using System;
using Evmelio.Common;

public class MenuManager : AbstractPopup {

  protected MenuButton[] menuBtns;
  protected Vector2[] defaultBgSize;
  
  protected virtual void GetButtons()
  {
    menuBtns = GetComponentsInChildren<MenuButton>();
    defaultBgSize = new Vector2[menuBtns.Length];
    int i = 0;
    foreach (MenuButton b in menuBtns)
    {
      // Every button gets the same target size, whatever its authored size.
      defaultBgSize[i++] = new Vector2(224f, 72f);
    }
  }

  public override void Show ()
  {
    GetButtons();
    Sequence show = GetShowMotion();
    int i = 0;
    float waitSec = 0.2f;
    foreach(MenuButton m in menuBtns) {
      m.BackgroundSize = new Vector2(50f, defaultBgSize[0].y);
      m.widget.alpha = 0f;
      waitSec += 0.04f;
      // Start times grow by 0.04 s from 0.24: the fifth button starts at 0.40, and the tenth and
      // later at 0.6.
      waitSec = Mathf.Min(waitSec, 0.6f);
      show.Insert(waitSec, HOTween.To(m, 0.3f, "BackgroundSize", defaultBgSize[i++]));
      show.Insert(waitSec, HOTween.To(m.widget, 0.1f, "alpha", 1, false, EaseType.Linear, 0f));
    }
    show.Play();
    base.Show();
  }

  public override void Close ()
  {
    Sequence close = GetCloseMotion();
    float waitSec = 0f;
    int i = 0;
    // Uses the buttons collected by the last Show, so Close needs a prior Show.
    foreach(MenuButton m in menuBtns) {
      waitSec += 0.02f;
      waitSec = Mathf.Min(waitSec, 0.2f);
      close.Insert(waitSec, HOTween.To(m, 0.2f, "BackgroundSize", new Vector2(100f, defaultBgSize[0].y)));
      close.Insert(waitSec, HOTween.To(m.widget, 0.2f, "alpha", 0));
    }
    // base.Close runs only after the sequence ends, so the popup stays open while the buttons
    // animate out.
    close.AppendCallback(base.Close);
    close.Play();
  }
  
  public override void OnPressedCloseButton()
  {
    
  }
  public override void OnCloseAnimationFinished()
  {
    base.OnCloseAnimationFinished();

    try {
      if(gameObject != null) {
        // Parks the closed menu off to the side; any exception here is only logged as a warning.
        transform.localPosition = new Vector3(2000f, 0f, 0f);
      }
    } catch(System.Exception e) {
      Debug.LogWarning(e);
    }
  }

}
