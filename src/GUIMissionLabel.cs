using UnityEngine;

/// <summary>
/// A helper class that enapusulates the data to control the mission labels in the GUI panels
/// </summary>
public class GUIMissionLabel {
    /// <summary>
    /// Pairs a mission with the timer that controls how long its label shows.
    /// </summary>
    public MiniMissionBase MiniMission;
    public float ShowTimer;
}
