/*
 * Scene singleton that holds the UnitContainer list, indexed by position, and exposes static
 * helpers that work through instance. LoadMobileSuitTexture starts every texture load at once and
 * then waits on each container. InitMobileSuitDatas initializes containers one after another,
 * records whether any MA unit exists and shrinks the non-MA containers. It then hands the final
 * wait to CheckInit. isInitAllComplete is false while either load runs and becomes true once every
 * listed container reports isInitComplete. ChangeUnitContainer moves data between two containers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.DataModel.Battle;
using Evmelio.Manager.Battle;
using Evmelio.Controller.Battle;

public class UnitContainerController : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, and every static helper reads it.
	/// </summary>
	public static UnitContainerController instance;

	[SerializeField]
	private List<UnitContainer> unitContainerList;

	/// <summary>
	/// Reset in Awake, at the start of each load and in OnDestroy.
	/// </summary>
	public static	bool	isInitAllComplete = false;

	public static bool	MAUnitExist = false;

	void Awake () {
		instance = this;
		isInitAllComplete = false;
	}

	void OnDestroy()
	{
		isInitAllComplete = false;
		for (int i = 0; i < unitContainerList.Count; i++) {
			unitContainerList[i] = null;
		}
		instance.unitContainerList.Clear ();
		instance.unitContainerList = null;
		instance = null;
	}

	public static IEnumerator LoadMobileSuitTexture (MobileSuitData[] msDataList) {
		isInitAllComplete = false;
		foreach( MobileSuitData msData in msDataList ) {
			// positionInt indexes unitContainerList directly, and all loads run concurrently as
			// coroutines on the instance.
			instance.StartCoroutine( instance.unitContainerList[ msData.positionInt ].LoadTexture( msData.idInt, msData.isFriend ) );
		}
		foreach( MobileSuitData msData in msDataList ) {
			UnitContainer unit = instance.unitContainerList[ msData.positionInt ];
			// Null containers are skipped, and the outer loop moves on only when this container is
			// ready.
			while( (unit != null) && ! unit.isInitComplete ) {
				yield return null;
			}
		}
		isInitAllComplete = true;
	}

	public static IEnumerator InitMobileSuitDatas (MSObject[] mobileSuitDatas) {
		MAUnitExist = false;
		isInitAllComplete = false;
		foreach( MSObject mobileSuitData in mobileSuitDatas ) {
			// Each container's init finishes before the next one starts.
			yield return instance.StartCoroutine( instance.unitContainerList[ mobileSuitData.positionInt ].init( mobileSuitData ) );
			if ( mobileSuitData.rangeType == RangeType.MA )
			{
				MAUnitExist = true;
			}
		}
		if (MAUnitExist)
		{
			foreach (UnitContainer unitContainer in instance.unitContainerList)
			{
				if (unitContainer != null && unitContainer.isMA == false)
				{
					// When any MA unit is present, every non-null container that is not MA is
					// scaled to 0.6.
					unitContainer.SetScale(0.6f);
				}
			}
		}
		// Returns without waiting, and isInitAllComplete becomes true later when CheckInit
		// finishes.
		instance.StartCoroutine( CheckInit (mobileSuitDatas) );
	}

	private static IEnumerator CheckInit(MSObject[] mobileSuitDatas) {
		foreach( MSObject mobileSuit in mobileSuitDatas ) {
			// Unlike LoadMobileSuitTexture, this finds containers through MobileSuitManager's
			// position mapping rather than by list index.
			UnitContainer unit = ReturnUnitContainer( mobileSuit.positionInt );
			while( (unit != null) && ! unit.isInitComplete ) {
				yield return null;
			}
		}
		isInitAllComplete = true;
	}

	public static void ChangeUnitContainer( int nowContainerIndex, int newContainerIndex ) {
		UnitContainer nowUnitContainer = UnitContainerController.ReturnUnitContainer( nowContainerIndex );
		UnitContainer newUnitContainer = UnitContainerController.ReturnUnitContainer( newContainerIndex );
		// The target is cleared first and then filled from the source, and the source is cleared
		// only after the copy.
		newUnitContainer.RemoveData();
		newUnitContainer.ReplaceData( nowUnitContainer );
		nowUnitContainer.RemoveData();
	}

	public static UnitContainer ReturnUnitContainer( int positionId ) {
		return UnitContainerController.GetUnitContainer( MobileSuitManager.GetCharacter3dControllerByPositionId( positionId ) );
	}

	public static UnitContainer GetUnitContainer( MSObject msData ) {
		// Linear search that returns the first container whose data Equals msData, or null if none
		// matches.
		foreach( UnitContainer unit in instance.unitContainerList ) {
			if( (unit == null) || (unit.ObjectMSData == null) ) {
				continue;
			}
			if( unit.ObjectMSData.Equals( msData ) ) {
				return unit;
			}
		}
		return null;
	}

	public static UnitContainer GetUnitContainerByPositionId(int positionId)
	{
		// Direct list index with no range check, so positions outside the list throw.
		return instance.unitContainerList[positionId];
	}
}
