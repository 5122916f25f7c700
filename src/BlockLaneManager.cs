/*
 * Chooses the sequence of track blocks from a BlockDataHolder template, one block per GetNextBlock
 * call. Loading wraps each BlockData in a BlockDataRuntime, sorts the wrappers into turn,
 * junction, straight and transition lists keyed by block setting, and registers their prefabs with
 * ObjectRecycler. GetNextBlock first lets level sections swap the active lists once the running
 * block count reaches a section boundary. It then picks a transition, junction, turn or weighted
 * straight, falling back to a plain straight, and updates the counters that the next call reads.
 * Calls must therefore follow track order, because each choice depends on the counters left by the
 * previous one.
 */
using UnityEngine;
using System.Collections.Generic;
using KeyValueList = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>>;
using DictionaryString = System.Collections.Generic.Dictionary<string, string>;
using DictionaryInt = System.Collections.Generic.Dictionary<string, int>;
using DictionaryString2 = System.Collections.Generic.Dictionary<int, string>;
using DictionaryInt2 = System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, int>>;
using DictionaryBool2 = System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, bool>>;

//**********************************************************
//*		BlockLaneManager LEGACY INTERFACE
//**********************************************************

public class BlockLaneManager
{
    /// <summary>
    /// When true, GetNextBlock skips transitions, junctions and turns and returns only weighted
    /// plain straights of the current setting, without advancing any counters; IsTurnNeeded always
    /// answers false.
    /// </summary>
    public bool IsStraightLaneOnly = false;    

    // This is for obstcale spacing
    public int NoOfConStraights = 0;
    public int NoOfConNoTurnBlocks = 0;
    /// <summary>
    /// Counts blocks since the last turn reset; IsTurnNeeded compares it with a random threshold,
    /// and NeedJunction requires it to be at least 8.
    /// </summary>
    public int LastTurn = 0;
    /// <summary>
    /// Counts left and right turns since the last turn in the other direction; a third turn in the
    /// same direction is refused until an opposite turn zeroes the count.
    /// </summary>
    public int NoOfConLeftTurn = 0;
    public int NoOfConRightTurn = 0;
    /// <summary>
    /// Counts blocks since a transition-in last changed the setting; IsSettingChangeNeeded compares
    /// it with a random threshold.
    /// </summary>
    public int LastChangeSetting = 0;
    public BlockDataRuntime LastBlock = null;
    /// <summary>
    /// Holds the most recent transition or weighted straight picked; the straight bucket leaves it
    /// out so the same straight is not drawn twice in a row.
    /// </summary>
    public BlockDataRuntime LastObstacleBlock = null;
    /// <summary>
    /// Counts blocks handed out so far and is compared with ActiveAfterNoBlocks,
    /// GameEarliestRespawn and section start positions.
    /// </summary>
    public int NoOfTotalBlocks = 0;

    // New Version things
    public string Template;
    /// <summary>
    /// Selects which per-setting lists are consulted; lookups keyed by it need a matching entry in
    /// the straight lists.
    /// </summary>
    BlockData.eBlockSetting CurrentBlockSetting;

    /// <summary>
    /// Template the lists are built from; null means nothing has loaded.
    /// </summary>
    BlockDataHolder BlockLoadList = null;
    /// <summary>
    /// Holds one runtime wrapper per BlockData in the template, including blocks without a prefab;
    /// it is restored as the active set whenever no section applies.
    /// </summary>
    List<BlockDataRuntime> BlockList = null;

    /// <summary>
    /// Set when a turn was due but none qualified, forcing the next call to try a turn again.
    /// </summary>
    bool AskForTurnNextBlock = false;
    /// <summary>
    /// Set after a transition-out is returned, so that the next call returns a transition-in into a
    /// different setting.
    /// </summary>
    bool AskForTransitionInNextBlock = false;
    /// <summary>
    /// Counts blocks since the last junction. It rises by one per full call, plus one more whenever
    /// a turn is attempted, and returns to 0 only when a junction is placed.
    /// </summary>
    public int LastJunction = 0;
    public int LastGroupUsed = 0;

    

    //************************************
    // New Style sections
    BlockDataSection SectionCurrentRule;
    /// <summary>
    /// Block count at which sections are re-evaluated. It starts at 0, so the first call checks for
    /// a section starting at block 0; -1 stops all further section checks.
    /// </summary>
    int SectionActiveUntilBlock = 0;

    /// <summary>
    /// Random range, exclusive at the top, for how many blocks pass before a turn; Init replaces it
    /// with the template's limits, and a section's positive overrides replace those.
    /// </summary>
    int MinTilesTurnRequired = 8;
    int MaxTilesTurnRequired = 12;

    /// <summary>
    /// Per-setting candidate lists: StraightList holds both plain and obstacle straights,
    /// StraightPlainList only plain ones.
    /// </summary>
    Dictionary<BlockData.eBlockSetting, List<BlockDataRuntime>> TurnList;
    Dictionary<BlockData.eBlockSetting, List<BlockDataRuntime>> JunctionList;
    Dictionary<BlockData.eBlockSetting, List<BlockDataRuntime>> StraightList;
    Dictionary<BlockData.eBlockSetting, List<BlockDataRuntime>> StraightPlainList;
    List<BlockDataRuntime> TransitionInList;
    List<BlockDataRuntime> TransitionOutList;
    List<BlockDataSection> LevelSectionList;
    Dictionary<int, BlockDataRuntime> BlockIDList;
    Dictionary<BlockProperty.BlockType, List<BlockDataRuntime>> TypeList;
    /// <summary>
    /// Reusable weighted-draw bucket. A candidate's list index is added once per point of weight,
    /// so a uniform pick from the bucket favours heavier blocks.
    /// </summary>
    List<int> ProbabilityBucket;

