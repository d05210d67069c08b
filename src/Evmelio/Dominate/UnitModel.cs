/*
 * Holds one unit's identifiers and stats as values fixed at construction. The first constructor
 * takes every value directly. The second copies an existing UnitModel and replaces only the values
 * passed as arguments, which gives a changed copy and leaves the source as it was. The properties
 * have private setters, so only these constructors assign them.
 */
using Evmelio.View;

namespace Evmelio.Dominate
{
    /// <summary>
    /// ユニット情報モデル
    /// </summary>
    public class UnitModel : IUnitIconData
    {
        /// <summary>
        /// Each argument is stored as given, with no range checks, so a CurrentHP above MaxHP or a
        /// null terrainProper is kept.
        /// </summary>
        public UnitModel(
            int unitID,
            int unitUserID,
            int pilotID,
            int pilotUserID,
            int mSTypeID,
            int rarityGroupID,
            bool isLeader,
            int beforeHP,
            int currentHP,
            int maxHP,
            int atk,
            string terrainProper,
            int leadership,
            int mSAppropriate,
            int rank,
            int spd,
            int currentLevel,
            int maxLevel,
            int aura,
            int awaked)
        {
            UnitID = unitID;
            UnitUserID = unitUserID;
            PilotID = pilotID;
            PilotUserID = pilotUserID;
            MSTypeID = mSTypeID;
            RarityGroupID = rarityGroupID;
            IsLeader = isLeader;
            BeforeHP = beforeHP;
            CurrentHP = currentHP;
            MaxHP = maxHP;
            Atk = atk;
            TerrainProper = terrainProper;
            Leadership = leadership;
            MSAppropriate = mSAppropriate;
            Rank = rank;
            Spd = spd;
            CurrentLevel = currentLevel;
            MaxLevel = maxLevel;
            Aura = aura;
            Awaked = awaked;
        }

        /// <summary>
        /// Each argument left null keeps the source's value, and any non-null value, including 0 or
        /// false, replaces it. For example, new UnitModel(u, currentHP: 0) copies u with CurrentHP
        /// set to 0.
        /// </summary>
        public UnitModel(
            UnitModel source,
            int? unitID = null,
            int? unitUserID = null,
            int? pilotID = null,
            int? pilotUserID = null,
            int? mSTypeID = null,
            int? rarityGroupID = null,
            bool? isLeader = null,
            int? beforeHP = null,
            int? currentHP = null,
            int? maxHP = null,
            int? atk = null,
            string terrainProper = null,
            int? leadership = null,
            int? mSAppropriate = null,
            int? rank = null,
            int? spd = null,
            int? currentLevel = null,
            int? maxLevel = null,
            int? aura = null,
            int? awaked = null)
        {
            // source is read only for arguments that are null. A null source therefore throws
            // NullReferenceException at the first null argument, and it is never touched when
            // every argument is given.
            UnitID = unitID ?? source.UnitID;
            UnitUserID = unitUserID ?? source.UnitUserID;
            PilotID = pilotID ?? source.PilotID;
            PilotUserID = pilotUserID ?? source.PilotUserID;
            MSTypeID = mSTypeID ?? source.MSTypeID;
            RarityGroupID = rarityGroupID ?? source.RarityGroupID;
            // Passing isLeader false is a real override: it clears IsLeader even when the source
            // is a leader.
            IsLeader = isLeader ?? source.IsLeader;
            BeforeHP = beforeHP ?? source.BeforeHP;
            CurrentHP = currentHP ?? source.CurrentHP;
            MaxHP = maxHP ?? source.MaxHP;
            Atk = atk ?? source.Atk;
            // Because null means "keep", this constructor cannot set TerrainProper to null when
            // the source has a value.
            TerrainProper = terrainProper ?? source.TerrainProper;
            Leadership = leadership ?? source.Leadership;
            MSAppropriate = mSAppropriate ?? source.MSAppropriate;
            Rank = rank ?? source.Rank;
            Spd = spd ?? source.Spd;
            CurrentLevel = currentLevel ?? source.CurrentLevel;
            MaxLevel = maxLevel ?? source.MaxLevel;
            Aura = aura ?? source.Aura;
            Awaked = awaked ?? source.Awaked;
        }

        public int UnitID { get; private set; }
        public int UnitUserID { get; private set; }
        public int PilotID { get; private set; }
        public int PilotUserID { get; private set; }
        public int MSTypeID { get; private set; }
        public int RarityGroupID { get; private set; }
        public bool IsLeader { get; private set; }
        /// <summary>
        /// BeforeHP and CurrentHP are separate values, and the constructors do not relate them to
        /// each other or to MaxHP.
        /// </summary>
        public int BeforeHP { get; private set; }
        public int CurrentHP { get; private set; }
        public int MaxHP { get; private set; }
        public int Atk { get; private set; }
        public string TerrainProper { get; private set; }
        public int Leadership { get; private set; }
        public int MSAppropriate { get; private set; }
        public int Rank { get; private set; }
        public int Spd { get; private set; }
        public int CurrentLevel { get; private set; }
        public int MaxLevel { get; private set; }
        public int Aura { get; private set; }
        public int Awaked { get; private set; }
    }
}
