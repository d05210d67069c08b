/*
 * Immutable bonus entry that pairs the number of cleared tiles it requires with its reward.
 */
using NorviVel.Event;
using NorviVel.UniMonad;

namespace Evmelio.Dominate
{
	public class BonusModel
	{
		public BonusModel(
			int requireClearedTile,
			RewardModel rewardItem
		)
		{
			RequireClearedTile = requireClearedTile;
			RewardItem = rewardItem;
		}

		/// <summary>
		/// Copies source. A null or omitted argument keeps the source's value, so new BonusModel(b,
		/// requireClearedTile: 3) changes only the requirement.
		/// </summary>
		public BonusModel( BonusModel source,
			int? requireClearedTile = null,
			RewardModel rewardItem = null
		)
		{
			RequireClearedTile = ( requireClearedTile.HasValue ) ? requireClearedTile.Value : source.RequireClearedTile;
			RewardItem = ( rewardItem != null ) ? rewardItem : source.RewardItem;
		}
		public int RequireClearedTile { get; private set; }
		public RewardModel RewardItem { get; private set; }
	}
}
