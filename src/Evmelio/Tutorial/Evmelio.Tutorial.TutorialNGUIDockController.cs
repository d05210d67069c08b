/*
 * Runs a four-step tutorial over a dock upgrade screen. Setup fills the unit icon, the material
 * icon and three status windows; Show then starts at sub state 0, and each NextSubState call moves
 * one step forward. Each step shows its own mix of selection and confirm panels, locks NGUI input,
 * and plays that step's dialogue lines or info popup through TutorialNewManager. When the dialogue
 * or popup closes, the step's indicator appears and input unlocks one frame later. After step 3,
 * input stays locked and the callback given to Show runs, while Hide resets the step and turns the
 * four panels off at the end of the frame.
 */
using math = System.Math;using System;using System.Collections.Generic;using System.Linq;using System.Text;        using System.Collections;using HtmlAgilityPack;using Evmelio.Api.Common;using Evmelio.Api.Tutorial;using Evmelio.Util;using Evmelio.Tutorial;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Evmelio;
using Evmelio.Util;

namespace Evmelio.Tutorial {
    public class TutorialNGUIDockController : MonoBehaviour {

        //base
        [SerializeField] GameObject MSBaseSelection;
        [SerializeField] GameObject MSBaseConfirmPopup;
        [SerializeField] DesitionPopScript MSBaseDecisionPopScript;

        //material
        [SerializeField] GameObject MSMaterialSelection;
        [SerializeField] GameObject MSMaterialConfirmPopup;
        [SerializeField] MixCheckPopScript MSMaterialCheckPopScript;

        //shared
        [SerializeField] TutorialDockUnitIcon MS;
        [SerializeField] TutorialDockUnitIcon UpgradeMaterial;
        [SerializeField] TutorialDockUnitIcon UpgradeMaterialConfirm;

        [SerializeField] GameObject CommonMenu;

        /// <summary>
        /// One indicator object per sub state, indexed by SubState. SetSubstatesIndicator turns on
        /// at most one of them at a time.
        /// </summary>
        [SerializeField] GameObject[] Indicators;

        [SerializeField] TutorialStatusWindow tutorialBaseConfirmWindow;
        [SerializeField] TutorialStatusWindow tutorialMaterialConfirmWindow;
        [SerializeField] TutorialStatusWindow tutorialMaterialSelectionWindow;

        [SerializeField] DockImage DockImageManager;
        [SerializeField] UILabel NameLabel;

        /// <summary>
        /// Input lock and unlock enable or disable every camera in both arrays. OtherNGUICamera
        /// keeps its serialized contents until RefreshNGUICameraList replaces it with every
        /// UICamera found in the scene.
        /// </summary>
        [SerializeField] UICamera[] NGUICamera;
        [SerializeField] UICamera[] OtherNGUICamera;

        /// <summary>
        /// Set by Show, cleared by Hide, and consumed once by the default branch of SwitchState.
        /// </summary>
        UnityAction finishedCallback;

        //dialogues for every substates
        string[][] Dialogues;
        string SpeakerName = null;
        /// <summary>
        /// Only the first string of each inner array is used, as the text of that step's info
        /// popup. It is consulted only while Dialogues is null.
        /// </summary>
        string[][] PopupMessage;

        Unit material;

        //subStates
        //0:base icon
        //1:confirm base
        //2:upgrade material
        //3:confirm upgrade material

        [SerializeField]int SubState = -1;


        /// <summary>
        /// Stores the popup texts first and then runs the main Setup. If the dialogues passed here
        /// are non-null, SwitchState still uses them in place of these popups.
        /// </summary>
        public void Setup(Unit unit, string name, string[][] Popup, string[][] dialogues, Materials Items) {
            PopupMessage = Popup;
            Setup(unit,name,dialogues,Items);
        }

