using UnityEngine;

public class ShopItemEditorTools : MonoBehaviour {

    Renderer[] ObjectRenderers;
	// Use this for initialization
    void Start()
    {
        ObjectRenderers = gameObject.GetComponentsInChildren<Renderer>();

        CalculateBounds();
    }

	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// Reads every child renderer's world bounds; the results are not kept.
    /// </summary>
    public void CalculateBounds()
    {
        for(int i=0;i<ObjectRenderers.Length;i++)
        {
            Bounds rendererBounds = ObjectRenderers[i].bounds;
        }

    }
}
