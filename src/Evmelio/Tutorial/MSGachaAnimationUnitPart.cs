/*
 * Drives one unit card in the tutorial gacha reveal. SetUnitData fills the card's name, rarity
 * badge, new label and unit textures, waits until the unit sprite is assigned, and then hides the
 * card. TutorialGachaAnimator reveals the card with Animation1Play and advances it with
 * Animation2Play. NextMoveWait reports back to the animator that SetUnitData stored, and
 * AnimationEnd destroys the card.
 */
using System.Collections;
using System.Collections.Generic;
using Evmelio.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Evmelio.Tutorial
{
    public class MSGachaAnimationUnitPart : MonoBehaviour
    {

        [SerializeField]
        private List<Image> rarity;

        [SerializeField]
        private Text unitName;

        [SerializeField]
        private Image unitImage;

        [SerializeField]
        private Image unitShadowImage;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private GameObject newLabel;

        private TutorialGachaAnimator tutorialGachaAnimator;

        [SerializeField]
        GameObject rarityParent;

        [SerializeField]
        GameObject largeNamePlate;

        public IEnumerator SetUnitData(TutorialGachaGetUnit unit , TutorialGachaAnimator _tutorialGachaAnimator)
        {
            tutorialGachaAnimator = _tutorialGachaAnimator;

            string unitNameReplace = unit.ms_name;

            // A nonzero rank removes the "+rank" suffix from the name, so a unit named "X+2" with
            // rank 2 is shown as "X". A rank of 0 leaves the name unchanged.
            if (unit.rank != 0)
            {
                unitNameReplace = unitNameReplace.Replace("+" + unit.rank, string.Empty);
            }

            unitName.text = unitNameReplace;
            // Names longer than 20 characters turn on best fit so the text shrinks to fit the
            // plate. The flag is reset to false otherwise, so it does not depend on the prefab's
            // setting.
            if (unitName.text.Length > 20)
            {
                unitName.resizeTextForBestFit = true;

            }
            else
            {
                unitName.resizeTextForBestFit = false;
            }

			// CheckRarity folds raw rarity 1–10 into six badge indices; for example, rarity 6
			// selects index 3. Only the matching badge is switched on here.
			rarity[CheckRarity(unit.rarity)].gameObject.SetActive(true);
            
            // A zero before_ms_attack shows the new label. TutorialState120Controller and
            // TutorialState125Controller treat nonzero values as rank-up units instead.
            if (unit.before_ms_attack == 0)
            {
                newLabel.SetActive(true);
            }
            else
            {
                newLabel.SetActive(false);
            }

            TutorialAssetsManager.Instance .SetTexture(unit.unit_id, TutorialAssetsManager.TexturePattern.HOME, unitImage);
            TutorialAssetsManager.Instance.SetTexture(unit.unit_id, TutorialAssetsManager.TexturePattern.HOME, unitShadowImage);

            // The coroutine polls once per frame until SetTexture has assigned a sprite.
            // InitAfterAnimation waits on this coroutine, so the next card is not built until this
            // loop ends.
            while (!unitImage.sprite)
            {
                yield return null;
            }

            // The card stays hidden after loading until Animation1Play activates it and enables
            // its animator.
            gameObject.SetActive(false);

            bool isIndention = false;
            if (isIndention)
            {

                rarityParent.transform.localPosition += new Vector3(0, 35, 0);
                largeNamePlate.SetActive(true);

            }

		}

		public void Animation1Play()
		{
			gameObject.SetActive(true);
            animator.enabled = true;
		}

        public void Animation2Play()
        {
            // TutorialGachaAnimator calls this on the previous card when it starts the next card,
            // setting the animator's AnimationState integer to 30.
            animator.SetInteger("AnimationState", 30);
        }

        public void AnimationEnd()
        {
            Destroy(gameObject);
        }

        public void NextMoveWait()
        {
            tutorialGachaAnimator.ViewNextButton();
        }

		/// <summary>
		/// Unknown rarity values log an error and fall through with the initial value 0, so they
		/// get the first badge.
		/// </summary>
		private int CheckRarity(int rarity)
		{
			int value = 0;
			switch (rarity)
			{
				case 1:
					value = 0;
					break;

				case 2:
					value = 1;
					break;

				case 3:
				case 4:
					value = 2;
					break;

				case 5:
				case 6: 
                case 7:
					value = 3;
					break;

				case 8:
				case 9:
					value = 4;
					break;

				case 10:
					value = 5;
					break;

                default:
                    Debug.LogError("error rarity");
                    break;

			}
			return value;

		}
    }
}
