/*
 * Builds and runs the login bonus screen from data handed over by LoginBonusManagerScript. Start
 * lays out one box per day of the bonus sheet and marks past days and the current day. It then
 * fills the result panels for each received bonus, downloading icons into a texture cache keyed by
 * item id. The animator's index parameter steps the screen through its panels via motionEnd. The
 * three OK button handlers use the summed todayBonusType to decide whether to advance the
 * animation or destroy the screen and its manager object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo.ServerRequest;
using FenvaTo;
using System;
using Evmelio.Common;

public class LoginBonusScript : MonoBehaviour
{
  /// <summary>
  /// These values are the bonus_type codes that GetLoginBouns compares against, and they are summed
  /// into todayBonusType, so 11 means beginners plus additional bonus.
  /// </summary>
  public enum GetBonusType
  {
    LoginBonus = 0,
    AddBonus = 1,
    BeginnersBonus = 10,
  }
  
  public LoginBonusManagerScript.LoginBonusData loginBonusData;
  public int todayBonusType;
  
  private bool is_click = false;
  private bool is_fix = false;
  /// <summary>
  /// Animator step counter: it starts at 1, and motionEnd advances it but stops pushing it to the
  /// animator once it passes lastIndex.
  /// </summary>
  private int index = 1;
  private int lastIndex = 5;
  public GameObject haroObject;

  private Dictionary<string, object> itemTextureDic = new Dictionary<string, object>();  // アイテムテクスチャ
  public LoginBonusManagerScript.LoginBonusData LoginBonusData
  {
    get { return loginBonusData;}
    set { loginBonusData = value;}
  }

  public int TodayBonusType
  {
    get { return todayBonusType;}
    set { todayBonusType = value;}
  }
  
  void Start()
  {
    GetLoginBouns();
  }

  public void OnEnable()
  {
    // UICamera.fallThroughを、このゲームオブジェクトに設定	
    UICamera.fallThrough = gameObject;
  }

  public void OnDisable()
  {
    // Clearing on disable stops NGUI from routing otherwise unhandled input to this object.
    UICamera.fallThrough = null;
  }

  public void motionEnd()
  {
    // Example: index 5 becomes 6, which exceeds lastIndex 5, so the animator is left as is and
    // is_fix is set instead.
    index++;
    if(index <= lastIndex)
    {
      Animator animator = GetComponent<Animator>();
      animator.SetInteger("index", index);
    }
    else 
    {
      is_fix = true;
    }
  }

  public void playSE()
  {
    SoundManager.Instance.LoadAndPlayUISE("unit_landing", AudioClipLoader.Instance);
  }
  
  void finalize()
  {
    is_fix = false;
  }

  /// <summary>
  /// ログインボーナス獲得内容を画面にはめ込む。
  /// </summary>
  public void GetLoginBouns()
  {
    // Requires LoginBonusData to be set before Start; ShowLoginBonus in the manager does so right
    // after instantiating the screen.
    for(int i = 0; i < loginBonusData.bonusSheet.Length; i++)
    {
      string itemBoxGroupAssetPasth;
      if (loginBonusData.bonusSheet[i].isHighlight == true)
      {
        itemBoxGroupAssetPasth = "Prefabs/Login/LoginBonus/ItemBoxGroupRare";
      }
      else
      {
        itemBoxGroupAssetPasth = "Prefabs/Login/LoginBonus/ItemBoxGroupNormal";
      }
      string lbItemAssetPath = "Prefabs/Login/LoginBonus/LbItem";
      
      GameObject itemBoxGroup = Instantiate((Resources.Load(itemBoxGroupAssetPasth))) as GameObject;
      GameObject lbItem = Instantiate(Resources.Load(lbItemAssetPath)) as GameObject;
      
      if (itemBoxGroup) // ボーナス獲得内容がセットされていたらボーナス獲得内容領域をシーンから探しはめ込む。
      {
        // Names are 1-based, so the first sheet entry becomes ItemBoxGroup_1 and LbItem_1.
        itemBoxGroup.name = "ItemBoxGroup_" + (i+1);
        lbItem.name = "LbItem_" + (i+1);
        
        // ボーナス獲得内容を表示する場所
        GameObject optainedRewardListContainer = GameObject.Find("MainImage_container/ItemBoxGrid");
        // Containers are looked up by hierarchy path on each pass; if one is not found, its
        // instance stays unparented at the scene root.
        if (optainedRewardListContainer)
        {
          optainedRewardListContainer.GetComponent<UIGrid>().AddChild(itemBoxGroup.transform);
          itemBoxGroup.transform.localScale = new Vector3(1, 1, 1);
        }
        
        // ボーナス獲得内容の表示
        GameObject optainedRewardList = GameObject.Find("Item_container/ItemGrid");
        if (optainedRewardList)
        {
          if (loginBonusData.bonusSheet[i].isHighlight == true) // レアの場合はアイコン画像ダウンロード
          {
            GameObject iconHolder = lbItem.transform.Find("IconHolder").gameObject;
            StartCoroutine(LoadItemTexture(loginBonusData.bonusSheet[i].id, loginBonusData.bonusSheet[i].type, iconHolder, 0));
          }
          else // そうでない場合は共通画像より破片表示
          {
            lbItem.transform.Find("ItemContainer").gameObject.SetActive(true);
          }
          
          // 過去報酬の場合はチェックマークを表示する。
          if(i < loginBonusData.stampIndex)
          {
            // With stampIndex 3, entries 0 to 2 get the check mark and entry 3 gets the halo as
            // today's reward.
            lbItem.transform.Find("GotItemsIcon").gameObject.SetActive(true);
          }
          // 本日分報酬はハロを表示する。
          if(haroObject != null && i == loginBonusData.stampIndex)
          {
            // Reparenting moves the single haroObject, so only the entry matching stampIndex ends
            // up holding it.
            haroObject.transform.parent = lbItem.transform;
            haroObject.transform.localScale = new Vector3(1, 1, 1);
          }
          
          optainedRewardList.GetComponent<UIGrid>().AddChild(lbItem.transform);
          lbItem.transform.localScale = new Vector3(1, 1, 1);
        }
      }
    }
    
    // ボーナス獲得内容を取得
    foreach (var bonus in loginBonusData.bonus)
    {
      // Types 0 and 1 each fill a fixed holder from their first detail entry only, while type 10
      // creates one holder per detail entry.
      if(bonus.bonusType == 0)  // 1週間ログインのアイテム獲得
      {
        GameObject itemIconHolder = GameObject.Find("scene2/GetItem_container/ItemIconHolder");
        MakeItemIcon(itemIconHolder, bonus.bonusType, bonus.bonusDetail[0]);
      }
      
      if(bonus.bonusType == 1)  // 本日ボーナス
      {
        GameObject itemIconHolder = GameObject.Find("scene3/GetItem_container_add/ItemIconHolder");
        MakeItemIcon(itemIconHolder, bonus.bonusType, bonus.bonusDetail[0]);
      }

      if(bonus.bonusType == 10) //　初心者ボーナス
      {
        for(int j=0; j < bonus.bonusDetail.Length; j++)
        {
          GameObject beginnersItemIconHolder = Instantiate(Resources.Load("Prefabs/Login/LoginBonus/BeginnersItemIconHolder")) as GameObject;
          if (beginnersItemIconHolder)
          {
            beginnersItemIconHolder.name = "BeginnersItemIconHolder_" + (j+1);
            GameObject beginnersBonusRewardContainer = GameObject.Find("scene4/GetItem_container/ItemGrid");
            if (beginnersBonusRewardContainer)
            {
              beginnersBonusRewardContainer.GetComponent<UIGrid>().AddChild(beginnersItemIconHolder.transform);
              beginnersItemIconHolder.transform.localScale = new Vector3(1, 1, 1);
              int itemIndex = j;
              MakeItemIcon(beginnersItemIconHolder, bonus.bonusType, bonus.bonusDetail[itemIndex]);
            }
          }
        }
      }
    }
  }
  
  /// <summary>
  /// アイテムアイコンを作る
  /// </summary>
  public void MakeItemIcon(GameObject itemIconObject, int bonusType, LoginBonusManagerScript.BonusDetail bonusDetail)
  { 
    // If no holder is passed, the call does nothing.
    if (itemIconObject)
    {
      // アイテムテクスチャダウンロード
      StartCoroutine(LoadItemTexture(bonusDetail.id, bonusDetail.type, itemIconObject, bonusType));
      // アイテム名
      string itemNameText = bonusDetail.name;
      // アイテム名にアイテム数をつける
      int Count = bonusDetail.count;
      if (bonusType == 1) // 本日ボーナスはアイテム名に「＜追加ボーナス獲得!!＞を追加」
      {
        itemNameText = "＜追加ボーナス獲得!!＞\n" + itemNameText;
      }
      // Counts 2 to 10 show a numeral sprite, e.g. 3 selects LbTextNum3 and the name ends in x3;
      // counts above 10 append the number in brackets, e.g. [25]; 0 or 1 add nothing.
      if(Count > 1 && Count <= 10)
      {
        itemIconObject.transform.Find("ItemCount").gameObject.SetActive(true);
        UISprite itemCount = itemIconObject.transform.Find("ItemCount").gameObject.GetComponent<UISprite>();
        itemCount.spriteName = "LbTextNum" + Count;
        itemCount.MakePixelPerfect();
        itemNameText += " x" + Count;
      }
      else if(Count > 10)
      {
        itemNameText += " [" + Count + "]";
      }
      // はじめからログインボーナスのゴールド以外
      if (bonusType != (int)LoginBonusScript.GetBonusType.BeginnersBonus)
      {
        // Fixed holders have their name label beside them under the same parent, while each
        // beginners holder carries its own ItemName child.
        itemIconObject.transform.parent.Find("ItemName").gameObject.GetComponent<UILabel>().text = itemNameText;
      }
      else
      {
        itemIconObject.transform.Find("ItemName").gameObject.GetComponent<UILabel>().text = itemNameText;
      }
      
    }
  }
  
  /// <summary>
  /// アイテムテクスチャ設置
  /// </summary>
  public void SetItemTexture(int id, GameObject targetObject)
  {
    // Applies only once a texture for this id is cached, and the target must carry a UITexture
    // component.
    if (itemTextureDic.ContainsKey(id.ToString()) && targetObject)
    {
      Texture2D itemIcon = (itemTextureDic[id.ToString()]) as Texture2D;
      targetObject.GetComponent<UITexture>().mainTexture = itemIcon;
    }
  }
  
  
  /// <summary>
  /// ユニットとユニット以外とでアイテムアイコン配置場所を分け、ユニットアイコンだったら「typeが"unit"」、ユニット以外のアイコンだったら「typeが"item"」だと判定し、別々の配置をする。
  /// </summary>
  private IEnumerator LoadItemTexture(int id, string type, GameObject targetObject, int bonusType)
  {
    // Waits until Unity's asset bundle cache is ready before issuing any download.
    while (!Caching.ready)
      yield return null;
    
    string home = "card/item/";
    if(type == "unit")
    {
      home = "card/small/small_";
    }
    else 
    {
      home = "card/item/";
    }
    
    if(type == "unit")
    {
      // Unit icons come from an asset bundle at the small card path, with the id padded to four
      // digits, e.g. id 12 gives card/small/small_0012.png; the first asset in the bundle is taken
      // as the texture.
      var request = new BundleFileRequest(GameConfig.AssetHome, new BundleFileInfo(BundleFileInfo.BundleType.Image, home + string.Format("{0:0000}.png", id), 1));
      request.SuccessRequestEvent += (req, response) => {
        AssetBundle bundle = response as AssetBundle;
        if(bundle != null)
        {
          UnityEngine.Object[] objs = bundle.LoadAllAssets();
          Texture2D itemIcon = objs[0] as Texture2D;
          
          // The first texture stored for an id is kept; later downloads of the same id are not
          // added to the cache.
          if(itemTextureDic.ContainsKey(id.ToString()) == false)
          {
            itemTextureDic.Add(id.ToString(), itemIcon);
          }
          // Unload(false) releases the bundle while keeping the already loaded texture alive for
          // the widget.
          bundle.Unload (false);
          UnityEngine.Object.Destroy(bundle);
        }
        // Called on both success and failure, so a target still gets a texture cached earlier for
        // the same id.
        SetItemTexture(id, targetObject);
      };
      
      request.FailRequestEvent += (req, reason) => {
        SetItemTexture(id, targetObject);
      };
      StartCoroutine(request.Request());
    }
    else
    {
      // Other types are fetched as a plain texture from the server under the image version folder,
      // e.g. id 7 ends in card/item/0007.png.
      string url = @"/img_gundam/" + GameConfig.IMG_VER + home + string.Format("{0:0000}.png",id);
      
      var request = ServerRequest.Create(GameConfig.ServerDomain + url,ResponseType.Texture, 0);
      request.SuccessRequestEvent += (req, response) => {
        Texture2D itemIcon = response as Texture2D;
        if(itemIcon != null)
        {
          if(itemTextureDic.ContainsKey(id.ToString()) == false)
          {
            itemTextureDic.Add(id.ToString(), itemIcon);
          }
        }
        SetItemTexture(id, targetObject);
      };
      
      request.FailRequestEvent += (req, reason) => {
        SetItemTexture(id, targetObject);				
      };
      StartCoroutine(request.Request());
    }
  }

  /// <summary>
  /// ボーナスOKボタン押下 ログインボーナスとはじめからログインボーナスでレアアイテム獲得場合
  /// </summary>
  public void OnBtnOkClicked_Normal()
  {
    SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_LOGIN_BONUS_BUTTON.GetSoundName(), AudioClipLoader.Instance);
    // ログインボーナスで通常アイテムまたはレアアイテム獲得場合
    if (todayBonusType == 0)
    {
      // A todayBonusType of 0 means only the daily login bonus was received, so the screen and its
      // manager are closed.
      GameObject lbUIRoot = GameObject.Find("LbUI Root(Clone)");
      if (lbUIRoot)
      {
        Destroy(lbUIRoot);
        GameObject managerObject = GameObject.Find("LoginBonusManagerObject");
        if (managerObject)
        {
          Destroy(managerObject);
        }
      }
    } 
    else if (todayBonusType % (int)GetBonusType.BeginnersBonus == 1) // ログインボーナスで追加ボーナスがついていた場合
    {
      // The remainder picks out an additional bonus whether or not the beginners bonus is present:
      // 1 % 10 and 11 % 10 both give 1.
      GameObject scene2 = GameObject.Find("stage/scene2");
      if(scene2)
      {
        // Moves the scene2 icon holder under scene3's container at a fixed offset before advancing
        // the animation.
        GameObject itemIconHolder = scene2.transform.Find("GetItem_container/ItemIconHolder").gameObject;
        itemIconHolder.transform.parent = GameObject.Find("stage/scene3/GetItem_container").transform;
        itemIconHolder.transform.localPosition = new Vector3(0,-20,0);
        itemIconHolder.transform.localScale = new Vector3(1, 1, 1);
        motionEnd();
      }
    }
    else if (todayBonusType == (int)GetBonusType.BeginnersBonus) // はじめから指定日ログインボーナスを押したかどうか判定
    {
        index++; // BeginnersBonusScript.csで使われているindexが"6"になるので、ボーナス獲得画面を動かす。
        // motionEnd adds another step, so index rises by two in this branch.
        motionEnd();
    }
  }

  /// <summary>
  /// ボーナスOKボタン押下　ログインボーナスで通常アイテムやレアアイテムと共にボーナスアイテムが獲得できる場合
  /// </summary>
  public void OnBtnOkClicked_Add()
  {
    SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_LOGIN_BONUS_BUTTON.GetSoundName(), AudioClipLoader.Instance);
    GameObject scene3 = GameObject.Find("stage/scene3");
    // With todayBonusType 10 or 11 the screen advances to the next panel; below 10 it is closed.
    if(todayBonusType >= (int)GetBonusType.BeginnersBonus) // はじめからログインボーナスで「GOLD」獲得していた時は.
    {
      motionEnd();             // ボーナス獲得画面を動かす。
    }
    else
    {
      GameObject lbUIRoot = GameObject.Find("LbUI Root(Clone)");
      if (lbUIRoot)
      {
        Destroy(lbUIRoot);
        GameObject managerObject = GameObject.Find("LoginBonusManagerObject");
        if (managerObject)
        {
          Destroy(managerObject);
        }
      }
    }
  }
  
  /// <summary>
  /// ボーナスOKボタン押下 はじめから指定日ログインかつ追加ボーナスありの場合
  /// </summary>
  public void OnBtnOkClicked_Beginners()
  {
    SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_LOGIN_BONUS_BUTTON.GetSoundName(), AudioClipLoader.Instance);
    // Finds the screen by its instantiated clone name and then the manager object by name, the
    // same teardown the other handlers use.
    GameObject lbUIRoot = GameObject.Find("LbUI Root(Clone)");
    if (lbUIRoot)
    {
      Destroy(lbUIRoot);
      GameObject managerObject = GameObject.Find("LoginBonusManagerObject");
      if (managerObject)
      {
        Destroy(managerObject);
      }
    }
  }
}
