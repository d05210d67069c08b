/// <summary>
/// 戦闘の選択 ("BattleMode" in PlayerPrefs).
/// </summary>
public class BaseActionSelection
{
	/// <summary>
	/// 0 plays every battle in 3D (OptionScript.Select3DBattle).
	/// </summary>
	public enum BATTLE_MODE
	{
		NORMAL = 0,
	}
}
