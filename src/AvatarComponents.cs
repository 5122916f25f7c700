/*
 * Holds one hidden copy of a character prefab and sorts its skinned mesh renderers into body,
 * extras, jetpack and net lists by name. On request it rebuilds selected parts as new objects
 * under another transform. AssembleAvatar activates the copy and picks one part per list, by
 * clamped index or by name. It then duplicates each part's renderers with bones remapped onto the
 * target's skeleton, and hides the copy again. The copy persists between assemblies until CleanUp
 * destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarComponents
{
    public enum ComponentTypes
    {
        CT_NONE = 0,
        CT_BODY,        //1
        CT_EXTRAS,      //2
        CT_JETPACK,     //3
        CT_NET,         //4
        CT_MAX
    };

    private GameObject AvatarInstance = null;

    /// <summary>
    /// One list per ComponentTypes slot. Slot 0 (CT_NONE) stays empty, and the lists are created
    /// only when the prefab instantiates.
    /// </summary>
    private List<GameObject>[] Components = new List<GameObject>[(int)ComponentTypes.CT_MAX];

    public AvatarComponents(GameObject avatar_prefab, string mesh_prefix)
    {
        if (avatar_prefab != null)
        {
            AvatarInstance = Object.Instantiate(avatar_prefab) as GameObject;

            if (AvatarInstance != null)
            {
                for (int i = 0; i < (int)ComponentTypes.CT_MAX; i++)
                {
                    Components[i] = new List<GameObject>();
                }

                SkinnedMeshRenderer[] Renderers = AvatarInstance.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer renderer in Renderers)
                {
                    // Matching is by substring, so one renderer can land in several lists. With
                    // prefix "mh_char_male", "mh_char_male_jetpack_02" goes to CT_JETPACK, and a
                    // renderer named exactly "mh_char_male" counts as a body.
                    if (renderer.name.Contains(mesh_prefix + "_body") || (renderer.name == mesh_prefix))
                    {
                        Components[(int)ComponentTypes.CT_BODY].Add(renderer.gameObject);
                    }

                    if (renderer.name.Contains(mesh_prefix + "_extras"))
                    {
                        Components[(int)ComponentTypes.CT_EXTRAS].Add(renderer.gameObject);
                    }

                    if (renderer.name.Contains(mesh_prefix + "_jetpack") || renderer.name.Contains(mesh_prefix + "_backpack"))
                    {
                        Components[(int)ComponentTypes.CT_JETPACK].Add(renderer.gameObject);
                    }

                    if (renderer.name.Contains(mesh_prefix + "_net"))
                    {
                        Components[(int)ComponentTypes.CT_NET].Add(renderer.gameObject);
                    }
                }

                // The copy stays hidden until AssembleAvatar needs it.
                AvatarInstance.SetActiveRecursively(false);
            }
        }
    }

    public static List<GameObject> AddSkinnedMeshTo(GameObject obj, Transform root)
    {
        return AddSkinnedMeshTo(obj, root, true);
    }
    
    /// <summary>
    /// Returns one new GameObject per skinned renderer under obj, parented to root and bound to
    /// root's bones. A null obj, which happens when a part list is empty, yields an empty list.
    /// </summary>
    public static List<GameObject> AddSkinnedMeshTo(GameObject obj, Transform root, bool hideFromObj)
    {
        List<GameObject> retVal = new List<GameObject>();
        if (obj == null) {
            return retVal;
        }
        
        // Includes a renderer on obj itself and, by default, skips inactive objects, which is why
        // AssembleAvatar activates the template first.
        SkinnedMeshRenderer[] renderParts = obj.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach(SkinnedMeshRenderer renderer in renderParts) {
            retVal.Add(ProcessBonedObject(renderer, root));
        }

        if (hideFromObj) {
            // Hides the source part after copying so the template part does not render.
            obj.SetActiveRecursively(false);
        }

        return retVal;
    }
    
    private static GameObject ProcessBonedObject(SkinnedMeshRenderer ThisRenderer, Transform root)
    {
        // The copy keeps the source name and takes its mesh and materials, but its bones point
        // into root rather than into the template.
        GameObject GO = new GameObject(ThisRenderer.gameObject.name);
        GO.transform.parent = root;
        SkinnedMeshRenderer NewRenderer = GO.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;

        Transform[] ThisBonesArray = new Transform[ThisRenderer.bones.Length];
        for (int i = 0; i < ThisRenderer.bones.Length; i++)
        {
            // Null bone slots stay null so that indices keep matching the mesh's bone weights.
            if (ThisRenderer.bones[i] == null) {
                continue;
            }

            // A bone name not found under root also leaves its slot null.
            ThisBonesArray[i] = FindChildByName(ThisRenderer.bones[i].name, root);
        }

        // Local values are copied after parenting, so the copy sits at the same offset from root
        // as the source did from its own parent.
        NewRenderer.transform.localPosition = ThisRenderer.transform.localPosition;
        NewRenderer.transform.localRotation = ThisRenderer.transform.localRotation;
        NewRenderer.transform.localScale = ThisRenderer.transform.localScale;

        NewRenderer.bones = ThisBonesArray;
        NewRenderer.sharedMesh = ThisRenderer.sharedMesh;
        NewRenderer.materials = ThisRenderer.materials;
        NewRenderer.localBounds = ThisRenderer.localBounds;

        return GO;
    }

    private static Transform FindChildByName(string ThisName, Transform ThisGObj)
    {
        Transform ReturnObj = null;

        // Depth-first and pre-order: a node is checked before its children, and the first match
        // found is returned.
        if (ThisGObj.name == ThisName)
            return ThisGObj.transform;

        foreach (Transform child in ThisGObj)
        {
            ReturnObj = FindChildByName(ThisName, child);
            if (ReturnObj != null)
                return ReturnObj;

        };

        return null;
    }

    private GameObject GetComponent(ComponentTypes type, int id)
    {
        GameObject result = null;
        int num = Components[(int)type].Count;

        if (num > 0)
        {
            // Out-of-range ids are clamped rather than rejected. With three bodies, id 7 picks
            // index 2 and -1 picks index 0.
            id = Mathf.Clamp(id, 0, num - 1);
            result = Components[(int)type][id];
        }
        return result;
    }

    private GameObject GetComponent(ComponentTypes type, string name)
    {
        GameObject result = null;
        // Defaults to the first entry when no name matches; an empty list returns null.
        if (Components[(int)type].Count > 0)
            result = Components[(int)type][0];

        // Substring match where the first hit wins. An empty name matches the first entry.
        foreach (GameObject obj in Components[(int)type])
        {
            if (obj.name.Contains(name))
            {
                result = obj;
                break;
            }
        }

        return result;
    }

    public void SetBodyTexture(Texture t)
    {
        // Always the first body part, whichever body is later assembled.
        GameObject obj = GetComponent(ComponentTypes.CT_BODY, 0);
        if (obj)
        {
            SkinnedMeshRenderer renderer = obj.GetComponent<SkinnedMeshRenderer>();
            if (renderer)
            {
                // Reading material gives this renderer its own material instance, so other
                // renderers sharing the original material keep their texture.
                Material mat = renderer.material;
                if (mat)
                {
                    mat.mainTexture = t;
                }
            }
        }
    }


    public void AssembleAvatar(Transform root_transform, int body_id, int extras_id, int jetpack_id, int net_id)
    {
        // Activation must come first so that GetComponentsInChildren in AddSkinnedMeshTo finds the
        // part renderers. The lists of new objects returned here are discarded.
        AvatarInstance.SetActiveRecursively(true);

        AddSkinnedMeshTo(GetComponent(AvatarComponents.ComponentTypes.CT_BODY, body_id), root_transform);
        AddSkinnedMeshTo(GetComponent(AvatarComponents.ComponentTypes.CT_EXTRAS, extras_id), root_transform);
        AddSkinnedMeshTo(GetComponent(AvatarComponents.ComponentTypes.CT_JETPACK, jetpack_id), root_transform);
        AddSkinnedMeshTo(GetComponent(AvatarComponents.ComponentTypes.CT_NET, net_id), root_transform);
        
        AvatarInstance.SetActiveRecursively(false);
    }

    public void AssembleAvatar(Transform root_transform, string body_name, string extras_name, string jetpack_name, string net_name)
    {
        AvatarInstance.SetActiveRecursively(true);

        // Same flow with name lookups. A name matching nothing falls back to the first part of
        // that type, and an empty list adds nothing.
        AddSkinnedMeshTo(GetComponent(AvatarComponents.ComponentTypes.CT_BODY, body_name), root_transform);
        AddSkinnedMeshTo(GetComponent(AvatarComponents.ComponentTypes.CT_EXTRAS, extras_name), root_transform);
        AddSkinnedMeshTo(GetComponent(AvatarComponents.ComponentTypes.CT_JETPACK, jetpack_name), root_transform);
        AddSkinnedMeshTo(GetComponent(AvatarComponents.ComponentTypes.CT_NET, net_name), root_transform);

        AvatarInstance.SetActiveRecursively(false);
    }

	public	void	CleanUp()
	{
		if (AvatarInstance != null)
		{
			// Only the hidden copy is destroyed; the objects made by AssembleAvatar are separate.
			Object.Destroy(AvatarInstance);
			AvatarInstance = null;
		}
	}
} //end of class AvatarComponents
