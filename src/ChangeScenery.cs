/*
 * When the character's collider enters this trigger, reads a template index from the grandparent
 * block's name, then switches the world setup and floor material to that endless-mode template.
 */
using System;
using UnityEngine;
public class ChangeScenery : MonoBehaviour
{
	private void OnTriggerEnter (Collider other)
	{
		if(other.gameObject.tag == "CharacterCollider")
		{
			string[] split = { "::" };  
			
			// Find special block behind
			BlockProperty bp = this.transform.parent.parent.GetComponent<BlockProperty>();
			Debug.Log("P = " + bp);
			if (bp != null)
			{
				
				// The text after '@' is the template index; for example, a name "Bridge@2" gives
				// s[1] = "2" and selects template 2.
				string[] s = bp.BlockName.Split("@"[0]);
				Debug.Log("BP FOUND " + s[1]);
				if(s != null)
				{
					int index = int.Parse(s[1]);
					WorldScripts.I().gameObject.SendMessage("SetupWorld_" + WorldManager.GetEndlessModeTemplates()[index].LevelWorld, 1); 
					LevelGenerator.I().FloorPlane.renderer.sharedMaterial = WorldManager.GetEndlessModeTemplates()[index].FloorPlaneMaterial;
					
				}
			}
			
			
		
		}
	}
}
