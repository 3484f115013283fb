/// <summary>
/// Table row of rendering and gameplay settings for one performance level: resolution caps, quality
/// and shader LOD levels, far clip and culling scalers, particle reduction rate, distances for
/// hiding item boxes and speed-ups, and toggles for lighting, fog, shadows, mirrors, motion blur,
/// glow, weather and dress effects. MapColorFilter starts true and CopsItemLayerCullScale starts at
/// 1.0 in a new instance.
/// </summary>
[TableFile]
public class PerformanceLevelConfig:DBaseInfo
{
	public int PerformanceLevel;
	public int UIResolutionMaxWidth;
	public int RaceResolutionMaxWidth;
	public int QualityLevel;
	public int ShaderLOD;
	public float FarClipScaler;
	public bool RaceLighting;
	public bool RaceFog;
	public bool CarShadow;
	public bool LowPhysicsRate;
	public bool MotionBlur;
	public bool MotionBlurToggle;
	public int AntiAliasing;
	public bool GlowEffect;
	public bool LightMap;
	public bool HightSpeedEffect;
	public bool RaceWeather;
	public float LayerCullingRatio;
	public bool ItemViewQualityHigh;
	public bool RearMirror;
	public bool RearMirrorToggle;
    public bool OtherLowGasEffect;
    public bool LowGasEffect;
	public bool MainSceneMirror;
	public int RaceOtherShaderLOD;
	public int RaceShaderLOD;
	public bool MapColorFilter = true;
	public bool DynamicBone;
	public bool HideRacerDressEffects;
	public bool HideOtherRacerDressEffects;
	public float CopsItemLayerCullScale = 1.0f;
	public float ParticleReduceRate;
	public bool IgnoreCollisionWithWall;
	public float HideItemBoxDistance;
	public float HideSpeedUpDistance;
}
