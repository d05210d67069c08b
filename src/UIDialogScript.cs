/*
 * Implements one dialog object with several panels: a single-button message box, an OK/cancel
 * confirm box, and two raid-bonus detail panels. The confirm box can also show a name label or a
 * horizontally scrolling item picker. Each Open method fills its labels and stores its callbacks
 * in fields, and the panel stays up until OKButtonCB or CancelButtonCB hides it and calls the
 * stored callback. In the item picker, every grid entry is tagged with its array index. When a
 * drag ends, SetItemExplain reads the tag of the centered entry, stores it as the current
 * selection and shows that entry's text.
 */
using UnityEngine;
using System;
using DG.Tweening;

/// <summary>
/// ダイアログ表示スクリプト.
/// </summary>
public class UIDialogScript : MonoBehaviour
{

    /// <summary>
    /// メッセージボックスのラベル表記.
    /// </summary>
    public UILabel m_singleLabel;
    /// <summary>
    /// Awake hides the single-button panel; OpenMessageBoxDialog(message, okCB) shows it and
    /// OKButtonCB hides it again.
    /// </summary>
    public GameObject m_singlePanel;
    /// <summary>
    /// Shared by all three confirm overloads; the picker overload also rewrites it with the text of
    /// the centered item.
    /// </summary>
    public UILabel m_confirmlabel;
    /// <summary>
    /// Awake hides this confirm panel, which all three confirm overloads show and both OKButtonCB
    /// and CancelButtonCB hide.
    /// </summary>
    public GameObject m_confirmPanel;

/// <summary>
/// ソロレイドボーナスポイント確認ダイアログ.
/// </summary>
public GameObject m_singleRaidPanel;
/// <summary>
/// This panel and the fields below it serve only the two raid-bonus Open methods;
/// pfRaidBonusIconView is the prefab both of them instantiate for the item icon.
/// </summary>
public GameObject m_singleRaidNextBonusPanel;
public UILabel lbRaidTitle;
public UILabel lbRaidInfo;
public GameObject goRaidIconContainer;
public GameObject pfRaidBonusIconView;
public UILabel lbRaidNextBonusTitle;
public UILabel lbRaidNextItemInfo;
public UILabel lbRaidNextBonusInfo;
public GameObject goRaidNextBonusIconContainer;
public UILabel lbRaidNextNoItem;
public GameObject goRaidNextBonusPointGroup;
public GameObject goRaidNextBonusTotalPointGroup;
  
  
  
    //スクロールViewに表示するアイテム関連.
    /// <summary>
    /// スクロールViewに表示する選択候補のアイテム名.
    /// </summary>
    public UILabel m_weaponName;
    /// <summary>
    /// アイテムのスクロールビューに乗せられてくる一個一個をとりあえず記録しておく場所.
    /// </summary>
    public GameObject[] m_scrollItems;
    /// <summary>
    /// アイテムのスクロールビューのパネル.
    /// </summary>
    public GameObject m_itemScrollPanel;
    /// <summary>
    /// アイテムスクロールビューカーソル.
    /// </summary>
    public GameObject m_scrollCursorObject;
    /// <summary>
    /// スクロールする内容物をいれておくグリッド.
    /// </summary>
    public GameObject m_scrollGrid;
    /// <summary>
    /// スクロールされて表示されるプレハブ.
    /// </summary>
    public GameObject m_scrollItemPrefab;
    /// <summary>
    /// 左スクロールボタン.
    /// </summary>
    public GameObject m_scrollArrowRight;
    /// <summary>
    /// 右スクロールボタン.
    /// </summary>
    public GameObject m_scrollArrowLeft;
    /// <summary>
    /// アイテム詳細用ラベル.
    /// </summary>
    private int m_itemIndex;
    /// <summary>
    /// Holds the spring panel's last target x, written at the end of SetItemExplain and reset to 0
    /// when the picker opens.
    /// </summary>
    private float m_prevSpringPanelPosX;

    /// <summary>
    /// Item descriptions in the order given to the picker, so the UniqueID stored on a grid entry
    /// indexes straight into this array.
    /// </summary>
    private string[] m_itemExplainText;
    //-------

    private Action m_okCB;
    /// <summary>
    /// Called by CancelButtonCB; it is assigned only by the confirm overloads and the picker
    /// overload.
    /// </summary>
    private Action m_cancelCB;
    /// <summary>
    /// Set only by the picker overload. Whenever it is non-null, OKButtonCB calls it with the
    /// selected index instead of calling m_okCB.
    /// </summary>
    private Action<int> m_selectCB;

