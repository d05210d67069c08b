/*
 * Holds battle hand-off data in static fields that outlive scene loads. SetBattleData takes one
 * log or a JSON string, which may carry a WebView prefix and may hold either one log or an array
 * of round logs. FetchBattleData then returns the logs one at a time while RoundIndex counts up to
 * RoundMax. BattleEndScriptVuew reads these fields, plus FromScene and ShutterProxy, to decide
 * where to go next, and the instance methods load scenes by name.
 */
using Evmelio.Api.Mission.Main;
using Evmelio.Tutorial;
using LitJson;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleTransitionManager : MonoBehaviour
{
    public static string _event_title;
    private static readonly string WEBVIEW_PREFIX = "unity:battle_scene";
    private static readonly int WEBVIEW_PREFIX_LENGTH = WEBVIEW_PREFIX.Length;

    private static bool _isFromWebView;
    public static bool IsFromWebView { get { return _isFromWebView; } }

    private static string _json;
    public static string JsonString { get { return _json; } }

    private static string _fromScene;
    public static string FromScene { get { return _fromScene; } }

	//チュートリアル用プロキシ
	private static TutorialShutterTrigger _shutterProxy;
	public static TutorialShutterTrigger ShutterProxy { get { return _shutterProxy; } }
   
    private static bool _isPvp;

    private static int _roundIndex = 0;
    public static int RoundIndex { get { return _roundIndex; } }

    private static int _roundMaxNum = 0;
    public static int RoundMax { get { return _roundMaxNum; } }

    private static Evmelio.Api.Mission.Main.BattleLog[] _battleLogs;

    public static Evmelio.Api.Mission.Main.BattleLog GetCurrentBattleLog()
    {
        // RoundIndex is the next round to fetch, so after FetchBattleData this reads the log just
        // before it, which is the one playing.
        return _battleLogs[_roundIndex > 0 ? _roundIndex - 1 : 0];
    }

    //バトルログのアレイ取得
    public static Evmelio.Api.Mission.Main.BattleLog[] GetBattleLogs()
    {
        return _battleLogs;
    }

    /// <summary>
    /// バトル遷移用のバトルログjson形式をセット.
    /// </summary>
    public static void SetBattleData(Evmelio.Api.Mission.Main.BattleLog battleLog_)
    {
        // Treats the single log as a one-round battle; unlike the string overload, it leaves
        // FromScene and the WebView flag unchanged.
        _battleLogs = new Evmelio.Api.Mission.Main.BattleLog[] { battleLog_ };
        _isPvp = false;
        _roundIndex = 0;
        _roundMaxNum = 1;
    }

    public static void SetBattleData(string json_)
    {

        // FromScene is cleared here, so SetFromScene must be called after this overload for its
        // value to survive.
        _fromScene = string.Empty;
        // IndexOf finds the prefix anywhere, but Substring cuts WEBVIEW_PREFIX_LENGTH characters
        // off the front, which removes the prefix when the string starts with it.
        _isFromWebView = (json_.IndexOf(WEBVIEW_PREFIX) != -1);

        if (_isFromWebView)
        {
            _json = json_.Substring(WEBVIEW_PREFIX_LENGTH, json_.Length - WEBVIEW_PREFIX_LENGTH);
        }
        else
        {
            _json = json_;
        }

        try
        {
            // JSON that does not decode as one log throws JsonException and is decoded again as an
            // array with one log per round.
            var log = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Mission.Main.BattleLog>(_json);
            _battleLogs = new Evmelio.Api.Mission.Main.BattleLog[] { log };
            _isPvp = false;
            _roundIndex = 0;
            _roundMaxNum = 1;
        }
        catch (JsonException e)
        {
            UnityEngine.Debug.Log(e);
            // An exception from this second decode leaves the method, because the catch clauses
            // cover only the try block; a non-JSON exception from the first decode is only logged,
            // and the previous logs stay in place.
            _battleLogs = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Mission.Main.BattleLog[]>(_json);
            _isPvp = true;
            _roundIndex = 0;
            _roundMaxNum = _battleLogs.Length;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }


    }

    /// <summary>
    /// バトル遷移前回のシーン名を保持する.
    /// </summary>
    /// <param name="name"></param>
    public static void SetFromScene(string name)
    {
        _fromScene = name;
    }

    public static Evmelio.Api.Mission.Main.BattleLog FetchBattleData()
    {
        // Returns the log at RoundIndex and then advances it: with 3 logs, successive calls give
        // logs 0, 1 and 2, then null, leaving RoundIndex at 3, equal to RoundMax. A call before
        // any SetBattleData throws, because _battleLogs is still null.
        if (_battleLogs.Length > _roundIndex)
        {
            return _battleLogs[_roundIndex++];
        }
        return null;
    }

    /// <summary>
    /// チュートリアルプロキシ取得
    /// </summary>
    /// <param name="shutter"></param>
    public static void SetShutterProxy(TutorialShutterTrigger shutter)
    {
        _shutterProxy = shutter;
    }

    public void Start()
    {

    }

    public void NextScene(string sceneName)
    {
        Application.LoadLevel(sceneName);
    }

    public void NextScene_Battle(string param)
    {
        // The data is stored before the load, so it is already in the static fields when the
        // Battle scene starts.
        BattleTransitionManager.SetBattleData(param);
        NextScene("Battle");
    }

    public void ShowMissionScene()
    {
        // LoadingURL is set to the home path on the host before the scene load starts.
        WebViewController.LoadingURL = WebViewController.Host + "/user/home";
        Application.LoadLevelAsync("TitleSelect0618");
    }

    public void ShowDockScene()
    {
        WebViewController.LoadingURL = WebViewController.Host + "/user/home";
        Application.LoadLevelAsync("DockMissionPartySetting");
    }
}
