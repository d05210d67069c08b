/*
 * Lists the items needed for an awakening in an NGUI grid. Initialize clones a cell per item
 * dictionary, fills in counts and colours, and downloads each item image into its cell. It also
 * records in IsAwakeItemEnough whether every required count is met. Tapping a cell copies its
 * contents into ItemInfoPanel and looks up the name and description by the cell's grid index in
 * DockMSMixSceneManager.awake_items, so that list must follow the same order as the one passed to
 * Initialize.
 */
using Evmelio.Common;
using FenvaTo;
using FenvaTo.ServerRequest;
using Holoville.HOTween;
using System.Collections;
using UnityEngine;


public class AwakePartsPanel : MonoBehaviour
{
    [SerializeField]
    public GameObject ItemInfoPanel;
    [SerializeField]
    public UIGrid ItemGrid;
    [SerializeField]
    public GameObject ItemPrefab;

    bool _isAwakeItemEnough;
    public bool IsAwakeItemEnough
    {
        get
        {
            return _isAwakeItemEnough;
        }
    }


    System.Collections.Generic.List<Texture2D> _itemTextureList = new System.Collections.Generic.List<Texture2D>();
    private IEnumerator LoadItemImageFromBundle(int itemId, UITexture tex)
    {
        // Waits for Unity's cache system before issuing the download.
        while (!Caching.ready)
        {
            yield return null;
        }

        string home = "card/item/";
        // Example: itemId 7 becomes 0007.png, while 12345 stays 12345.png, since the 0000 format
        // sets only a minimum width.
        string filePath = "/img_cyredex/" + GameConfig.IMG_VER + home + string.Format("{0:0000}.png", itemId);


        BaseServerRequest req = ServerRequest.Create(GameConfig.ServerDomain + filePath, ResponseType.Texture);
        req.SuccessRequestEvent += (IServerRequest request, System.Object response) =>
        {
            Texture2D texture = response as Texture2D;
            if (texture != null)
            {
                // The target UITexture is captured by the lambda, so the image lands in the cell
                // that asked for it whenever the response arrives.
                tex.mainTexture = texture;
            }
        };
        // A failed download leaves the cell's texture unchanged.
        req.FailRequestEvent += (IServerRequest request, string reason) =>
        {
        };
        StartCoroutine(req.Request());
    }
    private void SetItemInfo(GameObject obj, System.Collections.IDictionary item)
    {
        int id = GAWUtils.GetInt(item, "item_id");
        int gotCount = GAWUtils.GetInt(item, "item_count");
        int needCount = GAWUtils.GetInt(item, "use_count");

        // One short item is enough to clear the flag; since Initialize sets it true before the
        // loop, it can only go from true to false here.
        if (gotCount < needCount)
        {
            _isAwakeItemEnough = false;
        }

        StartCoroutine(LoadItemImageFromBundle(id, obj.transform.Find("Item").GetComponent<UITexture>()));
        // Short items show their counts in red and keep the Cover child active; items that are met
        // show white with Cover hidden.
        obj.transform.Find("gotlabel").GetComponent<UILabel>().color = gotCount < needCount ? Color.red : Color.white;
        obj.transform.Find("got_count").GetComponent<UILabel>().color = gotCount < needCount ? Color.red : Color.white;
        obj.transform.Find("got_count").GetComponent<UILabel>().text = gotCount.ToString();
        obj.transform.Find("need_count").GetComponent<UILabel>().text = needCount.ToString();
        obj.transform.Find("Cover").gameObject.SetActive(gotCount < needCount);
    }
    public void Initialize(System.Collections.IList items)
    {
        // The flag is reset on every call, so each Initialize judges only the items it is given.
        _isAwakeItemEnough = true;
        // The template must be active so that the clones start active; it is hidden again after
        // the loop.
        ItemPrefab.SetActive(true);

        for (int i = 0; i < items.Count; i++)
        {
            GameObject item = NGUITools.AddChild(ItemGrid.gameObject, ItemPrefab);

            SetItemInfo(item, items[i] as System.Collections.IDictionary);
        }
        // Reposition lays out the new children, and the scroll view is then reset to its start.
        ItemGrid.Reposition();
        ItemPrefab.SetActive(false);
        transform.Find("ItemScrollView").GetComponent<UIScrollView>().ResetPosition();
    }
    public void OnClickItem()
    {
        GameObject go = UICamera.currentTouch.current;

        // The cell's position in the grid is used directly as the index into awake_items.
        int index = ItemGrid.GetIndex(go.transform);

        System.Collections.IList items = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().awake_items;

        System.Collections.IDictionary data = items[index] as System.Collections.IDictionary;

        string item_name = GAWUtils.GetString(data, "item_name");

        string item_desc = GAWUtils.GetString(data, "explain");

        ItemInfoPanel.gameObject.SetActive(true);

        ItemInfoPanel.transform.Find("item_name").GetComponent<UILabel>().text = item_name;
        ItemInfoPanel.transform.Find("item_desc").GetComponent<UILabel>().text = item_desc;
        // Texture, colours and counts are copied from the tapped cell rather than recomputed.
        ItemInfoPanel.transform.Find("ItemTexture").GetComponent<UITexture>().mainTexture = go.transform.Find("Item").GetComponent<UITexture>().mainTexture;
        ItemInfoPanel.transform.Find("gotlabel").GetComponent<UILabel>().color = go.transform.Find("gotlabel").GetComponent<UILabel>().color;
        ItemInfoPanel.transform.Find("got_count").GetComponent<UILabel>().color = go.transform.Find("got_count").GetComponent<UILabel>().color;
        ItemInfoPanel.transform.Find("got_count").GetComponent<UILabel>().text = go.transform.Find("got_count").GetComponent<UILabel>().text;
        ItemInfoPanel.transform.Find("need_count").GetComponent<UILabel>().text = go.transform.Find("need_count").GetComponent<UILabel>().text;
        // The same SE_CLOSE_POPUP sound plays on opening as on closing.
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
    }
    public void OnCloseItemInfo()
    {
        ItemInfoPanel.gameObject.SetActive(false);
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
    }
    public void OnAwakeReturn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Pops the back-button history to leave the panel.
        SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
    }
}
