/*
 * Checks track generation in two ways. One runs Forest level 4 without aliens and reads the placed
 * tiles from the scene after LevelKit steps. The other calls BlockLaneManager.GetNextBlock
 * directly, on the level's block data or on a hand-built set of straights. Tiles are compared by
 * BlockID, by type and by node positions: a chain is joined where one tile's end node meets the
 * next one's start node within 0.01.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

/// Track generation (LevelGenerator, PathBlockGenerator, BlockLaneManager, ObjectRecycler).
public class TrackTests : GameTest
{
	/// <summary>
	/// NoAliens runs first, then any extra setup, both inside StartLevel's setup, before
	/// SpawnControl is disabled.
	/// </summary>
	static void Start(System.Action setup = null)
	{
		LevelKit.StartLevel("Forest", 4, () => { LevelSetupTests.NoAliens(); setup?.Invoke(); });
		SpawnControl.I().enabled = false;
	}

	/// <summary>
	/// Gives the world position of a named node under the tile's Mesh/Model; if the node is
	/// missing, Find returns null and .position throws.
	/// </summary>
	static Vector3 Node(BlockProperty tile, string node)
	{
		return tile.transform.Find("Mesh/Model/" + node).position;
	}

	[Fact]
	public void TilesOfTheLevelSetAreChainedEndToStartAndRecycledBehindTheRunner()
	{
		Start();
		List<BlockProperty> tiles = LevelKit.Tiles();
		Assert.True(tiles.Count >= 10);
		HashSet<string> set = new HashSet<string>();
		foreach (BlockData bd in WorldManager.CurrentLevel.BlockLevelData.blockdata_list) set.Add(bd.BlockName);
		// The first tile joins the StartBlock, which is found as a sibling under the tiles'
		// parent.
		Assert.True((Node(tiles[0], "start_node") - Node(LevelKit.Tiles()[0].transform.parent.Find("StartBlock").GetComponent<BlockProperty>(), "end_node")).magnitude < 0.01f);
		for (int i = 0; i + 1 < tiles.Count; i++)
		{
			Assert.Contains(tiles[i].BlockName, set);
			Assert.Equal(i, tiles[i].BlockID);
			Assert.Same(tiles[i + 1], tiles[i].GetNextBlock());
			Assert.True((Node(tiles[i + 1], "start_node") - Node(tiles[i], "end_node")).magnitude < 0.01f);
			// The level's opening section: plain straights only.
			if (i < 10) Assert.Equal(BlockProperty.BlockType.STRAIGHT, tiles[i].TheBlockType);
		}

		LevelKit.Step(200);
		float current = BlockIdentifier.CurrentBlockID;
		// After 200 frames tiles have been added ahead and dropped behind. The oldest kept tile is
		// at most 6 behind the runner, so at current 12 the first tile has ID 6 or more.
		Assert.True(current >= 8);
		List<BlockProperty> now = LevelKit.Tiles();
		Assert.True(now[now.Count - 1].BlockID > tiles[tiles.Count - 1].BlockID);
		Assert.True(now[0].BlockID >= current - 6);
		Assert.True(GameObject.Find("Lane").transform.childCount <= 20);
		// The tiles left behind went back to the pool, parked and inactive, and come out again.
		int parked = 0;
		foreach (Transform t in ObjectRecycler.Instance.RecycleNodeTransform) if (t.name.StartsWith("Block") && !t.gameObject.activeSelf) parked++;
		Assert.True(parked > 0);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TurnsKeepTheirSpacingNeverThreeOneWayAndJunctionsKeepClearOfTurns()
	{
		Boot();
		WorldManager.SetCurrentWorld("Forest");
		WorldManager.LoadLevel(4);
		new GameObject("Recycler").AddComponent<ObjectRecycler>();
		BlockDataHolder data = WorldManager.CurrentLevel.BlockLevelData;
		BlockLaneManager lane = new BlockLaneManager(data);
		List<BlockProperty.BlockType> types = new List<BlockProperty.BlockType>();
		for (int i = 0; i < 3000; i++) types.Add(lane.GetNextBlock().Data.BlockType);

		int lastTurn = -1, lastJunction = -1, turns = 0;
		List<BlockProperty.BlockType> turnDirs = new List<BlockProperty.BlockType>();
		for (int i = 0; i < types.Count; i++)
		{
			BlockProperty.BlockType t = types[i];
			if (i < 10) Assert.Equal(BlockProperty.BlockType.STRAIGHT, t);
			if (t == BlockProperty.BlockType.STRAIGHT_OBSTACLE) Assert.True(i >= 10);
			if (t == BlockProperty.BlockType.LEFT || t == BlockProperty.BlockType.RIGHT)
			{
				// The gap must exceed MinTilesBeforeTurn: if that were 5, a turn at 20 would allow
				// the next turn at 26 at the earliest.
				if (lastTurn >= 0) Assert.True(i - lastTurn > data.MinTilesBeforeTurn, "turn gap " + (i - lastTurn));
				lastTurn = i;
				turns++;
				turnDirs.Add(t);
			}
			if (t == BlockProperty.BlockType.JUNCTION)
			{
				// Junctions come no earlier than draw 20, and at least 8 draws after the latest
				// turn.
				Assert.True(i >= 20);
				if (lastTurn >= 0) Assert.True(i - lastTurn >= 8, "junction after turn " + (i - lastTurn));
				lastJunction = i;
			}
		}
		// This sets a floor on the turn count: with MaxTilesBeforeTurn 10 it is 3000 / 30 = 100,
		// so more than 100 turns are needed.
		Assert.True(turns > types.Count / (data.MaxTilesBeforeTurn + 20));
		Assert.Contains(BlockProperty.BlockType.JUNCTION, types);
		// No three turns in a row go the same way.
		for (int i = 2; i < turnDirs.Count; i++)
			Assert.False(turnDirs[i] == turnDirs[i - 1] && turnDirs[i] == turnDirs[i - 2]);
		Assert.Contains(BlockProperty.BlockType.LEFT, turnDirs);
		Assert.Contains(BlockProperty.BlockType.RIGHT, turnDirs);
	}

	/// A lane of plain straights S0, S1 ... (IDs 1, 2 ...) with the given weights and respawn gaps.
	static BlockLaneManager Straights(int[] weights, int[] gaps)
	{
		// The recycler exists before the lane manager is built, and each straight gets ID i + 1.
		new GameObject("Recycler").AddComponent<ObjectRecycler>();
		List<BlockData> list = new List<BlockData>();
		for (int i = 0; i < weights.Length; i++)
			list.Add(new BlockData { BlockID = i + 1, Weight = weights[i], MinBlocksBeforeRespawn = gaps[i], BlockType = BlockProperty.BlockType.STRAIGHT, BlockName = "S" + i,
				PrefabObject = Host.AddPrefab("Kit/S" + i, Scenes.MakeTile("S" + i, BlockProperty.BlockType.STRAIGHT)) });
		return new BlockLaneManager(new BlockDataHolder(list) { sectiondata_list = new List<BlockDataSection>() });
	}

	[Fact]
	public void TilesAreDrawnByWeightAndWeightZeroNeverComes()
	{
		// new int[4] gives every straight a respawn gap of 0.
		BlockLaneManager lane = Straights(new[] { 3, 1, 1, 0 }, new int[4]);
		int[] count = new int[4];
		int last = -1;
		for (int i = 0; i < 6000; i++)
		{
			int id = lane.GetNextBlock().Data.BlockID - 1;
			Assert.NotEqual(last, id);   // the straight just placed sits out the next draw
			count[last = id]++;
		}
		Assert.Equal(0, count[3]);
		// Weights 3:1:1 with no repeat: the heavy tile comes 1.5 times as often as each light one.
		Assert.InRange(count[0] / (float)count[1], 1.35f, 1.65f);
		Assert.InRange(count[1] / (float)count[2], 0.85f, 1.15f);
	}

	[Fact]
	public void ATileWithARespawnGapSitsOutAtLeastThatManyDraws()
	{
		BlockLaneManager lane = Straights(new[] { 1, 1, 1 }, new[] { 20, 0, 0 });
		int last = -100, seen = 0;
		for (int i = 0; i < 600; i++)
		{
			if (lane.GetNextBlock().Data.BlockID != 1) continue;
			// For example, if S0 is drawn at 5 it may come back at 25 at the earliest.
			Assert.True(i - last >= 20, "drawn again after " + (i - last));
			last = i;
			seen++;
		}
		Assert.True(seen > 10);
	}

	[Fact]
	public void StraightOnlyModeTrimsTheLaneAndPlacesOnlyPlainStraights()
	{
		Start();
		LevelKit.Step(20);
		// The pickup ship and the path straightener call this; the lane is cut back to its middle tile.
		int next = LevelGenerator.I().SetStraightTilesOnlyMode(true);
		List<BlockProperty> kept = LevelKit.Tiles();
		Assert.Equal(next, kept[kept.Count - 1].BlockID + 1);
		LevelKit.Step(60);
		List<BlockProperty> tiles = LevelKit.Tiles();
		Assert.True(tiles[tiles.Count - 1].BlockID >= next + 5);
		for (int i = 0; i < tiles.Count; i++)
		{
			if (tiles[i].BlockID >= next) Assert.Equal(BlockProperty.BlockType.STRAIGHT, tiles[i].TheBlockType);
			if (i > 0) Assert.Equal(tiles[i - 1].BlockID + 1, tiles[i].BlockID);
		}

		// The tutorial's form keeps what is queued: a junction asked for still comes, then straights.
		LevelGenerator.I().SetStraightTilesOnlyMode(false);
		LevelGenerator.I().ClearDefaultPathQueue();
		LevelGenerator.I().AddBlockToDefaultQueue("Forest_Junction");
		LevelGenerator.I().SetStraightTilesOnlyModeForTutorial(true);
		long from = LevelKit.Tiles()[LevelKit.Tiles().Count - 1].BlockID + 1;
		// Steps up to 200 frames until the main lane reaches from + 4, so the five tiles from the
		// cut point on are checked.
		for (int i = 0; i < 200 && LevelKit.Tiles()[LevelKit.Tiles().Count - 1].BlockID < from + 4; i++) LevelKit.Step(1);
		// Only tiles under the main lane's parent count, which leaves out any side lane the
		// junction opens.
		List<BlockProperty> after = LevelKit.Tiles().FindAll(t => t.BlockID >= from && t.transform.parent == tiles[0].transform.parent);
		Assert.Equal(BlockProperty.BlockType.JUNCTION, after[0].TheBlockType);
		Assert.All(after.GetRange(1, after.Count - 1), t => Assert.Equal(BlockProperty.BlockType.STRAIGHT, t.TheBlockType));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AJunctionOpensASideLaneThatItsTriggerMakesTheDefault()
	{
		Start();
		LevelGenerator.I().ClearDefaultPathQueue();
		LevelGenerator.I().AddBlockToDefaultQueue("Forest_Junction");
		BlockProperty junction = null;
		for (int i = 0; i < 400 && junction == null; i++)
		{
			LevelKit.Step(1);
			junction = LevelKit.Tiles().Find(t => t.TheBlockType == BlockProperty.BlockType.JUNCTION);
		}
		Assert.NotNull(junction);
		Assert.Equal(2, LevelGenerator.I().GetNoPathGenerators());
		PathBlockGenerator side = junction.AdditionalPath;
		Assert.Same(side, LevelGenerator.I().PathGenerators[1]);
		LevelKit.Step(10);
		// The side lane starts at the junction's end_node1 and builds its opening run while suspended.
		List<BlockProperty> all = LevelKit.Tiles();
		BlockProperty first = all.Find(t => t.transform.parent != junction.transform.parent
			&& (Node(t, "start_node") - Node(junction, "end_node1")).magnitude < 0.01f);
		Assert.NotNull(first);

		// Touching the junction's KeepAddPath trigger drops the main lane. The side lane becomes
		// the only generator, at index 0, and the junction is marked picked.
		LevelKit.Touch("OnTriggerEnter", LevelKit.Part(junction.gameObject, "KeepAddPath"));
		Assert.Equal(1, LevelGenerator.I().GetNoPathGenerators());
		Assert.Same(side, LevelGenerator.I().PathGenerators[0]);
		Assert.True(junction.PathPicked);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PickupsArePlacedOnSpawnPointsAtTheLevelsInterval()
	{
		// The pickup interval is set to 2 to 3 tiles inside setup, before the level starts.
		Start(() => { WorldManager.CurrentLevel.ItemGameSpawnEveryTileMin = 2; WorldManager.CurrentLevel.ItemGameSpawnEveryTileMax = 3; });
		LevelKit.Step(60);
		Object[] pickups = Object.FindObjectsOfType(typeof(ItemInGamePickup));
		Assert.True(pickups.Length >= 3);
		List<long> ids = new List<long>();
		foreach (ItemInGamePickup p in pickups)
		{
			BlockProperty tile = p.transform.parent.GetComponent<BlockProperty>();
			Assert.NotNull(tile);
			Assert.Equal(BlockProperty.LAYER_PICKUPS, p.gameObject.layer);
			Assert.False(string.IsNullOrEmpty(p.Item.ItemPowerUpClassName));
			bool onPoint = false;
			foreach (Transform sp in tile.transform.Find("ItemSpawnPoints"))
				onPoint |= (sp.position + Vector3.up * 3f - p.transform.position).magnitude < 0.01f;
			Assert.True(onPoint);
			ids.Add(tile.BlockID);
		}
		ids.Sort();
		// Sorted tile IDs must differ by at least 2, the interval's minimum, so no tile holds two
		// pickups and no two pickups sit on adjacent tiles.
		for (int i = 1; i < ids.Count; i++) Assert.True(ids[i] - ids[i - 1] >= 2);
		Assert.Empty(Host.Errors);
	}
}
