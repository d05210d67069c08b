/*
 * One selectable row in the tutorial unit list. The viewer instantiates it and calls SetMSData to
 * fill the name and type label and to store the unit and controller, then loads its small icon
 * through the texture manager. Tapping it runs OnUnitSelect, which moves the shared check marker
 * here, makes this unit the controller's selection, refreshes the status panel and large image,
 * and keeps the controller's list of loaded large textures bounded. Each frame it shows or hides a
 * child object by its vertical world position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Evmelio
{
    namespace Tutorial
    {
        public class TutorialMSNameIcon : MonoBehaviour
        {
            [SerializeField]
            private Text nameText;
            [SerializeField]
            private Text typeText;
            [SerializeField]
            private Image unitIcon;
            /// <summary>
            /// Kept from SetMSData so OnUnitSelect can hand the whole unit to the controller and
            /// the status view.
            /// </summary>
            private Evmelio.Api.Common.Unit thisMSData;
            private TutorialState010Controller tutorialState010Controller;

            /// <summary>
            /// Copied from the unit in SetMSData; both texture loaders read it, so they must run
            /// after that call.
            /// </summary>
            public int unitId;
            public GameObject markerParent;

            [SerializeField]
            private GameObject oneLevelLowerObject;

            public TutorialMSNameIcon() { }

            public void SetMSData(Evmelio.Api.Common.Unit msData, TutorialState010Controller controller)
            {
                nameText.text = msData.ms_name;
                // Names longer than 14 characters get font size 20; shorter names keep the
                // prefab's size.
                if (msData.ms_name.Length > 14) nameText.fontSize = 20;// NOTE 14文字以上なら14で収まるものは無い
                
                // Only type codes 2 to 7 set a label and colour; any other code leaves typeText as
                // the prefab set it.
                if (msData.ms_type == 2){
                    typeText.text = "【近】";
                    typeText.color = SetColor(255f, 0f, 0f);
                }else if(msData.ms_type == 3){
                    typeText.text = "【中】";
                    typeText.color = SetColor(2f, 255f, 62f);
                }else if (msData.ms_type == 4){
                    typeText.text = "【遠】";
                    typeText.color = SetColor(0f, 168f, 255f);
                }else if (msData.ms_type == 5){
                    typeText.text = "【格】";
                    typeText.color = SetColor(255f, 163f, 0f);
                }else if (msData.ms_type == 6){
                    typeText.text = "【他】";
                    typeText.color = SetColor(0f, 0f, 0f);
                }else if (msData.ms_type == 7){
                    typeText.text = "【MA】";
                    typeText.color = SetColor(0f, 0f, 0f);
                }
                
                this.thisMSData = msData;
                this.unitId = msData.unit_id;
                this.tutorialState010Controller = controller;
            }

            public IEnumerator SyncSetIconTexture()
            {
                return TutorialAssetsManager.Instance.SyncSetTexture(this.unitId, TutorialAssetsManager.TexturePattern.MYPAGE, unitIcon);
            }

            public void SetIconTexture()
            {
                TutorialAssetsManager.Instance.SetTexture(this.unitId, TutorialAssetsManager.TexturePattern.MYPAGE, unitIcon);
            }

            /// <summary>
            /// Takes 0–255 channel values and scales them to Unity's 0–1 range, e.g. (0, 168, 255)
            /// becomes about (0, 0.66, 1).
            /// </summary>
            Color SetColor(float r, float g, float b) {
                return new Color(r / 255f, g / 255f, b / 255f);
            }

            public void OnUnitSelect()
            {
                TutorialNewManager.PlaySFX();
                // The check marker is a single object shared by all rows; reparenting moves it
                // under whichever row was tapped last.
                tutorialState010Controller.thisViewer.selectMSCheckMarker.transform.SetParent(this.markerParent.transform);
                // NOTE 親が変更されているので、localPosition
                tutorialState010Controller.thisViewer.selectMSCheckMarker.transform.localPosition = new Vector3(0, 0, 0);

                tutorialState010Controller.selectUnit = thisMSData;

                tutorialState010Controller.thisViewer.SetStatusView(thisMSData);

                TutorialAssetsManager.Instance.SetTexture(this.thisMSData.unit_id, TutorialAssetsManager.TexturePattern.HOME, tutorialState010Controller.thisViewer.msIconImage);

                bool isMatch = false;

                // Linear search so each unit id appears at most once in loadTextureIds.
                foreach (int loadId in tutorialState010Controller.loadTextureIds) {
                    if (this.thisMSData.unit_id == loadId) {
                        isMatch = true;
                        break;
                    }
                }

                if (isMatch == false) {
                    tutorialState010Controller.loadTextureIds.Add(this.thisMSData.unit_id);
                }

                // loadTextureIds works as a first-in queue of large textures: when an eighth id is
                // added, the oldest id's HOME texture is unloaded and the id dropped, leaving
                // seven.
                if (tutorialState010Controller.loadTextureIds.Count > 7) {
                    TutorialAssetsManager.Instance.SelectUnloadTexture(TutorialAssetsManager.Instance.GetTextureID(tutorialState010Controller.loadTextureIds[0], TutorialAssetsManager.TexturePattern.HOME));
                    tutorialState010Controller.loadTextureIds.RemoveAt(0);
                }
            }

            /// <summary>
            /// Shows the child only while world y is strictly between -1 and 0.4; e.g. y = 0.1
            /// shows it and y = 0.5 hides it. At exactly -1 or 0.4 neither branch runs and the
            /// current state is kept.
            /// </summary>
            void Update() {
                if (this.gameObject.transform.position.y > 0.4f || this.gameObject.transform.position.y < -1) {
                    if (oneLevelLowerObject.activeSelf) {
                        oneLevelLowerObject.SetActive(false);
                    }
                }
                if (this.gameObject.transform.position.y < 0.4f) {
                    if (this.gameObject.transform.position.y > -1) {
                        if (!oneLevelLowerObject.activeSelf) {
                            oneLevelLowerObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }
}
