using System.Collections.Generic;

/// <summary>
/// Animation config source: a container per model key, the default one for every model
/// without its own.
/// </summary>
public class AnimationsInfoBase
{
	public const string DefaultKey = "default";

	protected AnimationsConfigContainer _defaultAnimations = new AnimationsConfigContainer();
	protected Dictionary<string, AnimationsConfigContainer> _containers = new Dictionary<string, AnimationsConfigContainer>();

	public virtual void Init()
	{
		_containers[DefaultKey] = _defaultAnimations;
	}

	public bool HasKey(string key)
	{
		return key != null && _containers.ContainsKey(key);
	}

	public AnimationsConfigContainer GetContainer(string key)
	{
		AnimationsConfigContainer container;
		if (key != null && _containers.TryGetValue(key, out container))
			return container;
		return _defaultAnimations;
	}
}
