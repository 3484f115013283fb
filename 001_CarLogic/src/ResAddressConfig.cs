/*
 * Singleton exposing a string-keyed dictionary of ResAddressInfo records, each holding id, state
 * and URL strings, through AddressInfo; its IInit Init method has an empty body.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class ResAddressConfig : Singleton<ResAddressConfig>, IInit
{
    private Dictionary<string, ResAddressInfo> resAddressInfo;

    public ResAddressConfig()
    {
       
    }

    public Dictionary<string, ResAddressInfo> AddressInfo
    {
        get
        {
            return resAddressInfo;
        }
    }
    public void Init()
    {
    }
}

public class ResAddressInfo
{
    public string Id = string.Empty;
    public string State = string.Empty;
    public string Url = string.Empty;
}
