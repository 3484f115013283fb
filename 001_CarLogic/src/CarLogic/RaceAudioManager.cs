/*
 * Loads the race's sound clips through a loader delegate that outside code sets, and keeps the
 * clips by name. Init makes this the active instance and requests the countdown clips, plus the
 * item clips when the manager was built with items. Each callback stores a non-null clip under its
 * key, and the two countdown clips also go into their own fields. UnInit empties everything and
 * clears ActiveInstance only if it still points here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// The race sounds: the countdown clips, and the item sounds when items are used in the race.
	/// </summary>
	public class RaceAudioManager
	{
		public static RaceAudioManager ActiveInstance;
		public static Action<string, Action<AudioClip, string>> AsyncLoadRaceAudioDelegate;

		static readonly string[] countdownNames = { "daoshu1", "daoshu2" };
		static readonly string[] itemNames = { "item_get", "item_use", "item_hit" };

		public AudioClip Sound_daoshu1;
		public AudioClip Sound_daoshu2;
		public Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();

		bool withItems;

		public RaceAudioManager(bool withItems)
		{
			this.withItems = withItems;
		}

		public void Init()
		{
			ActiveInstance = this;
			// Without a loader, Init still becomes ActiveInstance but loads nothing.
			if (AsyncLoadRaceAudioDelegate == null)
				return;
			var names = new List<string>(countdownNames);
			if (withItems)
				names.AddRange(itemNames);
			foreach (var name in names)
			{
				AsyncLoadRaceAudioDelegate(name, (clip, key) =>
				{
					if (clip == null)
						return;
					Clips[key] = clip;
					if (key == "daoshu1")
						Sound_daoshu1 = clip;
					else if (key == "daoshu2")
						Sound_daoshu2 = clip;
				});
			}
		}

		public void UnInit()
		{
			Clips.Clear();
			Sound_daoshu1 = null;
			Sound_daoshu2 = null;
			if (ActiveInstance == this)
				ActiveInstance = null;
		}
	}
}
