// Stand-in for the MiniJSON parser (JSON.MiniJSON): objects become Hashtable, arrays ArrayList, whole
// numbers int (long when out of range), other numbers double; text that is not JSON gives null.
// Newtonsoft.Json does the parsing.
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JSON
{
    public static class MiniJSON
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.DateParseHandling = DateParseHandling.None;
            try
            {
                return Convert(JsonConvert.DeserializeObject<JToken>(json, settings));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Convert(JToken token)
        {
            if (token is JObject)
            {
                Hashtable table = new Hashtable();
                foreach (KeyValuePair<string, JToken> pair in (JObject)token)
                {
                    table[pair.Key] = Convert(pair.Value);
                }
                return table;
            }
            if (token is JArray)
            {
                ArrayList list = new ArrayList();
                foreach (JToken item in (JArray)token)
                {
                    list.Add(Convert(item));
                }
                return list;
            }
            object value = token == null ? null : ((JValue)token).Value;
            if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
            {
                return (int)(long)value;
            }
            if (value is BigInteger)
            {
                return (double)(BigInteger)value;
            }
            return value;
        }
    }
}
