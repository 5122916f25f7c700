/*
 * Builds an endless track from block prefabs, keeping a marker object, BlockGenerator, at the
 * point where the next block must attach. Each placed block is shifted so its start_node sits on
 * the marker, then the marker jumps to that block's end_node. Start seeds the opening stretch.
 * Update removes blocks more than five IDs behind BlockIdentifier.CurrentBlockID and adds at most
 * one new section per frame while fewer than 20 children remain. CreateNewPathSection randomly
 * picks special blocks, ramps onto the upper building floor, or sideways detours. UpperFloor
 * switches the prefabs used for straights and turns.
 */
using UnityEngine;
using System;
using Prime31;
using System.Collections;
using System.Collections.Generic;

public class PathGenerator : MonoBehaviour
{	
	/// <summary>
	/// Forward sections still to place before the next sideways detour; CreateNewPathSection
	/// decrements it and resets it after each detour.
	/// </summary>
	private int ForwardLength;
	
	/// <summary>
	/// Rotated a quarter turn by TurnLeft and TurnRight.
	/// </summary>
	public Vector3 MoveOffset;
	
	// prefabs for making automatic paths
	public GameObject Drop;
	public GameObject Gap;
	public GameObject Left;
	public GameObject Right;
	public GameObject Straight;
	public GameObject Pickup;
	public GameObject Stack;
	public GameObject MovingTrap;
	public GameObject NarrowBlock;
	public GameObject NarrowLanesVariationBlock;
	public GameObject NarrowLanesBlock;
	public GameObject RampUp;
	public GameObject BuildingStraight;
	public GameObject BuildingJump;
	public GameObject BuildingLeft;
	public GameObject BuildingRight;
	public GameObject BuildingGap;
	public GameObject RoadWorksL;
	public GameObject RoadWorksR;
	public GameObject RoadBridge;
	public GameObject RoadAquaduct;
	public GameObject RoadPole;
	public GameObject RoadHoleL;
	public GameObject RoadHoleR;
	public GameObject BuildingTilt;
	public GameObject BuildingBlockedL;
	public GameObject BuildingBlockedR;

	private bool Moving=true;
	/// <summary>
	/// Static and reset in Start. It is post-incremented per placed block, so the first placed
	/// block gets ID 1.
	/// </summary>
	private static long BlockIDNo=1;
	private GameObject BlockGenerator;
	private GameObject CullObject; 
	
	/// <summary>
	/// The most recently placed block, which the next one is linked from.
	/// </summary>
	private BlockProperty PreviousBlock;
	
	// Use this for initialization
	private void Start( )
	{
		BlockGenerator = GameObject.Find("BlockGenerator");
		CullObject = GameObject.Find("CullObject");
		
		BlockIDNo = 1;
		// Only the StartBlock's end node is used, to seed the marker; the StartBlock itself gets
		// no BlockID.
		MoveBlockGenerator(GameObject.Find("StartBlock"  ).transform.gameObject );
		
		// Left at 5 after the loop, so the first five calls to CreateNewPathSection take the
		// forward branch before the first detour.
		ForwardLength = 5;
		for(int i=0; i<ForwardLength; i++)
		{
			CreateStraightPath();
		}
		
		// The ramp does not set UpperFloor, so the two CreateStraightPath calls below still place
		// road Straight prefabs.
		CreateRampUp();
		CreateBuildingStraight();
		CreateBuildingStraight();
		CreateBuildingStraight();
		CreateBuildingStraight();
		CreateBuildingStraight();
		CreateBuildingStraight();	
		
		CreateStraightPath();
		CreateStraightPath();		
	}
	
	
	public GameObject BatteryObject;
	
	// Update is called once per frame
	private void Update()
	{
		// Limits creation to one new section per frame, however many blocks are removed.
		bool CreateNewTrigger = true;
		foreach (Transform child in transform) 
		{
			BlockProperty BlockProp = child.GetComponent<BlockProperty>();
			if(BlockProp && BlockProp.BlockID < BlockIdentifier.CurrentBlockID-5) // remove block once it is five blocks behind the current one
			{
				// Destroy takes effect only at the end of the frame, so detaching first makes the
				// child count below exclude this block right away.
				child.parent = null;
				Destroy(child.gameObject);
				
				if (CreateNewTrigger && transform.GetChildCount() < 20)
				{
					CreateNewPathSection();
					CreateNewTrigger = false;
				}
			} 
		}	
	}
	
