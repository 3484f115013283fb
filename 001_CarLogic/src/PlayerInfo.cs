/// <summary>
/// Player record filled by HouseReceive from packet fields; appear is never set there.
/// </summary>
public class PlayerInfo
{
    public int id = 0;
    public int sex = -1; // 性别
    public int level = 1;
    public string name = string.Empty;
    public int posX = 0;
    public int posY = 0;
    public string[] appear = null;
}
