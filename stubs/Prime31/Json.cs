// Stand-in for Prime31's Json (MiniJSON-style decode/encode), handing on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace Prime31
{
    public static class Json
    {
        // Objects become Dictionary<string,object>, arrays List<object>, whole numbers long, other numbers double.
        public static object decode(string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return Convert(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string encode(object obj)
        {
            return JsonSerializer.Serialize(obj, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
