/// <summary>
/// One high-score entry; a default instance has a null Name and zero Distance.
/// </summary>
public struct HighScoreUser
{
	public float Distance;
	public string Name;
}
