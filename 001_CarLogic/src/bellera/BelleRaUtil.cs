/*
 * Loads the SDK.conf text from streaming assets, parses it into an SDKConfig array and picks the
 * passport entry. Config questions are then answered by reading fields of that entry, mostly under
 * SDKOtherConfig. The raw text, the parsed tree and the chosen entry are each cached in a field of
 * the singleton, so later calls reuse them. Most getters catch lookup and cast errors, log them
 * and fall back to an empty string or false. The static helpers convert between dictionaries,
 * lists and delimited strings.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using SimpleJSON;
using quicksdk;
using System.Linq;

namespace bellera
{
	public class BelleRaUtil
	{
		public string readStreamingFile(string name)
		{
			string streamingAssetsPath = null;
			string path = null;
			// The jar:file URL never exists as a plain file, so Android always takes the WWW
			// branch; other platforms read the plain file when it exists.
			if (Application.platform == RuntimePlatform.Android)
				streamingAssetsPath = "jar:file://" + Application.dataPath + "!/assets/" + name;
			else
				streamingAssetsPath = Path.Combine(Application.streamingAssetsPath, name);
			FileInfo info = new FileInfo(streamingAssetsPath);
			if (!info.Exists)
			{
				// When the path is not a plain file, the text is loaded through WWW by spinning on
				// isDone, which blocks the calling thread until the load finishes.
				WWW www = new WWW(streamingAssetsPath);
				while (!www.isDone)
				{
				}
				path = www.text;
			}
			else
			{
				D.Log("not android platform");
				StreamReader sr = null;
				sr = info.OpenText();
				path = sr.ReadToEnd();
				sr.Close();
				sr.Dispose();
			}
			// Storing the text here lets sSDKConfig return it on later reads instead of loading
			// the file again.
			m_sSDKConfig = path;
			D.Log("Read done: " + path);
			return path;
		}

		public string decodeJsonForJava (string strJson)
		{
			JSONNode json = JSON.Parse (strJson);
			return null;
		}

		//------------------------------- begin ---------------------------------

		static public string dictionaryToString(Dictionary<string,string> maps)
		{
			// Joins pairs as key=value separated by '&', so {a:1, b:2} gives "a=1&b=2"; null or
			// empty input gives the empty string.
			StringBuilder sbFormatData = new StringBuilder ();
			if (maps != null) 
			{
				foreach (KeyValuePair<string, string> kvp in maps) {
					if (sbFormatData.Length == 0) {
						sbFormatData.AppendFormat("{0}={1}", kvp.Key, kvp.Value);
					} else {
						sbFormatData.AppendFormat("&{0}={1}", kvp.Key, kvp.Value);
					}
				}
			}
			
			byte[] bytes = Encoding.UTF8.GetBytes(sbFormatData.ToString());
			
			string sValue = Encoding.Default.GetString(bytes);
			
			return sValue;
		}
		
		static public Dictionary<string, string> stringToDictionary(string message)
		{
			// Expects ',' between pairs and '=' inside each, so it does not read back
			// dictionaryToString's '&' output: "a=1,b=2" gives {a:1, b:2}. A pair without '='
			// throws IndexOutOfRangeException, a repeated key throws ArgumentException, and for
			// "a=b=c" only "b" is kept.
			Dictionary<string, string> dic = new Dictionary<string, string>();
			if (message != null) 
			{
				string[] sArray = message.Split(',');      
				foreach (string pair in sArray)
				{
					string[] keyAndValue = pair.Split('=');
					dic.Add(keyAndValue[0], keyAndValue[1]);
				}
			}
			
			return dic;
		}
		
		
		
		static public string ListToString(List<string> list)
		{
			// Joins items with ',', so [x, y] gives "x,y"; null gives the empty string.
			StringBuilder sbFormatList = new StringBuilder ();
			if (list != null) 
			{
				foreach (string it in list) 
				{
					if (sbFormatList.Length == 0) 
					{
						sbFormatList.AppendFormat("{0}", it);
					}
					else 
					{
						sbFormatList.AppendFormat(",{0}", it);
					}
				}
			}
			

			byte[] bytes = Encoding.UTF8.GetBytes(sbFormatList.ToString());
			
			return Encoding.Default.GetString(bytes);
		}
		
		static public List<string> StringToList(string value)
		{
			// A null value throws here, and an empty string yields a one-element list holding "";
			// items that contained commas split apart again.
			string[] arrayVar = value.Split(',');
			List<string> vars = new List<string>();
			if (arrayVar != null) {
				foreach(string part in arrayVar)
				{
					vars.Add(part);
				}
			}

			return vars;
		}	
		//-------------------------------- end ----------------------------------
		
		public String getChannelID()
		{
			// Outside SDK builds the channel is the fixed string below rather than a config value.
			if (EnvUtil.IsSdk())
				return getSDKchannelId(); 
			else
				return "4001";
		}
		
		public string getSignUrl()
		{
			string strValue = string.Empty;

			try {
				strValue = (string)PassportJsonData["SDKOtherConfig"]["checkLoginSignUrl"];
			} catch (Exception e) {
				D.LogError(e.StackTrace);
			}			
			
			return strValue;
		}
		
		public bool NeedSaveAccount
		{
			get
			{
				try
				{
					// A missing NeedSaveAccount key means false, and the value is compared
					// ignoring case, so "True" also counts.
					if (!PassportJsonData["SDKOtherConfig"].ContainsKey("NeedSaveAccount")) {
						return false;
					}
					string value = (string)PassportJsonData["SDKOtherConfig"]["NeedSaveAccount"];
					return value.Equals("true", StringComparison.OrdinalIgnoreCase);
				}
				catch (Exception e)
				{
					D.LogError(e.StackTrace);
					return false;
				}
			}
		}
		
		public static BelleRaUtil  getInstance()
		{
			if( m_instance == null)
				m_instance = new BelleRaUtil();
			
			return m_instance;
		}
		

		
		private static BelleRaUtil m_instance = null;


		/// <summary>
		/// Gets the passport json data.
		/// </summary>
		/// <value>The passport json data.</value>
		public LitJson.JsonData PassportJsonData
		{
			get
			{
				try
				{
					// Chosen once and cached: basic builds take the first SDKConfig entry, others
					// the entry whose SDKType is passport, else quick. When none is found or a
					// lookup throws, an empty JsonData is cached, so later getters index an empty
					// object instead of null.
					if (m_sPassportJsonData != null)
					{
						return m_sPassportJsonData;
					}
					
					if(EnvUtil.IsBasic())
					{
						m_sPassportJsonData = GetSdkJsonData(0); //第一个为通行证 
					}
					else
					{
						m_sPassportJsonData = GetSdkJsonData("passport");
						if( m_sPassportJsonData == null)
						{
							m_sPassportJsonData = GetSdkJsonData("quick");
						}
							
					}

					if (m_sPassportJsonData == null)
					{
						m_sPassportJsonData = new LitJson.JsonData();
					}
					
					return m_sPassportJsonData;
				}
				catch (Exception e)
				{
					D.LogError(e);
				}

				m_sPassportJsonData = new LitJson.JsonData();

				return m_sPassportJsonData;
			}
		}

		public string sSDKConfig{
			get{
				// A null field triggers the file read, whose result readStreamingFile stores; an
				// empty result stays stored and is not read again.
				if(m_sSDKConfig == null)
					return readStreamingFile("SDK.conf");
				else
					return m_sSDKConfig;
			}
			set{
				// Setting the text after GetSdkJsonData has parsed it does not refresh
				// m_sSdkJsonData or PassportJsonData, which keep the earlier parse.
				this.m_sSDKConfig = value;
			}
		}

		private string m_sSDKConfig = null;
		private JsonData m_sSdkJsonData = null;
		private JsonData m_sPassportJsonData = null;
		public BelleRaUtil()
		{
		}

		public string getPassportSDKName()
		{
			string strValue = string.Empty;
			try {
				strValue = (string)PassportJsonData["SDKName"];
			} catch (Exception e) {
				D.LogError(e.StackTrace);
			}	
			
			return strValue;
		}

		public string getOtherCfg()
		{
			string strValue = string.Empty;
			try {
				// Round-trips the entry through LitJson text into SimpleJSON and returns
				// SDKOtherConfig as JSON text, which the gamepad and helper checks search by
				// substring.
				JSONNode jsonCfg = JSON.Parse (PassportJsonData.ToJson());
				strValue = jsonCfg ["SDKOtherConfig"].ToString();
			} catch (Exception e) {
				D.LogError(e.StackTrace);
			}			
			
			return strValue;
		}

		public bool IsQuickSdk()
		{
			string strValue = string.Empty;
			try {
				strValue = (string)PassportJsonData["SDKType"];
			} catch (Exception e) {
				D.LogError(e.StackTrace);
			}
			
			return strValue == "quick";
		}

		public string getSDKchannelId()
		{
			string strValue = SdKchannelId();
			// For example, SDKchannelId "0" in a quick config returns HeroChannelID when it is
			// set, otherwise the SDK's channelType as text; any other value, or a non-quick
			// config, is returned as read.
			if (strValue.Equals("0") && IsQuickSdk())
			{
				QuickSDKImp impl = quicksdk.QuickSDKImp.getInstance();
				//当channelId为"0"时配置文件必须编辑"HeroChannelID",
				//否则无法区分100渠道
				string sJsonData = impl.getConfigValue("HeroChannelID");
				if(!String.IsNullOrEmpty(sJsonData))
				{
					return sJsonData;	
				}
				string channelType = impl.channelType().ToString();
				D.Log("quick的channelType是" + channelType);
				return channelType;
			}
			return strValue;
		}

		public string ResVersion
		{
			get
			{
				// There is no try/catch here, so any exception from the lookup or the cast reaches
				// the caller.
				return (string)PassportJsonData["Res_version"];
			}
		}


		private string SdKchannelId()
		{
			string strValue = string.Empty;	
			try {			
				strValue = (string)PassportJsonData["SDKchannelId"];	
			} catch (Exception e) {
				D.LogError(e.StackTrace);
			}
			D.Log("------getSDKchannelId=" + strValue);
			return strValue;
		}
		
		public string getPassportSDKAppkey()
		{	
			string strValue = string.Empty;						
			// Unlike AppId below, this lookup is not guarded, so an exception reaches the caller.
			strValue = (string)PassportJsonData["SDKInitConfig"]["AppKey"];
			
			D.Log("------getSDKAppkey=" + strValue);
			
			return strValue;
		}
		public string getPassportSDKAppId()
		{
			string strValue = string.Empty;								
			try {			
				strValue = (string)PassportJsonData["SDKInitConfig"]["AppId"];	
			} catch (Exception e) {
				D.LogError(e.StackTrace);
			}
			            
			D.Log("------getSDKAppId=" + strValue);
			
			return strValue;		
		}
		
		public bool getSDKIsChannelLogin()
		{
			string strValue = string.Empty;						
			try {			
				strValue = (string)PassportJsonData["SDKOtherConfig"]["isChannelLogin"];	
			} catch (Exception e) {
				D.LogError(e.StackTrace);
			}
			
			D.Log("------getSDKAppId=" + strValue);
			
			// Exact, case-sensitive match: "True" or a missing key gives false, unlike the checks
			// that ignore case.
			if(strValue == "true")
				return true;
			else
				return false;		
		}

        public bool GetSdkIsHideAccountSwitch()
        {
            return true;
        }
		
		public bool GetHeroHelperDebug()
		{
			try
			{
				string gameVisible = JsonDataEx.Get<string>(this.PassportJsonData["SDKOtherConfig"], "HeroHelperDebug");
				// True only in SDK builds, when HeroHelperDebug is present and equals "true"
				// ignoring case; any exception gives false.
				return EnvUtil.IsSdk() && !string.IsNullOrEmpty(gameVisible) && gameVisible.Equals("true", StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception ex)
			{
				D.Log(ex.StackTrace);
				return false;
			}
		}
		
		public string GetWelverenDelegate()
		{
			string strValue = string.Empty;								
			try {			
				strValue = (string)PassportJsonData["SDKOtherConfig"]["WelverenDelegate"];	
			} catch (Exception e) {
				D.LogError(e.StackTrace);
			}
			
			return strValue;		
		}
		
		
		public bool IsExitEvent()
		{
			string strValue = string.Empty;
			
			try {			
				strValue = (string)PassportJsonData["SDKOtherConfig"]["onExit"];	
			} catch (Exception e) {
				D.LogError(e.StackTrace);
			}
			
			D.Log("------IsExitEvent=" + strValue);
			
			// Same exact-match rule as isChannelLogin: only the lowercase string "true" enables
			// it.
			if(strValue == "true")
				return true;
			else
				return false;		
		} 

		public bool IsSendPlayerInfo()
		{
			string strValue = string.Empty;
			
			try {			
				strValue = (string)PassportJsonData["SDKOtherConfig"]["isSendPlayerInfo"];	
			} catch (Exception e) {
				D.LogError(e.StackTrace);
			}

			D.Log("------IsSendPlayerInfo=" + strValue);

			return strValue == "true";
		}
		
		// 可以调用使用,初始化完，获取各个SDK参数，宏，配置文件均在此
		public LitJson.JsonData GetSdkJsonData(int sdkIndex)
		{	
			LitJson.JsonData sdkConf = null;
			try
			{
				// Returns null when the config text is empty, when SDKConfig is absent, or when
				// sdkIndex is at or beyond its count, as index 2 of a two-entry array would be.
				// The parsed tree is cached and reused.
				if (string.IsNullOrEmpty(this.sSDKConfig))
				{
					return null;
				}
				
				this.m_sSdkJsonData = this.m_sSdkJsonData ?? JsonData.Parse(this.sSDKConfig);
				JsonArray jdArr = this.m_sSdkJsonData.GetJsonArray("SDKConfig");
				if (jdArr == null || jdArr.Count <= sdkIndex)
				{
					return null;
				}

				sdkConf = jdArr[sdkIndex];
				return sdkConf;
			}
			catch (Exception ex)
			{
				D.LogError(ex);
			}
			
			return null;
		}

		public LitJson.JsonData GetSdkJsonData(string sdkType)
		{	
			LitJson.JsonData sdkConf = null;
			try
			{
				if (string.IsNullOrEmpty(this.sSDKConfig))
				{
					return null;
				}
				
				this.m_sSdkJsonData = this.m_sSdkJsonData ?? JsonData.Parse(this.sSDKConfig);
				// Returns the first entry whose SDKType equals sdkType exactly; entries without
				// SDKType are skipped, and no match or any exception gives null.
				foreach (JsonData json in m_sSdkJsonData.GetJsonArray("SDKConfig"))
				{
					String str = json.ToJson();
					// 允许时再读取SDKType值
					bool isContainKey = json.ContainsKey("SDKType");
					if (isContainKey)
					{
						string value = (string)json["SDKType"];
						if (value == sdkType)
						{
							sdkConf = json;
							return sdkConf;
						}
					}
				}
			}
			catch (Exception ex)
			{
				D.LogError(ex);
			}
			return null;
		}

		public T Get<T>(LitJson.JsonData jsRoot, params string[] nodePaths)
		{
			T result = default(T);
			if (jsRoot == null)
			{
				return result;
			}
			
			if (nodePaths == null || nodePaths.Length <= 0)
			{
				return result;
			}
			
			
			JsonData js = jsRoot;
			for (int i = 0, count = nodePaths.Length; i < count; i++)
			{
				string sNode = nodePaths[i];
				if (js == null || !js.ContainsKey(sNode))
				{
					break;
				}
				js = js[sNode];
			}
			
			if (js == null)
			{
				return result;
			}
			
			try
			{
				// The node's text goes through Convert.ChangeType; a failed conversion logs and
				// returns default(T), such as null for string or 0 for int.
				result = (T)Convert.ChangeType(js.ToString(), typeof(T));
			}
			catch (Exception)
			{
				D.LogError("类型转换出错");
			}
			
			return result;
		}

		public bool getHasHeroHelper()
		{	
			bool getValue = false;	
			try {
				// The substring test on the SDKOtherConfig text guards the index below, so a
				// missing key gives false rather than a caught lookup error.
				if (this.getOtherCfg().Contains("HasHeroHelper"))
				{			
					string strValue = (string)PassportJsonData["SDKOtherConfig"]["HasHeroHelper"];
					getValue = strValue.Equals("true", StringComparison.OrdinalIgnoreCase);
				}		
			} catch (Exception e) {
				D.LogError(e.StackTrace);
			}
			return getValue;
		}
		
		public bool getHasGamePad()
		{	
			bool getValue = false;
			try
			{	
				// Both the key check and the substring test must pass, and the value must equal
				// "true" ignoring case.
				if (PassportJsonData.ContainsKey("SDKOtherConfig") && PassportJsonData["SDKOtherConfig"].ContainsKey("HasGamePad"))
				{
					string strValue = (string)PassportJsonData["SDKOtherConfig"]["HasGamePad"];
					getValue = this.getOtherCfg().Contains("HasGamePad") && strValue.Equals("true", StringComparison.OrdinalIgnoreCase);
				}
			}
			catch (Exception e)
			{
				D.LogError(e.StackTrace);
			}
			return getValue;
		}

		public bool getHasBetopGamePad()
		{	
			bool getValue = false;
			try
			{	
				if (PassportJsonData.ContainsKey("SDKOtherConfig") && PassportJsonData["SDKOtherConfig"].ContainsKey("HasBetopGamePad"))
				{
					string strValue = (string)PassportJsonData["SDKOtherConfig"]["HasBetopGamePad"];
					getValue = this.getOtherCfg().Contains("HasBetopGamePad") && strValue.Equals("true", StringComparison.OrdinalIgnoreCase);
				}
			}
			catch (Exception e)
			{
				D.LogError(e.StackTrace);
			}
			return getValue;
		}

		public bool HasFlydigiGamePad
		{
			get
			{
				// Unlike the two getters above, this one has no try/catch, so an exception while
				// reading Get's result reaches the caller.
				return Get<string>(PassportJsonData, "SDKOtherConfig", "HasFlydigiGamePad").Equals("true", StringComparison.OrdinalIgnoreCase);
			}
		}
	}
}
