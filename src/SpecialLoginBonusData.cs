/*
 * Parses a login bonus JSON string into a SpecialLoginBonusModel held in the public data field.
 * SetJson first builds a fresh model and runs ValidationCheck on the raw text. If any required
 * section is missing or empty, it stops there with isInvalid set. Otherwise it deserializes again
 * with MiniJSON and fills each section through one private setter per key, each writing straight
 * into data. Callers read data after SetJson returns and check isInvalid before using any other
 * field.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SpecialLoginBonusData : MonoBehaviour
{
    /// <summary>
    /// Replaced on every SetJson call, so a reference taken to an earlier model keeps that earlier
    /// result.
    /// </summary>
    public SpecialLoginBonusModel data;

	public SpecialLoginBonusData()
	{
	}

    public void SetJson(string jsonData) {
        // A new model resets isInvalid and isExist to false, so flags from a previous call do not
        // carry over.
        data = new SpecialLoginBonusModel ();

        // ValidationCheck only sets flags on data, so it has to run after the model above is
        // created.
        this.ValidationCheck(jsonData);
        if (data.isInvalid == true) {
            return;
        }

        //データの格納
        Dictionary<string, object> dict = MiniJSON.Json.Deserialize(jsonData) as Dictionary<string, object>;

        // When validation passed, error, next_scene, navigator, bonus_detail, stamp_index and
        // bonus_sheet were all present, so each lookup below finds its key.
        this.SetError (dict ["error"] as IDictionary);
        this.SetNextScene(dict["next_scene"].ToString());
        this.SetNavigator(dict ["navigator"] as IDictionary);
        this.SetBonusDetail(dict ["bonus_detail"] as IList);
        // Convert.ToInt32 accepts the boxed long that MiniJSON produces for integers; validation
        // already required a value of zero or more.
        this.SetStampIndex(Convert.ToInt32(dict ["stamp_index"]));
        this.SetBonusSheet(dict ["bonus_sheet"] as IList);
    }

    private void SetError(IDictionary jsonDict)
    {
        data.error = new SpecialLoginBonusModel.Error();
        // MiniJSON boxes JSON integers as long, so the value is unboxed to long before narrowing;
        // a direct (int) cast of the boxed object would throw InvalidCastException.
        data.error.errorCode = (int)(long)jsonDict["error_code"];
        data.error.errorMessage = (string)jsonDict["error_message"];
    }
    private void SetNextScene(string jsonDict)
    {
        data.nextScene = jsonDict;
    }
    private void SetNavigator(IDictionary jsonDict)
    {
        data.navigator = new SpecialLoginBonusModel.Navigator();
        data.navigator.image = (string)jsonDict["image"];
        data.navigator.name = (string)jsonDict["name"];
        IList talkJsonDict = jsonDict["text"] as IList;
        data.navigator.text = new string[talkJsonDict.Count];
        for (int i=0; i<talkJsonDict.Count; i++) {
            // Turns a literal backslash followed by n into a real line break, so "Hi\nthere" in
            // the decoded text shows on two lines.
            data.navigator.text[i] = talkJsonDict[i].ToString().Replace("\\n", "\n");
        }
    }
    private void SetBonusDetail(IList jsonDict)
    {
        IList jsonData = jsonDict as IList;
        // Sized from the JSON list, which validation required to hold at least one entry.
        data.bonusDetail = new SpecialLoginBonusModel.BonusDetail[jsonData.Count];
        for (int i = 0; i < jsonData.Count; i++)
        {
            IDictionary bonusJsonData = jsonData[i] as IDictionary;
            data.bonusDetail[i] = new SpecialLoginBonusModel.BonusDetail();
            data.bonusDetail[i].type = (string)bonusJsonData["type"];
            data.bonusDetail[i].id = (int)(long)bonusJsonData["id"];
            data.bonusDetail[i].count = (int)(long)bonusJsonData["count"];
            data.bonusDetail[i].name = (string)bonusJsonData["name"];
        }
    }
    private void SetStampIndex(int jsonDict)
    {
        data.stampIndex = jsonDict;
    }
    private void SetBonusSheet(IList jsonDict)
    {
        IList jsonData = jsonDict as IList;
        // Sized from the JSON list, which validation required to hold at least one entry.
        data.bonusSheet = new SpecialLoginBonusModel.BonusSheet[jsonData.Count];
        for (int i = 0; i < jsonData.Count; i++)
        {
            IDictionary bonusJsonData = jsonData[i] as IDictionary;
            data.bonusSheet[i] = new SpecialLoginBonusModel.BonusSheet();
            data.bonusSheet[i].type = (string)bonusJsonData["type"];
            data.bonusSheet[i].id = (int)(long)bonusJsonData["id"];
            data.bonusSheet[i].count = (int)(long)bonusJsonData["count"];
            data.bonusSheet[i].isHighlight = (bool)bonusJsonData["highlight"];
            // isExist is only ever set to true here, so one highlighted entry anywhere in the
            // sheet is enough; with none it stays false.
            if (data.bonusSheet[i].isHighlight) {
                data.isExist = true;
            }
        }
    }

    /// <summary>
    /// Each section must be present and non-empty, and stamp_index must parse to zero or more. Only
    /// null or non-object input and a missing next_scene stop the checks early; other failures are recorded and
    /// checking goes on.
    /// </summary>
    private void ValidationCheck(string jsonData)
    {
        //null
        if (jsonData == null)
        {
            // Null input stops before MiniJSON is called, and nothing else is checked.
            data.isInvalid = true;
            return;
        }

        //データの格納
        IDictionary dict = MiniJSON.Json.Deserialize(jsonData) as IDictionary;
        // JSON that is not an object, such as an array or a bare number, gives null from the as
        // cast and stops here.
        if (dict == null)
        {
            data.isInvalid = true;
            return;
        }

        //エラー
        if(dict.Contains("error")) {
            IDictionary errorDict = dict["error"] as IDictionary;
            // error must be an object with at least one key; an empty one marks the data invalid,
            // but checking continues.
            if (errorDict.Count <= 0) {
                data.isInvalid = true;
            }
        }else{
            data.isInvalid = true;
        }

        //次シーン
        if(dict.Contains("next_scene") == false) {
            // A missing next_scene is the only section failure that returns at once, so the
            // sections after it go unchecked.
            data.isInvalid = true;
            return;
        }

        //ナビゲータ
        if(dict.Contains("navigator")) {
            IDictionary navigatorDict = dict["navigator"] as IDictionary;
            if (navigatorDict.Count <= 0) {
                data.isInvalid = true;
            }
        }else{
            data.isInvalid = true;
        }

        //明日ゲットするアイテム
        if(dict.Contains("bonus_detail")) {
            IList bonusDetailDict = dict["bonus_detail"] as IList;
            if (bonusDetailDict.Count <= 0) {
                data.isInvalid = true;
            }
        }else{
            data.isInvalid = true;
        }

        //スタンプ進捗
        if(dict.Contains("stamp_index") && dict["stamp_index"] != null && int.Parse(dict["stamp_index"].ToString()) >= 0) {
            //valid
        }else{
            // Fails when stamp_index is absent, null, or parses below zero; for example -1 marks
            // the data invalid and 0 passes.
            data.isInvalid = true;
        }

        //全アイテム
        if(dict.Contains("bonus_sheet")) {
            IList bonusSheetDict = dict["bonus_sheet"] as IList;
            if (bonusSheetDict.Count <= 0) {
                data.isInvalid = true;
            }
        }else{
            data.isInvalid = true;
        }
    }

    /// <summary>
    /// Special login bonus model.
    /// </summary>
    public class SpecialLoginBonusModel
    {
        /// <summary>
        /// Error data.
        /// </summary>
        public Error error;
        /// <summary>
        /// Next scene data.
        /// </summary>
        public string nextScene;
        /// <summary>
        /// Navigator data.
        /// </summary>
        public Navigator navigator;
        /// <summary>
        /// Bonus detail data.
        /// </summary>
        public BonusDetail[] bonusDetail;
        /// <summary>
        /// Stamp index data.
        /// </summary>
        public int stampIndex;
        /// <summary>
        /// Bonus sheet data.
        /// </summary>
        public BonusSheet[] bonusSheet;

        /// <summary>
        /// True when at least one bonus_sheet entry has highlight set; it gates the special box and
        /// the extra talk motion in SpecialLoginBonusScript.
        /// </summary>
        public bool isExist;
        /// <summary>
        /// Set only by ValidationCheck; when true, SetJson leaves every other field unset.
        /// </summary>
        public bool isInvalid;

        /// <summary>
        /// The loading screen treats errorCode 0 as success; any other value makes it show
        /// errorMessage in a dialog.
        /// </summary>
        public class Error
        {
            public int errorCode;
            public string errorMessage;
        }
        public class Navigator
        {
            public string image;
            public string name;
            public string[] text;
        }
        public class BonusDetail
        {
            public string type;
            public int id;
            public int count;
            public string name;
        }
        public class BonusSheet
        {
            public string type;
            public int id;
            public int count;
            public bool isHighlight;
        }
    }

    /// <summary>
    /// Strings compared against the type field of bonus entries; the icon loader checks for unit to
    /// choose a different image path and loading route.
    /// </summary>
    public static class BonusType
    {
        public const string item = "item";
        public const string yeen = "yeen";
        public const string unit = "unit";
        public const string friendPoint = "friend_point";
    }
}
