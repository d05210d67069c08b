/*
 * Parses a play-music URL into a track name, a repeat flag and a volume.
 */
using System.Linq;

public struct BGM
{
    public string name;
    public int volume;
    public bool isRepeat;

    public static BGM ParseBGM(string url)
    {
        BGM bgm = new BGM();
        string prfix = "unity:bgm://play/";
        string bgm_name = url.Substring(prfix.Length);
        bgm.name = bgm_name.Substring(0, bgm_name.IndexOf("/"));
        bgm.isRepeat = url.Contains("repeat");
        // Volume is all text after the first "vol:" to the end, so any further option makes
        // int.Parse throw.
        bgm.volume = int.Parse(url.Substring((url.IndexOf("vol:") + 4), (url.Length - url.IndexOf("vol:")) - 4));
        return bgm;
    }
}
