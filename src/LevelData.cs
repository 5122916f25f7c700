/*
 * Holds one level's settings as a ScriptableObject asset: display text, start prefab, alien
 * counts, item spawn spacing, three star targets, floor material, money reward and block data.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelData : ScriptableObject
    {
        /// <summary>
        /// Visuals:
        /// </summary>
        public int LevelNumber;

        public string LevelName = string.Empty;

        public string LevelWorld = string.Empty;

        public string LevelDescription = string.Empty;

        public string LevelStartPrefab = string.Empty;

        /// <summary>
        /// Gameplay:
        /// </summary>
        public int StartWithNoAliens = 5;

        /// <summary>
        /// Gameplay:
        /// </summary>
        public int ItemGameSpawnEveryTileMin = 50;

        /// <summary>
        /// Gameplay:
        /// </summary>
        public int ItemGameSpawnEveryTileMax = 60;

        public int MinAliens;

        /// <summary>
        /// Each star level has its own pair of targets, an alien count and a time, stored as
        /// separate fields for stars 1 to 3.
        /// </summary>
        public int CaughtAliensForStar1;
        public int TimeToFinishByForStar1;

        public int CaughtAliensForStar2;
        public int TimeToFinishByForStar2;

        public int CaughtAliensForStar3;
        public int TimeToFinishByForStar3;

        public Material FloorPlaneMaterial = null;

        public int MoneyReward;

        public BlockDataHolder BlockLevelData = null;

        /// <summary>
        /// NonSerialized, so CurrentPlayerStars and ConsecutiveAttempts live only at runtime and
        /// are not saved with the asset.
        /// </summary>
        [NonSerialized]
        public int CurrentPlayerStars = 0;

        [NonSerialized]
        public int ConsecutiveAttempts = 0;
    }
