/*
 * Drives the dominate hex-map screen. On start it requests the user index to fill the header, then
 * requests the map, converts the API result into immutable models and publishes the HexMapModel
 * through _mapModelProperty. Each published model is pushed into the background, map, operation
 * and bonus-list views. Those views get click callbacks that play a sound and then open dialogs,
 * load URLs, cycle the reward view mode or request a map reset. A successful reset re-runs the
 * same map request, so a fresh model comes back along the same path. Map responses reach the
 * waiting coroutine through the shared _tempAPIResult_Map field.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Evmelio.Api.Common;
using Evmelio.Api.Dominate;
using Evmelio.Common;
using Evmelio.Util;
using Evmelio.MyPage.View;
using Evmelio.Manager;
using NorviVel;
using NorviVel.Event;
using NorviVel.UniMonad;
using MONO = UnityEngine.Object;

namespace Evmelio.Dominate
{
	public class DominateHexMapController : AbstractSceneController
	{
		#region Fields, Properties 

		/// <summary>
		/// PlayerPrefs key that stores the chosen battle mode as an int; GenerateSettingModel reads
		/// it and rewrites it whenever the mode changes.
		/// </summary>
		const string BATTLE_MODE_SETTING_KEY = "DominateSetting.BattleMode";

		/// <summary>
		/// Inspector上でセット。
		/// </summary>
		[SerializeField]
		BackgroundView				_backgroundView;
		/// <summary>
		/// Inspector上でセット。
		/// </summary>
		[SerializeField]
		HexMapView					_mapView;
		/// <summary>
		/// PlayerStatusを表示するためのUIPlaceHolder。
		/// Inspector上でセット。
		/// </summary>
		[SerializeField] 
		UIPlaceHolder				_headerPlaceHolder; 
		/// <summary>
		/// Inspector上でセット。
		/// </summary>
		[SerializeField]
		OperationView				_operationView;

		/// <summary>
		/// Inspector上でセット。
		/// </summary>
		[SerializeField]
		BonusListView				_bonusListView;

		/// <summary>
		/// Inspector上でセット。
		/// </summary>
		[SerializeField]
		Transform					_dialogRootTransform;
		/// <summary>
		/// Inspector上でセット。
		/// </summary>
		[SerializeField]
		GameObject					_squadConfirmationDialogPrefab;
		/// <summary>
		/// Inspector上でセット。
		/// </summary>
		[SerializeField]
		GameObject					_settingDialogPrefab;

		HeaderView					_headerView;

		/// <summary>
		/// Starts at Normal and is stepped with GetNext by the reward confirmation button.
		/// </summary>
		BehaviourEventProperty<RewardViewMode>	_rewardViewModeProperty = new BehaviourEventProperty<RewardViewMode>( RewardViewMode.Normal );
		public BehaviourEventProperty<RewardViewMode> RewardViewModeProperty { get { return _rewardViewModeProperty; } }
		
		/// <summary>
		/// Holds the latest map model; Start subscribes OnChangeMapModel to it and UpdateMapModel
		/// writes to it.
		/// </summary>
		BehaviourEventProperty<HexMapModel>		_mapModelProperty       = new BehaviourEventProperty<HexMapModel>();

		/// <summary>
		/// While this flag or _isBonusListViewInAnimation is true, reward-mode clicks are ignored;
		/// this class only reads both flags.
		/// </summary>
		public bool _isMapViewInAnimation       = false;
		
		public bool _isBonusListViewInAnimation = false;

		/// <summary>
		/// Handoff slot between OnDominateMapResponse, which fills it, and RequestDominateMap,
		/// which waits for it to become non-null and then clears it.
		/// </summary>
		Map							_tempAPIResult_Map;

		#endregion


		#region Unity Event Methods 

		/// <summary>
		/// Order matters here. The map subscription is attached before UpdateMapModel publishes, so
		/// the first model reaches the views, and the user-index request is awaited before the map
		/// is requested.
		/// </summary>
		IEnumerator Start()
		{
			_headerView = _headerPlaceHolder.GetView<HeaderView>();
			_headerView.SetBackButtonEnabled( false );

			// Only non-null models are passed on to OnChangeMapModel.
			_mapModelProperty.Where( ( HexMapModel v ) => v != null ).ThrottleFrameLast( 1 ).AddOnValueChangeEvent( OnChangeMapModel, this );
			
			yield return StartCoroutine( RequestUserIndex() );

			yield return UpdateMapModel();

			{
				// Waits one extra frame before the header is shown.
				yield return null;
			}
			
			_headerView.Show();
		}

		IEnumerator UpdateMapModel()
		{
			Map					apiResult = null;
			// The callback copies the fetched Map into a local, so it can be converted once the
			// request coroutine has completed.
			yield return StartCoroutine( RequestDominateMap( ( Map result ) => { apiResult = result; } ) );
			
			HexMapModel mapModel = GenerateHexMapModel( apiResult );
			_mapModelProperty.Value = mapModel;
		}

		/// <summary>
		/// Rewires every view to the new model. A fresh SettingModel is built from PlayerPrefs on
		/// each change, and the tile click handler captures that same instance, so tile clicks and
		/// the operation panel share one settings object.
		/// </summary>
		void OnChangeMapModel( HexMapModel mapModel )
		{
			SettingModel	settingModel = GenerateSettingModel();
			
			// NOTE: 背景をセット
			_backgroundView.MapModel              = mapModel;

			// NOTE: タイルリストをセット
			_mapView.MapModel                     = mapModel;
			_mapView.OnClickTile                  = ( TileModel tileModel ) => {
				OnClickMapTile( tileModel, settingModel );
			};
			
			// NOTE: 操作パネルをセット
			_operationView.MapModel                        = mapModel;
			_operationView.SettingModel                    = settingModel;
			_operationView.OnClickRewardConfirmationButton = OnClickRewardConfirmationButton;
			_operationView.OnClickSquadConfirmationButton  = OnClickSquadConfirmationButton;
			_operationView.OnClickOptionButton             = OnClickOptionButton;
			_operationView.OnClickEventTopButton           = OnClickEventTopButton;

			// NOTE: ボーナスタイトル一覧をセット
			_bonusListView.MapModel               = mapModel;
		}
		static HexMapModel GenerateHexMapModel( Map apiResult )
		{
			// Casts raw int fields to enums; the helpers below build tiles, squads and bonuses in
			// the order the API lists them.
			return new HexMapModel(
					environment: apiResult.Environment,
					eventTopURL:  apiResult.EventTopURL,
					difficulty: (Difficulty)apiResult.Difficulty,
					tileColmuns: apiResult.TileColmuns,
					tiles: GenerateTileModel( apiResult ),
					squads: GenerateSquadModel( apiResult ),
					bonuses: GenerateBonusModel( apiResult )
				);
		}

		static ReadOnlyCollection<TileModel> GenerateTileModel( Map apiResult )
		{
			// Builds one TileModel per API tile, in API order. Optional URLs and rewards are
			// rewrapped as new options, so an absent API value stays absent. IsCleared maps 1 to
			// true and any other value, such as 0 or 2, to false.
			return apiResult.Tiles.Select( ( Map.Tile tile ) => {
				return new TileModel(
					tileID: tile.TileID,
					type:   (TileType)tile.Type,
					currentState: (TileState)tile.CurrentState,
					beforeState: (TileState)tile.BeforeState,
					tileEventType: (TileEventType)tile.TileEventType,
					eventURL_OnRide: ( tile.EventURL_OnRide.IsJust ) 
							? Option.Just( tile.EventURL_OnRide.Value )
							: Option.None<string>(),
					eventURL_OnClear: ( tile.EventURL_OnClear.IsJust ) 
							? Option.Just( tile.EventURL_OnClear.Value )
							: Option.None<string>(),
					rewardItem: ( tile.RewardItem.IsJust )
							? Option.Just( new RewardModel(
								itemID: tile.RewardItem.Value.ItemID,
								itemName: tile.RewardItem.Value.ItemName,
								amount: tile.RewardItem.Value.Amount,
								isReceived: tile.RewardItem.Value.IsReceived
							  ) )
							: Option.None<RewardModel>(),
					isCleared: ( tile.IsCleared == 1 ) ? true : false
				);
			} ).ToList().AsReadOnly();
		}
		static ReadOnlyCollection<SquadModel> GenerateSquadModel( Map apiResult )
		{
			// Each squad gets its own BehaviourEventProperty for IsCurrent, seeded true only when
			// the API sends 1. The unit lists keep one entry per slot, empty ones included, so
			// slot positions are preserved.
			return apiResult.Squads.Select( ( Map.Squad squad ) => {
				return new SquadModel(
					squadID: squad.SquadID,
					squadName: squad.SquadName,
					squadPower: squad.SquadPower,
					isCurrent: new BehaviourEventProperty<bool>( ( squad.IsCurrent == 1 ) ? true : false ),
					vanguardUnits: squad.VanguardUnits.Select( GenerateUnitModel ).ToList().AsReadOnly(),
					rearGuardUnits: squad.RearGuardUnits.Select( GenerateUnitModel ).ToList().AsReadOnly()
				);
			} ).ToList().AsReadOnly();
		}

		/// <summary>
		/// Maps an optional API unit field by field to a UnitModel; an empty slot yields an empty
		/// option instead of being dropped.
		/// </summary>
		static IMonad_Option<UnitModel> GenerateUnitModel( Option<Map.Unit> unitData )
		{
			return ( unitData.IsJust )
					? Option.Just( new UnitModel(
						unitID: unitData.Value.UnitID,
						unitUserID: unitData.Value.UnitUserID,
						pilotID: unitData.Value.PilotID,
						pilotUserID: unitData.Value.PilotUserID,
						mSTypeID: unitData.Value.MSTypeID,
						rarityGroupID: unitData.Value.RarityGroupID,
						isLeader: unitData.Value.IsLeader,
						beforeHP: unitData.Value.BeforeHP,
						currentHP: unitData.Value.CurrentHP,
						maxHP: unitData.Value.MaxHP,
						atk: unitData.Value.Atk,
						terrainProper: unitData.Value.TerrainProper,
						leadership: unitData.Value.Leadership,
						mSAppropriate: unitData.Value.MSAppropriate,
						rank: unitData.Value.Rank,
						spd: unitData.Value.Spd,
						currentLevel: unitData.Value.CurrentLevel,
						maxLevel: unitData.Value.MaxLevel,
						aura: unitData.Value.Aura,
						awaked: unitData.Value.Awaked
					) )
					: Option.None<UnitModel>();
		}

		static ReadOnlyCollection<BonusModel> GenerateBonusModel( Map apiResult )
		{
			// Every bonus gets a RewardModel; unlike tile rewards, the API bonus reward is read
			// directly and not as an option.
			return apiResult.Bonuses.Select( ( Map.Bonus bonus ) => {
				return new BonusModel(
					requireClearedTile: bonus.RequireClearedTile,
					rewardItem: new RewardModel(
						itemID: bonus.RewardItem.ItemID,
						itemName: bonus.RewardItem.ItemName,
						amount: bonus.RewardItem.Amount,
						isReceived: bonus.RewardItem.IsReceived
					)
				);
			} ).ToList().AsReadOnly();
		}

		/// <summary>
		/// Reads the stored battle mode, defaulting to 0 when the key is absent. It then subscribes
		/// a handler that writes every later change back to PlayerPrefs; setting BattleMode to a
		/// mode whose value is 2 stores 2 under the key.
		/// </summary>
		SettingModel GenerateSettingModel()
		{
			BattleMode					battleMode = (BattleMode)PlayerPrefs.GetInt( BATTLE_MODE_SETTING_KEY, 0 );
			SettingModel				model = new SettingModel(
					battleMode: new BehaviourEventProperty<BattleMode>( battleMode )
				);
			
			model.BattleMode.AddOnValueChangeEvent( ( BattleMode v ) => 
				{
					PlayerPrefs.SetInt( BATTLE_MODE_SETTING_KEY, (int)v );
				} );
			
			return model;
		}

		/// <summary>
		/// Logs the click and plays the button sound. It then chooses between the tile's ride and
		/// clear event URLs through the option library's If and, when a URL results, loads it with
		/// LoadTargetControl.
		/// </summary>
		void OnClickMapTile( TileModel tileModel, SettingModel settingModel )
		{
			Debug.Log( string.Format( "TileID<{0}> clicked.", tileModel.TileID ) );

			SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance );

			tileModel.EventURL_OnRide
				.If( tileModel.EventURL_OnClear, ( IOptionResult<string> r ) => r.IsJust )
				.Execute( ( string v ) => {
					LoadTargetControl.LoadTarget( v, false, true, true );
				} );
				
		}

		void OnClickRewardConfirmationButton( HexMapModel hexMapModel, SettingModel settingModel )
		{
			Debug.Log( "OnClickRewardConfirmationButton" );
			SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance );
			
			// Clicks during a map or bonus-list animation are ignored, so the mode only steps when
			// both views are idle.
			if( !_isMapViewInAnimation && !_isBonusListViewInAnimation ) {
				RewardViewModeProperty.Value = RewardViewModeProperty.Value.GetNext();
			}
		}

		void OnClickSquadConfirmationButton( HexMapModel hexMapModel, SettingModel settingModel )
		{
			Debug.Log( "OnClickSquadConfirmationButton" );
				
			SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance );
			
			// The dialog is created under _dialogRootTransform and handed the current model's
			// squad list.
			SquadConfirmationDialogView		dialog = OpenDialog<SquadConfirmationDialogView>( _squadConfirmationDialogPrefab );

			dialog.SquadsModel = hexMapModel.Squads;
		}

		void OnClickOptionButton( HexMapModel hexMapModel, SettingModel settingModel )
		{
			Debug.Log( "OnClickOptionButton" );
				
			SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance );
			
			// The settings dialog gets the same SettingModel the views use, so a battle-mode
			// change made there is saved by the handler from GenerateSettingModel.
			SettingDialogView				dialog = OpenDialog<SettingDialogView>( _settingDialogPrefab );

			dialog.MapModel         = hexMapModel;
			dialog.SettingModel     = settingModel;
			dialog.OnClickResetButton = OnClickResetButton;
		}

		void OnClickEventTopButton( HexMapModel hexMapModel, SettingModel settingModel )
		{
			Debug.Log( "OnClickEventTopButton" );
				
			SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance );
			
			// Opens the event-top URL taken from the current map model.
			LoadTargetControl.LoadTarget( hexMapModel.EventTopURL, false, true, true );
		}

		void OnClickResetButton( HexMapModel hexMapModel, SettingModel settingModel )
		{
			Debug.Log( "OnClickResetButton" );

			SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance );

			// The reset request runs as its own coroutine; the map refreshes later from
			// OnDominateMapResetResponse.
			StartCoroutine( RequestDominateMapReset() );
		}

		/// <summary>
		/// Instantiates the prefab under _dialogRootTransform and returns its component of type T.
		/// </summary>
		T OpenDialog<T>( GameObject prefab )
		{
			GameObject			go = GameObjectGenerator.Generate( prefab, _dialogRootTransform );

			return go.GetComponent<T>();
		}

		#endregion


		#region Other private Methods

		protected IEnumerator RequestUserIndex()
		{
			// The listener is registered before the request starts, so the handler is in place
			// when the response arrives; the handler removes it again.
			ApiManager.AddResponseListener<Evmelio.Api.User.Index>( OnUserIndexResponse );
			
			var			req = ApiManager.StartRequest<Evmelio.Api.User.Index>(
					null, null, 
					true, true, false, true,
					new int[]{ 303, 101 },
					false
				);
			
			yield return req;
		}
		protected void OnUserIndexResponse( ResponseBase response )
		{
			StartCoroutine( OnUserIndexResponseAsync( response ) );
		}
		/// <summary>
		/// The listener is removed first, so later User.Index responses don't rerun this handler.
		/// The unit index is then awaited before the response is cast to User.Index and shown in
		/// the header.
		/// </summary>
		protected IEnumerator OnUserIndexResponseAsync( ResponseBase response )
		{
			ApiManager.RemoveResponseListener<Evmelio.Api.User.Index>( OnUserIndexResponse );

			// UnitIndexを取得
			yield return ApiManager.GetUnitIndex();

			// ステータスの情報を画面にセットする
			Evmelio.Api.User.Index	index = response as Evmelio.Api.User.Index;
			String				nextScene = index.next_scene;
			_headerView.UpdateView( index );
			_headerView.Show();
		}
		
		/// <summary>
		/// Yields the request, then waits until OnDominateMapResponse has stored a non-null result
		/// in _tempAPIResult_Map. It passes that result to onSuccess and clears the field, so the
		/// next call waits for a new response.
		/// </summary>
		protected IEnumerator RequestDominateMap( Action<Map> onSuccess )
		{
			ApiManager.AddResponseListener<Map>( OnDominateMapResponse );
			
			var			req = ApiManager.StartRequest<Map>(
					null, null, 
					true, true, false, true,
					new int[]{ 303, 101 },
					false
				);
			
			yield return req;
			
			yield return new WaitWhile(() => _tempAPIResult_Map == null );

			onSuccess.Invoke( _tempAPIResult_Map );
			
			_tempAPIResult_Map = null;
		}
		protected void OnDominateMapResponse( ResponseBase response )
		{
			ApiManager.RemoveResponseListener<Map>( OnDominateMapResponse );
			
			// Setting this field releases the WaitWhile in RequestDominateMap.
			_tempAPIResult_Map = ApiManager.GetResponse<Map>();
		}
		
		protected IEnumerator RequestDominateMapReset()
		{
			ApiManager.AddResponseListener<MapReset>( OnDominateMapResetResponse );
			
			var			req = ApiManager.StartRequest<MapReset>(
					null, null, 
					true, true, false, true,
					new int[]{ 303, 101 },
					false
				);
			
			yield return req;
		}
		protected void OnDominateMapResetResponse( ResponseBase response )
		{
			ApiManager.RemoveResponseListener<MapReset>( OnDominateMapResetResponse );
			
			var			apiResult = ApiManager.GetResponse<MapReset>();

			// The map is reloaded when there is no error object, the error code is 0, or the
			// message is empty. For example, code 5 with message "x" skips the reload, while code
			// 5 with an empty message still reloads.
			if( apiResult.error == null || apiResult.error.error_code == 0 || string.IsNullOrEmpty( apiResult.error.error_message ) ) {
				StartCoroutine( UpdateMapModel() );
			}
		}
		#endregion
	}
}
