/*
 * Serializable description of one track block prefab with its selection weight, type, difficulty
 * and placement limits; the editor helper fills name and type from the prefab's BlockProperty.
 */
using UnityEngine;


[System.Serializable]
public class BlockData {
	
	public int BlockID;
	public int Weight = 10;
	
	public GameObject PrefabObject;
	
	public BlockProperty.BlockType BlockType;
	public string BlockName;
    public string BlockDescription;

	public float DifficultyLevel = 0;
	public int ActiveAfterNoBlocks = 0;
    public int Group = -1;
    public int NoPaths = 1;

    //-------------------setting
    public enum eBlockSetting
    {
        DEFAULT = 0,
        SECTION_1 = 1,
        SECTION_2 = 2,
        SECTION_3 = 3,
        SECTION_4 = 4,
        SECTION_5 = 5,
    }
	public eBlockSetting BlockSetting = eBlockSetting.DEFAULT;

    public int MinStraightBlocks = 0;
    public int MinBlocksBeforeRespawn = 0;

	/// <summary>
	/// Instantiates a throwaway copy so its BlockProperty can be read, prefers that BlockName
	/// unless it is empty, falls back to the prefab's name, and destroys the copy at once.
	/// </summary>
	public void EditorInitFromPrefabObject(){
		GameObject go = Object.Instantiate(PrefabObject) as GameObject;
		if (go != null){
			BlockProperty bp = go.GetComponent<BlockProperty>() as BlockProperty;
			if (bp.BlockName == string.Empty){
                BlockName = PrefabObject.name;
			}else{
				BlockName = bp.BlockName;
			}
			
			BlockType = bp.TheBlockType;
			
			Object.DestroyImmediate(go);
		}
	}

}
