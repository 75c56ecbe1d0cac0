// Stand-in for the device and the renderer: typed commands (input), object paths, and `dump` of the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace StandIn
{
	internal static class Commands
	{
		internal static readonly Dictionary<string, Action<string[]>> extra = new Dictionary<string, Action<string[]>>();
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		// A typed argument as the receiving method's parameter takes it (bool, a number, an enum), as wiring would.
		static object Typed(GameObject go, string method, string text)
		{
			foreach (Component c in go.components)
			{
				Type t = c is MonoBehaviour ? Messages.Find(c.GetType(), method, 1)?.GetParameters()[0].ParameterType : null;
				if (t == null || t == typeof(string) || t == typeof(object)) continue;
				return t.IsEnum ? Enum.Parse(t, text, true) : Convert.ChangeType(text, t, Inv);
			}
			return text;
		}

		internal static void Apply(string line)
		{
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return;
			string[] rest = w.Skip(1).ToArray();
			switch (w[0])
			{
				// Invokes onClick directly, so its listeners run even when the Button is not
				// interactable or its object is inactive (Find also reaches inactive objects),
				// unlike a real click in Unity, which the Button ignores unless it is active and
				// interactable.
				case "click": Part<Button>(w)?.onClick.Invoke(); break;
				case "type":
					InputField field = Part<InputField>(w);
					if (field != null) field.text = line.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(2) ?? string.Empty;
					break;
				case "key":
					if (w.Length == 2 && Enum.TryParse(w[1], true, out KeyCode key)) Input.keysDown.Add(key);
					else Error("unknown key: " + line);
					break;
				case "axis":
					if (w.Length != 3) { Error("usage: axis H V"); break; }
					Input.axes["Horizontal"] = Num(w[1]);
					Input.axes["Vertical"] = Num(w[2]);
					break;
				case "mouse":
					if (w.Length != 4) { Error("usage: mouse X Y down|up"); break; }
					Input._mousePosition = new Vector3(Num(w[1]), Num(w[2]), 0);
					Input.mouseDown = w[3] == "down";
					break;
				case "touch":
					Input.touches.Clear();
					for (int i = 1; i + 1 < w.Length; i += 2) Input.touches.Add(new Vector2(Num(w[i]), Num(w[i + 1])));
					break;
				case "send":
					GameObject go = Target(w, 3);
					if (go == null) break;
					if (w.Length > 3) go.SendMessage(w[2], Typed(go, w[2], string.Join(" ", w.Skip(3))));
					else go.SendMessage(w[2]);
					break;
				case "wait": Loop.waitUntil = Loop.time + (w.Length > 1 ? Num(w[1]) : 0); break;
				case "dump": Engine.Output.Write(Dump(w.Length > 1 ? w[1] : null)); Engine.Output.Flush(); break;
				case "quit": Application.Quit(); break;
				default:
					if (extra.TryGetValue(w[0], out Action<string[]> handler)) handler(rest);
					else Error("unknown command: " + line);
					break;
			}
		}

		static float Num(string s) { return float.Parse(s, Inv); }

		static void Error(string message) { Engine.Print("error: " + message); }

		static GameObject Target(string[] w, int words)
		{
			if (w.Length < words) { Error("usage: " + w[0] + " PATH" + (words > 2 ? " ..." : "")); return null; }
			GameObject go = Find(w[1]);
			if (go == null) Error("no object at " + w[1]);
			return go;
		}

		static T Part<T>(string[] w) where T : Component
		{
			GameObject go = Target(w, 2);
			T part = go != null ? go.GetComponent<T>() : null;
			if (go != null && part == null) Error("no " + typeof(T).Name + " at " + w[1]);
			return part;
		}

		// Root name, then child names, among active and inactive objects.
		internal static GameObject Find(string path)
		{
			string[] names = path.Trim('/').Split('/');
			foreach (GameObject root in World.Roots())
			{
				if (root.name != names[0]) continue;
				GameObject go = Walk(root, names, 1);
				if (go != null) return go;
			}
			return null;
		}

		static GameObject Walk(GameObject go, string[] names, int i)
		{
			if (i == names.Length) return go;
			foreach (Transform child in go.transform.children)
				if (child.gameObject.name == names[i])
				{
					GameObject found = Walk(child.gameObject, names, i + 1);
					if (found != null) return found;
				}
			return null;
		}

		// One line per active object: path, layer, position, scale, Text, SpriteRenderer colour and Image state.
		internal static string Dump(string path)
		{
			var sb = new StringBuilder();
			if (path == null)
			{
				foreach (GameObject root in World.Roots().ToArray()) DumpTree(root, root.name, sb, false);
				return sb.ToString();
			}
			GameObject go = Find(path);
			if (go == null) return "error: no object at " + path + "\n";
			DumpTree(go, path.Trim('/'), sb, true);
			return sb.ToString();
		}

		static void DumpTree(GameObject go, string path, StringBuilder sb, bool fields)
		{
			if (!go.activeInHierarchy) return;
			Transform t = go.transform;
			string layer = LayerMask.LayerToName(go.layer);
			sb.Append(path).Append(" layer=").Append(layer.Length > 0 ? layer : go.layer.ToString())
				.Append(" pos=").Append(V(t.position)).Append(" scale=").Append(V(t.localScale));
			if (go.GetComponent<Text>() is Text text) sb.Append(" text=\"").Append(text.text).Append('"');
			if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) sb.Append(" color=").Append(C(sprite.color));
			if (go.GetComponent<Image>() is Image img)
				sb.Append(" image=").Append(img.sprite != null ? img.sprite.name : "none").Append(" color=").Append(C(img.color))
					.Append(string.Format(Inv, " fill={0:F2} enabled={1}", img.fillAmount, img.enabled ? "true" : "false"));
			sb.Append('\n');
			if (fields)
				foreach (Component c in go.components.Where(c => !c.destroyed))
				{
					sb.Append("  ").Append(c.GetType().Name).Append(':');
					foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
						if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string))
							sb.Append(' ').Append(f.Name).Append('=').Append(Value(f.GetValue(c)));
					sb.Append('\n');
				}
			foreach (Transform child in t.children.ToArray()) DumpTree(child.gameObject, path + "/" + child.gameObject.name, sb, false);
		}

		static string V(Vector3 v) { return string.Format(Inv, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z); }
		static string C(Color c) { return string.Format(Inv, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", c.r, c.g, c.b, c.a); }

		static string Value(object v)
		{
			switch (v)
			{
				case null: return "null";
				case string s: return "\"" + s + "\"";
				case bool b: return b ? "true" : "false";
				case IFormattable f: return f.ToString(null, Inv);
				default: return v.ToString();
			}
		}
	}
}
