/*
 * Keeps two registries of particle systems keyed by name, one for scene effects and one for UI.
 * They are static dictionaries, so every caller shares them. Init must run before any other
 * method, because both dictionaries stay null until then. AddParticle caps each system's particle
 * limit through GetMaxParticleCount and appends the system under its name. RemoveParticle takes it
 * out again, and the counting methods sum live particles across the registries.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 处理 粒子效果 管理
/// </summary>

public class ParticleManager : Singleton<ParticleManager>, IInit
{
	#region 公共变量

	/// <summary>
	/// 将所有场景粒子效果存储
	/// </summary>
	public static Dictionary<string, List<ParticleSystem>> dicParticle = null;

	/// <summary>
	/// 将所有粒子UI存储
	/// </summary>
	public static Dictionary<string, List<ParticleSystem>> dicUIParticle;

	#endregion

	#region IInit Impelement
	public void Init()
	{
		// Creating new dictionaries here discards anything registered before a repeated Init.
		dicParticle = new Dictionary<string, List<ParticleSystem>>();
		dicUIParticle = new Dictionary<string, List<ParticleSystem>>();
	}
	#endregion

	#region 公共方法

	/// <summary>
	/// 将新加载的游戏特效 粒子 加入manager
	/// </summary>
	public void AddParticle(string name, ParticleSystem sysParticle, bool bIsUI = false)
	{
		Dictionary<string, List<ParticleSystem>> dicTemp = null;
		if (bIsUI)
		{
			dicTemp = dicUIParticle;
		}
		else
		{
			dicTemp = dicParticle;
		}

		sysParticle.maxParticles = GetMaxParticleCount(sysParticle);
		if (sysParticle.maxParticles == 0)
		{
			sysParticle.gameObject.SetActive(false);
		}

		// Several systems may share one name; each one is appended to that name's list.
		if (dicTemp.ContainsKey(name))
		{
			List<ParticleSystem> lst = dicTemp[name];
			lst.Add(sysParticle);
			dicTemp[name] = lst;
		}
		else
		{
			List<ParticleSystem> lst = new List<ParticleSystem>();
			lst.Add(sysParticle);
			dicTemp.Add(name, lst);
		}
	}


	/// <summary>
	/// 移除这个特效
	/// </summary>
	public void RemoveParticle(string name, ParticleSystem sysParticle, bool bIsUI = false)
	{
		if (bIsUI)
		{
			if (!dicUIParticle.ContainsKey(name))
			{
				D.Log("dicParticle {0} 不存在", name);
				return;
			}

			List<ParticleSystem> lstTemp = dicUIParticle[name];
			lstTemp.Remove(sysParticle);
			// Removing the last entry deletes the key, so this method leaves no empty list behind.
			if (lstTemp.Count == 0)
			{
				dicUIParticle.Remove(name);
			}
		}
		else
		{
			if (!dicParticle.ContainsKey(name))
			{
				D.Log("dicParticle {0} 不存在", name);
				return;
			}

			List<ParticleSystem> lstTemp = dicParticle[name];
			lstTemp.Remove(sysParticle);
			if (lstTemp.Count == 0)
			{
				dicParticle.Remove(name);
			}
		}


	}

	public int GetMaxParticleCount(ParticleSystem curParticle)
	{
		int iMax = curParticle.maxParticles;

		//针对伪天气(里面有几百个粒子发射器),最大控制为20个
		if (iMax > 30)
		{
			iMax = 20;
		}

		// The cast truncates toward zero, and any result of 0 or less becomes 1. For example, 20
		// at rate 0.5 gives 10, and 10 at rate 0.05 gives 0.5, which truncates to 0 and then
		// becomes 1.
		int iRet = (int)(iMax * GlobalConfig.fParticleReduceRate);
		iRet = iRet <= 0 ? 1 : iRet;
		return iRet;
	}

	public int GetCurTotalParticle(bool bIsUI = false)
	{
		Dictionary<string, List<ParticleSystem>> dicTemp = bIsUI ? dicUIParticle : dicParticle;
		int total = 0;
		List<ParticleSystem> curList = null;
		int iCount = 0;
		foreach (KeyValuePair<string, List<ParticleSystem>> pair in dicTemp)
		{
			curList = pair.Value;
			iCount = curList.Count;
			for (int i = 0; i < iCount; i++)
			{
				// particleCount is the number of particles currently alive, not the configured
				// limit.
				total += curList[i].particleCount;
			}
		}

		return total;
	}

	public int GetCurAllParticle()
	{
		return GetCurTotalParticle(false) + GetCurTotalParticle(true);
	}

	/// <summary>
	/// 根据三维摄像机与小车的距离远近，来优化粒子效果
	/// </summary>
	public void OptimizteBy3DCameraDis()
	{
		Camera viewCam = CameraController.Current.ViewCamera;
		if (null != viewCam)
		{
			Vector3 curCamPos = viewCam.transform.position;
			ParticleSystem curParticle = null;
			foreach (string name in dicParticle.Keys)
			{
				List<ParticleSystem> lstParticle = dicParticle[name];
				if (lstParticle != null)
				{
					int iMax = lstParticle.Count;
					for (int i = 0; i < iMax; i++)
					{
						curParticle = lstParticle[i];
						Vector3 curPos = curParticle.transform.position;
						float fDis = Vector3.Distance(curCamPos, curPos);
						if (fDis < 1000)
						{
							continue;
						}
					}
				}
			}
		}
	}

	#endregion
}
