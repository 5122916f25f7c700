/*
 * Scrolls its object up and down between its starting height and y = 965 until the first touch or
 * mouse press, which freezes it until the object is enabled again.
 */
using UnityEngine;

public class ScrollLoadingPanel : MonoBehaviour {

	private Vector3 StartPosition;
	public float SpeedY = 80.0f;
	private float Direction = 1.0f;
	private bool HasTouched = false;

	void Awake()
	{
		// Captured in Awake so every Init, run from both Start and OnEnable, resets to the same
		// point.
		StartPosition = transform.localPosition;
	}

	// Use this for initialization
	void Start ()
	{
		Init();
	}

	void OnEnable()
	{
		Init();
	}

	void Init()
	{
		transform.localPosition = StartPosition;
		Direction = 1.0f;
		HasTouched = false;
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.touchCount > 0 || Input.GetMouseButton(0))
		{
			HasTouched = true;
		}

		Vector3 local_pos = transform.localPosition;
		// Direction flips only after a bound is crossed, so the panel can pass it by one frame's
		// step, 80 × deltaTime or about 1.3 at 60 fps.
		if (local_pos.y > 965.0f && Direction == 1.0f)
		{
			Direction = -1.0f;
		}

		if (local_pos.y < StartPosition.y && Direction == -1.0f)
		{
			Direction = 1.0f;
		}

		if (!HasTouched)
		{
			local_pos.y += SpeedY * Time.deltaTime * Direction;
			transform.localPosition = local_pos;
		}
	}
}
