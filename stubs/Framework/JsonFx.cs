// Stands in for JsonFx: JsonFx.Json.JsonReader and JsonWriter, handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value); }
	}

	public class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
	}
}
