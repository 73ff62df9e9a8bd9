using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Play
{
	// The host's side of the engine: registers the scene table, loads the first scene, runs frames at a
	// fixed step and delivers clicks as the UI toolkits receive them.
	public static class Host
	{
		public const float FrameStep = 1f / 30f;
		// Real time given to each frame, so that the servers' answers (real sockets) arrive as frames go by.
		public static int FrameSleepMs = 3;
		public static readonly List<string> SceneLoads = new List<string>();

		public static void Start(string firstScene = "PreStartUI")
		{
			EngineHost.Reset();
			// before the prefabs are made: the ones made there are loaded with their listed scripts
			EngineHost.PrefabScripts = Scenes.PrefabScripts;
			Scenes.MakePrefabs();
			Servers.Start();
			SceneLoads.Clear();
			Scenes.Missing.Clear();
			EngineHost.SceneBuilder = Scenes.Build;
			EngineHost.SceneInBuild = Scenes.Table.ContainsKey;
			EngineHost.LeftEmpty = Scenes.LeftEmpty;
			EngineHost.SceneIndexOf = name => Array.IndexOf(BrariVex.SceneName.Values, name);
			EngineHost.SceneNameAt = i => BrariVex.SceneName.GetSceneNameByIndex(i);
			EngineHost.SceneLoaded = name => { Scenes.Loaded(name); SceneLoads.Add(name); Console.WriteLine("== scene " + name); };
			EngineHost.LoadScene(firstScene);
		}

		public static string CurrentScene { get { return Application.loadedLevelName; } }

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Step();
		}

		// Runs frames until the condition holds; false if it did not within maxFrames.
		public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done())
					return true;
				Step();
			}
			return done();
		}

		static void Step()
		{
			EngineHost.Step(FrameStep);
			System.Threading.Thread.Sleep(FrameSleepMs);
		}

		// The object at a path from a root, "Root/Child/..."; a part "Name[n]" is the n-th (from 0) of the children of that
		// name (e.g. rows made from one prefab). Nothing is made for a path that is not there.
		public static GameObject Find(string path)
		{
			IEnumerable<Transform> level = EngineHost.Roots.Select(r => r.transform);
			Transform t = null;
			foreach (string part in path.Split('/'))
			{
				System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(part, @"^(.*)\[(\d+)\]$");
				string name = m.Success ? m.Groups[1].Value : part;
				t = level.Where(c => c.name == name).ElementAtOrDefault(m.Success ? int.Parse(m.Groups[2].Value) : 0);
				if (t == null)
					return null;
				level = t.Cast<Transform>();
			}
			return t.gameObject;
		}

		// Clicks the object at the path as a touch would. With a handler name, first wires the object to that method
		// of the scene script that has it, as the scene would have (a TUI control's invoke settings, an NGUI click
		// listener); with the path "-", calls the handler alone.
		public static string Click(string path, string handler = null)
		{
			GameObject go = path == "-" ? null : Find(path);
			if (go == null && (path != "-" || handler == null))
				return "no object " + path;
			MonoBehaviour owner = null;
			MethodInfo method = null;
			if (handler != null)
			{
				// A button calls the nearest script above it that has the handler, else a shown one (the open page's).
				method = FindHandler(EngineHost.AllObjects.OrderBy(o => Above(go, o)).ThenBy(o => !o.activeInHierarchy), handler, null, out owner);
				if (owner == null)
					return "no script has " + handler;
				if (go == null)
				{
					Call(() => method.Invoke(owner, Arguments(method, null)));
					return "called " + owner.GetType().Name + "." + handler;
				}
			}
			TUIControl tui = go.GetComponents<TUIControl>().FirstOrDefault();
			if (tui != null)
			{
				if (owner != null)
				{
					tui.invokeOnEvent = true;
					tui.invokeObject = owner.gameObject;
					tui.componentName = owner.GetType().Name;
					tui.invokeFunctionName = handler;
				}
				bool took = true;
				Call(() => took = TUIControl.SimulateClick(go));
				return took ? "clicked " + path : "nothing took the click on " + path;
			}
			if (owner != null)
				UIEventListener.Get(go).onClick = clicked => method.Invoke(owner, BindingFlags.DoNotWrapExceptions, null, Arguments(method, clicked), null);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			return "clicked " + path;
		}

		// Presses (true) or releases (false) the object at the path as a touch would: NGUI's OnPress message. With a handler,
		// calls that method with the state instead, as the scene would have wired the press to it.
		public static string Press(string path, bool pressed, string handler = null)
		{
			GameObject go = path == "-" ? null : Find(path);
			if (go == null && (path != "-" || handler == null))
				return "no object " + path;
			if (handler == null)
			{
				go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
				return (pressed ? "pressed " : "released ") + path;
			}
			MonoBehaviour owner;
			MethodInfo m = FindHandler(EngineHost.AllObjects.OrderBy(o => Above(go, o)), handler, new[] { typeof(bool) }, out owner);
			if (owner == null)
				return "no script has " + handler;
			Call(() => m.Invoke(owner, new object[] { pressed }));
			return "called " + owner.GetType().Name + "." + handler + "(" + pressed + ")";
		}

		// Runs a handler as the engine runs a script's: an exception is logged (Debug.LogException) and the run goes on.
		static void Call(Action handler)
		{
			try
			{
				handler();
			}
			catch (Exception e)
			{
				Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
		}

		// The first script, in that order of objects, with the handler (taking those parameters, when given).
		static MethodInfo FindHandler(IEnumerable<GameObject> order, string handler, Type[] parameters, out MonoBehaviour owner)
		{
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (GameObject obj in order)
				foreach (MonoBehaviour mb in obj.GetComponents<MonoBehaviour>())
				{
					MethodInfo m = parameters == null ? mb.GetType().GetMethod(handler, any) : mb.GetType().GetMethod(handler, any, null, parameters, null);
					if (m != null)
					{
						owner = mb;
						return m;
					}
				}
			owner = null;
			return null;
		}

		// Types the text into the NGUI text field at the path, as the keyboard would (its change events run).
		public static string Type(string path, string text)
		{
			GameObject go = Find(path);
			if (go == null)
				return "no object " + path;
			UIInput input = go.GetComponents<UIInput>().FirstOrDefault();
			if (input == null)
				return "no text field " + path;
			input.value = text;
			return "typed into " + path;
		}

		// Drags the (pressed) object at the path by delta screen pixels: the pointer moves and the object gets NGUI's OnDrag.
		public static string Drag(string path, Vector2 delta)
		{
			GameObject go = Find(path);
			if (go == null)
				return "no object " + path;
			EngineHost.MousePosition += new Vector3(delta.x, delta.y, 0f);
			go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
			return "dragged " + path;
		}

		static int Above(GameObject go, GameObject o)
		{
			int n = 0;
			for (Transform t = go == null ? null : go.transform; t != null; t = t.parent, n++)
				if (t.gameObject == o)
					return n;
			return int.MaxValue;
		}

		static object[] Arguments(MethodInfo m, GameObject go)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				if (go != null && typeof(Component).IsAssignableFrom(pt))
					args[i] = go.GetComponent(pt);
				else if (pt == typeof(GameObject))
					args[i] = go;
				else if (pt == typeof(int) && i == 1)
					args[i] = TUIButtonClick.CommandClick;
				else
					args[i] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
			}
			return args;
		}

		// The active objects of the scene, with each label's text, each sprite's name, each bar's value and where each player stands.
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scene " + CurrentScene);
			foreach (GameObject root in EngineHost.Roots)
				Print(root.transform, 0, sb);
			return sb.ToString();
		}

		// An object is shown when the scene's table made it, or when it or a child shows a text, a sprite, a bar or a player
		// (a widget that the code disabled shows nothing).
		static bool Print(Transform t, int depth, StringBuilder sb)
		{
			if (!t.gameObject.activeSelf)
				return false;
			List<string> what = new List<string>();
			UILabel label = t.GetComponents<UILabel>().FirstOrDefault(w => w.enabled);
			if (label != null && !string.IsNullOrEmpty(label.text)) what.Add("\"" + label.text + "\"");
			UISprite sprite = t.GetComponents<UISprite>().FirstOrDefault(w => w.enabled);
			if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) what.Add("[" + sprite.spriteName + "]");
			TUIMeshSprite ts = t.GetComponents<TUIMeshSprite>().FirstOrDefault(w => w.enabled);
			if (ts != null && !string.IsNullOrEmpty(ts.texture)) what.Add("[" + ts.texture + "]");
			TUILabel tl = t.GetComponents<TUILabel>().FirstOrDefault(w => w.enabled);
			if (tl != null && !string.IsNullOrEmpty(tl.Text)) what.Add("\"" + tl.Text + "\"");
			UIProgressBar bar = t.GetComponents<UIProgressBar>().FirstOrDefault(w => w.enabled);
			if (bar != null) what.Add(bar.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
			if (t.GetComponents<CharacterController>().Any()) what.Add("@" + t.position);
			StringBuilder children = new StringBuilder();
			bool shown = false;
			foreach (Transform child in t)
				shown |= Print(child, depth + 1, children);
			if (!shown && what.Count == 0 && EngineHost.IsBlank(t.gameObject))
				return false;
			sb.Append(' ', depth * 2).Append(t.name);
			if (what.Count > 0) sb.Append("  ").Append(string.Join(" ", what));
			sb.AppendLine().Append(children);
			return true;
		}

	}
}
