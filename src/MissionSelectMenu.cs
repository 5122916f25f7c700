/*
 * Builds a 5-by-3 grid of mission labels for PlanetInfo's world, picking a normal, locked or
 * tutorial prefab for each slot and giving each label its mission number and saved rating;
 * ClearMissionLabels removes them so a later Start or OnEnable can rebuild the grid.
 */
using UnityEngine;
using static Utils;

public class MissionSelectMenu : MonoBehaviour {

	public GameObject MissionLabelPrefab;
	public GameObject MissionLabelLockedPrefab;
	public GameObject MissionLabelTutorial;
	public Vector3 LabelStartPos;
	public SelectPlanet PlanetInfo;

	// the number of levels to show tutorial backgrounds
	public int TutorialLevelUpTo = 3;

	void DisplayLevelsForWorld(string world_name)
	{
		// The guard keeps the OnEnable and Start calls from stacking a second grid on the first.
		if (transform.GetChildCount() == 0)
		{
			int[] level_ratings = PlayerProfile.I().LoadRatingsForWorld(world_name);
			// Level 1 is unlocked before the status array is read; both arrays are indexed up to
			// entry 15, one per slot of the 5 × 3 grid.
			PlayerProfile.I().UnlockLevel(world_name, 1);
			bool[] level_status = PlayerProfile.I().LoadWorldLevelStatus(world_name);
			int current_mission = 1;
			for (int y=0; y<3; ++y)
			{
				for (int x=0; x<5; ++x)
				{
					GameObject label_prefab = MissionLabelPrefab;
					if (!level_status[current_mission -1])
					{
						label_prefab = MissionLabelLockedPrefab;
					}

					// The tutorial prefab overrides the locked one for missions 1 to
					// TutorialLevelUpTo, which is 3 by default.
					if (MissionLabelTutorial != null && current_mission <= TutorialLevelUpTo)
					{
						label_prefab = MissionLabelTutorial;
					}

					GameObject new_label = (GameObject)Instantiate(label_prefab);
					new_label.transform.parent = transform;
					// Columns are 2.5 apart and rows 3 apart going down, so x = 4, y = 2 lands at
					// LabelStartPos + (10, -6, 0).
					new_label.transform.localPosition = new Vector3(LabelStartPos.x + 2.5f * x, LabelStartPos.y - 3.0f * y,LabelStartPos.z);
					MissionLabelScript mls = new_label.GetComponent<MissionLabelScript>();
					if (mls != null)
					{
						mls.SetLabel(current_mission,level_ratings[current_mission-1],world_name);
						// The mission number advances only when the label carries a
						// MissionLabelScript.
						++current_mission;
					}
				}
			}
		}
	}

	public void ClearMissionLabels()
	{
		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		DisplayLevelsForWorld(PlanetInfo.WorldName);
	}

	void OnEnable()
	{
		DisplayLevelsForWorld(PlanetInfo.WorldName);
	}

	// Update is called once per frame
	void Update () {
	}
}
