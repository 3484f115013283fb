// Stand-in for UnityEngine.Font and CharacterInfo: no glyphs are rasterised, so no character has metrics.
namespace UnityEngine
{
	public enum FontStyle { Normal = 0 }
	public enum TextAnchor { UpperLeft = 0 }

	public class Font : Object
	{
		public delegate void FontTextureRebuildCallback();
		public event FontTextureRebuildCallback textureRebuildCallback;
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style) { info = new CharacterInfo(); return false; }
	}

	public struct CharacterInfo
	{
		public float width;
	}
}
