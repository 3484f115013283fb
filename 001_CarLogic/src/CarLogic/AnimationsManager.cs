using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// Finds the animation config of a character model.
	/// </summary>
	public class AnimationsManager
	{
		static AnimationsManager _instance;

		public AnimationsInfoBase ConfigInfo;

		public static AnimationsManager GetInstance()
		{
			if (_instance == null)
				_instance = new AnimationsManager();
			return _instance;
		}

		/// <summary>
		/// The model's own key when the config has one for its name, else the default key.
		/// </summary>
		public string GetAnimationsKey(Transform model)
		{
			if (model != null && ConfigInfo != null && ConfigInfo.HasKey(model.name))
				return model.name;
			return AnimationsInfoBase.DefaultKey;
		}

		public AnimationsConfigContainer GetAnimationsConfigContainer(string key)
		{
			if (ConfigInfo == null)
				return new AnimationsConfigContainer();
			return ConfigInfo.GetContainer(key);
		}
	}
}
