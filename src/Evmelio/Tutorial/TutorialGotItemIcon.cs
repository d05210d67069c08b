/*
 * Animates one reward icon. Start hides the effect and flattens the icon to zero height, then
 * after 2 seconds grows it back over 0.4 seconds. It then spins the icon two full turns over 1.6
 * seconds and shows the effect. SetItemBool activates the object and picks the gold or normal
 * frame, and SetItemImage puts a texture on the icon image.
 */
using UnityEngine;
using Evmelio.Api;
using Evmelio.Manager;
using DG.Tweening;
using UnityEngine.UI;
using Evmelio.Tutorial;

namespace Evmelio.Tutorial
{
    public class TutorialGotItemIcon : MonoBehaviour
    {
        //スケールアニメーション更新用
        [SerializeField]
        private RectTransform Icon = null;

        [SerializeField]
        private GameObject Effect;

        //取得アイテムの表示用
        [SerializeField]
        public Image _iconImage = null;
        //取得アイテムがUnitだった時のレアリティによって切り替わる様のフレーム
        [SerializeField]
        private GameObject GoldFrame = null; //ゴールド（レアリティSRとかの4以上のレアリティのフレームを表示）

        [SerializeField]
        private GameObject NomalFrame = null; //ノーマル（レアリティNとかの3以下のレアリティのフレームを表示）

        public Image IconImage
        {
            get { return _iconImage; }
        }

        /// <summary>
        /// Start runs the first time the object is active, so the 4-second sequence counts from
        /// then, e.g. from when SetItemBool activates an inactive clone.
        /// </summary>
        void Start()
        {
            Effect.SetActive(false);
            // A zero-duration tween sets the flattened scale at once; its z component is 0 as
            // well.
            Icon.DOScale(new Vector3(1, 0), 0);
            //表示されてから2秒後に0.4秒かけてスケールで膨らんで元に戻る
            Icon.DOScale(new Vector3(1, 1), 0.4f).SetDelay(2f).OnComplete(
                () => {
                    Debug.Log("Start!!");
                    //左方向へ回転させる
                    Icon.DORotate(new Vector3(0, 720), 1.6f, RotateMode.FastBeyond360).OnComplete(() => {

                        Effect.SetActive(true);

                    });
                }
            );
        }

        /// <summary>
        /// レアリティフレーム判定
        /// </summary>
        /// <param name="rarity"></param>
        public void SetItemBool(bool rarity = false)
        {

            gameObject.SetActive(true);

            // The controller passes true for unit rewards, so units get the gold frame and all
            // other rewards the normal frame.
            if (rarity == true)
            {
                GoldFrame.SetActive(true);
                NomalFrame.SetActive(false);
            }
            else
            {
                GoldFrame.SetActive(false);
                NomalFrame.SetActive(true);
            }
        }

        public void SetItemImage(Texture2D tex)
        {

            IconImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }
}
