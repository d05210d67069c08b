/*
 * Keeps one named VersionViewer object, optionally kept across scene loads, and the host name read
 * from PlayerPrefs.
 */
using UnityEngine;

public class VersionViewer : MonoBehaviour
{
    public Vector2 position;

    static string _HostName;
    public const string DEV_SERVER_NAME = "debServerName";

    public static void Create(bool dontDestroy = true)
    {
        GameObject go = GameObject.Find("VersionViewer");
        if (go == null)
        {
            go = new GameObject("VersionViewer");
            if (dontDestroy)
            {
                DontDestroyOnLoad(go);
            }
            go.AddComponent<VersionViewer>();
        }
        // Runs on every call, even when the object already exists, so the host name is reread from
        // the debServerName key and is empty when unset.
        _HostName = PlayerPrefs.GetString(DEV_SERVER_NAME, string.Empty);
    }

    public static void Destroy()
    {
        GameObject go = GameObject.Find("VersionViewer");
        if (go != null)
        {
            Destroy(go);
        }
    }

    void Start()
    {
        position.x = Screen.width;
        position.y = Screen.height;
    }
}
