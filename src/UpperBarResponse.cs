/*
 * A serializable data holder for the player status shown in an upper bar: level, energy pools with
 * their caps, experience, friend counts, money and title fields.
 */
using UnityEngine;
using System;
using FenvaTo.ServerRequest;

[Serializable]
public class UpperBarResponse
{
    public string name;

    public int level;						// プレイヤレベル
	
    public int energy;						// 現在のPEX

    public int energy_max;					// 現在の調整回復PEX上限
	
    public int attack_energy;
	
    public int attack_energy_max;

    public int defense_energy;
	
    public int defense_energy_max;
	
    public int exp;							// 現在の経験値
	
    public int next_level_exp;				// 次のレベル
	
    public int friend;						// 現在のワイズマンズ数
	
    public int friend_max; 					// 最大のワイズマンズ数
	
    /// <summary>
    /// 所持お金
    /// </summary>
    public long yeen;
	
    public int param_point;					// 調整ポイント

    /// <summary>
    /// 称号
    /// </summary>
    public string titleDisplayName;

    public string degreeDisplayName;

    /// <summary>
    /// This starts as "1" until something assigns a different value.
    /// </summary>
    public string degreeIdStr ="1";

}
