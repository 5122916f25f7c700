/*
 * Wraps a BlockData with per-run spawn bookkeeping and classifies its block type.
 */
using UnityEngine;

public class BlockDataRuntime 
{
    public int AdditionalPathID = -1;
	public BlockData Data;
	public int GameLastSpawnNo = 0;	
	public int GameNoTimesSpawned = 0;	
	public int GameEarliestRespawn = 0;
		
    public BlockDataRuntime(BlockData _data) {
        Data = _data;
    }

    /// <summary>
    /// Only LEFT and RIGHT count as turns; IsPlainStraight is true for STRAIGHT alone.
    /// </summary>
    public bool IsTurn() {
        switch(Data.BlockType) {
		case BlockProperty.BlockType.LEFT:
		case BlockProperty.BlockType.RIGHT:
			return true;
		}
		return false;
	}
	
	public bool IsPlainStraight() {
		switch(Data.BlockType) {
		case BlockProperty.BlockType.STRAIGHT:
			return true;
		}
		return false;
	}


}
