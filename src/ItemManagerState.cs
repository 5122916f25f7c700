using UnityEngine;
using System.Collections.Generic;

public class ItemDefHolder : ScriptableObject {
	public List<ItemObjectDef> itemlist;
}

/// <summary>
/// Per-track state for how pickups are laid out in lanes: row, curve and dual-lane counters, plus
/// the formation that is currently running.
/// </summary>
public class ItemManagerState
{
	public int BlockItemRowAccross;
	public int BlockItemRowCurve;
	public int BlockItemDualLane;
	public int LastBlockSpawnPointID;
	public BlockProperty.BlockType LastBlockType;
	
	public List<ItemSpawnContainer> container_array   = new List<ItemSpawnContainer>();
	public List<ItemObjectDef> ItemsToProcess         = new List<ItemObjectDef>();

	// Singles fields
	// pickup state for row, curve and single items
	public int LocalItemIndex;
	public ItemObjectDef LastItemDef;
	// dual version of Local above
	public int LocalItemIndexTwoLanes;
	public ItemObjectDef LastItemDefTwoLanes;

	// State for Arbitrary item placement
	public enum eItemPlacementFormation
	{
		IF_NONE = 0,
		IF_LEFT,
		IF_RIGHT,
		IF_MIDDLE,
		IF_CROSS,
		IF_DUAL
	};

	// Id of current formation type we are using.
	public eItemPlacementFormation CurrentFormationState  = eItemPlacementFormation.IF_NONE;
	public eItemPlacementFormation PreviousFormationState = eItemPlacementFormation.IF_NONE;
	// What step in the formation are we on
	public int CurrentFormationSteps = 0;
	// How many lane blocks (not formation blocks) since the last item in the formation was placed
	public int ConBlockswithoutPlacement = 0;
	// Items used in this formation
	public ItemObjectDef FormationItemOne;
	public ItemObjectDef FormationItemTwo;

	public ItemManagerState()
	{
		// Setup new state
		CurrentFormationState = eItemPlacementFormation.IF_NONE;
		PreviousFormationState = eItemPlacementFormation.IF_NONE;

		CurrentFormationSteps = ConBlockswithoutPlacement = 0;
	}

	public void SetItemType(ItemObjectDef type)
	{
		LastItemDef = type;
		LastItemDefTwoLanes = null;
	}

	public void SetItemTypeDual(ItemObjectDef type1, ItemObjectDef type2)
	{
		LastItemDef = type1;
		LastItemDefTwoLanes = type2;
	}

	// Health check.
	// For some reason sometimes the formations dont get reset or the flags confuse the system.
	public void ResetSpecialFlags()
	{
		// Sets all three block counters to the last spawn point ID. The Add methods below call it
		// first and then raise only their own counter.
		BlockItemRowAccross = BlockItemRowCurve = BlockItemDualLane = LastBlockSpawnPointID;
	}

	public void AddRowAccross()
	{
		// The old value is read before the reset so that the increment is kept.
		int prev = BlockItemRowAccross;
		ResetSpecialFlags();
		BlockItemRowAccross = prev+1;
	}

	public void AddRowCurve()
	{
		int prev = BlockItemRowCurve;
		ResetSpecialFlags();
		BlockItemRowCurve = prev + 1;
	}

	public void AddRowDualLane()
	{
		int prev = BlockItemDualLane;
		ResetSpecialFlags();
		BlockItemDualLane = prev + 1;
	}

	// Notify that we have now started to use a new formation.
	public void SetFormation(eItemPlacementFormation new_formation, ItemObjectDef f1, ItemObjectDef f2)
	{
		// save prev formation state
		PreviousFormationState = CurrentFormationState;
		// set new
		CurrentFormationState  = new_formation;
		// reset step counter to zero
		CurrentFormationSteps  = 0;
		// Reset # no of steps since the LAST item of the formation was placed ready for
		// the formation to finish.
		ConBlockswithoutPlacement = 0;
		// save items
		FormationItemOne = f1;
		FormationItemTwo = f2;

		// keep the item last spawn point to the middle (or to each end if its in the cross of dual lanes)
		// this prevents the underlying mechanism from getting confused and stops items being spawned in the
		// center of a dual lane.
		{
			// Spawn points are pinned only when two items are given, that is, in dual formations.
			if(f1 != null && f2 != null)
			{
				FormationItemOne.LastSpawnPoint = 1;
				FormationItemTwo.LastSpawnPoint = 7;
			}
		}
	}

	// just one item ptr version.
	public void SetFormation(eItemPlacementFormation new_formation, ItemObjectDef f1)
	{
		SetFormation(new_formation, f1, null);
	}

	// We have completed the formation.
	public void FormationCompleted()
	{
		// Set it to do nothing. 
		SetFormation(eItemPlacementFormation.IF_NONE, null, null);
	}

	// Just increment the counter to keep track of how many steps we have in the formation.
	public void StepFormation()
	{
		CurrentFormationSteps++;
	}

	public void NoopStep()
	{
		ConBlockswithoutPlacement++;
	}

	public bool IsInFormation()
	{
		// Any state other than IF_NONE, including IF_DUAL, counts as being in a formation.
		return (CurrentFormationState == eItemPlacementFormation.IF_NONE) ? false : true;
	}

	/// <summary>
	/// Adds the formation item(s) to the queue each time it is called; nothing here clears
	/// ItemsToProcess, so the caller has to drain it.
	/// </summary>
	public void Process()
	{
		if(CurrentFormationState != eItemPlacementFormation.IF_NONE)
		{
			ItemsToProcess.Add(FormationItemOne);

			if(CurrentFormationState == eItemPlacementFormation.IF_DUAL)
			{
				// Only IF_DUAL queues the second item; IF_CROSS sends just FormationItemOne.
				ItemsToProcess.Add(FormationItemTwo);
			}
		}
	}
}
