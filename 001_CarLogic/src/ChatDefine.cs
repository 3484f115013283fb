/*
 * Holds chat constants: a speaker background effect path and a width limit.
 */
using UnityEngine;

public class ChatDefine 
{
    public const string CHAT_SPEAKER_BG_EFFECT_PATH = "ResEffects/UI/";
	public static int MINI_WIDTH_LIMIT = 300;
		
}
