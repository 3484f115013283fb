using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Glow11;
using CarRaceGlobal;

internal class BundleViewer : DemoBase {
	#region const
	private string[] typeList = new string[]{
		"Icon",
		"Suit",
		"Ubody",
		"Lbody",
		"Hair",
		"Face",
		"Wing",
		"Hold",
		"Tail",
		"Glass",
		"Hand",
		"Tire",
		"Effect"
	};
	#endregion
	#region DATA
	private Dictionary<int, ItemTemplateInfo> suit_Dict = new Dictionary<int, ItemTemplateInfo>();
	private Dictionary<int, ItemTemplateInfo> uBody_Dict = new Dictionary<int, ItemTemplateInfo>();
	private Dictionary<int, ItemTemplateInfo> lBody_Dict = new Dictionary<int, ItemTemplateInfo>();
	private Dictionary<int, ItemTemplateInfo> hair_Dict = new Dictionary<int, ItemTemplateInfo>();
	private Dictionary<int, ItemTemplateInfo> face_Dict = new Dictionary<int, ItemTemplateInfo>();
	private Dictionary<int, ItemTemplateInfo> hand_Dict = new Dictionary<int, ItemTemplateInfo>();
	private Dictionary<int, ItemTemplateInfo> wing_Dict = new Dictionary<int, ItemTemplateInfo>();
	private Dictionary<int, ItemTemplateInfo> hold_Dict = new Dictionary<int, ItemTemplateInfo>();
	private Dictionary<int, ItemTemplateInfo> glass_Dict = new Dictionary<int, ItemTemplateInfo>();
	#endregion

	#region variables
	private int currType;
	private Vector2 suitPos;

	private Dictionary<int, SuitInfo> suitInfos;
	private int[] suitKeys = new int[0];

	private GameObject modelObject;

	string error = string.Empty;
	#endregion

	public BundleViewer(AbstractView v)
		: base(v) {

		// 初始化config
		Singleton<GlobalData>.Instance.XmlDatas["suit_config.bytes"] = readConfig("suit_config");
		Singleton<GlobalData>.Instance.XmlDatas["shop_catalog_list.bytes"] = readConfig("shop_catalog_list");
		Singleton<GlobalData>.Instance.XmlDatas["item_template_list.bytes"] = readConfig("item_template_list");

		Singleton<GlobalData>.Instance.InitConfig(analysDatas, null);
	}

	#region init
	public string readConfig(string fileName, string ext = "bytes") {
		#if UNITY_IOS
		string data = System.IO.File.ReadAllText(PathExtensions.Combine(Application.dataPath, "RawResources", "Configs", fileName).Ext(ext), System.Text.Encoding.Default);
		#else
		string data = System.IO.File.ReadAllText(PathExtensions.Combine(Application.dataPath, "RawResources", "Configs", fileName).Ext(ext));
		#endif
		return data;
	}

	private void analysDatas() {
		var list = ShopCatalogConfig.GetInstance().GetAllDressUp();
		for(int i = 0; i < list.Count; i++) {
			var item = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(list[i].m_templateId);
			if(item != null) {
				switch(item.m_subItemType) {
					case 15:// 套装
						suit_Dict.Add(item.m_templateId, item);
						break;
					case 2:// 上装
						uBody_Dict.Add(item.m_templateId, item);
						break;
					case 3:// 下装
						lBody_Dict.Add(item.m_templateId, item);
						break;
					case 4:// 头发
						hair_Dict.Add(item.m_templateId, item);
						break;
					case 5:// 脸
						face_Dict.Add(item.m_templateId, item);
						break;
					case 10:// 手
						hand_Dict.Add(item.m_templateId, item);
						break;
					case 6:// 翅膀
						wing_Dict.Add(item.m_templateId, item);
						break;
					case 7:// 手持
						hold_Dict.Add(item.m_templateId, item);
						break;
					case 9:// 眼镜
						glass_Dict.Add(item.m_templateId, item);
						break;
				}
			} else {
				D.Log("-------------------------------------------------");
				D.LogWarning("Tool Viewer >> No Item Matched >> templateId = " + list[i].m_templateId);
			}
		}
		D.LogWarning("Tool Viewer >> AnalysDatas Done");
	}
	#endregion

