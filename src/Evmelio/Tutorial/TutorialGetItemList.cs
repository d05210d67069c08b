/*
 * Shows one row of the tutorial reward list. SetItemText stores the reward's index, shows its name
 * and activates the row. The row's button calls OpenModal, which plays a sound and passes that
 * index and the row's image to TutorialState190Controller for the detail modal.
 */
using UnityEngine;
using UnityEngine.UI;
using Evmelio.Tutorial;
using Evmelio.Api;

namespace Evmelio.Tutorial
{
    public class TutorialGetItemList : MonoBehaviour
    {
        //アイテム名
        [SerializeField]
        private Text ItemName;
        [SerializeField]
        private Image _itemImage = null;
        //アイテムの種類（金か中身のアイテム）
        [SerializeField]
        private Image _itemType = null;

        [SerializeField]
        private TutorialState190Controller TutorialState190Controller;

        //タップしたアイテム
        private int ItemId;

        [SerializeField]
        private GameObject _infoIcon = null;

        public Image ItemImage
        {
            get { return _itemImage; }
        }

        public GameObject InfoIcon
        {
            get { return _infoIcon; }
            set { _infoIcon = value; }
        }

        /// <summary>
        /// ボタンからモーダル表示の呼び出し
        /// </summary>
        public void OpenModal()
        {
            TutorialNewManager.PlaySFX();
            TutorialState190Controller.OpenModal(ItemId, ItemImage);
        }

        /// <summary>
        /// アイテム情報
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        public void SetItemText(string name, int id)
        {
            // id is the reward's index in the controller's reward array, not its reward_id, so
            // OpenModal can look up the entry directly.
            ItemId = id;

            ItemName.text = name;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// アイテム画像の設定
        /// </summary>
        /// <param name="tex"></param>
        public void SetItemImage(Texture2D tex)
        {
            // The sprite covers the whole texture with a centred pivot, and the row's scale is
            // reset to one.
            _itemImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            transform.localScale = Vector3.one;
        }
    }
}
