using System;
using System.Collections.Generic;
using System.IO;

namespace LorveVan
{
	/// <summary>
	/// Liest und schreibt die Werte einer INI-Datei (OpenTime.ini).
	/// </summary>
	public class IniFile
	{
		private string mPath;

		public IniFile(string path)
		{
			this.mPath = path;
		}

		#region GetValue:		Wert lesen
		/// <summary>
		/// Gibt den Wert des Schlüssels zurück, null wenn Datei, Abschnitt oder Schlüssel fehlen.
		/// </summary>
		public string GetValue(string section, string key)
		{
			int end;

			if (!File.Exists(this.mPath))
			{
				return null;
			}
			List<string> lines = new List<string>(File.ReadAllLines(this.mPath));
			int i = FindKey(lines, section, key, out end);
			if (i < 0)
			{
				return null;
			}
			return lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
		}
		#endregion

		#region WriteValue:		Wert schreiben
		/// <summary>
		/// Schreibt den Wert; Datei, Abschnitt und Schlüssel werden bei Bedarf angelegt.
		/// </summary>
		public bool WriteValue(string section, string key, string value)
		{
			int end;

			try
			{
				List<string> lines = new List<string>();
				if (File.Exists(this.mPath))
				{
					lines.AddRange(File.ReadAllLines(this.mPath));
				}
				int i = FindKey(lines, section, key, out end);
				if (i >= 0)
				{
					lines[i] = key + "=" + value;
				}
				else
				{
					if (end < 0)
					{
						lines.Add("[" + section + "]");
						end = lines.Count;
					}
					lines.Insert(end, key + "=" + value);
				}
				File.WriteAllLines(this.mPath, lines.ToArray());
				return true;
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}
		#endregion

		#region FindKey:		Zeile des Schlüssels suchen
		/// <summary>
		/// Gibt die Zeile des Schlüssels zurück oder -1; end ist die Zeile für einen neuen Schlüssel
		/// im Abschnitt, -1 wenn der Abschnitt fehlt.
		/// </summary>
		private static int FindKey(List<string> lines, string section, string key, out int end)
		{
			bool inSection = false;

			end = -1;
			for (int i = 0; i < lines.Count; i++)
			{
				string line = lines[i].Trim();
				if (line.StartsWith("["))
				{
					inSection = string.Compare(line, "[" + section + "]", true) == 0;
					if (inSection)
					{
						end = i + 1;
					}
				}
				else if (inSection)
				{
					int eq = line.IndexOf('=');
					if (eq > 0 && string.Compare(line.Substring(0, eq).Trim(), key, true) == 0)
					{
						return i;
					}
					if (line.Length > 0)
					{
						end = i + 1;
					}
				}
			}
			return -1;
		}
		#endregion
	}
}
