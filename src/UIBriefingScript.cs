/*
 * Drives the mission briefing screen: on wake it requests the briefing data for the selected title
 * and stage, copies the JSON dictionary by hand into nested BriefingResponse objects, fills the
 * labels, and loads up to three enemy and three player unit and pilot portraits into fixed slots.
 * A counter of pending image loads enables the start and formation buttons once every load has
 * called back. Dialog callbacks mostly just record answers in fields such as error_anser and
 * m_error_message_anser, and Update polls them under briefing_scene_state to go home, to formation
 * or to title select. Pressing start runs ToNext, which checks unit terrain states and, for raids,
 * BP before sending the mission create request; its response plays the start sound and enters the
 * mission.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Api;
using Evmelio.Api.Common;
using Evmelio.Common;
using HtmlAgilityPack;
using Evmelio.Api.Mission.Main;
using Evmelio.Manager;
using FenvaTo;
using ServerRequest = FenvaTo.ServerRequest;

/* ブリーフィング画面スクリプト */
public class UIBriefingScript : MonoBehaviour
{
    #region "定数"

    /// <summary>
    /// Format string for the BP item dialog in ToNext: {0} receives the item's count and {1} its
    /// name.
    /// </summary>
    private const string MESSAGE_BP_REQUIRED = "BPが足りません。\n\n\n\n\n\n所持数{0}個\n{1}を使いますか？\n\n\n";
    /// <summary>
    /// Used for every communication failure on this screen, not only BP ones: empty responses,
    /// failed requests and create replies without a nonce.
    /// </summary>
    private const string MESSAGE_BP_ERROR = "通信エラーが発生しました。\n\n";

    /// <summary>
    /// ToNext joins this and the next two messages, with a newline after this one, when the player
    /// has no items at all.
    /// </summary>
    private const string DIALOG_MESSAGE_BP_REQUIRED = "BPが足りません。";
    private const string DIALOG_MESSAGE_SHOP_REASON = "指揮力回復パックを購入するために、";
    private const string DIALOG_MESSAGE_SHOP        = "ショップに移動しますか？";

    private const string URL_STUB_ITME_USE_ITEM = "/api/stub/item/use_item";
    private const string URL_ITEM_USE_ITEM = "/api/item/use_item";

    #endregion

    #region "レスポンスのデータ定義"

    /// <summary>
    /// Filled field by field in Awake's success handler rather than deserialized, so any field the
    /// handler does not assign keeps its default; for example items stays null when the JSON has no
    /// "items" key.
    /// </summary>
    [System.Serializable]
    public class BriefingResponse
    {
        public string nonce;                /* ナンス（全体） */
        public Error error;                 /* エラー情報 */
        public UserInfo user_info;          /* ユーザー情報 */
        public string mission_name;         /* ミッション名 */
        public BriefingCondition conditions; /* ブリーフィングコンディション情報 */
        public EnemiesInfo[] enemy;         /* 敵情報 */
        public SortiesInfo[] sortie;        /* 出撃情報 */
        public string[] exclude_units;      /* 除外モビルスーツ */
        public int clear_num;               /* クリア回数 */
        public FirstBonusInfo first_bonus;   /* 初回クリアボーナス */
        public CompleteBonusInfo complete_bonus; /* 完全ボーナス */
        public MissionItem[] items;         /* アイテム情報 */
        public Status status;               /* Jsonのステータス情報 (ステータスコードのチェック) */
    }

    /* エラー情報 */
    [System.Serializable]
    public class Error
    {
        public int error_code;     /* エラーコード */
        public string error_message;   /* エラーメッセージ */
    };

    /* ユーザー情報 */
    [System.Serializable]
    public class UserInfo
    {
        public string name; /* 名前 */
        public int level;                   /* レベル */
        public int energy;                  /* 残り行動回数 */
        public int energy_max;              /* 残り行動回数の最大値 */
        public int attack_energy;           /* 攻撃回数 */
        public int attack_energy_max;       /* 攻撃回数の最大値 */
        public int defense_energy;          /* 防衛回数 */
        public int defense_energy_max;      /* 防衛回数の最大値 */
        public int exp;                     /* 経験値 */
        public int next_level_exp;          /* 次のレベルアップまで必要な経験値 */
        public int friend;                  /* フレンド数 */
        public int friend_max;              /* フレンド最大数 */
        public long yeen;                   /* Yeen */
        public int bp;                       /* BP */
        /// <summary>
        /// Set only when the reply has a "bp_time_one" object; otherwise DateTime's default value
        /// remains.
        /// </summary>
        public DateTime bp_time_one;         /* 次のBPが自動回復する日時 */
        public DateTime bp_time_max;         /* BPが最大数まで回復する日時 */
        public int bp_max;                  /* BP最大回数 */
        public int bp_max_over;             /* BP最大回数 (回復可能回数をオーバーしている場合はオーバーした回数を表示) */
    };

    /* ブリーフィングコンディション情報 */
    [System.Serializable]
    public class BriefingCondition
    {
        public string win;                  /* 勝利条件 */
        public string lose;                 /* 敗北条件 */
        public int mission_level;           /* ミッションレベル */
        public int sortie_number;           /* 出撃数 */
        public int wave;                    /* ウェーブ数 */
        public int stage_bg;                /* ステージ背景ID */
        public int field;                   /* フィールド情報 */
    };

    /* 敵情報 */
    [System.Serializable]
    public class EnemiesInfo
    {
        public int ms;                      /* モビルスーツ情報 */
        public int pilot;                   /* パイロットID */
        public int is_destroy;              /* 撃墜済フラグ */
    };

    /* 出撃情報 */
    [System.Serializable]
    public class SortiesInfo
    {
        public int ms;                      /* モビルスーツ情報 */
        public int pilot;                   /* パイロットID */
        public int state;                   /* 出撃状況 */
    };

    /* 初回クリアボーナス情報 */
    [System.Serializable]
    public class FirstBonusInfo
    {
        public int get_flag;                        /* 取得フラグ */
        public BonusInfo[] bonuses;                  /* ボーナス情報 */
    };

    /* 完全クリアボーナス情報 */
    [System.Serializable]
    public class CompleteBonusInfo
    {
        public int get_flag;                        /* 取得フラグ */
        public DropInfo drop1;                       /* ドロップ1 */
        public DropInfo drop2;                       /* ドロップ2 */
        public DropInfo drop3;                       /* ドロップ3 */
        public DropInfo drop4;                       /* ドロップ4 */

        /* ボーナス情報 */
        public BonusInfo[] bonuses;
    };

    /* ドロップ情報 */
    [System.Serializable]
    public class DropInfo
    {
        public int type;                            /* 種類 （1: MS, 2: パイロット） */
        public int drop_id;                          /* ID */
        public int rarity;                          /* レアリティ */
        public string name;                         /* 名称 */
        public int is_new;                          /* 新規フラグ */
    };

    /* ボーナス情報 */
    [System.Serializable]
    public class BonusInfo
    {
        public int type;                            /* タイプ　botaスキーマのbonus参照 */
        public int count;                           /* 個数 */
        public int id;                              /* ID */
        /// <summary>
        /// Left at 0 when the JSON value is null, because the parser assigns it only for a non-null
        /// value.
        /// </summary>
        public int rarity;                          /* レアリティ（アイテムの場合はnullあり） */
        public string name;                         /* 名称 */
        public string type_name;                    /* 表示用の文字列。計算に使わないこと。 */
    };

    #endregion

    protected bool DEBUG;

    /// <summary>
    /// Start hides this enemy panel on a raid's first play (mRaidType &gt; 0 and mUserMissionRaidId
    /// == 0) and shows it otherwise.
    /// </summary>
    public GameObject goEnemyView;
    /// <summary>
    /// Activated in place of the enemy portraits under that same raid first-play condition.
    /// </summary>
    public GameObject goRaidFirstView;

    public UITexture m_bgTextureObject;   /* MissionIDに寄って差し替え可能な背景となるテクスチャ */

    public UILabel m_missionLabel;          /* 任務ウィンドウのテキスト部 */
    public UILabel m_winLabel;              /* 勝利条件 */
    public UILabel m_loseLabel;             /* 敗北条件 */

    public UILabel m_missionLevelLabel;     /* 戦闘レベル　（MAP） */

    public UIButton m_startButton;          /* 出撃スタートボタン */
    public UIButton m_ForceSettingButton;   /* 編成確認ボタン */
    public UIButton m_showRewardsButton;    /* 報酬情報ボタン */
    public UIButton m_hideRewardsButton;    /* 報酬情報非表示ボタン */

    /// <summary>
    /// Its localScale.y doubles as the open state: Awake sets it to 0, and ShowRewardsWindow treats
    /// 1 or more as open and anything between 0.01 and 1 as mid-animation.
    /// </summary>
    public UIRewardDetailsWindow m_rewardsWindow;   /* 報酬情報ウィンドウ */

    /// <summary>
    /// Rebuilt on every successful briefing reply; ToNext reads sortie states and items from it.
    /// </summary>
    public BriefingResponse m_response;     /* JSONの結果 */

