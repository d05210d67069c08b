/*
 * Reports a rebuild check: the user, a long rebuild number, the resulting units in plant_unit, and
 * a great-success flag backed by a Boolean field that is false by default.
 */
using System;
using Evmelio.Api.Common;
using MiniJSON;

namespace Evmelio.Api.Rebuild
{
	public class Check : ResponseBase
	{
		private GameUser _user;
		private long _rebuildNo;
		private Evmelio.Api.Common.Unit[] _plantUnit;
		private Boolean _greatSuccess;

		public Check()
		{
		}

		#region ParamData
		public GameUser user
		{
			get { return _user; }
			set { _user = value; }
		}

		public long rebuild_no
		{
			get { return _rebuildNo; }
			set { _rebuildNo = value; }
		}

		public Evmelio.Api.Common.Unit[] plant_unit
		{
			get { return _plantUnit; }
			set { _plantUnit = value; }
		}

		public bool is_great_success
		{
			get { return _greatSuccess; }
			set { _greatSuccess = value; }
		}
		#endregion
	}
}
