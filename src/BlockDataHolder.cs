/*
 * Asset holding the block list, section list, default aliens, obstacle data and spawn counts, and
 * answering which section and alien set apply at a given block number.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockDataHolder : ScriptableObject {
	
	public List<BlockData> blockdata_list;
	
	public List<AlienLevelData> default_alien_list;

    public List<BlockDataSection> sectiondata_list;

    public ObstacleLevelData obstacle_data;

    public BlockCreatureSpawnData CreatureSpawnData;

	public int MinTilesBeforeTurn = 25;
	public int MaxTilesBeforeTurn = 35;
	
	public BlockDataHolder(List<BlockData> data_list) 
    {
		blockdata_list = data_list;
	}

    /// <summary>
    /// A section only overrides the alien list when it has at least one entry; otherwise
    /// default_alien_list is used. The spawn data returned is the holder's own in both branches,
    /// never the section's.
    /// </summary>
    public void GetAlienDataForBlockID(long blockno, out List<AlienLevelData> alien_list, out BlockCreatureSpawnData creaturespawndata)
    {
        BlockDataSection sec = GetSectionForBlockID(blockno);
        if (sec != null && sec.AliensForSection != null && sec.AliensForSection.Count > 0)
        {
            creaturespawndata = CreatureSpawnData;
            alien_list = sec.AliensForSection;
        }
        else
        {
            alien_list = default_alien_list;
            creaturespawndata = CreatureSpawnData;
        }
    }

    public BlockDataSection GetSectionForBlockID(long blockno)
    {
        if (sectiondata_list != null && sectiondata_list.Count > 0)
        {
            int section_id = -1;
            //check if we found a sectiondata for this block_id
            for (int i = 0; i < sectiondata_list.Count; i++)
            {
                // A section covers ValidForBlockID up to but excluding ValidForBlockID +
                // ValidForNoBlocks, e.g. 10 and 5 cover blocks 10 to 14; its start block matches
                // even when ValidForNoBlocks is 0. With overlapping sections the last matching
                // entry wins.
                if (sectiondata_list[i].ValidForBlockID == blockno ||
                    (blockno >= sectiondata_list[i].ValidForBlockID && blockno < (sectiondata_list[i].ValidForBlockID + sectiondata_list[i].ValidForNoBlocks)))
                {
                    section_id = i;
                }
            }

            if (section_id != -1)
            {
                return sectiondata_list[section_id];
            }
        }

        return null;
    }

    public ObstacleLevelData GetObstacleData()
    {
        return obstacle_data;
    }
}
