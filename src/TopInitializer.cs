/*
 * Fetches the server's asset version manifest and spreads it into shared static state: global
 * asset settings in GameConfig, the latest bundle list in AssetManager, and one version dictionary
 * per asset category. CreateVersionCheckRequest only builds the JSON request and wires its
 * handlers, so the caller must send it; its success handler fills the dictionaries and then sets
 * IsLoaded. GetBundleFileInfo flattens whichever dictionaries are filled into BundleFileInfo
 * entries, so it belongs after IsLoaded turns true. Resuming the app clears IsLoaded until a new
 * check succeeds. The component also has a coroutine that fetches a demo text file, and it holds
 * two static battle JSON strings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// All version state below is static, so every instance of this behaviour and every static caller
/// share one copy.
/// </summary>
public class TopInitializer : FenvaTo.BaseBehaviour
{
    //
    // フィールド
    //

    private string	debug_msg	= string.Empty;
	private string	battle_log	= string.Empty;

    //
    // バージョンチェック
    //

    public static System.Collections.IDictionary metaVersionDictionary;
    /// <summary>
    /// Like the meta dictionary, each of these holds one category from the manifest and maps a
    /// bundle name to a version string. Each stays null until a manifest contains that category,
    /// and a later manifest without the category leaves the old dictionary in place.
    /// </summary>
    public static System.Collections.IDictionary pilotVersionDictionary;
    public static System.Collections.IDictionary modelVersionDictionary;
    public static System.Collections.IDictionary imageVersionDictionary;
    public static System.Collections.IDictionary textureVersionDictionary;
    public static System.Collections.IDictionary effectVersionDictionary;
    public static System.Collections.IDictionary soundVersionDictionary;
    public static System.Collections.IDictionary animationVersionDictionary;
    /// <summary>
    /// This flag is the only signal that the version check's success handler has run.
    /// </summary>
    public static bool IsLoaded = false;
    private void OnApplicationPause(bool pauseStatus)
    {
        //復帰時にロードのステータスを０に戻す
        if (pauseStatus == false)
        {
            // Unity passes false when the app resumes, so after any pause the manifest counts as
            // not loaded until the next successful version check sets the flag again.
            IsLoaded = false;
        }
    }

    /// <summary>
    /// The request is returned unsent, so the caller chooses when to run it. Both handlers are
    /// attached before it is returned, which means the response cannot arrive before anyone
    /// listens.
    /// </summary>
    public static FenvaTo.ServerRequest.ServerRequestJson CreateVersionCheckRequest()
    {
        // The URL always uses the android path segment, whatever platform the app is running on.
        FenvaTo.ServerRequest.ServerRequestJson request = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(
              string.Format("{0}/checkAsset/android", WebViewController.Host)
            , FenvaTo.ServerRequest.ResponseType.Text
            , 0
            , 20.0f
            , true
        );
        // rootData is the parsed JSON root, read through the IDictionary interface.
        request.SuccessRequestEvent += (req, rootData) =>
        {
            // This is set before any parsing, so it is true even when the manifest turns out to be
            // malformed.
            WebViewController._didFirstUabVerRecieved = true;
            // Any exception below is logged and swallowed. For example, a DownloadList that is not
            // a dictionary makes VersionInfo null, and the next Contains call throws. Fields
            // assigned before the throw keep their new values, and the fields after it keep their
            // old ones.
            try
            {
                // Each GameConfig setting is overwritten only when its key is present, so an
                // absent key keeps the current value. A present value that is not a string becomes
                // null through the as cast.
                if (rootData.Contains("AssetBaseDir"))
                    FenvaTo.GameConfig.AssetBaseDir = rootData["AssetBaseDir"] as string;
                if (rootData.Contains("UAB_VER"))
                    FenvaTo.GameConfig.UAB_VER = rootData["UAB_VER"] as string;
                if (rootData.Contains("AssetDomain"))
                    FenvaTo.GameConfig.AssetBundleDomain = rootData["AssetDomain"] as string;
                if (rootData.Contains("IMG_VER"))
                    FenvaTo.GameConfig.IMG_VER = rootData["IMG_VER"] as string;

                // 最新のバージョンデータを保存しておく
                Evmelio.Common.SingletonMonoBehaviour<AssetManager>.Instance.UpdateAssetBunbleList(rootData["AssetBundleVersionInfo"] as System.Collections.IDictionary);
                // ビルド時のアセットバージョンデータを保存しておく
                System.Collections.IDictionary VersionInfo = rootData;
                // Category dictionaries are read from DownloadList when it is present, otherwise
                // from the root itself, so both manifest layouts fill the same fields.
                if (rootData.Contains("DownloadList"))
                    VersionInfo = rootData["DownloadList"] as System.Collections.IDictionary;

                // Keys must match exactly. Note that the manifest's Mspilot category fills the
                // pilot dictionary.
                if (VersionInfo.Contains("Meta"))
                    metaVersionDictionary = VersionInfo["Meta"] as System.Collections.IDictionary;
                if (VersionInfo.Contains("Mspilot"))
                    pilotVersionDictionary = VersionInfo["Mspilot"] as System.Collections.IDictionary;
                if (VersionInfo.Contains("Model"))
                    modelVersionDictionary = VersionInfo["Model"] as System.Collections.IDictionary;
                if (VersionInfo.Contains("Effect"))
                    effectVersionDictionary = VersionInfo["Effect"] as System.Collections.IDictionary;
                if (VersionInfo.Contains("Image"))
                    imageVersionDictionary = VersionInfo["Image"] as System.Collections.IDictionary;
                if (VersionInfo.Contains("Texture"))
                    textureVersionDictionary = VersionInfo["Texture"] as System.Collections.IDictionary;
                if (VersionInfo.Contains("Sound"))
                    soundVersionDictionary = VersionInfo["Sound"] as System.Collections.IDictionary;
                if (VersionInfo.Contains("Animation"))
                    animationVersionDictionary = VersionInfo["Animation"] as System.Collections.IDictionary;

            }
            catch (System.Exception e)
            {
                // After logging, execution still reaches the IsLoaded assignment below.
                Debug.LogException(e);
            }

            // This runs whether or not parsing succeeded, so true means a response arrived, not
            // that every field was filled.
            IsLoaded = true;

        };
        // On failure no shared state changes and IsLoaded keeps its previous value, so a caller
        // waiting on it never sees completion from this request.
        request.FailRequestEvent += (req, reason) =>
        {
            Debug.LogWarning("VersionCheckRequest Failed Reason : " + reason);
        };

        return request;
    }

    /// <summary>
    /// The list is rebuilt from the static dictionaries on every call. Categories come in the fixed
    /// order meta, pilot, model, image, texture, effect, sound, animation, and within one category
    /// the order is whatever the dictionary's enumeration gives.
    /// </summary>
    public static IEnumerable<FenvaTo.BundleFileInfo> GetBundleFileInfo()
    {
        List<FenvaTo.BundleFileInfo> bundleVersions = new List<FenvaTo.BundleFileInfo>();

        // A null dictionary, meaning the category was never received, adds no entries.
        if(metaVersionDictionary != null)
        {
            foreach (System.Collections.DictionaryEntry dic in metaVersionDictionary)
            {
                // Each key must be a string and each value a string of digits: an entry "a": "12"
                // becomes a Meta entry with version 12. A numeric JSON value fails the string
                // cast, and a non-integer string makes int.Parse throw. Either way the whole call
                // aborts with nothing returned.
                bundleVersions.Add(new FenvaTo.BundleFileInfo(FenvaTo.BundleFileInfo.BundleType.Meta, (string)dic.Key, int.Parse((string)dic.Value)));
            }
        }
        
        // Each block below repeats the same null check and conversion, and only the BundleType tag
        // changes.
        if (pilotVersionDictionary != null)
        {
            foreach (System.Collections.DictionaryEntry dic in pilotVersionDictionary)
            {
                bundleVersions.Add(new FenvaTo.BundleFileInfo(FenvaTo.BundleFileInfo.BundleType.Pilot, (string)dic.Key, int.Parse((string)dic.Value)));
            }
        }
        
        if (modelVersionDictionary != null)
        {
            foreach (System.Collections.DictionaryEntry dic in modelVersionDictionary)
            {
                bundleVersions.Add(new FenvaTo.BundleFileInfo(FenvaTo.BundleFileInfo.BundleType.Model, (string)dic.Key, int.Parse((string)dic.Value)));
            }
        }
        
        if (imageVersionDictionary != null)
        {
            foreach (System.Collections.DictionaryEntry dic in imageVersionDictionary)
            {
                bundleVersions.Add(new FenvaTo.BundleFileInfo(FenvaTo.BundleFileInfo.BundleType.Image, (string)dic.Key, int.Parse((string)dic.Value)));
            }
        }
        
        if (textureVersionDictionary != null)
        {
            foreach (System.Collections.DictionaryEntry dic in textureVersionDictionary)
            {
                bundleVersions.Add(new FenvaTo.BundleFileInfo(FenvaTo.BundleFileInfo.BundleType.Texture, (string)dic.Key, int.Parse((string)dic.Value)));
            }
        }
        
        if (effectVersionDictionary != null)
        {
            foreach (System.Collections.DictionaryEntry dic in effectVersionDictionary)
            {
                bundleVersions.Add(new FenvaTo.BundleFileInfo(FenvaTo.BundleFileInfo.BundleType.Effect, (string)dic.Key, int.Parse((string)dic.Value)));
            }
        }
        
        if (soundVersionDictionary != null)
        {
            foreach (System.Collections.DictionaryEntry dic in soundVersionDictionary)
            {
                bundleVersions.Add(new FenvaTo.BundleFileInfo(FenvaTo.BundleFileInfo.BundleType.Sound, (string)dic.Key, int.Parse((string)dic.Value)));
            }
        }
        
        if (animationVersionDictionary != null)
        {
            foreach (System.Collections.DictionaryEntry dic in animationVersionDictionary)
            {
                bundleVersions.Add(new FenvaTo.BundleFileInfo(FenvaTo.BundleFileInfo.BundleType.Animation, (string)dic.Key, int.Parse((string)dic.Value)));
            }
        }

        // The list is fully built before it is returned, so callers hold a snapshot that later
        // manifest updates do not alter.
        return bundleVersions;
    }

    //
    // JSON取得
    //

    string fileName = "a2";

    /// <summary>
    /// A coroutine that downloads a text file named by fileName and records the outcome in
    /// debug_msg. It runs only when started with StartCoroutine.
    /// </summary>
    IEnumerator TextGet()
    {
        // With fileName "a2" the URL is AssetBundleDomain + "/unity3d/demo_json/a2.txt", where
        // AssetBundleDomain is whatever value the last version check set, if any.
        UnityEngine.WWW www = new UnityEngine.WWW(FenvaTo.GameConfig.AssetBundleDomain + "/unity3d/demo_json/" + fileName + ".txt");
		
        // Yielding the WWW suspends the coroutine until the download finishes or fails.
        yield return www;
		
        string text = www.text;
		
        UnityEngine.Debug.LogError (www.text);
		
        Debug.Log(text);
		
        // WWW reports success with a null or empty error string; otherwise the error text becomes
        // the message.
        if (string.IsNullOrEmpty(www.error))
        {
            debug_msg = "TextGet OK";
        }
        else
        {
            debug_msg = www.error;
        }
		
    }
	
    /*
     * バトル時に渡すJSON
     */
    public static string BattleJSONData = @"{
		""field_name"": ""forest"",
	    ""fieldType"": ""0"",
	    ""bgm_name"": ""AW2_BGM03"",
		""unit_list"": [
		               ""202275"",
		               ""3274"",
		               ""202276"",
		               ""4132"",
		               ""3046"",
		               ""4242"",
		               ""3141"",
		               ""3230"",
		               ""3152"",
		               ""3091""
		               ],
		""pilot_list"": {
			""p11"": ""100085"",
			""p12"": ""100037"",
			""p7"": ""100122"",
			""p8"": ""100059"",
			""p9"": ""100130"",
			""p1"": ""100043"",
			""p2"": ""100061"",
			""p3"": ""100040"",
			""p4"": ""100064"",
			""p5"": ""100038""
		},
		""object_list"": [
		                 ""p11:14,800,800,202275,バンシィ(NT-D)+5,0,0,0,0,5,0.000000,0,ユウ・カジマ+4,13"",
		                 ""p12:18,2200,2200,3274,Ξガンダム+4,0,0,152,-62,1,0.000000,0,スレッガー・ロウ+4,1"",
		                 ""p7:11,2200,2200,202276,Zガンダム+3,0,0,164,-71,1,0.000000,0,チャック・キース+4,16"",
		                 ""p8:15,2200,2200,4132,ジ・O+2,0,0,0,0,5,0.000000,0,パプテマス・シロッコ+4,13"",
		                 ""p9:19,2200,2200,3046,ガンダム+1,0,0,160,-81,1,0.000000,0,ハリソン・マディン+4,2"",
		                 ""p1:22,5000,5000,4242,ドズル専用ザクII+1,0,0,-139,-67,2,0.000000,0,ドズル・ザビ+4,8"",
		                 ""p2:26,5000,5000,3141,百式+2,0,0,-174,-21,1,0.000000,0,クワトロ・バジーナ+4,1"",
		                 ""p3:30,600,600,3230,アレックス+3,0,0,0,0,5,0.000000,0,ガイア+4,13"",
		                 ""p4:23,5000,5000,3152,νガンダム+4,0,0,0,0,8,0.000000,0,アムロ・レイ+4,18"",
		                 ""p5:27,5000,5000,3091,ガンキャノンSML仕様+5,0,0,-32,-122,3,-5.000000,0,コウ・ウラキ+4,20""
		                 ],
		""sequence_list"": [
			
		                  ""before_skill,1,22,獅子奮迅Lv10,atk_up,def_down:attack_up,0,0"",
		                  ""before_skill,1,22,豪傑Lv10,atk_up,def_down:attack_up,0,1"",
		                  ""before_skill,5,27,熱血Lv10,atk_up,attack_up,0,1"",
		                  ""before_skill,7,30,足止め Lv10,atk_down,attack_down,0,1"",
		                  ""before_skill,11,22:27:26:23:30,サイコフィールド Lv10,def_down,def_down,0,0"",
		                  ""before_skill,8,22:27:26:23:30,プレッシャー Lv10,def_down,def_down,0,1"",
		                  ""before_skill,9,19,青い閃光 Lv10,def_up,speedup,0,1"",
		                  ""before_skill,3,14:15,強襲 Lv10,def_down,def_down,0,1"",
		                  ""attack_skill,9,動力炉破壊 Lv10,,0,1"",
		                  ""attack,9,1,-10,3,1,sentence,,,stun,0,0,0,0,0"",
		                  ""attack_skill,12,特攻 Lv10,,1,1"",
		                  ""attack,12,1,-10,3,1,,特攻Lv100,def_down,def_down,0,0,0,0,0"",
		                  ""attack_skill,5,直撃弾 Lv100,,0,1"",
		                  ""attack,5,8,-31.82,3,1,,直撃弾Lv100,def_down,def_down,0,0,0,0,0"",
		                  ""attack_skill,2,百発百中 Lv3,,0,1"",
		                  ""attack,2,12,-31.82,3,1,,,,atk_up_my,0,0,0,0,0"",
		                  ""attack_skill,8,隠し腕 Lv100,,0,1"",
		                  ""attack,8,1,-8.5,5,1,stun,,,stun,0,0,0,0,0"",
		                  ""attack,8,1,-8.5,5,1,,,,,0,0,0,0,0"",
		                  ""attack,4,8,-31.82,4,0,,,,,0,0,0,0,0"",
		                  ""attack_skill,7,メガバスターシュート Lv100,,0,1"",
		                  ""attack,7,4:5:1:2:3,-4.8:-4.8:-6:-4.8:-40,4,1,,,,thunder_atk_eff,0,0,0,0,0"",
		                  ""attack,3,9,-31.82,5,0,,,,,0,0,0,0,0"",
		                  ""attack_skill,9,動力炉破壊 Lv100,,0,1"",
		                  ""attack,9,2,-10,3,1,sentence,,,stun,0,0,0,0,0"",
		                  ""attack_skill,12,特攻 Lv100,,1,1"",
		                  ""attack,12,1,-10,3,1,,特攻Lv100,def_down,def_down,0,0,0,0,0"",
		                  ""attack_skill,5,直撃弾 Lv100,,0,1"",
		                  ""attack,5,9,-31.82,3,1,,直撃弾Lv100,def_down,def_down,0,0,0,0,0"",
		                  ""attack_skill,2,一撃必中 Lv100,,1,1"",
		                  ""attack,2,7,-63.64,3,1,,,,direct_bef_bg,0,0,0,0,0"",
		                  ""attack_skill,8,隠し腕 Lv100,,0,1"",
		                  ""attack,8,1,-8.5,5,1,,,,,0,0,0,0,0"",
		                  ""attack,8,1,-8.5,5,1,,,,,0,0,0,0,0"",
		                  ""attack,4,8,-31.82,4,0,,,,,0,0,0,0,0"",
		                  ""attack,1,9,-31.82,2,0,,,,,0,0,0,0,0"",
		                  ""attack_skill,7,メガバスターシュート Lv100,,0,1"",
		                  ""attack,7,4:5:1:2:3,-4.8:-4.8:-7.2:-4.8:-40,4,1,,,,thunder_atk_eff,0,0,0,0,0"",
		                  ""attack_skill,3,起死回生 Lv100,,0,1"",
		                  ""attack,3,9,-47.73,5,1,,,,atk_up_my,0,0,0,0,0"",
		                  ""dead,9"",
		                  ""attack_skill,12,特攻 Lv100,,1,1"",
		                  ""attack,12,3,-83.33,3,1,,特攻Lv100,def_down,def_down,0,0,0,0,0"",
		                  ""dead,3"",
		                  ""attack_skill,5,直撃弾 Lv100,,0,1"",
		                  ""attack,5,7,-31.82,3,1,,直撃弾Lv100,def_down,def_down,0,0,0,0,0"",
		                  ""attack_skill,2,百発百中 Lv3,,0,1"",
		                  ""attack,2,12,-31.82,3,1,,,,atk_up_my,0,0,0,0,0"",
		                  ""attack_skill,8,隠し腕 Lv100,,0,1"",
		                  ""attack,8,1,-8.5,5,1,,,,,0,0,0,0,0"",
		                  ""attack,8,1,-8.5,5,1,,,,,0,0,0,0,0"",
		                  ""attack,4,12,-31.82,4,0,,,,,0,0,0,0,0"",
		                  ""dead,1"",
		                  ""attack_skill,7,メガバスターシュート Lv100,,0,1"",
		                  ""attack,7,4:5:2,-8:-8:-8,4,1,,,,thunder_atk_eff,0,0,0,0,0"",
		                  ""attack_skill,12,特攻 Lv100,,1,1"",
		                  ""attack,12,2,-10,3,1,,特攻Lv100,def_down,def_down,0,0,0,0,0"",
		                  ""attack_skill,5,直撃弾 Lv100,,0,1"",
		                  ""attack,5,8,-39.77,3,1,,直撃弾Lv100,def_down,def_down,0,0,0,0,0"",
		                  ""dead,8"",
		                  ""dead,2"",
		                  ""move_top,2,4:5"",
		                  ""attack,1,11,-87.5,4,0,,,,,0,0,0,0,0"",
		                  ""attack_skill,7,メガバスターシュート Lv100,,0,1"",
		                  ""attack,7,1:2,-12:-12,4,1,,,,thunder_atk_eff,0,0,0,0,0"",
		                  ""attack_skill,12,特攻 Lv100,,1,1"",
		                  ""attack,12,1,0,3,1,,ニュータイプLv100,,def_down,0,0,0,0,0"",
		                  ""attack_skill,1,ニュータイプ Lv100,,1,2"",
		                  ""attack,1,12,-15.91,4,1,,,,,0,0,0,0,0"",
		                  ""dead,12"",
		                  ""attack_skill,2,直撃弾 Lv100,,0,1"",
		                  ""attack,2,11,-87.5,3,1,,直撃弾Lv100,def_down,def_down,0,0,0,0,0"",
		                  ""dead,11"",
		                  ""attack,1,7,-31.82,4,0,,,,,0,0,0,0,0"",
		                  ""dead,7"",
		                  ""end,2""
		                  ],
		""argment_list"": {
			""turn"": ""76"",
			""skip"": ""74""
		}
	}";

    /// <summary>
    /// Unit Gundam
    /// </summary>
    public static string nuGundamBattleJSONData = @"unity:battle_scene  
	{
    ""nameField"": ""city"",
    ""fieldType"": ""0"",
    ""nameBgm"": ""AW2_BGM03"",
    ""listUnits"": [
        ""3152"",
        ""4013"",
        ""4282"",
        ""4241"",
        ""3107"",
        ""3141""
    ],
    ""listPilots"": {
        ""p1"": ""100017"",
        ""p2"": ""100036"",
        ""p5"": ""100034""
    },
    ""listObjects"": [
        ""p12:18,449,449,3152,νガンダム,0,0,0,0,8,0.000000,0,,18"",
        ""p1:22,271,271,4013,グフ・カスタム,0,0,-170,-70,2,0.000000,0,フラナガン・ブーン,8"",
        ""p2:26,331,331,4282,クェス専用ヤクト・ドーガ,0,0,0,0,5,0.000000,0,セイラ・マス,13"",
        ""p3:30,160,160,4241,ドズル専用ザクII,0,0,0,0,5,0.000000,0,,14"",
        ""p4:23,218,218,3107,RW専用ジム・スナイパーII,0,0,-119,-64,1,0.000000,0,,16"",
        ""p5:27,442,442,3141,百式,0,0,-174,-21,1,0.000000,0,レズン・シュナイダー,1""
    ],
    ""listSequence"": [
        ""before_skill,2,26,鉄壁Lv1,def_up,def_up,0,1"",
        ""move_top,1,12"",
        ""attack,9,1,-60.87,4,0,,,,,0,0,0,0,0"",
        ""attack_skill,5,百発百中 Lv1,,0,1"",
        ""attack,5,9,-29.18,3,1,,,,atk_up_my,0,0,0,0,0"",
        ""attack,1,9,-10.02,2,0,,,,,0,0,0,0,0"",
        ""attack,4,9,-25.39,4,0,,,,,0,0,0,0,0"",
        ""attack_skill,2,クロススラッシュ Lv1,,0,1"",
        ""attack,2,9,0,5,1,,フィン・ファンネルバリアLv10,,,0,0,0,0,0"",
        ""attack_skill,3,ハードストライク Lv1,,0,1"",
        ""attack,3,9,0,5,1,,フィン・ファンネルバリアLv10,,,1,0,0,0,0"",
        ""attack,9,3,-103.13,4,0,,,,,0,0,0,0,0"",
        ""dead,3"",
        ""attack_skill,5,百発百中 Lv1,,0,1"",
        ""attack,5,9,-32.29,3,1,,,,atk_up_my,0,0,0,0,0"",
        ""attack,1,9,-10.02,2,0,,,,,0,0,0,0,0"",
        ""dead,9"",
        ""end,2""
    ],
    ""listArgments"": {
        ""turn"": ""18"",
        ""skip"": ""16"",
        ""url"": ""/duel/result/947""
    }
}";
}
