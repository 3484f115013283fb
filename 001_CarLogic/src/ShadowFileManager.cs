/*
 * Handles recorded race ghost ("shadow") data: it names the record files and talks to the shadow
 * HTTP service. RecordTableItem copies a CarShadowRecor and its raw bytes and derives EncodeFile
 * from RecordTable.MakeEncodeFileName. ShadowFileManager builds list, upload and download URLs
 * under ZoneConfig.ShadowUrl. An upload first asks RankSend for an upload id and posts the bytes
 * only when the returned code is 0, running the request as a coroutine on AsyncManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using CarRaceGlobal;

public class RecordTableItem
{
	public int PlayerId;
	public string PlayerName = string.Empty;
	
	public ushort MapId;
	public int CarId;
	public int PetId = -1;
	public short[] ClotheIds;

	public uint RaceScore;
	public int[] EquipSuitPartIds = new int[5];

	public byte[] RecordFilebyte;
	public string EncodeFile = string.Empty;
	public RecordTableItem()
	{

	}
	public RecordTableItem(CarShadowRecor recor, byte[] recordFilebyte)
	{
		PlayerId = recor.PlayerId;
		MapId = recor.MapId;
		CarId = recor.CarId;
		PlayerName = recor.PlayerName;
		ClotheIds = recor.ClotheIds;
		RaceScore = recor.RaceTime;
		PetId = recor.PetId;
		EquipSuitPartIds = recor.EquipSuitPartIds;
		RecordFilebyte = recordFilebyte;

		// RaceDate is read as seconds counted from this base of 08:00, so a RaceDate of 0 gives
		// 1970-01-01 08:00:00.
		DateTime dt = new DateTime(1970, 1, 1, 8, 0, 0);
		DateTime time = dt.AddSeconds(recor.RaceDate);

		string encodeFileName = RecordTable.MakeEncodeFileName(recor.PlayerId, recor.MapId, recor.CarId, recor.RaceTime, time);
		EncodeFile = encodeFileName;
		
	}
	public override string ToString()
	{
		return string.Format("{0} {1} {2} {3} {4}", PlayerId, MapId, PlayerName, RaceScore, EncodeFile);
	}
}

public class RecordTable
{
	public RecordTable()
	{

	}

	/// <summary>
	/// The name is playerId-mapid-carId-time-date. For a raceTime of 83456 ms the time part is
	/// "01", "23" and "456" cut to "45", giving "012345". span.Minutes excludes whole hours, so a
	/// time of an hour or more loses its hour part.
	/// </summary>
	public static string MakeEncodeFileName(int playerId, int mapid, int carId, uint raceTime, DateTime raceDate)
	{
		TimeSpan span = TimeSpan.FromMilliseconds(raceTime);
		string timeText = string.Format("{0}{1}{2}", span.Minutes.ToString("D2").Substring(0, 2), span.Seconds.ToString("D2").Substring(0, 2), span.Milliseconds.ToString("D2").Substring(0, 2));
		string dateText = raceDate.ToString("yyyyMMddHHmmss");
		string fileName = string.Format("{0}-{1}-{2}-{3}-{4}", playerId, mapid, carId, timeText, dateText);
		return fileName;
	}
}

/// <summary>
/// 玩家影子及上传函数
/// </summary>

public static class ShadowFileManager
{
    public static HttpHandle GetServerShadowFileList(ShadowRankingType type, string mapId, int pageIndex,int pageSize, Action<HttpStatus,Dictionary<int,ShadowFileInfo>> callback)
    {
		var param = string.Format("mapId={0}&type={1}",mapId, (int)type);
		var url = PathExtensions.Combine(GlobalData.Instance.ZoneConfig.ShadowUrl,"list?"+param);
		// On success the "data" array is parsed into a dictionary keyed by int; on any other
		// status the callback gets null.
		return HttpUtil.LoadJson(url, (status,json)=>{
			if(status == HttpStatus.Success){
				var arr = json.Get<JsonArray>("data");

				var files = ShadowFileInfo.ParseList(arr);
				callback(status,files);
			}else{
				callback(status,null);
			}
		});

    }

    public static void UploadShadowBytes(ShadowRankingType type, int mapId, byte[] bytes,HttpUtil.ProgressAction onUploadProgress, Action<HttpStatus, byte[]> callback)
    {
        RankSend.RequestUploadId(type, mapId, (rtCode, upid)=>{
			// A non-zero return code skips the HTTP upload and reports Failure with no bytes.
			if(rtCode == 0){
				var param = string.Format("upid={0}&type={1}",upid, (int)type);
				var url = PathExtensions.Combine(GlobalData.Instance.ZoneConfig.ShadowUrl,"upload?"+param);
				var uwr = UnityWebRequest.Put(url,bytes);
				// Put wraps the bytes in an upload handler; switching the method afterwards sends
				// that same body as a raw octet-stream POST.
				uwr.method = "POST";
				uwr.uploadHandler.contentType = "application/octet-stream";
				uwr.SetRequestHeader("Content-Transfer-Encoding", "Binary");
				AsyncManager.Instance.StartCoroutine(CoDownload(uwr,callback));
			}else{
				callback(HttpStatus.Failure,null);
			}
		});
	}

	private static IEnumerator CoDownload(UnityWebRequest request, Action<HttpStatus, byte[]> callback)
	{
		// request.isError covers only transport errors; on success the callback gets null rather
		// than the response body.
		yield return request.Send();
		if(request.isError){
			D.LogError(request.error);
			callback(HttpStatus.Failure, null);
		}else{
			callback(HttpStatus.Success, null);
		}
	}

    public static HttpHandle DownloadShadowFile(ShadowRankingType type, int playerId, string mapId, HttpUtil.ProgressAction onDownloadProgress, Action<HttpStatus, byte[]> callback)
    {
		var param = string.Format("playerId={0}&mapId={1}&type={2}",playerId, mapId, (int)type);
		var url = PathExtensions.Combine(GlobalData.Instance.ZoneConfig.ShadowUrl,"download?"+param);
		// The returned handle comes from HttpUtil, which reports progress and delivers the
		// downloaded bytes with a status.
		return HttpUtil.LoadBytesWithStatus(url,callback,onDownloadProgress);
    }
}