    // Use this for initialization
    void Start()
    {
        // A finished drag of the picker's scroll view refreshes the selection and its text;
        // nothing else updates m_itemIndex after the picker opens.
        m_itemScrollPanel.GetComponent<UIScrollView>().onDragFinished = (() => SetItemExplain());
    }

    /// <summary>
    /// Awake runs before any Open call, so every panel starts hidden and becomes visible only when
    /// an Open method activates it.
    /// </summary>
    void Awake()
    {
        m_singlePanel.SetActive(false);
        m_confirmPanel.SetActive(false);
        m_scrollCursorObject.SetActive(false);
    }

    /// <summary>
    /// メッセージボックスダイアログを起動.
    /// </summary>
    /// <param name="message">通知したいメッセージ.</param>
    /// <param name="okCB">Ok押下時コールバック.</param>
    public void OpenMessageBoxDialog(string message, Action okCB)
    {
        // メッセージのセット.
        this.m_singleLabel.text = message;
        // コールバックのセット.
        this.m_okCB = okCB;

        // The panel is activated last, after its label and callback are set, so OKButtonCB always
        // finds the callback for the message being shown.
        this.m_singlePanel.SetActive(true);
    }

    /// <summary>
    /// ソロレイドボーナスポイント詳細情報ダイアログを起動.
    /// </summary>
    /// <param name="message">通知したいメッセージ.</param>
    /// <param name="okCB">Ok押下時コールバック.</param>
    public void OpenEventPointBoxDialog(string title, string message, object model, Action okCB)
    {
        // A null model returns before anything is changed, so no panel opens and any earlier
        // m_okCB stays in place.
        if (model == null) return;
        // 複匹ポイント時用.
        this.m_singleRaidPanel.SetActive(true);
        // タイトルのセット.
        lbRaidTitle.text = title;
        // メッセージのセット.
        lbRaidInfo.text = message;
        #region アイテムアイコンの読み込み
        // Every call adds a fresh icon instance under goRaidIconContainer.
        var _raidBonusItemIconObj = NGUITools.AddChild(goRaidIconContainer, pfRaidBonusIconView);
        var _raidBonusItemIconView = _raidBonusItemIconObj.GetComponent<Evmelio.View.RaidBonusItemIconView>();
        // The fixed depth of 110 is applied before UpdateView(model) fills the icon.
        _raidBonusItemIconView.depth = 110;
        _raidBonusItemIconView.makePixelPerfect = true;
        _raidBonusItemIconView.UpdateView(model);
        #endregion
        // コールバックのセット.
        this.m_okCB = okCB;
    }
    
    
    
    
    
/// <summary>
/// ソロレイドボーナスポイント「次の報酬」情報詳細情報ダイアログを起動.
/// </summary>
/// <param name="message">通知したいメッセージ.</param>
/// <param name="okCB">Ok押下時コールバック.</param>
public void OpenEventNextBonusBoxDialog(string title, string itemInfo, string message, string ptName, object model, Action okCB)
{
// コールバックのセット.
this.m_okCB = okCB;

// タイトルのセット.
lbRaidNextBonusTitle.text = title;
// ラベルセット.
var _lbRaidPointTitle = goRaidNextBonusPointGroup.transform.Find("lbRaidPointTitle").GetComponent<UILabel>();
// The point name from ptName is inserted into the fixed title text. The labels are located by
// child name, so a renamed child makes Find return null and the next call throws.
_lbRaidPointTitle.text = "次の" + ptName + "報酬";
var _lbRaidTotalPointTitle = goRaidNextBonusTotalPointGroup.transform.Find("lbRaidTotalPointTitle").GetComponent<UILabel>();
_lbRaidTotalPointTitle.text = ptName;

lbRaidNextItemInfo.text = itemInfo;

// メッセージのセット.
lbRaidNextBonusInfo.text = message;

// A null model still opens the panel but shows the "no item" label instead of adding an icon.
if (model == null)
{
    // レイドボーナスポイント情報がすべてもらわれていた場合: アイテムアイコンは表示しない & 「もらうアイテムはありません」と表示
    this.m_singleRaidNextBonusPanel.SetActive(true);
    lbRaidNextNoItem.gameObject.SetActive(true);
}
else
{
    // レイドボーナスポイント情報が取れる場合は通常表示
    this.m_singleRaidNextBonusPanel.SetActive(true);
    // This is the same icon setup as in OpenEventPointBoxDialog, placed in the next-bonus
    // container.
    var _raidBonusItemIconObj = NGUITools.AddChild(goRaidNextBonusIconContainer, pfRaidBonusIconView);
    var _raidBonusItemIconView = _raidBonusItemIconObj.GetComponent<Evmelio.View.RaidBonusItemIconView>();
    _raidBonusItemIconView.depth = 110;
    _raidBonusItemIconView.makePixelPerfect = true;
    _raidBonusItemIconView.UpdateView(model);
}
}
    
    
    

