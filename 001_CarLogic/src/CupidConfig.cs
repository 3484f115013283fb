/*
 * Loads every cupid configuration row from the table reader into a dictionary keyed by id, once,
 * on first access to Instance. Callers then look rows up by id.
 */
using System.Collections.Generic;

public class CupidConfig
{
    private static CupidConfig m_instance = null;

    private Dictionary<int, XmlCupidConfigInfo> CupidConfigData = new Dictionary<int, XmlCupidConfigInfo>();

    private CupidConfig()
    {
        List<XmlCupidConfigInfo> configInfos = TableReader.GetInfos<XmlCupidConfigInfo>();
        for (int i = 0; i < configInfos.Count; i++)
        {

            // Dictionary.Add throws if two rows share an id, so ids in the table must be unique.
            CupidConfigData.Add(configInfos[i].id, configInfos[i]);
        }
    }
    public static CupidConfig Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new CupidConfig();
            }
            return m_instance;
        }
    }

    public XmlCupidConfigInfo GetCupidConfigInfo(int id)
    {
        // The indexer throws KeyNotFoundException for an id that was not loaded, rather than
        // returning null.
        return (CupidConfigData[id]);
    }
}




[TableFile(PK = "id")]
public class XmlCupidConfigInfo : DUniqueInfo
{
    public int id;
    public int itemId;
    public int number;
    public int privityNum;
    public int Enthrall;
    public int goalEnthrall;

}
