/// <summary>
/// Plain record of one HouseInfo storage entry: usage flag, overlay count, grid position, rotation.
/// </summary>
public class FurnitureInfo
{
    public int tempId = 0;
    public bool isUsed = false;
    public int overlayCount = 0;
    public int posX = 0;
    public int posY = 0;
    public int angleY = 0;
}
