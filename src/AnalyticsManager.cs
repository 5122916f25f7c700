/*
 * Gathers analytics entry points as static methods taking event names, parameter dictionaries,
 * level results and store actions. Each body is empty, so calls return straight away, and the key,
 * dictionary and started flag hold no state that these methods change.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager
{
    private const string FlurryAPIKEY = "YOUR_FLURRY_API_KEY";

    private static Dictionary<string, string> ParameterKeys;

    static bool HasStarted = false;

    public static void StartSession() { }

    public static void LogEvent(string event_to_log, bool is_timed) { }

    public static void LogEventWithParameters(string event_to_log, Dictionary<string, string> parameters, bool is_timed) { }

    public static void EndTimedEvent(string event_name) { }

    public static void EndTimedEvent(string event_name, Dictionary<string, string> parameters) { }

    public static void ClearParameters() { }

    public static void SetupLevelData() { }

    public static void SetupStoreData(string item_name, string item_hash, string action, string action_value, bool isinapp) { }

    public static void LevelLogStart() { }

    public static void LevelEndOld() { }

    public static void LevelLog(int level_money, float level_time, string challenges, int aliens_caught, string powerup) { }

    public static void StoreAction(string item_name, string item_hash, string action, string action_value, bool isinapp) { }
}
