namespace Gaw.Constants
{
	/// <summary>
	/// Scene code of a rebuild navigator line (NaviInfo.scene). The other codes (1 level up
	/// possible, 2 rebuilding, 3 rebuild result) are compared as plain numbers by their screens.
	/// </summary>
	public enum SCENE
	{
		//レベルアップ可能なし
		NOLEVELUP = 0,
	}
}
