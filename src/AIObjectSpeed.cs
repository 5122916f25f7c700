/// <summary>
/// Movement speed modes; AIS_NONE is zero, so unset fields read as none.
/// </summary>
public enum AIObjectSpeed
{
	AIS_NONE,
	AIS_DEFAULT,
	AIS_SPRINT,
	AIS_SLOW,
	AIS_ESCAPE,
	AIS_PLAYER
}
