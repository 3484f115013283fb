/*
 * One dialogue line of a story, with helpers that choose the avatar side and build the avatar
 * sprite name.
 */
using System;

[TableFile]
public class StoryInfo : DBaseInfo
{
	private const string FACE_NORMAL = "normal";

	private const string FACE_SAD = "sad";

	private const string PLAYER_AVATAR_MALE = "nanzhu";

	private const string PLAYER_AVATAR_FEMALE = "nvzhu";

	private const string NONE_AVATAR = "none";

	public int StoryId;

	public string Face;

	public int Place;

	public string Dialogue;

	public string SoundName;

	private string Avatar;

	public TipDirection AvatarPlace
	{
		get
		{
			// Place 0 puts the avatar on the left, and any other value puts it on the right.
			return (Place != 0) ? TipDirection.Right : TipDirection.Left;
		}
	}

	public string AvatarName
	{
		get
		{
			// Writes the normalized face back into Face: it is lowercased, and anything other than
			// normal or sad becomes normal.
			Face = Face.ToLower();
			if (!Face.Equals("normal") && !Face.Equals("sad"))
			{
				Face = "normal";
			}
			if (string.IsNullOrEmpty(Avatar))
			{
				return "none";
			}
			// A "player" avatar, in any case, uses the male prefix when Sex is 1 and the female
			// prefix otherwise. Face "SAD" with Sex 1 gives "nanzhu_sad".
			if (Avatar.Equals("player", StringComparison.OrdinalIgnoreCase))
			{
				int sex = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex;
				if (sex == 1)
				{
					return string.Format("{0}_{1}", "nanzhu", Face);
				}
				return string.Format("{0}_{1}", "nvzhu", Face);
			}
			return string.Format("{0}_{1}", Avatar, Face);
		}
	}
}
