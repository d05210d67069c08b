/*
 * Fills a reward details window with a clear count, a first-clear bonus section and a complete-all
 * bonus section, plus four drop item icons. Bonus rows are prefab copies inserted into an NGUI
 * table directly under their heading, then scaled so they fit the container. Awake removes
 * leftover "Bonus Container" rows and totals the height of the fixed rows into usedSpace, which
 * Initialize later uses for scaling, positioning and resizing the container. Drop icon textures
 * load in coroutines, either through the asset cache or by a server request. After a successful
 * Initialize, CheckTableLayout makes Update repeat the table layout each frame until the row
 * positions pass a check.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

using FenvaTo;
using FenvaTo.ServerRequest;

using Object = UnityEngine.Object;

public class UIRewardDetailsWindow : MonoBehaviour 
{
    public GameObject bonusContainerPrefab;
    public UITable dataDisplayTable;
    public UILabel clearNumLabel;
    public UILabel upperHeading;
    public UILabel lowerHeading;
    public UIWidget tableContainer;
    /// <summary>
    /// Total height of the fixed, non-bonus table children, computed in Awake. Initialize depends
    /// on it, so Awake must run first.
    /// </summary>
    public int usedSpace;
    private bool initialized = false;
    /// <summary>
    /// Four drop icons sharing one parent. Element 0's parent is scaled or hidden as a group.
    /// </summary>
    public List<UITexture> dropItems = new List<UITexture>();
    /// <summary>
    /// Starts true so that Update does no relayout until CheckTableLayout clears it.
    /// </summary>
    private bool tableReady = true;

	void Awake()
    {
        usedSpace = 0;
        foreach (Transform child in dataDisplayTable.transform)
        {
            if (child.name == "Bonus Container")
            {
                // Destroy takes effect at the end of the frame, so destroying inside this loop
                // does not disturb the iteration.
                Destroy(child.gameObject);
            }
            else
            {
                UIWidget widget = child.GetComponent<UIWidget>();
                if (widget != null)
                {
                    usedSpace += widget.height;
                }
            }
        }
	}

    void Update()
    {
        // Retries every frame until ready, because the table's positions may not settle on the
        // first layout.
        if (initialized && !tableReady)
        {
            float pY = 0;
            bool pair12Check = false;
            bool checkreward = false;
            foreach (Transform child in dataDisplayTable.transform)
            {
                pY += child.localPosition.y;
            }
            // Requires at least two table children. The first two must sit within 100 units of
            // each other vertically.
            pair12Check = Mathf.Abs(dataDisplayTable.transform.GetChild(0).localPosition.y - dataDisplayTable.transform.GetChild(1).localPosition.y) < 100;
            checkreward = upperHeading.transform.parent.localPosition.y < 0;
            // The average child y is passed to DirtyWork.IsInExcRange with bounds scaled by the
            // child count. For example, 4 children give -100 and -182.
            if (pair12Check && checkreward && DirtyWork.IsInExcRange((pY / dataDisplayTable.transform.childCount), (-25 * dataDisplayTable.transform.childCount), (-45.5f * dataDisplayTable.transform.childCount)))
            {
                tableReady = true;
            }
            else
            {
                // Zeroing positions before Reposition makes the table lay out from a clean state;
                // the check runs again next frame.
                for (int c = 0; c < dataDisplayTable.transform.childCount; c++)
                {
                    dataDisplayTable.transform.GetChild(c).localPosition = Vector3.zero;
                }
                dataDisplayTable.Reposition();
            }
        }
    }

    /// <summary>
    /// Initialize this window with information.
    /// </summary>
    /// <param name="clearNum">How many times the player has cleared this battle</param>
    /// <param name="firstBonus">The 'first clear bonus' data</param>
    /// <param name="completeBonus">The 'complete all bonus' data</param>
    /// <returns>Whether or not this window was successfully initialized</returns>
    public bool Initialize(int clearNum, UIBriefingScript.FirstBonusInfo firstBonus, UIBriefingScript.CompleteBonusInfo completeBonus)
    {
        // Returns false without touching the window when neither section has any bonus, whether
        // its array is null or empty.
        if (firstBonus.bonuses == null && completeBonus.bonuses == null)
        {
            return false;
        }
        if ((firstBonus.bonuses == null || firstBonus.bonuses.Length == 0) && (completeBonus.bonuses == null || completeBonus.bonuses.Length == 0))
        {
            return false;
        }
        int height = tableContainer.height;
        clearNumLabel.text = clearNum.ToString();
        int totalBonuses = (firstBonus.bonuses != null ? firstBonus.bonuses.Length : 0) + (completeBonus.bonuses != null ? completeBonus.bonuses.Length : 0);
        // Shrinks rows to fit the free space, with half a row of slack. For example, an 800
        // container, 200 used, 100-high rows and 8 bonuses give 600 / 850 ≈ 0.71. Three bonuses
        // clamp up to 1, and twelve bonuses clamp to the 0.64 floor.
        float mod = Mathf.Clamp((tableContainer.height - usedSpace) / (bonusContainerPrefab.GetComponent<UIWidget>().height * (totalBonuses + 0.5f)), 0.64f, 1f);
        dropItems[0].transform.parent.localScale = Vector3.one * mod;
        // The first-clear section is removed when no rows were created. Otherwise its heading gets
        // a status suffix chosen by get_flag.
        if (firstBonus == null || !CreateBonusContainers(firstBonus.bonuses, upperHeading.transform.parent, mod))
        {
            Destroy(upperHeading.transform.parent.gameObject);
        }
        else if (firstBonus.get_flag == 1)
        {
            upperHeading.text += " (取得済)";
        }
        else
        {
            upperHeading.text += " (未取得)";
        }
        // No drop1 removes the whole complete section. Drops without bonus rows replace the
        // heading with fixed text. Otherwise the suffix depends on get_flag first, then on whether
        // all four drops are new.
        if (completeBonus.drop1 == null)
        {
            Destroy(lowerHeading.transform.parent.gameObject);
        }
        else if (!CreateBonusContainers(completeBonus.bonuses, lowerHeading.transform.parent, mod))
        {
            lowerHeading.text = "ドロップ一覧";
        }
        else if (completeBonus.get_flag == 1)
        {
            lowerHeading.text += " (取得済)";
        }
        else if (completeBonus.drop1.is_new == 1 && completeBonus.drop2.is_new == 1 && completeBonus.drop3.is_new == 1 && completeBonus.drop4.is_new == 1)
        {
            lowerHeading.text += " (クリア待ち)";
        } 
        else
        {
            lowerHeading.text += " (未取得)";
        }
        int pos = 0;
        // Only drop1 is null-checked; drop2 to drop4 are read whenever drop1 exists, and dropItems
        // needs at least four entries.
        if (completeBonus.drop1 != null)
        {
            // Type 2 drops load the image for id 200 rather than their own drop_id.
            if (completeBonus.drop1.type == 2)
            {
                StartCoroutine(LoadBackgroundTexture(dropItems[pos], 200, completeBonus.drop1.type));
            }
            else
            {
                StartCoroutine(LoadBackgroundTexture(dropItems[pos], completeBonus.drop1.drop_id, completeBonus.drop1.type));
            }
            if (completeBonus.drop1.is_new == 0)
            {
                // Drops that are not new are dimmed to alpha 0.33, and their child sprite is
                // hidden.
                dropItems[pos].color = new Color(1f, 1f, 1f, 0.33f);
                dropItems[pos].GetComponentInChildren<UISprite>().alpha = 0f;
            }
            pos++;
            if (completeBonus.drop2.type == 2)
            {
                StartCoroutine(LoadBackgroundTexture(dropItems[pos], 200, completeBonus.drop2.type));
            }
            else
            {
                StartCoroutine(LoadBackgroundTexture(dropItems[pos], completeBonus.drop2.drop_id, completeBonus.drop2.type));
            }
            if (completeBonus.drop2.is_new == 0)
            {
                dropItems[pos].color = new Color(1f, 1f, 1f, 0.33f);
                dropItems[pos].GetComponentInChildren<UISprite>().alpha = 0f;
            }
            pos++;
            if (completeBonus.drop3.type == 2)
            {
                StartCoroutine(LoadBackgroundTexture(dropItems[pos], 200, completeBonus.drop3.type));
            }
            else
            {
                StartCoroutine(LoadBackgroundTexture(dropItems[pos], completeBonus.drop3.drop_id, completeBonus.drop3.type));
            }
            if (completeBonus.drop3.is_new == 0)
            {
                dropItems[pos].color = new Color(1f, 1f, 1f, 0.33f);
                dropItems[pos].GetComponentInChildren<UISprite>().alpha = 0f;
            }
            pos++;
            if (completeBonus.drop4.type == 2)
            {
                StartCoroutine(LoadBackgroundTexture(dropItems[pos], 200, completeBonus.drop4.type));
            }
            else
            {
                StartCoroutine(LoadBackgroundTexture(dropItems[pos], completeBonus.drop4.drop_id, completeBonus.drop4.type));
            }
            if (completeBonus.drop4.is_new == 0)
            {
                dropItems[pos].color = new Color(1f, 1f, 1f, 0.33f);
                dropItems[pos].GetComponentInChildren<UISprite>().alpha = 0f;
            }
        }
        else
        {
            dropItems[0].transform.parent.gameObject.SetActive(false);
        }

        int y = 0;

        // Adds up the height of each table child's own widget, skipping children that have no
        // widget.
        for (int i = 0; i < dataDisplayTable.transform.childCount; i++)
        {
            UIWidget childWidget = dataDisplayTable.transform.GetChild(i).GetComponent<UIWidget>();
            if (childWidget != null)
            {
                y += childWidget.height;
            }
        }

        // Centres the table vertically from its scaled height, then nudges it by a share of 75.
        // For example, y = 600, mod = 1 and 3 bonuses give 300 - 25 = 275.
        dataDisplayTable.transform.parent.localPosition = new Vector3(-500, (y * mod / 2) - (75 * mod / totalBonuses), 0);

        // Sized for the fixed rows plus 1.33 extra rows, and kept between 20% and 100% of the
        // original height. For example, 200 + 100 × 4.33 = 633 within [160, 800].
        tableContainer.height = Mathf.Clamp(Mathf.RoundToInt(usedSpace + bonusContainerPrefab.GetComponent<UIWidget>().height * (totalBonuses + 1.33f)), Mathf.RoundToInt(height * 0.2f), height);

        initialized = true;
        return true;
    }

    /// <summary>
    /// Returns false for null or empty data; otherwise each row is inserted at the heading's
    /// sibling index plus 1 plus i, which keeps the rows in data order directly below the heading.
    /// </summary>
    bool CreateBonusContainers(UIBriefingScript.BonusInfo[] bonusData, Transform underThisHeading, float sizeModifier)
    {
        if (bonusData == null || bonusData.Length < 1)
        {
            return false;
        }
        for (int i = 0; i < bonusData.Length; ++i )
        {
            UIBriefingScript.BonusInfo data = bonusData[i];
            GameObject obj = (GameObject)Instantiate(bonusContainerPrefab);
            obj.transform.parent = dataDisplayTable.transform;
            obj.transform.localScale = Vector3.one * sizeModifier;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.SetSiblingIndex(underThisHeading.GetSiblingIndex() + 1 + i);
            obj.GetComponent<UIBonusInfoContainer>().Initialize(data);
            UIWidget wid = obj.GetComponent<UIWidget>();
            // Widens the row by the inverse of the scale, so it keeps its on-screen width. For
            // example, width 500 at 0.8 becomes 625, which shows as 500.
            wid.width = Mathf.RoundToInt(wid.width * (1 / sizeModifier));
        }
        return true;
    }

    public void CheckTableLayout()
    {
        tableReady = false;
    }

    /// <summary>
    /// Waits for the cache before loading. Type 1 goes through the asset cache under the small card
    /// path, and every other type goes through a direct server request under the item path. The id
    /// is padded to four digits, so 7 becomes 0007.png.
    /// </summary>
    IEnumerator LoadBackgroundTexture(UITexture dropTexture, int id, int type)
    {
        while (!Caching.ready)
        {
            yield return null;
        }
        string home;
        if (type == 1)
        {
            home = "card/small/small_";
        }
        else
        {
            home = "card/item/item_";
        }
        
        if (type == 1)
        {
            yield return AssetManager.LoadCacheOrDownLoadObject(string.Format("{0}{1:0000}.png", home, id), 1, typeof(Texture), delegate(object obj, ConnectResponceInfo info)
            {
                // The texture is assigned only on an OK status; any other status leaves the icon
                // unchanged.
                if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
                {
                    Texture texture = obj as Texture;
                    dropTexture.mainTexture = texture;
                }
            }, null, "Image", null);
        }
        else
        {
            string imgUrl = "/img_gundam/" + GameConfig.IMG_VER + (home + string.Format("{0:0000}.png", id));
            BaseServerRequest serverRequest = ServerRequest.Create(GameConfig.ServerDomain + imgUrl, FenvaTo.ServerRequest.ResponseType.Texture, 0, 30f);
            serverRequest.SuccessRequestEvent += delegate (IServerRequest request, object response)
            {
                Texture2D texture2D = response as Texture2D;
                if (texture2D != null)
                {
                    dropTexture.mainTexture = texture2D;
                }
            };
            serverRequest.FailRequestEvent += delegate (IServerRequest request, string reason)
            {
                // A failed request starts this whole coroutine again with the same arguments,
                // including the cache wait.
                StartCoroutine(LoadBackgroundTexture(dropTexture, id, type));
            };
            StartCoroutine(serverRequest.Request(null));
        }
    }
}