    /// <summary>
    /// メッセージボックスダイアログを起動.
    /// </summary>
    /// <param name="message">通知したいメッセージ.</param>
    /// <param name="okCB">Ok押下時コールバック.</param>
    /// <param name="cancerCB">Cancer押下時コールバック.</param>
    public void OpenMessageBoxDialog(string message, Action okCB, Action cancelCB)
    {
        // The name label is hidden because this overload has no name; the overload that takes
        // weaponName shows it again.
        m_weaponName.enabled = false;
        // メッセージのセット.
        this.m_confirmlabel.text = message;
        // コールバックのセット.
        this.m_okCB = okCB;
        this.m_cancelCB = cancelCB;
        
        m_confirmPanel.SetActive(true);
    }

    /// <summary>
    /// メッセージボックスダイアログを起動.
    /// </summary>
    /// <param name="message">通知したいメッセージ.</param>
    /// <param name="okCB">Ok押下時コールバック.</param>
    /// <param name="cancerCB">Cancer押下時コールバック.</param>
    public void OpenMessageBoxDialog(string weaponName,string message, Action okCB, Action cancelCB)
    {
        // The name label is re-enabled because the other confirm overloads disable it.
        m_weaponName.enabled = true;
        m_weaponName.text = weaponName;
        // メッセージのセット.
        this.m_confirmlabel.text = message;
        // コールバックのセット.
        this.m_okCB = okCB;
        this.m_cancelCB = cancelCB;

        m_confirmPanel.SetActive(true);
    }

    /// <summary>
    /// メッセージボックスダイアログを起動.
    /// </summary>
    /// <param name="message">通知したいメッセージ.</param>
    /// <param name="okCB">Ok押下時コールバック.</param>
    /// <param name="cancerCB">Cancer押下時コールバック.</param>
    public void OpenMessageBoxDialog(DialogItemObject[] itemObjects, Action<int> selectCB, Action cancelCB)
    {
        // Once m_selectCB is assigned, the next OK press reports the selected index through it
        // instead of calling m_okCB.
        m_selectCB = selectCB;
        m_cancelCB = cancelCB;

        m_weaponName.enabled = false;
        //カーソルOn.
        m_scrollCursorObject.SetActive(true);

        // The selection starts at the first item; until a drag finishes, OK reports index 0.
        m_itemIndex = 0;
        m_prevSpringPanelPosX = 0;
        // An empty array gives empty text and entry arrays; the loop then never runs, so
        // m_confirmlabel keeps its previous text.
        m_itemExplainText = new string[itemObjects.Length];

        // 説明文とアイテム画像を格納.
        foreach (Transform child in m_scrollGrid.transform) Destroy(child.gameObject);
        // Old grid children are queued for destruction just before this, so this array holds only
        // the entries created below.
        m_scrollItems = new GameObject[itemObjects.Length];

        // Inside the loop the label always shows item 0's text, because m_itemIndex stays 0 here;
        // for example, three items leave the label showing itemObjects[0].m_message.
        for (int i = 0; i < itemObjects.Length; i++)
        {
            // 説明文を格納.
            m_itemExplainText[i] = itemObjects[i].m_message;

            // ラベルセット.
            m_confirmlabel.text = m_itemExplainText[m_itemIndex];

            // Entries are added to the grid as children; entries from an earlier open are
            // removed before the loop.
            m_scrollItems[i] = (GameObject)Instantiate(m_scrollItemPrefab);
            // 子要素として認識させる.
            m_scrollItems[i].transform.parent = m_scrollGrid.transform;
            // The local position and scale are reset after reparenting so every entry starts at
            // the grid's origin at unit scale.
            m_scrollItems[i].transform.localPosition = Vector3.zero;
            m_scrollItems[i].transform.localScale = Vector3.one;

            m_scrollItems[i].GetComponent<UISprite>().spriteName = itemObjects[i].m_spriteName;
            // This index is what SetItemExplain later reads from the centered entry to pick the
            // text and the selection.
            m_scrollItems[i].GetComponent<UIDialogItemScript>().UniqueID = i;
        }

        // アイテムが1つのみの場合は選択表示を表示せず、ボタン選択もできなくする.
        if (itemObjects.Length <= 1)
        {
            // With zero or one item there is nothing to scroll through, so both arrows are hidden
            // and the loop below disables every entry collider.
            m_scrollArrowLeft.SetActive(false);
            m_scrollArrowRight.SetActive(false);
            for (int i = 0; i < itemObjects.Length; i++)
            {
                m_scrollItems[i].GetComponent<BoxCollider>().enabled = false;
            }
        }

        // The panel is shown only after the grid is filled.
        m_confirmPanel.SetActive(true);
    }

