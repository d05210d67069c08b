/*
 * Reads Android default SharedPreferences through JNI: Start fetches the current activity's
 * default preferences object and keeps it, and the getters call getBoolean and getString on it.
 */
using UnityEngine;
using Evmelio.Common;

public class NativePreferences : SingletonMonoBehaviour<NativePreferences>
{
    //プリファレンス
    private AndroidJavaObject preferences;
    
    // Initialization
    void Start() 
    {
        Debug.Log("HG - Preferences, starting up.");
        // The using blocks release the temporary Java references to the player class, activity and
        // manager; only the preferences object is kept.
        using( var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") ) {
            using( var currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity") ) {
                using( var PreferenceManager = new AndroidJavaClass("android.preference.PreferenceManager") ) { 
                    preferences = PreferenceManager.CallStatic<AndroidJavaObject>("getDefaultSharedPreferences", currentActivity);
                }
            }
        }
        Debug.Log("HG - Preferences finished.");
    }
    
    public bool GetBool(string key) 
    {
        Debug.Log( string.Format("HG - Preferences, get bool ({0})", key) );
        // Fetches the preferences here too when Start has not run yet, using the same steps.
        if (preferences == null) 
        {
            using( AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") ) 
            {
                using( AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity") ) 
                {
                    using( AndroidJavaClass PreferenceManager = new AndroidJavaClass("android.preference.PreferenceManager") )
                    { 
                        preferences = PreferenceManager.CallStatic<AndroidJavaObject>("getDefaultSharedPreferences", currentActivity);
                    }
                }
            }
        }

        // A missing key reads as true.
        return preferences.Call<bool>("getBoolean", key, true);
    }
    
    public string GetString(string key)
    {
        // Has no fallback fetch, so it must be called after Start; a missing key returns the empty
        // string.
        return preferences.Call<string>("getString", key, string.Empty);
    }

}
