/*
 * Builds an endless path out of prefab blocks, placing each new block where the previous block
 * ends. Block choices come from a BlockLaneManager and wait in a queue. Process, called
 * repeatedly, adds one choice to that queue, turns the oldest queued choice into a pooled
 * GameObject under the path node, and then despawns blocks that have fallen well behind. A hidden
 * generator transform marks the attach point and moves to each placed block's end_node, and
 * PreviousBlock links consecutive blocks. Pickups and battery rows wait in ItemsToSpawn and are
 * spawned within a small time budget on frames that build no block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathBlockGenerator
{
	/// <summary>
	/// Picks which block comes next; every queue fill calls its GetNextBlock.
	/// </summary>
	private BlockLaneManager BlockManager;

	/// <summary>
	/// Block choices not yet built, oldest first; CreateBlockGameObjects removes from the front.
	/// </summary>
	private Queue<BlockDataRuntime> BlockQueue;

	/// <summary>
	/// Empty GameObject under the path node whose transform is the attach point for the next
	/// block's start_node.
	/// </summary>
	private GameObject BlockGenerator;

	private Transform BlockGeneratorTransform;

	private GameObject PathNode;

	private Transform PathNodeTransform;

	/// <summary>
	/// Static, so all generators share it; the first two constructors reset it to 0, but the
	/// cloning constructor does not.
	/// </summary>
	public static int BlockIDNo;

	/// <summary>
	/// Only copied into generators cloned from this one.
	/// </summary>
	private int MaxBlocks = -1;

	/// <summary>
	/// Upper bound used only by AddBlockToQueue; FillBlockQueue and AddManualBlockByPrefabName
	/// enqueue past it.
	/// </summary>
	private int MaxQueueLength = 15;

	/// <summary>
	/// Caps how many children the path node may hold before block creation stops; half of it
	/// triggers cleanup.
	/// </summary>
	private int MaxGameObjects = 10;

	/// <summary>
	/// While the path node has fewer children than this, blocks are built even when suspended.
	/// </summary>
	private int InitBlocks;

	private bool NeedsToReturnToPath;

	private bool Suspended;

	/// <summary>
	/// Last placed block, kept so the next one can be linked to it.
	/// </summary>
	private BlockProperty PreviousBlock;

	public float CurrentDistance;

	/// <summary>
	/// Value of BlockManager.NoOfTotalBlocks when a pickup roll last ran; gates how often pickups
	/// appear.
	/// </summary>
	public float LastItemSpawnNo;

	/// <summary>
	/// Reusable pivot for moving a block so that its start_node lands on the attach point.
	/// </summary>
	private GameObject TempObject;

	private Transform TempObjectTransform;

	private List<GameObject> ToDespawn;

	/// <summary>
	/// Items waiting to be spawned in time-limited batches.
	/// </summary>
	private Queue<ItemSpawnContainer> ItemsToSpawn;

	public PathBlockGenerator(GameObject start_position, GameObject path_node, string template_name, int max_blocks, int init_run, int max_gameobjects, bool start_suspended)
	{
		Suspended = start_suspended;
		MaxBlocks = max_blocks;
		LoadBlockTemplate(template_name);
		BlockGenerator = new GameObject();
		BlockGenerator.transform.parent = path_node.transform;
		BlockGeneratorTransform = BlockGenerator.transform;
		// BlockGeneratorTransform must already exist here, because MoveBlockGenerator writes to
		// it.
		MoveBlockGenerator(start_position);
		MaxGameObjects = max_gameobjects;
		BlockQueue = new Queue<BlockDataRuntime>();
		PathNode = path_node;
		PathNodeTransform = PathNode.transform;
		BlockIDNo = 0;
		TempObject = new GameObject("TempNode" + Time.renderedFrameCount);
		TempObject.transform.parent = path_node.transform.parent;
		TempObjectTransform = TempObject.transform;
		ToDespawn = new List<GameObject>(300);
		ItemsToSpawn = new Queue<ItemSpawnContainer>(100);
		InitBlocks = init_run;
	}

	public PathBlockGenerator(GameObject start_position, GameObject path_node, BlockDataHolder block_data, int max_blocks, int init_run, int max_gameobjects, bool start_suspended)
	{
		Suspended = start_suspended;
		MaxBlocks = max_blocks;
		SetBlockTemplate(block_data);
		BlockGenerator = new GameObject();
		BlockGenerator.transform.parent = path_node.transform;
		BlockGeneratorTransform = BlockGenerator.transform;
		MoveBlockGenerator(start_position);
		MaxGameObjects = max_gameobjects;
		BlockQueue = new Queue<BlockDataRuntime>();
		PathNode = path_node;
		PathNodeTransform = PathNode.transform;
		BlockIDNo = 0;
		TempObject = new GameObject("TempNode" + Time.renderedFrameCount);
		TempObject.transform.parent = path_node.transform.parent;
		TempObjectTransform = TempObject.transform;
		ToDespawn = new List<GameObject>(300);
		ItemsToSpawn = new Queue<ItemSpawnContainer>(100);
		InitBlocks = init_run;
	}

	/// <summary>
	/// Builds a side-lane generator from an existing one. It starts suspended, copies the
	/// template's limits and item spacing, and attaches at start_position's end_node1 branch node
	/// instead of end_node.
	/// </summary>
	public PathBlockGenerator(PathBlockGenerator template, GameObject start_position, GameObject path_node, int init_run, BlockData.eBlockSetting blocksetting)
	{
		Suspended = true;
		MaxBlocks = template.MaxBlocks;
		MaxGameObjects = template.MaxGameObjects;
		BlockManager = new BlockLaneManager(template.BlockManager, blocksetting);
		BlockGenerator = new GameObject();
		BlockGenerator.transform.parent = path_node.transform;
		BlockGeneratorTransform = BlockGenerator.transform;
		MoveBlockGenerator(start_position, "end_node1");
		BlockQueue = new Queue<BlockDataRuntime>();
		PathNode = path_node;
		PathNodeTransform = PathNode.transform;
		TempObject = new GameObject("TempNode" + Time.renderedFrameCount);
		TempObject.transform.parent = path_node.transform.parent;
		TempObjectTransform = TempObject.transform;
		ToDespawn = new List<GameObject>(300);
		ItemsToSpawn = new Queue<ItemSpawnContainer>(100);
		InitBlocks = init_run;
		LastItemSpawnNo = template.LastItemSpawnNo;
		BlockManager.LastChangeSetting = 0;
		BlockManager.NoOfConStraights = 0;
	}

	private void InitFromExistingBlockManager(BlockLaneManager template)
	{
	}

	public void LoadBlockTemplate(string template_name)
	{
		BlockManager = new BlockLaneManager(template_name);
	}

	public void SetBlockTemplate(BlockDataHolder block_data)
	{
		BlockManager = new BlockLaneManager(block_data);
	}

	public void Suspend()
	{
		Suspended = true;
	}

	public void Resume()
	{
		Suspended = false;
	}

	private void AddBlockToQueue()
	{
		if (BlockQueue.Count < MaxQueueLength)
		{
			// Drops the request when the queue is full, so at most one choice is added per call.
			BlockQueue.Enqueue(BlockManager.GetNextBlock());
		}
	}

	/// <summary>
	/// Spawns a pooled copy of the block prefab and rotates it to the generator's heading. It moves
	/// the copy so that its start_node meets the attach point, then moves the attach point to the
	/// new block's end_node. OnEnable is broadcast by hand so the components of a recycled object
	/// reinitialise.
	/// </summary>
	private GameObject InititateGameObjectBlock(BlockDataRuntime myBlock)
	{
		GameObject blockObject = ObjectRecycler.Spawn(myBlock.Data.PrefabObject.name, true);
		blockObject.transform.position = BlockGeneratorTransform.position;
		blockObject.transform.rotation = BlockGenerator.transform.rotation;
		// Must run before MoveBlockGenerator, because placement reads the attach point that the
		// next call moves forward.
		MoveBlockIntoPosition(blockObject, myBlock);
		MoveBlockGenerator(blockObject);
		blockObject.transform.parent = PathNodeTransform;
		blockObject.BroadcastMessage("OnEnable", null, SendMessageOptions.DontRequireReceiver);
		return blockObject;
	}

	private void FillBlockQueue(int size)
	{
		// Enqueues size + 5 choices regardless of MaxQueueLength; for example, size 2 adds 7.
		for (int i = 0; i < size + 5; i++)
		{
			BlockQueue.Enqueue(BlockManager.GetNextBlock());
		}
	}

	private void FillGameObjectQueue(int size)
	{
		for (int i = 0; i < size; i++)
		{
			CreateBlockGameObjects();
		}
	}

	private void CreateInitialBlocks(int size)
	{
		FillBlockQueue(size);
		FillGameObjectQueue(size);
	}

	/// <summary>
	/// Builds at most one block and returns null when the path node already holds MaxGameObjects
	/// children. The queue must be non-empty at this point, since Queue.Dequeue throws on an empty
	/// queue.
	/// </summary>
	private GameObject CreateBlockGameObjects()
	{
		if (PathNode.transform.GetChildCount() < MaxGameObjects)
		{
			BlockDataRuntime blockDataRuntime = BlockQueue.Dequeue();
			if (blockDataRuntime != null)
			{
				GameObject blockObject = InititateGameObjectBlock(blockDataRuntime);
				// A block with more than one path that has an end_node1 branch registers a new
				// lane with the level generator. That lane continues the distance count from this
				// path's CurrentDistance.
				if (blockDataRuntime.Data.NoPaths > 1)
				{
					Transform sideLaneNode = blockObject.transform.FindChild("Mesh").GetChild(0).FindChild("end_node1");
					if (sideLaneNode != null)
					{
						GameObject sideLaneObject = sideLaneNode.gameObject;
						if (sideLaneObject != null)
						{
							BlockProperty blockProperty = blockObject.GetComponent<BlockProperty>();
							if (blockProperty)
							{
								blockProperty.AdditionalPath = LevelGenerator.LevelGeneratorInstance.RegisterNewPath(blockObject, blockDataRuntime.Data.BlockSetting);
								blockProperty.AdditionalPath.CurrentDistance += CurrentDistance;
							}
						}
					}
				}
				return blockObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Rotates about TempObject placed at start_node, so moving TempObject to the attach point
	/// shifts the block by exactly the gap between start_node and the attach point. It then resets
	/// and stamps the block with the next ID and its setting, and records the start-to-end length.
	/// It may also attach a pickup before linking the block after PreviousBlock.
	/// </summary>
	private void MoveBlockIntoPosition(GameObject blockobject, BlockDataRuntime blocktemplate_runtime)
	{
		Transform startNode = blockobject.transform.FindChild("Mesh").GetChild(0).FindChild("start_node");
		Transform endNode = blockobject.transform.FindChild("Mesh").GetChild(0).FindChild("end_node");
		Transform blockTransform = blockobject.transform;
		TempObjectTransform.parent = PathNodeTransform;
		TempObjectTransform.position = startNode.position;
		TempObjectTransform.rotation = startNode.rotation;
		blockTransform.parent = TempObjectTransform;
		TempObjectTransform.position = BlockGeneratorTransform.position;
		blockTransform.parent = PathNodeTransform;
		blockobject.name = "Block" + BlockIDNo;
		BlockProperty blockProperty = blockobject.GetComponent<BlockProperty>();
		blockProperty.ObjectReset();
		blockProperty.BlockID = BlockIDNo++;
		blockProperty.BlockSetting = blocktemplate_runtime.Data.BlockSetting;
		blockProperty.BlockName = blocktemplate_runtime.Data.BlockName;
		blockProperty.SetupFloorCollider();
		MiniMissionManager.EventNewTileSpawned(blockProperty);
		blockProperty.BlockDistance = Vector3.Distance(endNode.position, startNode.position);
		// Blocks generated since the last pickup roll, excluding those still queued, must exceed a
		// random spacing. For example, 40 total minus 20 at the last roll minus 5 queued gives 15,
		// which is compared with a value drawn between the level's min and max.
		if (BlockManager.NoOfTotalBlocks - LastItemSpawnNo - BlockQueue.Count > UnityEngine.Random.Range(WorldManager.CurrentLevel.ItemGameSpawnEveryTileMin, WorldManager.CurrentLevel.ItemGameSpawnEveryTileMax))
		{
			ItemSpawnPoint[] itemSpawnPoints = blockProperty.GetItemSpawnPoints();
			if (itemSpawnPoints != null && itemSpawnPoints.Length > 0)
			{
				// Chooses a spawn point ID with roughly one-third odds each: 0–49 gives 4, 50–99
				// gives 7, and 100–149 keeps 1.
				int roll = UnityEngine.Random.Range(0, 150);
				int spawnID = 1;
				if (roll < 50)
				{
					spawnID = 4;
				}
				else if (roll < 100)
				{
					spawnID = 7;
				}
				for (int i = 0; i < itemSpawnPoints.Length; i++)
				{
					if (itemSpawnPoints[i].SpawnID == spawnID)
					{
						ItemInGamePickup randomPickupItem = ItemInGamePickupManager.I().GetRandomPickupItem();
						if (randomPickupItem != null)
						{
							Vector3 position = itemSpawnPoints[i].SpawnPoint.transform.position;
							position.y += 3f;
							randomPickupItem.gameObject.transform.parent = blockobject.transform;
							randomPickupItem.gameObject.transform.position = position;
							// Places at most one pickup per block.
							break;
						}
					}
				}
				// Resets the spacing even if no point matched the chosen ID.
				LastItemSpawnNo = BlockManager.NoOfTotalBlocks;
			}
		}
		if (PreviousBlock != null)
		{
			PreviousBlock.SetNextBlock(blockProperty);
		}
		PreviousBlock = blockProperty;
	}

	private void MoveBlockGenerator(GameObject blockobject)
	{
		Transform endNode = blockobject.transform.FindChild("Mesh").GetChild(0).FindChild("end_node");
		BlockGeneratorTransform.position = endNode.position;
		BlockGeneratorTransform.rotation = endNode.rotation;
	}

	private void MoveBlockGenerator(GameObject blockobject, string node)
	{
		Transform nodeTransform = blockobject.transform.FindChild("Mesh").GetChild(0).FindChild(node);
		BlockGeneratorTransform.position = nodeTransform.position;
		BlockGeneratorTransform.rotation = nodeTransform.rotation;
	}

	/// <summary>
	/// Despawns every "Block"-named child after the middle child and keeps the middle child as the
	/// new end of the path. It works only when the middle index is above 5: with 20 children it
	/// keeps index 10 and despawns 11–19. The ID counter, link, attach point and manager setting
	/// then all continue from the kept block. It returns the next ID to be used.
	/// </summary>
	public int RemoveLast5Objects()
	{
		int middle = PathNodeTransform.GetChildCount() / 2;
		List<GameObject> toDespawn = new List<GameObject>(middle);
		if (middle > 5)
		{
			GameObject keptBlockObject = PathNodeTransform.GetChild(middle).gameObject;
			middle++;
			for (int i = middle; i < PathNodeTransform.GetChildCount(); i++)
			{
				GameObject child = PathNodeTransform.GetChild(i).gameObject;
				if (child.name.StartsWith("Block"))
				{
					toDespawn.Add(child);
				}
			}
			// Despawning happens after collection so the index loop over the children is not
			// disturbed.
			for (int j = 0; j < toDespawn.Count; j++)
			{
				ObjectRecycler.Despawn(toDespawn[j]);
			}
			BlockProperty keptBlock = keptBlockObject.GetComponent<BlockProperty>();
			if (keptBlock != null)
			{
				BlockIDNo = (int)keptBlock.BlockID + 1;
				keptBlock.SetNextBlock(null);
				PreviousBlock = keptBlock;
				MoveBlockGenerator(keptBlockObject);
				BlockManager.SetBlockSetting(keptBlock.BlockSetting);
			}
		}
		return BlockIDNo;
	}

	/// <summary>
	/// Drains the whole item queue in one call, with no time limit.
	/// </summary>
	public void SpawnAllQueuedItems()
	{
		while (ItemsToSpawn.Count > 0)
		{
			ItemSpawnContainer itemSpawnContainer = ItemsToSpawn.Dequeue();
			if (itemSpawnContainer != null)
			{
				GameObject item = ObjectRecycler.Spawn(itemSpawnContainer.SpawnItem, true);
				if (item != null)
				{
					Transform itemTransform = item.transform;
					itemTransform.position = itemSpawnContainer.SpawnPosition;
					itemTransform.rotation = itemSpawnContainer.SpawnRotation;
					itemTransform.parent = itemSpawnContainer.SpawnParent;
				}
			}
		}
	}

	public void ProcessSecondary()
	{
		SpawnQueuedItems();
	}

	/// <summary>
	/// Spawns queued items until about 0.95 ms of real time has passed. The check runs after each
	/// item, so every call handles at least one item when any are queued.
	/// </summary>
	public void SpawnQueuedItems()
	{
		float startTime = Time.realtimeSinceStartup;
		while (ItemsToSpawn.Count > 0)
		{
			ItemSpawnContainer itemSpawnContainer = ItemsToSpawn.Dequeue();
			if (itemSpawnContainer != null)
			{
				GameObject item = ObjectRecycler.Spawn(itemSpawnContainer.SpawnItem, true);
				if (item != null)
				{
					Transform itemTransform = item.transform;
					itemTransform.position = itemSpawnContainer.SpawnPosition;
					itemTransform.rotation = itemSpawnContainer.SpawnRotation;
					itemTransform.parent = itemSpawnContainer.SpawnParent;
				}
			}
			if (Time.realtimeSinceStartup - startTime > 0.00095)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Runs only when the path node holds more than half of MaxGameObjects children (integer
	/// division: 10 gives more than 5). It despawns, after 2 seconds, each block whose ID is more
	/// than 5 behind BlockIdentifier.CurrentBlockID, together with that block's layer-13 children.
	/// </summary>
	private void GameObjectCleanUp()
	{
		if (PathNodeTransform.GetChildCount() > MaxGameObjects / 2)
		{
			ToDespawn.Clear();
			foreach (Transform block in PathNodeTransform)
			{
				BlockProperty blockProperty = block.GetComponent<BlockProperty>();
				if (!(blockProperty != null) || !(blockProperty.BlockID < BlockIdentifier.CurrentBlockID - 5f))
				{
					continue;
				}
				foreach (Transform child in block)
				{
					if (child.gameObject.layer == 13)
					{
						ToDespawn.Add(child.gameObject);
					}
				}
				ToDespawn.Add(block.gameObject);
			}
			foreach (GameObject obj in ToDespawn)
			{
				ObjectRecycler.Despawn(obj, 2f);
			}
		}
	}

	/// <summary>
	/// Builds a block when running, or while the path is shorter than InitBlocks. Queued items are
	/// spawned only on calls that build nothing, which spreads the work across frames. Cleanup runs
	/// on every call, and the return value is always false.
	/// </summary>
	public bool Process()
	{
		bool builtBlock = false;
		if (!Suspended || PathNodeTransform.GetChildCount() < InitBlocks)
		{
			AddBlockToQueue();
			CreateBlockGameObjects();
			builtBlock = true;
		}
		if (!builtBlock)
		{
			SpawnQueuedItems();
		}
		GameObjectCleanUp();
		return false;
	}

	/// <summary>
	/// Handles straight blocks only. A roll of 0–19 picks a row: 0–4 lies right of centre at x/5,
	/// 5–9 left of centre at -x/5, 10–14 in the centre slightly lower, and 15–19 adds nothing.
	/// Seven batteries 5 units apart along the block's forward axis are then queued into
	/// ItemsToSpawn.
	/// </summary>
	private void MakeBatteryLanes(GameObject obj)
	{
		BlockProperty blockProperty = obj.GetComponent<BlockProperty>();
		BoxCollider collider = blockProperty.GetCollider();
		if (!(collider != null))
		{
			return;
		}
		bool rowChosen = false;
		Vector3 rowStart = collider.transform.TransformPoint(new Vector3(collider.size.x / 3f, collider.size.y / 2f + 0.5f, -collider.size.z / 2f));
		switch (blockProperty.TheBlockType)
		{
		case BlockProperty.BlockType.STRAIGHT:
		{
			int roll = UnityEngine.Random.Range(0, 20);
			if (roll < 5)
			{
				rowStart = collider.transform.TransformPoint(new Vector3(collider.size.x / 5f, collider.size.y / 2f + 0.5f, -collider.size.z / 2f));
				rowChosen = true;
			}
			else if (roll < 10)
			{
				rowStart = collider.transform.TransformPoint(new Vector3(-collider.size.x / 5f, collider.size.y / 2f + 0.5f, -collider.size.z / 2f));
				rowChosen = true;
			}
			else if (roll < 15)
			{
				rowStart = collider.transform.TransformPoint(new Vector3(0f, collider.size.y / 2f - 0.5f, -collider.size.z / 2f));
				rowChosen = true;
			}
			break;
		}
		}
		if (!rowChosen)
		{
			return;
		}
		Vector3 forward = collider.transform.forward;
		// Overrides the height chosen above, so the row's final height comes from this value plus
		// the upward offset below.
		rowStart.y = 5f;
		for (int i = 0; i < 7; i++)
		{
			ItemSpawnContainer itemSpawnContainer = new ItemSpawnContainer();
			itemSpawnContainer.SpawnItem = "Battery";
			itemSpawnContainer.SpawnParent = obj.transform;
			itemSpawnContainer.SpawnPosition = rowStart + forward * 5f * i + (collider.transform.position.y + 4f) * collider.transform.up;
			itemSpawnContainer.SpawnRotation = Quaternion.identity;
			ItemsToSpawn.Enqueue(itemSpawnContainer);
		}
	}

	/// <summary>
	/// Stops generation, then despawns all blocks and their layer-13 children after 2 seconds. The
	/// path node and generator are renamed and destroyed after 7 seconds, which is later than the
	/// delayed despawns.
	/// </summary>
	public void DestroyAll()
	{
		Suspend();
		BlockQueue.Clear();
		ToDespawn.Clear();
		if (PathNode != null)
		{
			foreach (Transform block in PathNode.transform)
			{
				BlockProperty blockProperty = block.GetComponent<BlockProperty>();
				if (blockProperty != null)
				{
					ToDespawn.Add(block.gameObject);
					foreach (Transform child in block)
					{
						if (child.gameObject.layer == 13)
						{
							ToDespawn.Add(child.gameObject);
						}
					}
				}
			}
		}
		foreach (GameObject obj in ToDespawn)
		{
			ObjectRecycler.Despawn(obj, 2f);
		}
		PathNode.name = "Lane_to_be_deleted";
		if (BlockGenerator != null)
		{
			BlockGenerator.name = "BlockGenerator_to_be_deleted";
			UnityEngine.Object.Destroy(BlockGenerator, 7f);
		}
		UnityEngine.Object.Destroy(PathNode, 7f);
	}

	/// <summary>
	/// Same teardown as DestroyAll, but without delays: despawn happens at once and destroy happens
	/// at the end of the frame.
	/// </summary>
	public void DestroyAllImmediately()
	{
		Suspend();
		BlockQueue.Clear();
		ToDespawn.Clear();
		if (PathNode != null)
		{
			foreach (Transform block in PathNode.transform)
			{
				BlockProperty blockProperty = block.GetComponent<BlockProperty>();
				if (blockProperty != null)
				{
					ToDespawn.Add(block.gameObject);
					foreach (Transform child in block)
					{
						if (child.gameObject.layer == 13)
						{
							ToDespawn.Add(child.gameObject);
						}
					}
				}
			}
		}
		foreach (GameObject obj in ToDespawn)
		{
			ObjectRecycler.Despawn(obj);
		}
		if (PathNode != null)
		{
			PathNode.name = "Lane_to_be_deleted";
		}
		if (BlockGenerator != null)
		{
			BlockGenerator.name = "BlockGenerator_to_be_deleted";
		}
		UnityEngine.Object.Destroy(PathNode);
		UnityEngine.Object.Destroy(BlockGenerator);
	}

	/// <summary>
	/// Creates a floating message parented to mytransform. Its label reads, for example, "Best -
	/// [00FF00]120m[-]" for name "Best" and meters 120, with the distance in NGUI colour tags.
	/// </summary>
	public void SpawnObject(Transform mytransform, Vector3 pos, string name, int meters)
	{
		GameObject message = (GameObject)UnityEngine.Object.Instantiate(LevelGenerator.LevelGeneratorInstance.InGameMessageObject);
		message.transform.position = pos;
		message.transform.rotation = mytransform.rotation;
		message.transform.parent = mytransform;
		message.transform.GetChild(0).GetComponent<UILabel>().text = name + " - [00FF00]" + meters + "m[-]";
	}

	public BlockDataHolder GetBlockDataHolder()
	{
		return BlockManager.GetDefaultBlockList();
	}

	/// <summary>
	/// Clears the queue so that choices made under the old mode are not built. With reset_queue
	/// set, FillBlockQueue(2) refills it with 7 choices made under the new mode.
	/// </summary>
	public void SetStraightOnlyMode(bool active, bool reset_queue)
	{
		BlockQueue.Clear();
		BlockManager.IsStraightLaneOnly = active;
		if (reset_queue)
		{
			FillBlockQueue(2);
		}
	}

	/// <summary>
	/// Leaves the queue untouched, so choices already queued are still built before the new mode
	/// shows.
	/// </summary>
	public void SetStraightOnlyModeTutorial(bool active)
	{
		BlockManager.IsStraightLaneOnly = active;
	}

	public void ClearQueue()
	{
		BlockQueue.Clear();
	}

	/// <summary>
	/// Unknown names are ignored, and a known name is enqueued even past MaxQueueLength.
	/// </summary>
	public void AddManualBlockByPrefabName(string prefab_name)
	{
		BlockDataRuntime blockDataRuntimeByName = BlockManager.GetBlockDataRuntimeByName(prefab_name);
		if (blockDataRuntimeByName != null)
		{
			BlockQueue.Enqueue(blockDataRuntimeByName);
		}
	}

	/// <summary>
	/// Changes only the limit checked by AddBlockToQueue; entries already queued are kept.
	/// </summary>
	public void SetQueueLength(int q)
	{
		MaxQueueLength = q;
	}

	public void SetDefaultQueueLength()
	{
		MaxQueueLength = 15;
	}
}
