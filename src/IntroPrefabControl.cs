using UnityEngine;

/// <summary>
/// Component of the intro prefab: shows one of its sections at a time through its own camera
/// while the intro story talks about it. Made on first use when the prefab holds none.
/// </summary>
public class IntroPrefabControl : MonoBehaviour
{
	public Camera SectionCamera;
	public GameObject Net;
	public GameObject Indiginous;
	public GameObject Planets;
	public GameObject Money;
	public GameObject Shop;
	public GameObject Logo;

	private static IntroPrefabControl Instance = null;

	void Awake()
	{
		Instance = this;
	}

	public static IntroPrefabControl I()
	{
		if (Instance == null)
		{
			GameObject intro_go = new GameObject("IntroPrefabControl");
			Instance = intro_go.AddComponent<IntroPrefabControl>();
		}
		return Instance;
	}

	public void ShowNet() { ShowSection(Net); }
	public void ShowIndiginous() { ShowSection(Indiginous); }
	public void ShowPlanets() { ShowSection(Planets); }
	public void ShowMoney() { ShowSection(Money); }
	public void ShowShop() { ShowSection(Shop); }
	public void ShowLogo() { ShowSection(Logo); }

	/// <summary>
	/// Turns the section camera on with only the given section showing.
	/// </summary>
	void ShowSection(GameObject section)
	{
		GameObject[] sections = { Net, Indiginous, Planets, Money, Shop, Logo };
		foreach (GameObject s in sections)
		{
			if (s != null)
			{
				s.SetActive(s == section);
			}
		}
		if (SectionCamera != null)
		{
			SectionCamera.enabled = true;
		}
	}

	public void DisableCamera()
	{
		if (SectionCamera != null)
		{
			SectionCamera.enabled = false;
		}
	}
}
