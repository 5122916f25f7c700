/// <summary>
/// Button codes are numbered from zero by order; IXTADOR_BUTTON_NONE is the default, and X_A is a
/// distinct value.
/// </summary>
public enum eIXTADORButtonEnum
{
	IXTADOR_BUTTON_NONE,
	IXTADOR_BUTTON_Y,
	IXTADOR_BUTTON_B,
	IXTADOR_BUTTON_A,
	IXTADOR_BUTTON_X,
	IXTADOR_BUTTON_START,
	IXTADOR_BUTTON_PAUSE,
	IXTADOR_BUTTON_L,
	IXTADOR_BUTTON_R,
	IXTADOR_BUTTON_X_A,
	IXTADOR_BUTTON_RS
}
