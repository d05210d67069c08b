/*
 * Base for dock sale screens where the player picks up to max_select_count units to sell. A tap
 * goes through OnPressedIconButton, which records the icon in srChkObj and either opens an extra
 * check prefab for high-rarity units or calls SelectMSIcon directly. SelectMSIcon flips the icon's
 * check frame, keeps sort_objs, total_select_count and total_price in step, and refreshes the
 * labels. Update sets the decision button from total_price every frame, and ClearFunction resets
 * the whole selection.
 */
using UnityEngine;
using System.Collections;
using Evmelio.Common;
using Evmelio.Dock;
using FenvaTo.Util;

namespace Evmelio.Dock
{
    public abstract class AbstractDockSaleSceneController : AbstractDockSceneController
    {
        public GameObject msPilotDetailedPrefab;
        public GameObject multiMSsellPrefab;
        public GameObject srMSChkPrefab;
        public GameObject srChkObj;

        public int max_select_count = 10;
        /// <summary>
        /// Holds selected userUnitIds in the order they were picked; SelectMSIcon and ClearFunction
        /// change total_select_count alongside it, so the two stay equal.
        /// </summary>
        public System.Collections.ArrayList sort_objs = new System.Collections.ArrayList();
        public int total_select_count = 0;
        public long total_price = 0;
        private UIButton desitionBtn;
        private UILabel desitionText;

        protected override void Awake()
        {
            base.Awake();

            desitionBtn = GameObject.Find("DesitionBtn").GetComponent<UIButton>();
            desitionText = desitionBtn.transform.Find("Label").GetComponent<UILabel>();
        }
        protected override void Update()
        {
            base.Update();
            
            // Selection alone is not enough: if every chosen unit has salePrice 0, total_price
            // stays 0 and the button remains disabled at half alpha.
            if (total_price > 0)
            {
                desitionBtn.isEnabled = true;
                desitionText.alpha = 1;
            }
            else
            {
                desitionBtn.isEnabled = false;
                desitionText.alpha = 0.5f;
            }
        }

        public void ClearFunction()
        {
            // Hides the check frame on every tagged icon, then zeroes the totals and rewrites both
            // labels; TotalSale may be absent, while SelectCount is looked up without a null
            // check.
            GameObject[] objs = GameObject.FindGameObjectsWithTag("MSListIcon");
            foreach (GameObject obj in objs) {
                obj.gameObject.transform.Find("ChkFrame").gameObject.SetActive(false);
            }
            sort_objs.Clear();

            total_price = 0;
            total_select_count = 0;
            GameObject objTotalSale = GameObject.Find("TotalSale");
            if (objTotalSale != null) {
                objTotalSale.GetComponent<UILabel>().text = string.Format("{0:#,0}", total_price);
            }
            GameObject objSelectCount = GameObject.Find("SelectCount");
            objSelectCount.GetComponent<UILabel>().text = "0/" + max_select_count;
        }

        public void OnPressClearButton()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

            ClearFunction();
        }
        public void OnPressedDesitionBtn()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

            GameObject.Instantiate(multiMSsellPrefab);
        }

        public void ChkSR()
        {
            GameObject.Instantiate(srMSChkPrefab);
        }

        public void OnPressedBackButton()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
            SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
        }

        public void OnLongPressedIconButton(GameObject obj)
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

            string userUnitId = obj.GetComponent<DockUnitIcon>().userUnitId;
            // The unit id goes into PlayerPrefs under dock_user_unit_id before the detail prefab
            // is instantiated; nothing is passed to the new instance directly.
            PlayerPrefs.SetString("dock_user_unit_id", userUnitId);
            GameObject.Instantiate(msPilotDetailedPrefab);
        }
        public virtual void OnPressedIconButton(GameObject obj)
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
            
            DockUnitIcon dockUnitIcon = obj.GetComponent<DockUnitIcon>();

            if (dockUnitIcon.block.activeInHierarchy)
            {
                return;
            }

            GameObject chkFrame = dockUnitIcon.chkFrame;
            // srChkObj must be set here because SelectMSIcon reads the icon from that field rather
            // than from a parameter.
            AbstractDockSaleSceneController self = this;
            self.srChkObj = dockUnitIcon.gameObject;

            // A not-yet-checked SR, SRP or UR unit only opens the check prefab, and only while
            // there is room; unchecking one falls through to SelectMSIcon.
            if (dockUnitIcon.raritySprite.spriteName == "ico_rearity_sr"
                || dockUnitIcon.raritySprite.spriteName == "ico_rearity_srp"
                || dockUnitIcon.raritySprite.spriteName == "ico_rearity_ur")
            {
                if (!chkFrame.activeInHierarchy)
                {
                    if (self.max_select_count > self.total_select_count)
                    {
                        self.ChkSR();
                    }
                    return;
                }
            }

            SelectMSIcon();
        }

        public void SelectMSIcon()
        {
            AbstractDockSaleSceneController self = this;
            DockUnitIcon dockUnitIcon = self.srChkObj.GetComponent<DockUnitIcon>();

            if (dockUnitIcon.block.activeInHierarchy)
            {
                return;
            }

            GameObject chkFrame = dockUnitIcon.chkFrame;            

            string userUnitId = dockUnitIcon.userUnitId;
            long checkTotalPrice = self.total_price;
            // Unchecking always succeeds; checking is ignored once total_select_count reaches
            // max_select_count, though the labels are still refreshed.
            if (chkFrame.activeSelf)
            {
                self.total_select_count--;
                self.sort_objs.Remove(userUnitId);
                chkFrame.SetActive(false);
                checkTotalPrice -= dockUnitIcon.salePrice;
            }
            else 
            {
                if (self.max_select_count > self.total_select_count)
                {
                    self.total_select_count += 1;
                    chkFrame.SetActive(true);
                    self.sort_objs.Add(userUnitId);
                    checkTotalPrice += dockUnitIcon.salePrice;
                }
            }       
            SetSelectSale(checkTotalPrice);                
            SetSelectIndexAndCount();
        }
        /// <summary>
        /// Stores the new total and shows it with thousands grouping, e.g. 1234567 as 1,234,567
        /// under a culture that groups with commas.
        /// </summary>
        private void SetSelectSale(long totalPrice)
        {
            total_price = totalPrice;
            GameObject obj = GameObject.Find("TotalSale");
            if (obj != null)
            {
                obj.GetComponent<UILabel>().text = string.Format("{0:#,0}", totalPrice);
            }
        }

        private void SetSelectIndexAndCount()
        {
            GameObject[] objs = GameObject.FindGameObjectsWithTag("MSListIcon");

            foreach (GameObject obj in objs)
            {
                DockUnitIcon dockUnitIcon = obj.GetComponent<DockUnitIcon>();
                // A selected icon's label shows its 1-based pick order: picking A, B, C gives 1,
                // 2, 3; removing B leaves sort_objs as [A, C], so C is relabelled 2. Unselected
                // icons keep their old label text behind the hidden frame.
                int selectIndex = sort_objs.IndexOf(dockUnitIcon.userUnitId);
                if (selectIndex >= 0)
                {
                    dockUnitIcon.chkFrameLabel.text = (selectIndex + 1).ToString();
                }
            }
            GameObject.Find("SelectCount").GetComponent<UILabel>().text = string.Format("{0}/{1}", sort_objs.Count, max_select_count);
        }
    }
}
