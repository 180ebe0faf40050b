using System;
using Newtonsoft.Json;

namespace QFrame
{
    /// <summary>
    /// JSON over Newtonsoft.Json: public fields and properties by name, numbers and strings
    /// converted to each other where the target needs it.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// The object the text describes, or default(T) (with an error logged) when the text is
        /// empty or not valid for T.
        /// </summary>
        public static T ToObject<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                Log.Error("Json::ToObject<{0}> json is empty", typeof(T).Name);
                return default(T);
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                Log.Error("Json::ToObject<{0}> failed : {1}", typeof(T).Name, e.Message);
                return default(T);
            }
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
