/*
 * Constant resource path strings for battle damage pop-up prefabs and for skill, damage and death
 * animation data, split into player and enemy versions where both exist.
 */
using UnityEngine;

public class SystemParamData {

	public const string DAMAGE_FRIEND_PATH = "Prefabs/Battle/UI/Damage_Friend";			//ダメージポップ(自機用)のロード
	public const string DAMAGE_ENEMY_PATH = "Prefabs/Battle/UI/Damage_Enemy";			//ダメージポップ(敵用)のロード

	public const string ANIMATION_BEFORESKILL_PLAYER_PATH = "Animation/skill_status_all";		// スキル発動演出データのパス
	public const string ANIMATION_BEFORESKILL_ENEMY_PATH = "Animation/skill_status_enemy_all";	// スキル発動演出データのパス

	public const string DAMMY_ANIMATION_DAMAGE_PATH = "Animation/PlayerCamera/Player_Damage";	// ダメージ時のダミーのアニメーションデーター
	public const string DAMMY_ANIMATION_ATTACKSKILL_PATH = "Animation/AttackSkill";				// 必殺技を使用した際のアニメーションデーター

	public const string DAMMY_ANIMATION_DEAD_EARTH_PATH = "Animation/Damage/dead_earth";		// ダメージ時のダミーのアニメーションデーター


}