    //*************************************

    
	
	
    public BlockLaneManager(string template_name)
    {
        // Loads the template through the static cache or Resources; if nothing loads, the lists
        // stay null and HasLoaded reports false.
        Template = template_name;
        LoadBlockData(Template);
    }

    public BlockLaneManager(BlockDataHolder block_data)
    {
        // Uses the given holder directly and bypasses the template cache.
        SetBlockData(block_data);
    }

    public BlockLaneManager(BlockLaneManager mycopyoriginal)
    {
        // Rebuilds fresh lists and runtime wrappers from the original's holder, so the template
        // blocks' spawn history starts over. The block count and section position carry across,
        // while CurrentBlockSetting keeps the enum's default value.
        Template = mycopyoriginal.Template;
        LoadBlockData(mycopyoriginal.BlockLoadList);
        NoOfTotalBlocks = mycopyoriginal.NoOfTotalBlocks;
        LastObstacleBlock = mycopyoriginal.LastObstacleBlock;

        SectionCurrentRule = mycopyoriginal.SectionCurrentRule;
        SectionActiveUntilBlock = mycopyoriginal.SectionActiveUntilBlock;
        
    }


    public BlockLaneManager(BlockLaneManager mycopyoriginal, BlockData.eBlockSetting block_setting)
    {
        // Same as the copy above, but starts in the given setting and keeps the original's count
        // since the last setting change, so transition timing continues.
        Template = mycopyoriginal.Template;
        LoadBlockData(mycopyoriginal.BlockLoadList);
        NoOfTotalBlocks = mycopyoriginal.NoOfTotalBlocks;
        LastObstacleBlock = mycopyoriginal.LastObstacleBlock;

        SectionCurrentRule = mycopyoriginal.SectionCurrentRule;
        SectionActiveUntilBlock = mycopyoriginal.SectionActiveUntilBlock;
        CurrentBlockSetting = block_setting;
        LastChangeSetting =mycopyoriginal.LastChangeSetting;
    }

    ~BlockLaneManager()
    {
        // Destructor
        Reset();

    }

    
	public	void	ClearSectionList()
	{
		// Calls Reset on every section of the template; the list is the holder's own, so this
		// affects every manager sharing that holder.
		for  (int i  = 0; i< LevelSectionList.Count;i++)
		{
			LevelSectionList[i].Reset();
		}
	}

    public void Reset()
    {
        // Empties and drops every list, leaving the manager with no block data; GetNextBlock then
        // needs a fresh SetBlockData first.
        if (TurnList != null)
        {
            TurnList.Clear();
            TurnList = null;
        }


        if (JunctionList != null)
        {
            JunctionList.Clear();
            JunctionList = null;
        }

        if (StraightList != null)
        {
            StraightList.Clear();
            StraightList = null;
        }

        if (StraightPlainList != null)
        {
            StraightPlainList.Clear();
            StraightPlainList = null;
        }

        if (TransitionInList != null)
        {
            TransitionInList.Clear();
            TransitionInList = null;
        }

        if (TransitionOutList != null)
        {
            TransitionOutList.Clear();
            TransitionOutList = null;
        }

        {
            SectionCurrentRule = null;
        }

        {
            // The section list is only dropped, not cleared, because it is the holder's own list
            // and clearing it would empty the template's sections.
            LevelSectionList = null;
        }

        if (BlockIDList != null)
        {
            BlockIDList.Clear();
            BlockIDList = null;
        }

        if (TypeList != null)
        {
            TypeList.Clear();
            TypeList = null;
        }

        if (BlockList != null)
        {
            BlockList.Clear();
            BlockList = null;
        }

    }



    //*****************************************
    //		TEMPLATE FUNCTIONS
    //*****************************************

    bool LoadBlockData(string path)
    {
        // Order matters here: Init creates the lists that InitializeBlockLists fills, and
        // InitializeAllPreFabsFromSections walks the section list that Init takes from the holder.
        BlockLoadList = LoadBlockTemplate(path);
        if (BlockLoadList == null)
            return false;
        Init();
        InitializeBlockLists();
        InitializeAllPreFabsFromSections();
        InitAlienPrefabs(BlockLoadList.default_alien_list);
        InitObstaclePrefabs(BlockLoadList.GetObstacleData());
        return true;
    }

    bool LoadBlockData(BlockDataHolder block_list)
    {
        BlockLoadList = block_list;
        if (BlockLoadList == null)
            return false;
        Init();
        InitializeBlockLists();
        InitializeAllPreFabsFromSections();
        InitAlienPrefabs(BlockLoadList.default_alien_list);
        InitObstaclePrefabs(BlockLoadList.GetObstacleData());
        return true;
    }

