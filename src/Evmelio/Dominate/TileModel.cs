/*
 * Immutable state of one map tile: ID, type, current and previous state, event type, optional ride
 * and clear event URLs, optional reward and a cleared flag. The controller builds one per API tile
 * and reads the URLs when the tile is clicked. The optional fields hold an empty option instead of
 * null when the server sends nothing.
 */
using System;
using NorviVel.Event;
using NorviVel.UniMonad;

namespace Evmelio.Dominate
{
	public class TileModel
	{
		public TileModel(
			int tileID,
			TileType type,
			TileState currentState,
			TileState beforeState,
			TileEventType tileEventType,
			IMonad_Option<string> eventURL_OnRide,
			IMonad_Option<string> eventURL_OnClear,
			IMonad_Option<RewardModel> rewardItem,
			bool isCleared
		)
		{
			TileID = tileID;
			Type = type;
			CurrentState = currentState;
			BeforeState = beforeState;
			TileEventType = tileEventType;
			EventURL_OnRide = eventURL_OnRide;
			EventURL_OnClear = eventURL_OnClear;
			RewardItem = rewardItem;
			IsCleared = isCleared;
		}

		/// <summary>
		/// Derives a tile from source, and each supplied argument replaces its field; new
		/// TileModel(t, isCleared: true, currentState: s) changes two fields and keeps the other
		/// seven.
		/// </summary>
		public TileModel( TileModel source,
			int? tileID = null,
			TileType? type = null,
			TileState? currentState = null,
			TileState? beforeState = null,
			TileEventType? tileEventType = null,
			IMonad_Option<string> eventURL_OnRide = null,
			IMonad_Option<string> eventURL_OnClear = null,
			IMonad_Option<RewardModel> rewardItem = null,
			bool? isCleared = null
		)
		{
			TileID          = ( tileID.HasValue )         ? tileID.Value : source.TileID;
			Type            = ( type.HasValue )           ? type.Value : source.Type;
			CurrentState    = ( currentState.HasValue )   ? currentState.Value : source.CurrentState;
			BeforeState     = ( beforeState.HasValue )    ? beforeState.Value : source.BeforeState;
			TileEventType   = ( tileEventType.HasValue )  ? tileEventType.Value : source.TileEventType;
			EventURL_OnRide = ( eventURL_OnRide != null ) ? eventURL_OnRide : source.EventURL_OnRide;
			EventURL_OnClear= ( eventURL_OnClear != null ) ? eventURL_OnClear : source.EventURL_OnClear;
			RewardItem      = ( rewardItem != null )      ? rewardItem : source.RewardItem;
			IsCleared       = ( isCleared.HasValue )      ? isCleared.Value : source.IsCleared;
		}
		public int TileID { get; private set; }
		public TileType Type { get; private set; }
		public TileState CurrentState { get; private set; }
		public TileState BeforeState { get; private set; }
		public TileEventType TileEventType { get; private set; }
		/// <summary>
		/// To clear a URL in a copy, pass an empty option; passing null keeps the source's value.
		/// </summary>
		public IMonad_Option<string> EventURL_OnRide { get; private set; }
		public IMonad_Option<string> EventURL_OnClear { get; private set; }
		public IMonad_Option<RewardModel> RewardItem { get; private set; }
		public bool IsCleared { get; private set; }
	}
}
