// Stand-in for NGUI's tweens (not the real NGUI): own code written from the game's calls.
using UnityEngine;

/// <summary>
/// Runs a factor from 0 to 1 over duration seconds of unscaled time (NGUI's tweens ignore the time
/// scale) and hands it to OnUpdate. Once: stops at 1, switches itself off and calls onFinished.
/// Loop: starts again at 0. PingPong: goes back and forth.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public delegate void OnFinished(UITweener tween);

	public Style style = Style.Once;
	public float duration = 1f;
	public OnFinished onFinished;

	float mFactor;
	float mDir = 1f;
	float mLast = -1f;

	protected abstract void OnUpdate(float factor);

	protected void OnEnable() { mLast = Time.realtimeSinceStartup; }

	protected void Update()
	{
		float now = Time.realtimeSinceStartup;
		float dt = mLast < 0f ? 0f : now - mLast;
		mLast = now;
		mFactor += mDir * (duration > 0f ? dt / duration : 1f);
		if (style == Style.Loop && mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDir = -mDir;
		}
		mFactor = Mathf.Clamp01(mFactor);
		OnUpdate(mFactor);
		if (style == Style.Once && (mDir > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			enabled = false;
			if (onFinished != null) onFinished(this);
		}
	}

	/// <summary>Back to the start: factor 0, played forward.</summary>
	public void Reset()
	{
		mFactor = 0f;
		mDir = 1f;
		OnUpdate(0f);
	}

	/// <summary>Gets or adds a T on the object and starts it afresh as a Once tween.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.style = Style.Once;
		comp.onFinished = null;
		comp.mFactor = 0f;
		comp.mDir = 1f;
		comp.mLast = Time.realtimeSinceStartup;
		comp.enabled = true;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

/// <summary>Moves, turns and scales the object from one transform's pose (or where it was when begun) to another's.</summary>
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	bool mHasStart;
	Vector3 mPos, mScale;
	Quaternion mRot;

	public static TweenTransform Begin(GameObject go, float duration, Transform to) { return Begin(go, duration, null, to); }

	public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
	{
		TweenTransform comp = Begin<TweenTransform>(go, duration);
		comp.from = from;
		comp.to = to;
		comp.mHasStart = false;
		if (duration <= 0f)
		{
			comp.OnUpdate(1f);
			comp.enabled = false;
		}
		return comp;
	}

	protected override void OnUpdate(float factor)
	{
		if (to == null) return;
		Transform t = transform;
		if (from != null)
		{
			mPos = from.position;
			mRot = from.rotation;
			mScale = from.localScale;
		}
		else if (!mHasStart)
		{
			mHasStart = true;
			mPos = t.position;
			mRot = t.rotation;
			mScale = t.localScale;
		}
		t.position = Vector3.Lerp(mPos, to.position, factor);
		t.rotation = Quaternion.Slerp(mRot, to.rotation, factor);
		t.localScale = Vector3.Lerp(mScale, to.localScale, factor);
	}
}
