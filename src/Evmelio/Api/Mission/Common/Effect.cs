/*
 * Carries a field name and an object list for an effect, with the list kept as one string rather
 * than an array. Skill holds a single instance.
 */
using System;
using MiniJSON;

namespace Evmelio.Api.Mission.Common
{
	[Serializable]
	public class Effect
	{
		private string _field_name;
		private string _object_list;

		public Effect()
		{
		}

		#region ParamData
		public string field_name
		{
			get { return _field_name; }
			set { _field_name = value; }
		}

		public string object_list
		{
			get { return _object_list; }
			set { _object_list = value; }
		}
		#endregion
	}
}
