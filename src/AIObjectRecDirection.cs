/// <summary>
/// Three lateral directions plus AID_NONE, which is value zero and so the default.
/// </summary>
public enum AIObjectRecDirection
{
	AID_NONE,
	AID_LEFT,
	AID_CENTRE,
	AID_RIGHT
}
