/*
 * Builds lookup tables of item definitions at startup. For each level block it is handed, it
 * decides which coins, batteries and pickups appear and where, and returns them as spawn
 * containers. InitDatabase indexes the serialized list by name, ID and type and registers each
 * prefab with ObjectRecycler; Awake runs it, so ItemState and the tables exist only after Awake.
 * SpawnItems groups the block's spawn points into rows with CanMakeRow, advances a lane formation
 * that ItemState carries across calls, and expands each chosen definition into a line of
 * positions. The spawn methods share ItemState.container_array as a scratch list and return an
 * array copied from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; the last ItemManager to wake replaces any earlier one.
    /// </summary>
    public static ItemManager Instance;

    /// <summary>
    /// Serialized source of definitions; InitDatabase reads its itemlist once.
    /// </summary>
    public ItemDefHolder ItemsDatabase;
    /// <summary>
    /// When two definitions share an ID, only the first in itemlist is kept.
    /// </summary>
    Dictionary<int, ItemObjectDef> ItemsByID;
    /// <summary>
    /// When two definitions share a name, only the first in itemlist is kept.
    /// </summary>
    Dictionary<string, ItemObjectDef> ItemsByName;
    /// <summary>
    /// Unlike the name and ID tables, this keeps every definition, so GetItemDefByType can pick at
    /// random among several variants of one type.
    /// </summary>
    Dictionary<ItemObjectDef.eItemType, List<ItemObjectDef>> ItemsByType;

   

    /// <summary>
    /// Rebuilds all three tables from scratch and creates a fresh ItemState, so calling it again
    /// drops any formation in progress.
    /// </summary>
    void InitDatabase()
    {
        ItemsByName = new Dictionary<string, ItemObjectDef>();
        ItemsByID = new Dictionary<int, ItemObjectDef>();
        ItemsByType = new Dictionary<ItemObjectDef.eItemType, List<ItemObjectDef>>();
        ItemState = new ItemManagerState();

        foreach (ItemObjectDef item in ItemsDatabase.itemlist)
        {
            if (!ItemsByName.ContainsKey(item.ItemName))
            {
                ItemsByName.Add(item.ItemName, item);
            }

            if (!ItemsByID.ContainsKey(item.ItemID))
            {
                ItemsByID.Add(item.ItemID, item);
            }

            // The bucket is created the first time a type is seen, so every list in ItemsByType
            // holds at least one definition.
            if (!ItemsByType.ContainsKey(item.ItemType))
            {
                ItemsByType.Add(item.ItemType, new List<ItemObjectDef>());
            }

            List<ItemObjectDef> list = ItemsByType[item.ItemType];
            // Coins and batteries, which SpawnItems lays out up to eight per line, are registered
            // with 150 instead of the 10 used for every other type.
            if (item.ItemType == ItemObjectDef.eItemType.ITEM_COIN || item.ItemType == ItemObjectDef.eItemType.ITEM_BATTERY)
            {
                ObjectRecycler.SetPrefab(item.ItemPrefab, 150, -1);
            }
            else
            {
                ObjectRecycler.SetPrefab(item.ItemPrefab, 10, -1);
            }
            
            list.Add(item);
        }
    }

    void Awake()
    {
        // Instance is assigned before InitDatabase. SpawnItems relies on the ItemState that
        // InitDatabase creates, so no spawn call may come before this Awake.
        Instance = this;

        InitDatabase();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Starts from the first point after shuffling, then switches to the first point whose SpawnID
    /// equals the definition's SpawnPointID. When SpawnPointID is zero or less, it matches
    /// SpawnGroup against SpawnPointGroup instead. Needs at least one point, since index 0 is read
    /// before the loop.
    /// </summary>
    ItemSpawnContainer SetItemSpawnPoint_Old(ItemSpawnPoint[] spawn_points_array, ItemObjectDef itemdef)
    {
        ItemSpawnContainer container = new ItemSpawnContainer();

        spawn_points_array.Shuffle();

        container.SpawnPosition = spawn_points_array[0].SpawnPoint.transform.position;
        container.SpawnRotation = spawn_points_array[0].SpawnPoint.transform.rotation;

        foreach (ItemSpawnPoint p in spawn_points_array)
        {
            if (itemdef.SpawnPointID > 0)
            {
                if (itemdef.SpawnPointID == p.SpawnID)
                {
                    container.SpawnPosition = p.SpawnPoint.transform.position;
                    container.SpawnRotation = p.SpawnPoint.transform.rotation;
                    break;
                }
            }
            else
            {
                if (itemdef.SpawnPointGroup == p.SpawnGroup)
                {
                    container.SpawnPosition = p.SpawnPoint.transform.position;
                    container.SpawnRotation = p.SpawnPoint.transform.rotation;
                    break;
                }
            }
        }

        return container;
    }

    // 0 : how many rows
    // 1 : row 1
    // 2 : row 2
    // 3 : row 3
    int[] CanMakeRow(ItemSpawnPoint[] spawn_points_array)
    {
        // Marks which SpawnIDs exist by indexing with SpawnID - 1, so every ID must lie in 1..18.
        // A row is a complete run of IDs 1-3, 4-6 or 7-9 and is stored by its first ID. Example:
        // IDs {1,2,3,7,8,9,12} give {2, 1, 7, 0}. IDs above 9 never form a row.
        bool[] src_arq = new bool[3 * 6];

        for (int i = 0; i < spawn_points_array.Length; ++i)
        {
            src_arq[spawn_points_array[i].SpawnID - 1] = true;
        }

        int[] result = new int[4];
        // Next free slot in result. Found rows fill slots 1..3 in check order 1, 4, 7, and unused
        // slots stay 0.
        int index = 1;

        if (src_arq[0] && src_arq[1] && src_arq[2])
        {
            result[index++] = 1;
        }

        if (src_arq[3] && src_arq[4] && src_arq[5])
        {
            result[index++] = 4;
        }

        if (src_arq[6] && src_arq[7] && src_arq[8])
        {
            result[index++] = 7;
        }

        result[0] = index -1;

        return result;
    }

    /// <summary>
    /// Linear search. Returns the first matching point's GameObject, or null when no point has that
    /// ID.
    /// </summary>
    public GameObject GetSpawnPointObject(int spawn_id, ItemSpawnPoint[] spawn_points_array)
    {
        foreach (ItemSpawnPoint isp in spawn_points_array)
        {
            if (isp.SpawnID == spawn_id)
            {
                return isp.SpawnPoint;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first SpawnID above 9 in shuffled order, or -1 when there is none.
    /// </summary>
    public int GetUpperLayerSpawnID(ItemSpawnPoint[] spawn_points_array)
    {
        spawn_points_array.Shuffle();

        foreach (ItemSpawnPoint isp in spawn_points_array)
        {
            if (isp.SpawnID > 9)
            {
                return isp.SpawnID;
            }
        }

        return -1;
    }

    /// <summary>
    /// Carries the formation, the last block type and the scratch lists from one SpawnItems call to
    /// the next; it is created in InitDatabase.
    /// </summary>
    ItemManagerState ItemState;

    /// <summary>
    /// Called once per block, with BlockQueue holding the blocks that follow it. Returns null when
    /// the block has no spawn points or on a 10% skip roll; otherwise returns an array that may be
    /// empty.
    /// </summary>
    public ItemSpawnContainer[] SpawnItems(BlockProperty block, Queue<BlockDataRuntime> BlockQueue)
    {
        ItemSpawnPoint[] spawn_points_array = block.GetItemSpawnPoints();

        if (spawn_points_array == null || spawn_points_array.Length == 0)
        {
            return null;
        }

        if (Random.Range(0, 100) < 10)
        {
            return null;
        }

        // Both scratch lists are reused across calls, so they must be emptied before this block's
        // choices are added.
        ItemState.container_array.Clear();
        ItemState.ItemsToProcess.Clear();
        

        // 0 : how many rows
        // 1 : row 1
        // 2 : row 2
        // 3 : row 3
        int[] rows = CanMakeRow(spawn_points_array);
        int NumberOfRows = rows[0];

        // A formation starts only when none is active. ConBlockswithoutPlacement is compared with
        // a fresh roll of 1..4, so a start needs a count of 0 or one above the roll.
        if (!ItemState.IsInFormation())
        {
            if (ItemState.ConBlockswithoutPlacement > Random.Range(1, 5) || ItemState.ConBlockswithoutPlacement == 0)
            {
                if (NumberOfRows > 0)
                {
                    ItemObjectDef d = GetItemDefByType(ItemObjectDef.eItemType.ITEM_COIN);
                    d.CanSpawnAccross = false;

                    // Each available row owns a 50-wide band of the roll, so all rows have equal
                    // odds. Example: two rows give a roll in 0..99, and 73 falls in band 1, so
                    // rows[2] is used. The loop always finds a band, because the roll is below
                    // NumberOfRows*50.
                    int rndrow = Random.Range(0, NumberOfRows * 50);

                    int posnumber = 2;
                    for(int m = 0; m < NumberOfRows; ++m)
                    {
                        if (rndrow >= (m * 50) && (rndrow < ((m + 1) * 50)))
                        {
                            posnumber = m;
                            break;
                        }
                    }

                    // The row's first ID sets where the coin line starts and which lane formation
                    // is recorded.
                    switch (rows[posnumber + 1])
                    {
                        case 1:
                            d.LastSpawnPoint = 1;
                            ItemState.SetFormation(ItemManagerState.eItemPlacementFormation.IF_LEFT, d);
                            break;

                        case 4:
                            d.LastSpawnPoint = 4;
                            ItemState.SetFormation(ItemManagerState.eItemPlacementFormation.IF_MIDDLE, d);
                            break;

                        case 7:
                            d.LastSpawnPoint = 7;
                            ItemState.SetFormation(ItemManagerState.eItemPlacementFormation.IF_RIGHT, d);
                            break;
                    }
                }
                else
                {
                    // No complete row on this block, so NoopStep is called instead of starting a
                    // formation.
                    ItemState.NoopStep();
                }
            }
        }

        // pickup
        if (Random.Range(0, 100) < 5)
        {
            // 5% roll. The pickup goes on an upper spawn point (ID above 9) and is added alongside
            // any formation coins.
            int id = GetUpperLayerSpawnID(spawn_points_array);
            if (id > 0)
            {
                ItemObjectDef d = GetItemDefByType(ItemObjectDef.eItemType.ITEM_PICKUP);
                if (d != null)
                {
                    d.LastSpawnPoint = id;

                    ItemState.SetItemType(d);
                    ItemState.ItemsToProcess.Add(d);
                }
            }
        }

        // A LEFT or RIGHT formation that has run for at least a rolled 1..4 steps switches to
        // IF_CROSS. This happens only when at least two blocks are queued and both this block and
        // the next queued block are STRAIGHT.
        if ((ItemState.CurrentFormationState == ItemManagerState.eItemPlacementFormation.IF_LEFT || ItemState.CurrentFormationState == ItemManagerState.eItemPlacementFormation.IF_RIGHT) &&
            ItemState.CurrentFormationSteps >= Random.Range(1, 5) && BlockQueue.Count >= 2 && block.TheBlockType == BlockProperty.BlockType.STRAIGHT && BlockQueue.Peek().Data.BlockType == BlockProperty.BlockType.STRAIGHT)
        {
            ItemState.FormationItemOne.CanSpawnAccross = true;
            ItemState.SetFormation(ItemManagerState.eItemPlacementFormation.IF_CROSS, ItemState.FormationItemOne);
        }
        else if (ItemState.CurrentFormationState == ItemManagerState.eItemPlacementFormation.IF_CROSS)
        {
            // A crossing block is followed by the opposite side: after LEFT the line restarts as
            // IF_RIGHT at spawn 7, otherwise as IF_LEFT at spawn 1, with across mode turned off.
            ItemState.FormationItemOne.CanSpawnAccross = false;

            if (ItemState.PreviousFormationState == ItemManagerState.eItemPlacementFormation.IF_LEFT)
            {
                ItemState.FormationItemOne.LastSpawnPoint = 7;
                ItemState.SetFormation(ItemManagerState.eItemPlacementFormation.IF_RIGHT, ItemState.FormationItemOne);
            }
            else
            {
                ItemState.FormationItemOne.LastSpawnPoint = 1;
                ItemState.SetFormation(ItemManagerState.eItemPlacementFormation.IF_LEFT, ItemState.FormationItemOne);
            }
        }
        else if (ItemState.CurrentFormationSteps > Random.Range(1, 5))
        {
            // Any other formation ends once its step count exceeds a fresh roll of 1..4.
            ItemState.FormationCompleted();
        }
        

        // Nothing is placed right after an obstacle or transition block, or on a transition block,
        // and the formation is ended.
        if (ItemState.LastBlockType == BlockProperty.BlockType.STRAIGHT_OBSTACLE ||
            ItemState.LastBlockType == BlockProperty.BlockType.STRAIGHT_TRANSITION_IN ||
            ItemState.LastBlockType == BlockProperty.BlockType.STRAIGHT_TRANSITION_OUT ||
            block.TheBlockType == BlockProperty.BlockType.STRAIGHT_TRANSITION_IN ||
            block.TheBlockType == BlockProperty.BlockType.STRAIGHT_TRANSITION_OUT )
        {
            
            ItemState.ItemsToProcess.Clear();
            ItemState.FormationCompleted();
        }

        ItemState.Process();

        if (ItemState.ItemsToProcess.Count > 0)
        {
            foreach (ItemObjectDef d in ItemState.ItemsToProcess)
            {
                // There is no break here, so every spawn point sharing the ID gets its own line.
                for (int k = 0; k < spawn_points_array.Length; ++k)
                {
                    if (spawn_points_array[k].SpawnID == d.LastSpawnPoint)
                    {
                        if (d.ItemType == ItemObjectDef.eItemType.ITEM_BATTERY || d.ItemType == ItemObjectDef.eItemType.ITEM_COIN)
                        {
                            Vector3 StraigntFwd = spawn_points_array[k].SpawnPoint.transform.forward;
                            Vector3 StraigntRight = spawn_points_array[k].SpawnPoint.transform.right;
                            float heightlock = spawn_points_array[k].SpawnPoint.transform.position.y;
                            float right_multi = 0.0f;

                            if (block.TheBlockType == BlockProperty.BlockType.STRAIGHT_OBSTACLE)
                            {
                                // Raises the target height so the line climbs. With j*0.15 as the
                                // lerp factor, item 4 sits about 12 units up (20*0.6). Items from
                                // 7 on reach the full 20, because Mathf.Lerp clamps the factor to
                                // 1.
                                heightlock += 20.0f;
                            }

                            // A normal line has 8 items 5 units apart along the point's forward
                            // axis. An across line has 4 items 9 units apart, each also shifted
                            // 4.8 units along the point's right axis: negative when starting at
                            // spawn 7, positive otherwise. Example: item 3 across sits 27 forward
                            // and 14.4 sideways.
                            int num_of_spawns = 8;

                            int distance = 5;
                            if (d.CanSpawnAccross)
                            {
                                num_of_spawns = 4;
                                distance = 9;

                                if (d.LastSpawnPoint == 7)
                                {
                                    right_multi = -4.8f;
                                }
                                else
                                {
                                    right_multi = 4.8f;
                                }
                            }



                            for (int j = 0; j < num_of_spawns; ++j)
                            {
                                ItemSpawnContainer container = new ItemSpawnContainer();

                                container.SpawnItem = d.ItemPrefab.name;

                                Vector3 final_pos = spawn_points_array[k].SpawnPoint.transform.position + (StraigntFwd * (distance * (float)j)) + (StraigntRight * (right_multi * (float)j));
                                final_pos.y = Mathf.Lerp(final_pos.y, heightlock, j * 0.15f);

                                container.SpawnPosition = final_pos;
                                container.SpawnRotation = Quaternion.identity;
                                ItemState.container_array.Add(container);
                            }
                        }
                        else
                        {
                            ItemSpawnContainer container = new ItemSpawnContainer();

                            container.SpawnItem = d.ItemPrefab.name;
                            container.SpawnPosition = spawn_points_array[k].SpawnPoint.transform.position;
                            container.SpawnRotation = Quaternion.identity;
                            ItemState.container_array.Add(container);
                        }
                    }
                }
            }
        }

        // Recorded after placement so the next call can skip items after an obstacle or transition
        // block. StepFormation runs on every path that reaches this point.
        ItemState.LastBlockType = block.TheBlockType;
        ItemState.StepFormation();

        return ItemState.container_array.ToArray();
    }

    /// <summary>
    /// Per-block placement that ignores the formation. On a three-row block it may put a coin and a
    /// battery in the outer rows, or one line sweeping across from spawn 1. Otherwise it places one
    /// coin or battery line in a random row, or else possibly a pickup. It uses the same 10% skip
    /// as SpawnItems.
    /// </summary>
    public ItemSpawnContainer[] SpawnItems_OldWorking(BlockProperty block)
    {
        ItemSpawnPoint[] spawn_points_array = block.GetItemSpawnPoints();

        if (spawn_points_array == null || spawn_points_array.Length == 0)
        {
            return null;
        }

        if (Random.Range(0, 100) < 10)
        {
            return null;
        }

       

        ItemState.container_array.Clear();
        ItemState.ItemsToProcess.Clear();

        // 0 : how many rows
        // 1 : row 1
        // 2 : row 2
        // 3 : row 3
        int[] rows = CanMakeRow(spawn_points_array);
        int NumberOfRows = rows[0];

        // two item dual lane
        if (NumberOfRows == 3 && Random.Range(0, 100) < 15 && ItemState.BlockItemDualLane < 3)
        {
            ItemObjectDef d = GetItemDefByType(ItemObjectDef.eItemType.ITEM_COIN);

            // rr is 1 or 3, meaning the first or last found row. The battery takes the other one,
            // so the two never share a row.
            int rr = Random.Range(0, 50) < 25 ? 1 : 3;
            d.LastSpawnPoint = rows[rr];
            ItemState.ItemsToProcess.Add(d);

            ItemObjectDef d1 = GetItemDefByType(ItemObjectDef.eItemType.ITEM_BATTERY);
            d1.LastSpawnPoint = rows[rr == 3 ? 1 : 3];
            ItemState.ItemsToProcess.Add(d1);

            ItemState.SetItemTypeDual(d, d1);
            ItemState.AddRowDualLane();
        }
        // coin/battery across
        else if (NumberOfRows == 3 && Random.Range(0, 100) > 15 && ItemState.BlockItemRowAccross < 1 && ItemState.LastItemDef != null && ItemState.LastItemDef.SpawnPointID == 1)
        {
            // Coin or battery at near-even odds: a roll above 50 (51..99, 49 of 100) picks the
            // battery.
            ItemObjectDef d = GetItemDefByType(ItemObjectDef.eItemType.ITEM_COIN);

            if (Random.Range(0, 100) > 50)
            {
                d = GetItemDefByType(ItemObjectDef.eItemType.ITEM_BATTERY);
            }

            d.LastSpawnPoint = 1;
            d.CanSpawnAccross = true;
            ItemState.ItemsToProcess.Add(d);

            ItemState.SetItemType(d);
            ItemState.AddRowAccross();
        }
        // one item lane (coin/battery)
        else if (NumberOfRows > 0 && Random.Range(0, 100) > 14)
        {
            ItemObjectDef d = GetItemDefByType(ItemObjectDef.eItemType.ITEM_COIN);

            // A roll above 25 picks a battery, so batteries are about three times as likely as
            // coins here.
            if (Random.Range(0, 100) > 25)
            {
                d = GetItemDefByType(ItemObjectDef.eItemType.ITEM_BATTERY);
            }

            // Random.Range excludes its upper bound, so the index lands in 1..NumberOfRows.
            d.LastSpawnPoint = rows[(Random.Range(0, NumberOfRows) + 1)];

            // A middle-row line on a STRAIGHT block becomes a rising line on a roll of 81..99
            // (19%), limited by BlockItemRowCurve.
            if (block.TheBlockType == BlockProperty.BlockType.STRAIGHT && Random.Range(0, 100) > 80 && (ItemState.BlockItemRowCurve < 1) && d.LastSpawnPoint == 4)
            {
                d.MakeCurveRow = true;
                ItemState.AddRowCurve();
            }
            else
            {
                ItemState.ResetSpecialFlags();
            }

            ItemState.SetItemType(d);
            ItemState.ItemsToProcess.Add(d);
        }
        // pickup
        else
        {
            if (Random.Range(0, 100) < 15)
            {
                ItemObjectDef d = GetItemDefByType(ItemObjectDef.eItemType.ITEM_PICKUP);
                if (d != null)
                {

                    d.LastSpawnPoint = GetUpperLayerSpawnID(spawn_points_array);

                    if (d.LastSpawnPoint == -1)
                    {
                        // Without an upper point, a number in 0..Length-1 is used as the spawn ID.
                        // The pickup is placed only if some point has that SpawnID.
                        d.LastSpawnPoint = Random.Range(0, spawn_points_array.Length);
                    }

                    ItemState.SetItemType(d);
                    ItemState.ItemsToProcess.Add(d);
                }
            }
            ItemState.ResetSpecialFlags();
        }

        if (ItemState.ItemsToProcess.Count > 0)
        {
            foreach (ItemObjectDef d in ItemState.ItemsToProcess)
            {
                for (int k = 0; k < spawn_points_array.Length; ++k)
                {
                    if (spawn_points_array[k].SpawnID == d.LastSpawnPoint)
                    {
                        if (d.ItemType == ItemObjectDef.eItemType.ITEM_BATTERY || d.ItemType == ItemObjectDef.eItemType.ITEM_COIN)
                        {
                            Vector3 StraigntFwd = spawn_points_array[k].SpawnPoint.transform.forward;
                            Vector3 StraigntRight = spawn_points_array[k].SpawnPoint.transform.right;
                            float heightlock = spawn_points_array[k].SpawnPoint.transform.position.y;
                            float right_multi = 0.0f;

                            if (d.MakeCurveRow)
                            {
                                heightlock += 20.0f;
                            }

                            if(d.CanSpawnAccross)
                            {
                                // Across lines here keep 8 items 5 units apart and drift 1.8 units
                                // sideways per item.
                                right_multi = 1.8f;
                            }

                            for (int j = 0; j < 8; ++j)
                            {
                                ItemSpawnContainer container = new ItemSpawnContainer();

                                container.SpawnItem = d.ItemPrefab.name;

                                Vector3 final_pos = spawn_points_array[k].SpawnPoint.transform.position + (StraigntFwd * (5f * (float)j)) + (StraigntRight * (right_multi * (float)j));
                                final_pos.y = Mathf.Lerp(final_pos.y, heightlock, j * 0.15f);

                                container.SpawnPosition = final_pos;
                                container.SpawnRotation = Quaternion.identity;
                                ItemState.container_array.Add(container);
                            }
                        }
                        else
                        {
                            ItemSpawnContainer container = new ItemSpawnContainer();

                            container.SpawnItem = d.ItemPrefab.name;
                            container.SpawnPosition = spawn_points_array[k].SpawnPoint.transform.position;
                            container.SpawnRotation = Quaternion.identity;
                            ItemState.container_array.Add(container);
                        }
                        // Stops at the first matching point, so each definition yields at most one
                        // line.
                        break;
                    }
                }
            }
        }

        return ItemState.container_array.ToArray();
    }

    /// <summary>
    /// Structured mode (SpawnPointGroup 1) places 7 items 5 units apart forward from a random
    /// complete row, or nothing if no row exists. Any other group places one item at a random point
    /// and keeps that point's rotation.
    /// </summary>
    ItemSpawnContainer[] SetItemSpawnPoint(ItemSpawnPoint[] spawn_points_array, ItemObjectDef itemdef, string object_name)
    {
        // Shares the scratch list with SpawnItems. Arrays returned earlier are copies, so they
        // survive this clear.
        ItemState.container_array.Clear();

        // we need a structured spawining
        if (itemdef.SpawnPointGroup == 1)
        {
            // 0 : how many rows
            // 1 : row 1
            // 2 : row 2
            // 3 : row 3
            int[] rows = CanMakeRow(spawn_points_array);
            int NumberOfRows = rows[0];

            if (NumberOfRows > 0)
            {
                int key = Random.Range(0, NumberOfRows);
                int spawner_line = rows[key + 1];

                for (int i = 0; i < spawn_points_array.Length; ++i)
                {
                    if (spawn_points_array[i].SpawnID == spawner_line)
                    {
                        Vector3 StraigntFwd = spawn_points_array[i].SpawnPoint.transform.forward;

                        for (int j = 0; j < 7; ++j)
                        {
                            ItemSpawnContainer container = new ItemSpawnContainer();

                            container.SpawnItem = object_name;
                            container.SpawnPosition = spawn_points_array[i].SpawnPoint.transform.position + (StraigntFwd * 5.0f * (float)j);
                            container.SpawnRotation = Quaternion.identity;
                            ItemState.container_array.Add(container);
                        }
                        break;
                    }
                }
            }
        }
        else // random
        {
            ItemSpawnContainer container = new ItemSpawnContainer();

            spawn_points_array.Shuffle();

            int rnd_start = Random.Range(0, spawn_points_array.Length);


            container.SpawnItem = object_name;
            container.SpawnPosition = spawn_points_array[rnd_start].SpawnPoint.transform.position;
            container.SpawnRotation = spawn_points_array[rnd_start].SpawnPoint.transform.rotation;
            ItemState.container_array.Add(container);
        }

        return ItemState.container_array.ToArray();
    }

    public ItemSpawnContainer SpawnItem(ItemSpawnPoint[] spawn_points)
    {
        ItemSpawnContainer item = null;
  
        return item;
    }

    /// <summary>
    /// A plain 50% roll; the definition is not consulted.
    /// </summary>
    bool AllowedToSpan(ItemObjectDef item_def)
    {
        if (Random.Range(0, 100) < 50)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the shared definition from the table and resets its per-spawn flags. Callers must
    /// set LastSpawnPoint and the flags after fetching, and values written earlier to the same
    /// definition are overwritten.
    /// </summary>
    ItemObjectDef GetItemDefByName(string name)
    {
        if (ItemsByName.ContainsKey(name))
        {
            ItemObjectDef d = ItemsByName[name];
            d.CanSpawnAccross = false;
            d.MakeCurveRow = false;
            return d;
        }

        return null;
    }

    /// <summary>
    /// Picks uniformly among all definitions of the type. Returns null for a type absent from
    /// itemlist, and resets the shared definition's flags as GetItemDefByName does.
    /// </summary>
    ItemObjectDef GetItemDefByType(ItemObjectDef.eItemType itemType)
    {
        if (ItemsByType.ContainsKey(itemType))
        {
            List<ItemObjectDef> list = ItemsByType[itemType];
            if (list != null)
            {
                ItemObjectDef d = list[Random.Range(0, list.Count)];
                d.CanSpawnAccross = false;
                d.MakeCurveRow = false;
                return d;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null when the name is unknown or the 50% roll fails. Otherwise returns the layout
    /// from SetItemSpawnPoint, which may be empty.
    /// </summary>
    public ItemSpawnContainer[] SpawnItemByName(string item, ItemSpawnPoint[] spawn_points)
    {
        ItemSpawnContainer[] result = null;
        if (ItemsByName.ContainsKey(item))
        {
            ItemObjectDef item_def = ItemsByName[item];
           
            if (AllowedToSpan(item_def))
            {
                result = SetItemSpawnPoint(spawn_points, item_def, item_def.ItemPrefab.name);
            }
        }

        return result;
    }

    public ItemSpawnContainer SpawnItemByID(int id, ItemSpawnPoint[] spawn_points)
    {
        ItemSpawnContainer item = null;
       
        return item;
    }

    public ItemSpawnContainer SpawnItemByType(ItemObjectDef.eItemType itemType, ItemSpawnPoint[] spawn_points)
    {
        ItemSpawnContainer item = null;
      
        return item;
    }

}
