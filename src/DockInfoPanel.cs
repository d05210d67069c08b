/*
 * Serializable groups of UI references that can be assigned in the Unity inspector. MSInfo holds a
 * unit's name, stats, texture, range and rarity, and PilotInfo holds a pilot's image, name and
 * match level. DockInfoPanel itself declares no members.
 */
using System;
using UnityEngine;

[Serializable]
public class MSInfo
{
    public UILabel      msName;
    public UILabel      level;
    public UILabel      attack;
    public UILabel      defense;
    public UILabel      type;
    public UILabel      skill;
    public UILabel      cost;
    public UITexture    unitTexture;
    public UnitRangeLabel range;
    public UnitRarityLabel rarity;
}

[Serializable]
public class PilotInfo
{
    public UITexture    pilotTexture;
    public UISprite     pilotSprite;
    public UILabel      pilotName;
    public PilotMatchLevel matchLevel;
}

public class DockInfoPanel : MonoBehaviour
{
    #region MONO

    #endregion MONO
}
