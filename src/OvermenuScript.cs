/*
 * Drives an overlay menu whose children fade in and out with TweenAlpha, and raises events for the
 * sort, slot and auto-select buttons. The auto-select coroutine asks the dock server for an
 * automatic order, keeps the returned nonce and passes the parsed order to listeners, with a
 * loading overlay shown meanwhile. Start closes every child.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Evmelio.Api.Events.Chronicle;

public sealed class AutoSelectEventArgs : EventArgs
{
  public AutoSelectEventArgs(AutoOrder response)
    { Response = response; }
  
  public AutoOrder Response { get; set; }
}

public sealed class SlotButtonClickEventArgs : EventArgs
{
  public SlotButtonClickEventArgs(SlotType type)
    { Type = type; }
  
  public SlotType Type { get; set; }
}

public class Overmenu : MonoBehaviour {

  public event EventHandler OnSortButtonClicked;

  public event EventHandler OnAutoSelectStarted;

  public event EventHandler<AutoSelectEventArgs> OnAutoSelectFinished;

  public event EventHandler<SlotButtonClickEventArgs> OnSlotButtonClicked;

  public GameObject nowLoadingPrefab;
  
  public GameObject connectionErrorDialogPrefab;

  /// <summary>
  /// True once any handler is attached to OnSortButtonClicked.
  /// </summary>
  public bool Initialized
  { get { return OnSortButtonClicked != null; } }

  void Start()
  {
    OpenMenus(false, true);
  }

  void Update()
  {
  }

  public void OpenMenus(bool opened, bool viaOpenMenuButton)
  {
    for (int i = 0; i < transform.childCount; ++i)
    {
      // Opening through the menu button uses no delay; any other call delays each child by 0.5
      // seconds.
      OpenMenuByChildIndex(i, opened, viaOpenMenuButton ? 0f : 0.5f);
    }
  }

  public void OpenMenuByChildIndex(int index, bool opened = true, float delay = 0f) 
  {
    // Each child must carry a TweenAlpha and a TweenSpriteFill below it. Opening plays the alpha
    // tween in reverse and restarts the fill, while closing plays the alpha tween forward.
    // Colliders of all children are toggled, not just the one at this index.
    TweenAlpha tween = transform.GetChild(index).GetComponent<TweenAlpha>();

    if (opened)
    {
      EnableButtonColliders();
      tween.delay = delay;
      tween.PlayReverse();
      var fill = transform.GetChild(index).GetComponentInChildren<TweenSpriteFill>();
      fill.ResetToBeginning();
      fill.PlayForward();
    }
    else
    {
      DisableButtonColliders();
      tween.delay = delay;
      tween.PlayForward();
    }
  }

  public void OnSortButtonClick()
  { 
    if (OnSortButtonClicked != null)
      OnSortButtonClicked(this, EventArgs.Empty);
  }

  public void OnAutoSelectButtonClick()
  { StartCoroutine(AutoOrder(1)); }

  public void OnFirstSlotButtonClick()
  { OnSlotButtonClick(SlotType.First); }

  public void OnSecondSlotButtonClick()
  { OnSlotButtonClick(SlotType.Second); }

  public void OnThirdSlotButtonClick()
  { OnSlotButtonClick(SlotType.Third); }

  public void OnLeaderButtonClick()
  { OnSlotButtonClick(SlotType.Leader); }

  void OnSlotButtonClick(SlotType type)
  {
    if (OnSlotButtonClicked != null)
    {
      var args = new SlotButtonClickEventArgs(type);
      OnSlotButtonClicked(this, args);
    }
  }

  private IEnumerator AutoOrder(int i)
  {
    if (OnAutoSelectStarted != null)
    {
      OnAutoSelectStarted(this, EventArgs.Empty);
    }

    var root = GameObject.Find("UI Root");
    // The loading overlay is destroyed once the request and the handling of its reply end.
    var nowLoading = NGUITools.AddChild(root, nowLoadingPrefab);
    
    Dictionary<string, string> headers = new Dictionary<string, string>();
    headers.Add("Cookie", DockConfig.Cookie.ToString());
    
    // Sends the session cookie with no body to the auto-order endpoint for index i and waits for
    // the reply.
    using (var www = new WWW(DockConfig.Host + "/api/dock/mission_auto_order/" + i.ToString(), null, headers))
    {
      yield return www;

      if (string.IsNullOrEmpty(www.error))
      {
        try
        {
          var data = LitJson.JsonMapper.ToObject<AutoOrder>(www.text);

          if (data != null)
          {
            Debug.Log(www.text);
            // The nonce from the reply replaces the stored one before listeners are told.
            DockConfig.Nonce = data.nonce;
          
            if (OnAutoSelectFinished != null)
            {
              var args = new AutoSelectEventArgs(data);
              OnAutoSelectFinished(this, args);
            }
          }
        }
        catch (LitJson.JsonException exception)
        {
          // On a JSON parse failure an error dialog is shown whose retry restarts the request with
          // index 1; a request error only removes the overlay.
          var errorDialog = Instantiate(connectionErrorDialogPrefab) as GameObject;
    
          var handler = errorDialog.GetComponent<ConnectionErrorDialog>();
          handler.OnRetryButtonClicked += (_, __) => StartCoroutine(AutoOrder(1));
          
          Debug.Log(exception.Message);
          Debug.Log(www.text);
        }
      }
    }

    Destroy(nowLoading);
  }
  
  public void EnableButtonColliders()
  { ToggleButtonColliders(true); }
  
  public void DisableButtonColliders()
  { ToggleButtonColliders(false); }

  void ToggleButtonColliders(bool enabled)
  {
    foreach (var collider in GetComponentsInChildren<BoxCollider>())
    { collider.enabled = enabled; }
  }
}
