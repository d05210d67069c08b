/*
 * Reads the Android package info through JNI. GetAppVersionName returns the versionCode as a
 * string and stores the PackageInfo in javaObjInfo. GetBuildVersionName reads from that stored
 * object, so it depends on GetAppVersionName having run first. It formats the result as
 * versionName and then the code in parentheses, for example "1.2.0 (45)".
 */
using UnityEngine;

public sealed class BundleVersion
{

    public static AndroidJavaObject javaObjInfo;

    private static string GetVersionName()
    {
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com/unity3d/player/UnityPlayer");

        AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        AndroidJavaObject pm = context.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject info = pm.Call<AndroidJavaObject>("getPackageInfo", context.Call<string>("getPackageName"), 0);
        javaObjInfo = info;
        return info.Get<int> ("versionCode").ToString();
    }


    public static string GetAppVersionName()
    {
        return GetVersionName();
    }

    public static string GetBuildVersionName()
    {
        string versionName = javaObjInfo.Get<string> ("versionName") + " (" + javaObjInfo.Get<int> ("versionCode").ToString() + ")";

        return versionName;
    }
}
