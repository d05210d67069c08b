/*
 * Empty scene behaviour deriving from GLMonoBehaviour, with no members of its own.
 */
using Gamelogic;

#region class
public class BattleScene : GLMonoBehaviour {

}
#endregion
