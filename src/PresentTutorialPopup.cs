/*
 * Shows a two-page tutorial popup as a swipeable NGUI view pager, with one dot per page and left
 * and right arrows. Setup clones the page and dot templates, lays out and recenters the scroll
 * view, then downloads one image per page. Update polls UICenterOnChild every frame and, only when
 * the centered page changes, recolors the dots and swaps the arrows. Toggle opens and closes the
 * popup through animator triggers, and removeMenu plays the close sound and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using Evmelio;
using Evmelio.Util;
using Evmelio.Common;

public class PresentTutorialPopup : MonoBehaviour
{
    // view pager ( scroll view )
    [SerializeField]
    private UIGrid TextureGrid;
    [SerializeField]
    private UITexture EventTextureTemplate;

    // dot 들
    [SerializeField]
    private UIGrid DotGrid;
    [SerializeField]
    private UISprite DotTemplate;

    // 프리팹 끝에서의 반동조정을위해.
    [SerializeField]
    private UIScrollView ScrollView;

    // scroll view prefab 핵심. 붙어있는 텍스쳐중 중심에 붙어있는게 centered --> update dot
    [SerializeField]
    private UICenterOnChild _centerOnChild;

    [SerializeField]
    private GameObject _left;
    [SerializeField]
    private GameObject _right;

    // Dot Colors
    [SerializeField]
    private Color DotSelectColor;
    [SerializeField]
    private Color DotNormalColor;




  // 중심에 위치한 widget 대한 여부 판단 용
    private GameObject _lastCenteredTexture = null;
    
    
    /// <summary>
    /// Starts false, so the Toggle call in Start opens the popup. Each later call alternates
    /// between the start and close triggers.
    /// </summary>
    private bool isShowing = false;

    public Animator animator;
 
    // Use this for initialization
    void Start()
    {

        Toggle();
    }

    public void Toggle()
    {

        if (!isShowing)
        {
            // Puts the popup at its parent's origin before firing the start trigger.
            gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            animator.SetTrigger("start");
            isShowing = true;
        }

        else
        {
            animator.SetTrigger("close");
            isShowing = false;

        }

    }

    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Moves the popup off-screen first, because Destroy only takes effect after the current
        // frame's update; this keeps it out of view until then.
        gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);

        GameObject.Destroy(gameObject);
    }

    public void Setup()
    {
        // Setup works with exactly two pages. Page indexes 0 and 1 here match the fixed targets of
        // OnClickLeft and OnClickRight.
        PrepareWidgets(2);
  
        DowloadBannerImage(TextureGrid.GetChild(0).GetComponent<UITexture>(), "textures/common/img_present_exp1");
        DowloadBannerImage(TextureGrid.GetChild(1).GetComponent<UITexture>(), "textures/common/img_present_exp2");
    }

    protected void DowloadBannerImage(UITexture bannerTexture, string filePath)
    {
        // Event 텍스쳐 다운로드.
        AssetManager.LoadCacheOrDownLoadObject(filePath,
                                               1,
                                               typeof(Texture),
                                               (downloadObject, info) =>
                                               {
                                                   // The texture is assigned only for status code 0;
                                                   // any other status leaves the page with the texture
                                                   // it was cloned with.
                                                   if (info.statusCode == 0)
                                                   {
                                                       var tex = downloadObject as Texture;
                                                       bannerTexture.mainTexture = tex;
                                                   }
                                               },
                                               null,
                                               "Resources",
                                               null);
    }


    //------------------------------------ grid 구성. 그라운드에 있는 tutorial 이미지.

    // 프리팹 instantiate
    public void PrepareWidgets(int count)
    {
        // view pager
        for (var i = 0; i < count; ++i)
        {
            // Each page and each dot is cloned from its template under its grid; afterwards the
            // templates themselves are hidden.
            var go = NGUITools.AddChild(TextureGrid.gameObject, EventTextureTemplate.gameObject);
            go.transform.localPosition = Vector3.zero;
        }

        // dots.
        for (var i = 0; i < count; ++i)
        {
            var go = NGUITools.AddChild(DotGrid.gameObject, DotTemplate.gameObject);
            go.transform.position = Vector3.zero;
            NGUITools.SetActive(go, true);
        }

        NGUITools.SetActive(EventTextureTemplate.gameObject, false);
        NGUITools.SetActive(DotTemplate.gameObject, false);

        // case 9213 : 중심에 위치한 texture. 스크립트에서 판단하기위한 index, 리셋.
        DotGrid.Reposition();
        // The grids are laid out before Recenter, so centering uses the final child positions.
        TextureGrid.Reposition();
        _centerOnChild.Recenter();

        // 중심에 위치한 widget.
        _lastCenteredTexture = null;

        // _lastCenteredTexture was just cleared, so the next Update treats whatever is centered as
        // new and calls UpdateDots. The left arrow starts hidden, which matches what UpdateDots
        // sets for index 0.
        _left.SetActive(false);


    }

    private void UpdateDots()
    {
        // 하나하나 color 변경, 좌우버튼.
        BetterList<Transform> dotList = DotGrid.GetChildList();
        // Every dot is reset to the normal color, then only the dot at the centered page's index
        // gets the select color. This relies on the DotGrid and TextureGrid children lining up
        // one-to-one.
        for (int i = 0; i < dotList.size; i++)
        {
            var child = dotList.buffer[i];

            UISprite dot = child.GetComponent<UISprite>();
            dot.color = DotNormalColor;
        }

        GameObject centoredObject = _centerOnChild.centeredObject;
        int centoredIndex = TextureGrid.GetIndex(centoredObject.transform);
        var centeredDot = DotGrid.GetChild(centoredIndex).gameObject.GetComponent<UISprite>();
        centeredDot.color = DotSelectColor;

        // Index 0 shows only the right arrow, and any other index shows only the left. With two
        // pages, index 1 is the last page.
        if (centoredIndex == 0)
        {
            _left.SetActive(false);
            _right.SetActive(true);
        }
        else
        {
            _right.SetActive(false);
            _left.SetActive(true);
        }
    }

    public void OnClickLeft()
    {
        BetterList<Transform> texList = TextureGrid.GetChildList();
        if (texList.size == 0)
        {
            return;
        }
        // Left jumps straight to page 0 and Right to page 1, rather than stepping one page at a
        // time.
        _centerOnChild.CenterOn(texList.buffer[0]);
    }

    public void OnClickRight()
    {
        BetterList<Transform> texList = TextureGrid.GetChildList();
        if (texList.size == 0)
        {
            return;
        }
        _centerOnChild.CenterOn(texList.buffer[1]);
    }

    // event texture 변경시 업데이트. dot, left, right.
    void Update()
    {
        GameObject centoredObject = _centerOnChild.centeredObject;
        // Comparing with the last centered page limits UpdateDots to frames where the centered
        // page changes. A null centeredObject, as before any page is centered, is skipped.
        if (centoredObject != null && _lastCenteredTexture != centoredObject)
        {
            _lastCenteredTexture = centoredObject;
            UpdateDots();
        }
    }
}
