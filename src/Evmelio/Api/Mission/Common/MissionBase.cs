using System;

namespace Evmelio.Api.Mission.Common
{
	 /// <summary>
	 /// State of a mission shared by the mission responses: its id, status, turn and wave,
	 /// the forces that have moved and the drops.
	 /// </summary>
	 [Serializable]
	public class MissionBase
	{
		public MissionBase()
		{
		}

		 private int _mission_id;

		 private int _status;

		 private int _turn;

		 private int _wave;

		 private int[] _moved;

		 private int[] _drops;

		 public int mission_id
		{
			get {return this._mission_id;}
			set {this._mission_id = value;}
		}

		 public int status
		{
			get {return this._status;}
			set {this._status = value;}
		}

		 public int turn
		{
			get {return this._turn;}
			set {this._turn = value;}
		}

		 public int wave
		{
			get {return this._wave;}
			set {this._wave = value;}
		}

		 public int[] moved
		{
			get {return this._moved;}
			set {this._moved = value;}
		}

		 public int[] drops
		{
			get {return this._drops;}
			set {this._drops = value;}
		}
	}

}