    public bool SetBlockData(BlockDataHolder block_data)
    {
        // Rebuilds all lists from a new holder and discards the earlier runtime wrappers; a null
        // holder is stored, false is returned and the old lists stay in place.
        BlockLoadList = block_data;
        if (BlockLoadList == null)
            return false;
        Init();
        InitializeBlockLists();
        InitializeAllPreFabsFromSections();
        InitAlienPrefabs(BlockLoadList.default_alien_list);
        InitObstaclePrefabs(BlockLoadList.GetObstacleData());
        return true;
    }

    bool	HasLoaded()
    {
        return	(BlockLoadList != null)?	true : false;        
    }

    float GetCurDifficultyLevel()
    {
        // Always 0, so only blocks whose DifficultyLevel is 0 or lower pass the difficulty checks
        // in GetNextBlock.
        return 0.0f;
    }



    bool IsTurnNeeded()
    {
        // A turn is never due within 8 blocks of a junction. Random.Range(int, int) excludes its
        // maximum, so with 8 and 12 the threshold is 8 to 11: LastTurn 12 always triggers a turn,
        // LastTurn 9 only when the draw is 8.
        if (LastJunction < 8)
        {
            return false;
        }

        if (IsStraightLaneOnly == true)
        {
            return false;
        }

        if (LastTurn > UnityEngine.Random.Range(MinTilesTurnRequired, MaxTilesTurnRequired))
        {
            return true;
        }

        return false;
    }

    bool NeedJunction()
    {
        // Needs at least 8 blocks since a turn reset; the threshold is 10 to 24, so LastJunction
        // 25 or more always triggers a junction, and 11 only on a draw of 10.
        if (LastTurn < 8)
        {
            return false;
        }

        if (LastJunction > UnityEngine.Random.Range(10, 25))
        {
            return true;
        }

        return false;
    }

    bool IsSettingChangeNeeded()
    {
        // In the world named ghost, within SECTION_2, the window is 9 to 16 blocks; if that does
        // not fire, the general check below still runs.
        if(WorldManager.CurrentWorld.WorldName.ToLower() == "ghost" && CurrentBlockSetting == BlockData.eBlockSetting.SECTION_2
            &&  LastChangeSetting > UnityEngine.Random.Range(9,17) && NoOfConStraights >= 2)
        {
            return true;
        }

        // Both checks also require at least two plain straights in a row, so a setting change
        // never directly follows a turn or an obstacle block.
        if (LastChangeSetting > UnityEngine.Random.Range(17, 35)   && NoOfConStraights >= 2)
        {
            return true;
        }
        return false;
    }

    //******************************************************
    void Init()
    {
        // Callers check BlockLoadList before calling, so the holder is non-null here.
        if (BlockLoadList != null)
        {
            BlockList = new List<BlockDataRuntime>();
            foreach (BlockData bd in BlockLoadList.blockdata_list)
                BlockList.Add(new BlockDataRuntime(bd));
        }

        {
            TurnList = new Dictionary<BlockData.eBlockSetting, List<BlockDataRuntime>>();
            StraightList = new Dictionary<BlockData.eBlockSetting, List<BlockDataRuntime>>();
            StraightPlainList = new Dictionary<BlockData.eBlockSetting, List<BlockDataRuntime>>();
            JunctionList = new Dictionary<BlockData.eBlockSetting, List<BlockDataRuntime>>();
            TransitionInList = new List<BlockDataRuntime>();
            TransitionOutList = new List<BlockDataRuntime>();

            
            // Shares the holder's section list rather than copying it, then resets each section.
            LevelSectionList = BlockLoadList.sectiondata_list;
            ClearSectionList();
            BlockIDList = new Dictionary<int, BlockDataRuntime>();
            TypeList = new Dictionary<BlockProperty.BlockType, List<BlockDataRuntime>>();


            // Capacity 1000 only presizes the bucket; the bucket grows if the weights add up to
            // more.
            ProbabilityBucket = new List<int>(1000);
            // The template's limits replace the 8 and 12 defaults.
            MinTilesTurnRequired = BlockLoadList.MinTilesBeforeTurn;
            MaxTilesTurnRequired = BlockLoadList.MaxTilesBeforeTurn;
        }
    }

    private void AddBlockToListDictionary(Dictionary<BlockData.eBlockSetting, List<BlockDataRuntime>> dict, BlockDataRuntime block, BlockData.eBlockSetting key)
    {
        // Appends to the list under the key and creates that list on first use; duplicates are
        // allowed.
        if (dict.ContainsKey(key) == false)
        {
            List<BlockDataRuntime> return_list = new List<BlockDataRuntime>();
            dict.Add(key, return_list);
        }

        dict[key].Add(block);

    }
    private void AddBlockToListDictionary(Dictionary<BlockProperty.BlockType, List<BlockDataRuntime>> dict, BlockDataRuntime block, BlockProperty.BlockType key)
    {
        if (dict.ContainsKey(key) == false)
        {
            List<BlockDataRuntime> return_list = new List<BlockDataRuntime>();
            dict.Add(key, return_list);
        }

        dict[key].Add(block);
    }