        /// <summary>
        /// Must run before Show, because SwitchState reads SpeakerName, Dialogues and PopupMessage,
        /// which are set here.
        /// </summary>
        public void Setup(Unit unit, string name, string[][] dialogues, Materials Items) {

            // Turns input on for both camera lists without refreshing OtherNGUICamera. SwitchState
            // locks input again at the start of each step.
            EnableNGUIInput(true, false);
            //base
            MS.CreateMSIcon(unit);
            // The base unit's status window uses the large field-type sprites, since
            // confirm_window is true.
            SetConfirmPopup(tutorialBaseConfirmWindow, unit, true);

            //Dialogue
            SpeakerName = name;
            Dialogues = dialogues;

            //material
            NameLabel.text = Items.name;

            material = new Unit();

            int m_id;
            // image_pass doubles as the unit id when it parses as an integer, so "12" gives id 12.
            // Any non-numeric text falls back to the fixed id.
            material.unit_id = int.TryParse(Items.image_pass, out m_id) ? m_id : 5503;
            material.rarity = Items.rarity;
            material.field_type = 3;
            material.level = Items.level;
            material.max_level = Items.max_level;

            // Both material windows get the small field-type sprites because confirm_window is
            // false.
            SetConfirmPopup(tutorialMaterialConfirmWindow, unit, false);
            SetConfirmPopup(tutorialMaterialSelectionWindow, unit, false);

            UpgradeMaterial.CreateMSIcon(material, Items.image_pass);
            UpgradeMaterialConfirm.CreateMSIcon(material, Items.image_pass);

        }

        /// <summary>
        /// use this to run script from the start. good for interactable script like selecting stuffs
        /// </summary>
        public void Show(UnityAction callback) {
            // Starts from step 0 no matter what SubState was before, then runs that step
            // immediately.
            SubState = 0;
            finishedCallback = callback;
            SwitchState();
        }

        /// <summary>
        /// Clears the callback, so a run that is hidden before it finishes never reports
        /// completion. SwitchState is not called here, so no indicator or input change happens at
        /// this point.
        /// </summary>
        public void Hide() {
            SubState = 0;
            finishedCallback = null;
            StartCoroutine(DelayedHide());
        }

        /// <summary>
        /// Waits until the end of the current frame before turning off the four panels, so anything
        /// else that runs in this frame still sees them active.
        /// </summary>
        IEnumerator DelayedHide() {

            yield return new WaitForEndOfFrame();
            MSBaseSelection.gameObject.SetActive(false);
            MSBaseConfirmPopup.gameObject.SetActive(false);
            MSMaterialSelection.gameObject.SetActive(false);
            MSMaterialConfirmPopup.gameObject.SetActive(false);
        }

        /// <summary>
        /// call this to start showing next sub states. 
        /// use this when you want to resume your procedure to next subState
        /// </summary>
        public void NextSubState() {
            // Each call advances exactly one step. Calling it from step 3 reaches the default
            // branch, and further calls keep landing there with no callback left to run.
            SubState++;
            SwitchState();
        }

        /// <summary>
        /// With state false every indicator is turned off, which SwitchState does at the start of
        /// each step. With state true only the indicator at index subState is turned on. A subState
        /// outside the array, such as 4, leaves every indicator off.
        /// </summary>
        void SetSubstatesIndicator(int subState, bool state) {
            for (int i = 0; i < Indicators.Length; i++) {
                if (i == subState) {
                    Indicators[i].gameObject.SetActive(state);
                }
                else {
                    Indicators[i].gameObject.SetActive(false);
                }

            }
        }

        /// <summary>
        /// Replaces the serialized OtherNGUICamera list with every UICamera currently loaded in the
        /// scene.
        /// </summary>
        public void RefreshNGUICameraList() {
            OtherNGUICamera = FindObjectsOfType<UICamera>();
        }

        /// <summary>
        /// Null entries in either list are skipped, so destroyed cameras are harmless. forceRefresh
        /// rescans the scene before the toggle.
        /// </summary>
        public  void EnableNGUIInput(bool state, bool forceRefresh=false) {
            if (forceRefresh) {
                RefreshNGUICameraList();
            }
            for (int i = 0; i < OtherNGUICamera.Length; i++) {
                if (OtherNGUICamera[i] != null) {
                    OtherNGUICamera[i].enabled = state;
                }
            }
            for (int i = 0; i < NGUICamera.Length; i++) {
                if (NGUICamera[i] != null) {
                    NGUICamera[i].enabled = state;
                }
            }
        }