    /// <summary>
    /// OKボタン押下時用CB.
    /// </summary>
    public void OKButtonCB()
    {
        // サウンド Play用. 

        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // Both panels are hidden because the same OK handler serves the single-button box and the
        // confirm box.
        this.m_singlePanel.SetActive(false);
        // ダイアログ側でも選択したアイテムが何番目なのかを参照するために使用.

        m_scrollCursorObject.SetActive(false);
        m_confirmPanel.SetActive(false);

        // The select callback takes precedence. For example, after a picker opened and was dragged
        // to the third entry, OK calls m_selectCB(2) even if a later Open call set m_okCB.
        if (this.m_selectCB != null)
        {
            this.m_selectCB(m_itemIndex);
        }
        else if (this.m_okCB != null)
        {
            this.m_okCB();
        }
    }

    /// <summary>
    /// Hides the confirm panel and calls m_cancelCB if set. Unlike OKButtonCB, it leaves
    /// m_scrollCursorObject active.
    /// </summary>
    public void CancelButtonCB()
    {
        // サウンド Play用. 

        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        m_confirmPanel.SetActive(false);

        if (this.m_cancelCB != null)
        {
            this.m_cancelCB();
        }
    }

    /// <summary>
    /// Runs when a drag of the item scroll view finishes. It recenters the grid on its nearest
    /// child and takes that child's UniqueID as the new selection.
    /// </summary>
    void SetItemExplain()
    {
        UICenterOnChild centerOn = m_scrollGrid.GetComponent<UICenterOnChild>();
        // Recenter runs first so that centeredObject refers to the entry the grid has just snapped
        // to.
        centerOn.Recenter();

        var pos = m_itemScrollPanel.GetComponent<SpringPanel>();

        int textIndex = 0;
        if (pos.target.x > 0f)
        {
            if (((int)(pos.target.x + 10f) / (int)m_scrollGrid.GetComponent<UIGrid>().cellWidth % m_scrollGrid.transform.childCount) == 0)
            {
                textIndex = m_scrollGrid.transform.childCount - m_scrollGrid.transform.childCount;
            }
            else
            {
                textIndex = m_scrollGrid.transform.childCount - (Math.Abs((int)((pos.target.x + 10f) / m_scrollGrid.GetComponent<UIGrid>().cellWidth)) % m_scrollGrid.transform.childCount);
            }
        }
        else
        {
            textIndex = Math.Abs((int)(pos.target.x - 10f) / (int)m_scrollGrid.GetComponent<UIGrid>().cellWidth) % m_scrollGrid.transform.childCount;
        }
        if (textIndex != m_itemIndex)
        {
            bool study = false;
            if (m_prevSpringPanelPosX > pos.target.x)
            {
                study = true;
            }
            m_prevSpringPanelPosX = pos.target.x;
        }

        // 現在中央部分の画像を取得し、ユニークIDを求める.

        m_itemIndex = m_scrollGrid.GetComponent<UICenterOnChild>().centeredObject.GetComponent<UIDialogItemScript>().UniqueID;
        // The centered entry's UniqueID equals its creation index, so the label shows that item's
        // text; for example, centering the entry created at i = 1 shows m_itemExplainText[1].
        m_confirmlabel.text = m_itemExplainText[m_itemIndex];

        m_prevSpringPanelPosX = pos.target.x;
    }
}