    void InitializeBlockLists()
    { 
        // Fills the index and category lists from BlockList. It registers each prefab with
        // ObjectRecycler, using 3 for turns and transition-ins and 5 for straights,
        // transition-outs and junctions. BlockIDs must be unique among blocks that have a prefab,
        // since the index uses Add.
        foreach (BlockDataRuntime block in BlockList)
        {
            // Blocks without a prefab are logged and left out of every list, though they stay in
            // BlockList.
            if(block.Data.PrefabObject == null)
            {
                Debug.Log("%%%%% PREFAB OJBECTI S ZERO: " + block.Data.BlockName);
                continue;
            }
            // Always load into the index.
            BlockIDList.Add(block.Data.BlockID, block);

            //Do a standard Type to block data list
            AddBlockToListDictionary(TypeList, block, block.Data.BlockType);

            // Turns
            if (block.IsTurn() == true)
            {

                AddBlockToListDictionary(TurnList, block, block.Data.BlockSetting);
                ObjectRecycler.SetPrefab(block.Data.PrefabObject, 3);
            
            }

            //Straights
            if (block.Data.BlockType == BlockProperty.BlockType.STRAIGHT ||
                block.Data.BlockType == BlockProperty.BlockType.STRAIGHT_OBSTACLE)
            {

                AddBlockToListDictionary(StraightList, block, block.Data.BlockSetting);
                if (block.Data.BlockType == BlockProperty.BlockType.STRAIGHT)
                {
                    AddBlockToListDictionary(StraightPlainList, block, block.Data.BlockSetting);
                }
                ObjectRecycler.SetPrefab(block.Data.PrefabObject, 5);

            }
            // TransitionIns
            if (block.Data.BlockType == BlockProperty.BlockType.STRAIGHT_TRANSITION_IN)
            {
                TransitionInList.Add(block);
                ObjectRecycler.SetPrefab(block.Data.PrefabObject, 3);

            }

            // TransitionOuts
            if (block.Data.BlockType == BlockProperty.BlockType.STRAIGHT_TRANSITION_OUT)
            {
                TransitionOutList.Add(block);
                ObjectRecycler.SetPrefab(block.Data.PrefabObject, 5);
            }

            // Junctions
            if (block.Data.BlockType == BlockProperty.BlockType.JUNCTION)
            {
                // Junctions are given two paths on their BlockData, whatever the template says.
                block.Data.NoPaths = 2;

                AddBlockToListDictionary(JunctionList, block, block.Data.BlockSetting);
                ObjectRecycler.SetPrefab(block.Data.PrefabObject, 5);
            }

        }

    }



    void InitAlienPrefabs(List<AlienLevelData> MyAlienList)
    {
        // Registers each alien prefab with 4 and skips prefabs ObjectRecycler already holds; a
        // null list does nothing.
        if (MyAlienList == null)
        {
            return;
        }
        // Add the Aliens
		foreach (AlienLevelData alien in MyAlienList)
		{
            if (!ObjectRecycler.ContainsPrefab(alien.AlienPrefab, alien.AlienPrefab.name))
                ObjectRecycler.SetPrefab(alien.AlienPrefab, 4);
		}
    }

    void InitObstaclePrefabs(ObstacleLevelData obstacle_data_ref)
    {
        // Registers the obstacle prefab with 10, unless it is missing or already registered.
        if (obstacle_data_ref == null || obstacle_data_ref.ObstaclePrefab == null)
        {
            return;
        }

        if (!ObjectRecycler.ContainsPrefab(obstacle_data_ref.ObstaclePrefab, obstacle_data_ref.ObstaclePrefab.name))
            ObjectRecycler.SetPrefab(obstacle_data_ref.ObstaclePrefab, 10);
    }

    void InitPrefabs(List<BlockDataRuntime> MyBlockList)
    {
        // Uses the same per-type numbers as InitializeBlockLists but skips prefabs ObjectRecycler
        // already holds, so a prefab registered from the template or an earlier section is not
        // registered again.
        foreach (BlockDataRuntime block in MyBlockList)
        {
            if (block.IsTurn() && !ObjectRecycler.ContainsPrefab(block.Data.PrefabObject, block.Data.PrefabObject.name ))
            {
                ObjectRecycler.SetPrefab(block.Data.PrefabObject, 3);

            }

            if (block.Data.BlockType == BlockProperty.BlockType.STRAIGHT ||
                block.Data.BlockType == BlockProperty.BlockType.STRAIGHT_OBSTACLE)
            {
                if (!ObjectRecycler.ContainsPrefab(block.Data.PrefabObject, block.Data.PrefabObject.name))
                {
                    ObjectRecycler.SetPrefab(block.Data.PrefabObject, 5);
                }
             }

            if (block.Data.BlockType == BlockProperty.BlockType.STRAIGHT_TRANSITION_IN ||
               block.Data.BlockType == BlockProperty.BlockType.STRAIGHT_TRANSITION_OUT ||
                block.Data.BlockType == BlockProperty.BlockType.JUNCTION)
            {
                if (!ObjectRecycler.ContainsPrefab(block.Data.PrefabObject, block.Data.PrefabObject.name))
                {
                    ObjectRecycler.SetPrefab(block.Data.PrefabObject, 5);
                }

            }

 
        }

    }

