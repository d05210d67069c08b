/*
 * Immutable reward record with item ID, name, amount and received flag, used for both tile rewards
 * and bonus rewards.
 */
using NorviVel.Event;
using NorviVel.UniMonad;

namespace Evmelio.Dominate
{
	public class RewardModel
	{
		public RewardModel(
			int itemID,
			string itemName,
			int amount,
			bool isReceived
		)
		{
			ItemID = itemID;
			ItemName = itemName;
			Amount = amount;
			IsReceived = isReceived;
		}

		/// <summary>
		/// Builds a variant of source; for example, new RewardModel(r, isReceived: true) keeps r's
		/// ID, name and amount and changes only the flag.
		/// </summary>
		public RewardModel( RewardModel source,
			int? itemID = null,
			string itemName = null,
			int? amount = null,
			bool? isReceived = null
		)
		{
			ItemID     = ( itemID.HasValue )     ? itemID.Value : source.ItemID;
			ItemName   = ( itemName != null )    ? itemName : source.ItemName;
			Amount     = ( amount.HasValue )     ? amount.Value : source.Amount;
			IsReceived = ( isReceived.HasValue ) ? isReceived.Value : source.IsReceived;
		}

		public int ItemID { get; private set; }
		public string ItemName { get; private set; }
		public int Amount { get; private set; }
		public bool IsReceived { get; private set; }
	}
}
