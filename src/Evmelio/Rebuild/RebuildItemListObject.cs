/*
 * Fills one row of an item list: an icon texture loaded by item id, a label with the name and
 * description, an amount label, and select and remove buttons. Each SetValue overload takes the
 * icon id and the texts from a different source. Each then calls ItemSetAssetData, which requests
 * item_NNNN.png through AssetManager and sets the texture in the callback. OnItemSelected and
 * OnItemRemoved write the row's item into, or clear it from, the "selectedItem" slot of
 * RebuildSceneManager state data, so the row keeps no selection of its own.
 */
namespace Evmelio.Rebuild
{
    using UnityEngine;
    using Evmelio.Api.Common;

    public class RebuildItemListObject : MonoBehaviour
    {
        // Variables
        [SerializeField]
        private UITexture textureItemIcon; //-- receives - Texture
        public UISprite SpriteItemIcon; //-- receives - Sprite Name
        public UILabel LabelItemNameDescription;
        public UILabel LabelItemAmount;
        public ItemBase item;

        // 아이템 사용 선택용.
        public UIButton ButtonSelect;
        public UIButton ButtonRemove;



        // Functions

        public void OnItemSelected()
        {
            // Selection stores the item only under STATE_430, while removal clears the slot under
            // STATE_430, STATE_210 and STATE_230.
            RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_430, "selectedItem", item);
        }

        public void OnItemRemoved()
        {
            RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_430, "selectedItem", null);
            RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_210, "selectedItem", null);
            RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_230, "selectedItem", null);
        }

        /*
         * Set String Values
         */
        public void SetValue(string SpriteName, string ItemDescription, int ItemAmount, bool toRemove)
        {
            // SpriteName must be a decimal number string, or int.Parse throws FormatException; for
            // example "0001" parses to 1 and loads item_0001.png.
            ItemSetAssetData(int.Parse(SpriteName));
  
            this.LabelItemNameDescription.text = ItemDescription;
            this.LabelItemAmount.text = "" + ItemAmount;

            // 아이템 선택용 버튼.
            if (ButtonSelect != null)
                ButtonSelect.gameObject.SetActive(!toRemove);
            // A null button is skipped. toRemove true shows only Remove, and false shows only
            // Select.
            if (ButtonRemove != null)
                ButtonRemove.gameObject.SetActive(toRemove);
        }

        public void SetValue(ItemBase _item, bool willBeUsed = false)
        {
            // This is an exact runtime type check. Any other type, even a subclass of Item, takes
            // the ShortenItem branch, where the cast throws InvalidCastException unless the object
            // is a ShortenItem.
            if (_item.GetType() == typeof(Api.Rebuild.Item))
            {
                Api.Rebuild.Item item = (Api.Rebuild.Item)_item;
                ItemSetAssetData(item.item_id);

                this.LabelItemNameDescription.text = string.Format("{0}\n{1}", item.item_name, item.explain);
                if (willBeUsed)
                {
                    // With willBeUsed, the label previews one use in NGUI markup: the current
                    // count in white and struck through, an arrow, then the count minus one in
                    // red. For example, 1234 shows "1,234" struck, then "1,233"; a count of 0
                    // would show -1.
                    this.LabelItemAmount.text = "" + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", item.item_count)
                        + string.Format("[ff0000]{0:#,0}[-]", (item.item_count - 1));
                }
                else
                    this.LabelItemAmount.text = "" + item.item_count;
            }
            else
            {
                // This branch reads the same fields from ShortenItem that the Item branch reads
                // from Item.
                var shortenItem = (Api.Rebuild.ShortenItem)_item;
                ItemSetAssetData(shortenItem.item_id);

                this.LabelItemNameDescription.text = string.Format("{0}\n{1}", shortenItem.item_name, shortenItem.explain);
                if (willBeUsed)
                {
                    this.LabelItemAmount.text = "" + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", shortenItem.item_count)
                        + string.Format("[ff0000]{0:#,0}[-]", (shortenItem.item_count - 1));
                }
                else
                    this.LabelItemAmount.text = "" + shortenItem.item_count;
            }
        }

        public void SetValue(Api.Rebuild.Item item)
        {
            ItemSetAssetData(item.item_id);

            this.LabelItemNameDescription.text = string.Format("{0}\n{1}", item.item_name, item.explain);
            this.LabelItemAmount.text = "" + item.item_count;
        }

        /*
         * Set Object Value
         */
        public void SetValue(RebuildItemListObject item)
        {
            // Copies another row. The icon id is parsed again from that row's sprite name, so that
            // name must be numeric, and the texture is requested again through AssetManager.
            ItemSetAssetData(int.Parse(item.SpriteItemIcon.spriteName));
         
            this.LabelItemNameDescription.text = item.LabelItemNameDescription.text;
            this.LabelItemAmount.text = item.LabelItemAmount.text;
        }

        /*
         * 서버에 저장된 itemAsset 가져오기
         */
        string GetSpriteName(long itemID)
        {
            // Maps a few item ids to sprite name strings. Ids 1 and 8 share "0001", 2 and 9 share
            // "0002", and 100 and 101 both give "0100"; any other id returns null.
            switch (itemID)
            {
                case 1L:
                case 8L:
                    return "0001";

                case 2L:
                case 9L:
                    return "0002";

                case 100L:
                    return "0100";
                    
                case 101L:
                    return "0100";
                    
                case 151L:
                    return "151";

                default:
                    return null;
            }
        }

        /// <summary>
        /// Both the asset path and the version lookup use the id zero-padded to four digits, so 7
        /// becomes item_0007.png. The callback ignores a null or non-Texture result, which leaves
        /// the previous texture in place.
        /// </summary>
        void ItemSetAssetData(int itemId)
        {
            AssetManager.LoadCacheOrDownLoadObject(
                    string.Format("item_{0:0000}.png", itemId),    // pathOnServer : ex> textures/mash_tex/item_1111.png
                    AssetManager.AssetBundleNameToVersion(string.Format("item_{0:0000}.png", itemId)),
                    typeof(Texture),
                    (downloadObject, info) =>
                    {
                        if (downloadObject == null)
                            return;

                        Texture tex = downloadObject as Texture;
                        if (tex != null)
                        {
                            textureItemIcon.mainTexture = tex;
                        }
                    },
                    null,
                    "Image/card/item",
                    null);
        }
    }
}
