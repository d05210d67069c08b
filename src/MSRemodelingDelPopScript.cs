/*
 * Shows a popup that removes one remodeling part from the unit chosen in the dock, at the cost of
 * one removal item. Start plays the open animation, then fills the labels from DockResponseManager
 * data for the unit whose user_unit_id matches the id stored in PlayerPrefs. The unit's parts go
 * into a popup list, with their types and item ids in parallel lists. ChgPartsExplan finds the
 * selected part by name, stores its index in count and shows the stats after removal. The confirm
 * button posts the entries at that index to the server, and the response handler shows an error or
 * a result popup and destroys the popup object.
 */
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Util;
using MiniJSON;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MSRemodelingDelPopScript : MonoBehaviour
{
    [SerializeField]
    private ResultPopup resultPopPrefab;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private UILabel checkText;

    [SerializeField]
    private UILabel msName;//機体名
    [SerializeField]
    private GameObject msFrame;//機体フレーム
    [SerializeField]
    private UILabel msLevel;//レベル
    [SerializeField]
    private UILabel msNextLevel;//次のレベルまで
    [SerializeField]
    private UISlider msNextLevelSlider;//レベル表示スライダー
    [SerializeField]
    private UISprite[] msLimitSprites;
    [SerializeField]
    private UISprite msRarity;//レアリティ
    [SerializeField]
    private UISprite msRangeType;//射程
    [SerializeField]
    private UILabel msTotalAttack;//全体攻撃
    [SerializeField]
    private UILabel msDetailedAttack;//攻撃の詳しい説明
    [SerializeField]
    private UILabel msTotalDefence;//全体防御
    [SerializeField]
    private UILabel msDetailedDefence;//防御の詳しい説明
    [SerializeField]
    private UILabel msSpeed;//移動速度
    [SerializeField]
    private UILabel msMovement;//移動可能距離
    [SerializeField]
    private UISprite[] msFieldTypes;//地形適正
    [SerializeField]
    private UILabel msTotalCost;//コスト
    [SerializeField]
    private UIPopupList msPartsPopupList;
    [SerializeField] private UILabel currentSelectedPartsName;
    [SerializeField] private UILabel currentSelectedPartsDescription;
    [SerializeField]
    private UIButton confirmButton;
    [SerializeField]
    private UIButton cancelButton;
    /// <summary>
    /// Serialized, but InitializeUI always overwrites it from the PlayerPrefs key
    /// "dock_user_unit_id", which defaults to "0".
    /// </summary>
    [SerializeField]
    string user_unit_id;

    /// <summary>
    /// Number of removal items held; the delete request is only sent when this is at least 1.
    /// </summary>
    int deleteMSRemodelingItemCount;

    bool isShowing;
    string currentSelectedSkillSlot;
    IList units;
    IList remodelingParts;
    /// <summary>
    /// Format with {0} as the current item count and {1} as the count after removal; used only when
    /// RemodelingParts is null, otherwise the prefix is replaced by the server's item name.
    /// </summary>
    readonly string itemMessage = "改造パーツ削除{0}→[FF0000]{1}[-]";
    readonly string deleteItemNotEnoughMessage = "[FF0000]アイテムを所持していません[-]";
    const string deleteFailureMessage = "改造パーツ削除アイテムを持っていません。\n改造パーツ削除に失敗しました。";

    int selectList;
    /// <summary>
    /// Becomes true once at least one part has been listed; ChgPartsExplan does nothing while it is
    /// false.
    /// </summary>
    bool isDefaultPartsSelected;

    /// <summary>
    /// item_type and item_id are filled in the same order as remodelingParts and the popup list, so
    /// one index selects matching entries in all three.
    /// </summary>
    List<int> item_type = new List<int>();
    List<int> item_id = new List<int>();


    IDictionary currentSelectedMS;//現在選択されている機体
    /// <summary>
    /// Index of the selected part in remodelingParts, set by ChgPartsExplan and read when the
    /// request is built and when the reply arrives; 0 matches the first part, which is shown as
    /// selected by default.
    /// </summary>
    int count = 0;

    //色
    private const string colorRed = "[FF0000]";
    private const string colorWhite = "[FFFFFF]";

    public GameObject _popup;

    public GameObject _delPopupPrefab;

    RemodelingSumScript sum = new RemodelingSumScript();

    public GameObject _detailPopPanel;

    public DockImage _dockImageManager;

    void Start()
    {
        OpenDialogWithAnimation();
        InitializeUI();
    }

    void InitializeUI()
    {
        isDefaultPartsSelected = false;

        count = 0;
        units = DockResponseManager.units;
        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
        currentSelectedMS = null;
        // Takes the first unit whose user_unit_id, as a string, equals the stored id.
        foreach (IDictionary dic in units)
        {
            if (dic["user_unit_id"].ToString() == user_unit_id)
            {
                currentSelectedMS = dic;
                break;
            }
        }

        // Without RemodelingParts no removal item is counted, so the button below stays disabled.
        deleteMSRemodelingItemCount = DockResponseManager.RemodelingParts != null ? Int32.Parse(DockResponseManager.RemodelingParts["delete_item_count"].ToString()) : 0;
        var message = itemMessage;
        if (DockResponseManager.RemodelingParts != null)
        {
            var deleteItemName = DockResponseManager.RemodelingParts["delete_item_name"].ToString();
            message = deleteItemName + "{0}→[FF0000]{1}[-]";
        }
        // With 3 items this shows the item name, then "3→" and a red "2".
        checkText.text = string.Format(message, deleteMSRemodelingItemCount, deleteMSRemodelingItemCount - 1);
        // With no items, the count text is replaced by the warning and confirming is disabled.
        if (deleteMSRemodelingItemCount < 1)
        {
            checkText.text = this.deleteItemNotEnoughMessage;
            this.confirmButton.isEnabled = false;
        }
        msName.text = currentSelectedMS["ms_name"].ToString();

        // attack_priority "10" selects the leader frame sprite before the image manager receives
        // the unit id.
        if (currentSelectedMS["attack_priority"].ToString() == "10")
        {
            msFrame.GetComponent<UISprite>().spriteName = "frm_unitleader_sht";
        }
        IDictionary frameData = new Dictionary<string, System.Object> { { "unit_id", currentSelectedMS["unit_id"] } };
        _dockImageManager.SetDataFromJson(frameData, msFrame, DockImage.For.MS);

        msRarity.spriteName = ImageUtil.GetSpriteNameByRarity(GAWUtils.GetInt(currentSelectedMS, "rarity"));
        msRangeType.spriteName = ImageUtil.GetSpriteNameByRangeType(GAWUtils.GetInt(currentSelectedMS, "ms_type"));

        msLevel.text = currentSelectedMS["level"] + "/" + currentSelectedMS["max_level"];
        // exp is read as a percentage of the level: exp 30 gives 70 as the amount left and a
        // slider value of 0.3.
        int afterExp = 100 - Int32.Parse(currentSelectedMS["exp"].ToString());
        int beforeExp = Int32.Parse(currentSelectedMS["exp"].ToString());
        msNextLevel.text = afterExp.ToString();
        msNextLevelSlider.value = beforeExp / 100f;


        //リミテッドオーバー
        int limitover_part = Int32.Parse(currentSelectedMS["limitover_part"].ToString());
        // Each sprite up to limitover_part shows its numbered icon; for example, a value of 2 with
        // three sprites gives ico_limit_v1, ico_limit_v2 and ico_limit_none.
        for (int i = 0; i < msLimitSprites.Length; i++)
        {
            msLimitSprites[i].gameObject.SetActive(true);
            msLimitSprites[i].spriteName = limitover_part >= i + 1 ? "ico_limit_v" + (i + 1) : "ico_limit_none";
        }

        sum.remodelingSum(currentSelectedMS, null, null);
        remodelingParts = currentSelectedMS["remodeling_parts"] as IList;
        isDefaultPartsSelected = false;
        // The first part's name becomes the selected label; every part is added to the popup list,
        // and its type and item_id are parsed into the parallel lists.
        foreach (IDictionary dic in remodelingParts)
        {
            if (!isDefaultPartsSelected)
            {
                currentSelectedPartsName.text = dic["name"].ToString();
                isDefaultPartsSelected = true;
            }
            this.msPartsPopupList.items.Add(dic["name"].ToString());
            item_type.Add(Int32.Parse(dic["type"].ToString()));
            item_id.Add(Int32.Parse(dic["item_id"].ToString()));
        }
        // A unit with no parts cannot confirm a removal.
        if (!isDefaultPartsSelected)
        {
            this.confirmButton.isEnabled = false;
        }
        msSpeed.text = currentSelectedMS["speed"].ToString();
        msMovement.text = currentSelectedMS["movement"].ToString();

        // Field type "0" shows both icons with their existing sprites; any other value shows only
        // the first icon, with the field sprite name plus "_s".
        if (currentSelectedMS["field_type"].ToString() == "0")
        {
            msFieldTypes[0].gameObject.SetActive(true);
            msFieldTypes[1].gameObject.SetActive(true);
        }
        else
        {
            msFieldTypes[0].gameObject.SetActive(true);
            msFieldTypes[0].spriteName = ImageUtil.GetSpriteNameByFieldType(currentSelectedMS["field_type"].ToString()) + "_s";
        }
    }

    /// <summary>
    /// Walks remodelingParts, counting the index until a part's name equals the selected label. It
    /// then shows each stat as the current value followed by the value minus that part's bonus, in
    /// red: ms_attack 500 with up_base_attack 40 shows "500-&gt;" and a red "460". Cost and defense
    /// use up_cost and up_base_defense the same way.
    /// </summary>
    public void ChgPartsExplan()
    {   
        if (!isDefaultPartsSelected) return;
        count = 0;
        foreach (IDictionary dic in remodelingParts)
        {
            if (dic["name"].ToString() == currentSelectedPartsName.text)
            {
                if (deleteMSRemodelingItemCount < 1)
                {
                    this.confirmButton.isEnabled = false;
                }
                this.msTotalAttack.text = currentSelectedMS["ms_attack"].ToString() +
                    "->[FF0000]" +
                    (Int32.Parse(currentSelectedMS["ms_attack"].ToString()) -
                    Int32.Parse(dic["up_base_attack"].ToString())).ToString();
                this.msTotalDefence.text = currentSelectedMS["ms_defense"].ToString() +
                    "->[FF0000]" +
                    (Int32.Parse(currentSelectedMS["ms_defense"].ToString()) -
                    Int32.Parse(dic["up_base_defense"].ToString())).ToString();
                this.msTotalCost.text = currentSelectedMS["ms_cost"].ToString() +
                    "->[FF0000]" +
                    (Int32.Parse(currentSelectedMS["ms_cost"].ToString()) -
                    Int32.Parse(dic["up_cost"].ToString())).ToString();
                break;
            }
            count++;
        }
    }

    /// <summary>
    /// Opens or closes the popup depending on isShowing.
    /// </summary>
    public void Toggle()
    {
        if (!isShowing)
        {
            OpenDialogWithAnimation();
        }
        else
        {
            CloseDialogWithAnimation();
        }
    }

    void OpenDialogWithAnimation()
    {
        // Brings the popup back to the origin; cancel moves it to x 1000 to take it off view.
        _popup.transform.localPosition = new Vector3(0f, 0f, 0f); //機体ポップアップオープン用
        animator.SetTrigger("start");
        isShowing = true;
    }

    void CloseDialogWithAnimation()
    {
        animator.SetTrigger("close");
        isShowing = false;
    }

    public void OnCancelButtonPressed()
    {
        SoundManager.Instance.LoadAndPlayUISE(
            SoundDiv.SE_CLOSE_POPUP.GetSoundName(),
            AudioClipLoader.Instance);
        // The detail panel is reactivated before the removal popup object is moved away and
        // destroyed.
        _detailPopPanel.SetActive(true);

        _popup.transform.localPosition = new Vector3(1000f, 0f, 0f);   //ポップアップ削除

        Destroy(_delPopupPrefab);

    }

    public void OnPressedDesitionBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(
            SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
            AudioClipLoader.Instance);
        // The same check that disables the button at setup, repeated here before any request is
        // built.
        if (deleteMSRemodelingItemCount < 1)
        {
            return;
        }
        string url = "/api/unit/deleteRemodelingParts";
        ServerRequestJson request = ServerRequest.NewJsonRequest(
            GameConfig.ServerDomain + url,
            ResponseType.Text);
        request.SuccessRequestEvent += OnDeletePartsRequestSucceeded;
        request.FailRequestEvent += OnDeletePartsRequestFailed;

        // The part is identified by the type and item id stored at index count, together with the
        // unit id as a string.
        var body = new Dictionary<string, object> {
                {"user_unit_id",user_unit_id},
                {"type",item_type[count]},
                {"item_id",item_id[count]},
            };

        string jsonString = Json.Serialize(body);
        WWWForm bodyForm = new WWWForm();
        // The server expects a nonce field and the JSON body in a form field named "input".
        bodyForm.AddField("post_nonce", ApiManager.Nonce);
        bodyForm.AddField("input", jsonString);
        StartCoroutine(request.Request(bodyForm));
    }

    void OnDeletePartsRequestSucceeded(ServerRequestJson req, IDictionary jsonResponse)
    {

        // Replaces the shared m_response with a new one that holds only the error read from
        // req.Error; error_code is unboxed as long because MiniJSON parses integers as long.
        DockResponseManager.m_response = new DockResponse();
        DockResponseManager.m_response.error = new Error();

        IDictionary error = req.Error;
        DockResponseManager.m_response.error.error_code = (int)((long)error["error_code"]);
        DockResponseManager.m_response.error.error_message = (string)error["error_message"];

        Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);

        // An error is reported only when the code is non-zero and the message is non-empty; any
        // other combination goes to the success branch.
        if (DockResponseManager.m_response.error.error_code != 0 &&
               DockResponseManager.m_response.error.error_message != string.Empty)
        {
            SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(
                DockResponseManager.m_response.error.error_code,
                DockResponseManager.m_response.error.error_message);

            // Code 300 also shows a failure popup and destroys the removal popup; other error
            // codes leave it open.
            if (DockResponseManager.m_response.error.error_code == 300)
            {
                var popUp = Instantiate(resultPopPrefab);
                popUp.checkText.text = deleteFailureMessage;

                Destroy(_delPopupPrefab);

            }
        }
        else
        {
            var popUp = Instantiate(resultPopPrefab);

            IDictionary dic = remodelingParts[count] as IDictionary;
            var itemName = dic["name"].ToString();
            var deleteItemName = DockResponseManager.RemodelingParts["delete_item_name"].ToString();
            // The remaining count is worked out locally as the count read at setup minus one, not
            // taken from the response.
            popUp.checkText.text = itemName + "を削除しました。\n" + deleteItemName + "[ff0000]" + (deleteMSRemodelingItemCount - 1).ToString();

            Destroy(_delPopupPrefab);
        }
    }

    /// <summary>
    /// A failed request shows the generic request-failed error and leaves the popup open.
    /// </summary>
    public void OnDeletePartsRequestFailed(IServerRequest loginRequest, string reason)
    {
        SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
    }
}
