/*
 * Adds up the attack, defense and cost bonuses of a unit's remodeling parts. Along the way it can
 * activate a label and one PartsPanel per part. remodelingSum reads a JSON-style dictionary and
 * also records part names and explanations; remodelingSum_LimitBreak reads a typed unit_data.
 * Totals are never reset, so each call adds onto the results of earlier calls on the same
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Common;

/// <summary>
/// 改修パーツの数値から機体の最終的な数値を計算
/// </summary>
public class RemodelingSumScript
{
    int _remodeling_attack;
    int _remodeling_defense;
    int _remodeling_cost;
    /// <summary>
    /// Set by either sum method; keeps its default of false until one of them reports remodeling.
    /// </summary>
    bool _remodeling_flag;
    List<string> _remodeling_name = new List<string>();
    List<string> _remodeling_explain = new List<string>();

    /// <summary>
    /// 攻撃力
    /// </summary>
    public int remodeling_attack
    {
        get { return _remodeling_attack; }
        set
        {
            _remodeling_attack = value;
        }
    }

    /// <summary>
    /// 防御力
    /// </summary>
    public int remodeling_defense
    {
        get { return _remodeling_defense; }
        set
        {
            _remodeling_defense = value;
        }
    }

    /// <summary>
    /// 再配置コスト
    /// </summary>
    public int remodeling_cost
    {
        get { return _remodeling_cost; }
        set
        {
            _remodeling_cost = value;
        }
    }

    public bool remodeling_flag
    {
        get { return _remodeling_flag; }
        set
        {
            _remodeling_flag = value;
        }
    }

    public List<string> _name
    {
        get { return _remodeling_name; }
        set
        {
            _remodeling_name = value;
        }
    }

    public List<string> _explain
    {
        get { return _remodeling_explain; }
        set
        {
            _remodeling_explain = value;
        }
    }

    /// <summary>
    /// 改造済みパーツの計算
    /// </summary>
    /// <param name="unit"></param>
    public void remodelingSum(IDictionary unit, GameObject remodelingLabel = null, PartsPanel[] remodelingPanel = null)
    {
        // The flag is read only when both keys are present; otherwise it keeps its previous value,
        // which is false on a new instance.
        if (unit.Contains("remodeling_ms") && unit.Contains("remodeling_parts"))
        {
            // A direct bool cast, so the value must be a JSON boolean.
            _remodeling_flag = (bool)unit["remodeling_ms"];
        }

        if (_remodeling_flag == true)
        {
            // A null parts entry returns before the label is shown.
            if (unit["remodeling_parts"] == null) return;

            if (remodelingLabel != null)
            {
                remodelingLabel.SetActive(true);
            }
            IList remodeling_parts = unit["remodeling_parts"] as IList;
            var partsCount = 0;
            foreach (IDictionary parts in remodeling_parts)
            {
                // Values are parsed from their string form, so numbers and numeric strings both
                // work; parts with up_cost 2 and 3 add 5.
                _remodeling_cost += int.Parse(parts["up_cost"].ToString());
                _remodeling_attack += int.Parse(parts["up_base_attack"].ToString());
                _remodeling_defense += int.Parse(parts["up_base_defense"].ToString());

                _remodeling_name.Add(parts["name"].ToString());
                _remodeling_explain.Add(parts["explain"].ToString());

                // Panel i receives part i, so the array needs at least as many panels as there are
                // parts.
                if (remodelingPanel != null && remodelingPanel.Length > 0)
                {
                    remodelingPanel[partsCount].PartsObject.SetActive(true);
                    remodelingPanel[partsCount].partsLabel.text = parts["name"].ToString();
                    remodelingPanel[partsCount].num = partsCount;
                }
                partsCount++;
            }
        }
    }

    /// <summary>
    /// Typed counterpart of remodelingSum; it fills the totals and panels but not the names,
    /// explanations or panel num.
    /// </summary>
    public void remodelingSum_LimitBreak(Evmelio.Api.TrainingItem.unit_data unit, GameObject remodelingLabel, PartsPanel[] remodelingPanel)
    {
        // Any non-null parts list sets the flag, even an empty one, which still activates the
        // label.
        if (unit.remodeling_parts != null)
        {
            _remodeling_flag = true;
        }

        if (_remodeling_flag == true)
        {
            if (remodelingLabel != null)
            {
                remodelingLabel.SetActive(true);
            }

            int partsCount = 0;
            foreach (var parts in unit.remodeling_parts)
            {
                // Goes through the properties, which have the same effect as writing the fields.
                remodeling_cost += parts.up_cost;
                remodeling_attack += parts.up_base_attack;
                remodeling_defense += parts.up_base_defense;

                if (remodelingPanel != null && remodelingPanel.Length > 0)
                {
                    remodelingPanel[partsCount].PartsObject.SetActive(true);
                    remodelingPanel[partsCount].partsLabel.text = parts.name;
                }

                partsCount++;
            }
        }
    }
}
