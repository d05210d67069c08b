/*
 * Result icon for a tutorial gacha draw, with properties exposing its images and rarity.
 * PopMainPanel shows the main object and starts every effect at once: endless alpha pulses on the
 * under-text and new label, a scale-up of the whole icon after a delay that grows with rarity, and
 * a line that slides upward in an endless loop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialGachaPilotIcon : MonoBehaviour {
    [SerializeField]
    private Image _unitImage;
  [SerializeField]
    private Image _rarityImage;
  
    [SerializeField]
    private int _rarity;

    [SerializeField]
    private Image _newLabel;
    [SerializeField]
    Image _frameImage;
    [SerializeField]
    Image _bgImage;

    [SerializeField]
    private Image underText;

    [SerializeField]
    private RectTransform ThisObj;

    [SerializeField]
    private RectTransform Line;

    [SerializeField]
    private GameObject mainObject;

    // Use this for initialization
    void Start()
    {

    }

    public Image UnitImage
    {
        get { return _unitImage; }
    }

    public Image RarityImage
    {
        get { return _rarityImage; }
    }

    public int Rarity
    {
        get { return _rarity; }
        set { _rarity = value; }
    }

    public Image NewLabel
    {
        get { return _newLabel; }
        set { _newLabel = value; }
    }

    public Image FrameImage
    {
        get { return _frameImage; }
    }

    public Image BgImage
    {
        get { return _bgImage; }
    }

    private void PopMainPanel()
    {
        mainObject.SetActive(true);
        ImageTween(underText, 0.9f);
        ImageTween(NewLabel, 1.6f);
        PilotIconAppear();
        LineMove();
    }

    private void PilotIconAppear() {
        float sec = 0;
        // Rarity 1–4 waits 0.5 s, 5–7 waits 1.5 s and 8–10 waits 2 s; any other value is logged
        // and the scale-up starts at once.
        switch (Rarity) {
            case 1:
                sec = 0.5f;
                break;
            case 2:
                sec = 0.5f;
                break;
            case 3:
                sec = 0.5f;
                break;
            case 4:
                sec = 0.5f;
                break;
            case 5:
                sec = 1.5f;
                break;
            case 6:
                sec = 1.5f;
                break;
            case 7:
                sec = 1.5f;
                break;
            case 8:
                sec = 2f;
                break;
            case 9:
                sec = 2f;
                break;
            case 10:
                sec = 2f;
                break;
            default:
                Debug.Log("error rarity !!" + Rarity);
                break;
        }
        // The final true makes the delay ignore Time.timeScale.
        DOVirtual.DelayedCall(sec,()=> {
            ThisObj.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
            }, true);
    }

    private void LineMove() {
        // Loops forever; with DOTween's default restart loop the line jumps back to its start
        // after each 5 s pass.
        Line.DOLocalMove(new Vector3(0f, 125f, 0f), 5f, false).SetLoops(-1);
    }

    /// <summary>
    /// Fades alpha to 0, then back to 1, each over fadeTime, and calls itself again at the end, so
    /// the pulse never stops; with fadeTime 0.9 one full cycle takes 1.8 s.
    /// </summary>
    private void ImageTween(Image image, float fadeTime) {
        DOTween.ToAlpha(
            () => image.color,
            color => image.color = color,
            0f,
            fadeTime
        ).OnComplete(() => {
            DOTween.ToAlpha(
            () => image.color,
            color => image.color = color,
            1f,
            fadeTime
        ).OnComplete(() => {
            ImageTween(image, fadeTime);
        });
        });
    }
}
