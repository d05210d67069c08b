/*
 * Immutable snapshot of one map: environment, event-top URL, difficulty, column count, and
 * read-only lists of tiles, squads and bonuses. The controller builds it from the API response and
 * hands the same instance to every view. The copy constructor derives a variant from an existing
 * instance.
 */
using System;
using System.Collections.ObjectModel;
using NorviVel.Event;
using NorviVel.UniMonad;

namespace Evmelio.Dominate
{
	public class HexMapModel
	{
		public HexMapModel(
			int environment,
			string eventTopURL,
			Difficulty difficulty,
			int tileColmuns,
			ReadOnlyCollection<TileModel> tiles,
			ReadOnlyCollection<SquadModel> squads,
			ReadOnlyCollection<BonusModel> bonuses
		)
		{
			Environment = environment;
			EventTopURL = eventTopURL;
			Difficulty = difficulty;
			TileColmuns = tileColmuns;
			Tiles = tiles;
			Squads = squads;
			Bonuses = bonuses;
		}

		/// <summary>
		/// Copies source, replacing only the arguments given. Value fields take nullable
		/// parameters, so 0 can still be set, while a null reference, such as a null tile list,
		/// keeps the source value; a field therefore can't be set to null this way.
		/// </summary>
		public HexMapModel( HexMapModel source,
			int? environment = null,
			string eventTopURL = null,
			Difficulty? difficulty = null,
			int? tileColmuns = null,
			ReadOnlyCollection<TileModel> tiles = null,
			ReadOnlyCollection<SquadModel> squads = null,
			ReadOnlyCollection<BonusModel> bonuses = null
		)
		{
			Environment    = ( environment.HasValue ) ? environment.Value : source.Environment;
			EventTopURL    = ( eventTopURL != null )  ? eventTopURL : source.EventTopURL;
			Difficulty     = ( difficulty.HasValue )  ? difficulty.Value : source.Difficulty;
			TileColmuns    = ( tileColmuns.HasValue ) ? tileColmuns.Value : source.TileColmuns;
			Tiles          = ( tiles != null )        ? tiles : source.Tiles;
			Squads         = ( squads != null )       ? squads : source.Squads;
			Bonuses        = ( bonuses != null )      ? bonuses : source.Bonuses;
		}
		public int Environment { get; private set; }
		public string EventTopURL { get; private set; }
		public Difficulty Difficulty { get; private set; }
		public int TileColmuns { get; private set; }
		public ReadOnlyCollection<TileModel> Tiles { get; private set; }
		public ReadOnlyCollection<SquadModel> Squads { get; private set; }
		public ReadOnlyCollection<BonusModel> Bonuses { get; private set; }
	}
}
