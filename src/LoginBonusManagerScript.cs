/*
 * Fetches the player's login bonus from the server when the object starts, parses the JSON reply
 * into nested data classes, sums the bonus types into one code and opens the login bonus screen
 * with that data. GetBonus drives the flow. On a success reply with error code 0, it calls
 * SetLoginBonusData, SetBonusTypeToday and ShowLoginBonus in that order, because each relies on
 * the previous step's result. Other replies and failed requests are only logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;
using Evmelio.Common;

public class LoginBonusManagerScript : MonoBehaviour 
{
  
	//ログインボーナスManagerで使用するクラス
	public class LoginBonusData
	{
    public Error error; // エラー情報
    public Bonus[] bonus; // ボーナス内容
    public int stampIndex; // ログインボーナス達成日数
    public BonusDetail[] bonusSheet; // 特定日時ボーナス情報
	}
	public class Error // エラー情報
	{
    public int errorCode; // エラーコード
    public string errorMessage; // エラーメッセージ
	}
	public class Bonus // ボーナス内容
	{
    public int bonusType; // 本日ボーナスの種類
    public BonusDetail[] bonusDetail; // 本日のボーナスの種類別の詳細内容
	}
	public class BonusDetail // ボーナスiの詳細内容
	{
    public string type; // タイプ
    public int id; // ID
    public string name; // 名前
    public int count; // 本日獲得したボーナスの個数
    public bool isHighlight; // 特定日時のボーナスリストでレアアイテムならtrue, 共通アイテムならfalseになる。
	}
	public static class BonusType
	{
    public const string item = "item";
    public const string yeen = "yeen";
    public const string unit = "unit";
    public const string friendPoint = "friend_point";
	}
  
	/// <summary>
	/// Sum of every received bonus_type, e.g. 0 + 1 = 1 or 10 + 1 = 11; LoginBonusScript branches
	/// on this code.
	/// </summary>
	private int todayBonusType =0; // 本日ボーナスの種類
  private string loginBonusJson; // サーバーから持ってきたログインボーナス情報のjson
  public LoginBonusData loginBonusData; // ログインボーナスManagerで使うクラスターデータの実体
  
  void Start()
  {
    GetBonus();
  }
  
  /// <summary>
  /// Jsonの情報によりクラス型データにセットする
  /// </summary>
  /// <param name="jsonData"> Json情報</param>
  public void SetLoginBonusData(string jsonData)
  {
    // A null reply leaves loginBonusData as it was, and GetBonus treats a still-null value as
    // failure.
    if(jsonData == null)
    {
      return;
    }
        
    loginBonusData = new LoginBonusData();
    // MiniJSON returns integers as long, so each numeric field is unboxed to long before narrowing
    // to int; a missing key or a value of another type throws here.
    IDictionary jsonDic = Json.Deserialize(jsonData) as IDictionary;
    
    // エラー情報をセット
    IDictionary errInfo = jsonDic["error"] as IDictionary;
    loginBonusData.error = new Error();
    loginBonusData.error.errorCode = (int)(long)errInfo["error_code"];
    loginBonusData.error.errorMessage = (string)errInfo["error_message"];

    // 本日ボーナス内容をセット
    IList bonuses = jsonDic["bonus"] as IList;
    loginBonusData.bonus = new Bonus[bonuses.Count];
    for (int i = 0; i < bonuses.Count; i++)
    {
      IDictionary bonus = bonuses[i] as IDictionary;
      loginBonusData.bonus[i] = new Bonus();
      loginBonusData.bonus[i].bonusType = (int)(long)bonus["bonus_type"];

      IList bonusDetails = bonus["bonus_detail"] as IList;
      loginBonusData.bonus[i].bonusDetail = new BonusDetail[bonusDetails.Count];
      for (int j=0; j < bonusDetails.Count; j++)
      {
        IDictionary bonusDetail = bonusDetails[j] as IDictionary;
        loginBonusData.bonus[i].bonusDetail[j] = new BonusDetail();
        loginBonusData.bonus[i].bonusDetail[j].type = (string)bonusDetail["type"];
        loginBonusData.bonus[i].bonusDetail[j].id = (int)(long)bonusDetail["id"];
        loginBonusData.bonus[i].bonusDetail[j].name = (string)bonusDetail["name"];
        loginBonusData.bonus[i].bonusDetail[j].count = (int)(long)bonusDetail["count"];
      }
    }
    
    // ログインボーナス達成日数をセット
    loginBonusData.stampIndex = (int)(long)jsonDic["stamp_index"];
    
    // 特定日時ボーナス情報をセット
    IList bonusSheets = jsonDic["bonus_sheet"] as IList;
    // Sheet entries read type, id, count and the highlight flag, and their order becomes the day
    // order that LoginBonusScript lays out and compares with stampIndex.
    loginBonusData.bonusSheet = new BonusDetail[bonusSheets.Count];
    for(int k=0; k < bonusSheets.Count; k++)
    {
      IDictionary bonusSheet = bonusSheets[k] as IDictionary;
      loginBonusData.bonusSheet[k] = new BonusDetail();
      loginBonusData.bonusSheet[k].type = (string)bonusSheet["type"];
      loginBonusData.bonusSheet[k].id = (int)(long)bonusSheet["id"];
      loginBonusData.bonusSheet[k].count = (int)(long)bonusSheet["count"];
      // ボーナスアイテム画面にて、「レアアイテムを表せる枠に入れられるかどうか」
      loginBonusData.bonusSheet[k].isHighlight = (bool)bonusSheet["highlight"];
    }
  }
  
  /// <summary>
  /// 本日の獲得ボーナスタイプをセット
  /// </summary>
  public void SetBonusTypeToday()
  {
    // 本日ボーナスをbonusType(0, 1, 10)で区分して全ての獲得ボーナスが一つのbonus_typeになるようにする。
    foreach (var bonus in loginBonusData.bonus)
    {
      // Adds onto the field's current value, so it must run once per response for the code to
      // match the reply's types.
      todayBonusType += bonus.bonusType;
    }
  }
  
  /// <summary>
  /// ログインボーナス画面を作る
  /// </summary>
  public void ShowLoginBonus()
  {
    // ちゃんと、"元のPrefabのRootゲームオブジェクトが非アクティブだったら非アクティブで返される"
    GameObject lbUIInstane = Instantiate(Resources.Load("Prefabs/Login/LoginBonus/LbUI Root")) as GameObject;
    
    // UIRootオブジェクト配下である「stage」からLoginBonusScript.csをアタッチしているので、Transform.FindでstageをLoginBonusScriptにセットしている
    if(lbUIInstane)
    {
      // The data is assigned right after Instantiate and before LoginBonusScript.Start runs
      // GetLoginBouns, which reads it; its OnEnable has already run during Instantiate.
      lbUIInstane.transform.Find("stage").GetComponent<LoginBonusScript>().LoginBonusData = loginBonusData;
      lbUIInstane.transform.Find("stage").GetComponent<LoginBonusScript>().TodayBonusType = todayBonusType;
    }
  }
  
  /// <summary>
  /// ボーナスアイテム情報取得
  /// </summary>
  private void GetBonus()
  {
    // Post
    ServerRequestJson request = ServerRequest.NewJsonRequest(
      GameConfig.ServerDomain + "/api/user/login_bonus",
      ResponseType.Text,
      0,
      30f, true
      );
    // The request targets the login_bonus path under the configured server domain, and this
    // handler still checks the reply's own error code before parsing.
    request.SuccessRequestEvent += (ServerRequestJson req, System.Collections.IDictionary jsonDictionary) => {
      
      IDictionary errorDict= req.Error;
      object errorCode = errorDict["error_code"];
      
      // Convert.ToInt32 accepts the boxed numeric value from the error dictionary; only 0 counts
      // as success.
      if(Convert.ToInt32(errorCode) == 0)
      {
        SetLoginBonusData(req.RawResponse);
        
        if(loginBonusData != null)
        {
          SetBonusTypeToday();
          ShowLoginBonus();
        }
        else
        {
          // With no parsed data, the manager removes its own GameObject instead of opening the
          // screen.
          Destroy(gameObject);
        }
      }
      else
      {
        string errorMessage= errorDict["error_message"] as string;
        Debug.Log("Error Code : " + errorCode + " ErrorMessage : " + errorMessage);
      }
    };
    
    request.FailRequestEvent += (IServerRequest req, string reason) => {
      Debug.Log("RequestFailed : " + reason);
    };
    // Request() is an enumerator, so it runs as a coroutine owned by this component.
    StartCoroutine(request.Request());
  }
}
