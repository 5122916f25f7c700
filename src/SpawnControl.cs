using UnityEngine;

/// <summary>
/// The alien spawn point: a scene object ahead of the player (WorldScripts sets its distance per
/// world) from which aliens are created through AlienManager, with the level's alien data for the
/// player's current block, and parented under the AlienManager so its broadcasts reach them.
/// During play the invaders are kept topped up to the level's AlienMaxNoInLevel, one per SpawnDelay;
/// after every FriendlyAlienRespawnCounter invaders, FriendlyAlienRespawnAmount friendlies follow.
/// Nothing is spawned while PauseSpawning is set.
/// </summary>
public class SpawnControl : MonoBehaviour
{
	/// <summary>
	/// Set by the tutorial to hold spawning; cleared again at each level start.
	/// </summary>
	public static bool PauseSpawning = false;

	/// <summary>
	/// Seconds between two spawns during play.
	/// </summary>
	public float SpawnDelay = 1.0f;

	private static SpawnControl Instance = null;

	// Unity never leaves a serialized spawn data field empty; this stands for one with its defaults.
	private static BlockCreatureSpawnData DefaultSpawnData = new BlockCreatureSpawnData();

	private float NextSpawnTime = 0.0f;
	private int InvadersSinceFriendly = 0;
	private int FriendliesToSpawn = 0;

	void Awake()
	{
		Instance = this;
	}

	public static SpawnControl I()
	{
		return Instance;
	}

	/// <summary>
	/// Restarts the counters and spawns the level's starting aliens, spread evenly from the player
	/// (this object's parent) up to the spawn point.
	/// </summary>
	public void SetupLevelStart(int no_aliens)
	{
		PauseSpawning = false;
		InvadersSinceFriendly = 0;
		FriendliesToSpawn = 0;
		NextSpawnTime = Time.time + SpawnDelay;

		Vector3 start = (transform.parent != null) ? transform.parent.position : transform.position;
		for (int i = 0; i < no_aliens; i++)
		{
			SpawnAlien(false, Vector3.Lerp(start, transform.position, (i + 1.0f) / no_aliens));
		}
	}

	void Update()
	{
		if (PauseSpawning || TheGame.GameState != TheGame.eGameState.STATE_PLAY || Time.time < NextSpawnTime)
		{
			return;
		}
		NextSpawnTime = Time.time + SpawnDelay;

		if (FriendliesToSpawn > 0)
		{
			FriendliesToSpawn--;
			SpawnAlien(true, transform.position);
		}
		else if (AlienManager.I().GetNoInvaderAliens() < SpawnData().AlienMaxNoInLevel)
		{
			SpawnAlien(false, transform.position);
		}
	}

	BlockCreatureSpawnData SpawnData()
	{
		return AlienManager.I().CurrentCreatureSpawnData ?? DefaultSpawnData;
	}

	/// <summary>
	/// Every FriendlyAlienRespawnCounter invaders spawned, the starting ones too, queue
	/// FriendlyAlienRespawnAmount friendlies.
	/// </summary>
	void SpawnAlien(bool friendly, Vector3 position)
	{
		// CreateAlien gives null when the block's alien list has none of the wanted kind.
		GameObject alien = AlienManager.I().CreateAlien((long)BlockIdentifier.CurrentBlockID, friendly);
		if (alien != null)
		{
			alien.transform.position = position;
			alien.transform.rotation = transform.rotation;
			alien.transform.parent = AlienManager.I().transform;

			if (!friendly && ++InvadersSinceFriendly >= SpawnData().FriendlyAlienRespawnCounter)
			{
				InvadersSinceFriendly = 0;
				FriendliesToSpawn += SpawnData().FriendlyAlienRespawnAmount;
			}
		}
	}
}
