/// <summary>
/// Alien states; ALIEN_NONE is zero, so default-initialised fields read as none.
/// </summary>
public enum eAlienObjectState
{
	ALIEN_NONE,
	ALIEN_ACTIVE,
	ALIEN_CAUGHT,
	ALIEN_STUNNED
}
