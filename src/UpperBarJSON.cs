/*
 * Drives the header bar that shows the player's name, level, energy, attack, defense, experience,
 * companions, currency and BP. The values live only as text in UI labels. The loaders (Awake from
 * OverallData, Start from the cached User.Index response, Create, SetDataFromJson and SetData)
 * fill those labels and compute EnergyPercentage and ExpPercentage, and Update copies both ratios
 * into the two sliders each frame. One static instance, set in Awake and by ReinstateInstance,
 * backs the static helpers SetVisible and LoadNextScene. The remaining methods switch scenes, swap
 * back-button handlers, toggle headers, and play BGM or loading screens.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Api.Common;

public class UpperBarJSON : MonoBehaviour
{
    /// <summary>
    /// Static, so the value is shared by every bar and outlives any one of them; it starts as null.
    /// </summary>
    public static string Nonce
    {
        get { return m_postNonce; }
        set { m_postNonce = value; }
    }

    //--------------------------------------------------
    public UpperBarResponse m_response;        //!< 使わなくていいかも
	private static String m_postNonce = null;
    /// <summary>
    /// Set by SetBackToHome and SetBackToTitleSelect; LoadNextScene calls it once and then clears
    /// it.
    /// </summary>
    public System.Action m_prevBackCB;         //!< クリック時に固有で呼ぶデリゲート
    public GameObject m_nowLoadingPrefab;      //!< ローディング表示
    public UIButton back_button;
    public UIButton reloadBtn;					//!< リロードボタン
    private GameObject m_nowLoadingObject;      //!< ロード中に出す回るアレ
    private GameObject m_clearCameraObject;		//!< クリアするカメラ
    //--------------------------------------------------

    //--------------------------------------------------
	//-------label-------
	public UILabel name;            //!<名前
	public UILabel level;           //!<レベル
	public UILabel energy;          //!<体力
	public UILabel energy_max;      //!<最大体力
	public UILabel attack_energy;   //!<攻撃力
	public UILabel attack_energy_max;  //!<最大攻撃力
	public UILabel defense_energy;     //!<防御力
	public UILabel defense_energy_max; //!<最大ぼうぎょ力
	public UILabel exp;                //!<経験値
	public UILabel next_level_exp;     //!<次のレベル
	public UILabel friend;             //!<仲間
	public UILabel friend_max;         //!<仲間枠最大
	public UILabel yeen;               //!<エリーン
	public UILabel bp;                 //!<BP
    //--------------------------------
	public DegreeView degreeView;      //!<たてよこ
	public NoticeMessageManager noticeMessage; //!<たまに出るお知らせ
    //----app-------
	public GameObject EnergyBar;       //!<体力ゲージ
	public GameObject ExpBar;          //!<経験値ゲージ
	public GameObject goEnergyGroup;   //!<体力ヘッダー
	public GameObject goBpGroup;       //!<BPヘッダー
	public GameObject goEventGroup;    //!<イベントヘッダー
	public UIButton eventTopButton;    //!<イベントトップボタン

    //-----webView-----
    public bool webViewMode;           //!<webview用仕様
    //--------------------------------------------------
	private float m_bgmVolume;
    private float m_deltaTime;
    /// <summary>
    /// Fade time passed to every LoadAndPlayBGM call in this class.
    /// </summary>
    private float m_bgmFadeTime = 1f;        //!< BGMフェードについて
    //--------------------------------------------------
    protected NativePreferences preferences;
    protected string bgmSettingKey = "checkbox_bgm"; //!< BGMのボリュームキーstring
    //--------------------------------------------------

    private static UpperBarJSON m_instance = null;    //!< アプリ内唯一。UpperBarJSONだよ
	/// <summary>
	/// Ratio of current to max energy, written by the loaders and CurrentEnergy; Update copies it
	/// into the slider. 30 of 60 gives 0.5.
	/// </summary>
	private float EnergyPercentage;					//!< 体力バーの長さ
	private float ExpPercentage;						//!< 経験値バーの長さ
    //--------------------------------------------------
	private UISlider _energyBarSlider;
	private UISlider _expBarSlider;

	// 潜在能力奥義振り分け可能ポイント
	public int param_point	= 0;
    
    /// <summary>
    /// Property form of param_point, which the loaders fill; a failed parse in SetDataFromJson
    /// leaves int.MaxValue here.
    /// </summary>
    public int paramPoint
    {
    	get { return param_point; }
    	set { param_point = value; }
    }
    /// <summary>
    /// Records which of the two bars IsResult last showed, so repeated calls with the same value do
    /// nothing.
    /// </summary>
    private bool isResult = false;
	//--------------------------------------------------

	public int energyMax
	{
		// The numbers live only as label text, so the getter parses it and throws FormatException
		// if the text is not an integer. The setter writes the same text to both the current and
		// max labels, so setting the max also fills current energy, and EnergyPercentage is left
		// unchanged.
		get{ return int.Parse( energy_max.text ); }
		set{ energy_label = energy_max_label = value.ToString(); }
	}
	
	public int attackEnergyMax
	{
		get{ return int.Parse( attack_energy_max.text ); }
		set{ attack_energy_label = attack_energy_max_label = value.ToString(); }
	}

	public int defenseEnergyMax
	{
		get{ return int.Parse( defense_energy_max.text ); }
		set{ defense_energy_label = defense_energy_max_label = value.ToString(); }
	}

	//--------------------------------------------------
	//ラベルでのスクリプト定義
    //--------------------------------------------------
    private string name_label
    {
        set { name.text = value; }
    }
    //--------------------------------------------
    private string level_label
    {
        set { level.text = value; }
    }
    //--------------------------------------------
    private string energy_label
    {
        get{ return energy.text; }
        set { energy.text = value; }
    }
    //--------------------------------------------
    private string energy_max_label
    {
        get{ return energy_max.text; }
        set { energy_max.text = value; }
    }
    //--------------------------------------------
    private string attack_energy_label
    {
        set { attack_energy.text = value; }
    }
    //--------------------------------------------
    private string attack_energy_max_label
    {
        get{ return attack_energy_max.text; }
        set { attack_energy_max.text = value; }
    }
    //--------------------------------------------
    private string defense_energy_label
    {
        set { defense_energy.text = value; }
    }
    //--------------------------------------------
    private string defense_energy_max_label
    {
        get{ return defense_energy_max.text; }
        set { defense_energy_max.text = value; }
    }
    //--------------------------------------------
    private string exp_label
    {
        set { exp.text = value; }
    }
    //--------------------------------------------
    private string next_level_exp_label
    {
        set { next_level_exp.text = value; }
    }
    //--------------------------------------------
    private string friend_label
    {
        set { friend.text = value; }
    }
    //--------------------------------------------
    private string friend_max_label
    {
        set { friend_max.text = value; }
    }
    //--------------------------------------------
    private string yeen_label
    {
        get{ return yeen.text; }
        set { yeen.text = value; }
    }
    //--------------------------------------------------

    #region UpperBarJSONのすご～く外に対してpublic

    //--------------------------------------------------
    public static UpperBarJSON GetInstance()
    {
        return m_instance;
    }
    //--------------------------------------------------
    public virtual int CurrentEnergy
    {
        set
        {
            energy_label = value.ToString();
            // Recomputes the bar ratio from both labels after writing. For example, 30 against a
            // max label of "60" gives 0.5; a max of 0 is a float division by zero, giving infinity
            // or NaN rather than an exception.
            EnergyPercentage = (float)int.Parse(energy_label) / (float)int.Parse(energy_max_label);
        }
        get
        {
            return int.Parse(energy_label);
        }
    }
    //--------------------------------------------
    public int CurrentAttackEnergy
    {
        set
        {
            // Attack and defense have labels only; no bar follows them.
            attack_energy_label = value.ToString();
        }
    }

    public int CurrentDefenseEnergy
    {
        set
        {
            defense_energy_label = value.ToString();
        }
    }

    /// <summary>
    /// BP, kept in its label like the other values.
    /// </summary>
    public int Bp
    {
        get { return int.Parse(bp.text); }
        set { bp.text = value.ToString(); }
    }

    /// <summary>
    /// Stored for other code; nothing in this class reads them. The title index starts at -1.
    /// </summary>
    public int m_SelectTitle { get; set; } = -1;
    public int m_SelectMission { get; set; }

    #endregion

    /// <summary>
    /// 更新チェック用のミッション番号
    /// </summary>
    private int[] m_NewMissionNum;

    #region VoidMethod
    /// <summary>
    /// UpperBarJSON 生成時
    /// </summary>
    void Awake()
    {
        // Every new bar takes over the static instance, so the last one awakened wins until
        // ReinstateInstance is called. Awake runs before Start's checkBarSlider, so the user data
        // loaded here only sets the ratios, and Update moves the sliders later.
        m_instance = this;
        if (m_clearCameraObject == null)
        {
            // The clear camera is created once per bar and destroyed in OnDestroy.
            m_clearCameraObject = Instantiate(Resources.Load("Prefabs/Mission/ClearCameraPrefab")) as GameObject;
        }

        preferences = SingletonMonoBehaviour<NativePreferences>.Instance;

        IDictionary dataDiction = SingletonMonoBehaviour<OverallData>.Instance.GetData() as IDictionary;
        // The user entry is read only when OverallData holds a dictionary that has a user key.
        if (dataDiction != null)
        {
            if (dataDiction.Contains("user") == true)
            {
                SetDataFromJson(dataDiction["user"] as IDictionary);
            }
        }
        //----戻るボタンのボタン設定----
        SingletonMonoBehaviour<BackButtonController>.Instance.CheckIfBackButtonIsVaild();
    }

    /// <summary>
    /// UpperBarJSON 起動時
    /// </summary>
	void Start()
	{
		// Must run before SetData, which writes to the sliders directly. In webViewMode the cached
		// User.Index response is not loaded.
		checkBarSlider();
        if (!webViewMode)
        {
            Evmelio.Api.User.Index index = ApiManager.GetResponse<Evmelio.Api.User.Index>();
            SetData(index);
        }
	}

    /// <summary>
    /// The bars follow the current energy and experience every frame, so CurrentEnergy and
    /// AddLevel show at once.
    /// </summary>
    public virtual void Update()
    {
        // Create and SetDataFromJson skip their work in webViewMode, so there the bars show
        // whatever CurrentEnergy or AddLevel last computed, 0 by default. Both bar objects must be
        // assigned, because a missing one leaves its slider field null.
        _energyBarSlider.value = EnergyPercentage;
        _expBarSlider.value = ExpPercentage;
    }

    /// <summary>
    /// バースライダーを読み込むぶんの場所
    /// </summary>
	private void checkBarSlider()
	{
		GameObject EnergyLoadBar	= EnergyBar;
		GameObject ExpLoadBar		= ExpBar;

        if (EnergyLoadBar != null)
        {
            _energyBarSlider = EnergyLoadBar.GetComponent<UISlider>();
        }

        if (ExpLoadBar != null)
        {
            _expBarSlider = ExpLoadBar.GetComponent<UISlider>();
        }
    }

    /// <summary>
    /// UpperBarJSONを立ち上げる時に、パーツを生成する
    /// </summary>
    /// <param name="up_bar"></param>
	public void Create(UpperBarResponse up_bar)
	{
        // Does nothing in webViewMode. The ratios come from the integers cast to float: energy 30
        // with max 60 gives 0.5, and exp 150 of 300 gives 0.5. BP is not written here.
        if(!webViewMode)
        {
            name_label = up_bar.name;
            level_label = up_bar.level.ToString();
            energy_label = up_bar.energy.ToString();
            energy_max_label = up_bar.energy_max.ToString();
            attack_energy_label = up_bar.attack_energy.ToString();
            attack_energy_max_label = up_bar.attack_energy_max.ToString();
            defense_energy_label = up_bar.defense_energy.ToString();
            defense_energy_max_label = up_bar.defense_energy_max.ToString();
            exp_label = up_bar.exp.ToString();
            next_level_exp_label = up_bar.next_level_exp.ToString();
            friend_label = up_bar.friend.ToString();
            friend_max_label = up_bar.friend_max.ToString();
            yeen_label = up_bar.yeen.ToString();
            param_point = up_bar.param_point;

            EnergyPercentage = (float)up_bar.energy / (float)up_bar.energy_max;
            // A next_level_exp of 0 is a float division by zero, giving infinity or NaN, not an
            // exception.
            ExpPercentage = (float)up_bar.exp / (float)up_bar.next_level_exp;

            // 構成部分
            if (degreeView != null)
            {
                degreeView.SetDataFromJson(up_bar);
            }
        }
    }

    /// <summary>
    /// APIのユーザー情報からパーツを生成する (isMission: the callers' flag; the bar shows the same either way)
    /// </summary>
    public void Create(GameUser user, bool isMission = false)
    {
        // Copies the user into an UpperBarResponse and reuses the other overload. BP is written
        // afterwards, so it is set even in webViewMode, when everything else is skipped.
        UpperBarResponse up_bar = new UpperBarResponse();
        up_bar.name = user.name;
        up_bar.level = user.level;
        up_bar.energy = user.energy;
        up_bar.energy_max = user.energy_max;
        up_bar.attack_energy = user.attack_energy;
        up_bar.attack_energy_max = user.attack_energy_max;
        up_bar.defense_energy = user.defense_energy;
        up_bar.defense_energy_max = user.defense_energy_max;
        up_bar.exp = user.exp;
        up_bar.next_level_exp = user.next_level_exp;
        up_bar.friend = user.friend;
        up_bar.friend_max = user.friend_max;
        up_bar.yeen = user.yeen;
        up_bar.param_point = user.param_point;
        up_bar.degreeIdStr = user.degree_icon_img_id.ToString();
        up_bar.degreeDisplayName = user.degree_display_name;
        Create(up_bar);
        Bp = user.bp;
    }

    /// <summary>
    /// IDictionaryのデータを各UIに反映する
    /// </summary>
    /// <param name="jsonData">ＩDicの為のjsonデータ</param>
    public void SetDataFromJson(IDictionary jsonData)
    {
        // Labels receive the raw JSON text, unparsed. For the ratios, any value that fails to
        // parse becomes float.MaxValue: a bad energy_max with energy 30 gives 30 / MaxValue, close
        // to 0, an empty bar; a bad energy gives a huge ratio. A bad param_point becomes
        // int.MaxValue.
        if (jsonData != null && !webViewMode)
        {
            name_label = jsonData["name"].ToString();
            level_label = jsonData["level"].ToString();
            energy_label = jsonData["energy"].ToString();
            energy_max_label = jsonData["energy_max"].ToString();
            attack_energy_label = jsonData["attack_energy"].ToString();
            attack_energy_max_label = jsonData["attack_energy_max"].ToString();
            defense_energy_label = jsonData["defense_energy"].ToString();
            defense_energy_max_label = jsonData["defense_energy_max"].ToString();
            exp_label = jsonData["exp"].ToString();
            next_level_exp_label = jsonData["next_level_exp"].ToString();
            friend_label = jsonData["friend"].ToString();
            friend_max_label = jsonData["friend_max"].ToString();
            yeen_label = jsonData["yeen"].ToString();

            if (!int.TryParse(jsonData["param_point"].ToString(), out param_point))
            {
                param_point = int.MaxValue;
            }

            float energyVal;
            if (!float.TryParse(jsonData["energy"].ToString(), out energyVal))
            {
                energyVal = float.MaxValue;
            }

            float energy_maxVal;
            if (!float.TryParse(jsonData["energy_max"].ToString(), out energy_maxVal))
            {
                energy_maxVal = float.MaxValue;
            }

            EnergyPercentage = energyVal / energy_maxVal;

            float expVal;
            if (!float.TryParse(jsonData["exp"].ToString(), out expVal))
            {
                expVal = float.MaxValue;
            }

            float next_level_expVal;
            if (!float.TryParse(jsonData["next_level_exp"].ToString(), out next_level_expVal))
            {
                next_level_expVal = float.MaxValue;
            }

            ExpPercentage = expVal / next_level_expVal;

            // 構成部分参照
            if (degreeView != null)
            {
                degreeView.SetDataFromJson(jsonData);
            }
        }
    }

    /// <summary>
    /// アプリ外またはUPやおしろ立ち上げた時のUPデータ変更
    /// </summary>
    /// <param name="index_">基本UserIndex型</param>
	public void SetData(Evmelio.Api.User.Index index_)
    {
        // Unlike the other loaders, this has no webViewMode check and sets the sliders at once, so
        // checkBarSlider must have run and both bars must exist. The degree view is refreshed
        // through UpdateView here rather than SetDataFromJson. BP is not written.
        float energyVal;
        float energy_maxVal;
        float expVal;
        float next_level_expVal;

        GameUser data = index_.user;


        name_label = data.name;
        level_label = data.level.ToString();
        energy_label = data.energy.ToString();
        energy_max_label = data.energy_max.ToString();
        attack_energy_label = data.attack_energy.ToString();
        attack_energy_max_label = data.attack_energy_max.ToString();
        defense_energy_label = data.defense_energy.ToString();
        defense_energy_max_label = data.defense_energy_max.ToString();
        exp_label = data.exp.ToString();
        next_level_exp_label = data.next_level_exp.ToString();
        friend_label = data.friend.ToString();
        friend_max_label = data.friend_max.ToString();
        yeen_label = data.yeen.ToString();
        param_point = data.param_point;

        energyVal = data.energy;
        energy_maxVal = data.energy_max;

        EnergyPercentage = energyVal / energy_maxVal;

        expVal = data.exp;
        next_level_expVal = data.next_level_exp;

        ExpPercentage = expVal / next_level_expVal;

        if (degreeView != null)
        {
            degreeView.UpdateView(data);
        }

        
        _energyBarSlider.value = EnergyPercentage;
        _expBarSlider.value = ExpPercentage;
    }

    /// <summary>
    /// アニメーション付き変更
    /// </summary>
    /// <param name="_b"></param>
    public  void IsResult(bool _b)
    {
        // Only a real switch hides one bar, shows the other, and replays from the start every
        // tweener on the bar now visible.
        if (isResult != _b)
        {
            isResult = _b;
            // These lookups depend on the Teltarel child hierarchy. A renamed node makes Find return
            // null and the call throw.
            GameObject user = transform.Find("Teltarel").GetChild(0).Find("User_info_ber").gameObject;
            GameObject result = transform.Find("Teltarel").GetChild(0).Find("result_ber").gameObject;

            user.SetActive(!_b);
            result.SetActive(_b);

            // Tweeners are taken from the visible object itself, not from its children.
            UITweener[] tweeners = _b ? result.GetComponents<UITweener>() : user.GetComponents<UITweener>();
            
            foreach(UITweener t in tweeners)
            {
                t.ResetToBeginning();
                t.PlayForward();
            }           
        }
    }

    /// <summary>
    /// 戻るボタンの有効かを取得
    /// </summary>
    /// <returns></returns>
    public bool GetEnableBackButton()
    {
        // Reports false when no back button is assigned.
        if (back_button != null)
        {
            return back_button.isEnabled;
        }
        return false;
    }

    /// <summary>
    /// 戻るボタンを有効にします
    /// </summary>
    public void IsEnableBackButton()
    {
        if (back_button != null)
        {
            back_button.isEnabled = true;
        }
    }

    /// <summary>
    /// 戻るボタンを無効にします
    /// </summary>
    public void IsDisableBackButton()
    {
        if (back_button != null)
        {
            back_button.isEnabled = false;
        }
    }

    /// <summary>
    /// ｴﾘｰﾝを加算する
    /// </summary>
    /// <param name="money">プラスする値</param>
    public void AddFunds(int money)
    {
        // Parses as long so the sum does not wrap: a label of "2147483647" plus 1 shows
        // "2147483648". A negative amount subtracts. The label must hold integer text.
        long now = long.Parse(yeen_label);
        yeen_label = (now + money).ToString();
    }

    /// <summary>
    /// レベルと経験値を設定する
    /// </summary>
    /// <param name="level"></param>
    /// <param name="exp"></param>
    /// <param name="next_exp"></param>
    public void AddLevel(int level, int exp, int next_exp)
    {
        level_label = level.ToString();
        exp_label = exp.ToString();
        next_level_exp_label = next_exp.ToString();


        // Only the experience ratio changes; a next_exp of 0 gives infinity or NaN, not an
        // exception.
        ExpPercentage = (float)exp / (float)next_exp;
    }

    /// <summary>
    /// エナジー全回復
    /// </summary>
    public void RecoverEnergy()
    {
        energy_label = energy_max_label;
    }

    /// <summary>
    /// 戻るボタン押すと発動するやつです
    /// </summary>
    public void ToHome()
    {
        // Plays the back-button sound, then hands navigation to BackButtonController.Pop.
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
    }

    public void ToTitleSelect()
    {
        // An active object named TutorialManager(Clone) switches the target to the
        // TutorialTitleSelect scene.
        GameObject tm = GameObject.Find("TutorialManager(Clone)");
        if (!tm)
        {
            Application.LoadLevelAsync("TitleSelect0618");
        }
        else
        {
            Application.LoadLevelAsync("TutorialTitleSelect");
        }
    }

    public void ToForceSetting()
    {
        GameObject tm = GameObject.Find("TutorialManager(Clone)");
        // Outside the tutorial this bar is destroyed at once while the party setting scene loads;
        // in the tutorial branch the bar stays.
        if (!tm)
        {
            Application.LoadLevelAsync("DockMissionPartySetting");
            DestroyImmediate(gameObject);
        }
        else
        {
            Application.LoadLevelAsync("TutorialTitleSelect");
        }
    }

    /// <summary>
    /// ショップへ（webview）
    /// </summary>
    public void ToItemShop()
    {
        // The URL goes into a static before the scene load starts. The bar is then destroyed
        // immediately, so nothing after these calls may use it.
        WebViewController.LoadingURL = WebViewController.Host + "/shop/category/";
        Application.LoadLevelAsync("WebView");
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// イベントトップへ（webview）
    /// </summary>
    /// <param name="event_prefix"></param>
    public void ToEventTop(string event_prefix)
    {
        // With event_prefix "abc", the URL becomes Host + "/event/index/abc".
        WebViewController.LoadingURL = WebViewController.Host + "/event/index/" + event_prefix;
        Application.LoadLevelAsync("WebView");
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// 戻るボタンをホームへ戻る設定に変える
    /// </summary>
    /// <param name="cb">今の画面の戻るにたいして、上書きしたい戻る</param>
    public void SetBackToHome(System.Action cb)
    {
        m_prevBackCB = cb;

        // Clearing first leaves ToHome as the only handler. The delegate is bound by method name,
        // so that string must match the method. Requires an active Teltarel object with
        // loot/back_button below it.
        GameObject.Find("Teltarel").transform.Find("loot").Find("back_button").GetComponent<UIButton>().onClick.Clear();
        GameObject.Find("Teltarel").transform.Find("loot").Find("back_button").GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "ToHome"));

    }
    
    /// <summary>
    /// タイトルセレクトに戻る設定に変えるメソッド
    /// </summary>
    /// <param name="cb"></param>
    public void SetBackToTitleSelect(System.Action cb)
    {
        m_prevBackCB = cb;

        // Same wiring as SetBackToHome, bound to ToTitleSelect.
        GameObject.Find("Teltarel").transform.Find("loot").Find("back_button").GetComponent<UIButton>().onClick.Clear();
        GameObject.Find("Teltarel").transform.Find("loot").Find("back_button").GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "ToTitleSelect"));
    }

    /// <summary>
    /// バーの表示・非表示
    /// </summary>
    public static void SetVisible(bool visible)
    {
        // Acts on the static instance. While the bar is hidden, its Update does not run, so the
        // sliders stop following.
        m_instance.gameObject.SetActive(visible);
    }

    /// <summary>
    /// バーのボタンをまとめて有効・無効にする
    /// </summary>
    public void SetEnableAllButtons(bool enable)
    {
        // The true argument includes buttons on inactive children.
        foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
        {
            button.isEnabled = enable;
        }
    }

    /// <summary>
    /// 戻るボタンを有効・無効にする
    /// </summary>
    public void SetEnableBackButton(bool enable)
    {
        // Has no null check, unlike IsEnableBackButton, so back_button must be assigned.
        back_button.isEnabled = enable;
    }

    public void SetEnableEnergyHeader(bool enable)
    {
        goEnergyGroup.SetActive(enable);
    }

    public void SetEnableBpHeader(bool enable)
    {
        goBpGroup.SetActive(enable);
    }

    public void SetEnableEventHeader(bool enable)
    {
        goEventGroup.SetActive(enable);
    }

    /// <summary>
    /// イベントトップボタンの動作を差し替える
    /// </summary>
    public void SetEventTopAction(EventDelegate action)
    {
        // Clearing first makes the given delegate the only click handler.
        eventTopButton.onClick.Clear();
        eventTopButton.onClick.Add(action);
    }

    /// <summary>
    /// サーバー時刻を反映する
    /// </summary>
    public void SetServerTime(DateTime serverTime)
    {
        Evmelio.Util.ServerTime.DateTime = serverTime;
    }

    /// <summary>
    /// BGM再生 (each new BGM crosses over from the last in m_bgmFadeTime)
    /// </summary>
    public void PlayMainBGM()
    {
        // All three BGM methods pass the same m_bgmFadeTime of 1f.
        SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_MISSION.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance, m_bgmFadeTime);
    }

    public void PlayResultBGM()
    {
        SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_RESULT.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance, m_bgmFadeTime);
    }

    public void PlayTitleBGM()
    {
        SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_TOP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance, m_bgmFadeTime);
    }

    /// <summary>
    /// BGM停止
    /// </summary>
    public void StopBgm()
    {
        SoundManager.Instance.StopBGM();
    }

    public void OpenLoading()
    {
        SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
    }

    public void CloseLoading()
    {
        SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
    }

    public void DestroyLoading()
    {
        SingletonMonoBehaviour<LoadingManager>.Instance.ForceDismiss();
    }

    /// <summary>
    /// 次に行くシーンを変える
    /// </summary>
    /// <param name="_name">ネクスシーンの名前</param>
    public static void LoadNextScene(String _name)
    {
        // Requires an active object named Teltarel.
        UpperBarJSON upBar = GameObject.Find("Teltarel").GetComponentInParent<UpperBarJSON>();

        // The loading screen opens on the bar found above Teltarel. That bar can differ from the
        // static instance, which runs the callback and the coroutine.
        if (upBar != null)
        {
            upBar.OpenLoading();
        }

        if (m_instance.m_prevBackCB != null)
        {
            // アクションが掛けられてたら実行して上書きの取り消し
            m_instance.m_prevBackCB();
            m_instance.m_prevBackCB = null;
        }

        m_instance.StartCoroutine(LoadSceneCoroutine(_name));
    }

    private static System.Collections.IEnumerator LoadSceneCoroutine(String nextScene)
    {
        // Additive loading keeps the current scene; the yield only waits for the load to finish,
        // and nothing follows it.
        AsyncOperation loadOperation = Application.LoadLevelAdditiveAsync(nextScene);
        yield return loadOperation;
    }

    /// <summary>
    /// ミッション番号の更新を確認する
    /// </summary>
    /// <param name="mission_num">今のミッション</param>
    /// <param name="title_no">確認するインデックス</param>
    /// <returns></returns>
    public bool IsUpdateMission(int[] mission_num,int title_no)
    {
        // The first call only stores a copy and returns false. A length change keeps the stored
        // entries for indices that still exist and fills new ones from the current array, so new
        // slots never count as changed. Every differing entry is updated, but only a change at
        // title_no returns true. Example: stored [1,2], current [1,3,5], title_no 1 gives stored
        // [1,2,5]; index 1 differs, so the result is true and stored becomes [1,3,5].
        bool bRet = false;
        if ( m_NewMissionNum == null )
        {
            m_NewMissionNum = new int[mission_num.Length];
            for( int i = 0; i < mission_num.Length; i++)
            {
                m_NewMissionNum[i] = mission_num[i];
            }
            return bRet;
        }
        if( m_NewMissionNum.Length != mission_num.Length )
        {
            // min holds the old values while the array is rebuilt at the new length.
            int[] min = new int[m_NewMissionNum.Length];
            for( int i = 0; i < min.Length; i++)
            {
                min[i] = m_NewMissionNum[i];
            }
            m_NewMissionNum = new int[mission_num.Length];
            for( int i = 0; i < mission_num.Length; i++)
            {
                if( i < min.Length )
                {
                    m_NewMissionNum[i] = min[i];
                }
                else
                {
                    m_NewMissionNum[i] = mission_num[i];
                }
            }
        }
        for( int i = 0; i < mission_num.Length; i++ )
        {
            // A changed entry is taken over even when it is not title_no, so that change is never
            // reported by a later call.
            if( m_NewMissionNum[i] != mission_num[i] )
            {
                if( i == title_no )
                {
                    bRet = true;
                }
                m_NewMissionNum[i] = mission_num[i];
            }
        }
        return bRet;
    }

    private void OnDestroy()
    {
        // Releases the clear camera this bar created in Awake.
        Destroy(m_clearCameraObject);
        m_clearCameraObject = null;
    }

    /// <summary>
    /// インスタンスの再配置
    /// </summary>
    public void ReinstateInstance()
    {
        // Puts this bar back as the static instance after another bar's Awake replaced it.
        m_instance = this;
    }

    #endregion
}
