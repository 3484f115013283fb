// The device and the screen of the player, in their plainest form: commands read from the console, one a line,
// carried out one a frame.
//   tap NAME [N]          presses the first (or Nth) active object named NAME (spaces and all) or whose path is or ends with NAME
//   type NAME [N] TEXT    sets the text of that object's UIInput and leaves the field (N: a number, when text follows)
//   press NAME [N]        holds a finger down on that object; release lifts it
//   touch NAME X Y        a finger at the screen point X,Y (pixels from the bottom left) while NAME gets the click, so that a
//                         3D view behind that object reads where it fell
//   axis NAME [VALUE]     sets the input axis NAME to VALUE, as a stick held over; axis NAME alone lets it go
//   wait N                runs N frames before the next command
//   push MAIN SUB JSON    the game-server stand-in sends the packet MAIN/SUB with the fields of the JSON object
//   race TYPE VALUE...    the game-server stand-in sends a race frame ("CAR") of that type, its body the values in
//                         order (b byte, i int, u uint, l long, f float: u1001 f2.5; now: the client's clock in ms,
//                         as a long), the header, length and checksum written by the game's RacePack
//   key KEY...            holds these keys (Unity key names) and releases the others; key alone releases all
//   screen                prints the objects on the UI roots that can be pressed, and the labels with their texts
//                         (a path that repeats, with its count: tap PATH N)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using NetModule;
using UnityEngine;

sealed class Commands
{
	readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
	readonly GameServer server;
	int waiting;
	GameObject pressed;

	public Commands(TextReader input, GameServer server)
	{
		this.server = server;
		new Thread(() =>
		{
			for (string line; (line = input.ReadLine()) != null;) lines.Enqueue(line);
		}) { IsBackground = true }.Start();
	}

