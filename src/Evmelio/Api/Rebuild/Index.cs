/*
 * Holds what the rebuild screen needs: user, gp, material rarity bounds, rebuild entries and
 * limits, shorten items, units, items, the leader unit, navigation info, rarity-up rates, a date
 * window, and parties for missions, leagues and tournaments. Initializers differ by member:
 * start_date and end_date begin as empty strings and the three party arrays as empty arrays. Every
 * other array is null until set, so only those five can be read without a null check.
 */
using System;
using Evmelio.Api.Common;
using MiniJSON;
using Evmelio.ApiData;

namespace Evmelio.Api.Rebuild
{
	public class Index : ResponseBase
	{
		private GameUser _user;
		private int _gp;
		private int _materialRarityMin;
		private int _materialRarityMax;
		private int _maxRebuildNo;
		private bool _isRebuild;
		private Rebuild[] _rebuild;
		private ShortenItem[] _shortenItem;
		private Evmelio.Api.Common.Unit[] _units;
		private Item[] _items;
		private long _leaderUnitId;
		private NaviInfo[] _naviInfo;
		private RarityUpRates[] _rarity_up_rates;

		private string _startDate = string.Empty;
		private string _endDate = string.Empty;
		private MissionParty[] _missionParties = new MissionParty[0];
		private LeagueParty[] _leagueParties = new LeagueParty[0];
		private TournamentParty[] _tournamentParties = new TournamentParty[0];

		public Index()
		{
		}

		#region ParamData
		public GameUser user
		{
			get { return _user; }
			set { _user = value; }
		}

		public int gp
		{
			get { return _gp; }
			set { _gp = value; }
		}

		/// <summary>
		/// The minimum and maximum are stored independently; nothing here checks that the minimum
		/// is not above the maximum.
		/// </summary>
		public int material_rarity_min
		{
			get { return _materialRarityMin; }
			set { _materialRarityMin = value; }
		}

		public int material_rarity_max
		{
			get { return _materialRarityMax; }
			set { _materialRarityMax = value; }
		}

		/// <summary>
		/// This is an int while Check.rebuild_no is a long, so comparing them widens the int.
		/// </summary>
		public int max_rebuild_no
		{
			get { return _maxRebuildNo; }
			set { _maxRebuildNo = value; }
		}

		public bool is_rebuild
		{
			get { return _isRebuild; }
			set { _isRebuild = value; }
		}

		public string start_date
		{
			get { return _startDate; }
			set { _startDate = value; }
		}

		public string end_date
		{
			get { return _endDate; }
			set { _endDate = value; }
		}

		public Rebuild[] rebuild
		{
			get { return _rebuild; }
			set { _rebuild = value; }
		}

		public ShortenItem[] shorten_item
		{
			get { return _shortenItem; }
			set { _shortenItem = value; }
		}

		public Evmelio.Api.Common.Unit[] units
		{
			get { return _units; }
			set { _units = value; }
		}

		public Item[] items
		{
			get { return _items; }
			set { _items = value; }
		}

		/// <summary>
		/// A long that is zero when unset.
		/// </summary>
		public long leader_unit_id
		{
			get { return _leaderUnitId; }
			set { _leaderUnitId = value; }
		}

		public MissionParty[] mission_parties
		{
			get { return _missionParties; }
			set { _missionParties = value; }
		}

		public LeagueParty[] league_parties
		{
			get { return _leagueParties; }
			set { _leagueParties = value; }
		}

		public TournamentParty[] tournament_parties
		{
			get { return _tournamentParties; }
			set { _tournamentParties = value; }
		}

		public RarityUpRates[] rarity_up_rates
		{
			get { return _rarity_up_rates; }
			set { _rarity_up_rates = value; }
		}

		public NaviInfo[] navi_info
		{
			get { return _naviInfo; }
			set { _naviInfo = value; }
		}
		#endregion
	}
}
