using UnityEngine;
using System.Collections;

/// <summary>
/// Shows short texts (scores, multipliers, bonuses) as labels under this object: each one appears
/// at the given position, waits its delay, then moves and fades out over its time and is
/// destroyed.
/// </summary>
public class UIFloatingMessageManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the last manager to wake is the one I() returns.
	/// </summary>
	private static UIFloatingMessageManager Instance;

	/// <summary>
	/// Label copied for each message; without one a plain label is made.
	/// </summary>
	public UILabel LabelPrefab;

	/// <summary>
	/// Time and move of the messages that do not give their own.
	/// </summary>
	public float DefaultTime = 1.0f;
	public Vector3 DefaultMove = new Vector3(0.0f, 0.2f, 0.0f);

	public static UIFloatingMessageManager I()
	{
		return Instance;
	}

	void Awake()
	{
		Instance = this;
	}

	public void DisplayFloatingMessage(string text, Vector3 position, Color color)
	{
		DisplayFloatingMessage(text, position, color, 0.0f, DefaultTime);
	}

	public void DisplayFloatingMessage(string text, Vector3 position, Color color, float delay, float time)
	{
		DisplayFloatingMessage(text, delay, time, position, DefaultMove, Quaternion.identity, Vector3.zero, color, UIWidget.Pivot.Center);
	}

	public void DisplayFloatingMessage(string text, Vector3 position, Quaternion rotation, Vector3 grow, Color color, UIWidget.Pivot pivot)
	{
		DisplayFloatingMessage(text, 0.0f, DefaultTime, position, DefaultMove, rotation, grow, color, pivot);
	}

	/// <summary>
	/// move is the whole way the label goes in world space over its time; grow is the share of the
	/// label's own scale added by the end, so (1, 1, 0) doubles its width and height.
	/// </summary>
	public void DisplayFloatingMessage(string text, float delay, float time, Vector3 position, Vector3 move,
		Quaternion rotation, Vector3 grow, Color color, UIWidget.Pivot pivot)
	{
		UILabel label;
		if (LabelPrefab != null)
		{
			label = ((GameObject)Instantiate(LabelPrefab.gameObject)).GetComponent<UILabel>();
		}
		else
		{
			label = new GameObject("FloatingMessage").AddComponent<UILabel>();
		}

		label.transform.parent = transform;
		label.transform.position = position;
		label.transform.rotation = rotation;
		label.text = text;
		label.color = color;
		label.pivot = pivot;
		label.gameObject.SetActive(true);

		StartCoroutine(FloatMessage(label, delay, time, move, grow, color.a));
	}

	private IEnumerator FloatMessage(UILabel label, float delay, float time, Vector3 move, Vector3 grow, float start_alpha)
	{
		Transform label_transform = label.transform;
		Vector3 start_position = label_transform.position;
		Vector3 start_scale = label_transform.localScale;

		if (delay > 0.0f)
		{
			yield return new WaitForSeconds(delay);
		}

		for (float elapsed = 0.0f; elapsed < time; elapsed += Time.deltaTime)
		{
			// The label may have gone with its scene.
			if (label == null)
				yield break;

			float done = elapsed / time;
			label_transform.position = start_position + move * done;
			label_transform.localScale = Vector3.Scale(start_scale, Vector3.one + grow * done);
			label.alpha = start_alpha * (1.0f - done);
			yield return null;
		}

		if (label != null)
		{
			Destroy(label.gameObject);
		}
	}
}
