using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NetOpenX.Rest.Core
{
    /// <summary>The JSON settings the service reads bodies and writes answers with (enums by name).</summary>
    public static class JsonSettings
    {
        public static readonly JsonSerializerSettings Default = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            NullValueHandling = NullValueHandling.Ignore,
            DateFormatString = "yyyy-MM-ddTHH:mm:ss"
        };
    }
}
