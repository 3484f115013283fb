/// <summary>
/// One line of a car logo's record: when, who and at which rank it was won.
/// </summary>
public class CarLogoRecordVo
{
    public int timeStamp;
    public string playerName;
    public int rank;

    public CarLogoRecordVo(int timeStamp, string playerName, int rank)
    {
        this.timeStamp = timeStamp;
        this.playerName = playerName;
        this.rank = rank;
    }
}
