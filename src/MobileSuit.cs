/*
 * Loads the 3D home field on Awake: the map prefab, the skybox material and the render settings,
 * each by a field-based asset name through AssetManager callbacks. LoadMobileSuit builds a model
 * for each unit, putting the leader on the front anchor and the rest on the backward anchor.
 * LoadMobileSuitCallback receives each finished model, keeps it and moves it into place.
 * loadedMSObject counts models and also sets the spacing of the backward ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Evmelio.Api.Common;
using Evmelio.Common;

using CielaSpike;
using MiniJSON;

public class MobileSuit : MonoBehaviour {
	public	Camera					msCamera;
	public	GameObject				frontMobileSuit;
	public	GameObject				backwardMobileSuit;

	/// <summary>
	/// Set true when the map prefab has been instantiated.
	/// </summary>
	bool						mapData3DLoadedFlg					= false;
	/// <summary>
	/// Set by MSObjectAddCallback, true only while the count exactly matches the unit list length.
	/// </summary>
	bool						msMetaDataLoadedFlg					= false;

	System.Action				initCallBack;
    System.Collections.IList    units;
    int                         msIndex = 0;
    /// <summary>
    /// Raised both by MSObjectAddCallback and by LoadMobileSuitCallback for backward models that
    /// have a model object.
    /// </summary>
    int                         loadedMSObject = 0;

    /// <summary>
    /// Replaced by leader_user_unit_id on each LoadMobileSuit call.
    /// </summary>
    long leadMSId = 202275;
    MobileSuitModel frontMS;
    List<MobileSuitModel> backwardMS;

    /// <summary>
    /// Suffix of every field asset name requested in LoadMap.
    /// </summary>
    string fieldName = "city";

    void Awake() {
        this.loadedMSObject = 0;

        StartCoroutine(LoadMap());
    }
    void OnDestroy() {
        this.backwardMS.Clear();
        this.backwardMS = null;
    }

    public void SetFocusedMobileSuit() {

    }

    public void LoadMobileSuit(IDictionary mobileSuitData) {

        if (this.backwardMS == null)
        {
            this.backwardMS = new List<MobileSuitModel>();
        }

        // msIndex is reset and advanced in step with the foreach, so each list entry is loaded
        // exactly once in order.
        this.leadMSId = long.Parse(mobileSuitData["leader_user_unit_id"].ToString());
        this.units = mobileSuitData["units"] as IList;
        this.msIndex = 0;

        foreach (IDictionary unit in this.units)
        {
            LoadMobileSuitFromAssetsBundle(this.units[this.msIndex++] as IDictionary);
        }
    }


    #region AssetBundle
    public void MSObjectAddCallback()
    {
        this.loadedMSObject++;
        if ( this.loadedMSObject == this.units.Count)
        {
            this.msMetaDataLoadedFlg = true;
        }
        else
        {
            this.msMetaDataLoadedFlg = false;
        }
        Debug.Log("loadedMSObject : " + this.loadedMSObject);
    }

    public void LoadMobileSuitFromAssetsBundle(IDictionary units)
    {
        MobileSuitModel mobileSuitModel = new MobileSuitModel();
        
        // A unit whose user_unit_id equals the leader id is built on the front anchor.
        if( this.leadMSId == long.Parse(units["user_unit_id"].ToString()) )
        {
            mobileSuitModel.initObject(this.frontMobileSuit, units, LoadMobileSuitCallback);
        }
        else
        {
            mobileSuitModel.initObject(this.backwardMobileSuit, units, LoadMobileSuitCallback);
        }
    }

    void LoadMobileSuitCallback(MobileSuitModel modelMS)
    {
        if( modelMS.GetUserUnitId() == this.leadMSId )
        {
            this.frontMS = modelMS;

            if ( modelMS.model != null )
            {
                // The leader is placed at (0, -10, 0).
                modelMS.ChangeModelLocalPosition(new Vector3(0, -10, 0));
            }
        }
        else
        {
           
            this.backwardMS.Add(modelMS);
            if (modelMS.model != null)
            {
                // Backward models are spread by the counter: with it at 0 and then 1, the first
                // two go to (0, -10, 0) and (10, -10, 10). The counter rises only when a model
                // exists.
                modelMS.ChangeModelLocalPosition(new Vector3(10 * this.loadedMSObject, -10, 10 * this.loadedMSObject));
                this.loadedMSObject++;
            }
        }
    }


    /// <summary>
    /// Starts three independent loads; any non-zero status code skips that result.
    /// </summary>
    IEnumerator LoadMap()
    {
        AssetManager.LoadCacheOrDownLoadObject(
            assetName: "3d_map_" + fieldName,
            version: AssetManager.AssetBundleNameToVersion("3d_map_" + fieldName),
            type: typeof(GameObject),
            callback: (obj, info) => {

                if ((int)info.statusCode != 0)
                {
                    return;
                }

                // The map is placed at the origin with no rotation.
                GameObject resultObj = Instantiate((Object)obj, Vector3.zero, Quaternion.identity) as GameObject;
                this.mapData3DLoadedFlg = true;

            },
            userInfo: null,
            middleFilePath: "Model"
            , dataLossPath: "Dummy/Battle/ms_dummy"
        );

        AssetManager.LoadCacheOrDownLoadObject(
           "skybox_" + fieldName,
           AssetManager.AssetBundleNameToVersion("skybox_" + fieldName),
           typeof(Material),
            (obj, info) => {

                if ((int)info.statusCode != 0)
                {
                    Debug.LogError("---------- skyboxMaterialDownload_CallBack error ---------- ");
                    Debug.LogError("    statusCode:" + info.statusCode);
                    Debug.LogError("    infoText:" + info.infoText);
                    return;
                }

                 RenderSettings.skybox = obj as Material;
            
            },
           null,
           "Texture"
       );

        AssetManager.LoadCacheOrDownLoadObject(
            "rendersetting_" + fieldName,
            AssetManager.AssetBundleNameToVersion("rendersetting_" + fieldName),
            typeof(Material),
              (obj, info) => {

                  if ((int)info.statusCode != 0)
                  {
                      Debug.LogError("---------- renderSettingsDownload_CallBack error ---------- ");
                      Debug.LogError("    statusCode:" + info.statusCode);
                      Debug.LogError("    infoText:" + info.infoText);
                      return;
                  }
                  TextAsset txt = obj as TextAsset;
                  // The text of the loaded asset is passed to RenderSettingManager.InitAsync
                  // through StartCoroutineAsync.
                  this.StartCoroutineAsync(RenderSettingManager.InitAsync(txt.text, false));

              },
                null,
                "Meta"
          );
        // Yields once and ends; the loads finish later through their callbacks, not by waiting
        // here.
        yield return null;
    }

 
    

}
#endregion
