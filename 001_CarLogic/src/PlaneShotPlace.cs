/*
 * Copies a UI texture onto the first material of this object's mesh renderer once, at start.
 */
using UnityEngine;

public class PlaneShotPlace : MonoBehaviour {
    public UITexture Texture;
    private MeshRenderer renderer;
	
	// Use this for initialization
	void Start () {
        renderer = GetComponent<MeshRenderer>();
        renderer.materials[0].mainTexture = Texture.mainTexture;
	}
}
