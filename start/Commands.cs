// The typed commands: what a player's finger, the OS and the physics engine would do to the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

static class Commands
{
	static CultureInfo inv = CultureInfo.InvariantCulture;

	/// <summary>
	/// Steps the engine loop n frames; Run follows each handled command with six, so its effects
	/// settle before the next line.
	/// </summary>
	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			EngineLoop.Frame();
	}

	// Runs one command line; false on quit.
	public static bool Run(string line)
	{
		List<string> a = Split(line);
		string cmd = a[0];
		// The text after the command word, trimmed and with outer quotes removed, so show, enter
		// and gui take names with spaces unquoted.
		string rest = line.Substring(line.IndexOf(cmd) + cmd.Length).Trim().Trim('"');
		try
		{
			switch (cmd)
			{
				case "quit":
					EngineLoop.Quit();
					return false;
				// Returning here skips the six settling frames, so wait advances only the time it
				// is given.
				case "wait":
					EngineLoop.RunFor(float.Parse(a[1], inv));
					return true;
				case "tap":
					Tap(a[1], a[2], a.GetRange(3, a.Count - 3));
					break;
				case "key":
					Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
					break;
				case "swipe":
					Swipe(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])));
					break;
				case "place":
					{
						// The name is every word between the command and the last three numbers,
						// so place My Box 1 2 3 moves My Box to (1, 2, 3); too few words throw.
						GameObject go = Need(string.Join(" ", a.GetRange(1, a.Count - 4)));
						if (go != null)
							go.transform.position = new Vector3(F(a[a.Count - 3]), F(a[a.Count - 2]), F(a[a.Count - 1]));
						break;
					}
				case "enter":
					{
						GameObject go = Need(rest);
						GameObject ball = Scene.Find("Ball");
						if (go != null)
							go.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
						break;
					}
				case "gui":
					// With a label, GUI.Click is followed by its own GUI pass; the pass below runs
					// in both cases, and GUI.drawn is printed after it.
					if (rest.Length > 0)
					{
						GUI.Click(rest);
						EngineLoop.SendGUI();
					}
					EngineLoop.SendGUI();
					foreach (string s in GUI.drawn)
						Console.WriteLine("  " + s);
					break;
				case "pause":
					EngineLoop.SendApplicationFocus(false);
					EngineLoop.SendApplicationPause(true);
					break;
				case "resume":
					EngineLoop.SendApplicationPause(false);
					EngineLoop.SendApplicationFocus(true);
					break;
				case "show":
					Show(rest);
					break;
				default:
					Console.WriteLine("error: unknown command " + cmd);
					return true;
			}
			Frames(6);
		}
		catch (Exception e)
		{
			// Methods called through reflection wrap their exceptions in
			// TargetInvocationException, so the inner one is printed; Run still returns true, and
			// the script goes on.
			Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e));
		}
		return true;
	}

	static float F(string s)
	{
		return float.Parse(s, inv);
	}

	// Words, or "quoted words" for names with spaces.
	static List<string> Split(string line)
	{
		List<string> a = new List<string>();
		// A quoted run gives its contents without the quotes, e.g. tap "Play Button" OnClick gives
		// tap, Play Button, OnClick.
		foreach (Match m in Regex.Matches(line, "\"([^\"]*)\"|(\\S+)"))
			a.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Value);
		return a;
	}

	static GameObject Need(string name)
	{
		GameObject go = Scene.Find(name);
		if (go == null)
			Console.WriteLine("error: no object " + name);
		return go;
	}

	// A tap on a button wired in the scene: a public method of a component of the active object.
	static void Tap(string name, string method, List<string> args)
	{
		GameObject go = Scene.Find(name);
		if (go == null || !go.activeInHierarchy)
		{
			Console.WriteLine("error: no active object " + name);
			return;
		}
		foreach (Component c in go.GetComponents<Component>())
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] ps = m.GetParameters();
				// Each public method of that name with at least as many parameters as arguments is
				// tried in turn, and the first whose values all convert is invoked; e.g. Foo(int
				// n, bool b = false) with 3 gets 3 and false.
				if (m.Name != method || args.Count > ps.Length)
					continue;
				object[] values = new object[ps.Length];
				bool ok = true;
				for (int i = 0; i < ps.Length && ok; i++)
				{
					try { values[i] = i < args.Count ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue; }
					catch (Exception) { ok = false; }
					// A parameter left without an argument needs a default; otherwise this
					// candidate is dropped.
					ok = ok && (i < args.Count || ps[i].HasDefaultValue);
				}
				if (!ok)
					continue;
				m.Invoke(c, values);
				return;
			}
		Console.WriteLine("error: no method " + method + " on " + name);
	}

	// A number, bool, enum name or text; an object's name for an object or component parameter.
	static object Convert(string s, Type t)
	{
		// Enum names match regardless of case, and other plain types parse with the invariant
		// culture.
		if (t.IsEnum)
			return Enum.Parse(t, s, true);
		if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
			return System.Convert.ChangeType(s, t, inv);
		// A name with no object or no such component throws, which rejects the candidate in Tap.
		GameObject go = Scene.Find(s);
		object v = go == null ? null : t == typeof(GameObject) ? (object)go : go.GetComponent(t);
		if (v == null)
			throw new ArgumentException(s);
		return v;
	}

	static void Swipe(Vector2 from, Vector2 to)
	{
		Vector2 prev = from;
		// Ten frames from start to end inclusive (i / 9 runs 0 to 1): Began, eight Moved, then
		// Ended, with the first delta zero; e.g. (0,0) to (90,0) steps by 10.
		for (int i = 0; i < 10; i++)
		{
			Vector2 p = Vector2.Lerp(from, to, i / 9f);
			TouchPhase phase = i == 0 ? TouchPhase.Began : (i == 9 ? TouchPhase.Ended : TouchPhase.Moved);
			Input.SetTouches(new Touch { fingerId = 0, position = p, deltaPosition = p - prev, deltaTime = 1f / 60f, tapCount = 1, phase = phase });
			EngineLoop.Frame();
			prev = p;
		}
	}

	// The object's state, the texts and sprites under it (inactive ones marked) and the clips it plays.
	static void Show(string name)
	{
		GameObject go = Need(name);
		if (go == null)
			return;
		Vector3 v = go.transform.position;
		Console.WriteLine(name + (go.activeInHierarchy ? " active" : " inactive") + string.Format(inv, " at {0:0.##} {1:0.##} {2:0.##}", v.x, v.y, v.z));
		foreach (Graphic g in go.GetComponentsInChildren<Graphic>(true))
		{
			Text text = g as Text;
			Image image = g as Image;
			if (text == null && (image == null || image.sprite == null))
				continue;
			string path = g.name;
			// Prepends ancestor names up to go, so a title under go's child panel prints as
			// panel/title, while a graphic on go itself keeps its own name.
			for (Transform p = g.transform.parent; g.transform != go.transform && p != go.transform; p = p.parent)
				path = p.name + "/" + path;
			Console.WriteLine("  " + path + (g.gameObject.activeInHierarchy ? "" : " (inactive)") + ": " + (text != null ? text.text : "[" + image.sprite.name + "]"));
		}
		foreach (AudioSource source in go.GetComponents<AudioSource>())
			if (source.isPlaying && source.clip != null)
				Console.WriteLine("  playing: " + source.clip.name);
	}
}
