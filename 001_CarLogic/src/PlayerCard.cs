/*
 * A plain data holder with public fields and no behaviour; the two lists, photos and hyun, are
 * never created here, so they stay null until something assigns them and readers must check before
 * iterating.
 */
using System.Collections.Generic;

/// <summary>
/// A player offered by the cupid fast invite, as the server sends it.
/// </summary>
public class PlayerCard
{
    public int playerId;
    public string playerName;
    public int playerSex;
    public int carId;
    public int carEndTime;
    public string appearString;
    public int vipLevel;
    public int level;
    public int glamour;
    public int driverLevel;
    public int integral;
    public int zoneid;
    public int memShip;
    public int petId;
    public string avatar;
    public int qualifyRank;
    public int nobleGrade;
    public int nobleLevel;
    public List<string> photos;
    public string city;
    public string signature;
    public int hotValue;
    public int vipRank;
    public int glamourRank;
    public int hotRank;
    public int score;
    public int rankLogo;
    public List<int> hyun;
}
