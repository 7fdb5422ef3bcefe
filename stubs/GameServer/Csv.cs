// Stand-in for the game's servers: the csv tables the server reads and the CsvFiles.zip pack it serves.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	/// <summary>The csv pack (data/CsvFiles): rows by column name, the zip and its version.</summary>
	public class Csv
	{
		public byte[] Zip;
		public string Version;
		readonly Dictionary<string, List<Dictionary<string, string>>> m_kTables = new Dictionary<string, List<Dictionary<string, string>>>();

		public Csv(string dir)
		{
			var ms = new MemoryStream();
			var sha = SHA1.Create();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				foreach (string path in (Directory.Exists(dir) ? Directory.GetFiles(dir, "*.csv") : new string[0]).OrderBy(p => p, StringComparer.Ordinal))
				{
					byte[] bytes = File.ReadAllBytes(path);
					string name = Path.GetFileName(path);
					using (Stream s = zip.CreateEntry(name).Open()) s.Write(bytes, 0, bytes.Length);
					byte[] head = Encoding.UTF8.GetBytes(name);
					sha.TransformBlock(head, 0, head.Length, null, 0);
					sha.TransformBlock(bytes, 0, bytes.Length, null, 0);
					m_kTables[name] = Parse(Encoding.UTF8.GetString(bytes));
				}
			}
			sha.TransformFinalBlock(new byte[0], 0, 0);
			Zip = ms.ToArray();
			// A number, so the client's gate "ver" ("32." + pack version) stays a plain dotted value.
			Version = (BitConverter.ToUInt32(sha.Hash, 0) % 1000000000).ToString();
		}

		static List<Dictionary<string, string>> Parse(string text)
		{
			var rows = new List<Dictionary<string, string>>();
			string[] lines = text.TrimStart('\uFEFF').Split('\n');
			string[] head = lines[0].TrimEnd('\r').Split(';');
			for (int i = 1; i < lines.Length; i++)
			{
				string[] f = lines[i].TrimEnd('\r').Split(';');
				if (f[0].Length == 0) continue;
				var row = new Dictionary<string, string>();
				for (int j = 0; j < head.Length && j < f.Length; j++) row[head[j].Trim()] = f[j].Trim();
				rows.Add(row);
			}
			return rows;
		}

		public List<Dictionary<string, string>> Rows(string file)
		{
			List<Dictionary<string, string>> rows;
			return m_kTables.TryGetValue(file, out rows) ? rows : new List<Dictionary<string, string>>();
		}

		public static int I(Dictionary<string, string> row, string col, int def = 0)
		{
			string s; double d;
			if (row != null && row.TryGetValue(col, out s) && double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) return (int)d;
			return def;
		}

		public static bool B(Dictionary<string, string> row, string col)
		{
			string s;
			return row != null && row.TryGetValue(col, out s) && (s.Equals("true", StringComparison.OrdinalIgnoreCase) || s == "1");
		}

		public Dictionary<string, string> Find(string file, string col, int value)
		{
			return Rows(file).FirstOrDefault(r => I(r, col, int.MinValue) == value);
		}

		public int Const(string key, int def)
		{
			var row = Rows("const.csv").FirstOrDefault(r => r.ContainsKey("key") && r["key"] == key);
			return I(row, "value", def);
		}
	}
}
