/*
 * Catches Unity's error and exception log messages, shows them and custom messages as a colored
 * on-screen list in debug builds, and sends each new error, once per stack trace, to the game
 * server's error-report endpoint. HandleLog is hooked to Application.logMessageReceived while
 * enabled. It writes to the static _logLines list that OnGUI draws, then checks the static
 * _errorList and the _errorConfig filter before building the report form. CheckErrorReport lets
 * the server set that filter. Start keeps the first instance alive across scene loads and destroys
 * later ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using FenvaTo;
using FenvaTo.ServerRequest;

public class GAWDebugGUI : MonoBehaviour
{
	/// <summary>
	/// The server's error_control integer is cast straight to this enum, so its values 0 to 3 map
	/// in declaration order.
	/// </summary>
	public enum EErrorReport
	{
		None,
		Error,
		Exception,
		ErrorAndException,
	}
	
	/// <summary>
	/// Shared by every instance and the static loggers. Each add trims only when the count is above
	/// MAX_LINE, so the list holds at most 101 entries: at 101, one is removed before the next add.
	/// </summary>
	public static List<LogItem> _logLines = new List<LogItem>();
	
	public static bool ShowCustomLog = false;
	
    protected static GAWDebugGUI _instance = null;
	protected EErrorReport _errorConfig = EErrorReport.ErrorAndException;
	/// <summary>
	/// Stack traces already seen. A trace is recorded before the filter runs, so an error skipped
	/// under one setting is not sent later after the setting changes.
	/// </summary>
	protected static List<string> _errorList = new List<string>();
	
    public EErrorReport errorConfig
    {
        get
        {
            return _errorConfig;
        }
        set
        {
            _errorConfig = value;
        }
    }
	
	public static GAWDebugGUI Instance
	{
		get
		{
			return _instance;
		}
	}

    /// <summary>
    /// Does nothing unless ShowCustomLog is set and the game is playing. The arguments are joined
    /// with commas, so CustomLog("hp", 10) adds the yellow line "hp, 10".
    /// </summary>
    public static void CustomLog(params object[] objs)
    {
		if(!ShowCustomLog)
		{
			return;
		}
		
        string str = string.Empty;
        for (int i = 0; i < objs.Length; ++i)
        {
            if (i == 0)
            {
                str += objs[i].ToString();
            }
            else
            {
                str = str + ", " + objs[i].ToString();
            }
        }

        if (Application.isPlaying)
        {
            if (_logLines.Count > MAX_LINE)
			{
                _logLines.RemoveAt(0);
			}
            _logLines.Add(new LogItem(str, Color.yellow));
        }
    }

    public static void CustomLog(string msg, Color color)
    {
        if (!ShowCustomLog)
        {
            return;
        }

        if (Application.isPlaying)
        {
            if (_logLines.Count > MAX_LINE)
            {
                _logLines.RemoveAt(0);
            }

            _logLines.Add(new LogItem(msg, color));
        }
    }

    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }
	
    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }
	
	public void CheckErrorReport()
	{
		string url = GameConfig.ServerDomain + "/api/analytics/error_report/check_config";

		FenvaTo.ServerRequest.ServerRequestJson req = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(url,FenvaTo.ServerRequest.ResponseType.Text);
		// Runs on a successful response. A missing error_control gives 0, which is None and stops
		// all sending; any error_code other than "0" reloads the active scene.
		req.SuccessRequestEvent += (ServerRequestJson _req, System.Collections.IDictionary response) => {
			_errorConfig = (EErrorReport)GAWUtils.GetInt(response, "error_control", 0);
			if (_req.Error["error_code"].ToString() != "0")
			{
				string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
				UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);
			}
		};
		StartCoroutine(req.Request());
    }
	
	/// <summary>
	/// The first instance survives scene loads and clears the dedup list; any later copy destroys
	/// its own GameObject.
	/// </summary>
	void Start()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
		else
		{
			_errorList.Clear();
            
			DontDestroyOnLoad(gameObject);
	        _instance = this;
			_errorConfig = EErrorReport.ErrorAndException;
	    }
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // UnityErrorOrException
        if (type == LogType.Error || type == LogType.Exception )
        {
            // In debug builds every error is shown, repeats included, and the filter is reset to
            // ErrorAndException before each check, so the server's setting has no effect there.
            if (Debug.isDebugBuild)
            {
                LogOnGUI(logString);
                LogOnGUI(stackTrace);
                
				_errorConfig = EErrorReport.ErrorAndException;
            }
			
            if (_errorList.Contains(stackTrace))
            {
                return;
            }
            
            _errorList.Add(stackTrace);
			if (_errorConfig == EErrorReport.None)
			{
				return;
			}
			
			if (_errorConfig == EErrorReport.Error && type != LogType.Error)
			{
				return;
			}
			if (_errorConfig == EErrorReport.Exception && type != LogType.Exception)
			{
				return;
			}
			
	        string url = GameConfig.ServerDomain + "/api/analytics/error_report/log_error";
			
			FenvaTo.ServerRequest.ServerRequestJson req = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(url,FenvaTo.ServerRequest.ResponseType.Text);
			
			WWWForm form = new WWWForm();
			// error_type carries the LogType as its integer value.
			form.AddField("development_log",Debug.isDebugBuild?1:0);
			form.AddField("system_name","android");
			form.AddField("os_version",AndroidSystem.GetOSVersion());
			form.AddField("app_version",BundleVersion.GetAppVersionName());
			form.AddField("app_scene",Application.loadedLevelName);
			form.AddField("error_type",(int)type);
			form.AddField("error_message",logString);
			form.AddField("error_stackTrace",stackTrace);
			
	        StartCoroutine(req.Request(form));
        }
    }
	
	static void LogOnGUI(params object[] objs)
    {
        string str = string.Empty;
        for (int i = 0; i < objs.Length; ++i)
        {
            if (i == 0)
            {
                str += objs[i].ToString();
            }
            else
            {
                str = str + ", " + objs[i].ToString();
            }
        }

        if (Application.isPlaying)
        {
            if (_logLines.Count > MAX_LINE)
                _logLines.RemoveAt(0);

            _logLines.Add(new LogItem(str, Color.red));
        }
    }

    /// <summary>
    /// Draws only in debug builds. Iterating backwards puts the newest line at the top, and the
    /// clear button fills an 80 by 50 box in the top-right corner.
    /// </summary>
    void OnGUI()
    {
        if (!UnityEngine.Debug.isDebugBuild) return;

        if (_logLines.Count > 0)
        {
            GUI.color = Color.yellow;
            if (GUI.Button(new Rect(Screen.width - 80, 0, 80, 50), "clear"))
            {
                _logLines.Clear();
            }

            GUI.skin.font = null;
            GUI.skin.button.fontSize = 12;
            for (int i = _logLines.Count - 1; i >= 0; --i)
            {
                string msg = _logLines[i].Text;
                GUI.color = _logLines[i].TextColor;
                GUILayout.Label(msg);
            }

            GUI.color = Color.white;
        }
    }

    const int MAX_LINE = 100;
	
    public class LogItem 
    {
        public string Text;
        public Color TextColor;

        public LogItem(string text, Color color){
            Text = text;
            TextColor = color;
        }
    }
}
