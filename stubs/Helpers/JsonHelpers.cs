// Stand-in for the maker's JSON helpers over System.Text.Json: ToJson in System.Text.Json and
// FromJson in Garretor.Utilitys, where the callers look for them.
using System.Text.Json;

namespace System.Text.Json
{
    public static class JsonSerializeHelpers
    {
        /// <summary>
        /// 按对象的运行时类型序列化
        /// </summary>
        public static string ToJson(this object obj, JsonSerializerOptions options = null)
        {
            return JsonSerializer.Serialize(obj, obj?.GetType() ?? typeof(object), options);
        }
    }
}

namespace Garretor.Utilitys
{
    public static class JsonDeserializeHelpers
    {
        public static T FromJson<T>(this string json, JsonSerializerOptions options)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
