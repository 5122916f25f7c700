/*
 * Serializable range of block numbers with its own tile list, aliens and turn spacing; BlockList
 * and the editor fields are not serialized.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BlockDataSection {
	
	public int SectionID;
	
	public int ValidForBlockID;
	public int ValidForNoBlocks;
	
	
	public bool AddTiles;
	public List<BlockData> AllowedTiles;
	
	public List<AlienLevelData> AliensForSection;
    public BlockCreatureSpawnData CreatureSpawnData;

	public int MinTilesBeforeTurn = -1;
	public int MaxTilesBeforeTurn = -1;

	public string Comment = string.Empty;
	[System.NonSerialized]
	public List<BlockDataRuntime> BlockList;

    [System.NonSerialized]
    public bool TempEditorUnfold = true;
    [System.NonSerialized]
    public Vector2 TempEditorScroll = Vector2.zero;

    /// <summary>
    /// Clears and then drops BlockList so it is null again until something rebuilds it.
    /// </summary>
    public void Reset(){
		if (BlockList != null){
			BlockList.Clear();
			BlockList = null;
		}
	}
}
