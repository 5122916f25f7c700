using System.Collections.Generic;
using UnityEngine;

namespace GameTests;

/// <summary>Test-side receiver: records the messages the gamepad code sends to its object.</summary>
public class GamepadProbe : MonoBehaviour
{
	public readonly List<string> Got = new List<string>();

	void OnPressed(GameObject from) { Got.Add("press " + from.name); }
	void OnHover(bool on) { if (on) Got.Add("hover " + name); }
	void OnIXTADORHover(bool on) { if (on) Got.Add("hover " + name); }
	void OnClick() { Got.Add("click " + name); }
	void PlanetGoBack() { Got.Add("PlanetGoBack"); }
	void MoveInfoPanelIn() { Got.Add("MoveInfoPanelIn"); }
	void OnLoadShop() { Got.Add("OnLoadShop"); }

	/// <summary>The last entry, and clears the record.</summary>
	public string Take()
	{
		string last = Got.Count == 0 ? "" : Got[Got.Count - 1];
		Got.Clear();
		return last;
	}
}

/// <summary>The host's part for the gamepad screens: objects, stick and button input.</summary>
static class Pad
{
	public static GamepadProbe Probe(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go.AddComponent<GamepadProbe>();
	}

	/// <summary>Adds T to a new inactive object, lets set it up, then activates it (Awake/OnEnable see the fields).</summary>
	public static T Make<T>(string name, System.Action<T> setup) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		setup(c);
		go.SetActive(true);
		return c;
	}

	/// <summary>Holds the axis for the given frames, then centres it for one frame.</summary>
	public static void Push(string axis, float v, int frames = 1)
	{
		Host.SetAxis(axis, v);
		Host.Step(frames);
		Host.SetAxis(axis, 0f);
		Host.Step();
	}

	/// <summary>Presses and releases a gamepad button (one frame each).</summary>
	public static void Press(string button)
	{
		Host.SetButton(button, true);
		Host.Step();
		Host.SetButton(button, false);
		Host.Step();
	}
}
