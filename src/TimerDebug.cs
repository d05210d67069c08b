/*
 * Shows three running times on screen: realtime since startup, wall-clock time since Start, and
 * elapsed time by a web time server. Start fetches the server time once and sets a baseline. After
 * a resume from pause, the time is fetched again if more than 20 realtime seconds have passed
 * since the last fetch. FixedUpdate adds the realtime passed since the latest fetch to the server
 * clock's advance over the baseline.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;
using System.Globalization;

public class TimerDebug : MonoBehaviour
{
    /// <summary>
    /// Targets for the three displays written in FixedUpdate.
    /// </summary>
    public UnityEngine.UI.Text uiServerTime;
    public UnityEngine.UI.Text uiDateTime;
    public UnityEngine.UI.Text uiRealTimeSinceStartup;

    // NTP取得に使用するサーバのURL
    public const string NTP_SERVER_1 = "https://ntp-a1.nict.go.jp/cgi-bin/time";

    // NTP取得で取ってきたstringをDateType型でparseするためのフォーマット
    public const string NTP_PARSE_FORMAT = "ddd MMM d HH':'mm':'ss yyyy zzz";

    // 現在時刻
    public System.DateTime _serverTime;
    /// <summary>
    /// _serverFirstGetTime is the first server reading and the baseline for the elapsed display;
    /// _startDate is the local clock at Start.
    /// </summary>
    public System.DateTime _serverFirstGetTime;
    public System.DateTime _startDate;

    // Startが呼び出されてから経過時間
    private float _serverRealTimer;

    /// <summary>
    /// Stays true until the first fetch completes, which keeps the server display from updating
    /// before then.
    /// </summary>
    private bool _isFirstCall = true;

    private System.Collections.IEnumerator OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
        }
        else
        {
            Debug.Log("OnApplicationPause: Resumed");

            // Fetches again only when more than 20 realtime seconds have passed since the last
            // fetch; the response headers are logged.
            if (Time.realtimeSinceStartup - _serverRealTimer > 20)
            {
                // NTPサーバから取得した時刻文字列
                string serverDataTimeString;

                // NTPサーバに接続して現在時刻をそう探してくるコルーチン
                using (WWW www = new WWW(NTP_SERVER_1))
                {
                    yield return www;

                    // responseHandleの中身を全て確認する
                    // Key:Value
                    if (www.responseHeaders.Count > 0)
                    {
                        foreach (var item in www.responseHeaders)
                        {
                            Debug.Log("responseHeaders: " + item.Value + "=" + item.Key);
                        }
                    }
                    // 時刻情報をStringのみで取得
                    string dateTimeString = www.text.Trim();
                    // 日本標準時間版に表現方法を変更
                    serverDataTimeString = System.Text.RegularExpressions.Regex.Replace(dateTimeString, "JST$", "+0900");
                }

                // The trailing JST abbreviation was replaced with a numeric offset for the zzz
                // part of the format. If parsing fails, TryParseExact sets _serverTime to
                // DateTime.MinValue; the realtime mark is updated either way.
                DateTime.TryParseExact(serverDataTimeString, // 解凍する上での元となる時刻を保持する変数
                    NTP_PARSE_FORMAT, // 解凍する時に使用するフォーマット
                    DateTimeFormatInfo.InvariantInfo, // フォーマッタのprovider情報に国際化対応をしない
                    DateTimeStyles.None,
                    out _serverTime);    // 解憑いて終わった時間を代入する場所
                _serverRealTimer = Time.realtimeSinceStartup;
            }
        }
    }

    // NTPサーバに接続して、変更する方のコルーチン
    private System.Collections.IEnumerator CoCheckServerTime()
    {
        {
            // NTPサーバから取得した時刻文字列
            string serverDataTimeString;

            // NTPサーバに接続して現在時刻を探してくるコルーチン
            using (WWW www = new WWW(NTP_SERVER_1))
            {
                yield return www;
                // 時刻情報をStringのみで取得
                string dateTimeString = www.text.Trim();
                // 日本標準時間版に表現方法を変更
                serverDataTimeString = System.Text.RegularExpressions.Regex.Replace(dateTimeString, "JST$", "+0900");
            }

            DateTime.TryParseExact(serverDataTimeString, // 解凍する上での元となる時刻を保持する変数
                NTP_PARSE_FORMAT, // 解凍する時に使用するフォーマット
                DateTimeFormatInfo.InvariantInfo, // フォーマッタのprovider情報に国際化対応をしない
                DateTimeStyles.None,
                out _serverTime);    // 解憑いて終わった時間を代入する場所
        }
        // Records the fetch moment and the baseline reading, then turns on the server display.
        _serverRealTimer = Time.realtimeSinceStartup;
        _serverFirstGetTime = _serverTime;
        _isFirstCall = false;
        yield return null;
    }

    void Start()
    {
        // 自動的な画面のOFFを不能にする
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The screen is kept from sleeping, and the local start time is taken before the first
        // fetch begins.
        _startDate = System.DateTime.Now;
        StartCoroutine(CoCheckServerTime());
    }

    void OnDestroy()
    {
    }

    void FixedUpdate()
    {
        // ゲーム起動からの経過時間を見る
        TimeSpan totalRealTimeSinceStartup = new TimeSpan(0, 0, 0, (int)Time.realtimeSinceStartup);
        // dateTimeの経過時間を見る
        TimeSpan spentTime = System.DateTime.Now - _startDate;

        // Server elapsed time is the realtime since the last fetch plus how far the server clock
        // moved between the first and last fetches, truncated to whole seconds. Example: a refetch
        // 90 server seconds after the first, then 5 more seconds, gives 95 s, shown as 00:01:35.
        if (!_isFirstCall)
        {
            TimeSpan tmpTime = _serverTime - _serverFirstGetTime;
            TimeSpan serverTime = new TimeSpan(0, 0, 0, (int)(Time.realtimeSinceStartup - _serverRealTimer + tmpTime.TotalSeconds));
            uiServerTime.text = serverTime.ToString();
        }

        // The wall-clock and startup displays update every fixed step, with or without a server
        // fetch.
        uiDateTime.text = spentTime.ToString();
        uiRealTimeSinceStartup.text = totalRealTimeSinceStartup.ToString();
    }
}
