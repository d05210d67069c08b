/*
 * Builds one unit icon from a unit dictionary. It records the user unit id, sets the rarity and
 * type sprites, attaches a shine controller to the texture, and passes the unit id to the scene's
 * DockImageManager to set the image on this object. The type sprite depends on a per-scene tab
 * index, read from PlayerPrefs under the loaded level name plus "ms_tab". Icons built while
 * different tabs are active therefore differ.
 */
using UnityEngine;
using System.Collections;
using Evmelio.Chronicle;
using Evmelio.Util;

public class MSRebuildIcon : MonoBehaviour
{
    //----------------------------------------
    // PUBLIC
    // getter and setter
    public UISprite raritySprite {
        get { return this._raritySprite; }
    }

    public string userUnitId {
        get;
        set;
    }
    //----------------------------------------

    //----------------------------------------
    // PRIVATE
    // inspector
    [SerializeField]
    private UITexture _msTexture;

    [SerializeField]
    private UISprite _typeSprite;

    [SerializeField]
    private UISprite _raritySprite;
    //----------------------------------------

    //----------------------------------------
    // PUBLIC
    // method
    public void CreateMSRebuildIcon(System.Collections.IDictionary unitData, System.Action<GameObject> onSelect = null, System.Action<GameObject> onLongSelect = null)
    {
        // Expects the keys user_unit_id, unit_id and rarity, plus ms_type when the tab index is 0;
        // their values are read through ToString.
        this.userUnitId = unitData["user_unit_id"].ToString();

        //----------------------------------
        int tab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");
        GameObject m_sheet = this.gameObject;
        // Only unit_id is passed on to DockImage, in a new dictionary rather than the full unit
        // data.
        System.Collections.IDictionary assetData = new System.Collections.Generic.Dictionary<string, object>();
        this.SetRarity(unitData);
        this.SetMSType(unitData);

        assetData.Add("unit_id", unitData["unit_id"]);

        if (_msTexture != null) {
            GAWUtils.AddShineUIController(_msTexture.gameObject, unitData);
        }
        // Looks up the DockImageManager object by name on every call. If the scene has none, Find
        // returns null and this line throws NullReferenceException.
        GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(assetData, m_sheet, DockImage.For.BOTH);
    }
    //----------------------------------------

    //----------------------------------------
    // PRIVATE
    // method
    private void SetRarity(System.Collections.IDictionary unit)
    {
        string rarity  = unit["rarity"].ToString();
        this._raritySprite.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(rarity);
        // An empty sprite name from the rarity lookup hides the sprite instead of drawing a blank
        // one.
        if (this._raritySprite.spriteName != string.Empty)
        {
            this._raritySprite.enabled = true;
        }
        else
        {
            this._raritySprite.enabled = false;
        }
    }

    private void SetMSType(System.Collections.IDictionary unit)
    {
        int currentTabno = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");
        // Tab 0 shows the range-type sprite for ms_type and adds a special-effect controller when
        // the unit has special_effects. Tab 1 deactivates the type sprite's object, and any other
        // tab leaves it unchanged.
        if (currentTabno == 0)
        {
            int msType = int.Parse(unit["ms_type"].ToString());
            this._typeSprite.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(msType);
            if (this._typeSprite.spriteName != string.Empty)
            {
                this._typeSprite.enabled = true;
            }
            else
            {
                this._typeSprite.enabled = false;
            }

            if (unit.Contains("special_effects")) {
                // AddMissingComponent adds the controller only if absent, so rebuilding the same
                // icon does not stack controllers.
                NGUITools.AddMissingComponent<DockUnitSpecialEffectController>(this.gameObject);
            }
        }
        else if (currentTabno == 1)
        {
            this._typeSprite.gameObject.SetActive(false);
        }
    }
    //----------------------------------------
}
