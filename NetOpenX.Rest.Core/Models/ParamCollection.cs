using System.Collections.Generic;
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NetOpenX.Rest.Core.Models
{
    /// <summary>
    /// Named parameters of a call ("dto" carries the body of a named method). A parameter given as JSON takes the
    /// type its reader asks for: cast or assign it to a class, an enum, a string or a number.
    /// </summary>
    public class ParamCollection
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public void Set(string key, object value)
        {
            items[key] = value;
        }

        /// <summary>The parameter, or null when it was not given.</summary>
        public dynamic Get(string key)
        {
            if (!items.TryGetValue(key, out object value) || value == null)
            {
                return null;
            }
            if (value is JToken token)
            {
                return token.Type == JTokenType.Null ? null : new JsonParam(token);
            }
            return value;
        }
    }

    /// <summary>A JSON parameter that converts to the type its reader asks for.</summary>
    public class JsonParam : DynamicObject
    {
        private readonly JToken token;

        public JsonParam(JToken token)
        {
            this.token = token;
        }

        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            result = token.ToObject(binder.Type, JsonSerializer.Create(JsonSettings.Default));
            return true;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            JToken member = (token as JObject)?[binder.Name];
            result = member == null || member.Type == JTokenType.Null ? null : member is JValue v ? v.Value : (object)new JsonParam(member);
            return true;
        }

        public static implicit operator string(JsonParam p)
        {
            return p?.ToString();
        }

        public override string ToString()
        {
            return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
        }
    }
}
