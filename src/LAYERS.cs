/// <summary>
/// Physics layer numbers, as in BlockProperty's LAYER_* constants: the player's character
/// colliders are on layer 8 (LAYER_AVATAR).
/// </summary>
public enum LAYERS
{
	PLAYER = 8,
	CHARACTER = 8
}
