/// <summary>
/// States from detected through reacting to done; AIO_NONE, value zero, is the default.
/// </summary>
public enum AIObjectStateEnum
{
	AIO_NONE,
	AIO_DETECTED,
	AIO_REACTING,
	AIO_DONE
}
