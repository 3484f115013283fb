/*
 * Declares a reply-code enum in which OK and Success alias SUCCESS, an interface for converting
 * column values, and SDK hooks that receive JSON configuration.
 */
using CarLogic;
using UnityEngine;
using LitJson;

public enum AliYunRepCode
{
    SUCCESS,
    FAILED,
    OK = SUCCESS,
    Success = SUCCESS,
}

public interface ITableConvert
{
	string DoPreConvert(string columnName, string columnValue);
	
	object DoConvert(string columnName, string columnValue);
}

public interface SdkInstance
{
    void OnGameAwake(JsonData cfgData);

    void OnDownloadFinished(JsonData cfgData);
}
