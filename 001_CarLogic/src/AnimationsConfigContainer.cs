using System.Collections.Generic;

/// <summary>
/// One animation name of a configured animation key.
/// </summary>
public class AnimationInfo
{
	public string Name;
}

/// <summary>
/// The animation names configured for each animation key of one character model.
/// </summary>
public class AnimationsConfigContainer
{
	Dictionary<string, List<AnimationInfo>> _animations = new Dictionary<string, List<AnimationInfo>>();
	System.Random _random = new System.Random();

	public void AddAnimationInfo(string key, List<AnimationInfo> infos)
	{
		_animations[key] = infos;
	}

	public List<string> GetAnimations(string key)
	{
		var names = new List<string>();
		List<AnimationInfo> infos;
		if (key != null && _animations.TryGetValue(key, out infos))
		{
			foreach (var info in infos)
				names.Add(info.Name);
		}
		return names;
	}

	public string GetAnimaionByIndex(string key, int index)
	{
		var names = GetAnimations(key);
		return index >= 0 && index < names.Count ? names[index] : string.Empty;
	}

	public string GetAnimationRandom(string key)
	{
		var names = GetAnimations(key);
		return names.Count == 0 ? string.Empty : names[_random.Next(names.Count)];
	}
}
