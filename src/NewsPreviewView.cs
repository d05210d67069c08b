/*
 * Turns a news record's base64 HTML preview into NGUI widgets stacked in a table, plus an optional
 * clickable banner. Setup decodes the HTML, strips a campaign_id token and walks the
 * HtmlAgilityPack tree. It creates labels for div and top-level span nodes and textured buttons
 * for img nodes, and a following a node binds its href to the last image's button. _nodeCount
 * counts pending work: one for the parse pass and one per image download, each closed by
 * OnCompleteCreateView. When the count reaches zero, the table is repositioned and the Setup
 * callback runs once.
 */
using System;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using Evmelio.Api.News;
using UnityEngine;
using FenvaTo.ServerRequest;

public class NewsPreviewView : MonoBehaviour {
    [SerializeField] UILabel _bannerText;
    [SerializeField] UITexture _bannerTexture;

    [SerializeField] UITable _table;

    [SerializeField] UILabel _labelPrefab;

    [SerializeField] UITexture _texturePrefab;

    Action callback;

    /// <summary>
    /// Pending-work counter; each increment must happen before its matching OnCompleteCreateView,
    /// or the count could hit zero and fire the callback early.
    /// </summary>
    int _nodeCount;

    /// <summary>
    /// Running suffix for the names of generated label and texture objects, shared by both kinds,
    /// e.g. "0texture", "1label".
    /// </summary>
    int _count;

    /// <summary>
    /// Button of the most recently created image, consumed by the next a node so that a link
    /// attaches to the picture before it.
    /// </summary>
    UIButton _lastBtn = null;

    public void Setup(NewsData data, Action callback) {
        this.callback = callback;

        // On an empty preview the view hides itself and returns without ever invoking the
        // callback.
        if (String.IsNullOrEmpty(data.preview)) {
            gameObject.SetActive(false);
            return;
        } else {
            gameObject.SetActive(true);
        }

        if (!String.IsNullOrEmpty(data.banner_image_path)) {
            _bannerText.gameObject.SetActive(true);

            _bannerTexture.gameObject.SetActive(true);

            _bannerText.text = string.Format("└{0}┘", data.banner_text);

            var btn = _bannerTexture.GetComponent<UIButton>();

            // The banner download below passes no completion action, so it is not counted in
            // _nodeCount and the callback can run before the banner image arrives.
            EventDelegate.Add(btn.onClick, new EventDelegate(
                (() => OnClickBanner(data.banner_main_url))
                ));

            DowloadImage(data.banner_image_path, _bannerTexture);
        }

        var bytes = Convert.FromBase64String(data.preview);
        var html = System.Text.Encoding.UTF8.GetString(bytes);
        // Matches a literal token such as "[campaign_id=42]"; Replace then removes every
        // occurrence of that exact text, so "[campaign_id=42]Hello" becomes "Hello". Tokens with a
        // different id stay.
        var campaignId = Regex.Match(html, @"[[]campaign_id=[0-9]+[]]");
        if (campaignId.Success) {
            html = html.Replace(campaignId.Value, string.Empty);
        }

        if (!String.IsNullOrEmpty(html))
        {
            // Both branches count the parse pass and then close it, so with no images the count
            // goes from 1 to 0 and the callback fires before Setup returns.
            _nodeCount++;
            ParseHtml(html);
            OnCompleteCreateView();
        }
        else
        {
            _nodeCount++;
            OnCompleteCreateView();
        }
    }

    void ParseHtml(string html_)
    {
        var document = new HtmlAgilityPack.HtmlDocument ();
        document.LoadHtml(html_);

        // Every generated widget goes directly under _table, so HTML nesting is flattened into one
        // ordered column.
        ParseNode(_table.transform, document.DocumentNode);
    }

    void ParseNode(Transform trans_, HtmlNode node_)
    {
        var t = new GameObject(node_.OriginalName);
        t.transform.SetParent(trans_);
        t.transform.localScale = Vector3.one;

        foreach (var n in node_.ChildNodes) {
            var tt = new GameObject(n.OriginalName);
            tt.transform.SetParent(trans_);
            tt.transform.localScale = Vector3.one;

            // Children are visited before the node itself becomes a view. For "<a><img></a>", the
            // img creates its button first and the a then attaches its href to it.
            if (n.HasChildNodes)
            {
                ParseNode(_table.transform, n);
            }

            // isSingleNode is true only for nodes directly under the document root, which decides
            // whether a span gets its own label.
            CreateViewFromNode(_table.transform, n, n.ParentNode.NodeType == HtmlNodeType.Document);
        }
    }

