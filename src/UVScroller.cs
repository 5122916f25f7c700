using UnityEngine;

/// <summary>
/// Scrolls the texture of this object's material by ScrollSpeed (UV units a second), so a
/// still plane looks as if it moves; switched off where a world wants it still.
/// </summary>
public class UVScroller : MonoBehaviour
{
	public Vector2 ScrollSpeed = new Vector2(0.0f, 0.5f);

	void Update()
	{
		Vector2 offset = renderer.material.mainTextureOffset + ScrollSpeed * Time.deltaTime;
		// Kept within 0..1; the texture repeats, so this looks the same and never loses precision.
		offset.x = Mathf.Repeat(offset.x, 1.0f);
		offset.y = Mathf.Repeat(offset.y, 1.0f);
		renderer.material.mainTextureOffset = offset;
	}
}
