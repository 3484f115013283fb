/*
 * Plain record of a house's stats, players and stored furniture, partly filled from HouseReceive
 * packets.
 */
using System.Collections.Generic;

public class HouseInfo
{
    public int id = 0;
    public int glamour = 0;
    public int popularity = 0;
    public int maxSpace = 0;
    public int usedSpace = 0;
    public List<PlayerInfo> playersInfo;
    public List<FurnitureInfo> storagesInfo;

}