        /// <summary>
        /// Every step follows the same order: reset the indicators, set panel visibility, lock
        /// input, then play the step's dialogue or popup. Its close handler shows the indicator and
        /// unlocks input one frame later. If both Dialogues and PopupMessage are null, input stays
        /// locked and no indicator appears until NextSubState is called.
        /// </summary>
        void SwitchState() {
            SetSubstatesIndicator(SubState, false);
            switch (SubState) {

                case 0:
                    // Step 0 shows only the base selection panel.
                    MSBaseSelection.gameObject.SetActive(true);
                    MSBaseConfirmPopup.gameObject.SetActive(false);
                    MSMaterialSelection.gameObject.SetActive(false);
                    MSMaterialConfirmPopup.gameObject.SetActive(false);

                    EnableNGUIInput(false, false);
                    if (Dialogues != null) {
                        // An empty line array, or an empty first line, skips the dialogue. The
                        // step then becomes interactive at once, with no one-frame delay.
                        if (Dialogues[0].Length == 0 || string.IsNullOrEmpty(Dialogues[0][0])) {
                            TutorialNewManager.HideAllDialogue();
                            SetSubstatesIndicator(SubState, true);
                            EnableNGUIInput(true);
                        }
                        else {
                            // The close handler runs after the player finishes the lines. Input is
                            // re-enabled through the coroutine rather than directly, so it comes
                            // back on the next frame and not during the current one.
                            TutorialNewManager.OpenDialogue(
                                SpeakerName,
                                Dialogues[0],
                                () => {
                                    TutorialNewManager.HideAllDialogue();

                                    SetSubstatesIndicator(SubState, true);

                                    StartCoroutine(DelayedDialogueShowing());
                                }
                            );
                        }
                    }
                    else if (PopupMessage != null) {
                        // If PopupMessage[0][0] is empty no popup opens and input is unlocked at
                        // once, as in the dialogue branch.
                        if (string.IsNullOrEmpty(PopupMessage[0][0])) {
                            TutorialNewManager.HideAllDialogue();
                            SetSubstatesIndicator(SubState, true);
                            EnableNGUIInput(true);
                        }
                        else {
                            // Only the first string of PopupMessage[0] is shown.
                            TutorialNewManager.ShowInfoPopup(
                                PopupMessage[0][0],
                                () => {
                                    TutorialNewManager.HideAllDialogue();

                                    SetSubstatesIndicator(SubState, true);

                                    StartCoroutine(DelayedDialogueShowing());
                                }
                            );
                        }
                    }
                    break;
                //////////////////////////////////////////
                case 1:
                    // Step 1 keeps the base selection visible and opens its confirm popup on top
                    // of it.
                    MSBaseSelection.gameObject.SetActive(true);
                    MSBaseConfirmPopup.gameObject.SetActive(true);
                    MSMaterialSelection.gameObject.SetActive(false);
                    MSMaterialConfirmPopup.gameObject.SetActive(false);

                    EnableNGUIInput(false, false);

                    if (Dialogues != null) {
                        if (Dialogues[1].Length == 0 || string.IsNullOrEmpty(Dialogues[1][0])) {
                            TutorialNewManager.HideAllDialogue();
                            SetSubstatesIndicator(SubState, true);
                            EnableNGUIInput(true);
                        }
                        else {
                            TutorialNewManager.OpenDialogue(
                                SpeakerName,
                                Dialogues[1],
                                () => {
                                    TutorialNewManager.HideAllDialogue();

                                    SetSubstatesIndicator(SubState, true);

                                    StartCoroutine(DelayedDialogueShowing());
                                }
                            );
                        }
                    }
                    else if (PopupMessage != null) {
                        if (string.IsNullOrEmpty(PopupMessage[1][0])) {
                            TutorialNewManager.HideAllDialogue();
                            SetSubstatesIndicator(SubState, true);
                            EnableNGUIInput(true);
                        }
                        else {
                            TutorialNewManager.ShowInfoPopup(
                                PopupMessage[1][0],
                                () => {
                                    TutorialNewManager.HideAllDialogue();

                                    SetSubstatesIndicator(SubState, true);

                                    StartCoroutine(DelayedDialogueShowing());
                                }
                            );
                        }
                    }

                    // Steps 1, 2 and 3 play a sound as soon as they start, even while their
                    // dialogue is still open. Step 0 plays none.
                    TutorialNewManager.PlaySFX();
                    break;
                //////////////////////////////////////////
                case 2:
                    // Step 2 hides both base panels and shows only the material selection panel.
                    MSBaseSelection.gameObject.SetActive(false);
                    MSBaseConfirmPopup.gameObject.SetActive(false);
                    MSMaterialSelection.gameObject.SetActive(true);
                    MSMaterialConfirmPopup.gameObject.SetActive(false);

                    EnableNGUIInput(false, false);

                    if (Dialogues != null) {
                        if (Dialogues[2].Length == 0 || string.IsNullOrEmpty(Dialogues[2][0])) {
                            TutorialNewManager.HideAllDialogue();
                            SetSubstatesIndicator(SubState, true);
                            EnableNGUIInput(true);
                        }
                        else {
                            TutorialNewManager.OpenDialogue(
                                SpeakerName,
                                Dialogues[2],
                                () => {
                                    TutorialNewManager.HideAllDialogue();

                                    SetSubstatesIndicator(SubState, true);

                                    StartCoroutine(DelayedDialogueShowing());
                                }
                            );
                        }
                    }
                    else if (PopupMessage != null) {
                        if (string.IsNullOrEmpty(PopupMessage[2][0])) {
                            TutorialNewManager.HideAllDialogue();
                            SetSubstatesIndicator(SubState, true);
                            EnableNGUIInput(true);
                        }
                        else {
                            TutorialNewManager.ShowInfoPopup(
                                PopupMessage[2][0],
                                () => {
                                    TutorialNewManager.HideAllDialogue();

                                    SetSubstatesIndicator(SubState, true);

                                    StartCoroutine(DelayedDialogueShowing());
                                }
                            );
                        }
                    }

                    TutorialNewManager.PlaySFX();
                    break;
                //////////////////////////////////////////
                case 3:
                    // Step 3 shows only the material confirm popup.
                    MSBaseSelection.gameObject.SetActive(false);
                    MSBaseConfirmPopup.gameObject.SetActive(false);
                    MSMaterialSelection.gameObject.SetActive(false);
                    MSMaterialConfirmPopup.gameObject.SetActive(true);

                    EnableNGUIInput(false, false);

                    if (Dialogues != null) {
                        if (Dialogues[3].Length == 0 || string.IsNullOrEmpty(Dialogues[3][0])) {
                            TutorialNewManager.HideAllDialogue();
                            SetSubstatesIndicator(SubState, true);
                            EnableNGUIInput(true);
                        }
                        else {
                            TutorialNewManager.OpenDialogue(
                                SpeakerName,
                                Dialogues[3],
                                () => {
                                    TutorialNewManager.HideAllDialogue();

                                    SetSubstatesIndicator(SubState, true);

                                    StartCoroutine(DelayedDialogueShowing());
                                }
                            );
                        }
                    }
                    else if (PopupMessage != null) {
                        // The state-3 popup text is read from PopupMessage[3].
                        if (string.IsNullOrEmpty(PopupMessage[3][0])) {
                            TutorialNewManager.HideAllDialogue();
                            SetSubstatesIndicator(SubState, true);
                            EnableNGUIInput(true);
                        }
                        else {
                            TutorialNewManager.ShowInfoPopup(
                                PopupMessage[3][0],
                                () => {
                                    TutorialNewManager.HideAllDialogue();

                                    SetSubstatesIndicator(SubState, true);

                                    StartCoroutine(DelayedDialogueShowing());
                                }
                            );
                        }
                    }

                    TutorialNewManager.PlaySFX();
                    break;
                // Any SubState past 3 ends the tutorial step: input stays off, and the callback
                // runs at most once because it is cleared before it runs.
                default:
                    // Keeps input locked after the last step, so whatever the callback opens next
                    // decides when input comes back.
                    EnableNGUIInput(false, false);

                    if (finishedCallback != null) {
                        // The field is cleared before the callback runs, so a callback that
                        // calls Show again keeps its new callback.
                        UnityAction callback = finishedCallback;
                        finishedCallback = null;
                        callback();
                        // The sound only plays when a callback was pending, so repeated calls past
                        // the end stay silent.
                        TutorialNewManager.PlaySFX();
                    }
                    break;
            }
        }

