/*
 * Drives the tutorial unit-selection screen. CreateScrollList builds the list rows in batches and
 * SetIconTextures loads their small icons one after another; tapped rows call back into
 * SetStatusView and use msIconImage and selectMSCheckMarker. The large unit image toggles between
 * a back slot and an enlarged front slot with short tweens, guarded by isTapMoving so a tap during
 * a move is ignored. Confirmation goes through two dialogues and ends in the controller's
 * ConfirmMS, with the canvas group's raycasts turned off while the dialogues are up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Evmelio
{
    namespace Tutorial
    {
        public class TutorialState010Viewer : MonoBehaviour
        {
            [SerializeField]
            private Evmelio.Tutorial.TutorialState010Controller thisController;

            public Image msIconImage;

            [SerializeField]
            private TutorialMSNameIcon msIcon;
            [SerializeField]
            private GameObject msIconParent;
            /// <summary>
            /// SetStatusView reads eight slots: 0–6 for the unit's stats and 7 for its first skill.
            /// </summary>
            [SerializeField]
            private List<Text> status;
            [SerializeField]
            private List<Image> statusImage;
            [SerializeField]
            private List<Image> fieldsImage;
            /// <summary>
            /// Six rarity frames; SetStatusView groups rarities 1–10 into indices 0–5.
            /// </summary>
            [SerializeField]
            private List<Sprite> raritys;
            /// <summary>
            /// Indexed directly by type code 2–7, so it needs at least eight entries.
            /// </summary>
            [SerializeField]
            private List<Sprite> types;
            [SerializeField]
            private ScrollRectEx scrollRectEx;
            [SerializeField]
            private GameObject backMS;
            [SerializeField]
            private GameObject frontMS;
            /// <summary>
            /// Active while the image is in the front slot or moving to or from it.
            /// </summary>
            [SerializeField]
            private GameObject frontMSBarrier;
            [SerializeField]
            private GameObject skillDialog;
            [SerializeField]
            private Text skillDialogName;
            [SerializeField]
            private Text skillDialogText;
            [SerializeField]
            private RectTransform shortLoadingIcon;


            public GameObject selectMSCheckMarker;

            [SerializeField]
            private CanvasGroup canvasGroup;

            [SerializeField]
            private GameObject TypeDialog;

            /// <summary>
            /// True while a front/back tween runs; MSTextureTap ignores taps until it clears.
            /// </summary>
            private bool isTapMoving;
            /// <summary>
            /// World positions of the image in each slot: the back one is taken in Start, the front
            /// one each time a move to the front finishes. Each move starts the image from the
            /// other slot's recorded position.
            /// </summary>
            Vector3 msImagefastWorldPositionBack;
            Vector3 msImagefastWorldPositionFront;
            /// <summary>
            /// Set for the duration of CreateScrollList.
            /// </summary>
            private bool isFastLoading;

            /// <summary>
            /// Rows created by CreateScrollList in list order; they are appended and never cleared
            /// here.
            /// </summary>
            private List<TutorialMSNameIcon> _tutorialMSNameIcons = new List<TutorialMSNameIcon>();

            public List<TutorialMSNameIcon> tutorialMSNameIcons
            {
                get { return _tutorialMSNameIcons; }
                set { _tutorialMSNameIcons = value; }
            }

            // Use this for initialization
            void Start()
            {
                msImagefastWorldPositionBack = msIconImage.transform.position;
                msIconImage.rectTransform.sizeDelta = new Vector2(512, 512);
            }

            public void MSTextureMoveFront()
            {
                isTapMoving = true;
                frontMSBarrier.SetActive(true);
                msIconImage.transform.SetParent(frontMS.transform);
                // After reparenting, the image is placed at the recorded back position so the
                // tween starts from there.
                msIconImage.transform.position = msImagefastWorldPositionBack;
                msIconImage.transform.DOScale(new Vector3(1.8f, 1.8f, 1), 0.1f).SetEase(Ease.Linear);
                // Scales to 1.8 and slides to the front slot's origin together over 0.1 s; the
                // front world position is recorded only once the move completes.
                msIconImage.transform.DOLocalMove(new Vector3(0, 0, 0), 0.1f, false).SetEase(Ease.Linear)
                    .OnComplete(() => {
                        msImagefastWorldPositionFront = msIconImage.transform.position;
                        isTapMoving = false;
                    });
            }
            public void MSTextureMoveBack()
            {
                isTapMoving = true;
                msIconImage.transform.SetParent(backMS.transform);
                msIconImage.transform.position = msImagefastWorldPositionFront;
                msIconImage.transform.DOScale(new Vector3(1, 1, 1), 0.1f).SetEase(Ease.Linear);
                msIconImage.transform.DOLocalMove(new Vector3(0, 0, 0), 0.1f, false).SetEase(Ease.Linear)
                    .OnComplete(() => {
                        // The barrier is removed only after the image is back in place.
                        frontMSBarrier.SetActive(false);
                        isTapMoving = false;
                    });
            }

            public void SetStatusView(Evmelio.Api.Common.Unit unitData)
            {
                status[0].text = unitData.ms_name;
                // e.g. level 5 of max 80 shows "5/80".
                status[1].text = unitData.level + "/" + unitData.max_level;
                status[2].text = unitData.ms_attack.ToString();
                status[3].text = unitData.ms_defense.ToString();
                status[4].text = unitData.ms_cost.ToString();
                status[5].text = unitData.movement.ToString();
                status[6].text = unitData.ms_speed.ToString();
                
                Evmelio.Api.Common.Skills[] skills = unitData.skills;

                // Only the first skill is shown, because the loop breaks after one pass; a skill
                // level of 0 shows the name alone, otherwise e.g. "name Lv.3". With no skills the
                // slot is emptied.
                if (skills.Length > 0) {
                    foreach (Evmelio.Api.Common.Skills skill in skills) {
                        if (skill.skill_level != 0) {
                            status[7].text = skill.skill_name + " Lv." + skill.skill_level.ToString();

                        } else {
                            status[7].text = skill.skill_name;
                        }
                        break;
                    }
                } else {
                    status[7].text = string.Empty;
                }

                // Rarities 1 and 2 and 10 each have their own frame, while 3–4, 5–7 and 8–9 share
                // one each; e.g. rarity 6 uses raritys[3]. Out-of-range values are logged and the
                // previous sprite stays.
                if (unitData.rarity == 1) {
                    statusImage[0].sprite = raritys[0];
                }else if (unitData.rarity == 2){
                    statusImage[0].sprite = raritys[1];
                }else if (unitData.rarity == 3 || unitData.rarity == 4){
                    statusImage[0].sprite = raritys[2];
                }else if (unitData.rarity == 5 || unitData.rarity == 6 || unitData.rarity == 7) {
                    statusImage[0].sprite = raritys[3];
                }else if (unitData.rarity == 8 || unitData.rarity == 9) {
                    statusImage[0].sprite = raritys[4];
                }else if (unitData.rarity == 10) {
                    statusImage[0].sprite = raritys[5];
                } else {
                    Debug.Log("error rarity : " + unitData.rarity);
                }

                if (unitData.ms_type == 2
                    || unitData.ms_type == 3
                    || unitData.ms_type == 4
                    || unitData.ms_type == 5
                    || unitData.ms_type == 6
                    || unitData.ms_type == 7) {
                    statusImage[1].sprite = types[unitData.ms_type];
                } else {
                    Debug.Log("error type !!");
                }
                
                // Field type 0 shows both field icons side by side at x -50 and -130; 1 or 2 shows
                // only one of them at x -130. Other values leave the icons as they were.
                if (unitData.field_type == 0) {
                    fieldsImage[0].gameObject.transform.localPosition = new Vector3(-50, 6, 0);
                    fieldsImage[1].gameObject.transform.localPosition = new Vector3(-130, 6, 0);
                    fieldsImage[0].gameObject.SetActive(true);
                    fieldsImage[1].gameObject.SetActive(true);
                }else if (unitData.field_type == 1) {
                    fieldsImage[0].gameObject.transform.localPosition = new Vector3(-130, 6, 0);
                    fieldsImage[0].gameObject.SetActive(true);
                    fieldsImage[1].gameObject.SetActive(false);
                }else if (unitData.field_type == 2) {
                    fieldsImage[1].gameObject.transform.localPosition = new Vector3(-130, 6, 0);
                    fieldsImage[0].gameObject.SetActive(false);
                    fieldsImage[1].gameObject.SetActive(true);
                }
            }
            

            /// <summary>
            /// Each icon's texture coroutine is awaited before the next starts, so icons load
            /// strictly in list order.
            /// </summary>
            public IEnumerator SetIconTextures()
            {
                foreach (TutorialMSNameIcon icon in tutorialMSNameIcons){
                    yield return StartCoroutine(icon.SyncSetIconTexture());
                }
            }

            /// <summary>
            /// Rows are created 50 per batch, and after each batch the coroutine waits while the
            /// texture manager reports a load in progress; e.g. 120 units make batches of 50, 50
            /// and 20.
            /// </summary>
            public IEnumerator CreateScrollList(Evmelio.Api.Common.Unit[] listData, System.Action action)
            {
                isFastLoading = true;
                int nowCount = 0;
                while (nowCount < listData.Length)
                {
                    int loadLimit = nowCount + 50;
                    if (loadLimit > listData.Length)
                    {
                        loadLimit = listData.Length;
                    }

                    while (nowCount < loadLimit)
                    {
                        TutorialMSNameIcon tutorialMSNameObj = Instantiate(msIcon);
                        tutorialMSNameObj.transform.SetParent(msIconParent.transform);
                        tutorialMSNameObj.transform.localScale = Vector3.one;
                        // Keeps the layout's x and y and forces z to 0.
                        tutorialMSNameObj.transform.localPosition =
                            new Vector3(tutorialMSNameObj.transform.localPosition.x,
                            tutorialMSNameObj.transform.localPosition.y,
                            0);

                        Evmelio.Api.Common.Unit data = listData[nowCount];
                        tutorialMSNameObj.SetMSData(data, thisController);
                        tutorialMSNameIcons.Add(tutorialMSNameObj);
                        Debug.Log("list create unit id : " + data.unit_id);
                        
                        nowCount++;
                    }

                    while (TutorialAssetsManager.isLoad)
                    {
                        yield return null;
                    }
                }
                // Puts the check marker on the first row, so at least one row must exist by now.
                this.selectMSCheckMarker.transform.SetParent(tutorialMSNameIcons[0].markerParent.transform);
                this.selectMSCheckMarker.transform.localPosition = new Vector3(0, 0, 0);
                scrollRectEx.ScrollRectExInit(thisController);
                while (TutorialAssetsManager.isLoad)
                {
                    yield return null;
                }

                isFastLoading = false;

                // The callback runs only after the manager's loading flag has cleared.
                action();

                yield break;
            }
            
            public void SetIconImage(Texture2D texture) {
                // The sprite covers the whole texture with a centred pivot.
                msIconImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }

            public void MSTextureTap()
            {
                if (isTapMoving == false)
                {
                    TutorialNewManager.PlaySFX();
                    // The image's current parent decides the direction; if it is under neither
                    // slot, only the sound plays.
                    if (msIconImage.transform.parent == backMS.transform)
                    {
                        MSTextureMoveFront();
                    }else if (msIconImage.transform.parent == frontMS.transform)
                    {
                        MSTextureMoveBack();
                    }
                }
            }

            public void OpenSkillDalog()
            {
                // Reads the controller's current selection, so a unit must have been selected
                // first; only the first skill is shown, and nothing opens when the unit has none.
                Evmelio.Api.Common.Skills[] skills = thisController.selectUnit.skills;

                if (skills.Length > 0) {
                    TutorialNewManager.PlaySFX();
                    skillDialog.SetActive(true);
                    foreach (Evmelio.Api.Common.Skills skill in skills)
                    {
                        skillDialogName.text = skill.skill_name;
                        skillDialogText.text = skill.explain;
                        Debug.Log(skill.explain);
                        break;
                    }
                }
            }

            public void CloseSkillDialog()
            {
                skillDialog.SetActive(false);
                TutorialNewManager.PlaySFX();
            }

            public void EndShortLoad()
            {
                shortLoadingIcon.gameObject.SetActive(false);
            }

            public void SelectionConfirmation()
            {
                TutorialNewManager.PlaySFX();
                TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(new int[] { 10, 1 }, string.Empty), SelectionConfirmationOpenSelectDialog, null, null);
                // Blocks taps on this screen while the dialogues are shown; SelectionCancel turns
                // them back on, while the confirmed path leaves them off.
                canvasGroup.blocksRaycasts = false;
            }

            void SelectionConfirmationOpenSelectDialog()
            {
                TutorialNewManager.HideAllDialogue();
                // Replaces the spoken dialogue with a two-choice popup wired to SelectionConfirmed
                // and SelectionCancel.
                TutorialNewManager.PopUpDialogView("このMSで確定しますか？", SelectionConfirmed, SelectionCancel);
            }

            public void SelectionConfirmed()
            {
                thisController.ConfirmMS();
            }

            public void SelectionCancel()
            {
                TutorialNewManager.HideAllDialogue();
                TutorialNewManager.PopUpDialogClose();
                canvasGroup.blocksRaycasts = true;
            }

            public void OpenTypeDialog()
            {
                TutorialNewManager.PlaySFX();
                TypeDialog.SetActive(true);
            }

            public void CloseTypeDialog()
            {
                TutorialNewManager.PlaySFX();
                TypeDialog.SetActive(false);
            }
        }
    }
}