    void InitializeAllPreFabsFromSections()
    {
        // Builds each section's runtime wrappers once, from AllowedTiles, and keeps them on the
        // section. Later activations, and other managers sharing the holder, therefore reuse the
        // same objects and their spawn history.
        foreach (BlockDataSection section in LevelSectionList)
        {
            if (section.AllowedTiles != null && section.BlockList==null)
            {
                section.BlockList = new List<BlockDataRuntime>();
                foreach (BlockData bd in section.AllowedTiles)
                {
                    section.BlockList.Add(new BlockDataRuntime(bd));
                }
                
            }
            InitPrefabs(section.BlockList);
            InitAlienPrefabs(section.AliensForSection);
        }


    }




    public void InitializeSectionBlockList(List<BlockDataRuntime> MyBlockList, bool additve)
    {
        // Rebuilds the active lists from a section's blocks: with additve false everything is
        // wiped first, with true the blocks join the existing lists. Unlike InitializeBlockLists,
        // it neither skips prefab-less blocks nor registers prefabs, because
        // InitializeAllPreFabsFromSections did that at load.
        if (additve == false)
        {
            // Wipe all blocks
            BlockIDList.Clear();
            TypeList.Clear();
            TurnList.Clear();
            StraightList.Clear();
            StraightPlainList.Clear();
            TransitionOutList.Clear();
            TransitionInList.Clear();
            JunctionList.Clear();

        }


        foreach (BlockDataRuntime block in MyBlockList)
        {
            // Always load into the index.
            if (BlockIDList.ContainsKey(block.Data.BlockID) == false)
            {
                // Additive loads keep the first block registered under a BlockID, yet the category
                // lists below still receive the new block.
                BlockIDList.Add(block.Data.BlockID, block);
            }

            //Do a standard Type to block data list
            AddBlockToListDictionary(TypeList, block, block.Data.BlockType);

            // Turns
            if (block.IsTurn() == true)
            {

                AddBlockToListDictionary(TurnList, block, block.Data.BlockSetting);
           
            }

            //Straights
            if (block.Data.BlockType == BlockProperty.BlockType.STRAIGHT ||
                block.Data.BlockType == BlockProperty.BlockType.STRAIGHT_OBSTACLE)
            {

                AddBlockToListDictionary(StraightList, block, block.Data.BlockSetting);
                if (block.Data.BlockType == BlockProperty.BlockType.STRAIGHT)
                    AddBlockToListDictionary(StraightPlainList, block, block.Data.BlockSetting);

            }

            // TransitionIns

            if (block.Data.BlockType == BlockProperty.BlockType.STRAIGHT_TRANSITION_IN)
            {

                TransitionInList.Add(block);

            }

            // TransitionOuts
            if (block.Data.BlockType == BlockProperty.BlockType.STRAIGHT_TRANSITION_OUT)
            {

                TransitionOutList.Add(block);
            }
            if (block.Data.BlockType == BlockProperty.BlockType.JUNCTION)
            {

                block.Data.NoPaths = 2;
                AddBlockToListDictionary(JunctionList, block, block.Data.BlockSetting);
            }
        }
    }





BlockDataRuntime GetFromList(List<BlockDataRuntime> my_list)
    {
        
        BlockDataRuntime block_findings = null;
        my_list.Shuffle();
        foreach (BlockDataRuntime block in my_list)
        {
			if (block_findings == null)
			{
				block_findings = block;
			}

            if (NoOfTotalBlocks >= block.Data.ActiveAfterNoBlocks && 
				NoOfTotalBlocks >= block.GameEarliestRespawn && 
				NoOfConStraights >= block.Data.MinStraightBlocks && LastObstacleBlock !=block)
            {
                block_findings = block;
            }
        }
        return block_findings;
    }


