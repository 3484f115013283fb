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
		static readonly HttpClient s_Http = new HttpClient();
		static string s_EndPoint, s_Bucket;

		public static void initSDK(string json) { s_EndPoint = Field(json, "SDKOtherConfig", "endPoint"); }
		public static void createBucket(string bucket) { s_Bucket = bucket; }

		public static void putFile(string json)
		{
			string obj = Field(json, "objName");
			Report("putFile" + obj, () => s_Http.PutAsync(Url(obj), new ByteArrayContent(File.ReadAllBytes(Field(json, "filePath")))).Result.EnsureSuccessStatusCode());
		}

		public static void downFile(string json)
		{
			string obj = Field(json, "objName");
			Report("downFile" + obj, () => File.WriteAllBytes(Field(json, "filePath"), s_Http.GetByteArrayAsync(Url(obj)).Result));
		}

		static string Url(string obj) { return s_EndPoint + "/" + s_Bucket + "/" + obj; }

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
