/*
 * Runs the one-by-one gacha reveal that follows the fast animation in TutorialState120Controller.
 * InitAfterAnimation creates one MSGachaAnimationUnitPart per unit, in list order, and waits for
 * each card's textures before hiding itself. After ChangeAnimation in TutorialState120Controller
 * shows this object, each AnimationPlay call reveals the next card. When the cards run out,
 * control passes to TutorialState120Controller.NextState. BackGroundBoost scales and fades a
 * background image with DOTween.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Evmelio.Api.Common;


namespace Evmelio.Tutorial
{
    public class TutorialGachaAnimator : MonoBehaviour
    {

        [SerializeField]
        private TutorialState120Controller tutorialState120Controller;

        private List<MSGachaAnimationUnitPart> unitAnims = new List<MSGachaAnimationUnitPart>();

        private List<TutorialGachaGetUnit> getUnits;

        [SerializeField]
        private MSGachaAnimationUnitPart unitAnimObjectOrigin;

        [SerializeField]
        private GameObject unitsParent;

        /// <summary>
        /// Index of the next card to reveal. It starts at 0 and only increases.
        /// </summary>
        private int playNumber;

        [SerializeField]
        private GameObject nextButton;

        [SerializeField]
        private GameObject backGround;

        [SerializeField]
        private GameObject floor;

        [SerializeField]
        private Image boostObject;

        [SerializeField]
        private Image boostObjectParent;

        [SerializeField]
        private float fadeSpeed;

        [SerializeField]
        private float fadeDelay;

        [SerializeField]
        private float fadeScalse;

        public List<Image> unitImages = new List<Image>();

        private List<Image> unitShadowImages = new List<Image>();

        public void ChangeAnimation()
        {
            tutorialState120Controller.ChangeAnimation();
        }

        public IEnumerator InitAfterAnimation( List<TutorialGachaGetUnit> _getUnits )
        {
            getUnits = _getUnits;

            foreach (TutorialGachaGetUnit unit in getUnits)
            {
                MSGachaAnimationUnitPart createAnim = Instantiate(unitAnimObjectOrigin);
                createAnim.transform.SetParent(unitsParent.transform,false);

                // Yielding on each card's SetUnitData keeps unitAnims in the same order as
                // getUnits, and AnimationPlay indexes both lists with playNumber.
                yield return StartCoroutine(createAnim.SetUnitData(unit,this));

                unitAnims.Add(createAnim);
            }

            // Stays hidden until TutorialState120Controller.ChangeAnimation activates it.
            gameObject.SetActive(false);

        }

        public void AnimationPlay()
        {
            // Background and floor are switched on the first time a card is played.
            if (!backGround.activeSelf)
            {
                backGround.SetActive(true);
                floor.SetActive(true);
            }

            // The next button stays hidden until the shown card calls ViewNextButton through its
            // NextMoveWait.
            nextButton.SetActive(false);

            // Before InitAfterAnimation has run, getUnits is null and no card is played.
            if (getUnits != null)
            {
                // With three units, calls 1 to 3 reveal cards 0, 1 and 2, and calls 2 and 3 also
                // advance the card before. The fourth call hands over to NextState.
                if (playNumber < getUnits.Count)
                {
                    unitAnims[playNumber].Animation1Play();

                    if (playNumber > 0)
                    {
                        unitAnims[playNumber - 1].Animation2Play();
                    }

                    playNumber++;
                }
                else
                {
                    tutorialState120Controller.NextState();
                }
            }
            
        }

        public void ViewNextButton()
        {
            nextButton.SetActive(true);
        }

        public void BackGroundBoost()
        {
            boostObject.transform.localScale = Vector3.one;
            // The scale resets to 1 and, after fadeDelay, grows linearly to fadeScalse on x and y
            // over fadeSpeed seconds.
            boostObject.transform.DOScale(new Vector3(fadeScalse, fadeScalse, 1), fadeSpeed).SetEase(Ease.Linear).SetDelay(fadeDelay);
            // The getter always reports the current colour at full alpha, so the fade runs from
            // opaque to 0. It uses the same delay and lasts 0.001 seconds less than the scale
            // tween.
            DOTween.ToAlpha(() => new Color(
                                   boostObject.color.r,
                                   boostObject.color.g,
                                   boostObject.color.b,
                                   1), color => boostObject.color = color, 0, fadeSpeed - .001f).SetDelay(fadeDelay);

        }


    }
}