    void CreateViewFromNode(Transform parentT_, HtmlNode node_, bool isSingleNode_)
    {
        switch (node_.OriginalName)
        {
            case "img":
                {
                    // Clones the banner texture so each picture inherits its button; its size is
                    // set only when the download succeeds.
                    var texture = Instantiate<UITexture>(_bannerTexture);
                    _lastBtn = texture.GetComponent<UIButton>();

                    texture.transform.SetParent(parentT_);
                    texture.transform.localScale = Vector3.one;

                    texture.gameObject.SetActive(true);
                    texture.gameObject.name = string.Format("{0}texture", _count++);

                    // An img without src still gets a texture object but adds nothing to
                    // _nodeCount.
                    var src = node_.GetAttributeValue("src", null);
                    if (src != null)
                    {
                        _nodeCount++;

                        DowloadImage(src, texture, OnCompleteCreateView);
                    }
                }
                break;

            case "a":
                if (_lastBtn != null && node_.Attributes["href"] != null)
                {
                    EventDelegate.Add(_lastBtn.onClick, new EventDelegate(
                                          (() => OnClickBanner(node_.Attributes["href"].Value))
                    ));

                    _lastBtn = null;
                }
                break;

            case "span":
                // Rewrites the span as NGUI colour markup, e.g. class "clr_red" with text "Sale"
                // becomes "[ff0000]Sale[-]". Because children are processed first, an enclosing
                // div's InnerText already carries this markup.
                node_.InnerHtml = string.Format("[{0}]{1}[-]", ToColor(node_.GetAttributeValue("class", string.Empty)), node_.InnerText);

                if (isSingleNode_) {
                    CreateLabelView(parentT_, node_.InnerText);
                }
                break;

            case "div":
                CreateLabelView(parentT_, node_.InnerText);
                break;

            default:
                break;
        }
    }

    void CreateLabelView(Transform parentT_, string text_)
    {
        var label = Instantiate<UILabel>(_labelPrefab);

        label.transform.SetParent(parentT_);
        label.transform.localScale = Vector3.one;

        label.text = text_;

        label.gameObject.SetActive(true);
        label.gameObject.name = string.Format("{0}label", _count++);
    }

    void OnCompleteCreateView()
    {
        // Decrements before comparing, so the body runs only on the call that brings the count to
        // exactly zero.
        if (--_nodeCount == 0) {
            _table.Reposition();

            if (callback != null) {
                callback();
            }
        }
    }

    string ToColor(string colorClass)
    {
        switch (colorClass)
        {
            case "clr_red":
                return "ff0000";

            case "clr_blue":
                return "00a8ff";

            case "clr_green":
                return "02ff3e";

            case "clr_yellow":
                return "faa500";

            case "clr_gray":
                return "909090";

            case "clr_white":
                return "ffffff";

            case "clr_black":
                return "303030";

            case "clr_orange":
                return "fd9207";

            case "clr_purple":
                return "C200FF";

            case "clr_turquoise":
                return "37B8EC";

            case "clr_kakuto":
                return "FFA300";

            // Unknown or missing classes fall back to white.
            default:
                return "ffffff";
        }
    }

    void DowloadImage(string file, UITexture uiTexutre, System.Action action = null)
    {
        var serverRequest = ServerRequest.Create(FenvaTo.GameConfig.ServerDomain + file, FenvaTo.ServerRequest.ResponseType.Texture);
				serverRequest.SuccessRequestEvent += ((FenvaTo.ServerRequest.IServerRequest request, object response) => {
					Texture2D texture2D = response as Texture2D;
					// A non-texture response still calls the action, so the pending count can
					// reach zero.
					if (texture2D == null)
					{
						if (action != null)
						{
							action();
						}
						return;
					}
					uiTexutre.mainTexture = texture2D;
					// Keeps the aspect ratio at the widget's current width using integer
					// arithmetic: a width of 600 and a 1200x800 image give a height of
					// 600*800/1200 = 400.
					uiTexutre.height = uiTexutre.width * texture2D.height / texture2D.width;
					if (action != null)
					{
						action();
					}
				});
				// A failure is logged and still completes, so a broken image does not hold the
				// count above zero.
				serverRequest.FailRequestEvent += ((FenvaTo.ServerRequest.IServerRequest request, string reason) => {
					Debug.Log("Event Banner Download (" + file + ") Failed : " + reason);
					if (action != null)
					{
						action();
					}
				});
				StartCoroutine(serverRequest.Request(null));
    }

    void OnClickBanner(string url_)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        var target = "webview:" + url_;

        LoadTargetControl.LoadTarget(target, false, true, true);
    }
}