    public BlockDataRuntime GetNextBlock()
    {
        // Each call yields one block and advances the counters. Decisions run in a fixed priority:
        // section switch, straight-only mode, pending or due transition, junction, turn, weighted
        // straight, and finally the plain straight fallback.
        bool turn_needed = IsTurnNeeded();
        bool no_turn_needed = false;
        BlockDataRuntime block_found = null;

        // We DO Have sections!
        if (LevelSectionList.Count > 0)
        {
            // Sections are re-examined only when the count reaches the stored boundary, not on
            // every call.
            if (SectionActiveUntilBlock != -1 && NoOfTotalBlocks >= SectionActiveUntilBlock)
            {
                bool new_section_found = false;
                // Find the section that kicks in.
                int last_found_valid_no = SectionActiveUntilBlock;
                int found_less_value = -1;
                for (int i = 0; i < LevelSectionList.Count; i++)
                {
                    // A section starting exactly at this count becomes current for
                    // ValidForNoBlocks blocks; if several start here, the last one in the list
                    // ends up current. For example, count 40 with ValidForNoBlocks 15 keeps it
                    // until block 55.
                    if (NoOfTotalBlocks == LevelSectionList[i].ValidForBlockID)
                    {
                        SectionActiveUntilBlock = NoOfTotalBlocks + LevelSectionList[i].ValidForNoBlocks;
                        SectionCurrentRule = LevelSectionList[i];
                        // Only positive turn limits override, and they persist after the section
                        // ends until another section overrides them.
                        if (SectionCurrentRule.MinTilesBeforeTurn > 0)
                            MinTilesTurnRequired = SectionCurrentRule.MinTilesBeforeTurn;
                        if (SectionCurrentRule.MaxTilesBeforeTurn > 0)
                            MaxTilesTurnRequired = SectionCurrentRule.MaxTilesBeforeTurn;

                        // A section without AllowedTiles changes only the turn limits and does not
                        // count as found, so the full block set is reloaded below and the boundary
                        // moves to the next section start.
                        if (SectionCurrentRule.AllowedTiles != null)
                        {
                            InitializeSectionBlockList(SectionCurrentRule.BlockList, SectionCurrentRule.AddTiles);
                            new_section_found = true;
                        }
                    }

                    // Records the start of the first later section in list order, not necessarily
                    // the nearest one; it stays -1 when no section lies ahead.
                    if (LevelSectionList[i].ValidForBlockID > NoOfTotalBlocks)
                    {
                        if (found_less_value == -1)
                        {
                            found_less_value = LevelSectionList[i].ValidForBlockID;
                        }
                    }

                }

                // Section returned to fault state... So LOAD THE ENTIRE OLD BLOCK SET!
                if (!new_section_found)
                {
                    // No section with tiles begins here, so the template's full block set comes
                    // back; the next check waits for that later start, or never happens if the
                    // start is -1.
                    InitializeSectionBlockList(BlockList, false);
                    SectionActiveUntilBlock = found_less_value;

                }
                else
                {
                    // Ends the current section early if another starts before it runs out: a
                    // section at 0 lasting 30, with another starting at 20, gives a boundary of
                    // 20.
                    for (int i = 0; i < LevelSectionList.Count; i++)
                    {
                        if (LevelSectionList[i].ValidForBlockID > NoOfTotalBlocks)
                        {
                            if (LevelSectionList[i].ValidForBlockID < SectionActiveUntilBlock)
                            {
                                SectionActiveUntilBlock = LevelSectionList[i].ValidForBlockID;
                            }
                        }
                    }
                }
            }

        }



        // Straight lane only cheat
        if (IsStraightLaneOnly)
        {
            // GET PLAIN BLOCKS
            ProbabilityBucket.Clear();
            // Straight-only mode: section handling above still runs, but no counters are touched
            // here. The draw needs at least one plain straight with positive weight in the current
            // setting.
            for (int i = 0; i < StraightPlainList[CurrentBlockSetting].Count; i++)
            {
                for (int weight_counter = 0; weight_counter < StraightPlainList[CurrentBlockSetting][i].Data.Weight; weight_counter++)
                {
                    ProbabilityBucket.Add(i);
                }

            }

            // Weights 3 and 1 give the bucket 0,0,0,1, so Random.Range(0, 4) picks the first block
            // three times in four.
            int random_bag_pos = UnityEngine.Random.Range(0, ProbabilityBucket.Count);
            int index_to_use = ProbabilityBucket[random_bag_pos];

            block_found = StraightPlainList[CurrentBlockSetting][index_to_use];
            LastBlock = block_found;
            return block_found;
        }


        // New Bit

        bool SendOutTransition = false;
        if (AskForTransitionInNextBlock)
        {
            SendOutTransition = true;
        }
        else if (TransitionInList.Count > 0 && IsSettingChangeNeeded())
        {
            // A setting change cancels any pending turn. A transition-out matching the current
            // setting is returned now, and a transition-in is flagged for the next call; with no
            // such transition-out, a transition-in is drawn at once.
            turn_needed = false;
            AskForTurnNextBlock = false;
            TransitionInList.Shuffle();
            foreach (BlockDataRuntime candidate in TransitionOutList)
            {
                if (CurrentBlockSetting == candidate.Data.BlockSetting)
                {
                    block_found = candidate;
                    LastObstacleBlock = block_found;
                    break;
                }
            }

            // Ack - Out not in current setting. Ask for TransIn

            if (block_found == null)
            {

                SendOutTransition = true;

            }
            else
            {
                AskForTransitionInNextBlock = true;
            }

        }

        if (SendOutTransition == true)
        {
            // Draws a transition-in, weighted, among those whose setting differs from the current
            // one; the pick switches CurrentBlockSetting and restarts the setting-change count.
            turn_needed = false;
            AskForTurnNextBlock = false;
            AskForTransitionInNextBlock = false;

            TransitionInList.Shuffle();
            TransitionInList.Shuffle();
            TransitionInList.Shuffle();

            ProbabilityBucket.Clear();
            for (int i = 0; i < TransitionInList.Count; i++)
            {
                BlockDataRuntime candidate = TransitionInList[i];
                if (CurrentBlockSetting != candidate.Data.BlockSetting)
                {
                    for (int weight_counter = 0; weight_counter < candidate.Data.Weight; weight_counter++)
                    {
                        ProbabilityBucket.Add(i);
                    }
                }
            }

            // If every transition-in shares the current setting, nothing is picked here, and
            // selection falls through to junctions and straights in the old setting.
            if (ProbabilityBucket.Count > 0)
            {
                int random_bag_pos = UnityEngine.Random.Range(0, ProbabilityBucket.Count);
                int index_to_use = ProbabilityBucket[random_bag_pos];

                block_found = TransitionInList[index_to_use];
                LastObstacleBlock = block_found;
                LastChangeSetting = 0;
                CurrentBlockSetting = block_found.Data.BlockSetting ;
            }

           

        }
        // New Bit

        if (AskForTurnNextBlock)
        {
            // A turn that failed on the last call is forced again, whatever IsTurnNeeded said.
            turn_needed = true;
        }
        // Junctions are tried only when nothing has been chosen yet; the first qualifying one
        // after Shuffle is used, and LastJunction restarts only if one qualified.
        if (block_found == null && NeedJunction() && JunctionList.ContainsKey(CurrentBlockSetting))
            {
            JunctionList[CurrentBlockSetting].Shuffle();

            foreach (BlockDataRuntime block in JunctionList[CurrentBlockSetting])
            {
                if (NoOfTotalBlocks >= block.Data.ActiveAfterNoBlocks &&
                    GetCurDifficultyLevel() >= block.Data.DifficultyLevel &&
                    NoOfTotalBlocks >= block.GameEarliestRespawn && 
                    NoOfConStraights >= block.Data.MinStraightBlocks)
                {
                    block_found = block;
                    break;
                }
            }
            if (block_found != null)
            {
                LastJunction = 0;
            }
            // Clearing turn_needed here means a failed junction search falls to the straights, not
            // to a turn.
            turn_needed = false;
        }



        // Without a turn list for this setting, a due turn falls to the straight draw, and
        // turn_needed stays set for the counter reset further down.
        if (turn_needed && TurnList.ContainsKey(CurrentBlockSetting))
        {
            TurnList[CurrentBlockSetting].Shuffle();
            foreach (BlockDataRuntime block in TurnList[CurrentBlockSetting])
            {
                if (NoOfTotalBlocks >= block.Data.ActiveAfterNoBlocks &&
				GetCurDifficultyLevel() >= block.Data.DifficultyLevel &&
				NoOfTotalBlocks >= block.GameEarliestRespawn &&
				 NoOfConStraights >= block.Data.MinStraightBlocks)
                {
              
                    // Allows at most two turns in a row in one direction: after two lefts
                    // NoOfConLeftTurn is 2, so only a right qualifies, and taking it zeroes the
                    // left count.
                    if ((block.Data.BlockType == BlockProperty.BlockType.LEFT && NoOfConLeftTurn < 2)  || 
                        (block.Data.BlockType == BlockProperty.BlockType.RIGHT  && NoOfConRightTurn < 2))
                    {
                        block_found = block;
                        switch (block.Data.BlockType)
                        {
                            case BlockProperty.BlockType.LEFT:
                                NoOfConLeftTurn++;
                                NoOfConRightTurn = 0;
                                

                                break;

                            case BlockProperty.BlockType.RIGHT:
                                NoOfConRightTurn++;
                                NoOfConLeftTurn = 0;
                                break;
                        }
                            break;
                    }
                }
            }
            // Counted on every turn attempt, in addition to the per-call increment at the end.
            LastJunction++;
            if (block_found == null)
            {
                // No turn qualified, so the plain straight fallback fills this block. Clearing
                // turn_needed keeps LastTurn rising, and the flag makes the next call retry the
                // turn.
                no_turn_needed = true;
                AskForTurnNextBlock = true;
                turn_needed = false;
            }
            else
            {
                AskForTurnNextBlock = false;
            }
        }
        else if (block_found == null)
        {
            // Lets try straight list
            // Standard shuffle not enough for this kind of data
            // Lets do a nice random bag WEIGHTED GIVER
            // First lets fill the jar based on our block weightints...
            StraightList[CurrentBlockSetting].Shuffle();
            // StraightList must hold the current setting, or the indexer throws. Eligible
            // straights enter the bucket by weight, and LastObstacleBlock is left out so a
            // straight is not repeated immediately.
            ProbabilityBucket.Clear();
            for (int i = 0; i < StraightList[CurrentBlockSetting].Count; i++)
            {
                BlockDataRuntime candidate = StraightList[CurrentBlockSetting][i];
                if (NoOfTotalBlocks >= candidate.Data.ActiveAfterNoBlocks &&
				 GetCurDifficultyLevel() >= candidate.Data.DifficultyLevel &&
                  NoOfTotalBlocks >= candidate.GameEarliestRespawn &&
				 NoOfConStraights >= candidate.Data.MinStraightBlocks &&
                    candidate != LastObstacleBlock)
                {
                    for (int weight_counter = 0; weight_counter < candidate.Data.Weight; weight_counter++)
                    {
                        ProbabilityBucket.Add(i);
                    }
                }
            }
            

            if (ProbabilityBucket.Count > 0)
            {
                int random_bag_pos = UnityEngine.Random.Range(0, ProbabilityBucket.Count);
                int index_to_use = ProbabilityBucket[random_bag_pos];
                if (StraightList[CurrentBlockSetting][index_to_use] != null)
                {
                    block_found = StraightList[CurrentBlockSetting][index_to_use];
					LastObstacleBlock = block_found;
					if (!block_found.IsPlainStraight())
					{
						// Records the group of the last non-plain straight picked here.
						LastGroupUsed = block_found.Data.Group;
					}
                }

            }
            // An empty bucket leads to the plain straight fallback below.
            if (block_found == null)
                no_turn_needed = true;
        }

        // Bugger All good HERE?
        if (block_found == null || no_turn_needed == true)
        {
            // Last resort - use the plain straight....
            ProbabilityBucket.Clear();
            // This also replaces the block when a turn search failed. It needs at least one plain
            // straight with positive weight in the current setting, otherwise the bucket is empty
            // and indexing it throws.
            for (int i = 0; i < StraightPlainList[CurrentBlockSetting].Count; i++)
            {
                for (int weight_counter = 0; weight_counter < StraightPlainList[CurrentBlockSetting][i].Data.Weight; weight_counter++)
                {
                    ProbabilityBucket.Add(i);
                }
            }

            int random_bag_pos = UnityEngine.Random.Range(0, ProbabilityBucket.Count);
            int index_to_use = ProbabilityBucket[random_bag_pos];
            block_found = StraightPlainList[CurrentBlockSetting][index_to_use];

        }



        // We're back here... Lets see what happens...
        LastBlock = block_found;

        // turn_needed survives only when a turn was due and no transition, junction or failed turn
        // search cleared it; in that case LastTurn and the straight-run counters restart.
        if (turn_needed)
        {
            LastTurn = 0;
            NoOfConStraights = 0;
			NoOfConNoTurnBlocks = 0;
        }
        else
        {
            LastTurn++;
        }


        
        

        // Only plain straights extend NoOfConStraights, the run that gates candidates by
        // MinStraightBlocks and allows setting changes.
        if (LastBlock.IsPlainStraight())
        {
            NoOfConStraights++;
        }
        else
        {
            NoOfConStraights = 0;
        }
		
		
        // Records this spawn and pushes back the earliest count at which the candidate filters
        // accept this block again; a MinBlocksBeforeRespawn of 0 lets it return on the very next
        // call.
        LastBlock.GameLastSpawnNo = NoOfTotalBlocks;
        // The block is held back from reuse for at least MinBlocksBeforeRespawn blocks and up to 10%
        // more: for 20, 20 or 21 blocks.
        LastBlock.GameEarliestRespawn = NoOfTotalBlocks + ((LastBlock.Data.MinBlocksBeforeRespawn==0)? 0 : UnityEngine.Random.Range(LastBlock.Data.MinBlocksBeforeRespawn,
                                                            LastBlock.Data.MinBlocksBeforeRespawn + UnityEngine.Mathf.RoundToInt(LastBlock.Data.MinBlocksBeforeRespawn/100f * 10)));

        LastBlock.GameNoTimesSpawned++;


        // The count advances only here, so the straight-only early return never moves it.
        NoOfTotalBlocks++;
        LastChangeSetting++;
        LastJunction++;
        return LastBlock;
    }


