/*
 * Extends the mission BattleLog response with a next_scene string that starts null.
 */
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Main;

namespace Evmelio.Api.Tutorial
{
    /// <summary>
    /// Base named in full: a bare BattleLog here would mean this class itself.
    /// </summary>
    public class BattleLog : Evmelio.Api.Mission.Main.BattleLog
    {
		private string _next_scene;

		public string next_scene{
			get{ return _next_scene;}
			set{_next_scene = value;}
		}        
    }
}
