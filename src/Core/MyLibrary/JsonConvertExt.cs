using Newtonsoft.Json;

namespace MyLibrary
{
    public static class JsonConvertExt
    {
        /// <summary>The object that the JSON text describes; default(T) for empty text.</summary>
        public static T GetDeserializeData<T>(this string pJson)
        {
            return string.IsNullOrEmpty(pJson) ? default(T) : JsonConvert.DeserializeObject<T>(pJson);
        }
    }
}
