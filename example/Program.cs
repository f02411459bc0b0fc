// The start: does the engine's part for this game and nothing more. It starts the backend and the
// room server stand-ins on loopback, registers the two scenes, loads scene 0 and then reads typed
// lines from standard input (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Console.OutputEncoding = Encoding.UTF8;
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim() == "quit") break;
			Console.WriteLine("> " + line);
			Commands.Run(line);
			if (EngineHost.QuitRequested) break;
		}
		Backend.BackendServer.Stop();
	}

	/// <summary>The backend, the room server and scene 0, as the game is started on a device.</summary>
	public static void Start()
	{
		Backend.BackendServer.Start();
		RoomServer.Start();
		Scenes.Register();
		EngineHost.LoadScene(0);
	}
}

/// <summary>The room server stand-in, listening on the port the topics name.</summary>
public static class RoomServer
{
	public const int Port = 7777;

	public static void Start()
	{
		GameObject go = new GameObject("NetworkMasterServer");
		go.AddComponent<NetworkMasterServer>();
		UnityEngine.Object.DontDestroyOnLoad(go);
	}
}

/// <summary>The typed lines: button calls, Inspector values, added objects, time, keys and the screen.</summary>
public static class Commands
{
	public static void Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string rest = words.Length > 1 ? words[1].Trim() : null;
		try {
			switch (words[0]) {
				case "wait": EngineHost.Run(float.Parse(rest ?? "1", CultureInfo.InvariantCulture)); return;
				case "key": EngineHost.PressKey(Enum.Parse<KeyCode>(rest, true)); EngineHost.Frame(); return;
				case "mouse": EngineHost.PressMouse(int.Parse(rest)); EngineHost.Frame(); return;
				case "screen": Console.Write(Screen()); return;
				case "add": Add(rest); EngineHost.Frame(); return;
				case "set": Set(rest); EngineHost.Frame(); return;
				default: Call(words[0], rest); EngineHost.Frame(); return;
			}
		}
		catch (Exception e) {
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.WriteLine("Error: " + e.GetType().Name + ": " + e.Message);
		}
	}

	/// <summary>Target.Method [arg], as a UI button's click calls a public method; a method of
	/// several parameters takes as many space-separated words.</summary>
	static void Call(string target, string arg)
	{
		int dot = target.LastIndexOf('.');
		if (dot < 0) throw new ArgumentException("unknown command " + target);
		string name = target.Substring(dot + 1);
		string[] words = arg == null ? new string[0] : arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		foreach (Component c in Targets(target.Substring(0, dot))) {
			MethodInfo[] methods = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance);
			MethodInfo m = methods.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (arg == null ? 0 : 1))
				?? methods.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == words.Length);
			if (m == null) continue;
			string[] values = m.GetParameters().Length == 1 ? new[] { arg } : words;
			object[] args = m.GetParameters().Select((p, i) => Convert(values[i], p.ParameterType)).ToArray();
			object result = m.Invoke(c, args);
			if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
			return;
		}
		throw new ArgumentException("no public method " + target);
	}

	/// <summary>set Target.field value, as the Inspector sets a public field.</summary>
	static void Set(string rest)
	{
		string[] parts = rest.Split(' ', 2);
		int dot = parts[0].LastIndexOf('.');
		string name = parts[0].Substring(dot + 1);
		foreach (Component c in Targets(parts[0].Substring(0, dot))) {
			FieldInfo f = c.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
			PropertyInfo p = c.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (f != null) { f.SetValue(c, Convert(parts.Length > 1 ? parts[1] : "", f.FieldType)); return; }
			if (p != null && p.CanWrite) { p.SetValue(c, Convert(parts.Length > 1 ? parts[1] : "", p.PropertyType)); return; }
		}
		throw new ArgumentException("no public field " + parts[0]);
	}

	/// <summary>add Type: a new active object with that component, its UI fields filled as in the scenes.</summary>
	static void Add(string typeName)
	{
		Type t = FindType(typeName) ?? throw new ArgumentException("no type " + typeName);
		GameObject go = Scenes.Root(t.Name, t);
		Scenes.Fill(go.GetComponent(t));
		go.SetActive(true);
	}

	/// <summary>The components of the active object with that name, else the first active instance of that type.</summary>
	static Component[] Targets(string target)
	{
		GameObject go = GameObject.Find(target);
		if (go != null) return go.GetComponents<Component>();
		Type t = FindType(target);
		if (t != null) {
			foreach (GameObject o in EngineHost.Objects) {
				Component c = o.activeInHierarchy ? o.GetComponent(t) : null;
				if (c != null) return new[] { c };
			}
		}
		throw new ArgumentException("no active " + target);
	}

	static Type FindType(string name)
	{
		foreach (Assembly a in new[] { typeof(UIManagerGamePlay).Assembly, typeof(GameObject).Assembly })
			foreach (Type t in a.GetTypes())
				if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
		return null;
	}

	static object Convert(string value, Type type)
	{
		if (type == typeof(GameObject)) return Find(value) ?? throw new ArgumentException("no object " + value);
		if (typeof(Component).IsAssignableFrom(type)) return Find(value)?.GetComponent(type);
		if (type == typeof(string)) return value;
		if (type.IsEnum) return Enum.Parse(type, value, true);
		MethodInfo fromFloat = type.GetMethod("op_Implicit", new[] { typeof(float) });
		if (fromFloat != null) return fromFloat.Invoke(null, new object[] { float.Parse(value, CultureInfo.InvariantCulture) });
		return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
	}

	/// <summary>An object by name, active ones first (an argument that names a GameObject passes it).</summary>
	static GameObject Find(string name)
	{
		return GameObject.Find(name) ?? EngineHost.Objects.FirstOrDefault(o => o.name == name);
	}

	/// <summary>The active objects with their texts and sprites, as a person would see them.</summary>
	public static string Screen()
	{
		var sb = new StringBuilder();
		foreach (GameObject go in EngineHost.Objects)
			if (go.transform.parent == null) Print(go, 0, sb);
		return sb.ToString();
	}

	static void Print(GameObject go, int depth, StringBuilder sb)
	{
		if (!go.activeSelf) return;
		Text text = go.GetComponent<Text>();
		Image image = go.GetComponent<Image>();
		if (text == null || !string.IsNullOrEmpty(text.text) || go.transform.childCount > 0) {
			sb.Append(new string(' ', depth * 2)).Append(go.name);
			if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(": \"").Append(text.text).Append('"');
			if (image != null && image.sprite != null)
				sb.Append(" [").Append(string.IsNullOrEmpty(image.sprite.name) ? "picture " + image.sprite.texture.width + "x" + image.sprite.texture.height : image.sprite.name).Append(']');
			sb.AppendLine();
		}
		for (int i = 0; i < go.transform.childCount; i++) Print(go.transform.GetChild(i).gameObject, depth + 1, sb);
	}
}
