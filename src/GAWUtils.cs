/*
 * Helpers that read loosely typed dictionary values, check unit awakening rules and set up skill
 * and shine UI on NGUI objects; integer readers expect values boxed as long and throw
 * InvalidCastException on other numeric boxes.
 */
using System;
using System.Collections;
using Evmelio.Util;
using UnityEngine;

public static class GAWUtils
{
    public const float ANIM_AUTOSKIP_TIME = 5.0f;

    /// <summary>
    /// Text that parses as a bool, such as True, gives 1 or 0; anything else is unboxed as long and
    /// cast to int, keeping only the low 32 bits. The key is not checked first.
    /// </summary>
    public static int GetInt(this IDictionary dic, string fieldName)
    {
        bool boolRet = false;
        if (bool.TryParse(dic[fieldName].ToString(), out boolRet))
        {
            return boolRet ? 1 : 0;
        }
        return (int)((long)dic[fieldName]);
    }

    public static long GetLong(IDictionary dic, string fieldName)
    {
        return (long)dic[fieldName];
    }

    /// <summary>
    /// Same conversion as the two-argument GetInt, but a missing key returns defaultValue.
    /// </summary>
    public static int GetInt(IDictionary dic, string fieldName, int defaultValue)
    {
        if (dic.Contains(fieldName))
        {
            bool boolRet = false;
            if (bool.TryParse(dic[fieldName].ToString(), out boolRet))
            {
                return boolRet ? 1 : 0;
            }
            return (int)((long)dic[fieldName]);
        }
        return defaultValue;
    }

    public static string GetString(IDictionary dic, string fieldName, string defaultValue)
    {
        if (dic.Contains(fieldName))
        {
            return (string)dic[fieldName];
        }
        return defaultValue;
    }

    /// <summary>
    /// Both branches parse text with float.Parse, which follows the current culture, so a value
    /// stored as "1.5" may fail where the decimal separator is a comma.
    /// </summary>
    public static float GetFloat(IDictionary dic, string fieldName)
    {
        float ret = -1.0f;
        if (dic[fieldName] is string)
        {
            ret = float.Parse((string)dic[fieldName]);
        }
        else
        {
            ret = float.Parse(dic[fieldName].ToString());
        }

        return ret;
    }

    public static string GetString(this IDictionary dic, string fieldName)
    {
        return (string)dic[fieldName];
    }

    public static bool IsUnitAwakeable(IDictionary unit)
    {
        if (unit == null)
        {
            return false;
        }

        // Passes only at maximum level with rank 3 or higher and a positive awake_target: level 50
        // of 50, rank 3, awake_target 1 passes, while a missing awake_target defaults to -1 and
        // fails.
        int curLevel = GetInt(unit, "level", 0);
        int maxLevel = GetInt(unit, "max_level", 0);
        int rarity = GetInt(unit, "rank", 0);
        int canAwake = GetInt(unit, "awake_target", -1);

        if (curLevel == maxLevel && rarity >= 3 && canAwake > 0)
        {
            return true;
        }
        return false;
    }

    public static bool CanUnitAwake(IDictionary unit)
    {
        // Checks only awake_target, unlike IsUnitAwakeable, and a null unit throws here instead of
        // returning false.
        int canAwake = unit.Contains("awake_target") ? GetInt(unit, "awake_target") : 0;
        return canAwake > 0;
    }

    //スキルスロットの情報を出現条件の文字列だけにする関数
    public static void SetSkillSlotOpenInfo(Transform skillPanel,string text)
    {
        //詳細・NextSkillの情報を消す
        skillPanel.Find("Skilltext").gameObject.SetActive(true);
        skillPanel.Find("Skill").gameObject.SetActive(true);
        skillPanel.Find("Skill").GetComponent<UILabel>().text = text;
        skillPanel.Find("nextleveltext").gameObject.SetActive(false);
        skillPanel.Find("SkillNextLevelBar").gameObject.SetActive(false);
        Transform tmp = skillPanel.Find("NextSkill");
        if(tmp != null)
            tmp.gameObject.SetActive(false);
    }
    

    public static void AddShineUIController(GameObject obj, IDictionary unit)
    {
        int aura = GetInt(unit, "aura", 0);
        int awaked = GetInt(unit, "awake_count", 0);
        AddShineUIController(obj, aura, awaked);
    }

    public static void AddShineUIController(GameObject obj, int aura, int awaked)
    {
        // A controller already on obj is reset even when aura is 0; one is added only for nonzero
        // aura or positive awaked, and AddMissingComponent returns any existing one, which is then
        // reset again.
        ShineUIController ctrl = obj.GetComponent<ShineUIController>();
        if(ctrl != null)
            ctrl.ResetShaderParam(awaked);

        if (aura != 0)
        {
            ShineUIController ctrl2 = NGUITools.AddMissingComponent<ShineUIController>(obj);
            ctrl2.ResetShaderParam(awaked);
        }
        else if (awaked > 0)
        {
            ShineUIController ctrl3 = NGUITools.AddMissingComponent<ShineUIController>(obj);
            ctrl3.ResetShaderParam(awaked);
        }
    }
}
