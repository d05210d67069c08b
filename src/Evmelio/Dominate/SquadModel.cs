/*
 * Immutable squad record with ID, name, power, an observable IsCurrent flag, and vanguard and
 * rear-guard unit slots. Each slot is an option that is empty when no unit occupies it. IsCurrent
 * is a mutable event property, so copies that keep it share the same flag instance.
 */
using System.Collections.ObjectModel;
using NorviVel.Event;
using NorviVel.UniMonad;

namespace Evmelio.Dominate
{
	public class SquadModel
	{
		public SquadModel(
			int squadID,
			string squadName,
			int squadPower,
			BehaviourEventProperty<bool> isCurrent,
			ReadOnlyCollection<IMonad_Option<UnitModel>> vanguardUnits,
			ReadOnlyCollection<IMonad_Option<UnitModel>> rearGuardUnits
		)
		{
			SquadID = squadID;
			SquadName = squadName;
			SquadPower = squadPower;
			IsCurrent = isCurrent;
			VanguardUnits = vanguardUnits;
			RearGuardUnits = rearGuardUnits;
		}

		/// <summary>
		/// Copies source, replacing each field whose argument is supplied. Null references and
		/// missing nullables keep the source value, so the unit slot lists are reused, not cloned.
		/// </summary>
		public SquadModel( SquadModel source,
			int? squadID = null,
			string squadName = null,
			int? squadPower = null,
			BehaviourEventProperty<bool> isCurrent = null,
			ReadOnlyCollection<IMonad_Option<UnitModel>> vanguardUnits = null,
			ReadOnlyCollection<IMonad_Option<UnitModel>> rearGuardUnits = null
		)
		{
			SquadID        = ( squadID.HasValue ) ? squadID.Value : source.SquadID;
			SquadName      = ( squadName != null ) ? squadName : source.SquadName;
			SquadPower     = ( squadPower.HasValue ) ? squadPower.Value : source.SquadPower;
			IsCurrent      = ( isCurrent != null ) ? isCurrent : source.IsCurrent;
			VanguardUnits  = ( vanguardUnits != null ) ? vanguardUnits : source.VanguardUnits;
			RearGuardUnits = ( rearGuardUnits != null ) ? rearGuardUnits : source.RearGuardUnits;
		}
		public int SquadID { get; private set; }
		public string SquadName { get; private set; }
		public int SquadPower { get; private set; }
		public BehaviourEventProperty<bool> IsCurrent { get; private set; }
		public ReadOnlyCollection<IMonad_Option<UnitModel>> VanguardUnits { get; private set; }
		public ReadOnlyCollection<IMonad_Option<UnitModel>> RearGuardUnits { get; private set; }

	}
}
