/*
 * Builds the lanes of path blocks for a level and keeps them generating. The component stores
 * itself in a static field during Awake, and other code reaches it through I(). PrepareLevel
 * creates the first lane from the current level's start prefab and runs its generator ahead of
 * play. Update then drives every lane, running Process and ProcessSecondary on alternate frames.
 * Index 0 of PathGenerators is the default lane: most queries and queue edits go to it, new lanes
 * are built from it, and MakeDefaultPath swaps another lane into that slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelGenerator : MonoBehaviour {

    public string                   DefaultLevel;
    public GameObject               BatteryObject;
    public GameObject               InGameMessageObject;
    public Material                 DefaultFloorPlaneMaterial;
    public GameObject               FloorPlane;
    /// <summary>
    /// Set in Awake, so if several instances exist, the last one to wake is the one I() returns.
    /// </summary>
    public static LevelGenerator    LevelGeneratorInstance;
    public List<PathBlockGenerator> PathGenerators;
    /// <summary>
    /// Frame counter whose parity picks the pass in Update: 0 runs Process, 1 runs
    /// ProcessSecondary, 2 runs Process again. Resetting it to 0 makes the next frame a Process
    /// frame.
    /// </summary>
    public long UpdatedIterator;

    public static LevelGenerator I() {
        return LevelGeneratorInstance;
    }

    void Awake () {
        PathGenerators = new List<PathBlockGenerator>();
        LevelGeneratorInstance = this;
        this.useGUILayout = false;
    }

    /// <summary>
    /// Waits one second of game time, then switches the game into the play state.
    /// </summary>
    IEnumerator StallStartupFor2Seconds() {
        yield return new WaitForSeconds(1.0f);
        TheGame.GameState = TheGame.eGameState.STATE_PLAY;

        yield break;
    }

    public void PrepareLevel() {
        // Needs a scene object named "PathGenerator"; each lane becomes its child.
        var pathgenobject = GameObject.Find("PathGenerator");

        var pathobject = new GameObject();
        pathobject.name = "Lane";

        pathobject.transform.parent = pathgenobject.transform;

        var BlockStartPrefab = WorldManager.CurrentLevel.LevelStartPrefab;
        GameObject start_block_o = (GameObject)Resources.Load(BlockStartPrefab, typeof(GameObject));

        var start_obj = (GameObject)GameObject.Instantiate(start_block_o);
        start_obj.name = "StartBlock";
        start_obj.transform.parent = pathobject.transform;

        // Levels that set no floor material fall back to the inspector default.
        if (WorldManager.CurrentLevel.FloorPlaneMaterial == null) {
            FloorPlane.renderer.sharedMaterial = DefaultFloorPlaneMaterial;
        } else {
            FloorPlane.renderer.sharedMaterial = WorldManager.CurrentLevel.FloorPlaneMaterial;
        }

        UpdatedIterator = 0; //force update to false

        var pathGenerator = new PathBlockGenerator(start_obj, pathobject, WorldManager.CurrentLevel.BlockLevelData, -1, 15, 20, false);

        PathGenerators.Add(pathGenerator);

        // Pre-runs the new lane for five rounds before play. Queued items are spawned only on the
        // last round (rounds == 4). Iterating over a ToArray copy means lanes added or removed
        // during Process don't break the enumeration.
        for (int rounds = 0; rounds < 5; ++rounds) {
            foreach (PathBlockGenerator path in PathGenerators.ToArray()) {
                if (path != null) {
                    path.Process();
                    if (rounds == 4) {
                        path.SpawnAllQueuedItems();

                    }
                }
            }
        }
    }

    void Start () {
        // Holds the game out of play until something sets another state.
        TheGame.GameState = TheGame.eGameState.STATE_NONE;
    }
	
    void Update() {
        if (UpdatedIterator % 2 == 0) {
            foreach (PathBlockGenerator path in PathGenerators.ToArray()) {
                path.Process();
            }
        } else {
            foreach (PathBlockGenerator path in PathGenerators.ToArray()) {
                path.ProcessSecondary();
            }
        }
        UpdatedIterator++;
    }

    public PathBlockGenerator RegisterNewPath(GameObject start_object, BlockData.eBlockSetting blocksetting) {
        GameObject PathGenerator1 = GameObject.Find("PathGenerator").gameObject;
        GameObject pathobject = new GameObject();
        pathobject.name = "Lane";

        pathobject.transform.parent = PathGenerator1.transform;
        // Lanes start with a queue length of 7, or 10 in the lava and ice worlds; the name match
        // ignores case.
        int InitQueueLength = 7;
        if (WorldManager.CurrentWorld.WorldName.ToLower() == "lava" || WorldManager.CurrentWorld.WorldName.ToLower() == "ice") {
            InitQueueLength = 10;
        }
        // The new lane is built from the default lane, so PrepareLevel must already have run.
        PathBlockGenerator path = new PathBlockGenerator(PathGenerators[0], start_object, pathobject, InitQueueLength, blocksetting);
        PathGenerators.Add(path);
        return path;
    }

    public void RemovePath(PathBlockGenerator path) {
        int index = PathGenerators.IndexOf(path);
        // A lane that isn't registered is ignored. A registered lane is suspended before its
        // objects are destroyed.
        if (index >= 0) {
            PathGenerators.RemoveAt(index);
            path.Suspend();
            path.DestroyAll();
            path = null;
        }
    }

    public void MakeDefaultPath (PathBlockGenerator path) {
        int index = PathGenerators.IndexOf(path);
        // Example: with lanes [A,B,C], passing C removes it to give [A,B], destroys A, drops it to
        // give [B], then inserts C to give [C,B] and resumes C. If the path is already the
        // default, nothing changes.
        if (index  != 0) {
            PathGenerators.RemoveAt(index);
            PathBlockGenerator def_path = PathGenerators[0];
            def_path.DestroyAll();
            def_path = null;
            PathGenerators.RemoveAt(0);
            PathGenerators.Insert(0, path);
            path.Resume();
        }
    }

    public void Reset() {
        // Destroys every lane's objects immediately, then empties the list.
        for (int path_idx = 0; path_idx < PathGenerators.Count; ++path_idx) {
            PathGenerators[path_idx].DestroyAllImmediately();
            PathGenerators[path_idx] = null;
        }
        PathGenerators.Clear();
    }

    void OnDestroy() {
        for (int path_idx = 0; path_idx < PathGenerators.Count; ++path_idx) {
            PathGenerators[path_idx].DestroyAllImmediately();
            PathGenerators[path_idx] = null;
        }
        PathGenerators.Clear();
    }

    public void GetAlienLevelDataForBlockNo(long BlockID, out List<AlienLevelData> alien_list, out BlockCreatureSpawnData creature_spawn_data) {
        PathGenerators[0].GetBlockDataHolder().GetAlienDataForBlockID(BlockID, out alien_list, out creature_spawn_data);

    }

    public ObstacleLevelData GetObstacleLevelData() {
        return PathGenerators[0].GetBlockDataHolder().GetObstacleData();
    }

    public void RemoveLast5Objects() {
        PathGenerators[0].RemoveLast5Objects();
    }

    public void RemoveLast5Objects(int path_no) {
        PathGenerators[path_no].RemoveLast5Objects();
    }

    public void SetStraightTilesOnlyMode(int path_no, bool active) {
        PathGenerators[path_no].SetStraightOnlyMode(active, true);
    }

    public void SetBlockDataDefaultPath(BlockDataHolder new_block_data) {
        PathGenerators[0].SetBlockTemplate(new_block_data);
    }

    /// <summary>
    /// Applies tutorial straight-only mode to every lane; the returned value is 0.
    /// </summary>
    public int SetStraightTilesOnlyModeForTutorial(bool active) {
        int ret = 0;
        for (int path_no = 0; path_no < PathGenerators.Count; ++path_no) {
            PathGenerators[path_no].SetStraightOnlyModeTutorial(active);
        }

        return ret;
    }

    public int GetNoPathGenerators() {
        return PathGenerators.Count;
    }

    public int SetStraightTilesOnlyMode(bool active) {
        int ret = 0;
        for (int path_no = 0; path_no < PathGenerators.Count; ++path_no) {
            // Only the default lane has its last five objects removed and gets true as the second
            // argument. The return value is that lane's RemoveLast5Objects result, or 0 when there
            // are no lanes.
            if (path_no == 0) {
                ret = PathGenerators[path_no].RemoveLast5Objects();
                PathGenerators[path_no].SetStraightOnlyMode(active, true);
            } else {
                PathGenerators[path_no].SetStraightOnlyMode(active, false);
            }
        }
        return ret;
    }

    public void ClearDefaultPathQueue() {
        PathGenerators[0].ClearQueue();
    }

    public void AddBlockToDefaultQueue(string block_name) {
        PathGenerators[0].AddManualBlockByPrefabName(block_name);
    }

    public void SetGeneratorQueueLength(int l) {
        // Changes the queue length of the default lane only.
        PathGenerators[0].SetQueueLength(l);
    }

    public void SetDefaultGeneratorQueueLength() {
        PathGenerators[0].SetDefaultQueueLength();
    }
}
