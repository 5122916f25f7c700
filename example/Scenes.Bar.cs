// TheBar (loaded additively over the title): the two characters to pick, the ship's AI, the bar camera
// and panels.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// "TheBar" (TheBarScript, its AudioSource, its gamepad menu): the characters "MH_char_girl" and "MH_char_spaceman"
	/// (tapped through their colliders), the plates that pick them, the selection markers, the bar
	/// camera, the first-time and normal panels and TheSHIPAI/MH_char_SHIP.
	/// </summary>
	static void BuildBar()
	{
		GameObject bar = Root("TheBar");
		bar.AddComponent<AudioSource>();
		TheBarScript b = bar.AddComponent<TheBarScript>();
		bar.AddComponent<IXTADORBarMenu>().BarScript = b;
		// Each stands before the camera with the collider a tap's ray hits.
		b.SchoolGirlCharacter = Avatar("MH_char_girl", bar, "bar_idle", "bar_select_girl", "bar_select_male");
		b.SchoolGirlCharacter.transform.position = new Vector3(-1.5f, 0f, 5f);
		b.SchoolGirlCharacter.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		b.RobotDudeCharacter = Avatar("MH_char_spaceman", bar, "bar_idle", "bar_select_girl", "bar_select_male");
		b.RobotDudeCharacter.transform.position = new Vector3(1.5f, 0f, 5f);
		b.RobotDudeCharacter.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		Button("PlateGirl", bar, bar, "PickCharPlateGirl");
		Button("PlateRay", bar, bar, "PickCharPlateRay");
		b.RaySelected = Obj("RaySelected", bar);
		b.MariaSelected = Obj("MariaSelected", bar);
		b.BarCamera = Cam("BarCamera", bar);
		b.FirstTimePanel = Obj("FirstTimePanel", bar);
		b.NormalPanel = Obj("NormalPanel", bar);
		Animated("MH_char_SHIP", Obj("TheSHIPAI", bar), "idle1", "talk1", "talk2");
	}
}