	/// <summary>Carries out the next command, unless a wait is running.</summary>
	public void Frame()
	{
		if (waiting > 0) { waiting--; return; }
		string line;
		if (!lines.TryDequeue(out line) || line.Trim().Length == 0) return;
		var words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
				case "tap": Tap(line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries)); return;
				case "type": Type(line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)); return;
				case "wait": waiting = int.Parse(words[1]); return;
				case "push": Push(words); return;
				case "race": Race(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); return;
				case "key": Key(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); return;
				case "axis": Axis(words); return;
				case "press": Press(words); return;
				case "release": Release(); return;
				case "touch": TouchAt(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); return;
				case "screen": Screen(); return;
			}
			Console.WriteLine("> unknown command: " + line);
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is JsonException || e is ArgumentException)
		{
			Console.WriteLine("> cannot read: " + line + " (" + e.Message + ")");
		}
	}

	// The name may hold spaces (a table's row "item 0"); a number after a name that matches nothing whole picks its Nth match.
	void Tap(string[] words)
	{
		int n, space = words[1].LastIndexOf(' ');
		var go = space > 0 && int.TryParse(words[1].Substring(space + 1), out n) && Find(words[1], 1, true) == null
			? Find(words[1].Substring(0, space), n) : Find(words[1], 1);
		if (go != null) UICamera.Click(go);
	}

	void Press(string[] words)
	{
		if (pressed != null) Release();
		pressed = Find(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
		if (pressed != null) UICamera.Press(pressed, true);
	}

	void Release()
	{
		if (pressed == null) { Console.WriteLine("> release: nothing is pressed"); return; }
		UICamera.Press(pressed, false);
		pressed = null;
	}

	// The name may hold spaces; the last two words are the point.
	static void TouchAt(string[] words)
	{
		var finger = new Touch { position = new Vector2(float.Parse(words[words.Length - 2], System.Globalization.CultureInfo.InvariantCulture),
			float.Parse(words[words.Length - 1], System.Globalization.CultureInfo.InvariantCulture)), phase = TouchPhase.Ended, tapCount = 1 };
		var go = Find(string.Join(" ", words, 1, words.Length - 3), 1);
		if (go == null) return;
		UnityEngine.StandIn.Keys.Touches.Add(finger);
		UICamera.Click(go);
		UnityEngine.StandIn.Keys.Touches.Remove(finger);
	}

	void Type(string[] words)
	{
		string text = words.Length > 2 ? words[2] : "";
		var rest = text.Split(new[] { ' ' }, 2);
		int n;
		if (rest.Length < 2 || !int.TryParse(rest[0], out n)) n = 1;
		else text = rest[1];
		var go = Find(words[1], n);
		if (go == null) return;
		var input = go.GetComponent<UIInput>();
		if (input == null) { Console.WriteLine("> " + words[1] + " has no input field"); return; }
		input.value = text;
		// The typing ends: the field is deselected, as NGUI tells it when the selection moves on.
		UICamera.Notify(go, "OnSelect", false);
	}

	void Push(string[] words)
	{
		if (server == null) { Console.WriteLine("> push: the game-server stand-in does not run in this host"); return; }
		var pack = new NetPacket();
		pack.protocolMain = int.Parse(words[1]);
		pack.protocolSub = int.Parse(words[2]);
		using (var doc = JsonDocument.Parse(words.Length > 3 ? words[3] : "{}"))
			Fields(pack, doc.RootElement);
		server.Push(pack);
	}

	void Race(string[] words)
	{
		if (server == null) { Console.WriteLine("> race: the game-server stand-in does not run in this host"); return; }
		var body = new MemoryStream();
		var w = new BinaryWriter(body);
		for (int i = 2; i < words.Length; i++)
		{
			string v = words[i].Substring(1);
			switch (words[i] == "now" ? 'n' : words[i][0])
			{
				case 'n': w.Write(DateTime.Now.Ticks / 10000); break;
				case 'b': w.Write(byte.Parse(v)); break;
				case 'i': w.Write(int.Parse(v)); break;
				case 'u': w.Write(uint.Parse(v)); break;
				case 'l': w.Write(long.Parse(v)); break;
				case 'f': w.Write(float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)); break;
				default: throw new FormatException("no type letter: " + words[i]);
			}
		}
		server.Push(new RaceFrame(byte.Parse(words[1]), body.ToArray()).ToArray());
	}

	// A race frame as the race server sends it: the game's RacePack writes the header, length and checksum.
	sealed class RaceFrame : CarLogic.RacePack
	{
		readonly byte[] body;
		public RaceFrame(byte type, byte[] body) : base(0, type, 0) { this.body = body; }
		protected override void readData(BinaryReader reader) { }
		protected override void writeData(BinaryWriter writer) { writer.Write(body); }
	}

	static void Key(string[] words)
	{
		var keys = new List<KeyCode>();
		for (int i = 1; i < words.Length; i++) keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[i]));
		foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
			if (Input.GetKey(k) && !keys.Contains(k)) UnityEngine.StandIn.Keys.Release(k);
		foreach (var k in keys)
			if (!Input.GetKey(k)) UnityEngine.StandIn.Keys.Press(k);
	}

	static void Axis(string[] words)
	{
		if (words.Length > 2) UnityEngine.StandIn.Keys.Axes[words[1]] = float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture);
		else UnityEngine.StandIn.Keys.Axes.Remove(words[1]);
	}

	static void Fields(NetPacket pack, JsonElement obj)
	{
		foreach (var p in obj.EnumerateObject()) pack.SetField(p.Name, Value(p.Value));
	}

	// A JSON value as the packet carries it: whole numbers as int (long if larger), others as double, objects as packets.
	static object Value(JsonElement v)
	{
		switch (v.ValueKind)
		{
			case JsonValueKind.String: return v.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			case JsonValueKind.Number:
				int i; long l;
				if (v.TryGetInt32(out i)) return i;
				if (v.TryGetInt64(out l)) return l;
				return v.GetDouble();
			case JsonValueKind.Object:
				var pack = new NetPacket();
				Fields(pack, v);
				return pack;
			case JsonValueKind.Array:
				var items = new List<object>();
				foreach (var e in v.EnumerateArray()) items.Add(Value(e));
				return List(items);
		}
		return null;
	}

	// A list of the widest type its items need.
	static object List(List<object> items)
	{
		if (items.TrueForAll(o => o is int)) return items.ConvertAll(o => (int)o);
		if (items.TrueForAll(o => o is int || o is long)) return items.ConvertAll(o => Convert.ToInt64(o));
		if (items.TrueForAll(o => o is int || o is long || o is double)) return items.ConvertAll(o => Convert.ToDouble(o));
		if (items.TrueForAll(o => o is string)) return items.ConvertAll(o => (string)o);
		if (items.TrueForAll(o => o is bool)) return items.ConvertAll(o => (bool)o);
		return items.ConvertAll(o => o as NetPacket);
	}

	void Screen()
	{
		var counts = new Dictionary<string, int>();
		foreach (var root in Roots(true))
			Walk(root, root.name, (t, path) =>
			{
				int n;
				counts[path] = n = counts.TryGetValue(path, out n) ? n + 1 : 1;
				if (n > 1) path += " " + n;
				if (Pressable(t.gameObject)) Console.WriteLine("[" + path + "]");
				var label = t.GetComponent<UILabel>();
				if (label != null && !string.IsNullOrEmpty(label.text)) Console.WriteLine(path + ": " + label.text);
				return false;
			});
	}

	static bool Pressable(GameObject go)
	{
		foreach (var c in go.GetComponents<Component>())
			if (c is Collider || c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null)
				return true;
		return false;
	}

	// The active root objects that NGUI draws (a UIRoot or a panel on them), then with all the others.
	static List<Transform> Roots(bool ui)
	{
		var roots = new List<Transform>();
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.parent == null && (t.GetComponent<UIRoot>() != null || t.GetComponent<UIPanel>() != null)) roots.Add(t);
		if (!ui)
			foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>()) if (t.parent == null && !roots.Contains(t)) roots.Add(t);
		return roots;
	}

	// The nth active object named name, or whose path is name or ends with "/" + name: on the screen first, then anywhere.
	static GameObject Find(string name, int n, bool quiet = false)
	{
		GameObject found = null;
		int seen = 0;
		foreach (var r in Roots(false))
			if (Walk(r, r.name, (t, path) => (t.name == name || path == name || path.EndsWith("/" + name)) && ++seen == n && (found = t.gameObject) != null)) break;
		if (found == null && !quiet) Console.WriteLine("> no active object " + name + (n > 1 ? " " + n : ""));
		return found;
	}

	// Visits t and its active children depth first, by path, until visit answers true.
	static bool Walk(Transform t, string path, Func<Transform, string, bool> visit)
	{
		if (!t.gameObject.activeInHierarchy) return false;
		if (visit(t, path)) return true;
		foreach (Transform c in t)
			if (Walk(c, path + "/" + c.name, visit)) return true;
		return false;
	}
}
