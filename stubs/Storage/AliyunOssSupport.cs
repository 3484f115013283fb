// Stand-in for the Java OSS plug-in com.welveren.aliyun.AliyunOssSupport that the game calls through the JNI bridge:
// putFile and downFile PUT and GET "<endpoint>/<bucket>/<object>" (the endpoint and bucket that initSDK and createBucket
// were given), and each result goes to the game's UnityPlayerMessgeReceiver as AliyunEvent("<event>|<code>"),
// code 0 done, 1 failed, as the plug-in answers through UnitySendMessage.
using System;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;

namespace com.welveren.aliyun
{
	public static class AliyunOssSupport
	{
		static readonly HttpClient http = new HttpClient();
		static string endPoint, bucketName;

		public static void initSDK(string json) { endPoint = Field(json, "SDKOtherConfig", "endPoint"); }
		public static void createBucket(string bucket) { bucketName = bucket; }

		public static void putFile(string json)
		{
			string obj = Field(json, "objName");
			Report("putFile" + obj, () => http.PutAsync(Url(obj), new ByteArrayContent(File.ReadAllBytes(Field(json, "filePath")))).Result.EnsureSuccessStatusCode());
		}

		public static void downFile(string json)
		{
			string obj = Field(json, "objName");
			Report("downFile" + obj, () => File.WriteAllBytes(Field(json, "filePath"), http.GetByteArrayAsync(Url(obj)).Result));
		}

		static string Url(string obj) { return endPoint + "/" + bucketName + "/" + obj; }

		static void Report(string @event, Action work)
		{
			int code = 0;
			try { work(); }
			catch (Exception e) { Debug.LogWarning("OSS " + @event + ": " + e.Message); code = 1; }
			var receiver = GameObject.Find("UnityPlayerMessgeReceiver");
			if (receiver != null) receiver.SendMessage("AliyunEvent", @event + "|" + code);
		}

		static string Field(string json, params string[] path)
		{
			using (var doc = JsonDocument.Parse(json))
			{
				var e = doc.RootElement;
				foreach (var p in path) e = e.GetProperty(p);
				return e.GetString();
			}
		}
	}
}
