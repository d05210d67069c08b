/*
 * Loads item, unit and free-form images into NGUI UITexture widgets. Item and unit textures are
 * kept in a per-component pool keyed by the hash of their path, so a repeated id is applied at
 * once without another load. Item textures come from a coroutine server request, unit textures
 * come through AssetManager, and the pool is emptied when the component is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using FenvaTo.ServerRequest;

/// <summary>
/// <para>アイテムテクスチャーを供給するヘルパー</para>
/// </summary>
public class ItemTextureProvider : MonoBehaviour {

    //
    // フィールド
    //

    private Dictionary<int, Texture> _TexturePool = new Dictionary<int, Texture>();

    //
    // メソッド
    //

    private Texture GetTexture(int hash)
    {
        if(_TexturePool.ContainsKey(hash))
        {
            return _TexturePool[hash];
        }
        return null;
    }

    private void PoolTexture(int hash, Texture texture)
    {
        // The first texture stored under a key is kept, and a later one for the same key is
        // dropped.
        if (_TexturePool.ContainsKey(hash))
        {
            return;
        }
        _TexturePool.Add(hash, texture);
    }

    /// <summary>
    /// アイテムテクスチャーを読み込む
    /// </summary>
    public void LoadItemTexture(int id, UITexture uiTexutre)
    {
        string dir = "card/item/";
        // For id 7 the path ends in card/item/0007.png, because {0:0000} pads the id to four
        // digits.
        string file = "/img_gundam/" + FenvaTo.GameConfig.IMG_VER + dir + string.Format("{0:0000}.png", id);
        // IMG_VER is part of the hashed path, so a new image version gives a new pool key.
        int hash = file.GetHashCode();

        Texture texture = GetTexture(hash);
        if (texture != null)
        {
            uiTexutre.mainTexture = texture;
            return;
        }

        BaseServerRequest request = ServerRequest.Create(FenvaTo.GameConfig.ServerDomain + file, ResponseType.Texture, 0, 30f);
        request.SuccessRequestEvent += (req, response) =>
        {
            Texture2D result = response as Texture2D;
            PoolTexture(hash, result);
            uiTexutre.mainTexture = result;
        };
        request.FailRequestEvent += (req, reason) =>
        {
            
        };

        StartCoroutine(request.Request(null));

    }

    /// <summary>
    /// ユニットテクスチャーを読み込む
    /// </summary>
    public void LoadUnitTexture(int id, UITexture uiTexutre)
    {
        string name = string.Format("card/small/small_{0:0000}.png", id);
        int hash = name.GetHashCode();

        Texture texture = GetTexture(hash);
        if (texture != null)
        {
            uiTexutre.mainTexture = texture;
            return;
        }
        AssetManager.LoadCacheOrDownLoadObject(name, 1, typeof(Texture), (obj, info) =>
        {
            // Only an OK status pools and applies the texture; any other status leaves the widget
            // as it was.
            if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
            {
                Texture result = obj as Texture;
                PoolTexture(hash, result);
                uiTexutre.mainTexture = result;
            }
        }, null, "Image", null);
    }

    /// <summary>
    /// This loader neither reads nor fills the pool, so each call downloads again.
    /// </summary>
    public void DowloadImage(string file, UITexture uiTexutre)
    {
        int hash = file.GetHashCode();

        BaseServerRequest request = ServerRequest.Create(FenvaTo.GameConfig.ServerDomain + file, ResponseType.Texture, 0, 30f);
        request.SuccessRequestEvent += (req, response) =>
        {
            Texture2D result = response as Texture2D;
            if (result == null)
                return;
            uiTexutre.mainTexture = result;
            // The width is kept and the height follows the image's aspect ratio: a 400x100 image
            // in a 200-wide widget gives 200*100/400 = 50, using integer division.
            uiTexutre.height = uiTexutre.width * result.height / result.width;
        };
        request.FailRequestEvent += (req, reason) =>
        {
            Debug.Log("Event Banner Download (" + file + ") Failed : " + reason);
        };

        StartCoroutine(request.Request(null));

    }

    /// <summary>
    /// Only the pooled references are cleared here; the textures themselves are not destroyed.
    /// </summary>
    void OnDestroy()
    {
        _TexturePool.Clear();
    }
    
}
