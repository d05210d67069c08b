/*
 * Holds static server endpoints and asset paths. The API properties append fixed paths to
 * GameConfig.ServerDomain. The texture helpers format a unit id into a relative asset path; for
 * example, unitId "100" gives "card/home/home_100.png". Nonce and Cookie are settable shared
 * state.
 */
using FenvaTo;
using System.Net;

public static class DockConfig
{
    public static string UabVer { get { return GameConfig.UAB_VER; } }

    //サーバドメイン
    public static string Host { get { return GameConfig.ServerDomain; } }

    //ドックからの登録URL
    public static string RegisterAPI { get { return Host + "/platform/iphone/register"; } }

    //ドック機体情報取得
    public static string DockInfoAPI { get { return Host + "/api/dock/mission"; } }

    /// <summary>
    /// Nonce and Cookie are static, so every caller sees the last value assigned, and both start as
    /// null.
    /// </summary>
    public static string Nonce { get; set; }
    public static Cookie Cookie { get; set; }

    //詳細画像URL
    public static string DetailTextureURL(string unitId)
    {
        return string.Format("card/home/home_{0}.png", unitId);
    }

    //マイページ画像名
    public static string MSPilotTextureName(string unitId)
    {
        return string.Format("mypage_{0}", unitId);
    }

    public static string MobileSuitTextureURL(string unitId)
    {
        return string.Format("card/mypage/mypage_{0}.png", unitId);
    }

    public static string RaidMobileSuitTextureURL(string unitId)
    {
        // Unlike the other helpers, this path is prefixed with GameConfig.AssetHome and ends in
        // ".png.unity3d".
        return string.Format("{0}Image/card/mypage/mypage_{1}.png.unity3d", GameConfig.AssetHome, unitId);
    }

    public static string PilotTextureURL(string unitId)
    {
        return string.Format("card/pilot/mypage/mypage_{0}.png", unitId);
    }

    public static string PilotDetailTextureURL(string unitId)
    {
        return string.Format("card/gasha/gasha_{0}.png", unitId);
    }


    public enum MixType
    {
        MIX_TYPE_MS,        // 機体合成
        MIX_TYPE_PILOT       // パイロット合成
    }
}
