/*
 * Loads a level by reading the TextAsset at Resources path square_level/levelName, asserting that
 * it exists, and deserializing its text into a TileInfo with JsonFx.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

public class JsonLoader {

	public JsonLoader(){

	}

	public static TileInfo GetTileInfo(string levelName)
	{

		string fileName = string.Format("square_level/{0}",levelName);
		Debug.Log("fileName : " + fileName);
		TextAsset json = (TextAsset)Resources.Load(fileName);
		Debugger.Assert(json != null,"find not level");
		
		TileInfo tile = JsonFx.Json.JsonReader.Deserialize<TileInfo>(json.text);
		
		return tile;
	}

}
