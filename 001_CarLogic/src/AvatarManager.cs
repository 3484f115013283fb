/*
 * Keeps a process-wide, in-memory cache of avatar textures keyed by player id and picture size,
 * reached through the lazily created Instance. An entry counts as valid only while its stored
 * avatar id equals the one asked for, so a changed avatar misses the cache. PutTexture replaces
 * existing entries and caps the cache at 30.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarManager
{
	private AvatarManager ()
	{
	}

	private static AvatarManager _instance;

	public static AvatarManager Instance {
		get {
			return _instance ?? (_instance = new AvatarManager ());
		}
	}

	private static readonly string _rootAvatars = Application.persistentDataPath + "/avatars";

	private Dictionary<string, AvatarVo> _avatarLoaded = new Dictionary<string, AvatarVo> ();

	/// <summary>
	/// 指定id和avatar的avatar缓存是否有效
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="avatar">Avatar.</param>
	public bool HasAvatar (int playerId, string avatar, bool miniPicture)
	{
		// Key examples: player 42 gives "42" for the full picture and "42_mini" for the small one,
		// so both sizes are cached side by side.
		var key = GetKey (playerId, miniPicture);
		return _avatarLoaded.ContainsKey (key) && _avatarLoaded [key].Avatar == avatar;
	}

	/// <summary>
	/// 给定id和avatar的avatar缓存是否有效，是则直接返回texture。
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="avatar">Avatar.</param>
	public Texture2D GetTexture (int playerId, string avatar, bool miniPicture)
	{
		var key = GetKey (playerId, miniPicture);
		return HasAvatar (playerId, avatar, miniPicture) ? _avatarLoaded [key].Texture : null;
	}

	private static string GetKey (int playerId, bool miniPicture)
	{
		return miniPicture ? playerId + "_mini" : playerId.ToString ();
	}

	/// <summary>
	/// t放到缓存里
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="avatar">Avatar.</param>
	/// <param name="t2d">T2d.</param>
	public void PutTexture (int playerId, string avatar, Texture2D t2d, bool miniPicture)
	{
		var key = GetKey (playerId, miniPicture);
		if (_avatarLoaded.ContainsKey (key)) {
			_avatarLoaded.Remove (key);
		}
		_avatarLoaded.Add (key, new AvatarVo (avatar, t2d));
		// After the 31st entry is added, the entry the dictionary enumerates first is dropped.
		if (_avatarLoaded.Count > 30) {
			var head = _avatarLoaded.First ();
			_avatarLoaded.Remove (head.Key);
		}
	}

}
