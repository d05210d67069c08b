namespace DataDefine
{
	/// <summary>
	/// ミッションの状態 (mission.status).
	/// 1 and 2 end the mission as cleared or failed; 3 is a wiped-out force and 4 the turn limit
	/// reached.
	/// </summary>
	public enum TASK_STATUS
	{
		PLAYING = 0,
		FINISH = 1,
		FAILED = 2,
		RESCUE = 3,
		LOSE_ALL = 4,
	}

	/// <summary>
	/// スキルの対象 (skill.target); ALLY and ENEMY match the OCC_TYPE of the units aimed at.
	/// </summary>
	public enum RANGE_TYPE
	{
		SELF = 0,
		ALLY = 1,
		ENEMY = 2,
	}
}
