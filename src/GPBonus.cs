/*
 * Fills a bonus display from a dictionary or from direct values: the label is built from the name
 * plus either the ID or the count, and a coroutine fetches the icon texture from the server and
 * applies it on success.
 */
using UnityEngine;
using System.Collections;
using FenvaTo;
using FenvaTo.ServerRequest;

public class GPBonus : MonoBehaviour
{
    [SerializeField]
    private UILabel bonusInfoLabel;

    [SerializeField]
    private UITexture bonusTexture;

    public void Init(IDictionary info)
    {
        gameObject.SetActive(true);

        var bonusName = info.GetString("bonusName");
        var bonusNum = info.GetInt("bonusNum");
        var bonusID = info.GetInt("bonusID");

        SetBonus(bonusName, bonusID, bonusNum);
    }

    public void SetBonus(string bonusName, int bonusID, int bonusNum = 1)
    {
        // For this one literal name the label appends the ID with no separator. Other names read
        // as name, "x", count, so a count of 3 gives name + "x3".
        if (bonusName == "資金")
        {
            bonusInfoLabel.text = bonusName + bonusID;
        }
        else
        {
            bonusInfoLabel.text = bonusName + "x" + bonusNum;
        }

        StartCoroutine(DownloadBonusTexture(bonusName, bonusID));
    }

    private IEnumerator DownloadBonusTexture(string bonusName, int bonusID)
    {
        while (!Caching.ready)
            yield return null;

        string home = "card/item/";

        // That name always uses item image 200, whatever ID was passed in.
        if (bonusName == "資金")
        {
            bonusID = 200;
        }
        // IDs are zero-padded to four digits: 7 becomes 0007.png, while 12345 keeps all five
        // digits.
        string filePath = "/img_gundam/" + GameConfig.IMG_VER + home + string.Format("{0:0000}.png", bonusID);
        var req = ServerRequest.Create(GameConfig.ServerDomain + filePath, ResponseType.Texture, 0, 30f);
        req.SuccessRequestEvent += (request, response) =>
        {
            var tmpTex = response as Texture2D;
            if (tmpTex != null)
            {
                bonusTexture.mainTexture = tmpTex;
            }
        };
        // A failed download leaves the texture that was already shown.
        req.FailRequestEvent += (request, reason) =>
        {
        };

        StartCoroutine(req.Request());
    }
}
