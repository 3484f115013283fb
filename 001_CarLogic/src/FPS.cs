/*
 * Shows an on-screen frame rate and average managed heap use, refreshed every 30 frames. init must
 * run first, since OnGUI draws nothing while the style is unset.
 */
using UnityEngine;

public class FPS : MonoBehaviour, PerformanceManager.IPerformance {
	// 当前帧率    
	int m_iPassFrames;  //渲染帧数  
	float m_fPassTime;  //渲染时间   
	float m_fFps;
	GUIStyle m_FpsStyle = null;
	
    double m_lMemoryCollect;      //收集内存
    double m_lMemorySize;   //显示内存
	
	#region	PerformanceManager.IPerformance
	
	public void init () {
		m_iPassFrames = 0;  
		m_fPassTime = 0;
		m_fFps = 0;
		m_FpsStyle = new GUIStyle ();
		// Font size scales with screen width, e.g. 1920 / 50 = 38 pixels with integer division.
		m_FpsStyle.fontSize = Screen.width/50;
	}
	
	public void unInit() {
		;
	}
	
	#endregion
	
	#region MonoBehaviour
	
	void Start () {
		
	}
		
	void Update () {
		
		m_iPassFrames++;
		
		// Dividing by timeScale turns scaled frame time back into real time, so slow motion does
		// not lower the shown rate; a zero scale is replaced by a tiny value to avoid division by
		// zero.
		m_fPassTime += Time.deltaTime / (Time.timeScale==0?0.000001f:Time.timeScale);
        m_lMemoryCollect += (float)UnityEngine.Profiling.Profiler.usedHeapSize / 1000000;
		
		if (m_iPassFrames >= 30) {			
			m_fFps = m_iPassFrames / m_fPassTime;
			
            m_lMemorySize = m_lMemoryCollect / m_iPassFrames;
            m_lMemoryCollect = 0;
			
			m_fPassTime = 0;
			m_iPassFrames = 0;
			
			m_FpsStyle.normal.textColor = GetColor (m_fFps);
		}
	}
	
	void OnGUI() {
		if (m_FpsStyle != null) {
			
			GUI.skin.label.fontSize = m_FpsStyle.fontSize;
	        GUI.Label(new Rect(0, 0, m_FpsStyle.fontSize * 9, m_FpsStyle.fontSize), "FPS:" + m_fFps.ToString("f2"), m_FpsStyle);
	        GUI.Label(new Rect(0, m_FpsStyle.fontSize, m_FpsStyle.fontSize * 12, m_FpsStyle.fontSize * 2), "Total Mem:" + m_lMemorySize.ToString("f3") + "M");
		}
	}	
	#endregion
	
	// < 10帧全红 10 - 30帧 红黄渐变 > 30 全绿	
	Color GetColor(float fps) {		
		// fps 20 gives (20 - 10) / 20 = 0.5, an even red-green mix.
		float fFrames = Mathf.Max((Mathf.Min(fps, 30) - 10)/20, 0);				
		return Color.green * fFrames + Color.red * (1 - fFrames);
	}		
}