	#region menu
	protected override void drawMenu() {
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		for(int i = 0; i < typeList.Length; i++) {
			drawTypeButtons(i);
		}
		GUILayout.EndVertical();

		switch(currType) {
			case 1: drawSuit(); break;
			case 2: break;
			case 3: break;
			case 4: drawHair(); break;
			case 5: drawFace(); break;
			case 6: drawWing(); break;
			case 7: drawHold(); break;
			case 8: break;
			case 9: drawGlass(); break;
			case 10: drawHand(); break;
		}
		GUILayout.EndHorizontal();
	}

	private void drawTypeButtons(int id) {
		GUILayout.BeginHorizontal();
		GUILayout.Toggle(id == currType, string.Empty);
		if(GUILayout.Button(typeList[id], GUILayout.Width(80), GUILayout.Height(20))) {
			currType = id;
		}
		GUILayout.EndHorizontal();
	}
	#endregion


	#region draw type
	private void drawSuit() {
		GUILayout.BeginVertical();
		drawSuitList();
		GUILayout.EndVertical();
	}

	private void drawUBody() {
		GUILayout.BeginVertical();
		drawUBodyList();
		GUILayout.EndVertical();
	}

	private void drawLBody() {
		GUILayout.BeginVertical();
		drawLBodyList();
		GUILayout.EndVertical();
	}

	private void drawHair() {
		GUILayout.BeginVertical();
		drawHairList();
		GUILayout.EndVertical();
	}

	private void drawFace() {
		GUILayout.BeginVertical();
		drawFaceList();
		GUILayout.EndVertical();
	}

	private void drawWing() {
		GUILayout.BeginVertical();
		drawWingList();
		GUILayout.EndVertical();
	}

	private void drawHold() {
		GUILayout.BeginVertical();
		drawHoldList();
		GUILayout.EndVertical();
	}

	private void drawGlass() {
		GUILayout.BeginVertical();
		drawGlassList();
		GUILayout.EndVertical();
	}

	private void drawHand() {
		GUILayout.BeginVertical();
		drawHandList();
		GUILayout.EndVertical();
	}
	#endregion



