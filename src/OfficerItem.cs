/*
 * One row in the officer item list. It shows name, count and detail text from either a dictionary
 * or an Officer model. It keeps ItemID for icon loading and Index for mapping back to the officer
 * array, and it destroys its icon texture on teardown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Api.Common;
using UnityEngine;
using Evmelio.Manager;
using Evmelio.View;
using FenvaTo;
using FenvaTo.ServerRequest;

public class OfficerItem : MonoBehaviour
{
    [SerializeField]
    private UILabel Name;

    [SerializeField]
    private UILabel Count;

    [SerializeField]
    private UILabel Info;

    /// <summary>
    /// Public so OfficerBar can load the row's icon into it.
    /// </summary>
    [SerializeField]
    public UITexture Pic;

    public int ItemID;

    /// <summary>
    /// Position in the officer array the row was built from, not the row's position in the list.
    /// </summary>
    public int Index;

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

    /// <summary>
    /// Public, and also called from OfficerBar.OnDestroy. The null check lets it run on a row whose
    /// icon never loaded.
    /// </summary>
    public void OnDestroy()
    {
        if (Pic.mainTexture != null)
        {
            DestroyImmediate(Pic.mainTexture);
        }
    }

    /// <summary>
    /// Reads the same four values as SetDataByModel, but from dictionary keys.
    /// </summary>
    public void SetData(IDictionary info)
    {
        ItemID = info.GetInt("item_id");
        Name.text = info.GetString("item_name");
        Count.text = info.GetInt("item_count").ToString();
        Info.text = info.GetString("item_info_detail");
    }

    public void SetDataByModel(Officer officer_)
    {
        ItemID = officer_.item_id;
        Name.text = officer_.item_name;
        Count.text = officer_.item_count.ToString();
        Info.text = officer_.item_info_detail;
    }
}
