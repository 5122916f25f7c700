/*
 * Builds player avatars by copying skinned mesh parts from hidden character templates onto this
 * object. Awake creates one AvatarComponents per mesh prefab. Each Set call with a real type first
 * destroys the skinned meshes already under this transform, then asks the matching
 * AvatarComponents to attach the chosen body, extras, jetpack and net parts, picked by index or by
 * name.
 */
using UnityEngine;

public class AvatarCharacter : MonoBehaviour
{
	public	enum AvatarTypes
	{
		AT_NONE = 0,
		AT_ROCKABILLY,		// 1
		AT_SCHOOLGIRL,		// 2
        AT_GENTLEMAN,       // 3
		AT_MAX,
	}; //end of enum AvatarTypes

    /// <summary>
    /// Updated by every Set call, including AT_NONE, which changes nothing else.
    /// </summary>
    AvatarTypes CurrentAvatarType = AvatarTypes.AT_NONE;

    /// <summary>
    /// Indexed by AvatarTypes value, and filled in AvatarMeshes order. So element 2 pairs with
    /// prefix "mh_char_girl" and serves AT_SCHOOLGIRL.
    /// </summary>
    private AvatarComponents[] TheAvatarComponents = new AvatarComponents[(int)AvatarTypes.AT_MAX];

    public GameObject[] AvatarMeshes;       // These are the actual characters
    public Texture[] AvatarTextures;        // In here are the various textures for the meshes

    /// <summary>
    /// Slot 0 is empty to line up with AT_NONE.
    /// </summary>
    private string[] MeshPrefix = { string.Empty, "mh_char_male", "mh_char_girl", "mh_char_gentleman" };

    // Use this for initialization
    void Awake() 
    {
        int i = 0;
        foreach( GameObject obj in AvatarMeshes )
        {
            // A null prefab leaves its slot null.
            if (obj != null)
            {
                TheAvatarComponents[i] = new AvatarComponents(obj, MeshPrefix[i] );
            }
            i++;
        }
    }
    //end of Awake
	
    [HideInInspector]
	public	void	Set(AvatarTypes the_type, int body_id = 0, int extras_id = 0, int jetpack_id = 0, int net_id = 0)
	{
        if (the_type != AvatarTypes.AT_NONE)
        {
            //clean up all children character
            foreach (SkinnedMeshRenderer mesh in transform.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                // The renderer list is taken before assembly, so the parts added below are not
                // among those destroyed.
                Destroy(mesh.gameObject);
            }

            TheAvatarComponents[(int)the_type].AssembleAvatar(this.transform, body_id, extras_id, jetpack_id, net_id);
        }

        CurrentAvatarType = the_type;
	}

    public void Set(AvatarTypes the_type, string body_name, string extras_name, string jetpack_name, string net_name)
    {
        if (the_type != AvatarTypes.AT_NONE)
        {
            //clean up all children character
            foreach (SkinnedMeshRenderer mesh in transform.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                Destroy(mesh.gameObject);
            }

			// For example, AT_ROCKABILLY with "red" gives "mh_char_male_body_red", compared
			// case-insensitively. The first matching texture wins.
			string TheBody = MeshPrefix[(int)the_type] + "_body_" + body_name;
			foreach (Texture t in AvatarTextures) {
				if (t.name.ToUpper() == TheBody.ToUpper() )
				{
					//apply texture to each "specific" avatar
					TheAvatarComponents[(int)the_type].SetBodyTexture(t);
					break;
				}
			}

            TheAvatarComponents[(int)the_type].AssembleAvatar(this.transform, body_name, extras_name, jetpack_name, net_name);
        }

        CurrentAvatarType = the_type;
    }


    public AvatarTypes GetCurrentAvatarType()
    {
        return CurrentAvatarType;
    }

	public	void	CleanUp()
	{
		// Only the hidden template copies are destroyed. Parts already attached under this
		// transform remain.
		for(int i = 0; i < TheAvatarComponents.Length; ++i)
		{
			if (TheAvatarComponents[i] != null)
			{
				TheAvatarComponents[i].CleanUp();
			}
		}
	}

} //end of class AvatarCharacter
