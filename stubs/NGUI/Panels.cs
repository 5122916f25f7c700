// Stand-in for NGUI's panels and layout components (not the real NGUI): own code written from the
// game's calls. Positions are really moved; nothing is drawn.
using UnityEngine;

/// <summary>Group of widgets with a clip rectangle (centre x, y, width, height).</summary>
public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;

	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	void Start() { Refresh(); }

	/// <summary>Marks every widget under the panel as changed.</summary>
	public void Refresh()
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) w.MarkAsChanged();
	}
}

/// <summary>Scales the UI so that its height in pixels (the screen's, or manualHeight) spans 2 world units.</summary>
public class UIRoot : MonoBehaviour
{
	public bool automatic = true;
	public int manualHeight = 800;

	void Update()
	{
		float height = automatic ? Screen.height : manualHeight;
		if (height <= 0f) return;
		float s = 2f / height;
		if (transform.localScale != new Vector3(s, s, s)) transform.localScale = new Vector3(s, s, s);
	}
}

/// <summary>Keeps its object on one side or corner of the camera that draws its layer.</summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public Side side = Side.Center;

	void Update()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		if (uiCamera == null) return;
		float x = 0.5f, y = 0.5f;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = 0f;
		if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = 1f;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = 0f;
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = 1f;
		Vector3 p = uiCamera.ViewportToWorldPoint(new Vector3(x, y, 0f));
		p.z = transform.position.z;
		transform.position = p;
	}
}

/// <summary>
/// Lays out its active children in cells, row by row (Horizontal) or column by column (Vertical),
/// maxPerLine to a line (0: one line), keeping each child's z.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		int a = 0, b = 0;
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!c.gameObject.active) continue;
			float z = c.localPosition.z;
			c.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * a, -cellHeight * b, z)
				: new Vector3(cellWidth * b, -cellHeight * a, z);
			if (++a >= maxPerLine && maxPerLine > 0) { a = 0; b++; }
		}
	}
}

/// <summary>
/// Scrollable panel. Dragging is not simulated: ResetPosition brings the panel back to where it
/// started (position and clip), and the momentum fields only keep what the game sets.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
	public Vector3 scale = new Vector3(1f, 0f, 0f);
	public float momentumAmount = 35f;
	public Vector3 currentMomentum = Vector3.zero;

	UIPanel mPanel;
	bool mStarted;
	Vector3 mStartPos;
	Vector4 mStartClip;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	void Start() { Remember(); }

	void Remember()
	{
		if (mStarted) return;
		mStarted = true;
		mStartPos = transform.localPosition;
		if (panel != null) mStartClip = panel.clipRange;
	}

	public void ResetPosition()
	{
		Remember();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		transform.localPosition = mStartPos;
		if (panel != null) panel.clipRange = mStartClip;
		currentMomentum = Vector3.zero;
	}
}

/// <summary>Centres a draggable panel on a child; the game only removes it.</summary>
public class UICenterOnChild : MonoBehaviour { }

/// <summary>
/// Springs a panel's local position toward a target on unscaled time; the clip centre moves the other
/// way so the visible area stays put. Calls onFinished once on arrival.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	float mLast = -1f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.mLast = Time.realtimeSinceStartup;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float dt = mLast < 0f ? 0f : now - mLast;
		mLast = now;
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * dt));
		bool done = (target - after).magnitude < 0.01f;
		if (done) after = target;
		t.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null)
		{
			Vector4 cr = p.clipRange;
			cr.x -= after.x - before.x;
			cr.y -= after.y - before.y;
			p.clipRange = cr;
		}
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}
}
