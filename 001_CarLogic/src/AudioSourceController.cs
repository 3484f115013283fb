/*
 * Plays an AudioSource from StartTime and stops it once its playback time reaches EndTime. The
 * default EndTime of float.MaxValue lets the clip play to its end.
 */
using UnityEngine;

/// <summary>
/// 控制音频播放，达到从第StartTime播放到EndTime的效果
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioSourceController : MonoBehaviour 
{
	public float StartTime =0.0f;
	public float EndTime = float.MaxValue;

	void Start () 
	{
		GetComponent<AudioSource>().time = StartTime;
	}
	
	void Update () 
	{
		if (!GetComponent<AudioSource>().isPlaying)
			return;

		if (GetComponent<AudioSource>().time >= EndTime)
			GetComponent<AudioSource>().Stop();
	}
}
