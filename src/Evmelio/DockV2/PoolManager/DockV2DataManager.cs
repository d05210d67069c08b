/*
 * Holds the unit array taken from the cached user index API response; callers read it or sort it
 * in place.
 */
using UnityEngine;

namespace Evmelio.DockV2.PoolManager
{
    public class DockV2DataManager : MonoBehaviour {

		Evmelio.Api.Common.Unit[] _units = new Evmelio.Api.Common.Unit[0]{};

		public Evmelio.Api.Common.Unit[] units
		{
			get { return _units; }
			set { _units = value; }
		}

		/// <summary>
		/// Builds a new array of the same length, so replacing or resizing the response array later
		/// does not affect this one.
		/// </summary>
		public void CpUnits()
		{
			var index_response = Evmelio.Manager.ApiManager.GetResponse<Evmelio.Api.User.Index>();
			_units = new Evmelio.Api.Common.Unit[index_response.ma_units.Length];
			for (var i = 0; i < _units.Length; ++i)
			{
				_units[i] = index_response.ma_units[i];
			}
		}

		public Evmelio.Api.Common.Unit[] GetMSList() {
			return _units;
		}

		/// <summary>
		/// Sorts in place with the default comparer, so Unit must implement IComparable. It returns
		/// the same array that GetMSList returns.
		/// </summary>
		public Evmelio.Api.Common.Unit[] OnSortConditionChanged() {
			System.Array.Sort(_units);
			return _units;
		}
    }
}