	public void StopMoving()
	{
		Moving = false;
	}
	
	/// <summary>
	/// A temporary parent is placed at the block's start_node pose, and only its position is then
	/// moved to the marker. This translates the block so its start node lands on the marker while
	/// keeping the rotation it got from Instantiate.
	/// </summary>
	private void MoveBlockIntoPosition(GameObject blockobject)
	{	
		// Requires the prefab hierarchy Mesh → first child → start_node; a missing name makes
		// FindChild return null and the chained call throw.
		Transform startpos = blockobject.transform.FindChild("Mesh").GetChild(0).FindChild("start_node");
		
		GameObject blockgenmover = new GameObject();
		blockgenmover.transform.parent = transform; 
		blockgenmover.transform.position = startpos.position;
		blockgenmover.transform.rotation = startpos.rotation;
			
		blockobject.transform.parent = blockgenmover.transform; //link new child to mover
		blockgenmover.transform.position = BlockGenerator.transform.position;
		blockobject.transform.parent = transform; // return control to block gen
		Destroy(blockgenmover); // kill temporary mover
		
		// The name uses the ID before the increment, so it matches the block's BlockID.
		blockobject.name = "Block" + BlockIDNo;

		BlockProperty newBlockProperty = blockobject.GetComponent<BlockProperty>();
		newBlockProperty.BlockID = BlockIDNo++;
		
		
		newBlockProperty.SetupFloorCollider();
		MakeBatteryLanes(blockobject);
		
		
		// The first block placed has no predecessor to link from.
		if (PreviousBlock != null)
		{
			PreviousBlock.SetNextBlock(newBlockProperty);
		}
		
		
		PreviousBlock = newBlockProperty;
	}
	
	/// <summary>
	/// Must run after MoveBlockIntoPosition, because it reads the end node's final world pose and
	/// copies both position and rotation to the marker.
	/// </summary>
	private void MoveBlockGenerator(GameObject blockobject)
	{
		Transform endpos = blockobject.transform.FindChild("Mesh").GetChild(0).FindChild("end_node");
		BlockGenerator.transform.position = endpos.position;
		BlockGenerator.transform.rotation = endpos.rotation;
	}
	
	private int UpperFloorBlockCount = 0;
	private bool UpperFloor = false;
	/// <summary>
	/// Decremented on each ramp roll made while on the road; a ramp is placed only once it has gone
	/// below zero.
	/// </summary>
	private int UpperFloorWait = 5; // time to wait before implementing upper floor
	private int SpecialBlockTime = 0;
	
	private void CreateNewPathSection()
	{
		// After more than 10 counted blocks the generator drops back to road prefabs; no ramp-down
		// block is placed here.
		if (UpperFloorBlockCount > 10)
		{
			UpperFloor = false;
			UpperFloorBlockCount = 0;
		}
		
		// Post-decrement: the old value is tested, so a value of 5 gives five forward sections,
		// and the value is -1 when the detour branch runs.
		if (ForwardLength -- > 0)
		{
			// An integer range with exclusive max gives 0–119. That is 10/120 ramp attempts, 15
			// each for left obstacle, right obstacle and gap, 15 for a road-only bridge, and
			// 50/120 straights.
			int x = UnityEngine.Random.Range(0, 120);
			SpecialBlockTime--;
			if (x < 10)
			{
				if (!UpperFloor) 
				{
					// From 5 the wait goes 4, 3, 2, 1, 0, -1 over six rolls, so the first ramp
					// comes on the seventh qualifying roll. The reset to 5 is then followed by the
					// decrement, so later ramps come on the sixth roll.
					if (UpperFloorWait < 0)
					{
					CreateRampUp();
					UpperFloor = true;
					UpperFloorWait = 5;
					}
					UpperFloorWait--;
				}	
			}
			else if (x < 25)
			{
				if (UpperFloor) CreateSpecialBlock(BuildingBlockedL); else CreateSpecialBlock(RoadHoleL);
			}
			else if (x < 40)
			{
				if (UpperFloor) CreateSpecialBlock(BuildingBlockedR); else CreateSpecialBlock(RoadHoleR);
			}
			else if (x < 55)
			{
				if (UpperFloor) CreateSpecialBlock(BuildingGap); else CreateSpecialBlock(RoadAquaduct);

			}
			else if (x < 65)
			{
				// On the upper floor this roll places nothing, though the count below still
				// increases.
				if (!UpperFloor) CreateSpecialBlock(RoadBridge);
			}
			else if (x < 70)
			{
				if (!UpperFloor) CreateSpecialBlock(RoadBridge);
			}
			else
			{
				CreateStraightPath();
			}
			UpperFloorBlockCount++;
		}
		else
		{
			if (UnityEngine.Random.Range(0f,1f) < 0.5f)
			{
				// The integer overload gives 1–9 straights in the detour.
				CreateLeftBranch(UnityEngine.Random.Range(1, 10));
			}
			else
			{
				CreateRightBranch(UnityEngine.Random.Range(1, 10));
			}
			

			// With an exclusive max of 3 the integer overload always returns 2.
			ForwardLength = UnityEngine.Random.Range(2, 3);
			UpperFloorBlockCount+=ForwardLength;
		}
	}
	
