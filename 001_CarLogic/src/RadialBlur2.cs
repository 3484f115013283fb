/*
 * Camera post-processing: with a shader assigned, OnRenderImage draws the frame through a material
 * built from it and passes the two public sample settings. Without a shader, the frame is copied
 * unchanged.
 */
using UnityEngine;

public class RadialBlur2 : MonoBehaviour {
    public Shader RadialBlur2Shader;

    private Material _material = null;
    public float SampleDist = 1.0f;
    public float SampleStrength = 2.2f;

    // Use this for initialization
    void Start () {
        // The material is created only here, so a shader assigned after Start is ignored.
        if (null != RadialBlur2Shader)
        {
            _material = new Material(RadialBlur2Shader);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (null != _material)
        {
            _material.SetTexture("_MainTex", src);
            _material.SetFloat("_fSampleDist", SampleDist);
            _material.SetFloat("_fSampleStrength", SampleStrength);
            Graphics.Blit(src, dest, _material);
        }else
        {
            Graphics.Blit(src, dest);
        }
    }
}
