/*
 * Shows the outcome of a dock mix for either a unit or a pilot. Awake reads the mix response from
 * DockResponseManager, or from TutorialNewManager when that is null. It also reads the pre-mix
 * snapshot stored in ProvisionalData under ms_up_unit or pr_up_unit. MSSetting or PilotSetting
 * first fills the status window with the snapshot values and works out the exp-gauge and
 * limit-break ranges. Animator events then call the ShowLevelUp*, ShowLimitBreak* and *MotionEnd
 * methods, which move the gauge and overwrite labels with the post-mix values, colouring those
 * that went up. Update eases the slider toward its target each frame, and the button handlers
 * clear the response and load another scene.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Evmelio.Common;
using System.Reflection;
using Evmelio.Tutorial;
using Evmelio.Util;
using UnityEngine;

/// <summary>
/// Scene controller for the mix result screen. Awake sets the private fields from the response and
/// the snapshot, and the public animation-event methods read them later. Those methods therefore
/// depend on Awake having run and on the snapshot still being in ProvisionalData.
/// </summary>
public class MixResultManager : Evmelio.Dock.AbstractDockSceneController
{
	public GameObject root;

	private string						curUserUnitId;
	/// <summary>
	/// Set to the MS type when the response carries a unit, or to the pilot type when it carries a
	/// pilot. If it carries neither, the field keeps its default value.
	/// </summary>
	private DockConfig.MixType			mixType;
	/// <summary>
	/// The number of levels gained, from upper_level. ShowLimitBreak sends it to the Animator as
	/// levelUpCount.
	/// </summary>
	private int upperLevel;
	/// <summary>
	/// upper_limit from the response. A value above zero lets MSSetting and PilotSetting compute
	/// limitFrom, limitTo and upperLimitOverPart; otherwise all three stay 0.
	/// </summary>
	private int upperLimit;
	/// <summary>
	/// The count of limit-break steps to animate (limitTo minus limitFrom). It is sent to the
	/// Animator as limitBreakCount.
	/// </summary>
	private int upperLimitOverPart;
	/// <summary>
	/// A working copy of upperLevel that ShowLevelUpAnimationEnd counts down to drive the
	/// Animator's level-up loop.
	/// </summary>
	private int levelUpCount;
	private long yeenCost;

	public GameObject expPanel;

	public UISprite successRankSprite;

	public Animator levelupAnimator;

	public Animator limitoverAnimator;

	public GameObject levelUpObject;
	public GameObject limitBreakObject;
	public GameObject limitBreakObject_1;
	public GameObject limitBreakObject_2;
	public GameObject limitBreakObject_3;
	public GameObject limitBreakObject_4;

	public UISlider expSlider;

	public UILabel spendYeenCost;

	/// <summary>
	/// The slider fraction of the pre-mix exp (exp / 100). The gauge starts at this value.
	/// </summary>
	private float expFromValue;
	/// <summary>
	/// The value Update lerps the slider toward. It starts equal to expFromValue, so the gauge
	/// stays still until an animation event sets a new target.
	/// </summary>
	private float expToValue;
	/// <summary>
	/// The post-mix exp fraction. It is held back until ShowNoLevelUp or ShowLevelUpMaxToNow copies
	/// it into expToValue.
	/// </summary>
	private float expToTempValue;

	/// <summary>
	/// The Lerp factor used every frame. At 0.2 the slider covers 20% of the remaining distance per
	/// frame. When it is set from Time.deltaTime * 2 it uses the frame time of that one call; for
	/// example, about 0.033 at 60 fps.
	/// </summary>
	private float dTime;

	/// <summary>
	/// The first limit-over part to light in the exp panel: the snapshot's part, or 0 when
	/// max_level went up.
	/// </summary>
	private int limitFrom;
	/// <summary>
	/// The post-mix limit-over part. It is the upper bound of the icon loops in ShowLimitBreakUpper
	/// and LimitBreakMotionEnd.
	/// </summary>
	private int limitTo;

    [SerializeField]
    private GameObject remodelingLabel;
    [SerializeField]
    private PartsPanel[] remodelingPanel;
    [SerializeField]
    private SkillPanel[] _skillPanel;

    /// <summary>
    /// Used by LevelUpMotionEnd with the post-mix unit. sum2 below is used by MSSetting with the
    /// pre-mix snapshot, so the two results are kept apart.
    /// </summary>
    private RemodelingSumScript sum = new RemodelingSumScript();
    private RemodelingSumScript sum2= new RemodelingSumScript();
    private SkillTitleChange _skillTitleChange = new SkillTitleChange();

    #region virtual function

    /// <summary>
    /// HistoryPop runs before base.Awake so the back-button history is settled before the base
    /// controller starts. The method then reads the response, builds the status window and disables
    /// the back button.
    /// </summary>
    protected override void Awake()
    {
        //戻るボタン制御
        //history内の戻り先設定情報を昇格(遷移時に予約設定しておいたものを確定)
        //暫定対応：前画面の戻り先を保持しているpushを行っているが、その意図と異なるこの画面での戻りで実施しないといけない。暫定的にPopを実行する。
        SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();

        base.Awake();

        if (appMain.isStandAlone)
        {
            // Standalone runs have no server. They load a dummy mix response and a dummy
            // ms_up_unit snapshot, and set a large yeen balance, so that MSSetting and the yeen
            // label have data to read.
            TextAsset tmpTa = (TextAsset)Resources.Load("Dummy/Dock/dummy_mix_result_ms", typeof(TextAsset));

            DockResponseManager.mixResultResponse = MiniJSON.Json.Deserialize(tmpTa.text) as IDictionary;
            DockResponseManager.user = new Dictionary<string, long>();
            long tmpLong = 1000000000;
            // The value is stored as a long because the dock branch below unboxes user["yeen"]
            // with a (long) cast, which needs a boxed long.
            DockResponseManager.user["yeen"] = tmpLong;

            TextAsset tmpTa2 = (TextAsset)Resources.Load("Dummy/Dock/dummy_mix_result_ms_up_unit", typeof(TextAsset));
            // MSSetting, LevelUpMotionEnd and LimitBreakMotionEnd read this key, so it must be set
            // before the dock branch below runs.
            SingletonMonoBehaviour<ProvisionalData>.Instance.SetData(ProvisionalKeys.ms_up_unit.ToString(), MiniJSON.Json.Deserialize(tmpTa2.text) as IDictionary);
        }

        if (DockResponseManager.mixResultResponse != null)
        {
            var successRank = Convert.ToInt32(DockResponseManager.mixResultResponse["success_rank"]);
            var unit = DockResponseManager.mixResultResponse["unit"] as IDictionary;
            var pilot = DockResponseManager.mixResultResponse["pilot"] as IDictionary;

            // upper_level and upper_limit must be read before MSSetting or PilotSetting, because
            // the limit-range computation there checks upperLimit.
            upperLevel = Convert.ToInt32(DockResponseManager.mixResultResponse["upper_level"]);
            upperLimit = Convert.ToInt32(DockResponseManager.mixResultResponse["upper_limit"]);
            levelUpCount = upperLevel;
            // When the response has both a unit and a pilot, the unit wins and the pilot window
            // stays hidden.
            if (unit != null)
            {
                curUserUnitId = unit["user_unit_id"].ToString();
                mixType = DockConfig.MixType.MIX_TYPE_MS;

                root.transform.Find("StatusWindow").gameObject.SetActive(true);
                root.transform.Find("PilotStatusWindow").gameObject.SetActive(false);

                this.MSSetting(unit);
            }
            else if (pilot != null)
            {
                curUserUnitId = pilot["user_unit_id"].ToString();
                mixType = DockConfig.MixType.MIX_TYPE_PILOT;

                root.transform.Find("StatusWindow").gameObject.SetActive(false);
                root.transform.Find("PilotStatusWindow").gameObject.SetActive(true);

                this.PilotSetting(pilot);
            }

            // This runs after MSSetting or PilotSetting, because those set upperLimitOverPart,
            // which is passed here to the Animator.
            this.ShowLimitBreak();

            // The gauge starts at the pre-mix exp. Update then keeps it there, because expToValue
            // equals expFromValue until an animation event changes it.
            expSlider.value = expFromValue;

            // The AwakeResult scene reuses this controller without the success-rank label or the
            // yeen line.
            if (Application.loadedLevelName != "AwakeResult")
            {
                // Ranks 0 and 1 show the same sprite. Only rank 2 changes the sprite and also
                // shows the exp bonus text. Any other rank leaves the sprite as set in the scene.
                if (successRank == 1)
                {
                    //成功
                    successRankSprite.spriteName = "label_success";
                }
                else if (successRank == 2)
                {
                    //大成功
                    successRankSprite.spriteName = "label_success_big";
                    expPanel.transform.Find("ExpBonusText").gameObject.SetActive(true);
                }
                else if (successRank == 0)
                {
                    //雑魚
                    successRankSprite.spriteName = "label_success";
                }

                long yeen = (long)DockResponseManager.user["yeen"];
                // The balance is formatted with thousands separators inside an NGUI red colour
                // tag; for example, 1000000000 becomes 1,000,000,000.
                spendYeenCost.text = "資金 " + string.Format("[ff0000]{0:#,0}[-]", yeen);
            }
        }

        else if (TutorialNewManager.MixResultResponse != null)
        {
            // The tutorial branch repeats the dock branch on TutorialNewManager's response. It is
            // reached only when the dock response is null.
            IDictionary tempResultResponse = TutorialNewManager.MixResultResponse;

            var successRank = Convert.ToInt32(tempResultResponse["success_rank"]);
            var unit = tempResultResponse["unit"] as IDictionary;
            var pilot = tempResultResponse["pilot"] as IDictionary;

            upperLevel = Convert.ToInt32(tempResultResponse["upper_level"]);
            upperLimit = Convert.ToInt32(tempResultResponse["upper_limit"]);
            levelUpCount = upperLevel;
            if (unit != null)
            {
                curUserUnitId = unit["user_unit_id"].ToString();
                mixType = DockConfig.MixType.MIX_TYPE_MS;

                root.transform.Find("StatusWindow").gameObject.SetActive(true);
                root.transform.Find("PilotStatusWindow").gameObject.SetActive(false);

                this.MSSetting(unit);
            }
            else if (pilot != null)
            {
                curUserUnitId = pilot["user_unit_id"].ToString();
                mixType = DockConfig.MixType.MIX_TYPE_PILOT;

                root.transform.Find("StatusWindow").gameObject.SetActive(false);
                root.transform.Find("PilotStatusWindow").gameObject.SetActive(true);

                this.PilotSetting(pilot);
            }

            this.ShowLimitBreak();

            expSlider.value = expFromValue;

            if (Application.loadedLevelName != "AwakeResult")
            {
                if (successRank == 1)
                {
                    //成功
                    successRankSprite.spriteName = "label_success";
                }
                else if (successRank == 2)
                {
                    //大成功
                    successRankSprite.spriteName = "label_success_big";
                    expPanel.transform.Find("ExpBonusText").gameObject.SetActive(true);
                }
                else if (successRank == 0)
                {
                    //雑魚
                    successRankSprite.spriteName = "label_success";
                }

                // The tutorial flow reads no user balance, so the yeen line shows 0.
                int yeen = 0;
                spendYeenCost.text = "資金 " + string.Format("[ff0000]{0:#,0}[-]", yeen);
            }
        }

        // The back button is disabled for the whole result screen. Leaving the screen goes through
        // the button handlers below.
        Transform backBtnSprite = root.transform.Find("BackBtnPrefab/Sprite");
        UIButton uiButton = backBtnSprite.GetComponent<UIButton>();
        uiButton.isEnabled = false;
    }

    /// <summary>
    /// base.Update runs first; then the slider eases toward expToValue. For example, from 0.2
    /// toward 1.0 with dTime 0.2, the next frame gives 0.36.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        expSlider.value = Mathf.Lerp(expSlider.value, expToValue, dTime);
    }

    #endregion

    #region anim method

    /// <summary>
    /// Hands the Animator the level and limit-break counts. upperLimitOverPart is still 0 here when
    /// upper_limit was not positive.
    /// </summary>
    public void ShowLimitBreak()
    {
        Animator mainAnimator = root.GetComponent<Animator>();
        mainAnimator.SetInteger("levelUpCount", upperLevel);
        mainAnimator.SetInteger("limitBreakCount", upperLimitOverPart);
    }

    /// <summary>
    /// Resets all four exp-panel limit icons, then lights them cumulatively for each part from
    /// limitFrom to limitTo and activates that part's effect object. For example, limitFrom 1 and
    /// limitTo 3 lights icons 1 to 3 and activates objects 1, 2 and 3. A value of 0, or one above
    /// 4, matches no branch.
    /// </summary>
    public void ShowLimitBreakUpper()
    {
        // 各リミット上限を表す画像を変更
        expPanel.transform.Find("LimitBreak/limit1").GetComponent<UISprite>().spriteName = "ico_limit_none";
        expPanel.transform.Find("LimitBreak/limit2").GetComponent<UISprite>().spriteName = "ico_limit_none";
        expPanel.transform.Find("LimitBreak/limit3").GetComponent<UISprite>().spriteName = "ico_limit_none";
        expPanel.transform.Find("LimitBreak/limit4").GetComponent<UISprite>().spriteName = "ico_limit_none";

        for (int i = limitFrom; i <= limitTo; i++)
        {
            if (i == 1)
            {
                expPanel.transform.Find("LimitBreak/limit1").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                limitBreakObject_1.SetActive(true);
            }
            if (i == 2)
            {
                expPanel.transform.Find("LimitBreak/limit1").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                expPanel.transform.Find("LimitBreak/limit2").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                limitBreakObject_2.SetActive(true);
            }
            if (i == 3)
            {
                expPanel.transform.Find("LimitBreak/limit1").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                expPanel.transform.Find("LimitBreak/limit2").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                expPanel.transform.Find("LimitBreak/limit3").GetComponent<UISprite>().spriteName = "ico_limit_v3";
                limitBreakObject_3.SetActive(true);
            }
            if (i == 4)
            {
                expPanel.transform.Find("LimitBreak/limit1").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                expPanel.transform.Find("LimitBreak/limit2").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                expPanel.transform.Find("LimitBreak/limit3").GetComponent<UISprite>().spriteName = "ico_limit_v3";
                expPanel.transform.Find("LimitBreak/limit4").GetComponent<UISprite>().spriteName = "ico_limit_v4";
                limitBreakObject_4.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Called when the limit-break animation ends. It resends levelUpCount so the Animator moves on
    /// to the level-up part only if at least one level was gained.
    /// </summary>
    public void ShowLimitBreakAnimationEnd()
    {
        if (levelUpCount >= 1)
        {
            Animator mainAnimator = root.GetComponent<Animator>();
            mainAnimator.SetInteger("levelUpCount", levelUpCount);
        }
    }

    public void ShowLevelUpAnimationEnd()
    {
        Debug.Log("ShowLevelUpAnimationEnd !!");
        // Called once per finished level-up cycle; the Animator is told each count down to 0, which
        // ends the loop.
        levelUpCount--;

        // With upper_level 2 the Animator first gets 2, then 1 and 0 from two calls. A third call
        // drops the counter to -1 and sends nothing.
        if (levelUpCount >= 0)
        {
            Animator mainAnimator = root.GetComponent<Animator>();
            mainAnimator.SetInteger("levelUpCount", levelUpCount);
        }
    }

    /// <summary>
    /// Used when the gauge must end at the post-mix exp without a full fill. If the post-mix
    /// fraction is below the start (for example 0.8 to 0.3), the slider first jumps to 0 and then
    /// fills to 0.3.
    /// </summary>
    public void ShowNoLevelUp()
    {
        expToValue = expToTempValue;

        if (expFromValue > expToValue)
            SetGaugeFrom(0.0f);
        else
            SetGaugeFrom(expFromValue);
        SetGaugeTo(expToValue);

        dTime = Time.deltaTime * 2.0f;
    }

    /// <summary>
    /// The first step of a level-up: the gauge fills from the pre-mix exp to full at a fixed rate
    /// of 0.2 per frame.
    /// </summary>
    public void ShowLevelUpNowToMax()
    {
        SetGaugeFrom(expFromValue);
        SetGaugeTo(1.0f);

        dTime = 0.2f;
    }

    /// <summary>
    /// An intermediate level: the gauge jumps to empty and fills to full again.
    /// </summary>
    public void ShowLevelUpMaxToMax()
    {
        SetGaugeFrom(0.0f);
        SetGaugeTo(1.0f);
        dTime = 0.2f;
    }

    /// <summary>
    /// The last step of a level-up: from empty up to the post-mix exp, at a rate based on the frame
    /// time.
    /// </summary>
    public void ShowLevelUpMaxToNow()
    {
        expToValue = expToTempValue;

        SetGaugeFrom(0.0f);
        SetGaugeTo(expToValue);

        dTime = Time.deltaTime * 2.0f;
    }

    /// <summary>
    /// Moves the slider at once. Update starts easing from this point on the next frame.
    /// </summary>
    public void SetGaugeFrom(float expFrom)
    {
        expSlider.value = expFrom;
    }

    /// <summary>
    /// Sets only the target; the visible movement happens in Update.
    /// </summary>
    public void SetGaugeTo(float expTo)
    {
        expToValue = expTo;
    }

    /// <summary>
    /// The final limit icons and effect objects are applied at once, because the skipped animation
    /// would not reach the events that set them.
    /// </summary>
    public void SkipMixResultAnimation()
    {
        ShowLimitBreakUpper();
        Animator mainAnimator = root.GetComponent<Animator>();
        mainAnimator.SetBool("skipAnimation", true);
    }

    /// <summary>
    /// Called when the limit-break motion ends. It uses the dock response if present, or else the
    /// tutorial response. If max_level rose above the snapshot, the level line is coloured and
    /// shows the new cap. All four status-window limit icons are then reset and re-lit from 1 to
    /// limitTo.
    /// </summary>
    public void LimitBreakMotionEnd()
    {
        IDictionary unit = (DockResponseManager.mixResultResponse != null) ? DockResponseManager.mixResultResponse["unit"] as IDictionary : TutorialNewManager.MixResultResponse["unit"] as IDictionary;
        IDictionary pilot = (DockResponseManager.mixResultResponse != null) ? DockResponseManager.mixResultResponse["pilot"] as IDictionary : TutorialNewManager.MixResultResponse["pilot"] as IDictionary;
        // リミット計算
        if (unit != null)
        {
            IDictionary upUnit = SingletonMonoBehaviour<ProvisionalData>.Instance.GetData(ProvisionalKeys.ms_up_unit.ToString()) as IDictionary;
            // In the unit case the level shown is still the snapshot's level. LevelUpMotionEnd
            // replaces it with the post-mix level.
            if (int.Parse(unit["max_level"].ToString()) > int.Parse(upUnit["max_level"].ToString()))
            {
                root.transform.Find("StatusWindow/Level").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", upUnit["level"]) + "/" + string.Format("{0}", unit["max_level"]);
            }

            root.transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_none";
            root.transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_none";
            root.transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
            root.transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
            // limitTo is set only when upper_limit was positive. Otherwise it stays 0, the loop
            // does not run and all four icons stay at none.
            for (int i = 1; i <= limitTo; i++)
            {
                if (i == 1)
                {
                    root.transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                }
                if (i == 2)
                {
                    root.transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                }
                if (i == 3)
                {
                    root.transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
                }
                if (i == 4)
                {
                    root.transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_v4";
                }
            }
        }
        if (pilot != null)
        {
            IDictionary upPilot = SingletonMonoBehaviour<ProvisionalData>.Instance.GetData(ProvisionalKeys.pr_up_unit.ToString()) as IDictionary;
            if (int.Parse(pilot["max_level"].ToString()) > int.Parse(upPilot["max_level"].ToString()))
            {
                root.transform.Find("PilotStatusWindow/Level").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", pilot["level"]) + "/" + string.Format("{0}", pilot["max_level"]);
            }

            root.transform.Find("PilotStatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_none";
            root.transform.Find("PilotStatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_none";
            root.transform.Find("PilotStatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
            root.transform.Find("PilotStatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
            for (int i = 1; i <= limitTo; i++)
            {
                if (i == 1)
                {
                    root.transform.Find("PilotStatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                }
                if (i == 2)
                {
                    root.transform.Find("PilotStatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                }
                if (i == 3)
                {
                    root.transform.Find("PilotStatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
                }
                if (i == 4)
                {
                    root.transform.Find("PilotStatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_v4";
                }
            }
        }
    }

    /// <summary>
    /// Called when the level-up motion ends. It writes the post-mix values over the snapshot values
    /// that MSSetting or PilotSetting put up, and colours in NGUI cyan the ones that rose compared
    /// with the snapshot.
    /// </summary>
    public void LevelUpMotionEnd()
    {
        IDictionary unit = (DockResponseManager.mixResultResponse != null) ? DockResponseManager.mixResultResponse["unit"] as IDictionary : TutorialNewManager.MixResultResponse["unit"] as IDictionary;
        IDictionary pilot = (DockResponseManager.mixResultResponse != null) ? DockResponseManager.mixResultResponse["pilot"] as IDictionary : TutorialNewManager.MixResultResponse["pilot"] as IDictionary;
        if (unit != null)
        {
            IDictionary upUnit = SingletonMonoBehaviour<ProvisionalData>.Instance.GetData(ProvisionalKeys.ms_up_unit.ToString()) as IDictionary;

            // Exp runs from 0 to 100 per level. For example, exp 35 gives 65 to the next level and
            // a bar at 0.35.
            int nextExp = 100 - int.Parse(unit["exp"].ToString());
            int currentExp = int.Parse(unit["exp"].ToString());
            // A level gain colours both the level line and the next-level value. An exp gain
            // without a level gain colours only the next-level value. Otherwise the plain value is
            // written.
            if (int.Parse(unit["level"].ToString()) > int.Parse(upUnit["level"].ToString()))
            {
                root.transform.Find("StatusWindow/Level").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", unit["level"]) + "/" + string.Format("{0}", unit["max_level"]);
                root.transform.Find("StatusWindow/NextLevel").GetComponent<UILabel>().text = "[00ffff]" + nextExp.ToString();
            }
            else if (int.Parse(unit["exp"].ToString()) > int.Parse(upUnit["exp"].ToString()))
            {
                root.transform.Find("StatusWindow/NextLevel").GetComponent<UILabel>().text = "[00ffff]" + nextExp.ToString();
            }
            else
            {
                root.transform.Find("StatusWindow/NextLevel").GetComponent<UILabel>().text = nextExp.ToString();
            }
            root.transform.Find("StatusWindow/NextLevelBar").GetComponent<UISlider>().value = (float)currentExp / 100;


            // The remodeling sum is recalculated from the post-mix unit with the same label and
            // panels that MSSetting used with the snapshot.
            sum.remodelingSum(unit, remodelingLabel, remodelingPanel);
            int _attack = int.Parse(unit["ms_attack"].ToString()) + sum.remodeling_attack;
            int _defense = int.Parse(unit["ms_defense"].ToString()) + sum.remodeling_defense;
            int _allCost = int.Parse(unit["ms_cost"].ToString()) + sum.remodeling_cost;
            // Each stat label is overwritten only when the post-mix value is higher. Otherwise it
            // keeps the text that MSSetting wrote from the snapshot.
            if (int.Parse(unit["ms_attack"].ToString()) > int.Parse(upUnit["ms_attack"].ToString()))
            {
                root.transform.Find("StatusWindow/Attack").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", unit["ms_attack"]);
            }
            if (int.Parse(unit["ms_defense"].ToString()) > int.Parse(upUnit["ms_defense"].ToString()))
            {
                root.transform.Find("StatusWindow/Defense").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", unit["ms_defense"]);
            }
            if (int.Parse(unit["ms_cost"].ToString()) > int.Parse(upUnit["ms_cost"].ToString()))
            {
                root.transform.Find("StatusWindow/TotalCost").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", unit["ms_cost"]);
            }
            // Movement is compared as a float, so fractional values are ordered correctly.
            if (float.Parse(unit["movement"].ToString()) > float.Parse(upUnit["movement"].ToString()))
            {
                root.transform.Find("StatusWindow/Movement").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", unit["movement"]);
            }
            // Speed is optional. It is compared only when both the post-mix unit and the snapshot
            // have it.
            if (unit.Contains("speed") && upUnit.Contains("speed"))
            {
                if (int.Parse(unit["speed"].ToString()) > int.Parse(upUnit["speed"].ToString()))
                {
                    root.transform.Find("StatusWindow/Speed").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", unit["speed"]);
                }
            }
        }
        if (pilot != null)
        {
            IDictionary upPilot = SingletonMonoBehaviour<ProvisionalData>.Instance.GetData(ProvisionalKeys.pr_up_unit.ToString()) as IDictionary;

            int nextExp = 100 - int.Parse(pilot["exp"].ToString());
            int currentExp = int.Parse(pilot["exp"].ToString());
            if (int.Parse(pilot["level"].ToString()) > int.Parse(upPilot["level"].ToString()))
            {
                root.transform.Find("PilotStatusWindow/Level").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", pilot["level"]) + "/" + string.Format("{0}", pilot["max_level"]);
                root.transform.Find("PilotStatusWindow/NextLevel").GetComponent<UILabel>().text = "[00ffff]" + nextExp.ToString();
            }
            else if (int.Parse(pilot["exp"].ToString()) > int.Parse(upPilot["exp"].ToString()))
            {
                root.transform.Find("PilotStatusWindow/NextLevel").GetComponent<UILabel>().text = "[00ffff]" + nextExp.ToString();
            }
            else
            {
                root.transform.Find("PilotStatusWindow/NextLevel").GetComponent<UILabel>().text = nextExp.ToString();
            }
            root.transform.Find("PilotStatusWindow/NextLevelBar").GetComponent<UISlider>().value = (float)currentExp / 100;

            // Pilot attack and defense are compared as floats and shown with a percent sign, as
            // PilotSetting shows them.
            if (float.Parse(pilot["attack"].ToString()) > float.Parse(upPilot["attack"].ToString()))
            {
                root.transform.Find("PilotStatusWindow/Attack").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", pilot["attack"]) + "%";
            }
            if (float.Parse(pilot["defense"].ToString()) > float.Parse(upPilot["defense"].ToString()))
            {
                root.transform.Find("PilotStatusWindow/Defense").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", pilot["defense"]) + "%";
            }
            if (int.Parse(pilot["total_cost"].ToString()) > int.Parse(upPilot["total_cost"].ToString()))
            {
                root.transform.Find("PilotStatusWindow/TotalCost").GetComponent<UILabel>().text = "[00ffff]" + string.Format("{0}", pilot["total_cost"]);
            }
        }
    }

    #endregion

    /// <summary>
    /// Removes both pre-mix snapshots from ProvisionalData. MSSetting, PilotSetting and both
    /// motion-end handlers read these snapshots.
    /// </summary>
    public void RemoveUnitData()
    {
        SingletonMonoBehaviour<ProvisionalData>.Instance.RemoveData(ProvisionalKeys.ms_up_unit.ToString());
        SingletonMonoBehaviour<ProvisionalData>.Instance.RemoveData(ProvisionalKeys.pr_up_unit.ToString());
    }

    /// <summary>
    /// Leaves the awakening result. The dock response and the stored unit id are cleared only when
    /// a dock response exists, so a tutorial response is left in place.
    /// </summary>
    public void OnAwakReturn()
    {
        // ボタン 音再生
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        if (DockResponseManager.mixResultResponse != null)
        {
            DockResponseManager.mixResultResponse = null;
            PlayerPrefs.DeleteKey("dock_user_unit_id");
        }

        //戻るボタン制御
        SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();

        // A missing key reads as "none". Any value other than MSAwakeList returns to MSList.
        string awakeFrom = PlayerPrefs.GetString("awake_from", "none");
        if (awakeFrom == "MSAwakeList")
        {
            LoadTargetControl.LoadTarget("unity:MSAwakeList", false, true, true);
        }
        else
        {
            LoadTargetControl.LoadTarget("unity:MSList", false, true, true);
        }
    }

    /// <summary>
    /// Returns to the mix base-selection list after clearing the dock response and the stored unit
    /// id.
    /// </summary>
    public void OnBaseSelectBtnClick()
    {
        // ボタン 音再生
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        if (DockResponseManager.mixResultResponse != null)
        {
            DockResponseManager.mixResultResponse = null;
            PlayerPrefs.DeleteKey("dock_user_unit_id");
        }

        //戻るボタン制御
        SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();
        LoadTargetControl.LoadTarget(
            "unity:DockMSMixList",
            false,
            true,
            true
            );
    }

    /// <summary>
    /// Goes back to material selection for the same unit or pilot. With no dock response, as in the
    /// tutorial, only the sound plays.
    /// </summary>
    public void OnMaterialSelectBtnClick()
    {
        // ボタン 音再生
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        if (DockResponseManager.mixResultResponse != null)
        {
            var unit = DockResponseManager.mixResultResponse["unit"] as IDictionary;
            var pilot = DockResponseManager.mixResultResponse["pilot"] as IDictionary;
            if (unit != null)
            {
                // The unit id is saved under dock_user_unit_id so the mix scene can reopen the
                // same unit.
                PlayerPrefs.SetString("dock_user_unit_id", unit["user_unit_id"].ToString());
                LoadTargetControl.LoadTarget(
                    "unity:DockMSMix",
                    false,
                    true,
                    true
                    );
            }
            else if (pilot != null)
            {
                PlayerPrefs.SetString("dock_user_unit_id", pilot["user_unit_id"].ToString());
                LoadTargetControl.LoadTarget(
                    "unity:DockPRMix",
                    false,
                    true,
                    true
                    );
            }

            // The response is cleared only after its unit or pilot has been read and the load
            // requested.
            DockResponseManager.mixResultResponse = null;
        }
    }

    //「続ける」ボタン処理
    public void OnContinueWithTutorial()
    {
        // ボタン 音再生
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // チュートリアルへ通知
        TutorialNewManager.CallOnFinishedDockTutorial();
    }

    /// <summary>
    /// Fills the MS status window with the pre-mix snapshot, but takes the name, rarity, type and
    /// skills from the post-mix unit. It also sets the limit range and exp fractions that the
    /// animation events use later. The post-mix stats are shown afterwards by LevelUpMotionEnd.
    /// </summary>
    private void MSSetting(IDictionary unit)
    {
        IDictionary upUnit = SingletonMonoBehaviour<ProvisionalData>.Instance.GetData(ProvisionalKeys.ms_up_unit.ToString()) as IDictionary;

        // The range runs from the snapshot's limit-over part to the new part. If max_level went
        // up, it restarts at 0. For example, parts 1 to 2 with max_level unchanged gives limitFrom
        // 1 and a count of 1; if max_level went up, it gives 0 to 2 and a count of 2.
        if (upperLimit > 0)
        {
            limitFrom = Convert.ToInt32(upUnit["limitover_part"]);
            limitTo = Convert.ToInt32(unit["limitover_part"]);
            if (Convert.ToInt32(unit["max_level"]) > Convert.ToInt32(upUnit["max_level"]))
            {
                limitFrom = 0;
                limitTo = Convert.ToInt32(unit["limitover_part"]);
            }

            upperLimitOverPart = limitTo - limitFrom;
        }

        // DockImage receives only unit_id, under the MS target, to draw the unit image into
        // MSFrame.
        IDictionary jsonData = new Dictionary<string, object>();
        jsonData.Add("unit_id", unit["unit_id"]);


        // Exp is stored as 0 to 100 and is divided into a slider fraction; for example, exp 40
        // becomes 0.4.
        expFromValue = Convert.ToInt32(upUnit["exp"]) / 100.0f;
        expToValue = Convert.ToInt32(upUnit["exp"]) / 100.0f;
        expToTempValue = Convert.ToInt32(unit["exp"]) / 100.0f;

        var UIOwnerGO = root.transform.Find("StatusWindow/MSFrame").transform.gameObject;
        var dockImageManager = GameObject.Find("DockImageManager").GetComponent<DockImage>();
        dockImageManager.SetDataFromJson(jsonData, UIOwnerGO, DockImage.For.MS);
        root.transform.Find("StatusWindow/Name").GetComponent<UILabel>().text = unit["ms_name"].ToString();
        root.transform.Find("StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());
        root.transform.Find("StatusWindow/MSFrame/Type").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());

        int nextExp = 100 - int.Parse(upUnit["exp"].ToString());
        int currentExp = int.Parse(upUnit["exp"].ToString());
        root.transform.Find("StatusWindow/Level").GetComponent<UILabel>().text = string.Format("{0}", upUnit["level"]) + "/" + string.Format("{0}", upUnit["max_level"]);
        root.transform.Find("StatusWindow/NextLevel").GetComponent<UILabel>().text = nextExp.ToString();
        root.transform.Find("StatusWindow/NextLevelBar").GetComponent<UISlider>().value = (float)currentExp / 100;

        // The status-window limit icons are lit cumulatively up to the snapshot's part. The loop
        // below does the same for the exp panel, so both start in the pre-mix state.
        if (int.Parse(upUnit["limitover_part"].ToString()) >= 1)
        {
            root.transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
        }
        if (int.Parse(upUnit["limitover_part"].ToString()) >= 2)
        {
            root.transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";

        }
        if (int.Parse(upUnit["limitover_part"].ToString()) >= 3)
        {
            root.transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
        }
        if (int.Parse(upUnit["limitover_part"].ToString()) >= 4)
        {

            root.transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_v4";

        }

        for (int i = 1; i <= int.Parse(upUnit["limitover_part"].ToString()); i++)
        {
            if (i == 1)
            {
                expPanel.transform.Find("LimitBreak/limit1").GetComponent<UISprite>().spriteName = "ico_limit_v1";
            }
            if (i == 2)
            {
                expPanel.transform.Find("LimitBreak/limit2").GetComponent<UISprite>().spriteName = "ico_limit_v2";
            }
            if (i == 3)
            {
                expPanel.transform.Find("LimitBreak/limit3").GetComponent<UISprite>().spriteName = "ico_limit_v3";
            }
            if (i == 4)
            {
                expPanel.transform.Find("LimitBreak/limit4").GetComponent<UISprite>().spriteName = "ico_limit_v4";
            }
        }

        // The remodeling sum runs here for the pre-mix snapshot, before the snapshot stats are
        // written.
        sum2.remodelingSum(upUnit, remodelingLabel, remodelingPanel);
        root.transform.Find("StatusWindow/Attack").GetComponent<UILabel>().text = string.Format("{0}", upUnit["ms_attack"]);
        root.transform.Find("StatusWindow/Defense").GetComponent<UILabel>().text = string.Format("{0}", upUnit["ms_defense"]);

        // Field type 0 activates both field sprites and keeps their scene sprite names. Types 1
        // and 2 activate only the first sprite, with the ground or space icon. Any other value
        // leaves both as in the scene.
        switch (unit["field_type"].ToString())
        {
            case "0":
                root.transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
                root.transform.Find("StatusWindow/FieldType/type2/Sprite").gameObject.SetActive(true);
                break;
            case "1":
                root.transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
                root.transform.Find("StatusWindow/FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_ground";
                break;
            case "2":
                root.transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
                root.transform.Find("StatusWindow/FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_space";
                break;
        }

        // max_skill and awake_count default to 0 when absent. TitleChange returns one skill type
        // per slot, which the typed-skill search below uses.
        IList skills = unit["skills"] as IList;
        var unitMaxSkill = unit.Contains("max_skill") ? unit.GetInt("max_skill") : 0;
        int unitAwakeCount = 0;
        if(unit.Contains("awake_count")){
            unitAwakeCount = int.Parse(unit["awake_count"].ToString());
        }
        List<int> skillTypeList = _skillTitleChange.TitleChange(unitMaxSkill, unitAwakeCount, _skillPanel);
        // When fewer skills than slots exist, the loop body runs once, for i equal to
        // unitMaxSkill. That activates the last slot panel and writes the open-slot text, which
        // differs in the AwakeResult scene.
        if(skills.Count < unitMaxSkill)
        {
            for (int i = unitMaxSkill; i <= unitMaxSkill; i++)
            {
                var slotNo = i;
                var scslotPanel = root.transform.Find("StatusWindow/SkillPanel" + string.Format("{0}", i));
                scslotPanel.gameObject.SetActive(true);
                string skillSlotInfo                = Application.loadedLevelName == "AwakeResult" ? "[00ffff]スキル枠開放" : "-";
                GAWUtils.SetSkillSlotOpenInfo(scslotPanel, skillSlotInfo);
            }
        }
        if (skills.Count > 0)
        {
            // j is the panel number for the current skill. untypedJ is the next panel for skills
            // placed in order.
            int j = 1;
            int untypedJ = 1;
            for (int i = 0; i < skills.Count; i++)
            {
                j = untypedJ;
                //mix結果で、skillsの配列が変更されていまうため、一時書き換え
                IDictionary skillParam = null;
                // A skill entry may be a dictionary or a plain object. An object is turned into a
                // dictionary of its public instance property names and values, so the key lookups
                // below work on both.
                if (skills[i] is IDictionary)
                {
                    skillParam = skills[i] as IDictionary;
                }
                else
                {
                    skillParam = skills[i].GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).ToDictionary(prop => prop.Name, prop => prop.GetValue(skills[i], null));
                }

                // A skill with a non-zero skill_type goes to the first slot whose type matches,
                // and that slot is marked -1 so that a second skill of the same type takes the
                // next match. For example, with types [2,1,1], a type-1 skill gets panel 2 and the
                // list becomes [2,-1,1]; a second type-1 skill gets panel 3.
                if (skillParam.Contains("skill_type") && skillParam["skill_type"] != null && int.Parse(skillParam["skill_type"].ToString()) != 0)
                {
                    j = 1;
                    for (var _index = 0; _index < unitMaxSkill; _index++)
                    {
                        if (skillTypeList[j - 1] == int.Parse(skillParam["skill_type"].ToString()))
                        {
                            skillTypeList[j - 1] = -1;
                            break;
                        }
                        j++;
                    }
                }

                var skillPanel = root.transform.Find("StatusWindow/SkillPanel" + string.Format("{0}", j));
                skillPanel.gameObject.SetActive(true);
                string skillStr = skillParam["name"].ToString() + "Lv" + skillParam["level"].ToString();

                // In the awakening result, the first awakening adds a level-cap note to every
                // skill label.
                if (Application.loadedLevelName == "AwakeResult" && unitAwakeCount == 1)
                {
                    skillStr = skillStr + " [00ffff]Lv上限+5";
                }
                skillPanel.Find("Skill").GetComponent<UILabel>().text = skillStr;
                IList upSkills = upUnit["skills"] as IList;

                // A skill level's threshold is level squared times 10, plus 1. For example, level
                // 3 gives 91; with exp 40, the next-level value is 51 and the bar is at 40/91,
                // about 0.44.
                if (skillParam.Contains("exp") && skillParam["exp"] != null)
                {
                    //Lvゲージ
                    double skillCurrentExp = Math.Pow(int.Parse(skillParam["level"].ToString()), 2) * 10 + 1;
                    double _nextExp = skillCurrentExp - int.Parse(skillParam["exp"].ToString());
                    int nowExp = int.Parse(skillParam["exp"].ToString());

                    skillPanel.Find("NextLevel").GetComponent<UILabel>().text = _nextExp.ToString();
                    skillPanel.Find("SkillNextLevelBar").GetComponent<UISlider>().value = (float)nowExp / (float)skillCurrentExp;
                    _skillTitleChange.SkillNextLvSetActive(_skillPanel, j, true);

                    // Matching is by skill name. A changed level recolours the label, and a
                    // next-level value that differs from the snapshot's recolours that value.
                    foreach (IDictionary upSkill in upSkills)
                    {
                        if (skillParam["name"].ToString().Equals(upSkill["name"].ToString()))
                        {
                            if (!skillParam["level"].ToString().Equals(upSkill["level"].ToString()))
                            {
                                skillPanel.Find("Skill").GetComponent<UILabel>().text = "[00ffff]" + skillParam["name"].ToString() + " Lv" + skillParam["level"].ToString();
                            }

                            //Lvゲージ
                            double _nextExpUP = Math.Pow(int.Parse(upSkill["level"].ToString()), 2) * 10 + 1;
                            double currentExpUP = _nextExpUP - int.Parse(upSkill["exp"].ToString());
                            
                            if (_nextExp != currentExpUP)
                            {
                                skillPanel.Find("NextLevel").GetComponent<UILabel>().text = "[00ffff]" + _nextExp.ToString();
                            }

                        }
                    }
                }
                // A skill at an index the snapshot's list does not reach counts as new, so its
                // whole label is coloured.
                if (i >= upSkills.Count)
                {
                    UILabel _label = skillPanel.Find("Skill").GetComponent<UILabel>();
                    _label.text = "[00ffff]" + _label.text;
                }

                // Only skills with no skill_type key move untypedJ forward. A skill whose
                // skill_type is present but 0 or null does not, so the next skill lands on the
                // same panel.
                if (!skillParam.Contains("skill_type"))
                {
                    untypedJ++;
                }
            }
        }

        // Speed is written only when the snapshot has it, which matches the check in
        // LevelUpMotionEnd.
        if (upUnit.Contains("speed"))
        {
            root.transform.Find("StatusWindow/Speed").GetComponent<UILabel>().text = string.Format("{0}", upUnit["speed"]);
        }

        // Cost and movement come from the snapshot like the other stats. LevelUpMotionEnd replaces
        // them if they rose.
        root.transform.Find("StatusWindow/TotalCost").GetComponent<UILabel>().text = string.Format("{0}", upUnit["ms_cost"]);

        root.transform.Find("StatusWindow/Movement").GetComponent<UILabel>().text = string.Format("{0}", upUnit["movement"]);
    }

    /// <summary>
    /// The pilot version of MSSetting, using the pr_up_unit snapshot and the pilot window. Skills
    /// go into up to three fixed panels in list order. Panels beyond max_skill are hidden, and
    /// skills after the third are ignored.
    /// </summary>
    private void PilotSetting(IDictionary unit)
    {
        IDictionary upPilot = SingletonMonoBehaviour<ProvisionalData>.Instance.GetData(ProvisionalKeys.pr_up_unit.ToString()) as IDictionary;

        // The same limit-range rule as in MSSetting: from the snapshot's part to the new part, or
        // from 0 when max_level rose.
        if (upperLimit > 0)
        {
            limitFrom = Convert.ToInt32(upPilot["limitover_part"]);
            limitTo = Convert.ToInt32(unit["limitover_part"]);
            if (Convert.ToInt32(unit["max_level"]) > Convert.ToInt32(upPilot["max_level"]))
            {
                limitFrom = 0;
                limitTo = Convert.ToInt32(unit["limitover_part"]);
            }

            upperLimitOverPart = limitTo - limitFrom;
        }

        IDictionary jsonData = new Dictionary<string, object>();
        // The image is requested by pilot_id, whose value comes from the pilot's unit_id field.
        jsonData.Add("pilot_id", unit["unit_id"]);

        expFromValue = Convert.ToInt32(upPilot["exp"]) / 100.0f;
        expToValue = Convert.ToInt32(upPilot["exp"]) / 100.0f;
        expToTempValue = Convert.ToInt32(unit["exp"]) / 100.0f;

        var UIOwnerGO = root.transform.Find("PilotStatusWindow/MSFrame").transform.gameObject;
        var dockImageManager = GameObject.Find("DockImageManager").GetComponent<DockImage>();
        dockImageManager.SetDataFromJson(jsonData, UIOwnerGO, DockImage.For.PILOT);
        root.transform.Find("PilotStatusWindow/Name").GetComponent<UILabel>().text = unit["pilot_name"].ToString();
        root.transform.Find("PilotStatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());

        int nextExp = 100 - int.Parse(upPilot["exp"].ToString());
        int currentExp = int.Parse(upPilot["exp"].ToString());
        root.transform.Find("PilotStatusWindow/Level").GetComponent<UILabel>().text = string.Format("{0}", upPilot["level"]) + "/" + string.Format("{0}", upPilot["max_level"]);
        root.transform.Find("PilotStatusWindow/NextLevel").GetComponent<UILabel>().text = nextExp.ToString();
        root.transform.Find("PilotStatusWindow/NextLevelBar").GetComponent<UISlider>().value = (float)currentExp / 100;

        if (int.Parse(upPilot["limitover_part"].ToString()) >= 1)
        {
            root.transform.Find("PilotStatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
        }
        if (int.Parse(upPilot["limitover_part"].ToString()) >= 2)
        {
            root.transform.Find("PilotStatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
        }
        if (int.Parse(upPilot["limitover_part"].ToString()) >= 3)
        {
            root.transform.Find("PilotStatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
        }
        if (int.Parse(upPilot["limitover_part"].ToString()) >= 4)
        {
            root.transform.Find("PilotStatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_v4";
        }

        for (int i = 1; i <= int.Parse(upPilot["limitover_part"].ToString()); i++)
        {
            if (i == 1)
            {
                expPanel.transform.Find("LimitBreak/limit1").GetComponent<UISprite>().spriteName = "ico_limit_v1";
            }
            if (i == 2)
            {
                expPanel.transform.Find("LimitBreak/limit2").GetComponent<UISprite>().spriteName = "ico_limit_v2";
            }
            if (i == 3)
            {
                expPanel.transform.Find("LimitBreak/limit3").GetComponent<UISprite>().spriteName = "ico_limit_v3";
            }
            if (i == 4)
            {
                expPanel.transform.Find("LimitBreak/limit4").GetComponent<UISprite>().spriteName = "ico_limit_v4";
            }
        }

        root.transform.Find("PilotStatusWindow/Attack").GetComponent<UILabel>().text = string.Format("{0}", upPilot["attack"]) + "%";
        root.transform.Find("PilotStatusWindow/Defense").GetComponent<UILabel>().text = string.Format("{0}", upPilot["defense"]) + "%";
        int _maxSkill = int.Parse(unit["max_skill"].ToString());
        Transform skillPanel1 = root.transform.Find("PilotStatusWindow").Find("SkillPanel1");
        Transform skillPanel2 = root.transform.Find("PilotStatusWindow").Find("SkillPanel2");
        Transform skillPanel3 = root.transform.Find("PilotStatusWindow").Find("SkillPanel3");
        bool oneFlag = _maxSkill >= 1 ? true : false;
        bool twoFlag = _maxSkill >= 2 ? true : false;
        bool threeFlag = _maxSkill >= 3 ? true : false;
        // Each panel is reset to "-" with its exp gauge hidden. SetSkillPanel later fills and
        // reveals panels that receive a skill with exp.
        skillPanel1.Find("Skill").GetComponent<UILabel>().text = "-";
        skillPanel2.Find("Skill").GetComponent<UILabel>().text = "-";
        skillPanel3.Find("Skill").GetComponent<UILabel>().text = "-";

        skillPanel1.Find("nextleveltext")                       .gameObject.SetActive(false);
        skillPanel1.Find("SkillNextLevelBar")                   .gameObject.SetActive(false);
        skillPanel1.Find("NextLevel")                           .gameObject.SetActive(false);
        skillPanel2.Find("nextleveltext")                       .gameObject.SetActive(false);
        skillPanel2.Find("SkillNextLevelBar")                   .gameObject.SetActive(false);
        skillPanel2.Find("NextLevel")                           .gameObject.SetActive(false);
        skillPanel3.Find("nextleveltext")                       .gameObject.SetActive(false);
        skillPanel3.Find("SkillNextLevelBar")                   .gameObject.SetActive(false);
        skillPanel3.Find("NextLevel")                           .gameObject.SetActive(false);
        
        // A panel is shown when max_skill reaches its number; for example, max_skill 2 shows
        // panels 1 and 2 and hides panel 3.
        skillPanel1.gameObject.SetActive(oneFlag);
        skillPanel2.gameObject.SetActive(twoFlag);
        skillPanel3.gameObject.SetActive(threeFlag);
        IList skills = unit["skills"] as IList;
        if (skills.Count > 0)
        {
            int i = 0;
            // Unlike in MSSetting, entries are cast straight to IDictionary by the foreach, with
            // no reflection fallback.
            foreach (IDictionary skill in skills)
            {
                if (i == 0)
                {
                    SetSkillPanel(skillPanel1, skill, upPilot);
                }
                else if (i == 1)
                {
                    SetSkillPanel(skillPanel2, skill, upPilot);
                }
                else if (i == 2)
                {
                    SetSkillPanel(skillPanel3, skill, upPilot);
                }
                i++;
            }
        }
        root.transform.Find("PilotStatusWindow/TotalCost").GetComponent<UILabel>().text = string.Format("{0}", upPilot["total_cost"]);
    }

    /// <summary>
    /// The label starts coloured and loses the colour only when a snapshot skill with the same name
    /// has the same level, so a skill missing from the snapshot stays coloured. The next-level
    /// value is coloured unless it equals the snapshot's value. A skill with null exp keeps its
    /// gauge hidden and shows only the coloured name.
    /// </summary>
    private void SetSkillPanel(Transform skillPanel, IDictionary skill, IDictionary up_unit)
    {
        string skillStr = "[00ffff]" + skill["name"].ToString() + " Lv" + skill["level"].ToString();
        if (skill["exp"] != null)
        {
            skillPanel.Find("nextleveltext"                         ).gameObject.SetActive(true);
            skillPanel.Find("SkillNextLevelBar"                     ).gameObject.SetActive(true);
            skillPanel.Find("NextLevel"                             ).gameObject.SetActive(true);
            // The threshold uses the same level-squared rule as MSSetting; for example, level 2
            // with exp 15 gives 41, a next value of 26 and a bar at about 0.37.
            double skillCurrentExp = Math.Pow(int.Parse(skill["level"].ToString()), 2) * 10 + 1;
            double _nextExp = skillCurrentExp - int.Parse(skill["exp"].ToString());
            int nowExp = int.Parse(skill["exp"].ToString());
            string skillNextLv = "[00ffff]" + _nextExp.ToString();
            skillPanel.Find("SkillNextLevelBar").GetComponent<UISlider>().value = (float)(nowExp / skillCurrentExp);
            IList upSkills = up_unit["skills"] as IList;


            foreach (IDictionary upSkill in upSkills)
            {
                if (skill["name"].ToString().Equals(upSkill["name"].ToString()))
                {
                    if (skill["level"].ToString().Equals(upSkill["level"].ToString()))
                    {
                        skillStr = skill["name"].ToString() + " Lv" + skill["level"].ToString();
                    }
                    double skillCurrentExpUP = Math.Pow(int.Parse(upSkill["level"].ToString()), 2) * 10 + 1;
                    double _nextExpUP = skillCurrentExpUP - int.Parse(upSkill["exp"].ToString());
                    if (_nextExp == _nextExpUP)
                    {
                        skillNextLv = _nextExp.ToString();
                    }
                }
            }
            skillPanel.Find("NextLevel").GetComponent<UILabel>().text = skillNextLv;
        }
        skillPanel.Find("Skill").GetComponent<UILabel>().text = skillStr;

    }

    //戻るボタン押下時処理
    public void OnPressedBackButton()
    {
        //戻る処理停止
        SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();

        //戻り先の画面をstackから除去
        SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
    }

    //各種メニューダイアログが表示されていたら消す
    public void OnPressedCommonMenuButton()
    {
        //レベルアップ成長枠表示中なら消す
        if (expPanel.gameObject.activeSelf)
        {
            // The exp panel also contains the limit-break icons that ShowLimitBreakUpper updates,
            // so they are hidden with it.
            expPanel.gameObject.SetActive(false);
        }
    }
}
