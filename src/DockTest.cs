/*
 * Debug test screen. In development builds, OnGUI draws a full-width, scrolling, one-column button
 * grid: the first button loads the DebugLogin scene and the second clears Unity's asset bundle
 * cache. The Login coroutine posts the uuid field to the register API and waits for the reply. If
 * the body parses as a JSON dictionary, it turns the Set-Cookie header into a Cookie through
 * ParseCookie and stores it in both DockConfig and CookieManager. It then starts the
 * DownloadAssetBundle coroutine by name.
 */
using System;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using HtmlAgilityPack;
using UnityEngine;

public class DockTest : MonoBehaviour
{
    [SerializeField]
    string uuid="00000000-0000-0000-0000-000000000000";
    private Vector2 scroll;

    int gridId = -1;
    string[] names = new string[] { "Debug User List", "Cache Clear" };

    IEnumerator Login()
    {
        // Submit our Login Form Request
        WWWForm form = new WWWForm ();

        form.AddField ("uiid", uuid);

        using (WWW www = new WWW (DockConfig.RegisterAPI, form.data))
        {
            // Yielding 0 resumes the loop on the next frame, so polling stops as soon as the
            // request finishes or reports an error.
            while (!www.isDone && www.error == null)
                yield return 0;

            // Leaving here on an error also skips the DownloadAssetBundle start at the end.
            if (!string.IsNullOrEmpty (www.error))
            {
                Debug.Log (www.error);
                yield break;
            }

            IDictionary dict = MiniJSON.Json.Deserialize (www.text) as IDictionary;

            if (dict != null)
            {
                Debug.Log (www.text);

                Cookie c = ParseCookie (www.responseHeaders ["SET-COOKIE"]);
                DockConfig.Cookie = c;
                CookieManager.Manager.SetCookie (c.Name, c.Value, c.Path, c.Domain);
            }
        }
        // This also runs when the body was not a JSON dictionary, in which case no cookie was
        // stored. Starting by string name is what allows StopCoroutine with the same name to stop
        // it.
        StartCoroutine ("DownloadAssetBundle");
    }

    void OnGUI()
    {
        if (Debug.isDebugBuild)
        {
            GUI.skin.button.fixedHeight = 100;
            GUI.skin.button.fontSize = 20;

            scroll = GUILayout.BeginScrollView (scroll, GUILayout.Width (Screen.width));
            // SelectionGrid returns the index of the pressed button. gridId starts at -1, so no
            // case runs until a button is chosen.
            gridId = GUILayout.SelectionGrid (gridId, names, 1, GUILayout.Width (Screen.width - 100));
            GUILayout.EndScrollView ();

            if (0 <= gridId && gridId < names.Length)
            {
                switch (gridId)
                {
                    case 0:
                        Application.LoadLevel ("DebugLogin");
                        break;
                    case 1:
                        Caching.CleanCache ();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Any key other than expires, max-age, path or domain (in any letter case) is taken as the
    /// cookie name and value, and the last such pair wins.
    /// </summary>
    Cookie ParseCookie(string cookieString)
    {
        Cookie ck = new Cookie();
        // Each segment between semicolons is one attribute. For example, "sid=abc; Path=/;
        // HttpOnly" gives Name sid, Value abc and Path /, and HttpOnly is skipped.
        string[] chks = cookieString.Split(new char[]{';'});
        foreach (string s in chks)
        {
            // A count of 2 splits only at the first equals sign, so "a=b=c" gives key a and value
            // b=c.
            string[] pm = s.Split(new char[]{'='}, 2);

            // Flag-only attributes (e.g. HttpOnly) carry no value
            if (pm.Length < 2)
                continue;

            string key = pm[0].Trim();
            string value = pm[1].Trim();

            switch(key.ToLowerInvariant())
            {
                // max-age is matched here only so that it is not taken as the cookie name; its
                // value is dropped.
                case "max-age" :
                break;
                case "expires" : 
                // DateTime.Parse throws a FormatException if the expiry text cannot be parsed.
                ck.Expires = DateTime.Parse(value);
                break;
                case "path" :
                ck.Path = value;
                break;
                case "domain" :
                ck.Domain = value;
                break;
                default:
                ck.Name = key;
                ck.Value = value;
                break;
            }
        }
        return ck;
    }
}
