// Stand-in for Easy Save 2 (ES2): each value is kept as invariant-culture text, one key and value a line,
// in ES2.txt in the program's folder, and the file is read again on each call, so a restart keeps it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

public static class ES2
{
	static string FilePath { get { return Path.Combine(AppContext.BaseDirectory, "ES2.txt"); } }

	static Dictionary<string, string> Read()
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		if (File.Exists(FilePath))
		{
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				values[line.Substring(0, tab)] = line.Substring(tab + 1);
			}
		}
		return values;
	}

	public static bool Exists(string key)
	{
		return Read().ContainsKey(key);
	}

	public static T Load<T>(string key)
	{
		return (T)Convert.ChangeType(Read()[key], typeof(T), CultureInfo.InvariantCulture);
	}

	public static void Save<T>(T value, string key)
	{
		Dictionary<string, string> values = Read();
		values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
		File.WriteAllLines(FilePath, values.Select(pair => pair.Key + "\t" + pair.Value));
	}
}