	#region draw List
	private void drawSuitList() {
		suitPos = GUILayout.BeginScrollView(suitPos, GUILayout.MinWidth(200));
		foreach(var i in suit_Dict) {
			GUILayout.BeginHorizontal();
			GUILayout.Box(i.Value.m_itemName.ToString());
			if(GUILayout.Button("Load")) {
				loadSuit(i.Value);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}

	private void loadSuit(ItemTemplateInfo info) {
		string[] apear = Utils.AnalyzeApearStringSuit(info.m_templateId.ToString(), ref info.m_templateId, info.m_needSex);

		Loading.ShowSimple(-1, true, null);
		try {
			Singleton<ResourcesManager>.Instance.Character(apear, suitLoaded, null);
		} catch(System.Exception ex) {
			StringBuilder sb = new StringBuilder();
			sb.Append("Suit error. id = ").Append(info.m_templateId).AppendLine();

			foreach(var item in apear) {
				sb.Append(item).Append(" ");
			}
			sb.AppendLine().Append(ex.ToString());

			error = sb.ToString();
			Loading.DismissSimple();
		}
	}

	private void suitLoaded(CharacterGenerate cg, object o) {
		if(modelObject) {
			Object.Destroy(modelObject);
		}

		Camera cam = Camera.main;
		if(cam == null) {
			cam = new GameObject("Cam").AddComponent<Camera>();
		}

		GameObject go = cg.BaseObjectInstance;
		go.transform.localPosition = new Vector3(1, 342, 0);
		go.transform.localRotation = Quaternion.Euler(new Vector3(312, 255, 285));
		modelObject = go;
		Loading.DismissSimple();
	}

	private void drawUBodyList() {
		suitPos = GUILayout.BeginScrollView(suitPos, GUILayout.MinWidth(200));
		foreach(var i in uBody_Dict) {
			GUILayout.BeginHorizontal();
			GUILayout.Box(i.Value.m_itemName.ToString());
			if(GUILayout.Button("Load")) {
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}

	private void drawLBodyList() {
		suitPos = GUILayout.BeginScrollView(suitPos, GUILayout.MinWidth(200));
		foreach(var i in lBody_Dict) {
			GUILayout.BeginHorizontal();
			GUILayout.Box(i.Value.m_itemName.ToString());
			if(GUILayout.Button("Load")) {
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}

	private void drawHairList() {
		suitPos = GUILayout.BeginScrollView(suitPos, GUILayout.MinWidth(200));
		foreach(var i in hair_Dict) {
			GUILayout.BeginHorizontal();
			GUILayout.Box(i.Value.m_itemName.ToString());
			if(GUILayout.Button("Load")) {
				loadHair(i.Value);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}

	private void loadHair(ItemTemplateInfo info) {
		string[] strs = info.m_pic.Split('_');
		string filePath = "Cloth-" + strs[0] + "-" + info.m_pic;
		D.Log("????>>>>>>>>filePath = " + filePath);
		Singleton<ResourcesManager>.Instance.CreatBase(filePath, "rendererobject", (BaseGenerate bg, object o) => {
			if(modelObject) {
				Object.Destroy(modelObject);
			}

			GameObject go = bg.BaseObjectInstance;
			go.transform.localPosition = new Vector3(0.7f, 342, -0.5f);
			go.transform.localRotation = Quaternion.Euler(new Vector3(344, 352, 216));
			go.transform.localScale = new Vector3(1, 1, 1);
			modelObject = go;
		}, null);
	}

	private void drawFaceList() {
		suitPos = GUILayout.BeginScrollView(suitPos, GUILayout.MinWidth(200));
		foreach(var i in face_Dict) {
			GUILayout.BeginHorizontal();
			GUILayout.Box(i.Value.m_itemName.ToString());
			if(GUILayout.Button("Load")) {
				loadFace(i.Value);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}

	private void loadFace(ItemTemplateInfo info) {
		string[] strs = info.m_pic.Split('_');
		string filePath = "Cloth-" + strs[0] + "-" + info.m_pic;
		D.Log("????>>>>>>>>filePath = " + filePath);
		Singleton<ResourcesManager>.Instance.CreatBase(filePath, "rendererobject", (BaseGenerate bg, object o) => {
			if(modelObject) {
				Object.Destroy(modelObject);
			}

			Camera cam = Camera.main;
			if(cam == null) {
				cam = new GameObject("Cam").AddComponent<Camera>();
			}

			GameObject go = bg.BaseObjectInstance;
			go.transform.localPosition = new Vector3(0.2f, 342.22f, 0);
			go.transform.localRotation = Quaternion.Euler(new Vector3(326, 359, 210));
			go.transform.localScale = new Vector3(1, 1, 1);
			modelObject = go;
		}, null);
	}

	private void drawWingList() {
		suitPos = GUILayout.BeginScrollView(suitPos, GUILayout.MinWidth(200));
		foreach(var i in wing_Dict) {
			GUILayout.BeginHorizontal();
			GUILayout.Box(i.Value.m_itemName.ToString());
			if(GUILayout.Button("Load")) {
				loadWing(i.Value);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}

	private void loadWing(ItemTemplateInfo info) {
		string[] strs = info.m_pic.Split('_');
		string filePath = "Cloth-" + strs[0] + "-" + info.m_pic;
		D.Log("????>>>>>>>>filePath = " + filePath);
		Singleton<ResourcesManager>.Instance.CreatBase(filePath, (BaseGenerate bg, object o) => {
			if(modelObject) {
				Object.Destroy(modelObject);
			}

			Camera cam = Camera.main;
			if(cam == null) {
				cam = new GameObject("Cam").AddComponent<Camera>();
			}

			GameObject go = bg.BaseObjectInstance;
			go.transform.localPosition = new Vector3(0.5f, 342, 0.5f);
			go.transform.localRotation = Quaternion.Euler(new Vector3(39, 101, 95));
			modelObject = go;
		}, null, true, false);
	}

	private void drawHoldList() {
		suitPos = GUILayout.BeginScrollView(suitPos, GUILayout.MinWidth(200));
		foreach(var i in hold_Dict) {
			GUILayout.BeginHorizontal();
			GUILayout.Box(i.Value.m_itemName.ToString());
			if(GUILayout.Button("Load")) {
				loadHold(i.Value);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}

	private void loadHold(ItemTemplateInfo info) {
		string[] strs = info.m_pic.Split('_');
		string filePath = "Cloth-" + strs[0] + "-" + info.m_pic;
		D.Log("????>>>>>>>>filePath = " + filePath);
		Singleton<ResourcesManager>.Instance.CreatBase(filePath, (BaseGenerate bg, object o) => {
			if(modelObject) {
				Object.Destroy(modelObject);
			}

			Camera cam = Camera.main;
			if(cam == null) {
				cam = new GameObject("Cam").AddComponent<Camera>();
			}

			GameObject go = bg.BaseObjectInstance;
			go.transform.localPosition = new Vector3(0.5f, 342, 0.5f);
			modelObject = go;
		}, null, true, false);
	}

	private void drawGlassList() {
		suitPos = GUILayout.BeginScrollView(suitPos, GUILayout.MinWidth(200));
		foreach(var i in glass_Dict) {
			GUILayout.BeginHorizontal();
			GUILayout.Box(i.Value.m_itemName.ToString());
			if(GUILayout.Button("Load")) {
				loadGlass(i.Value);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}

	private void loadGlass(ItemTemplateInfo info) {
		string[] strs = info.m_pic.Split('_');
		string filePath = "Cloth-" + strs[0] + "-" + info.m_pic;
		D.Log("????>>>>>>>>filePath = " + filePath);
		Singleton<ResourcesManager>.Instance.CreatBase(filePath, (BaseGenerate bg, object o) => {
			if(modelObject) {
				Object.Destroy(modelObject);
			}


			Camera cam = Camera.main;
			if(cam == null) {
				cam = new GameObject("Cam").AddComponent<Camera>();
			}

			GameObject go = bg.BaseObjectInstance;
			go.transform.localPosition = new Vector3(0.2f, 343, 0.5f);
			go.transform.localRotation = Quaternion.Euler(new Vector3(310f, 90f, 0));
			modelObject = go;
		}, null, true, false);
	}

	private void drawHandList() {
		suitPos = GUILayout.BeginScrollView(suitPos, GUILayout.MinWidth(200));
		foreach(var i in hand_Dict) {
			GUILayout.BeginHorizontal();
			GUILayout.Box(i.Value.m_itemName.ToString());
			if(GUILayout.Button("Load")) {
				loadHand(i.Value);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}

	private void loadHand(ItemTemplateInfo info) {
		string[] strs = info.m_pic.Split('_');
		string filePath = "Cloth-" + strs[0] + "-" + info.m_pic;
		D.Log("????>>>>>>>>filePath = " + filePath);
		Singleton<ResourcesManager>.Instance.CreatBase(filePath, "rendererobject", (BaseGenerate bg, object o) => {
			if(modelObject) {
				Object.Destroy(modelObject);
			}

			Camera cam = Camera.main;
			if(cam == null) {
				cam = new GameObject("Cam").AddComponent<Camera>();
			}

			GameObject go = bg.BaseObjectInstance;
			go.transform.localPosition = new Vector3(0.3f, 342, 0);
			go.transform.localRotation = Quaternion.Euler(new Vector3(340f, 350, 260f));
			modelObject = go;
		}, null);
	}
	#endregion
}
