/*
 * Fills one row of the news list from a NewsData record: type label and colour scheme, read state,
 * present marker and an optional HTML preview. Setup colours the row by news type, then either
 * hands the preview to NewsPreviewView or finishes at once. Either way, OnSetupComplete enables
 * the relative sizing and reports back through the onComplete callback. Clicking the detail button
 * raises the detail event with the stored record and switches the row to its read look, which
 * replaces the type colours with white and a gray button.
 */
using UnityEngine;
using Evmelio.Api.News;
using System;

public class NewsListItem : MonoBehaviour {
    /// <summary>
    /// Raised by OnClickDetail with the row's record; listeners are added in Setup and all removed
    /// together in OnDestroy.
    /// </summary>
    public class OnClickDetailEvent : UnityEngine.Events.UnityEvent<NewsData> {};

    [SerializeField] UILabel _typeLabel;
    [SerializeField] UILabel _titleLabel;
    [SerializeField] UILabel _statusLabel;
    [SerializeField] UILabel _dateLabel;
    [SerializeField] UISprite _presentItem;
    [SerializeField] NewsPreviewView _previewView;
    [SerializeField] RelativeSize _bodyRelativeSize;
    [SerializeField] UISprite _lineSprite1;
    [SerializeField] UISprite _lineSprite2;
    [SerializeField] UISprite _background;
    [SerializeField] UISprite _buttonSprite;
    [SerializeField] UIButton _uiDetailBtn;

    OnClickDetailEvent onClickDetail = new OnClickDetailEvent();

    NewsData _data;

    Action _onComplete;

    public void Setup(NewsData data, UnityEngine.Events.UnityAction<NewsData> onClickDetail, Action onComplete) {
        this._data = data;

        this._onComplete = onComplete;

        // AddListener accumulates, so calling Setup twice on one row registers the handler twice
        // and a click runs it twice.
        this.onClickDetail.AddListener(onClickDetail);

        _titleLabel.text = data.title;
        _dateLabel.text = data.date;

        // There is no default case, so a type outside these values keeps whatever label text,
        // colours and button sprite the prefab already has.
        switch ((NewsData.NewsType)data.type)
        {
            case NewsData.NewsType.NOTICE:
                _typeLabel.text = "お知らせ";
                SetTypeColor(new Color(1.0f, 0.53f, 0.21f)); // orange
            {
                var text = _buttonSprite.spriteName = _uiDetailBtn.normalSprite = "btn_orange";
            }
                break;

            case NewsData.NewsType.EVENT:
                _typeLabel.text = "イベント";
                SetTypeColor(new Color(0, 1.0f, 1.0f)); // cyan
            {
                var text = _buttonSprite.spriteName = _uiDetailBtn.normalSprite = "btn_blue";
            }
                break;

            case NewsData.NewsType.GACHA:
                _typeLabel.text = "ガシャ";
                SetTypeColor(Color.green); // green
            {
                var text = _buttonSprite.spriteName = _uiDetailBtn.normalSprite = "btn_green";
            }
                break;

            case NewsData.NewsType.CAMPAIGN:
            // MENTE falls through to the CAMPAIGN branch and gets the same label, red colours and
            // red button.
            case NewsData.NewsType.MENTE:
                _typeLabel.text = "キャンペーン";
                SetTypeColor(new Color(1.0f, 0.39f, 0.39f)); // red
            {
                var text = _buttonSprite.spriteName = _uiDetailBtn.normalSprite = "btn_red";
            }
                break;
        }

        _presentItem.gameObject.SetActive(data.has_composation);

        // Read rows go through SetRead, which replaces the type colour set above with white; only
        // unread rows keep it.
        if (data.is_read) {
            SetRead();
        } else {
            _statusLabel.text = "未読";
            _statusLabel.color = GetColor ("#ff1414");
            _presentItem.spriteName = "SR_c";
        }

        // A row without a preview completes synchronously inside Setup, before Setup returns.
        if (!String.IsNullOrEmpty(data.preview)) {
            _previewView.Setup(data, OnSetupComplete);
        } else {
            OnSetupComplete();
        }
    }

    public void SetRead() {
        _statusLabel.text = "既読";
        _statusLabel.color = GetColor("#00ab00");
        _presentItem.spriteName = "R+";
        SetTypeColor(Color.white);
        _buttonSprite.spriteName = _uiDetailBtn.normalSprite = "btn_gray";
    }

    Color GetColor (string code)
    {
        var col = Color.white;
        ColorUtility.TryParseHtmlString (code, out col);
        return col;
    }

    void OnDestroy()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        onClickDetail.RemoveAllListeners();
    }

    public void OnClickDetail()
    {
        onClickDetail.Invoke(_data);
        // Runs after the listeners, so the row turns gray only once the detail handler has been
        // invoked.
        SetRead();
    }

    void OnSetupComplete()
    {
        // Enabled only after the preview has finished building, so the relative size is computed
        // with the preview content in place.
        _bodyRelativeSize.enabled = true;

        if (_onComplete != null) {
            _onComplete();
        }
    }

    void SetTypeColor(Color color)
    {
        _background.color = color;
        _lineSprite1.color = color;
        _lineSprite2.color = color;
    }
}
