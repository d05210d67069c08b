/*
 * Declares a singleton MonoBehaviour type that adds no members of its own.
 */
using Evmelio.Common;
using Evmelio.Api;
using Evmelio.Util;
using UnityEngine;
using Evmelio.Manager.Battle;

namespace Evmelio.Manager
{
	public class DataManager : SingletonMonoBehaviour<DataManager> 
	{
	}
}
