using UnityEngine;

/// <summary>
/// The ship that comes to pick the player up once the level's aliens are caught. While it is out
/// the track is kept straight and no power-up can start. Touching it ends the level as passed; a
/// ship left waiting for ShipStayTime flies off and comes back ShipReturnTime later.
/// </summary>
public class LevelPickupSpaceshipManager : MonoBehaviour
{
	/// <summary>
	/// The ship shown while it is out.
	/// </summary>
	public GameObject ShipObject;

	/// <summary>
	/// Seconds of play the ship waits to be caught.
	/// </summary>
	public float ShipStayTime = 10.0f;

	/// <summary>
	/// Seconds of play until a missed ship comes back.
	/// </summary>
	public float ShipReturnTime = 10.0f;

	private static LevelPickupSpaceshipManager Instance = null;

	private bool ShipActive = false;
	private float DespawnTime = 0.0f;
	private float ReturnTime = 0.0f;

	void Awake()
	{
		Instance = this;
		ResetLevel();
	}

	public static LevelPickupSpaceshipManager I()
	{
		return Instance;
	}

	public bool IsSpaceShipActive()
	{
		return ShipActive;
	}

	public void SpawnShip()
	{
		ShipActive = true;
		DespawnTime = Time.time + ShipStayTime;
		ReturnTime = 0.0f;
		LevelGenerator.I().SetStraightTilesOnlyMode(true);
		if (ShipObject != null)
		{
			ShipObject.SetActive(true);
		}
	}

	void HideShip()
	{
		ShipActive = false;
		if (ShipObject != null)
		{
			ShipObject.SetActive(false);
		}
	}

	void Update()
	{
		if (TheGame.GameState != TheGame.eGameState.STATE_PLAY)
		{
			return;
		}

		if (ShipActive && Time.time >= DespawnTime)
		{
			HideShip();
			// Straight-only mode stays on while Path Finder (the gadget slot) still runs.
			PowerUp gadget = PowerUpManager.I().GetPowerUpObject(2);
			if (!(gadget is PowerUpPathStraigthener) || !gadget.IsActive)
				LevelGenerator.I().SetStraightTilesOnlyMode(false);
			ReturnTime = Time.time + ShipReturnTime;
			MiniMissionManager.EventShipDespawn();
		}
		else if (!ShipActive && ReturnTime != 0.0f && Time.time >= ReturnTime)
		{
			SpawnShip();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (ShipActive && TheGame.GameState == TheGame.eGameState.STATE_PLAY && other.gameObject.layer == (int)LAYERS.PLAYER)
		{
			HideShip();
			// The challenges count only during play, so they hear of the pickup before the level
			// is finished.
			MiniMissionManager.EventShipPickup();
			TheGameBehaviour.I().FinishLevel();
		}
	}

	/// <summary>
	/// Sent to the level objects at each level set-up.
	/// </summary>
	void ResetLevel()
	{
		HideShip();
		ReturnTime = 0.0f;
	}
}
