/// <summary>
/// Level phases in the order intro, play, outro; LEVEL_NONE is zero, the default.
/// </summary>
public enum eLevelState
{
	LEVEL_NONE,
	LEVEL_INTRO,
	LEVEL_PLAY,
	LEVEL_OUTRO
}
