/*
 * Places one asset at a Unity Vector3 position. Vector3 is a struct, so reading position returns a
 * copy, and editing that copy leaves the stored value unchanged.
 */
using System;
using MiniJSON;
using UnityEngine;

namespace Evmelio.Api.Mission.Common
{
	[Serializable]
	public class Obstacle
	{
		private Vector3 _position;
		private string _asset;

		public Obstacle()
		{
		}

		#region ParamData
		public Vector3 position
		{
			get { return _position; }
			set { _position = value; }
		}

		public string asset
		{
			get { return _asset; }
			set { _asset = value; }
		}
		#endregion
	}
}
