/*
 * Serializable UI reference holders: a squadron's attack label, and a sort/filter display with
 * four range bars and a sort-method label.
 */
using System;
using UnityEngine;

[Serializable]
public class SquadronStatus {
    public UILabel attack;
}

[Serializable]
public class SortFilterDisplay {
    public UISprite barMelee;
    public UISprite barClose;
    public UISprite barMid;
    public UISprite barFar;
    public UILabel labelSortMethod;
}