    // マップチップ画像など違う画風にするためカラー制御を変更できるシェーダー
    public Shader shGrayscale;

    /// <summary>
    /// Sprites whose alpha ShowRewardsWindow lowers to 0.075 while the rewards window opens and
    /// returns to 1 when it closes.
    /// </summary>
    public List<UISprite> dimmedSprites = new List<UISprite>();

    protected int enemy_num;                /* 敵の総数 */
    protected int pilot_num;                /* パイロットの総数 */

    /// <summary>
    /// These four arrays are sized in the success handler: the enemy ones to the enemy count, the
    /// sortie ones to the clamped sortie_cnt.
    /// </summary>
    protected Texture2D[] enemy_ms_tex;     /* 敵モビルスーツ画像 */
    protected Texture2D[] enemy_pilot_tex;  /* パイロット画像 */
    protected Texture2D[] sortie_ms_tex;    /* 出撃モビルスーツ画像 */
    protected Texture2D[] sortie_pilot_tex; /* 出撃パイロット画像 */

    /// <summary>
    /// Enemy count from the reply; it also sizes the enemy texture arrays.
    /// </summary>
    public int enemy_cnt;       /* 救急ダイアログ用。残りの敵数 */
    /// <summary>
    /// Sortie count clamped to conditions.sortie_number; ToNext checks only this many leading
    /// sortie entries.
    /// </summary>
    public int sortie_cnt;      /* 救急ダイアログ用。残りの味方数。 */

    /// <summary>
    /// Instantiated for each confirmation dialog; every dialog callback destroys its own instance.
    /// </summary>
    public UIDialogScript m_dialogPrefab;

    /// <summary>
    /// 0 while no answer is pending, 1 for OK or Yes, 2 for No; Update acts on it in
    /// eErrorMessage_1 and eErrorMessage_2 and resets it to 0 afterwards.
    /// </summary>
    protected int error_anser = 0;          /* エラーダイヤログで選択した値 */
    /// <summary>
    /// Set to 1 when the excluded-units dialog is closed; Update then returns the screen to eMain.
    /// </summary>
    protected int cost_over_anser = 0;      /* 指揮力オーバー警告画面の回答 */

    /// <summary>
    /// Raised before each LoadMSPicture call and lowered in its callback; each time it comes back
    /// to 0 the buttons are offered through EnableStartButton.
    /// </summary>
    protected int loadMSPicCount = 0;           /* MSの画像読み込み中カウンタ */

    /// <summary>
    /// Upper bar component found or created in Awake; HasEnoughBP reads its Bp, and ToItemShop and
    /// the back callbacks go through it.
    /// </summary>
    protected UpperBarJSON upberjson;

    private const string SESTARTMISSION = "unit_joint_3";

    /// <summary>
    /// States polled by Update each frame; each waiting state watches one answer field and then
    /// moves to eMain or eStop, and in eStop Update does nothing while a transition runs.
    /// </summary>
    protected enum BriefingSceneState
    {
        eMain = 0,                          /* 人力受付中   */
        eFailRequestEvent = 1,              /* 通信エラー */
        eTuusinError = 2,                   /* サーバーメンテナンス等エラー*/
        eErrorMessage_1 = 3,                /* 編成不適合メッセージ1 */
        eErrorMessage_2 = 4,                /* 編成不適合メッセージ2 */
        eErrorMessage_3 = 5,                /* エラー発生時の処理*/
        eCostOverMessage = 6,               /* 指揮力オーバー警告*/
        eStop = 7,                          /* 画面遷移中なので、全てのことをしない */
    }
    /// <summary>
    /// Also gates EnableStartButton and ToNext: the briefing buttons are enabled and the create
    /// request sent only while this is eMain.
    /// </summary>
    protected BriefingSceneState briefing_scene_state = BriefingSceneState.eMain;           /* ブリーフィング画面のステータス */

    /// <summary>
    /// Prefab for the blocking error dialogs opened from the briefing request handlers; the
    /// instance is kept in dialog_script.
    /// </summary>
    public UIDialogScript prefab_error_dialog;              /* エラー用のダイアログマネージャ */

    protected UIDialogScript dialog_script;                 /* よく使うダイアログ。 発生時に生成し、OK押下時に破棄する。*/

    /// <summary>
    /// Set to 1 by the error dialogs' OK callbacks; Update then goes home from eFailRequestEvent or
    /// eTuusinError.
    /// </summary>
    protected int m_error_message_anser = 0;                /* ダイアログからの戻り値 */

    /// <summary>
    /// Chooses the asset folder in LoadMSPicture: units come from card/mypage/, pilots from
    /// card/pilot/mypage/.
    /// </summary>
    protected enum TEX_KIND
    {
        TEX_UNIT = 0,
        TEX_PILOT = 1,
    };

    /* Use this for initialization */
    protected virtual void Awake()
    {
        /* ミッション詳細が取ってこれるまではスタートボタンを利かねぇようにする */
        DisableStartButton();

        /* 初回クリアボーナス/全員クリアボーナスを収めるウィンドウを最初は見えないように縮める */
        m_rewardsWindow.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);

        /* Up_berがなかったら生成する。すでに生成済みでDontDestroyOnLoadによって残ってる場合は生成させない。*/
        if (GameObject.Find("Teltarel") == false)
        {
            // Created only when no object named "Teltarel" exists; once made it is kept across
            // scene loads, so later briefing screens reach it through the else branch instead.
            GameObject upbar_tmp = Instantiate(Resources.Load("Prefabs/Mission/UpbarRoot") as GameObject) as GameObject;
            upberjson = upbar_tmp.GetComponent<UpperBarJSON>();
            DontDestroyOnLoad(upberjson);
        }
        else
        { /* わざわざ作らないで既存のやつをひっぱってくる。 */
            // The existing component is looked up on the "Teltarel" object and its parents, so
            // that object must sit under the one carrying UpperBarJSON.
            upberjson = GameObject.Find("Teltarel").GetComponentInParent<UpperBarJSON>();
        }

        /* 戻るボタンに反応させるものを覚えておく*/
        upberjson.GetComponentInParent<UpperBarJSON>().SetBackToTitleSelect(() =>
        { /* 選択した大任務タイプを初期化 */
            // Runs when the upper bar's back action returns to title select: it clears the raid
            // type so the next briefing is not treated as a raid and destroys TitleSelectManager's
            // briefing root.
            TitleSceneScript.mRaidType = 0;
            /* 大任務選択肢生成物にもつなげてあるので破棄する。*/
            Destroy(TitleSelectManager.Instance.m_TitleBriefingRoot.gameObject);
        });

        /* ブリーフィング画面のステートを初期化 */
        briefing_scene_state = BriefingSceneState.eMain;

        ServerRequest.ServerRequestJson json_request;
        string post_param = "";
        // Stays empty unless an event prefix is set, when it becomes a trailing path segment; e.g.
        // title 3, stage 5 and prefix "ev" give .../briefing/index/3/5/ev.
        string event_prefix = "";
        if (TitleSceneScript.m_event_prefix != string.Empty)
        {
            event_prefix = "/" + TitleSceneScript.m_event_prefix;
        }

        /* ミッションのブリーフィング状況取得 */
        if (GameObject.Find("_AppMain").GetComponent<StubFlgScript>().isStub == true)
        {
            // The stub route is used when StubFlgScript.isStub on "_AppMain" is set; the same flag
            // later chooses which key holds the sortie limit.
            json_request = ServerRequest.ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/stub/mission/briefing/index/" + TitleSceneScript.select_title + "/" + TitleSceneScript.select_stage + event_prefix);
        }
        else
        {
            json_request = ServerRequest.ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/mission/briefing/index/" + TitleSceneScript.select_title + "/" + TitleSceneScript.select_stage + event_prefix);
        }

