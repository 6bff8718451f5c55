// Stand-in for the MiniJSON script: Serialize writes lists, dictionaries and values as JSON,
// handed on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
