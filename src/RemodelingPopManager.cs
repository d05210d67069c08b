/*
 * On Start, opens the popup and finds the unit in DockResponseManager.units whose user_unit_id
 * matches the "detail_dock_user_unit_id" preference. It then builds one RemodelingParts row per
 * entry of that unit's remodeling_parts, stacked downward under the scroll view. Each row's icon
 * loads asynchronously from the asset cache or by download. Part names and explanations go into
 * parallel lists indexed by each row's num, which partsDetailBtn uses to fill a cloned detail
 * popup. removeMenu parks the popup off-screen and destroys the object held in
 * _remodelingPopupPrefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Manager;
using Evmelio.Common;
using UnityEngine.Events;
using System;

/// <summary>
/// 改修パーツ表示ポップアップ管理
/// </summary>
public class RemodelingPopManager : MonoBehaviour
{
    public string user_unit_id;

    private readonly string[] PartsLabel = new string[] { "基本パーツ", "特殊キット" };
    /// <summary>
    /// Parallel lists filled in row order by RemodelingSet, so index i belongs to the row whose num
    /// is i.
    /// </summary>
    private List<string> _explain = new List<string>();
    private List<string> _name = new List<string>();
    private List<int> _item_id = new List<int>();   // アイテムID
    private string history_text;

    private bool isShowing;

    public Animator animator;
    public GameObject _popup;
    public RemodelingParts _parts;
    public PartsDetailPopUpScript _popUpScript;

    public GameObject _remodelingPopupPrefab;

    [SerializeField]
    private UIScrollView itemParent;

    // Use this for initialization
    void Start()
    {
        Toggle();
        // With no stored id, the default "0" is compared against each unit; if no unit matches, no
        // rows are built.
        user_unit_id = PlayerPrefs.GetString("detail_dock_user_unit_id", "0");

        IList units = DockResponseManager.units;
        foreach (IDictionary unit in units)
        {
            // Compares as strings because the JSON id may be numeric; break stops at the first
            // match.
            if (unit["user_unit_id"].ToString() == user_unit_id)
            {
                RemodelingSet(unit);
                break;
            }
        }
    }

    /// <summary>
    /// 改修パーツ表示セット
    /// </summary>
    /// <param name="unit"></param>
    private void RemodelingSet(IDictionary unit)
    {
        var partsCount = 0;

        IList remodeling_parts = unit["remodeling_parts"] as IList;

        // Rows start at y=80 and step down 150 each: 80, -70, -220, and so on.
        var y = 80;
        foreach (IDictionary parts in remodeling_parts)
        {
            var de = Instantiate(_parts) as RemodelingParts;
            de.transform.parent = itemParent.transform;
            de.transform.localPosition = new Vector3(0f, y, 0f);
            de.transform.localScale = new Vector3(1f, 1f, 1f);

            // type is 1-based: 1 gives 基本パーツ and 2 gives 特殊キット. Any other value is outside the
            // two-entry array and throws IndexOutOfRangeException.
            de.partsLabel.text = PartsLabel[int.Parse(parts["type"].ToString()) - 1];
            de.partsText.text = parts["name"].ToString();
            de.attackText.text = parts["up_base_attack"].ToString();
            de.defenseText.text = parts["up_base_defense"].ToString();
            de.costText.text = parts["up_cost"].ToString();

            _name.Add(parts["name"].ToString());
            _explain.Add(parts["explain"].ToString());

            int itemId = int.Parse(parts["item_id"].ToString());

            _item_id.Add(itemId);

            de.gameObject.SetActive(true);

            // Links the row back to its entries in _name and _explain for partsDetailBtn.
            de.num = partsCount;

            // Textureの取得開始
            ItemSetAssetData(itemId, de.textureIcon);

            partsCount++;
            y = y - 150;
        }
    }

    /// <summary>
    /// アセットバンドルから画像を取得
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="targetTexture"></param>
    private void ItemSetAssetData(int itemId, UITexture targetTexture)
    {
        UnityAction<object, ConnectResponceInfo> callback = (downloadObject, info) =>
        {
            // A failed or empty load leaves the icon unchanged; the icon object is activated only
            // once a Texture arrives.
            if (downloadObject == null)
            {
                return;
            }

            Texture attack_def_texture = downloadObject as Texture;

            // 各項目をセット
            if (attack_def_texture != null)
            {
                targetTexture.mainTexture = attack_def_texture;
                targetTexture.gameObject.SetActive(true);
            }
        };

        // Pads the id to four digits, so item id 42 gives "item_0042.png"; ids above 9999 keep all
        // their digits.
        string assetName = "item_" + String.Format("{0:0000}", itemId) + ".png";
        int assetVersion = AssetManager.AssetBundleNameToVersion(assetName);

        // The result comes through the callback, so icons may appear after all the rows are built.
        AssetManager.LoadCacheOrDownLoadObject(assetName
                                               , assetVersion
                                               , typeof(Texture)
                                               , callback
                                               , null
                                               , "Image/card/item"
                                               , null);
    }

    public void Toggle()
    {
        if (!isShowing)
        {
            // 表示前の処理
            _popup.transform.localPosition = new Vector3(0, 0, 0);
            animator.SetTrigger("start");
            isShowing = true;
        }
        else
        {
            // 表示中の処理
            animator.SetTrigger("close");

            isShowing = false;
        }
    }

    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_CLOSE_POPUP), AudioClipLoader.Instance);
        _popup.transform.localPosition = new Vector3(1000f, 0f, 0f);
        // Moves _popup to x=1000 and then destroys the object assigned to _remodelingPopupPrefab.
        Destroy(_remodelingPopupPrefab);
    }

    /// <summary>
    /// 解説表示
    /// </summary>
    public void partsDetailBtn(RemodelingParts partsCount)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), AudioClipLoader.Instance);

        // 改修パーツ詳細表示
        PartsDetailPopUpScript clone = Instantiate(this._popUpScript) as PartsDetailPopUpScript;

        // num must fall within the lists built by RemodelingSet for this popup.
        int num = partsCount.num;
        clone.SetData(_name[num], _explain[num]);
    }
}