	/// <summary>
	/// Turn left, run straight, turn right and add a straight, which shifts the track sideways but
	/// keeps its heading. The count grows by length plus 3.
	/// </summary>
	private void CreateLeftBranch(int length)
	{
		CreateLeftTurn();
		for(int i=0; i<length; i++)
		{
			CreateStraightPath();
			UpperFloorBlockCount++;
		}
		CreateRightTurn();	
		CreateStraightPath();		
		
		UpperFloorBlockCount+=3;
	}
	
	/// <summary>
	/// Mirror of CreateLeftBranch, with the turns swapped.
	/// </summary>
	private void CreateRightBranch(int length)
	{
		CreateRightTurn();		
		for(int i=0; i<length; i++)
		{
			CreateStraightPath();
			UpperFloorBlockCount++;
		}
		CreateLeftTurn();
		CreateStraightPath();
		
		UpperFloorBlockCount+=3;
	}

	/// <summary>
	/// These narrow-lane and trap placements put the prefab's pivot at the marker, assign no
	/// BlockID, and advance the marker 2 units along its own z.
	/// </summary>
	private void CreateNarrowLanesBlock()
	{
		GameObject newblock = Instantiate(NarrowLanesBlock, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		newblock.transform.parent = transform;
		BlockGenerator.transform.Translate(new Vector3(0,0,2));
	}

	private void CreateNarrowLanesVariationBlock()
	{
		GameObject newblock = Instantiate(NarrowLanesVariationBlock, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		newblock.transform.parent = transform;
		BlockGenerator.transform.Translate(new Vector3(0,0,2));
	}
	
	private void CreateNarrowBlock()
	{
		GameObject newblock = Instantiate(NarrowBlock, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		newblock.transform.parent = transform;
		BlockGenerator.transform.Translate(new Vector3(0,0,2));
	}
	
	private void CreateMovingTrap()
	{
		GameObject newblock = Instantiate(MovingTrap, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		newblock.transform.parent = transform;
		BlockGenerator.transform.Translate(new Vector3(0,0,2));
	}
	
	/// <summary>
	/// Chooses the building or road straight from the current floor.
	/// </summary>
	private void CreateStraightPath()
	{
		GameObject BlockType = UpperFloor ? BuildingStraight : Straight; 
	
		GameObject newblock = Instantiate(BlockType, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;		
		MoveBlockIntoPosition(newblock);
		MoveBlockGenerator(newblock);
	}

	/// <summary>
	/// Places the prefab's pivot at the marker with no start-node alignment or ID before moving the
	/// marker to its end node.
	/// </summary>
	private void CreateStraightDrop()
	{
		GameObject newblock = Instantiate(Drop, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		newblock.transform.parent = transform;
		MoveBlockGenerator(newblock);
	}
	
	private void CreateStraightGap()
	{
		GameObject newblock = Instantiate(Gap, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		newblock.transform.parent = transform;
		BlockGenerator.transform.Translate(new Vector3(0.0f,0,2));
		MoveBlockGenerator(newblock);
	}
		
	private void CreateLeftTurn()
	{
		GameObject BlockType = UpperFloor ? BuildingLeft : Left; 	
		
		GameObject newblock = Instantiate(BlockType, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		MoveBlockIntoPosition(newblock);
		MoveBlockGenerator(newblock);
	}
	
	private void CreateRightTurn()
	{
		GameObject BlockType = UpperFloor ? BuildingRight : Right; 	
		
		GameObject newblock = Instantiate(BlockType, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		MoveBlockIntoPosition(newblock);
		MoveBlockGenerator(newblock);
	}
	
	/// <summary>
	/// Always uses the road-to-building ramp prefab, whatever the floor.
	/// </summary>
	private void CreateRampUp()
	{
		GameObject newblock = Instantiate(RampUp, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		MoveBlockIntoPosition(newblock);
		MoveBlockGenerator(newblock);
	}
	
	private void CreateBuildingStraight()
	{
		GameObject newblock = Instantiate(BuildingStraight, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		MoveBlockIntoPosition(newblock);
		MoveBlockGenerator(newblock);
	}
		
	private void CreateBuildingLeftTurn()
	{
		GameObject newblock = Instantiate(BuildingLeft, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		MoveBlockIntoPosition(newblock);
		MoveBlockGenerator(newblock);
	}
	
	private void CreateBuildingRightTurn()
	{
		GameObject newblock = Instantiate(BuildingRight, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		MoveBlockIntoPosition(newblock);
		MoveBlockGenerator(newblock);
	}
	
	private void CreateSpecialBlock(GameObject block)
	{
		GameObject newblock = Instantiate(block, BlockGenerator.transform.position, BlockGenerator.transform.rotation) as GameObject;
		MoveBlockIntoPosition(newblock);
		MoveBlockGenerator(newblock);
	}

	/// <summary>
	/// A -90° turn about up maps forward (0,0,1) to (-1,0,0).
	/// </summary>
	public void TurnLeft()
	{
		MoveOffset = Quaternion.AngleAxis(-90, Vector3.up) * MoveOffset;
	}
	
	public void TurnRight()
	{
		MoveOffset = Quaternion.AngleAxis(90, Vector3.up) * MoveOffset;
	}
	
	
	/// <summary>
	/// Only STRAIGHT blocks get batteries. A 0–19 roll picks the right third (0–2), left third
	/// (3–5) or centre (6–8), and any other roll places none, so a lane appears 45% of the time.
	/// Seven batteries are spaced 5 units apart from the collider's back edge, reaching 30 units
	/// forward.
	/// </summary>
	private void MakeBatteryLanes(GameObject obj)
	{
		BlockProperty blockproperty = obj.GetComponent<BlockProperty>();
		BoxCollider collider = blockproperty.GetCollider();
		
		// Blocks without a collider get no batteries.
		if (collider == null)
		{
			return;
		}
		bool drawlane = false;
		Transform transform = collider.transform;
		Vector3 start_point = transform.TransformPoint(new Vector3(	collider.size.x/3, //size x region 
																	collider.size.y/2f + 0.5f, 
																	-collider.size.z/2));
		switch(blockproperty.TheBlockType)
		{
			case BlockProperty.BlockType.STRAIGHT:
			{
				int rendomnum = UnityEngine.Random.Range(0, 20);
				if (rendomnum < 3)
				{
					start_point = collider.transform.TransformPoint(new Vector3(	collider.size.x/3, //size x region 
																					collider.size.y/2f + 0.5f, 
																					-collider.size.z/2));
					
					drawlane = true;
					break;
				}
				else
				if (rendomnum >= 3 && rendomnum < 6)
				{
					start_point = collider.transform.TransformPoint(new Vector3(	-collider.size.x/3, //size x region 
																					collider.size.y/2f + 0.5f, 
																					-collider.size.z/2));
					drawlane = true;					
					break;
				}
				else
				if (rendomnum >= 6 && rendomnum < 9)
				{
					start_point = collider.transform.TransformPoint(new Vector3(	0, //size x region 
																					collider.size.y/2f + 0.5f, 
																					-collider.size.z/2));
					drawlane = true;					
					break;
				}					
				break;
			}
			default:
			{
				break;
			}
		}

		if (drawlane) 
		{
			Vector3 dir = collider.transform.forward;	
			// Forces the lane to a world height of 5, replacing the height computed from the
			// collider top.
			start_point.y = 5f;
			
			for(int i=0;i<7;i++)
			{
				GameObject obstacle = (GameObject) GameObject.Instantiate(BatteryObject);
				obstacle.transform.position = start_point + dir*5*i;
				// Parented to the block, so the batteries are destroyed with it.
				obstacle.transform.parent = obj.transform;
			}
		}
		
	}
}
