/*
 * Remaps screen colors per channel as a camera image effect. Build bakes the curves (R for all
 * three channels when GlobalSpecify is set) into a 256×1 lookup texture and creates the material
 * from the fia/SaturateFix shader. OnRenderImage then blits through that material with the texture
 * bound as _Scaler, or copies the frame unchanged until Build has run.
 */
using UnityEngine;

[AddComponentMenu( "Effects/Saturation Fixer" )]
public class SaturationFixer : MonoBehaviour
{
    public bool   GlobalSpecify = true;
    public bool AutoApply = true;
    [HideInInspector]
    public AnimationCurve R = AnimationCurve.Linear( 0.0f, 0.0f, 1.0f, 1.0f );
    [HideInInspector]
    public AnimationCurve G = AnimationCurve.Linear( 0.0f, 0.0f, 1.0f, 1.0f );
    [HideInInspector]
    public AnimationCurve B = AnimationCurve.Linear( 0.0f, 0.0f, 1.0f, 1.0f );

    public Texture2D SatTexture;
    private Material mat;

    void Start()
    {
        // OnRenderImage stays off until other code re-enables the component.
        enabled = false;
    }

    void OnRenderImage( RenderTexture source, RenderTexture destination )
    {
        if( SatTexture == null || mat == null )
        {
            Graphics.Blit( source, destination );
            return;
        }
        mat.mainTexture = source;
        mat.SetTexture( "_Scaler", SatTexture );

        Graphics.Blit( source, destination, mat );
    }

    public void Build()
    {
        if( GlobalSpecify )
            BuildSaturation( R, R, R );
        else
            BuildSaturation( R, G, B );
    }


    public void BuildSaturation( AnimationCurve r, AnimationCurve g, AnimationCurve b )
    {
        if( SatTexture == null )
        {
            SatTexture = new Texture2D( 256, 1, TextureFormat.RGB24, false );
            SatTexture.wrapMode = TextureWrapMode.Clamp;
        }

        Color col = Color.white;
        float size = 256.0f;
        for( int i = 0; i < 256; i++ )
        {
            // Pixel i samples the curve at i/256: pixel 0 at 0, pixel 255 at about 0.996, so the
            // value at 1.0 is never sampled.
            float eval = i / size;
            col.r = r.Evaluate( eval );
            col.g = g.Evaluate( eval );
            col.b = b.Evaluate( eval );
            SatTexture.SetPixel( i, 0, col );
        }

        SatTexture.Apply();
        if( mat == null )
            mat = new Material( Shader.Find( "fia/SaturateFix" ) );
    }
}
