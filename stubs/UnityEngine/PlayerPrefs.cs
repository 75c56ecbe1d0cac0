// Stand-in for UnityEngine's PlayerPrefs: a file of `key<TAB>type<TAB>value` lines, rewritten on each Set.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, (string type, string value)> _prefs = new Dictionary<string, (string, string)>();
		static bool _loaded;

		// Forgets what is in memory; the file (Engine.PlayerPrefsPath) is read again on next use.
		internal static void Forget()
		{
			_prefs.Clear();
			_loaded = false;
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static int GetInt(string key)
		{
			return Prefs.TryGetValue(key, out var v) && v.type == "int" && int.TryParse(v.value, out int i) ? i : 0;
		}

		public static string GetString(string key)
		{
			return Prefs.TryGetValue(key, out var v) && v.type == "string" ? v.value : string.Empty;
		}

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString()); }
		public static void SetString(string key, string value) { Set(key, "string", value ?? string.Empty); }

		static Dictionary<string, (string type, string value)> Prefs
		{
			get
			{
				string path = Engine.PlayerPrefsPath;
				if (_loaded) return _prefs;
				_loaded = true;
				if (!string.IsNullOrEmpty(path) && File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] p = line.Split('\t');
						if (p.Length == 3) _prefs[Unescape(p[0])] = (p[1], Unescape(p[2]));
					}
				return _prefs;
			}
		}

		static void Set(string key, string type, string value)
		{
			Prefs[key] = (type, value);
			string path = Engine.PlayerPrefsPath;
			if (string.IsNullOrEmpty(path)) return;
			// Each Set writes the whole table to the file at once, while Unity holds changes in
			// memory until PlayerPrefs.Save or quit.
			File.WriteAllLines(path, _prefs.Select(p => Escape(p.Key) + "\t" + p.Value.type + "\t" + Escape(p.Value.value)));
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
