/*
 * Builds the common menu from parsed JSON data: each entry in the list becomes a button prefab
 * instance whose title, link target and enabled flag come from that entry. After all entries, two
 * more objects loaded from a resource prefab are appended to the same grid. The values for each
 * entry pass from SetDataFromJson to CreateButton through the private fields, so CreateButton has
 * to run right after they are set for that entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// メニュー生成
/// Json形式で生成
/// </summary>
public class CommonMenuManagerScript : Evmelio.Common.SingletonMonoBehaviour<CommonMenuManagerScript>
{
    // プレハブ
    public GameObject pfCommonMenuButton;

    /// <summary>
    /// These fields hand values from the loop to CreateButton; they are overwritten for each entry
    /// and read by the next CreateButton call.
    /// </summary>
    private string menuLabel;
    private string link;
    private bool isEnable;
    private IList menuList;

    /// <summary>
    /// Json形式からデータの作成
    /// </summary>
    /// <param name="menuList"></param>
    public void SetDataFromJson(IList menuList)
    {
        if (menuList == null)
            return;

        this.menuList = menuList;
        foreach (IDictionary menuInfo in this.menuList)
        {
            this.menuLabel = menuInfo["label"].ToString();
            this.link = menuInfo["link"].ToString();
            // Convert.ToBoolean accepts a bool or a "true"/"false" string here; a null value gives
            // false.
            this.isEnable = System.Convert.ToBoolean(menuInfo["enable"]);

            // ボタン生成
            this.CreateButton();
        }

        // クリアオブジェクトを生成
        this.CreateClearObject();
        // Called twice, so two clear objects follow the last button in the grid.
        this.CreateClearObject();
    }

    private void CreateButton()
    {
        GameObject mobj = GameObject.Instantiate(pfCommonMenuButton) as GameObject;
        if (mobj != null)
        {
            // 任意のパラメータをセット
            UILabel label = mobj.transform.Find("Title").GetComponent<UILabel>();
            label.text = this.menuLabel;

            // メニュー開くプレハブの設定
            // リンク先パラメータ設定
            MenuButton mb = mobj.GetComponent<MenuButton>();
            mb.target = this.link;
            mb.Enabled = this.isEnable;

            // 親オブジェクトの設定
            GameObject goGrid = GameObject.Find("CommonMenu/Foreground/Menu/Body/Container/Scroll View/Grid");
            // The grid is looked up by its full scene path for every button; if it is not found,
            // the new button stays unparented at the scene root.
            if (goGrid != null)
            {
                UIGrid grid = goGrid.GetComponent<UIGrid>();
                grid.AddChild(mobj.transform);
                mobj.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    private void CreateClearObject()
    {
        GameObject mobj = GameObject.Instantiate(Resources.Load("Prefabs/Common/CommonMenuClearObjectPrefab")) as GameObject;
        if(mobj != null) {
            // 親オブジェクトの設定
            GameObject goGrid = GameObject.Find("CommonMenu/Foreground/Menu/Body/Container/Scroll View/Grid");
            if (goGrid != null)
            {
                UIGrid grid = goGrid.GetComponent<UIGrid>();
                grid.AddChild(mobj.transform);
                mobj.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }
}
