using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectRecyclePrefabDef
{
    public string PrefabName = null;
    public GameObject PrefabObject;
    public List<ObjectRecycleItem> ObjectList;

    // in case of pre-fills ( or old code btw)
    public int PreFill = 0;

    // Max number of cache'd
    public int MaxCache;

    // Option to auto no of free objects
    public int NoFreeObjects = 0;

    /// <summary>
    /// Counts the live list, so ObjectList must be set before this is read.
    /// </summary>
    public int NoObjects { get { return ObjectList.Count; } }
}


/// <summary>
/// One pooled instance. It links back to its pool definition and records whether it is in use and
/// when it despawns.
/// </summary>
public class ObjectRecycleItem
{
    public GameObject TheObject;
    public ObjectRecyclePrefabDef ObjectPrefabDef;
    public bool Used;
    public float DespawnTime = 0f;
}
