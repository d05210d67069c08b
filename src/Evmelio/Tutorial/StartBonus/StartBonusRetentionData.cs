/*
 * Holds a static list of StartBonusPanel.StartBonus records that outlives any one scene; it starts
 * empty, and the setter replaces it outright.
 */
using UnityEngine;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo.ServerRequest;

namespace Evmelio.Tutorial.StartBonus
{
	public class StartBonusRetentionData : MonoBehaviour
	{
		private static List<StartBonusPanel.StartBonus> _listStartBonus = new List<StartBonusPanel.StartBonus>();
		public static List<StartBonusPanel.StartBonus> listStartBonus
		{
			get { return _listStartBonus; }
			set { _listStartBonus = value; }
		}
	
	}
}
