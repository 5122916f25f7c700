/*
 * Pools GameObjects per prefab name so they are reused instead of created and destroyed.
 * Definitions come from the inspector's InitialList at Start or from SetPrefab at run time; both
 * feed PreloadList, which a coroutine drains by topping each definition up to PreFill inactive
 * copies under RecycleNode. Spawn hands out a free item, or creates one, and tracks it by instance
 * ID. Despawn returns it at once or queues it for LateRecycler when a delay is given. Awake must
 * run before any static wrapper is called, since they all go through Instance.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
	
public class ObjectRecycler : MonoBehaviour 
{
    public float NextRecyclerTime = 0;
    public ObjectRecyclePrefabDef[] InitialList;
	public static ObjectRecycler Instance = null;

    /// <summary>
    /// Keyed by prefab name. SetupPrefab ignores a name that is already present, while
    /// InitObjectListPrefab uses Add, which throws on a duplicate name.
    /// </summary>
    Dictionary<string, ObjectRecyclePrefabDef> RecycleDictionary = null;
    /// <summary>
    /// Items currently handed out, keyed by GameObject.GetInstanceID, so DespawnObject can find the
    /// item from the bare GameObject.
    /// </summary>
    Dictionary<int, ObjectRecycleItem> RecycleObjectsInUseList = null;
    /// <summary>
    /// Only preloaded items are added here. DespawnObject uses it to tell a pooled object that is
    /// not in use, which it leaves alone, from an untracked object, which it destroys.
    /// </summary>
    Dictionary<int, ObjectRecycleItem> RecycleObjectsTotalList = null;

    /// <summary>
    /// Items despawned with a delay. Each keeps its deadline in DespawnTime until LateRecycler
    /// returns it to the pool.
    /// </summary>
    List<ObjectRecycleItem> RecycleDelayedDespawn = null;
    /// <summary>
    /// Definitions waiting to be preloaded; PreloadAsync moves them into PreLoadArray.
    /// </summary>
    List<ObjectRecyclePrefabDef> PreloadList = null;

    /// <summary>
    /// Non-null while a preload coroutine runs, which keeps PreloadAsync from starting a second
    /// one. The coroutine resets it to null when it ends.
    /// </summary>
    ObjectRecyclePrefabDef[] PreLoadArray = null;

    public static bool IsLoading = false;

    /// <summary>
    /// Guards LateRecycler so Update starts at most one pass at a time.
    /// </summary>
    bool IsLateRecycling = false;

    GameObject RecycleNode = null;
    /// <summary>
    /// Parent of every inactive pooled object. Update's debug count of available objects is this
    /// node's child count.
    /// </summary>
    public Transform RecycleNodeTransform = null;

    public bool DebugMode = false;
    /// <summary>
    /// Debug counters, refreshed by Update only when DebugMode is set. The total is the in-use
    /// count plus the direct children of RecycleNode.
    /// </summary>
    public int DebugTotalObjects = 0;
    public int DebugObjectsAvailable = 0;
    public int DebugObjectsUsed = 0;
    public int DebugTotalNullObjects = 0;

    /// <summary>
    /// Creates one inactive copy parented under RecycleNode and counts it as free in NoFreeObjects.
    /// The caller must add the returned item to ObjectList itself.
    /// </summary>
    ObjectRecycleItem InstantiateFromPrefab(ObjectRecyclePrefabDef objPrefab)
    {
        GameObject thePrefab = objPrefab.PrefabObject;
        GameObject theGO = Instantiate(thePrefab) as GameObject;
        theGO.SetActiveRecursively(false);
        theGO.transform.parent = RecycleNodeTransform;
        ObjectRecycleItem objItem = new ObjectRecycleItem();
        objItem.TheObject = theGO;
        objItem.Used = false;
        objItem.ObjectPrefabDef = objPrefab;
        objPrefab.NoFreeObjects++;
        return objItem;
    }

    /// <summary>
    /// Moves the pending definitions into PreLoadArray and starts the coroutine. While an earlier
    /// batch is still running, nothing happens here; the pending list is kept, and Update calls
    /// this again on later frames.
    /// </summary>
    public void PreloadAsync()
    {
        if (PreLoadArray == null)
        {
            PreLoadArray = PreloadList.ToArray();
            PreloadList.Clear();
            StartCoroutine("PreloadInitialAsync", PreLoadArray);
        }
    }

    /// <summary>
    /// Instantiates copies until each definition holds PreFill free objects. For example, PreFill
    /// 10 with 3 already free creates 7. The clock is realtimeSinceStartup, so the 0.2 s budget per
    /// frame holds even when Time.timeScale is 0.
    /// </summary>
    IEnumerator PreloadInitialAsync(ObjectRecyclePrefabDef[] prefab_list_to_preload)
    {
        IsLoading = true;
        float TimerStop = Time.realtimeSinceStartup;
        int no_done = 0;

        foreach (ObjectRecyclePrefabDef dic_value in prefab_list_to_preload)
        {
            IsLoading = true;
            // Counting starts from the free count rather than ObjectList.Count, so copies already
            // in use do not reduce how many are created.
            int c = dic_value.NoFreeObjects;
            
            while (c < dic_value.PreFill)
            {
                no_done++;
                ObjectRecycleItem obj = InstantiateFromPrefab(dic_value);
                dic_value.ObjectList.Add(obj);
                RecycleObjectsTotalList.Add(obj.TheObject.GetInstanceID(), obj);
                // Yields once a batch has run for more than 0.2 seconds, then restarts the timer,
                // so a long preload is spread over several frames.
                if (Time.realtimeSinceStartup - TimerStop > 0.2f)
                {
                    yield return null;
                    TimerStop = Time.realtimeSinceStartup;
                }
                c++;
            }
        }

        prefab_list_to_preload = null;
        // Clearing the array lets PreloadAsync start the next batch that Update finds in
        // PreloadList.
        PreLoadArray = null;

        IsLoading = false;
    }
        
	/// <summary>
	/// Registers a prefab under prefab_name, or under the prefab's own name when prefab_name is
	/// empty. A null prefab or an already registered name is ignored, so the first prefill and max
	/// given for a name stay in effect. Copies appear only when PreloadAsync next runs.
	/// </summary>
	void SetupPrefab(GameObject prefab,string prefab_name, int prefill, int max) 
	{
        if (prefab == null)
        {
            return;
        }
        string use_prefab_name = prefab_name == string.Empty ? prefab.name : prefab_name;
        if(RecycleDictionary.ContainsKey(use_prefab_name))
        {
            return;
        }
        ObjectRecyclePrefabDef newPrefab = new ObjectRecyclePrefabDef();    
        newPrefab.PrefabName = use_prefab_name;
        newPrefab.PrefabObject = prefab;
        newPrefab.ObjectList = new List<ObjectRecycleItem>();
        newPrefab.PreFill = prefill;
        newPrefab.MaxCache = max;
        
        RecycleDictionary.Add(use_prefab_name, newPrefab);

        PreloadList.Add(newPrefab);
	}

    /// <summary>
    /// Returns an active pooled instance for the name, or null when the name is unknown, the cap
    /// check fails, no free item is found, or the item's object has been destroyed. A MaxCache of
    /// -1 disables the cap check.
    /// </summary>
    GameObject SpawnObject(string name, bool allowed_to_span_new) 
    {
        allowed_to_span_new = true;
        if (RecycleDictionary.ContainsKey(name))
        {
            ObjectRecyclePrefabDef objPrefab = RecycleDictionary[name];
            if (objPrefab.MaxCache == -1 || objPrefab.NoObjects < objPrefab.MaxCache - 1)
            {
                ObjectRecycleItem rItem = null;
                // With no free copy, a new one is created. InstantiateFromPrefab counts it as
                // free, and the decrement below balances that.
                if (objPrefab.NoFreeObjects == 0)
                {
                    if (allowed_to_span_new == false)
                    {
                        return null;
                    }

                    rItem = InstantiateFromPrefab(objPrefab);
                    objPrefab.ObjectList.Add(rItem);
                }

                if (rItem == null)
                {
                    // Linear scan for the first item not marked Used.
                    foreach (ObjectRecycleItem objItem in objPrefab.ObjectList)
                    {
                        if (objItem.Used == false)
                        {
                            rItem = objItem;
                            break;
                        }
                    }

                    if (rItem == null)
                    {
                        return null;
                    }
                }

                rItem.Used = true;
                objPrefab.NoFreeObjects--;

                if (rItem.TheObject != null)
                {
                    // Detaching from RecycleNode puts the object at the scene root; the parent
                    // setter keeps its world position.
                    rItem.TheObject.transform.parent = null;
                    rItem.TheObject.SetActiveRecursively(true);
                    RecycleObjectsInUseList.Add(rItem.TheObject.GetInstanceID(), rItem);
                    return rItem.TheObject;
                }
                else
                {
                    // The pooled object was destroyed elsewhere, so its item is dropped from the
                    // pool. NoFreeObjects has already been decremented for it.
                    rItem.TheObject = null;
                    objPrefab.ObjectList.Remove(rItem);
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Puts an item back into the pool. It marks the item free, deactivates it, counts it in
    /// NoFreeObjects and removes it from the in-use dictionary. With deparent false, the object
    /// stays under its current parent while inactive.
    /// </summary>
    void DespawnFromRecycleObject(ObjectRecycleItem MyItem, bool deparent)
    {
        MyItem.Used = false;
        if (deparent)
        {
            MyItem.TheObject.transform.parent = RecycleNodeTransform;
        }
        MyItem.TheObject.SetActiveRecursively(false);
        MyItem.ObjectPrefabDef.NoFreeObjects++;
        RecycleObjectsInUseList.Remove(MyItem.TheObject.GetInstanceID());
    }

    /// <summary>
    /// Before anything else, notifies TriggerDefer for the colliders found on the object and its
    /// children, and flushes their TriggerDefer events. An in-use object with a positive delay is
    /// moved under RecycleNode and queued; it stays active and stays in the in-use dictionary. With
    /// no delay it returns to the pool at once. An object the recycler never tracked is destroyed,
    /// with the delay passed to Destroy.
    /// </summary>
    void DespawnObject(GameObject obj, bool deparent,float despawntime)
    {
        if (obj != null)
        {
            Utils.Apply(obj.GetComponents<Collider>(), delegate(Collider c) { TriggerDefer.BroadcastOnColliderDisabled(c); });
            Utils.Apply(obj.GetComponentsInChildren<Collider>(), delegate(Collider c) { TriggerDefer.BroadcastOnColliderDisabled(c); });
            Utils.Apply(obj.GetComponents<TriggerDefer>(), delegate(TriggerDefer t) { t.FlushEvents(); });
            Utils.Apply(obj.GetComponentsInChildren<TriggerDefer>(), delegate(TriggerDefer t) { t.FlushEvents(); });
        }
        else
        {
            return;
        }
        int id = obj.GetInstanceID();
        if (RecycleObjectsInUseList.ContainsKey(id))
        {
            ObjectRecycleItem TargetObj = RecycleObjectsInUseList[id];
            if (despawntime > 0.0f)
            {
                // The deadline is in real time, the same clock LateRecycler compares against. The
                // deparent flag is not kept, because LateRecycler always reparents.
                TargetObj.DespawnTime = Time.realtimeSinceStartup + despawntime;
                TargetObj.TheObject.transform.parent = RecycleNodeTransform;
                RecycleDelayedDespawn.Add(TargetObj);
                return;
            }
            else
            {
                DespawnFromRecycleObject(TargetObj, deparent);
            }
        }
        else if (!RecycleObjectsTotalList.ContainsKey(id))
        {
            Destroy(obj,despawntime);
        }
        
    }

    /// <summary>
    /// Creates RecycleNode and every collection, then sets Instance. This has to happen before
    /// Start's InitObjectListPrefab and before any static call.
    /// </summary>
    void Awake() 
    {
        useGUILayout = false;
        RecycleNode = new GameObject();
        RecycleNode.name = "RecycleNode";
        RecycleNodeTransform = RecycleNode.transform;
        RecycleDictionary = new Dictionary<string,ObjectRecyclePrefabDef>();
        RecycleObjectsInUseList = new Dictionary<int, ObjectRecycleItem>();
        RecycleDelayedDespawn = new List<ObjectRecycleItem>();
        RecycleObjectsTotalList = new Dictionary<int, ObjectRecycleItem>();
        PreloadList = new List<ObjectRecyclePrefabDef>();
        ObjectRecycler.Instance = this;
    
    }

    /// <summary>
    /// Registers the inspector definitions, then starts preloading them straight away rather than
    /// waiting for Update.
    /// </summary>
    void Start()
    {
        InitObjectListPrefab();
        this.PreloadAsync();
    }

    /// <summary>
    /// Gives each inspector definition a fresh list and a zero free count, then registers it and
    /// queues it for preloading. Dictionary.Add throws if a PrefabName is already registered,
    /// including a repeat within InitialList.
    /// </summary>
    public void InitObjectListPrefab()
    {
        foreach (ObjectRecyclePrefabDef def in InitialList)
        {
            def.ObjectList = new List<ObjectRecycleItem>();
            def.NoFreeObjects = 0;
            RecycleDictionary.Add(def.PrefabName, def);
            this.PreloadList.Add(def);
        }
    }

    /// <summary>
    /// Walks a snapshot of the delayed list, so removing items mid-pass does not disturb the loop,
    /// and despawns each item whose deadline has passed. Each despawn yields twice, so returning n
    /// due items takes about 2n frames. Items not yet due are checked again on a later pass.
    /// </summary>
    IEnumerator LateRecycler()
    {
        if (!IsLateRecycling)
        {
            IsLateRecycling = true;
            ObjectRecycleItem[] testlist = RecycleDelayedDespawn.ToArray();
            foreach (ObjectRecycleItem item in testlist)
            {
                if (Time.realtimeSinceStartup > item.DespawnTime)
                {
                    DespawnFromRecycleObject(item, true);
                    yield return null;
                    RecycleDelayedDespawn.Remove(item);
                    yield return null;
                }
            }
            IsLateRecycling = false;
        }
    }

    /// <summary>
    /// Does nothing while the game is paused, so preloading and delayed despawns wait until play
    /// resumes. Otherwise it refreshes the debug counts, starts any pending preload, and starts a
    /// LateRecycler pass when none is running.
    /// </summary>
    void Update()
    {
        if (TheGame.GameState != TheGame.eGameState.STATE_PAUSED)
        {
            if (this.DebugMode)
            {
                DebugObjectsAvailable = RecycleNodeTransform.GetChildCount();
                DebugObjectsUsed = RecycleObjectsInUseList.Count;
                DebugTotalObjects = DebugObjectsUsed + DebugObjectsAvailable;
                DebugTotalNullObjects = DebugCountDeadObjectsInUsedList();
            }
            if (PreloadList.Count > 0)
            {
                PreloadAsync();
            }
            if (RecycleDelayedDespawn != null && RecycleDelayedDespawn.Count > 0 && IsLateRecycling == false)
            {
                StartCoroutine("LateRecycler");
            }
        }
    }

    /// <summary>
    /// Counts in-use entries whose GameObject has been destroyed; Unity's overloaded == makes a
    /// destroyed object compare equal to null.
    /// </summary>
    private int DebugCountDeadObjectsInUsedList()
    {
        int no = 0;
        foreach (var obj in RecycleObjectsInUseList.Values)
        {
            if (obj.TheObject == null)
            {
                no++;
            }
        }
        return no;
    }

    /// <summary>
    /// Destroys every pooled object and empties all tracking collections. Definitions named in
    /// InitialList keep their PrefabObject, while the others lose it. Every definition is left with
    /// a null ObjectList, so InitObjectListPrefab or SetupPrefab must rebuild a definition's list
    /// before it is used again.
    /// </summary>
    public void CleanUp()
    {
        Dictionary<string,ObjectRecyclePrefabDef> KeepList = new Dictionary<string, ObjectRecyclePrefabDef>();
        foreach (ObjectRecyclePrefabDef prefab in InitialList)
        {
            if (!KeepList.ContainsKey(prefab.PrefabName))
            {
                KeepList.Add(prefab.PrefabName, prefab);
            }
        }
        foreach (ObjectRecyclePrefabDef dicvalue in RecycleDictionary.Values)
        {
            foreach (ObjectRecycleItem listitem in dicvalue.ObjectList)
            {
                if (listitem.TheObject != null)
                {
                    DestroyImmediate(listitem.TheObject);
                }
                listitem.ObjectPrefabDef = null;
            }
            dicvalue.ObjectList.Clear();
            dicvalue.ObjectList = null;
            if (!KeepList.ContainsKey(dicvalue.PrefabName))
            {
                dicvalue.PrefabObject = null;
            }
            System.GC.Collect();
        }
        RecycleDictionary.Clear();
        RecycleObjectsInUseList.Clear();
        foreach (ObjectRecycleItem item in RecycleDelayedDespawn)
        {
            if (item.TheObject != null)
            {
                DestroyImmediate(item.TheObject);
            }

            item.ObjectPrefabDef = null;
        }
        RecycleObjectsTotalList.Clear();
        RecycleDelayedDespawn.Clear();

        System.GC.Collect();
        // Unloads assets left without references once the prefab references above have been
        // cleared.
        Resources.UnloadUnusedAssets();
    }

    void OnDestroy()
    {
        CleanUp();
        // GameObject.Find returns only an active object, and it returns the first one named
        // RecycleNode.
        GameObject recnode = GameObject.Find("RecycleNode");
        if (recnode != null)
        {
            Destroy(recnode);
        }
    }

    /// <summary>
    /// Registers the prefab under its own name. max defaults to -1, which means no cap.
    /// </summary>
    public static void SetPrefab(GameObject Prefab, int prefill, int max = -1)
    {
        ObjectRecycler.Instance.SetupPrefab(Prefab, string.Empty, prefill, max);
    }

    /// <summary>
    /// Returns null for a name that was never registered.
    /// </summary>
    public static GameObject Spawn(string name, bool allow_new_init)
    {
        return ObjectRecycler.Instance.SpawnObject(name, allow_new_init);
    }

    /// <summary>
    /// The Despawn overloads differ only in deparent and delay. A delayed despawn always reparents
    /// to RecycleNode, whatever deparent says.
    /// </summary>
    public static void Despawn(GameObject obj)
    {
        ObjectRecycler.Instance.DespawnObject(obj, true, 0.0f);
    }

    public static void Despawn(GameObject obj, bool deparent)
    {
        ObjectRecycler.Instance.DespawnObject(obj, deparent, 0.0f);
    }

    public static void Despawn(GameObject obj, float DespawnTime)
    {
        ObjectRecycler.Instance.DespawnObject(obj, true, DespawnTime);
    }

    /// <summary>
    /// The answer comes from the registered names alone.
    /// </summary>
    public static bool ContainsPrefab(GameObject prefab,string name)
    {
        if (ObjectRecycler.Instance.RecycleDictionary.ContainsKey(name))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts definitions, not objects: those still queued plus those in the running batch. For
    /// example, 3 queued and 4 in progress gives 7. A result of 0 means preloading has finished.
    /// </summary>
    public static int GetPreloadCount()
    {
        int asyncNo = 0;
        if (ObjectRecycler.Instance.PreLoadArray != null)
        {
            asyncNo = ObjectRecycler.Instance.PreLoadArray.Length;
        }
        return ObjectRecycler.Instance.PreloadList.Count + asyncNo;
    }

}
