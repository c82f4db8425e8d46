using System.Collections.Generic;
using System.IO;

/// <summary>
/// Holds the game data of type T, read through DataBuilder from Assets/Resources/Data{postfix}.bytes.
/// The postfix picks the data set (Director sets "B"); each data set is read once and then kept.
/// B, the one data set shipped, is also the start value, for a scene opened directly (the level editor).
/// </summary>
public static class DataContainer<T>
{
	static string postfix = "B";
	static readonly Dictionary<string, T> loaded = new Dictionary<string, T>();

	public static void SetPostfix(string value)
	{
		postfix = value ?? string.Empty;
	}

	public static string GetPostfix()
	{
		return postfix;
	}

	public static T Data
	{
		get
		{
			T data;
			if (!loaded.TryGetValue(postfix, out data))
			{
				string path = Path.Combine(UnityEngine.Application.dataPath, "Resources", "Data" + postfix + ".bytes");
				using (FileStream stream = File.OpenRead(path))
				{
					data = (T)new DataBuilder().Deserialize(stream, null, typeof(T));
				}
				loaded[postfix] = data;
			}
			return data;
		}
	}
}
