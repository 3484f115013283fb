/// <summary>
/// Pairs an avatar string with its loaded texture. The == operator treats two references to the
/// same object as equal, including two nulls. It treats one null as unequal, and otherwise compares
/// only the Avatar strings, ignoring the texture.
/// </summary>
public class AvatarVo
{
    private string _avatar;
    private UnityEngine.Texture2D _texture;
    public AvatarVo(string avatar, UnityEngine.Texture2D texture)
    {
        _avatar = avatar;
        _texture = texture;
    }

    public string Avatar
    {
        get { return _avatar; }
    }
    public UnityEngine.Texture2D Texture
    {
        get { return _texture; }
    }

    public static bool operator == (AvatarVo l,AvatarVo r)
    {
        if (ReferenceEquals(l, r))
            return true;
        if (ReferenceEquals(l, null) || ReferenceEquals(r, null))
            return false;
        return r.Avatar == l.Avatar;
    }
    public static bool operator !=(AvatarVo l, AvatarVo r)
    {
        return !(l == r);
    }
}
