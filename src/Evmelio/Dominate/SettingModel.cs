/*
 * Wraps the battle-mode property; the copy constructor reuses the source's property instance, so
 * observers attached to it are shared.
 */
using NorviVel.Event;
using NorviVel.UniMonad;

namespace Evmelio.Dominate
{
	public class SettingModel
	{
		public SettingModel(
			BehaviourEventProperty<BattleMode> battleMode
		)
		{
			BattleMode = battleMode;
		}
		public SettingModel( SettingModel source,
			BehaviourEventProperty<BattleMode> battleMode = null
		)
		{
			BattleMode = ( battleMode != null ) ? battleMode : source.BattleMode;
		}

		public BehaviourEventProperty<BattleMode> BattleMode { get; private set; }
	}
}
