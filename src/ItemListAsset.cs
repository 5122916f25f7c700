/*
 * ScriptableObject asset holding the item list that ItemBaseManager loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemListAsset : ScriptableObject
{
	public List<ItemBase> ItemList;
}
