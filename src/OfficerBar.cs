/*
 * Shows the officer item slot with a countdown for an active item. SetData hands the officer array
 * to OfficerItemView, which lists usable items and returns the index of the one in use. SetData
 * then captures server time and the realtime clock, starts icon downloads and picks the in-use or
 * select layout. Finally it sets _dataInited so FixedUpdate starts ticking; each tick subtracts
 * elapsed realtime from the remaining time captured at SetData, without re-reading server time.
 * Using an item goes through a confirm dialog, an API request and a listener that navigates to the
 * returned scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Api.Common;
using Evmelio.Api.Item;
using UnityEngine;
using Evmelio.Util;
using Evmelio.Manager;
using Evmelio.Dialog;
using Evmelio.Common;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Api.User;
using Index = Evmelio.Api.User.Index;


public class OfficerBar : MonoBehaviour
{
    public UIButton uiButton;

    public UISprite uiBackground;

    public Color clrBgDefault;

    public Color clrBgActive;

    public Color clrFgDefault;

    public Color clrFgActive;

    [SerializeField]
    protected OfficerItemView ItemView;

    [SerializeField]
    protected UILabel TimeLeft;

    [SerializeField]
    protected GameObject itemSelectGroup;

    [SerializeField]
    protected GameObject itemInUseGroup;

    [SerializeField]
    protected UILabel ItemSelectLable;

    [SerializeField]
    protected UILabel ItemInfoLable;

    [SerializeField]
    protected UITexture ItemPic;

    /// <summary>
    /// Server time and realtimeSinceStartup are captured together in SetData and form the base for
    /// the elapsed-time math.
    /// </summary>
    protected DateTime _serverTime;

    protected TimeSpan _serverTimeSpan;

    protected float _serverRealTimer;

    /// <summary>
    /// Time left on the in-use item as of SetData; it stays zero when no item is in use.
    /// </summary>
    protected TimeSpan _timeRest;

    protected DateTime _timeComplete;

    protected TimeSpan _difSpan;

    protected double _currentTotalSeconds;

    protected Officer[] _officers;

    /// <summary>
    /// Keeps FixedUpdate from running the countdown before SetData.
    /// </summary>
    protected bool _dataInited;

    public void SwapColors(bool isFull_)
    {
        Color clrFg = isFull_ ? clrFgActive : clrFgDefault;
        Color clrBg = isFull_ ? clrBgActive : clrBgDefault;
        uiBackground.color = clrBg;
        uiButton.defaultColor = clrFg;
        uiButton.pressed = clrFg;
    }

    private void Awake()
    {
        _dataInited = false;
    }

    private IEnumerator LoadItemImageFromBundle(int itemId, UITexture tex)
    {
        while (!Caching.ready)
            yield return null;

        string home = "card/item/";
        string filePath = "/img_gundam/" + GameConfig.IMG_VER + home + string.Format("{0:0000}.png", itemId);
        var req = ServerRequest.Create(GameConfig.ServerDomain + filePath, ResponseType.Texture, 0, 30f);
        req.SuccessRequestEvent += (request, response) =>
        {
            var tmpTex = response as Texture2D;
            if (tmpTex != null)
            {
                // The replaced texture is destroyed before the new one is assigned, so repeated
                // loads into the same UITexture do not leave the old texture alive.
                if (tex.mainTexture != null)
                {
                    Destroy(tex.mainTexture);
                }
                tex.mainTexture = tmpTex;
            }
        };
        req.FailRequestEvent += (request, reason) =>
        {
        };

        StartCoroutine(req.Request());        
    }

    public void SetData(Index index_)
    {
        _officers = index_.officer;
        // index is the officer-array position of the item in use, or -1 when none is in use.
        int index = ItemView.SetDataByModel(_officers);

        _serverTime = ServerTime.DateTime;
        _serverTimeSpan = new TimeSpan(_serverTime.Ticks);
        _serverRealTimer = Time.realtimeSinceStartup;

        foreach (var item in ItemView.ItemList)
        {
            StartCoroutine(LoadItemImageFromBundle(item.ItemID, item.Pic));
        }

        TimeLeft.gameObject.SetActive(true);
        if (index >= 0)
        {
            Officer itemInUse = _officers[index];
            // If item_end_date does not parse, _timeComplete is DateTime.MinValue and the
            // remaining time is negative. The first tick then shows 00:00:00 and switches to the
            // select layout.
            DateTime.TryParse(itemInUse.item_end_date, out _timeComplete);
            _timeRest = _timeComplete.Subtract(_serverTime);

            SetActive(itemInUse);
        }
        else
        {
            // With no item in use _timeRest is zero, so about one second after SetData the
            // countdown drops below zero and the select state is applied again on each tick.
            SetSlectState();
        }

        _dataInited = true;
    }

    private void SetSlectState()
    {
        itemSelectGroup.gameObject.SetActive(true);
        itemInUseGroup.SetActive(false);
        ItemPic.gameObject.SetActive(false);

        ItemSelectLable.gameObject.SetActive(true);
        SwapColors(false);
    }

    private void SetActive(Officer officerSet_)
    {
        itemSelectGroup.gameObject.SetActive(false);
        itemInUseGroup.SetActive(true);
        ItemSelectLable.gameObject.SetActive(false);

        if(officerSet_.item_target == "team")
        {
        }

        ItemInfoLable.text = officerSet_.item_info_short;
        ItemPic.gameObject.SetActive(true);
        StartCoroutine(LoadItemImageFromBundle(officerSet_.item_id, ItemPic));
    }

    /// <summary>
    /// Whole seconds since SetData, truncated: 2.9 s of realtime gives 2 s.
    /// </summary>
    public TimeSpan GetElapsedTimeSpan()
    {
        return new TimeSpan(0, 0, 0, (int)(Time.realtimeSinceStartup - _serverRealTimer));
    }

    private bool UpdateTime()
    {
        string format = "{0:D2}:{1:D2}:{2:D2}";

        _difSpan = _timeRest.Subtract(GetElapsedTimeSpan());
        _currentTotalSeconds = _difSpan.TotalSeconds;

        if (_currentTotalSeconds >= 0)
        {
            // Hours come from TotalHours, so spans over a day keep counting: 26 h 5 min 9 s shows
            // 26:05:09. With 1 h 30 min 5 s left and 65 s elapsed, the label shows 01:29:00.
            TimeLeft.text = string.Format(format, Mathf.RoundToInt((float)Math.Floor(_difSpan.TotalHours)), _difSpan.Minutes, _difSpan.Seconds);
            return true;
        }
        else
        {
            TimeLeft.text = "00:00:00";
        }

        return false;
    }

    /// <summary>
    /// Runs at the fixed timestep, so the label refreshes on physics ticks rather than every frame.
    /// Once time runs out, the select layout is reapplied on every tick.
    /// </summary>
    void FixedUpdate()
    {
        if (!_dataInited)
        {
            return;
        } 

        var refreshTime = UpdateTime();
        if (!refreshTime)
        {
            SetSlectState();
        }
    }

    public void OnClickOfficerPic()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
            AudioClipLoader.Instance);
        ItemView.Show();
    }

    void OnUseItemResponse(ResponseBase responseBase)
    {
        // The listener is removed first, so each confirmed use handles exactly one response.
        ApiManager.RemoveResponseListener<Evmelio.Api.Item.UseItem>(OnUseItemResponse);
        // A null response or a nonzero error code shows error 408 with the server message when
        // there is one. The error callback clears back-button history before going home.
        if (responseBase == null || 
            responseBase.error.error_code != 0)
        {
            string reasonTxt = responseBase != null ? responseBase.error.error_message : null;
            ErrorManager.Instance.ShowError(408, null, reasonTxt, delegate
                {
                    BackButtonController.Instance.Clear();
                    LoadTargetControl.LoadTarget("unity:HomeScene");
                });
        }
        else
        {
            var useItemRes = responseBase as Evmelio.Api.Item.UseItem;
            string nextScene = useItemRes.next_scene;
            // The check is Contains, not a prefix test: "/item/result" becomes
            // "webview:/item/result", while a string holding "webview:" anywhere is left
            // unchanged.
            if (!nextScene.Contains("webview:"))
            {
                nextScene = "webview:"+ nextScene; 
            }
            
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_EVENT_AND_CAMPAIGN_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            LoadTargetControl.LoadTarget(nextScene);
        }
    }

    void OnDestroy()
    {
        // OfficerItem.OnDestroy is called directly so listed items destroy their icon textures
        // when the bar goes away.
        foreach(OfficerItem officerItem in ItemView.ItemList)
        {
            officerItem.OnDestroy();
        }
    }

    public void OnUseItem()
    {
        // The pressed button comes from the current NGUI touch, and its parent must carry the
        // OfficerItem.
        GameObject buttonObject = UICamera.currentTouch.current;
        OfficerItem officerItem = buttonObject.transform.parent.GetComponent<OfficerItem>();
        // Index is the item's position in the full officer array, set by OfficerItemView. It stays
        // valid even though some entries are left out of the list.
        int idx = officerItem.Index;

        SingletonMonoBehaviour<DialogManager>.InitWithPrefab();
        Officer officerSet = _officers[idx];
        var dialog = DialogManager.Open<DialogConfirm>();
        // The request starts only after the player confirms; cancel closes the dialog without a
        // request.
        dialog.onOk = delegate (DialogBase dlg_)
        {
            ApiManager.AddResponseListener<Evmelio.Api.Item.UseItem>(OnUseItemResponse);

            // The request asks for one use of the selected item_id.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param["item_id"] = officerSet.item_id;
            param["use_count"] = 1;
            string postData = MiniJSON.Json.Serialize(param);
            var form = new WWWForm();
            form.AddField("post_nonce", ApiManager.Nonce);
            form.AddField("input", postData);
            string eventPrefix = (TitleSceneScript.m_event_prefix == String.Empty ) ? string.Empty : string.Format("/{0}", TitleSceneScript.m_event_prefix);
            object[] urlParams = new object[] { TitleSceneScript.select_title, TitleSceneScript.select_stage, eventPrefix };
            ApiManager.StartRequest<Evmelio.Api.Item.UseItem>(param, urlParams, true, true, false, true, null, false);
        };
        dialog.onCancel = delegate (DialogBase dlg_)
        {
            return;
        };
        dialog.message = officerSet.item_name + "を使います。よろしいでしょうか？";
    }
}
