/*
 * Fills in a unit icon: the rarity sprite, the range-type sprite and a level label. The unit image
 * comes either from TutorialAssetsManager by path or from a DockImage component found by name in
 * the scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Evmelio.Util;
using Evmelio.Api.Common;
using Evmelio.Manager;

namespace Evmelio.Tutorial
{
    public class TutorialDockUnitIcon : MonoBehaviour
    {
        [SerializeField]
        private GameObject IconRoot;
        [SerializeField]
        private UISprite RaritySprite;
        [SerializeField]
        private UISprite MSTypeSprite;
        [SerializeField]
        private UILabel LevelLabel;
        [SerializeField]
        private UITexture MSTexture;

        public void CreateMSIcon(Unit unit, string path)
        {
            SetRarity(unit.rarity);
            SetMSType(unit.ms_type);

            System.Collections.IDictionary param = new Dictionary<string, object>();
            param.Add("unit_id", unit.unit_id);
            TutorialAssetsManager.Instance.SetTexture(path, MSTexture);
            // Level 5 of 40, for example, reads "Lv. 5/40".
            LevelLabel.text = String.Format("Lv. {0}/{1}", unit.level, unit.max_level);
        }
        public void CreateMSIcon(Unit unit)
        {
            SetRarity(unit.rarity);
            SetMSType(unit.ms_type);

            System.Collections.IDictionary param = new Dictionary<string, object>();
            param.Add("unit_id", unit.unit_id);
            GameObject dockImageObj = GameObject.Find("DockImageManager");

            // If no object named DockImageManager exists, the image is left unset, but the level
            // label is still filled in.
            if(dockImageObj != null)
            {
                dockImageObj.GetComponent<DockImage>().SetDataFromJson(param, IconRoot.gameObject, DockImage.For.MS);
            }
            LevelLabel.text = String.Format("Lv. {0}/{1}", unit.level, unit.max_level);
        }

        private void SetRarity(int rarity)
        {
            RaritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(rarity);
            // ImageUtil returning an empty name hides the rarity sprite instead of showing a blank
            // one.
            if (RaritySprite.spriteName != string.Empty)
            {
                RaritySprite.enabled = true;
            }
            else
            {
                RaritySprite.enabled = false;
            }
        }

        private void SetMSType(int ms_type)
        {
            MSTypeSprite.spriteName = ImageUtil.GetSpriteNameByRangeType(ms_type);
            if (MSTypeSprite.gameObject.activeSelf)
            {
                MSTypeSprite.gameObject.SetActive(true);
            }
        }
    }
}
