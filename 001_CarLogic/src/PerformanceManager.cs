/*
 * Provides a single PerformanceManager component on a GameObject named PerformanceManager, kept
 * across scene loads when it has to be created. Get hands out IPerformance components found on
 * that object by type name, falling back to a do-nothing NullPerformance.
 */
using UnityEngine;

/// <summary>
/// 检查游戏运行性能
/// </summary>
public class PerformanceManager : MonoBehaviour {
	
	#region - IPerformance -	
	public class NullPerformance : MonoBehaviour, IPerformance {
		public void init () {
		}
		
		public void unInit() {
		}
	}
	
	public interface IPerformance {		
		void init ();
		void unInit();
	}	
	#endregion
	
	public IPerformance Get (string className) {
		// GetComponent(string) looks the component up by its type name, e.g. "FPS".
		Component component = gameObject.GetComponent (className);
		
		if (component == null && (component as IPerformance) == null) {
			D.LogWarning ("no monobehaviour class name:" + className);
			component = new NullPerformance ();
		}

		return component as IPerformance;
	}
	
	static PerformanceManager m_Instance = null;
	
		/// <summary>
		/// Gets the m instance.
		/// </summary>
		/// <value>
		/// The m instance.
		/// </value>
		public static PerformanceManager GetInstance {
			get {
				// An existing GameObject with that name is reused; a new one is created only when
				// none is found.
				if (m_Instance == null) {
                    GameObject go = GameObject.Find("PerformanceManager");
                    if (go == null)
                    {
                        go = new GameObject("PerformanceManager");
                        DontDestroyOnLoad(go);                                      //场景切换的时候不销毁这个对象                        
                    }

                    m_Instance = (PerformanceManager)go.AddComponent<PerformanceManager>();					
	            }
	     	return m_Instance;
			}
		}
    /// <summary>
    /// 对象名称
    /// </summary>
    private const string m_nObjName = "PerformanceManager";
		
}
