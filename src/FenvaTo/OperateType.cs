namespace FenvaTo
{
	/// <summary>
	/// 行動指示 (the mission screen's order buttons); units are given the value + 1 as UNIT_STATE.
	/// </summary>
	public static class OperateType
	{
		public const int ATTACK = 0;		/// 攻撃
		public const int DONT_ATTACK = 1;	/// 待機
	}
}
