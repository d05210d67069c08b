/*
 * Runs a typewriter-style dialogue box. Initialize stores a speaker name and the non-empty lines,
 * parents any supplied images under RootImages and fires the Animator's Open trigger.
 * StartDialogue then begins the first line. Every frame Update reveals a share of the current line
 * in proportion to the elapsed time. Once all characters show, the next marker appears and bobs in
 * a DOTween loop. Each SetNextLine call either finishes the line at once, starts the next line and
 * invokes the in-between callback, or, after the last line is complete, invokes the end callback a
 * single time.
 */
namespace Evmelio.Tutorial
{
    using DG.Tweening;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class TalkController : MonoBehaviour
    {
        // Publics

        public string NameLabel;

        // Serializes.

        [SerializeField]
        private Text uiName;
        [SerializeField]
        private Text uiText;
        [SerializeField]
        private RectTransform uiTextRect;
        [SerializeField]
        private Camera TalkControllerCamera;
        [SerializeField]
        [Range(0.001f, 0.3f)]
        private float intervalForCharacterDisplay = 0.05f;
        [SerializeField]
        private string currentText = string.Empty;
        [SerializeField]
        private GameObject RootImages;
        [SerializeField]
        private float timeUntilDisplay;
        /// <summary>
        /// Time.time at which the current line began revealing. Initialize sets 1 so that, with a
        /// zero duration, IsCompleteDisplayText is true once game time passes one second.
        /// </summary>
        [SerializeField]
        private float timeElapsed = 1f;
        /// <summary>
        /// Index of the next scenarios entry to show. It is incremented as each line starts, so
        /// after the last line starts it equals scenarios.Length.
        /// </summary>
        [SerializeField]
        private int currentLine;
        /// <summary>
        /// Character count last written to uiText; -1 makes the next UpdateText write even when the
        /// count is 0.
        /// </summary>
        [SerializeField]
        private int lastUpdateCharacter = -1;

        // Privates

        public string[] scenarios;
        private UnityAction EndCallback;
        private UnityAction InBetweenCallback;
        private Animator animator;
        private bool hasShowRootImages;
        private string hyphenedString;
        [SerializeField] private GameObject nextMarker;
                         private Tween   memoryTween;

        // Properties
        public bool IsCompleteDisplayText
        {
            // True once the current line's reveal window has passed; NextLine uses it to choose
            // between skipping the reveal and advancing.
            get { return Time.time > this.timeElapsed + this.timeUntilDisplay; }
        }

        // Functions
        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void Start()
        {
        }

        public void Initialize(string name, string[] dialogue, UnityAction _EndCallback, GameObject[] Images, UnityAction _InBetweenCallback = null)
        {
            if (dialogue == null || dialogue.Length == 0)
            {
                if (_EndCallback != null)
                    _EndCallback();
                Debug.LogWarning(string.Format("TalkController.Initialize () dialogue was empty!"));
                return;
            }

            var arr = new List<string>();
            foreach (var dialog in dialogue)
            {
                // Null and empty lines are dropped, so scenarios can be shorter than dialogue. If
                // every line is empty, scenarios is empty and StartDialogue shows no line.
                if (!string.IsNullOrEmpty(dialog)) arr.Add(dialog);
            }
            this.scenarios = arr.ToArray();
            NameLabel = name;
            uiName.text = NameLabel;
            this.EndCallback = _EndCallback;
            this.InBetweenCallback = _InBetweenCallback;
            this.currentLine = 0;
            this.timeUntilDisplay = 0f;
            this.timeElapsed = 1f;
            // A null Images array is skipped, like the single Image in the other overload.
            if (Images != null)
            for (int i = 0; i < Images.Length; i++)
            {
                // worldPositionStays false keeps each image's local position, rotation and scale
                // relative to RootImages, whereas the single-image overload keeps its world
                // placement.
                Images[i].transform.SetParent(RootImages.transform, false);
            }
            // Clearing the opposite trigger first keeps a pending Close from firing after this
            // Open; Hide does the reverse.
            animator.ResetTrigger("Close");
            animator.SetTrigger("Open");
            nextMarker.SetActive(false);
            this.hasShowRootImages = false;
        }

        public void Initialize(string name, string[] dialogue, UnityAction _EndCallback, UnityAction _InBetweenCallback = null, GameObject Image = null)
        {
            if (dialogue == null || dialogue.Length == 0)
            {
                if (_EndCallback != null)
                    _EndCallback();
                Debug.LogWarning(string.Format("TalkController.Initialize () dialogue was empty!"));
                return;
            }

            var arr = new List<string>();
            foreach (var dialog in dialogue)
            {
                if (!string.IsNullOrEmpty(dialog)) arr.Add(dialog);
            }
            this.scenarios = arr.ToArray();
            NameLabel = name;
            uiName.text = NameLabel;
            this.EndCallback = _EndCallback;
            this.InBetweenCallback = _InBetweenCallback;
            this.currentLine = 0;
            this.timeUntilDisplay = 0f;
            this.timeElapsed = 1f;
            if (Image != null)
                Image.transform.SetParent(RootImages.transform);
            animator.ResetTrigger("Close");
            animator.SetTrigger("Open");
            nextMarker.SetActive(false);
            this.hasShowRootImages = false;
        }

        public void Hide()
        {
            animator.ResetTrigger("Open");
            animator.SetTrigger("Close");
        }

        void Update()
        {
            UpdateText();
        }

        void UpdateText()
        {
            // The elapsed fraction of the reveal window, clamped to 0..1, is multiplied by the
            // line length: with 20 characters over 1 second, 0.5 seconds in gives 10 characters.
            // With a zero duration and time past the start, the ratio is infinite and clamps to 1,
            // which shows the whole line.
            int characterCountToShow = (int)(Mathf.Clamp01((Time.time - this.timeElapsed) / this.timeUntilDisplay) * this.currentText.Length);
            if (characterCountToShow != this.lastUpdateCharacter && characterCountToShow >= 0)
            {
                uiText.text = this.currentText.Substring(0, characterCountToShow);
                this.lastUpdateCharacter = characterCountToShow;

                // The activeSelf check starts the bobbing loop only once per line, since NextLine
                // hides the marker whenever a new line begins.
                if (characterCountToShow == this.currentText.Length && !nextMarker.activeSelf)
                {
                    nextMarker.SetActive(true);
                    SetDOTween();
                }
            }
        }

        void SetDOTween()
        {
            // Each pass snaps the marker to y 40 after a 0.05 second delay, eases it to y 20 over
            // 0.55 seconds and then restarts. The loop ends at the first restart that finds the
            // marker inactive.
            if (nextMarker.activeSelf)
            {
                if (memoryTween != null)
                {
                    // Killing the stored tween keeps at most one chain running when the loop is
                    // restarted for a new line.
                    memoryTween.Kill();
                }
                memoryTween =
                    nextMarker.transform.DOLocalMove(new Vector3(260, 40f, 0f), 0f)
                                                                .SetDelay(0.05f)
                                                                .OnComplete(() =>
                {
                    memoryTween =
                        nextMarker.transform.DOLocalMove(new Vector3(260, 20f, 0), 0.55f)
                                                                     .SetEase(Ease.OutQuad)
                                                                     .OnComplete(() =>
                    {
                        SetDOTween();
                    });
                });
            }
        }

        /// <summary>
        /// Call after Initialize to start the first line; unlike NextLine, it does not invoke the
        /// in-between callback.
        /// </summary>
        public void StartDialogue()
        {
            currentLine = 0;
            if (this.scenarios.Length == 0)
            {
                currentText = string.Empty;
                this.lastUpdateCharacter = -1;
                return;
            }
            currentText = HyphenationJpn.GetFormatedText(uiTextRect, uiText, this.scenarios[this.currentLine]);
            this.timeUntilDisplay = this.currentText.Length * intervalForCharacterDisplay;
            this.timeElapsed = Time.time;
            this.currentLine++;
            this.lastUpdateCharacter = -1;
        }

        public void SetNextLine()
        {
            NextLine();
        }

        void NextLine()
        {
            if (this.currentLine >= this.scenarios.Length && IsCompleteDisplayText)
            {
                // EndCallback is cleared before it runs, so further taps or a re-entrant call from
                // the callback cannot invoke it twice.
                var callback = EndCallback;
                EndCallback = null;
                if (callback != null)
                    callback();

                // 決定効果音を鳴らす
                TutorialNewManager.PlaySFX();
                nextMarker.SetActive(false);
            }
            else if (IsCompleteDisplayText)
            {
                // The line is fully shown and lines remain, so start the next one;
                // TalkFlowController passes its Next as the in-between callback to swap images.
                currentText = HyphenationJpn.GetFormatedText(uiTextRect, uiText, this.scenarios[this.currentLine]);
                this.timeUntilDisplay = currentText.Length * intervalForCharacterDisplay;
                this.timeElapsed = Time.time;
                this.currentLine++;
                this.lastUpdateCharacter = -1;
                if (this.InBetweenCallback != null)
                    this.InBetweenCallback();
                nextMarker.SetActive(false);
            }
            else
            {
                this.timeUntilDisplay = 0f; //Immediately finished displaying text.
                // Forcing the redraw now writes the full line and shows the marker within this
                // call rather than on the next frame.
                UpdateText();
            }
        }

        public void ShowImageRoot()
        {
            // The flag limits the ShowImages trigger to once per Initialize, however many images
            // request it.
            if (!this.hasShowRootImages)
            {
                animator.ResetTrigger("ShowImages");
                animator.SetTrigger("ShowImages");
                this.hasShowRootImages = true;
            }
        }
    }
}