        /// <summary>
        /// A delay of 0 waits a single frame and any other value waits that many seconds. Both
        /// paths then unlock input without rescanning the cameras.
        /// </summary>
        IEnumerator DelayedDialogueShowing(float delay=0) {
            if(delay==0){
                yield return null;
            }
            else{
                yield return new WaitForSeconds(delay);
            }

            EnableNGUIInput(true,false);
        }

        /// <summary>
        /// Fills one status window from a unit's fields: frame image, name, rarity, level,
        /// experience, limit-over marks, stats, field type, skills, cost, movement and range type.
        /// </summary>
        void SetConfirmPopup(TutorialStatusWindow window, Unit unit, bool confirm_window) {
            // The image manager takes its data as a dictionary, so the unit id is wrapped under
            // the "unit_id" key before the MS frame image is set.
            IDictionary data = new Dictionary<string, object>();
            data.Add("unit_id", unit.unit_id);
            var MSFrameObject = window.MSFrame.transform.gameObject;
            DockImageManager.SetDataFromJson(data, MSFrameObject, DockImage.For.MS);

            string UnitID = unit.unit_id.ToString();
            window.MSName.text = unit.ms_name.ToString();
            window.MSRarity.spriteName = ImageUtil.GetSpriteNameByRarity(unit.rarity.ToString());

            // Shown as current over maximum, so level 5 with max 40 reads "5/40".
            window.Level.text = unit.level.ToString() + "/" + unit.max_level.ToString();

            // Experience is measured against a fixed 100 per level. For example, exp 30 gives a
            // label of 70 and a bar of 0.3, and the float cast keeps the bar from rounding to 0.
            int NextExp = 100 - (unit.exp);
            int NowExp = unit.exp;
            window.NextLevel.text = NextExp.ToString();
            window.NextLevelBar.value = (float)NowExp / 100;

            // Marks v1 through vN for a limitover_part of N and shows "none" on the rest. Values
            // outside 1 to 4, including 0, leave whatever sprites the window already had.
            switch (unit.limitover_part) {
                case 1:
                    window.limit01.spriteName = "ico_limit_v1";
                    window.limit02.spriteName = "ico_limit_none";
                    window.limit03.spriteName = "ico_limit_none";
                    window.limit04.spriteName = "ico_limit_none";
                    break;
                case 2:
                    window.limit01.spriteName = "ico_limit_v1";
                    window.limit02.spriteName = "ico_limit_v2";
                    window.limit03.spriteName = "ico_limit_none";
                    window.limit04.spriteName = "ico_limit_none";
                    break;
                case 3:
                    window.limit01.spriteName = "ico_limit_v1";
                    window.limit02.spriteName = "ico_limit_v2";
                    window.limit03.spriteName = "ico_limit_v3";
                    window.limit04.spriteName = "ico_limit_none";
                    break;
                case 4:
                    window.limit01.spriteName = "ico_limit_v1";
                    window.limit02.spriteName = "ico_limit_v2";
                    window.limit03.spriteName = "ico_limit_v3";
                    window.limit04.spriteName = "ico_limit_v4";
                    break;
            }
            window.Attack.text = unit.ms_attack.ToString();
            window.Defense.text = unit.ms_defense.ToString();
            window.Speed.text = unit.speed.ToString();

            if (confirm_window == true) {
                // Field type 0 shows both field sprites without changing their sprite names, while
                // 1 and 2 show one ground or space sprite. Any other value, such as the material's
                // 3, leaves the sprites as they were.
                switch (unit.field_type) {
                    case 0:
                        window.FieldType1Sprite.gameObject.SetActive(true);
                        window.FieldType2Sprite.gameObject.SetActive(true);
                        break;
                    case 1:
                        window.FieldType1Sprite.gameObject.SetActive(true);
                        window.FieldType2Sprite.gameObject.SetActive(false);
                        window.FieldType1Sprite.spriteName = "ico_rand_ground";
                        break;
                    case 2:
                        window.FieldType1Sprite.gameObject.SetActive(true);
                        window.FieldType2Sprite.gameObject.SetActive(false);
                        window.FieldType1Sprite.spriteName = "ico_rand_space";
                        break;
                }
            }
            else {
                // Same choice as the confirm branch, but with the "_s" sprite variants.
                switch (unit.field_type) {
                    case 0:
                        window.FieldType1Sprite.gameObject.SetActive(true);
                        window.FieldType2Sprite.gameObject.SetActive(true);
                        break;
                    case 1:
                        window.FieldType1Sprite.gameObject.SetActive(true);
                        window.FieldType2Sprite.gameObject.SetActive(false);
                        window.FieldType1Sprite.spriteName = "ico_rand_ground_s";
                        break;
                    case 2:
                        window.FieldType1Sprite.gameObject.SetActive(true);
                        window.FieldType2Sprite.gameObject.SetActive(false);
                        window.FieldType1Sprite.spriteName = "ico_rand_space_s";
                        break;
                }
            }

            var skills = unit.skills;
            var max_skill = unit.max_skill;
            // Empty skill slots are the panels after the learned skills, up to max_skill. With 1
            // skill and max_skill 3, panels 1 and 2 get open-slot info and panel 0 is left for the
            // skill.
            if (skills.Length < max_skill) {
                for (int i = skills.Length + 1; i <= max_skill; i++) {
                    var open_slot_info = window.SkillPanel[i - 1].transform;
                    open_slot_info.gameObject.SetActive(true);
                    int temp = i;
                    string txt = string.Empty;
                    GAWUtils.SetSkillSlotOpenInfo(open_slot_info, txt);
                }
            }

            // Fills panels in order for at most three skills, so a fourth and later skill are not
            // shown. Panel i-1 is used for the i-th skill.
            if (skills.Length > 0) {
                int i = 1;
                foreach (Skills skill in skills) {
                    if (i > 3) {
                        break;
                    }

                    TutorialSkillPanel SkilPanel = window.SkillPanel[i - 1];
                    SkilPanel.gameObject.SetActive(true);
                    int temp = i;
                    string skillName = string.Format("{0} Lv{1}", skill.name, skill.level);
                    string skillID = skill.skill_id.ToString();
                    SkilPanel.SkillText.gameObject.SetActive(true);
                    SkilPanel.Skill.gameObject.SetActive(true);
                    SkilPanel.Skill.text = skillName;
                    SkilPanel.NextLevelText.gameObject.SetActive(true);
                    SkilPanel.SkillNextLevelBar.gameObject.SetActive(true);

                    if (SkilPanel.NextSkill != null)
                        SkilPanel.NextSkill.gameObject.SetActive(true);

                    // The experience needed for the next skill level is level squared times 10,
                    // plus 1. At level 2 that is 41, so with skill_exp 15 the label reads 26.
                    double NextLevelSkillExp = math.Pow(skill.level, 2) * 10 + 1;
                    double NextExpNum = NextLevelSkillExp - skill.skill_exp;
                    int SkillNowExp = skill.skill_exp;

                    // Dividing the int experience by the double total gives a fractional bar. The
                    // same level 2 example gives 15/41, about 0.37.
                    SkilPanel.SkillNextLevelBar.GetComponent<UISlider>().value = (float)(SkillNowExp / NextLevelSkillExp);

                    if (SkilPanel.NextSkill != null)
                        SkilPanel.NextSkill.text = NextExpNum.ToString();
                    i++;
                }
            }

            // The total cost label shows ms_cost, while the pilot_cost read below is not written
            // to the window.
            window.TotalCost.text = unit.ms_cost.ToString();

            var cost_text = unit.ms_cost;
            var ms_cost_full = unit.pilot_cost;

            window.Movement.text = unit.movement.ToString();

            // The frame type sprite is chosen from the unit's range type through ImageUtil.
            window.MSFrameType.spriteName = ImageUtil.GetSpriteNameByRangeType(unit.ms_type);
        }

    }

}