    //*******************************************************
    //		STATIC FUNCTIONS
    //*******************************************************

    public static BlockDataHolder LoadTemplateBlockDataFromResource(string path)
    {
        
     
        // Resources.Load gives null when the asset is missing, and the as cast gives null when the
        // asset is not a BlockDataHolder.
        BlockDataHolder block_list = Resources.Load(path, typeof(BlockDataHolder)) as BlockDataHolder;

        return block_list;
    }

    /// <summary>
    /// Name-keyed template cache shared by every manager and created on first lookup.
    /// </summary>
    static Dictionary<string, BlockDataHolder> BlockTemplateFileCache = null;
    public static BlockDataHolder LoadBlockTemplate(string name)
    {
        
        // Check the cache
        if (BlockTemplateFileCache == null)
        {
            BlockTemplateFileCache = new Dictionary<string, BlockDataHolder>();
        }

        BlockDataHolder load_list = null;
        // A cache hit returns the stored holder; a miss loads the holder from Resources.
        bool fetch_from_cache = BlockTemplateFileCache.TryGetValue(name, out load_list);
        if (!fetch_from_cache)
        {
            load_list = LoadTemplateBlockDataFromResource(name);
        }
        return load_list;
    }

    public BlockDataHolder GetDefaultBlockList()
    {
        return BlockLoadList;
    }

    public BlockDataRuntime GetBlockDataRuntimeByName(string name)
    {
        // Searches the whole template rather than the active section lists, matches the prefab
        // name case-insensitively and returns the first hit, or null.
        for (int i = 0; i < BlockList.Count; i++)
        { 
            if (BlockList[i] != null && BlockList[i].Data.PrefabObject.name.ToLower() == name.ToLower())
            {
                return BlockList[i];
            }
        }

        return null;

    }

    public static void DebugTest(string assetname)
    {
        // Builds a manager from a template name and draws 300 blocks, discarding them, to exercise
        // the selection logic.
        BlockLaneManager blm = new BlockLaneManager(assetname);
        // Populate the blocks
        if (blm.HasLoaded() == true)
        {
            for (int i = 0; i < 300; i++)
            {

                BlockDataRuntime block_found = blm.GetNextBlock();


            }
        }
    }

    public void SetBlockSetting(BlockData.eBlockSetting new_setting)
    {
        // Switches which per-setting lists the next draws use, without resetting LastChangeSetting
        // or any pending transition.
        CurrentBlockSetting = new_setting;
    }

}