        // Runs when the request returns; an empty body is handled like a failed request, otherwise
        // the dictionary is copied into a fresh m_response and the screen is built from it.
        json_request.SuccessRequestEvent += delegate(ServerRequest.ServerRequestJson req, System.Collections.IDictionary jsonDict)
        {
            // Requestのロード結果を取得
            string loaded = req.RawResponse;
            if (string.IsNullOrEmpty(loaded))
            {
                // 通信エラー発生
                briefing_scene_state = BriefingSceneState.eFailRequestEvent;
                // Cleared so Update waits for this dialog's own OK before going home.
                m_error_message_anser = 0;

                // Locks both the briefing buttons and the upper bar while the error dialog is
                // open.
                AllButtonDisable();

                dialog_script = Instantiate(prefab_error_dialog);
                dialog_script.OpenMessageBoxDialog (MESSAGE_BP_ERROR, () =>
                {
                    Destroy (dialog_script.gameObject);
                    m_error_message_anser = 1;
                });
            }
            else
            {
                m_response = new BriefingResponse();

                // The nonce is stored globally before the error check, so it is kept even when the
                // reply carries an error.
                m_response.nonce = jsonDict["nonce"] as string;
                /* 受け取ったノンスは保持しておく */
                TitleSceneScript.my_nonce = m_response.nonce;

                m_response.error = new Error();
                System.Collections.IDictionary error_result = jsonDict["error"] as System.Collections.IDictionary;
                /* エラー情報が含まれていれば格納する */
                if (error_result != null)
                {
                    // Numbers arrive boxed as Int64, so each is unboxed to Int64 and then
                    // narrowed; unboxing straight to int would throw InvalidCastException, and
                    // values beyond int range wrap in the narrowing.
                    m_response.error.error_code = (int)(System.Int64)error_result["error_code"];
                    m_response.error.error_message = (string)error_result["error_message"];
                }
                else
                {
                    // A reply without an "error" object counts as success with code 0 and an empty
                    // message.
                    m_response.error.error_code = 0;
                    m_response.error.error_message = string.Empty;
                }

                // エラーなし
                if (m_response.error.error_code == 0)
                {
                    // The rest is parsed only for error code 0; the "user" fields read here
                    // without a Contains check must be present, while the BP fields below are
                    // optional.
                    m_response.user_info = new UserInfo();
                    System.Collections.IDictionary user_result = jsonDict["user"] as System.Collections.IDictionary;
                    m_response.user_info.name = (string)user_result["name"];
                    m_response.user_info.level = (int)(System.Int64)user_result["level"];
                    m_response.user_info.energy = (int)(System.Int64)user_result["energy"];
                    m_response.user_info.energy_max = (int)(System.Int64)user_result["energy_max"];
                    m_response.user_info.attack_energy = (int)(System.Int64)user_result["attack_energy"];
                    m_response.user_info.attack_energy_max = (int)(System.Int64)user_result["attack_energy_max"];
                    m_response.user_info.defense_energy = (int)(System.Int64)user_result["defense_energy"];
                    m_response.user_info.defense_energy_max = (int)(System.Int64)user_result["defense_energy_max"];
                    m_response.user_info.exp = (int)(System.Int64)user_result["exp"];
                    m_response.user_info.next_level_exp = (int)(System.Int64)user_result["next_level_exp"];
                    m_response.user_info.friend = (int)(System.Int64)user_result["friend"];
                    m_response.user_info.friend_max = (int)(System.Int64)user_result["friend_max"];
                    // Read as long directly because the target field is long.
                    m_response.user_info.yeen = (long)user_result["yeen"];

                    // Replies without bp_max or bp_max_over leave them at 0.
                    m_response.user_info.bp_max = user_result.Contains("bp_max") ? (int)(System.Int64)user_result["bp_max"] : 0;
                    m_response.user_info.bp_max_over = user_result.Contains("bp_max_over") ? (int)(System.Int64)user_result["bp_max_over"] : 0;

                    // Each BP time arrives as a Dictionary<string, object> whose "date" entry must
                    // match "yyyy-MM-dd HH:mm:ss" exactly under the invariant culture, otherwise
                    // ParseExact throws FormatException.
                    if (user_result.Contains("bp_time_one"))
                    {
                        Dictionary<string, System.Object> dict = user_result["bp_time_one"] as Dictionary<string, System.Object>;
                        m_response.user_info.bp_time_one = DateTime.ParseExact(dict["date"].ToString(), "yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    }
                    if (user_result.Contains("bp_time_max"))
                    {
                        Dictionary<string, System.Object> dict = user_result["bp_time_max"] as Dictionary<string, System.Object>;
                        m_response.user_info.bp_time_max = DateTime.ParseExact(dict["date"].ToString(), "yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    }

                    m_response.mission_name = jsonDict["mission_name"] as string;

                    System.Collections.IDictionary condition_result = jsonDict["conditions"] as System.Collections.IDictionary;
                    m_response.conditions = new BriefingCondition();
                    m_response.conditions.win = condition_result["win"] as string;
                    m_response.conditions.lose = condition_result["lose"] as string;
                    m_response.conditions.mission_level = (int)(System.Int64)condition_result["mission_level"];

                    // The stub reply calls the sortie limit "sortie_number" and the other reply
                    // "sortie_int"; both land in conditions.sortie_number.
                    if (GameObject.Find("_AppMain").GetComponent<StubFlgScript>().isStub == true)
                    {
                        m_response.conditions.sortie_number = (int)(System.Int64)condition_result["sortie_number"];
                    }
                    else
                    {
                        m_response.conditions.sortie_number = (int)(System.Int64)condition_result["sortie_int"];
                    }

                    m_response.conditions.wave = (int)(System.Int64)condition_result["wave"];
                    m_response.conditions.stage_bg = (int)(System.Int64)condition_result["stage_bg"];
                    m_response.conditions.field = (int)(System.Int64)condition_result["field"];

                    System.Collections.IList enemies_results = jsonDict["enemies"] as System.Collections.IList;
                    int enemies_count = enemies_results.Count;
                    m_response.enemy = new EnemiesInfo[enemies_count];

                    for (int i = 0; i < enemies_count; i++)
                    {
                        System.Collections.IDictionary enemies_result = enemies_results[i] as System.Collections.IDictionary;
                        m_response.enemy[i] = new EnemiesInfo();
                        m_response.enemy[i].ms = (int)(System.Int64)enemies_result["ms"];
                        m_response.enemy[i].pilot = (int)(System.Int64)enemies_result["pilot"];
                        // is_destroy is optional; a missing key counts as not destroyed, and only
                        // the value 1 makes LoadMSPicture draw the portrait greyed out.
                        m_response.enemy[i].is_destroy = enemies_result.Contains("is_destroy") ? (int)(System.Int64)enemies_result["is_destroy"] : 0;
                    }

                    // For raids with boss data the enemy order is reversed, so the last enemy in
                    // the reply fills the first slot; e.g. enemies [A, B, C] are shown as C, B, A.
                    if (TitleSceneScript.mRaidType > 0 && TitleSceneScript.mRaidBossInfoData != null)
                    {
                        Array.Reverse(m_response.enemy);
                    }

                    System.Collections.IList sorties_results = jsonDict["sorties"] as System.Collections.IList;
                    m_response.sortie = new SortiesInfo[sorties_results.Count];

                    for (int i = 0; i < sorties_results.Count; i++)
                    {
                        System.Collections.IDictionary sorties_result = sorties_results[i] as System.Collections.IDictionary;
                        m_response.sortie[i] = new SortiesInfo();
                        m_response.sortie[i].ms = (int)(System.Int64)sorties_result["ms"];
                        m_response.sortie[i].pilot = (int)(System.Int64)sorties_result["pilot"];
                        m_response.sortie[i].state = (int)(System.Int64)sorties_result["state"];
                    }

                    // Items are optional; without them m_response.items stays null, which ToNext
                    // treats as having no items and offers the shop instead.
                    if (jsonDict.Contains("items"))
                    {
                        IList items = jsonDict["items"] as IList;
                        if (items != null)
                        {
                            MissionItem[] itemsData = new MissionItem[items.Count];
                            for (int i = 0; i < items.Count; ++i)
                            {
                                IDictionary itemJson = items[i] as IDictionary;
                                itemsData[i] = new MissionItem();
                                itemsData[i].item_id = (int)(Int64)itemJson["item_id"];
                                itemsData[i].item_name = (string)itemJson["item_name"];
                                itemsData[i].item_count = (int)(Int64)itemJson["item_count"];
                                // bp_cure_point is read only for raids, so in a raid reply every
                                // item must carry it; outside raids it stays 0.
                                if (TitleSceneScript.mRaidType > 0)
                                {
                                    itemsData[i].bp_cure_point = (int)(Int64)itemJson["bp_cure_point"];
                                }
                            }
                            m_response.items = itemsData;
                        }
                    }

                    // "exclude_units" must be present; a non-empty list later opens the
                    // excluded-units dialog.
                    System.Collections.IList exclude_results = jsonDict["exclude_units"] as System.Collections.IList;
                    m_response.exclude_units = new string[exclude_results.Count];

                    for (int i = 0; i < exclude_results.Count; i++)
                    {
                        m_response.exclude_units[i] = (string)exclude_results[i];
                    }

                    // A missing clear_num is taken as 0.
                    m_response.clear_num = jsonDict.Contains("clear_num") ? (int)(System.Int64)jsonDict["clear_num"] : 0;

                    // first_bonus is always allocated so the rewards window gets a non-null
                    // object, but it is filled only when the reply has one, and its presence also
                    // reveals the rewards button.
                    System.Collections.IDictionary first_bonus_result = jsonDict["first_bonus"] as System.Collections.IDictionary;
                    m_response.first_bonus = new FirstBonusInfo();

                    if (first_bonus_result != null)
                    {
                        m_showRewardsButton.gameObject.SetActive(true);

                        m_response.first_bonus.get_flag = (int)(System.Int64)first_bonus_result["get_flag"];

                        System.Collections.IList first_bonus_results = first_bonus_result["bonuses"] as System.Collections.IList;

                        Debug.Log("Number of bonuses = " + first_bonus_results.Count);

                        m_response.first_bonus.bonuses = new BonusInfo[first_bonus_results.Count];

                        for (int i = 0; i < first_bonus_results.Count; i++)
                        {
                            System.Collections.IDictionary bonuses_info = first_bonus_results[i] as System.Collections.IDictionary;

                            m_response.first_bonus.bonuses[i] = new BonusInfo();
                            m_response.first_bonus.bonuses[i].type_name = bonuses_info["type_name"] as string;

                            m_response.first_bonus.bonuses[i].id = (int)(System.Int64)bonuses_info["id"];
                            m_response.first_bonus.bonuses[i].type = (int)(System.Int64)bonuses_info["type"];
                            m_response.first_bonus.bonuses[i].name = bonuses_info["name"] as string;

                            // rarity may be null in the reply, in which case the default 0 is
                            // kept.
                            if (bonuses_info["rarity"] != null)
                            {
                                m_response.first_bonus.bonuses[i].rarity = (int)(System.Int64)bonuses_info["rarity"];
                            }

                            m_response.first_bonus.bonuses[i].count = (int)(System.Int64)bonuses_info["count"];
                        }
                    }

                    System.Collections.IDictionary complete_bonus_result = jsonDict["complete_bonus"] as System.Collections.IDictionary;
                    m_response.complete_bonus = new CompleteBonusInfo();
                    // drop1 stays null, and drop2 to drop4 unallocated, unless the reply has a
                    // drop1 object.
                    m_response.complete_bonus.drop1 = null;

                    if(complete_bonus_result != null)
                    {
                        m_showRewardsButton.gameObject.SetActive(true);

                        m_response.complete_bonus.get_flag = (int)(System.Int64)complete_bonus_result["get_flag"];

                        /* 過去に獲得済みのアイテムを覚えておく(NEW表示切替用) */
                        bool[] recoveredFlag = FindObjectOfType<MissionButtonScript>().GetItemsRecoveredDisplay();

                        // The recovered flags above are read before ShowItemsRecoveredDisplay
                        // records the current state, so is_new reflects what was known before that
                        // recording; flag k maps to drop k+1, so the array needs at least four
                        // entries.
                        System.Collections.IDictionary drop_result = complete_bonus_result["drop1"] as System.Collections.IDictionary;

                        if (drop_result != null)
                        {
                            /* 獲得済みのアイテムを記録(NEW表示切替用) */
                            FindObjectOfType<MissionButtonScript>().ShowItemsRecoveredDisplay();

                            // Once drop1 exists all four drops are allocated and drop2 to drop4
                            // are read without null checks, so the reply must send all four
                            // together.
                            m_response.complete_bonus.drop1 = new DropInfo();
                            m_response.complete_bonus.drop2 = new DropInfo();
                            m_response.complete_bonus.drop3 = new DropInfo();
                            m_response.complete_bonus.drop4 = new DropInfo();

                            m_response.complete_bonus.drop1.type = (int)(System.Int64)drop_result["type"];
                            m_response.complete_bonus.drop1.drop_id = (int)(System.Int64)drop_result["id"];
                            m_response.complete_bonus.drop1.rarity = (int)(System.Int64)drop_result["rarity"];
                            m_response.complete_bonus.drop1.name = drop_result["name"] as string;
                            m_response.complete_bonus.drop1.is_new = (recoveredFlag[0]) ? 1 : 0;

                            drop_result = complete_bonus_result["drop2"] as System.Collections.IDictionary;
                            m_response.complete_bonus.drop2.type = (int)(System.Int64)drop_result["type"];
                            m_response.complete_bonus.drop2.drop_id = (int)(System.Int64)drop_result["id"];
                            m_response.complete_bonus.drop2.rarity = (int)(System.Int64)drop_result["rarity"];
                            m_response.complete_bonus.drop2.name = drop_result["name"] as string;
                            m_response.complete_bonus.drop2.is_new = (recoveredFlag[1]) ? 1 : 0;

                            drop_result = complete_bonus_result["drop3"] as System.Collections.IDictionary;
                            m_response.complete_bonus.drop3.type = (int)(System.Int64)drop_result["type"];
                            m_response.complete_bonus.drop3.drop_id = (int)(System.Int64)drop_result["id"];
                            m_response.complete_bonus.drop3.rarity = (int)(System.Int64)drop_result["rarity"];
                            m_response.complete_bonus.drop3.name = drop_result["name"] as string;
                            m_response.complete_bonus.drop3.is_new = (recoveredFlag[2]) ? 1 : 0;

                            drop_result = complete_bonus_result["drop4"] as System.Collections.IDictionary;
                            m_response.complete_bonus.drop4.type = 0;
                            m_response.complete_bonus.drop4.type = (int)(System.Int64)drop_result["type"];
                            m_response.complete_bonus.drop4.drop_id = (int)(System.Int64)drop_result["id"];
                            m_response.complete_bonus.drop4.rarity = (int)(System.Int64)drop_result["rarity"];
                            m_response.complete_bonus.drop4.name = drop_result["name"] as string;
                            m_response.complete_bonus.drop4.is_new = (recoveredFlag[3]) ? 1 : 0;

                        }

                        System.Collections.IList complete_bonus_results = complete_bonus_result["bonuses"] as System.Collections.IList;

                        // The bonus list is optional even when complete_bonus exists; without it
                        // bonuses stays null.
                        if(complete_bonus_results != null)
                        {
                            m_response.complete_bonus.bonuses = new BonusInfo[complete_bonus_results.Count];

                            for (int i = 0; i < complete_bonus_results.Count; i++)
                            {
                                System.Collections.IDictionary bonuses_info = complete_bonus_results[i] as System.Collections.IDictionary;

                                m_response.complete_bonus.bonuses[i] = new BonusInfo();
                                m_response.complete_bonus.bonuses[i].type_name = bonuses_info["type_name"] as string;

                                m_response.complete_bonus.bonuses[i].id = (int)(System.Int64)bonuses_info["id"];
                                m_response.complete_bonus.bonuses[i].type = (int)(System.Int64)bonuses_info["type"];
                                m_response.complete_bonus.bonuses[i].name = bonuses_info["name"] as string;

                                if (bonuses_info["rarity"] != null)
                                {
                                    m_response.complete_bonus.bonuses[i].rarity = (int)(System.Int64)bonuses_info["rarity"];
                                }

                                m_response.complete_bonus.bonuses[i].count = (int)(System.Int64)bonuses_info["count"];
                            }
                        }
                    }
                    // Labelへ反映
                    m_winLabel.text = m_response.conditions.win;
                    m_loseLabel.text = m_response.conditions.lose;
                    m_missionLevelLabel.text = m_response.conditions.mission_level.ToString();

                    // 敵の画像をAWSからダウンロード
                    enemy_cnt = enemies_count;
                    // sortie_cnt counts the sorties actually shown; e.g. 3 sorties with
                    // sortie_number 2 give sortie_cnt 2, so the third slot is treated as empty and
                    // keeps its shutter.
                    sortie_cnt = sorties_results.Count;

                    /* 出撃数が出撃可能数を超えていたら出撃可能数で止める*/
                    if (sortie_cnt > m_response.conditions.sortie_number)
                    {
                        sortie_cnt = m_response.conditions.sortie_number;
                    }

                    // ダウンロードした画像を変数に格納
                    enemy_ms_tex = new Texture2D[enemy_cnt];
                    enemy_pilot_tex = new Texture2D[enemy_cnt];

                    // ダウンロードした画像を変数に格納
                    sortie_ms_tex = new Texture2D[sortie_cnt];
                    sortie_pilot_tex = new Texture2D[sortie_cnt];

                    // On a raid's first play (no user raid id yet) no enemy portraits load and
                    // goRaidFirstView is shown, so only player portraits count toward
                    // loadMSPicCount.
                    if (TitleSceneScript.mRaidType > 0 && TitleSceneScript.mUserMissionRaidId == 0)
                    {/* 大任務、参加前演出中はShaderを使ったモビルスーツ演出を使わない。 */
                        goRaidFirstView.SetActive(true);
                    }
                    else
                    {
                        // The enemy panel has exactly three slots, base_1 to base_3, and enemies
                        // past the third are not shown; a filled slot loads its unit portrait and
                        // opens its shutter, an empty one hides its unit silhouette.
                        for( int i=0; i<3 ; ++i )
                        {
                            if( i < enemies_count )
                            {
                                // Raised before the call so the callback's decrement always has an
                                // increment to pair with.
                                loadMSPicCount++;
                                // Held in a local so the is_destroy test below reads this
                                // iteration's enemy.
                                EnemiesInfo enemyInfo = m_response.enemy[i];
                                LoadMSPicture( delegate
                                 {
                                     loadMSPicCount--;
                                     // 参加モビルスーツ画像とパイロット画像の取得が終わったらブリーフィング画面を使用可能にする
                                     if( loadMSPicCount == 0 )
                                     {
                                         EnableStartButton();
                                     }
                                 },
                                               i,
                                               ""+enemyInfo.ms,
                                               enemy_ms_tex[i],
                                               GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("ms").GetComponent<UITexture>(),
                                               TEX_KIND.TEX_UNIT,
                                               enemyInfo.is_destroy == 1);

                                GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("shutter").gameObject.SetActive(false);
                            }
                            else
                            {
                                GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("ms_silhouette").gameObject.SetActive(false);
                            }
                        }

                        // Pilot portraits use the same three slots; pilot id 0 means no pilot, and
                        // that slot's pilot silhouette is hidden instead of loading anything.
                        for( int i=0; i<3 ; ++i )
                        {
                            if( i < enemies_count )
                            {
                                if (m_response.enemy[i].pilot != 0)
                                {
                                    loadMSPicCount++;
                                    EnemiesInfo enemyInfoPilot = m_response.enemy[i];
                                    LoadMSPicture( delegate
                                     {
                                         loadMSPicCount--;
                                         if( loadMSPicCount == 0 )
                                         {
                                             EnableStartButton();
                                         }
                                     },
                                                i,
                                                ""+m_response.enemy[i].pilot,
                                                enemy_pilot_tex[i],
                                                GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("pilot").GetComponent<UITexture>(),
                                                TEX_KIND.TEX_PILOT,
                                                enemyInfoPilot.is_destroy == 1);
                                }
                                else
                                {
                                    GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("pilot_silhouette").gameObject.SetActive(false);
                                }
                            }
                            else
                            {
                                GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("pilot_silhouette").gameObject.SetActive(false);
                            }
                        }
                    }

                    /* 味方の画像をAWSからダウンロード */
                    for( int i=0 ; i<3 ; ++i )
                    {/* とりあえず最大三台決めうち */
                        // Player slots follow the same three-slot layout bounded by sortie_cnt;
                        // slots past it hide their error marker and unit silhouette.
                        if( i < sortie_cnt )
                        {
                            loadMSPicCount++;

                            // MS画像のダウンロード
                            LoadMSPicture( delegate
                             {
                                 loadMSPicCount--;
                                 if( loadMSPicCount == 0 )
                                 {
                                     EnableStartButton();
                                 }
                             },
                                           i,
                                           ""+m_response.sortie[i].ms,
                                           sortie_ms_tex[i],
                                           GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("ms").GetComponent<UITexture>(),
                                           TEX_KIND.TEX_UNIT);

                            // state 2 hides the warning marker; 1 and 0 keep it visible with a
                            // partial or total sortie-failure label, and any other value leaves
                            // the marker untouched.
                            if( m_response.sortie[i].state == 2 )
                            {
                            GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("error").gameObject.SetActive(false);
                        }

                            if( m_response.sortie[i].state == 1 )
                            {/* 一部出撃不可。警告を表示しておく。 */
                                GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("error").Find("error_message").GetComponent<UILabel>().text = "一部出撃不可";
                            }

                            if( m_response.sortie[i].state == 0 )
                            {/* 全機出撃不可。警告を表示しておく。 */
                                GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("error").Find("error_message").GetComponent<UILabel>().text = "全機出撃不可";
                            }
                        }
                        else
                        {
                            /* 味方の出撃数よりも少なければ選択不能画像表示。 */
                            GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("error").gameObject.SetActive(false);
                            GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("ms_silhouette").gameObject.SetActive(false);
                        }

                        // The shutter opens for every slot within the mission's sortie limit, even
                        // an empty one, so only slots beyond sortie_number stay shuttered.
                        if (i < m_response.conditions.sortie_number)
                        {
                            GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("shutter").gameObject.SetActive(false);
                        }
                    }

                    for( int i=0 ; i<3 ; ++i )
                    {
                        if( i < sortie_cnt )
                        {
                            // Pilot id 0 means the sortie has no pilot, so the silhouette is
                            // hidden instead.
                            if( m_response.sortie[i].pilot != 0 )
                            {
                                loadMSPicCount++;

                                // パイロット画像のダウンロード
                                LoadMSPicture( delegate
                                 {
                                     loadMSPicCount--;
                                     if( loadMSPicCount == 0 )
                                     {
                                         EnableStartButton();
                                     }
                                 },
                                               i,
                                               ""+m_response.sortie[i].pilot,
                                               sortie_pilot_tex[i],
                                               GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("pilot").GetComponent<UITexture>(),
                                               TEX_KIND.TEX_PILOT);
                            }
                            else
                            {
                                GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("pilot_silhouette").gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("pilot_silhouette").gameObject.SetActive(false);
                        }
                    }

                    // Units dropped for exceeding the attack command limit are listed one name per
                    // line; while this dialog is open the state is eCostOverMessage, so image
                    // loads finishing meanwhile do not turn the briefing buttons on.
                    if( m_response.exclude_units.Length > 0 )
                    {
                        // 指揮力をオーバーしているため、部隊から除外したMSがあります
                        string msg = "攻撃指揮力を超えているため\n部隊から以下のMSを除外しました。\n\n";
                        for( int i = 0; i < m_response.exclude_units.Length; i++ )
                        {
                            msg += m_response.exclude_units[i] + "\n";
                        }

                        var dialog_obj = Instantiate(m_dialogPrefab);
                        dialog_obj.OpenMessageBoxDialog(msg, () => {
                            Destroy (dialog_obj.gameObject);
                            cost_over_anser = 1;
                        });

                        AllButtonDisable();

                        briefing_scene_state = BriefingSceneState.eCostOverMessage;
                    }

                    // 報酬情報ウィンドウを初期化
                    if(m_rewardsWindow.Initialize(m_response.clear_num, m_response.first_bonus, m_response.complete_bonus) == false)
                    {

                    }

                }
                else // エラーあり
                {
                    // An error dialog opens only when the reply gives a message; a non-zero code
                    // with an empty message opens nothing and leaves the state at eMain.
                    if(m_response.error.error_code != 0 && m_response.error.error_message != string.Empty)
                    {
                        /* 通信エラー発生 */
                        briefing_scene_state = BriefingSceneState.eTuusinError;

                        dialog_script = Instantiate(prefab_error_dialog);
                        // The OK callback only records the answer; Update then goes home.
                        dialog_script.OpenMessageBoxDialog (m_response.error.error_message + "\n\n", () => {
                            m_error_message_anser = 1;
                        });
                    }
                }

            }
        };

        // A failed request takes the same path as an empty response: buttons off, error dialog,
        // and home after OK via Update.
        json_request.FailRequestEvent += (ServerRequest.IServerRequest req, string reason) =>
        {
            /* ロードに失敗したとき */
            briefing_scene_state = BriefingSceneState.eFailRequestEvent;
            AllButtonDisable();

            dialog_script = Instantiate(prefab_error_dialog);
            dialog_script.OpenMessageBoxDialog (MESSAGE_BP_ERROR, () =>
                {
                    Destroy (dialog_script.gameObject);
                    m_error_message_anser = 1;
                });
        };

        // Starts the request coroutine; all the parsing above runs later inside its callbacks.
        StartCoroutine( json_request.Request());

        // ミッション用のサウンドを事前に読み込んでおく
        StartCoroutine( GetPlayStartMissionSE() );

        //スタートボタンのOnClickにToNextメソッドを設定
        List<EventDelegate> eventDelegateCollect = new List<EventDelegate>();
        // The start button's click list is replaced by one delegate that calls ToNext by name, so
        // renaming ToNext breaks the button without any compile error.
        EventDelegate evtDel = new EventDelegate();
        evtDel.target = this;
        evtDel.methodName = "ToNext";
        eventDelegateCollect.Add(evtDel);
        m_startButton.onClick = eventDelegateCollect;
    }

    // Use this for initialization
    void Start()
    {
        UITexture texture = GameObject.Find ("Briefing_enemy").transform.Find ("base_" + 1).Find ("ms").GetComponent<UITexture> ();
        // HOTween is initialised here because ShowRewardsWindow animates sprite alpha with it.
        Holoville.HOTween.HOTween.Init (false, true, true);

        // Same raid first-play test as in Awake, where goRaidFirstView is shown instead of enemy
        // portraits.
        if (TitleSceneScript.mRaidType > 0 && TitleSceneScript.mUserMissionRaidId == 0)
        {/* 大任務はじめてのプレイのときは敵モビルスーツ表示しない。 */
            goEnemyView.SetActive (false);
        }
        else
        {
            goEnemyView.SetActive (true);
        }
    }

    /// <summary>
    /// Dialog callbacks mostly just set answer fields; the navigation for those answers happens
    /// here, once per answer, while eMain and eStop do nothing.
    /// </summary>
    void Update()
    {
        switch (briefing_scene_state)
        {
        case BriefingSceneState.eStop:  /* いろんな画面遷移中は処理を行わない  */
            break;

        case BriefingSceneState.eMain:  /* メイン画面中  */
            break;

        case BriefingSceneState.eFailRequestEvent:      /* リクエスト失敗*/
            if(m_error_message_anser == 1)
            {
                /* ダイアログでOKを押したら元の画面に戻目。 */
                m_error_message_anser = 0;
                // The upper bar is found by its instance name "UpbarRoot(Clone)", which Unity
                // gives an instantiated UpbarRoot prefab; eStop then blocks any repeat during the
                // transition.
                GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToHome();

                briefing_scene_state = BriefingSceneState.eStop;
            }
            break;

        case BriefingSceneState.eTuusinError:        /* 通信エラー発生。サーバーメンテ*/
            if(m_error_message_anser == 1)
            {
                /* ダイアログでOKを押したらホームに戻る */
                m_error_message_anser = 0;
                GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToHome();

                briefing_scene_state = BriefingSceneState.eStop;
            }
            break;

        case BriefingSceneState.eErrorMessage_1:        /* 編成できていないのでメッセージを表示。*/
            // Reached both from the terrain dialog in ToNext and from ToForceSetting: Yes goes to
            // the formation screen and destroys the briefing root.
            if(error_anser == 1)
            {
                /* ダイアログでOKを押したら編成ページにとぶ。 */
                GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToForceSetting();
                Destroy(TitleSelectManager.Instance.m_TitleBriefingRoot.gameObject);

                briefing_scene_state = BriefingSceneState.eStop;
                error_anser = 0;
            }
            else if(error_anser == 2)
            {
                /* ダイアログでNOを押したらブリーフィング画面を使用可能に戻しておく */
                AllButtonEnable();

            // On No the screen is usable again, and the upper bar's back callback is set so a
            // later back press destroys the briefing root.
            upberjson.m_prevBackCB = () =>
            {
                Destroy(TitleSelectManager.Instance.m_TitleBriefingRoot.gameObject);
            };

                briefing_scene_state = BriefingSceneState.eMain;
                error_anser = 0;
            }
            break;

        case BriefingSceneState.eErrorMessage_2:        /* 編成できていないのでメッセージを表示。一部出撃不可*/
            // Yes needs nothing here; the Yes callback in ToNext already sends the create request
            // through ToNextForcing.
            if(error_anser == 1)
            {
                /* ダイアログではいをおしたら何もしない。（普通に一部出撃不可で出撃する）*/
                error_anser = 0;
            }
            else if(error_anser == 2)
            {/* ダイアログでNOを押したらタイトル選択ページにとぶ。 */

            // On No the briefing is left for title select, with the back callback set to destroy
            // the briefing root.
            upberjson.m_prevBackCB = () =>
            {
                Destroy(TitleSelectManager.Instance.m_TitleBriefingRoot.gameObject);
            };

                GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToTitleSelect();

                briefing_scene_state = BriefingSceneState.eStop;
                error_anser = 0;
            }
            break;

        // Reached after a failed create response's dialog is closed; the scene load runs once
        // because the state moves to eStop in the same frame.
        case BriefingSceneState.eErrorMessage_3:     /* エラー用にタイトルページに遷移*/

            /* ミッション失敗時、ミッションデータの状態が変わるのでミッション選択肢ページは破棄する。 */
            upberjson.m_prevBackCB = () =>
            {
                Destroy(TitleSelectManager.Instance.m_TitleBriefingRoot.gameObject);
            };

            UpperBarJSON.LoadNextScene("TitleSelect0618");
            briefing_scene_state = BriefingSceneState.eStop;
            break;

        case BriefingSceneState.eCostOverMessage:        /* 指揮力オーバー警告を表示中。*/
            // cost_over_anser is not reset; the move to eMain alone stops this branch from
            // repeating.
            if(cost_over_anser == 1)
            {
                /* ダイアログでOKを押したらブリーフィング画面を使用可能に戻す。 */
                AllButtonEnable();

                briefing_scene_state = BriefingSceneState.eMain;
            }
            break;
        }


    }

    /// <summary>
    /// Fades the BGM out over 0.5 seconds and calls StartMission when the fade ends.
    /// </summary>
    protected void WaitStartMissionSE()
    {
        // SEを再生し終わるまで遷移を待つ
        SoundManager.Instance.FadeOutBGM( 0.5f, StartMission);
    }

    /// <summary>
    /// Plays the mission start sound and then asks TitleSelectManager to enter the mission.
    /// </summary>
    protected void StartMission( bool flag = false )
    {
        // ミッション開始のSE再生
        SoundManager.Instance.LoadAndPlayUISE( SoundDivExtentions.GetSoundName( SoundDiv.SE_START_MISSION),
                                               SingletonMonoBehaviour<AudioClipLoader>.Instance);
        TitleSelectManager.Instance.ToMissionMain();
    }

    // ミッション用のサウンドを事前に読み込んでおく
    public IEnumerator GetPlayStartMissionSE()
    {
        // キャッシュの準備終わるまで
        while( !Caching.ready)
        {
            yield return null;
        }
        // Runs only after Caching.ready, then preloads the clip named for BGM_TUTORIAL_MISSION.
        SingletonMonoBehaviour<AudioClipLoader>.Instance.PreLoadAudioClip( SoundDivExtentions.GetSoundName( SoundDiv.BGM_TUTORIAL_MISSION), null);
    }

    // スタートボタン押下時のコールバックメソッド
    public void MissionStartButtonCB()
    {
        Application.LoadLevel("BattlePrototype");
    }

    /// <summary>
    /// Runs from the start button: every button goes off first, and each path either opens a dialog
    /// whose answer brings them back or moves to a transition. Terrain problems come before the BP
    /// check, and the create request is sent only when the state is still eMain after both.
    /// </summary>
    public void ToNext()
    {
        AllButtonDisable();

        /* 出撃可能かどうかのフラグ毎に処理を実装 */
        for( int i = 0; i < sortie_cnt ; i++ )
        {
            // State 0 takes priority over state 1; the guard stops a second state-0 unit from
            // opening another dialog in the same pass.
            if(m_response.sortie[i].state == 0 && briefing_scene_state != BriefingSceneState.eErrorMessage_1)
            {/* state=0のMSが含まれていたら、出撃することができない(TITLINEの地形がわからないため選択できないMS) */
                var dialog_obj = Instantiate(m_dialogPrefab);
                dialog_obj.OpenMessageBoxDialog("MSに地形適性がありません。\nこのままでは出撃不可能です。\nＭＡＰ戦用編成画面に移動しますか？\n\n", () => {
                    Destroy (dialog_obj.gameObject);
                    error_anser = 1;
                }, () => {
                    Destroy (dialog_obj.gameObject);
                    error_anser = 2;
                });

                briefing_scene_state = BriefingSceneState.eErrorMessage_1;
            }
            else if(m_response.sortie[i].state == 1)
            {/* ただし、一部選択不可のパターンは主任にアンケートをとると地形適性無し MSで出てくるときもするし、そのままでも出撃したいときには、そのままでも出撃できるようにしてあるためそのまま出撃させるようにする。 */
                // The partial warning opens only when no dialog is up and none of the first
                // sortie_cnt entries has state 0; e.g. states [1, 0, 2] skip it at index 0 because
                // FindIndex finds index 1, which then opens the state-0 dialog.
                if(briefing_scene_state != BriefingSceneState.eErrorMessage_1 && briefing_scene_state != BriefingSceneState.eErrorMessage_2
                   && Array.FindIndex(m_response.sortie, 0, sortie_cnt, s => s.state == 0) < 0)
                {
                    var dialog_obj = Instantiate(m_dialogPrefab);
                    dialog_obj.OpenMessageBoxDialog("一部のMSは地形適性が無いため\n戦闘に参加できません。\nこのまま出撃しますか？\n\n", () => {
                        Destroy (dialog_obj.gameObject);
                        // Yes sends the create request at once through ToNextForcing, skipping the
                        // BP check below.
                        ToNextForcing();
                        AllButtonDisable();
                        briefing_scene_state = BriefingSceneState.eStop;
                        error_anser = 1;
                    }, () => {
                        Destroy (dialog_obj.gameObject);
                        error_anser = 2;
                    });

                    briefing_scene_state = BriefingSceneState.eErrorMessage_2;
                }
            }
        }

        // BPチェック
        if( briefing_scene_state == BriefingSceneState.eMain && TitleSceneScript.mRaidType > 0 && !HasEnoughBP() )
        {
            // Reached only for raids when no terrain dialog is up and the upper bar's BP is below
            // the requirement; itemCount counts every item, not only those IsBpItem accepts.
            MissionItem[] items = m_response.items;
            int itemCount = (items != null) ? items.Length : 0;
            MissionItem item = null;

            if( itemCount > 0 )
            {
                UIDialogScript dialog = Instantiate( m_dialogPrefab);
                List<DialogItemObject> dialogObjects = new List<DialogItemObject>();
                // bpItems stays parallel to dialogObjects so the index the dialog returns picks
                // the matching item.
                List<MissionItem> bpItems = new List<MissionItem>();

                for( int i = 0; i < itemCount; ++i)
                {
                    item = items[i];
                    if( !IsBpItem( item))
                    {
                        continue;
                    }

                    // Each entry formats MESSAGE_BP_REQUIRED with the item's count and name and
                    // takes its icon from GetSpriteName.
                    dialogObjects.Add( new DialogItemObject( string.Format( MESSAGE_BP_REQUIRED, item.item_count, item.item_name), GetSpriteName( item.item_id)));
                    bpItems.Add( item);
                }

                dialog.OpenMessageBoxDialog( dialogObjects.ToArray(), (index) =>
                {
                    // Route parameters mirror the briefing request: title, stage and an optional
                    // "/prefix" segment.
                    object[] paramArray =
                    {
                        TitleSceneScript.select_title,
                        TitleSceneScript.select_stage,
                        (TitleSceneScript.m_event_prefix != string.Empty)
                            ? string.Format( "/{0}", TitleSceneScript.m_event_prefix )
                            : string.Empty
                    };

                    Dictionary<string, System.Object> sendData = new Dictionary<string, System.Object>();

                    sendData["item_id"] = bpItems[index].item_id;
                    // One item is used per choice; if BP is still short the player has to press
                    // start again.
                    sendData["use_count"] = 1;

				    // The listener is registered just before the request and removed in
				    // OnUseItemResponse, so each use adds and removes it once.
				    ApiManager.AddResponseListener<Evmelio.Api.Item.UseItem>( OnUseItemResponse);
				    ApiManager.StartRequest<Evmelio.Api.Item.UseItem>( sendData, paramArray );

                    Destroy( dialog.gameObject);
                },
                 () =>
                {
                    Debug.Log( "Call Cancel");
                    AllButtonEnable();
                    Destroy(dialog.gameObject);
                } );
            }
            else
            {
                // With no items the player can go to the item shop or cancel, which turns the
                // buttons back on.
                var dialog_obj = Instantiate(m_dialogPrefab);
                dialog_obj.OpenMessageBoxDialog( DIALOG_MESSAGE_BP_REQUIRED + "\n"+DIALOG_MESSAGE_SHOP_REASON + DIALOG_MESSAGE_SHOP, () => {
                    Destroy (dialog_obj.gameObject);
                    ToItemShop();
                }, () => {
                    AllButtonEnable();
                    Destroy (dialog_obj.gameObject);
                });
            }

            // Every BP-short path returns here, so no create request goes out until start is
            // pressed again.
            return;
        }

        if (briefing_scene_state == BriefingSceneState.eMain )
        {
            // Moved to eStop before the request so a second press or a late image callback cannot
            // enable the buttons or send another create.
            briefing_scene_state = BriefingSceneState.eStop;

            /* 作成処理を実行 */
            string eventPrefix = (TitleSceneScript.m_event_prefix != string.Empty) ? string.Format( "/{0}", TitleSceneScript.m_event_prefix ) : string.Empty;
            // The raid id becomes an extra path segment only when positive; e.g. id 42 gives "/42"
            // and id 0 an empty string.
            string raidPrefix = (TitleSceneScript.mUserMissionRaidId > 0) ? string.Format( "/{0}", TitleSceneScript.mUserMissionRaidId ) : string.Empty;

            var paramArray = new object[]{
                TitleSceneScript.select_title,
                TitleSceneScript.select_stage,
                eventPrefix,
                raidPrefix,
            };

			ApiManager.AddResponseListener<Evmelio.Api.Mission.Main.Create>(OnCreateResponse);
			ApiManager.StartRequest<Evmelio.Api.Mission.Main.Create>( null, paramArray );
        }

    }

    /// <summary>
    /// Passes the user data returned for the used item to the upper bar, turns the buttons back on
    /// and detaches itself from UseItem responses.
    /// </summary>
    private void OnUseItemResponse( Evmelio.Api.Common.ResponseBase responseBase )
    {
        Evmelio.Api.Item.UseItem responseJson = responseBase as Evmelio.Api.Item.UseItem;
		UpperBarJSON.GetInstance().Create (responseJson.user, true);

        AllButtonEnable();

		Evmelio.Manager.ApiManager.RemoveResponseListener<Evmelio.Api.Item.UseItem>(OnUseItemResponse);
    }

	/// <summary>
	/// Detaches itself first so each create registers a fresh listener; a non-zero status shows the
	/// server message and, after OK, Update moves to title select through eErrorMessage_3.
	/// </summary>
	private void OnCreateResponse( Evmelio.Api.Common.ResponseBase response_ )
	{
        Evmelio.Manager.ApiManager.RemoveResponseListener<Evmelio.Api.Mission.Main.Create>(OnCreateResponse);
        Evmelio.Api.Mission.Main.Create response = response_ as Evmelio.Api.Mission.Main.Create;

        if (response.status.status_code != 0)
        {
            Debug.LogWarning("statusCode: " + response.status.status_code + " " + response.status.status_message);
            var dialog_obj = Instantiate(m_dialogPrefab);
			dialog_obj.OpenMessageBoxDialog( response.status.status_message, () => {
                Destroy (dialog_obj.gameObject);
                briefing_scene_state = BriefingSceneState.eErrorMessage_3;
            });
            // eStop keeps Update idle while the error dialog is open.
            briefing_scene_state = BriefingSceneState.eStop;
            return;
        }
        // The nonce from this reply replaces the one kept from the briefing reply before the
        // mission starts.
        TitleSceneScript.my_nonce = response.nonce;

		WaitStartMissionSE();

		briefing_scene_state = BriefingSceneState.eStop;
	}


	/// <summary>
	/// Sends the create request directly with a form carrying the current API nonce. On success it
	/// goes to the mission only if the reply contains a nonce; a reply without one shows an error and goes home.
	/// </summary>
	public void ToNextForcing()
    {
        // Builds the same create route as ToNext; e.g. title 3, stage 5, prefix "ev" and raid id
        // 42 give .../create/3/5/ev/42.
        string event_prefix = "";
        string raid_prefix = "";

        if (TitleSceneScript.m_event_prefix != string.Empty)
        {
            event_prefix = "/" + TitleSceneScript.m_event_prefix;
        }

        if( TitleSceneScript.mUserMissionRaidId > 0)
        {
            raid_prefix = "/" + TitleSceneScript.mUserMissionRaidId;
        }

        /* 作成処理を実行 */
        var json_request = ServerRequest.ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/mission/main/create/"
                                                                      + TitleSceneScript.select_title + "/" + TitleSceneScript.select_stage
                                                                      + event_prefix + raid_prefix);

        json_request.SuccessRequestEvent += delegate(ServerRequest.ServerRequestJson request, System.Collections.IDictionary dic)
        {
            // Requestのロード結果を取得
            string loaded = request.RawResponse;
            if (string.IsNullOrEmpty(loaded))
            {
                var dialog_obj2 = Instantiate(m_dialogPrefab);
                dialog_obj2.OpenMessageBoxDialog (MESSAGE_BP_ERROR, () => {
                    // Each failure path installs a back callback that destroys the briefing root
                    // and then goes home.
                    Destroy (dialog_obj2.gameObject);

                    /* ダイアログでOKを押したらブリーフィングページ自体をはきする。元の画面に戻目。 */
                    GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().m_prevBackCB = () =>
                    {
                        Destroy(TitleSelectManager.Instance.m_TitleBriefingRoot.gameObject);
                    };

                    GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToHome();
                });
            }
            else
            {
                if (dic.Contains("nonce"))
                {
                    // Stored globally before the transition, as OnCreateResponse does.
                    TitleSceneScript.my_nonce = (string)dic["nonce"];

                    TitleSelectManager.Instance.ToMissionMain();
                }
                else
                {
                    var dialog_obj3 = Instantiate(m_dialogPrefab);
                    dialog_obj3.OpenMessageBoxDialog (MESSAGE_BP_ERROR, () => {
                        Destroy (dialog_obj3.gameObject);

                        /* ダイアログでOKを押したらブリーフィングページ自体をはきする。元の画面に戻目。 */
                        GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().m_prevBackCB = () =>
                        {
                            Destroy(TitleSelectManager.Instance.m_TitleBriefingRoot.gameObject);
                        };

                        GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToHome();
                    });
                }
            }

        };

        json_request.FailRequestEvent += (ServerRequest.IServerRequest request, string reason) =>
        {
            var dialog_obj = Instantiate(m_dialogPrefab);
            dialog_obj.OpenMessageBoxDialog (MESSAGE_BP_ERROR, () => {
                Destroy (dialog_obj.gameObject);

                /* ダイアログでOKを押したらブリーフィングページ自体をはきする。元の画面に戻目。 */
                GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().m_prevBackCB = () =>
                {
                    Destroy(TitleSelectManager.Instance.m_TitleBriefingRoot.gameObject);
                };

                GameObject.Find("UpbarRoot(Clone)").GetComponent<UpperBarJSON>().ToHome();
            });
        };

        // Unlike the briefing request, this one is sent with a form carrying ApiManager's current
        // nonce as post_nonce.
        WWWForm form = new WWWForm();
        form.AddField( "post_nonce", Evmelio.Manager.ApiManager.Nonce );


        StartCoroutine( json_request.Request( form));
    }

	private bool HasEnoughBP()
	{
        // Compared with >=; e.g. Bp 3 against mRequiredBp 3 is enough, Bp 2 is not.
        return (upberjson.Bp >= TitleSceneScript.mRequiredBp);
	}

	private bool IsBpItem(MissionItem item)
	{
        int itemId = item.item_id;
        // Only item ids 2, 9 and 101 count as BP items; GetSpriteName has to know the same ids.
        return (itemId == 2 || itemId == 9 || itemId == 101);
    }

	private string GetSpriteName(int itemID)
	{
        // Ids 2 and 9 share the "0002" sprite and 101 uses "0101"; any other id returns null.
        switch( itemID)
        {
            case 2:
            case 9:
                return "0002";
            case 101:
                return "0101";
            default:
                return null;
        }
    }

	private void ToItemShop()
	{
        upberjson.ToItemShop();
    }

    /* MSの画像を取得する */
    protected void LoadMSPicture(System.Action callBackAnonymousMethod, int i, string texture_name, Texture2D texture_2d, UITexture base_texture, TEX_KIND tex_kind, bool isDestroyed = false)
    {
        // Builds the asset path from kind and id; e.g. unit id 1234 gives
        // "card/mypage/mypage_1234.png" and pilot id 1234 gives
        // "card/pilot/mypage/mypage_1234.png".
        string dir = null;
        string filename = null;
        /* 取得してきたモビルスーツのIDから、モビルスーツ画像を探す。マジックナンバー無し */
        if (tex_kind == TEX_KIND.TEX_UNIT)
        {
            dir = "card/mypage/";
            filename = "mypage_";
        }
        else
        {
            dir = "card/pilot/mypage/";
            filename = "mypage_";
        }

        // The callback always ends by calling callBackAnonymousMethod, even when no texture
        // arrives, so an image that fails to load still lowers loadMSPicCount.
        AssetManager.LoadCacheOrDownLoadObject(dir + filename + texture_name + ".png", 1, typeof(Texture), delegate(object obj, ConnectResponceInfo info)
        {
            // キャッシュから画像が取得できた場合
            Texture2D _tex = obj as Texture2D;
            if (_tex != null)
            {
                // 停止中・大破はグレースケールにして暗く

                if (isDestroyed)
                {
                    // Destroyed units get a new material on shGrayscale, tinted to 60 of 255 per
                    // channel, which darkens the greyed portrait.
                    Material new_material = new Material(shGrayscale);
                    new_material.mainTexture = _tex;
                    base_texture.material = new_material as Material;
                    base_texture.color = (Color)new Color32(60, 60, 60, 255);
                }
                else
                {
                    // Shader.Find looks the shader up by name at runtime; each load creates a new
                    // material for its texture.
                    Material new_material = new Material(Shader.Find("Unlit/Transparent Colored"));
                    new_material.mainTexture = _tex;
                    base_texture.material = new_material as Material;
                }
            }

            callBackAnonymousMethod.Invoke();
        });
    }

    protected void AllButtonDisable()
    {
        // Unlike DisableStartButton this also locks the upper bar; m_hideRewardsButton is not
        // touched, so it stays usable while the rewards window is open.
        m_startButton.isEnabled = false;
        m_ForceSettingButton.isEnabled = false;
        // The rewards button's component is switched through enabled rather than isEnabled.
        m_showRewardsButton.enabled = false;

        UpperBarJSON.GetInstance().SetEnableAllButtons(false);
    }

    protected void AllButtonEnable()
    {
        // Turns everything on whatever briefing_scene_state is, unlike EnableStartButton.
        m_startButton.GetComponent<UIButton>().isEnabled = true;
        m_ForceSettingButton.GetComponent<UIButton>().isEnabled = true;
        m_showRewardsButton.enabled = true;

        UpperBarJSON.GetInstance().SetEnableAllButtons(true);
    }

    /// <summary>
    /// Toggles the rewards window by playing its child tweeners forward or in reverse and fading
    /// dimmedSprites toward the open or closed alpha; the window's y scale tells which phase it is
    /// in.
    /// </summary>
    public void ShowRewardsWindow(bool enabled)
    {
        const float baseAlpha = 0.075f;
        const float baseAlphaInTween = 0.05f;

        // 出現/消え中は再度押すと処理を無視
        if (m_rewardsWindow.transform.localScale.y > 0.01f &&
            m_rewardsWindow.transform.localScale.y < 1.0f)
        {
            // e.g. a y scale of 0.5 means a tween is still running, so the press is ignored.
            return;
        }

        if(enabled == true)
        {
            // 出現済ならもう一度押すと消えるボタンが不要
            if(m_rewardsWindow.transform.localScale.y >= 1.0f)
            {
                // Pressing show while the window is fully open closes it instead.
                ShowRewardsWindow(false);
                return;
            }

            // The buttons stay off while the window is open; the closing path turns them back on.
            AllButtonDisable();

            var tweens = m_rewardsWindow.GetComponentsInChildren<UITweener>();

            foreach (var tween in tweens)
            {
                // The sprite setup runs inside the tweener loop, so with no tweeners under the
                // window the sprites are left unchanged.
                foreach (var sprite in dimmedSprites)
                {
                    // Why: matでもalpha調整できてしまうが見えなくならず暗くなるUIをTweenColorで作ってしまい、tweenColorだと暗くならないので、ここでのみTweenColorで作った分だけの対処
                    TweenColor tweenColor = sprite.GetComponent<TweenColor>();
                    if (tweenColor != null)
                    {
                        // Sprites with TweenColor get their alphas set so the existing tween fades
                        // between 0.075 and 0.05; the others fade to 0.075 over 0.1 seconds with
                        // HOTween.
                        tweenColor.delay = 0f;
                        tweenColor.from.a = baseAlpha;
                        tweenColor.to.a = baseAlphaInTween;
                    }
                    else
                    {
                        Holoville.HOTween.HOTween.To(sprite, 0.1f, "alpha", baseAlpha);
                    }
                }

                tween.PlayForward();
            }
        }
        else
        {
            var tweens = m_rewardsWindow.GetComponentsInChildren<UITweener>();

            foreach (var tween in tweens)
            {
                tween.PlayReverse();
            }

            foreach (var sprite in dimmedSprites)
            {
                // Why: 上記「出現時」に反対の処理、「アニメーション終了後に食い気味にtweenColorを作り始める」と、まれにバグが発生し「暗い状態のまま消える」ケースが発生。「3Dタッチ動作のみ以前の指定α値を正確に再現した」もの
                TweenColor tweenColor = sprite.GetComponent<TweenColor>();
                if (tweenColor != null)
                {
                    // The tween is disabled while its values change and enabled again afterwards,
                    // now with both ends at alpha 1 after a 0.3 second delay.
                    tweenColor.enabled = false;
                    tweenColor.delay = 0.3f;
                    tweenColor.from.a = 1f;
                    tweenColor.to.a = 1f;
                    tweenColor.enabled = true;
                }
                else
                {
                    // Sprites without TweenColor go back to alpha 1 over 0.2 seconds after a 0.2
                    // second delay.
                    Holoville.HOTween.HOTween.To(sprite, 0.2f, new Holoville.HOTween.TweenParms().Prop("alpha", 1.0f).Delay(0.2f));
                }
            }

            // The buttons return at once while the closing tween still runs; the scale check at
            // the top ignores presses until it ends.
            AllButtonEnable();
        }
    }

    public void OpenRewardsWindow()
    {
        // Used by the show button.
        ShowRewardsWindow(true);
    }

    public void CloseRewardsWindow()
    {
        // Used by the hide button.
        ShowRewardsWindow(false);
    }

    /// <summary>
    /// Plays the menu sound and asks whether to open the formation screen; the answer is handled in
    /// Update under eErrorMessage_1.
    /// </summary>
    public void ToForceSetting()
    {
        SoundManager.Instance.LoadAndPlayUISE( SoundDivExtentions.GetSoundName( SoundDiv.SE_PUSH_MENU_BUTTON),
                                               SingletonMonoBehaviour<AudioClipLoader>.Instance);

        AllButtonDisable();
        var dialog_obj = Instantiate(m_dialogPrefab);
        dialog_obj.OpenMessageBoxDialog("部隊編成画面に移動しますか？\n\n", () => {
            Destroy (dialog_obj.gameObject);
            error_anser = 1;
        }, () => {
            Destroy (dialog_obj.gameObject);
            error_anser = 2;
        });

        briefing_scene_state = BriefingSceneState.eErrorMessage_1;
    }

    /* ミッション詳細をダウンロードするまではスタートボタンを取る。 */
    protected void DisableStartButton()
    {
        // Leaves the upper bar as it is, unlike AllButtonDisable.
        m_showRewardsButton.enabled = m_startButton.isEnabled = m_ForceSettingButton.isEnabled = false;
    }

    /* ミッション詳細をダウンロードしたらスタートボタンをおせるようにする */
    protected void EnableStartButton()
    {
        // The briefing buttons turn on only in eMain, so a dialog opened before the last image
        // arrives keeps them off; the upper bar is enabled in every state.
        if(briefing_scene_state == BriefingSceneState.eMain)
        {
            m_startButton.isEnabled = true;
            m_ForceSettingButton.isEnabled = true;
            m_showRewardsButton.enabled = true;
        }

        UpperBarJSON.GetInstance().SetEnableAllButtons(true);
    }
}
