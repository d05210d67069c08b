/*
 * Scene controller for the paged news list. Awake resets to page 1 and calls GetList, which shows
 * a loading overlay and requests the News Index API for that page. The response handler
 * unregisters itself and passes the data to CoSetList. CoSetList replaces the rows, updates the
 * pager and waits until every row has finished its preview setup, then dismisses the overlay and
 * lays out the table. The page buttons change the page and repeat the request, and a row's detail
 * click opens the article in a web view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Api.News;
using Evmelio.Api.Common;

public class NewsSceneManager : Evmelio.Common.AbstractSceneController {
    [SerializeField] UITable _table;

    [SerializeField] UIScrollView _listScrollView;

    [SerializeField] PresentPager _pager;

    [SerializeField] NewsListItem _itemPrefab;

    List<NewsListItem> _itemList = new List<NewsListItem>();

    int page = 1;

    #region CommonView

    protected override void OnClickMenu(CommonMenuManager.MenuType type)
    {
        // These three menu types hide this scene's object; for every menu type the method then
        // makes sure an upper bar exists.
        if (type == CommonMenuManager.MenuType.DOCK || type == CommonMenuManager.MenuType.GACHA || type == CommonMenuManager.MenuType.MENU)
        {
            gameObject.SetActive(false);
        }

        var UpperBarRoot = GameObject.Find("UpperBarRoot");
        if (UpperBarRoot == null) {
            // An upper bar is instantiated from Resources, with its NoticeMessage child shown,
            // only when no UpperBarRoot object is found.
            var common = Instantiate(Resources.Load("Prefabs/Common/UpperBarRoot")) as GameObject;

            common.transform.Find("NoticeMessage").gameObject.SetActive(true);
        }
    }

    protected override void Awake() {
        base.Awake();

        commonMenuManager.onClick += OnClickMenu;

        commonMenuManager.SetBackgroundPosition(CommonMenuManager.MenuType.MENU);

        SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_TUTORIAL_BRIEFING.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        page = 1;

        GetList();
    }
    #endregion

    void Clear()
    {
        foreach (var i in _itemList) {
            Destroy(i.gameObject);
        }

        _itemList.Clear();
    }

    void SetList(Index data)
    {
        Debug.Log("SetList");
        StartCoroutine(CoSetList(data));
    }

    IEnumerator CoSetList(Index data) {
        Clear();

        // Destroy takes effect at the end of the frame, so waiting here lets the old rows leave
        // the table before new ones are added.
        yield return new WaitForEndOfFrame();

        _pager.Setup(data.page, data.max_page);

        {
            int count = 0;
            foreach (var i in data.news_list)
            {
                var item = Instantiate<NewsListItem>(_itemPrefab);
                item.transform.parent = _table.transform;
                item.transform.localScale = Vector3.one;

                // Incremented before Setup because rows without a preview call the completion
                // callback inside Setup. With three rows where one has a preview, count is 1 after
                // the loop and drops to 0 when that preview's downloads finish.
                count++;
                item.Setup(i, OnClickNewsDetail, () => { count--; });

                _itemList.Add(item);
            }

            while (count > 0) {
                yield return null;
            }
        }

        // Waits two more frames after all rows report done, before the overlay is dismissed and
        // the table and scroll view are reset.
        yield return null;
        yield return null;

        Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();

        _table.Reposition();
        _listScrollView.ResetPosition();
    }

    public void NextPgae()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Only the page number changes here; the list is rebuilt when the response to the new
        // request arrives.
        page++;
        GetList();
    }

    public void PrevPage()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        page--;
        GetList();
    }

    private void GetList() {
        var parm = new object[] { page };

        Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

        // A listener is added for each request and removed as the handler's first step, so each
        // response is handled by one registration.
        ApiManager.AddResponseListener<Evmelio.Api.News.Index>(OnNewsIndexResponse);

        ApiManager.StartRequest<Evmelio.Api.News.Index>(null, parm);
    }

    void OnNewsIndexResponse(ResponseBase responseBase)
    {
        ApiManager.RemoveResponseListener<Evmelio.Api.News.Index>(OnNewsIndexResponse);

        // On a null response or a nonzero error code, the handler returns without building a list.
        if (responseBase == null || responseBase.error.error_code != 0) {
            return;
        }

        var data = responseBase as Evmelio.Api.News.Index;

        SetList(data);
    }

    void OnClickNewsDetail(NewsData data) {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // Builds a target such as "oncewebview:Hello:/news/view_unity/12" for title "Hello" and id
        // 12.
        LoadTargetControl.LoadTarget("oncewebview:" + data.title + ":/news/view_unity/" + data.id);
    }

    public void OnPressedBackButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        Evmelio.Common.SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
    }
}
