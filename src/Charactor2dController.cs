/*
 * Shows one 2D battle character: Awake takes the id from the GameObject name and hides the target
 * marker, and Init clears both status icons and requests a texture from AssetManager, whose
 * callback assigns it and shows the object. The other methods toggle the marker, pass damage to
 * the health bar and fill the status icon slots.
 */
using UnityEngine;

public class Charactor2dController : MonoBehaviour
{
    private const string RESOUCES_BASE_URL = "Prefabs/";

    public int objectId;

    public HelthBerContloller helthBarContloller;
    public GameObject TargetMarkObject;
    public Transform StatusTransformSet;
    public UISprite status01;
    public UISprite status02;
    public UITexture msTexture;

    // Use this for initialization
    void Awake()
    {
        // int.Parse throws if the GameObject name is not an integer; a name of "12" gives id 12.
        this.objectId = int.Parse(this.gameObject.name);
        this.TargetMarkObject.SetActive(false);
    }

    void Start()
    {
    }

    public void Init(ObjectMS objMS)
    {
        this.status01.gameObject.SetActive(false);
        this.status02.gameObject.SetActive(false);

        // A non-OK status is only logged, and any returned object is still applied and the
        // character activated.
        System.Action<object, ConnectResponceInfo> cb = delegate(object obj, ConnectResponceInfo info)
        {
            if (ConnectResponceInfo.STATUS_CODE.OK != info.statusCode)
            {
                Debug.LogWarning("---------- LoadMetaData_CallBack error ----------");
                Debug.LogWarning("    statusCode:" + info.statusCode);
                Debug.LogWarning("    infoText:" + info.infoText);
            }

            if (null != obj)
            {
                // The as cast yields null for a non-Texture object, which leaves mainTexture null.
                var texture = obj as Texture;
                msTexture.mainTexture = texture;
                msTexture.MakePixelPerfect();
            }

            this.gameObject.SetActive(true);
        };

        // For example, id 5 with isFriend true gives "5_player".
        string name = objMS.id + (objMS.isFriend ? "_player" : "_enemy");

        AssetManager.LoadCacheOrDownLoadObject(
            name,
            AssetManager.AssetBundleNameToVersion(name),
            typeof(Texture),
            cb,
            (object)null,
            (string)null,
            "Dummy/Battle/texture_dummy"
        );
    }

    public void Target(bool isTarget)
    {
        this.TargetMarkObject.SetActive(isTarget);
    }

    public void Damage(float damage)
    {
        this.helthBarContloller.SetStatus(damage);
    }

    public void Active(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }

    public void SetStatus(string statusName)
    {
        // Slot two is used only while slot one is visible, so a third call overwrites slot two;
        // only Init hides both again.
        if (this.status01.gameObject.activeSelf)
        {
            this.status02.gameObject.SetActive(true);
            this.status02.spriteName = "ico_" + statusName;

        }
        else
        {
            this.status01.gameObject.SetActive(true);
            this.status01.spriteName = "ico_" + statusName;
        }
    }
}
