/*
 * Runs tutorial state 125, the rank-up screen for gacha units whose before_ms_attack is nonzero.
 * With no such units it goes straight to the blackout and state 130. Otherwise CreateViewData
 * starts the background effects and, after 0.2 seconds, CreateMaterialAnimation. That spawns a
 * material card and, one second later, the main card, unless the view has moved on. Card sprites
 * come from loadSprites, which TutorialState120Controller fills by unit id. NextView steps
 * viewListCount through the units, and OpenStatusView fills the before-and-after stats panel for
 * the current one.
 */
using System.Collections;
using System.Collections.Generic;
using Evmelio.Manager;
using Evmelio.Api.Tutorial;
using Evmelio.Api.Common;
using Evmelio.Common;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Evmelio.Tutorial
{
    public class TutorialState125Controller : BaseStateViewController
    {
        [SerializeField]
        private List<Sprite> UnknownNunbers = new List<Sprite>();

        [SerializeField]
        private RectTransform gearObject;

        [SerializeField]
        private RectTransform gearObject2;

        [SerializeField]
        private RectTransform gearObject3;

        [SerializeField]
        private RectTransform runkUpBanner;

        [SerializeField]
        private RectTransform statusDialog;

        [SerializeField]
        private Text msName;

        [SerializeField]
        private Text beforeAttack;

        [SerializeField]
        private Text afterAttack;

        [SerializeField]
        private Text beforeDeffense;

        [SerializeField]
        private Text afterDeffense;

        [SerializeField]
        private List<Text> underArrows;

        [SerializeField]
        private GameObject nextLabel;

        private List<GameObject> createElementsMS = new List<GameObject>();

        [SerializeField]
        private TutorialMixMaterial tutorialMixMaterial;

        [SerializeField]
        private TutorialMixMain tutorialMixMain;

        [SerializeField]
        private GameObject animatorParent;

        [SerializeField]
        private Image backGroundFront;

        /// <summary>
        /// Filled by TutorialState120Controller.MemoryUnitSprite. Lookups by unit_id throw
        /// KeyNotFoundException when a unit was never added.
        /// </summary>
        public Dictionary<int, Sprite> loadSprites = new Dictionary<int, Sprite>();

        private int memoryRankUpUnitCount;

        /// <summary>
        /// Index into getUnits of the unit being shown. NextView raises it, and
        /// CreateMaterialAnimation compares it to detect that the view moved on.
        /// </summary>
        private int viewListCount;

        private int matrixArrayIndex;

        private TutorialGachaGetUnit memoryViewUnitData;

        private List<TutorialGachaGetUnit> getUnits = new List<TutorialGachaGetUnit>();

        private TutorialMixMain createObjectMainMS;

        private void SetStatusView(TutorialGachaGetUnit viewUnitData)
        {
            // A suffix is appended to the name. Names longer than 22 characters turn on best fit,
            // and shorter ones reset it.
            msName.text = viewUnitData.ms_name + "[1ランクUP!]";
            if (msName.text.Length > 22)
            {
                msName.resizeTextForBestFit = true;

            }
            else
            {
                msName.resizeTextForBestFit = false;
            }
            // Before values come from the before_ms fields, and after values from ms_attack and
            // ms_defense.
            beforeAttack.text = viewUnitData.before_ms_attack.ToString();
            afterAttack.text = viewUnitData.ms_attack.ToString();
            beforeDeffense.text = viewUnitData.before_ms_defense.ToString();
            afterDeffense.text = viewUnitData.ms_defense.ToString();

            statusDialog.gameObject.SetActive(true);
            runkUpBanner.gameObject.SetActive(true);
            nextLabel.SetActive(true);
        }

        protected override void OnEnable()
        {
            _state = 125;
            _stateManager = TutorialNewManager.Instance;
            base.OnEnable();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnStateEnter(int state_)
        {
            base.OnStateEnter(state_);
            List<TutorialGachaGetUnit> getUnitsData = TutorialNewManager.GetGachaGetUnitData();
            foreach (TutorialGachaGetUnit unit in getUnitsData)
            {
                if (unit.before_ms_attack != 0)
                {
                    getUnits.Add(unit);
                }
            }

            if (getUnits.Count > 0)
            {
                StartCoroutine(CreateViewData());
            }
            else
            {
                NextState();
            }
        }

        private IEnumerator CreateViewData()
        {
            memoryRankUpUnitCount = getUnits.Count;
            matrixArrayIndex = 0;
            // Cancelling first keeps a restart from running two sprite cycles at once. The cycle
            // ticks every 0.15 seconds.
            CancelInvoke("UpdateMatrix");
            InvokeRepeating("UpdateMatrix", 0, .15f);
            backGroundFront.rectTransform.DOScale(new Vector3(1, 1), .5f);
            // gearObject turns toward negative angles and the other two gears turn toward positive
            // ones. Each gear loops through linear 2-second half turns.
            rotateLoop1(gearObject);
            rotateLoop3(gearObject2);
            rotateLoop3(gearObject3);

            memoryViewUnitData = getUnits[viewListCount];

            // Advances the arrow sequence every 0.2 seconds, starting immediately.
            InvokeRepeating("UpdateUnderArrow", 0, .2f);

            yield return new WaitForSeconds(0.2f);
            StartCoroutine(CreateMaterialAnimation());
        }

        private void UpdateMatrix()
        {
            // The index wraps at the list's length: with four sprites it goes 1, 2, 3, 0, 1 and so
            // on. The list needs at least one sprite.
            matrixArrayIndex = matrixArrayIndex + 1 == UnknownNunbers.Count ? 0 : matrixArrayIndex + 1;
            backGroundFront.sprite = UnknownNunbers[matrixArrayIndex];
        }

        private void rotateLoop1(RectTransform rt)
        {
            // The two methods start each other from OnComplete, so the rotation repeats
            // indefinitely. rotateLoop3 and rotateLoop4 do the same toward positive angles.
            rt.DOLocalRotate(new Vector3(0f, 0f, -180), 2.0f, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(() =>
            {
                rotateLoop2(rt);
            });
        }
        private void rotateLoop2(RectTransform rt)
        {
            rt.DOLocalRotate(new Vector3(0f, 0f, -360), 2.0f, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(() =>
            {
                rotateLoop1(rt);
            });
        }
        private void rotateLoop3(RectTransform rt)
        {
            rt.DOLocalRotate(new Vector3(0f, 0f, 180), 2.0f, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(() =>
            {
                rotateLoop4(rt);
            });
        }
        private void rotateLoop4(RectTransform rt)
        {
            rt.DOLocalRotate(new Vector3(0f, 0f, 360), 2.0f, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(() =>
            {
                rotateLoop3(rt);
            });
        }


        private int arrowViewCount;
        private void UpdateUnderArrow()
        {
            // With three arrows, the ticks show arrows 0, 1 and 2 in turn, and the fourth tick
            // hides them all and restarts. underArrows needs at least three entries.
            if (arrowViewCount >= 3)
            {
                foreach (Text underArrow in underArrows)
                {
                    underArrow.gameObject.SetActive(false);
                }
                arrowViewCount = 0;
            }
            else
            {
                underArrows[arrowViewCount].gameObject.SetActive(true);
                arrowViewCount++;
            }
        }

        protected override void OnStateExit(int state_)
        {
            // Only the sprite cycle is cancelled here.
            CancelInvoke("UpdateMatrix");
            base.OnStateExit(state_);
        }

        public void NextView()
        {
            TutorialNewManager.PlaySFX();

            viewListCount++;
            // With two rank-up units, the first NextView makes viewListCount 1 and shows the
            // second unit. The next call makes it 2 and ends the state.
            if (memoryRankUpUnitCount > viewListCount)
            {
                foreach (GameObject element in createElementsMS)
                {
                    Destroy(element);
                }
                createElementsMS.Clear();
                StopCoroutine(CreateMaterialAnimation());
                createObjectMainMS = null;

                runkUpBanner.gameObject.SetActive(false);
                statusDialog.gameObject.SetActive(false);
                nextLabel.gameObject.SetActive(false);



                memoryViewUnitData = getUnits[viewListCount];

                StartCoroutine(CreateMaterialAnimation());
            }
            else
            {
                NextState();
            }
        }

        public void NextState()
        {
            // The blackout is created on this object's parent, and its callback moves to state
            // 130.
            TutorialNewManager.BlackoutScreenCreate(this.gameObject.transform.parent.gameObject, () => { EndWait(); });
        }

        private void EndWait()
        {
            TutorialNewManager.Instance.ChangeState(130);
        }

        private IEnumerator CreateMaterialAnimation()
        {
            // Position trace for the branches below: with two cards, i = 0 gives -150 and i = 1
            // gives 150. With three cards, the integer 500/2 gives 250, so the positions are -250,
            // 0 and 250. With one card, the card stays at 0.
            int rankupCount = 1;
            for (var i = 0; i < rankupCount; i++)
            {
                TutorialMixMaterial element =
                    Instantiate(tutorialMixMaterial);
                element.transform.SetParent(animatorParent.transform);
                // The local scale is reset to one after reparenting, so the parent's scale does
                // not shrink or grow the card.
                element.transform.localScale = Vector3.one;
                element.SetSprite(loadSprites[memoryViewUnitData.unit_id]);

                float xPos = 0;
                if (rankupCount == 1)
                {
                }
                else if (rankupCount == 2)
                {
                    xPos = 300 / (rankupCount - 1) * i - 150;
                }
                else
                {
                    xPos = 500 / (rankupCount - 1) * i - 250;
                }

                element.transform.localPosition = new Vector3(xPos, 0, 0);
                element.gameObject.SetActive(true);
                createElementsMS.Add(element.gameObject);
            }
            // The shown index is captured before the one-second wait. If NextView advanced in the
            // meantime, the main card for the old unit is not spawned.
            int memory = viewListCount;
            yield return new WaitForSeconds(1);
            if (memory == viewListCount)
            {
                MainMSAnimation();

            }

        }

        private void MainMSAnimation()
        {
            createObjectMainMS = Instantiate(tutorialMixMain);
            createObjectMainMS.transform.SetParent(animatorParent.transform);
            createObjectMainMS.transform.localScale = Vector3.one;
            createObjectMainMS.SetSprite(loadSprites[memoryViewUnitData.unit_id]);
            createObjectMainMS.gameObject.SetActive(true);
            // The main card is tracked in createElementsMS so that NextView destroys it along with
            // the material cards.
            createElementsMS.Add(createObjectMainMS.gameObject);
        }

        public void OpenStatusView()
        {
            SetStatusView(memoryViewUnitData);
        }
    }
}
