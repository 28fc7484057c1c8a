/*
 * Routes each HTTP request to a business class of NetOpenX.Rest.Dorlevel and answers with JSON. A
 * request's path picks the class, and its verb and segment pick a parameterless method. Handle
 * builds a TaskParams from the query string and body, creates a fresh instance with it, invokes
 * the method and serializes the result. An unknown resource or method gives 404, unreadable input
 * 400, and anything the class throws 500.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using NetOpenX.Rest.Core;
using NetOpenX.Rest.Core.Data;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Core.Models.OAuth;
using NetOpenX.Rest.Dorlevel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NetOpenX.Rest.Host
{
    /// <summary>An answer of the service: HTTP status and JSON body.</summary>
    public class RestResponse
    {
        public RestResponse(int status, object body)
        {
            Status = status;
            // The body is serialized once, here, with the shared settings; a null body becomes the
            // JSON text null.
            Json = JsonConvert.SerializeObject(body, JsonSettings.Default);
        }

        public int Status { get; }

        public string Json { get; }
    }

    /// <summary>
    /// Maps /api/v2/&lt;Resource&gt;[/&lt;id or method&gt;] to the business class whose model type is that resource:
    /// GET (list, or one by id), POST, PUT, PATCH and DELETE to its IBaseBll operations, POST to a named public
    /// method of the class. Every business class built into NetOpenX.Rest.Dorlevel is a resource by its model
    /// type's name; QueryBll is "Query".
    /// </summary>
    public class RestDispatcher
    {
        public const string Prefix = "/api/v2/";

        /// <summary>
        /// Built once per process by the static initializer and keyed without regard to letter
        /// case.
        /// </summary>
        private static readonly Dictionary<string, Type> Resources = FindResources();

        private readonly JLogin auth;
        private readonly DbSettings database;
        private readonly bool useTrans;

        public RestDispatcher(JLogin auth, DbSettings database, bool useTrans)
        {
            this.auth = auth;
            this.database = database;
            this.useTrans = useTrans;
        }

        /// <summary>Resource names served.</summary>
        public static IEnumerable<string> ResourceNames
        {
            get { return Resources.Keys.OrderBy(k => k); }
        }

        public RestResponse Handle(string httpMethod, string path, NameValueCollection query, string body)
        {
            // The path after the prefix is split on slashes, empty parts are dropped and each part
            // is unescaped. For example, /api/v2/ItemSlips/ftSFat;A1;C01 gives the resource
            // ItemSlips and the segment ftSFat;A1;C01. A path outside the prefix gives no parts.
            string[] parts = path.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase)
                ? path.Substring(Prefix.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray()
                : new string[0];
            // Three or more parts, or a first part that names no resource, give 404.
            if (parts.Length == 0 || parts.Length > 2 || !Resources.TryGetValue(parts[0], out Type bllType))
            {
                return Error(404, ErrorHelper.ErrorCode.ERR_SERVICE_NOT_FOUND, null);
            }
            string segment = parts.Length > 1 ? parts[1] : null;
            string method = OperationOf(httpMethod.ToUpperInvariant(), segment, out bool byId);
            // Only a POST with a segment searches by name. That search is limited to the class's
            // own methods that answer a result type.
            MethodInfo target = method == null ? null : FindMethod(bllType, method, httpMethod.ToUpperInvariant() == "POST" && segment != null);
            if (target == null)
            {
                return Error(404, ErrorHelper.ErrorCode.UNSUPPORTED_METHOD, null);
            }

            TaskParams prms;
            try
            {
                prms = CreateParams(query, body);
            }
            catch (Exception ex)
            {
                return Error(400, ErrorHelper.ErrorCode.ERR_GNRL_PREPARE, ex);
            }
            // The segment is the id for GET, PUT, PATCH and DELETE. For a POST, or a request
            // without a segment, the id comes from the query's id parameter.
            prms.Id = byId ? segment : query?["id"];

            try
            {
                // The class must have a public constructor that takes TaskParams, and the body's
                // conversion to the model happens inside it.
                object bll = Activator.CreateInstance(bllType, prms);
                return new RestResponse(200, target.Invoke(bll, null));
            }
            catch (Exception ex)
            {
                // Reflection wraps what the constructor or method throws in a
                // TargetInvocationException. The inner exception is reported so the answer carries
                // the class's own error.
                return Error(500, ErrorHelper.ErrorCode.RESPONSE_IS_FAILED, ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
            }
        }

        /// <summary>The class method a verb means; a POST with a segment names a method, other verbs take an id.</summary>
        private static string OperationOf(string verb, string segment, out bool byId)
        {
            // For POST the segment is a method name, so POST /api/v2/<Resource>/X calls X and
            // reads no id from the segment. An unknown verb gives null, and thus 404.
            byId = segment != null;
            switch (verb)
            {
                case "GET":
                    return segment == null ? "GetInternal" : "GetInternalById";
                case "POST":
                    byId = false;
                    return segment ?? "PostInternal";
                case "PUT":
                    return "PutInternal";
                case "PATCH":
                    return "PatchInternal";
                case "DELETE":
                    return "DeleteInternal";
                default:
                    return null;
            }
        }

        /// <summary>
        /// The public parameterless method of that name declared nearest to the class itself; a named method must be
        /// the class's own and answer a TResult or TSelectData.
        /// </summary>
        private static MethodInfo FindMethod(Type type, string name, bool named)
        {
            // The walk goes from the class up through its bases, so a method the class declares
            // hides BaseBll's not-supported default. For a named method the walk stops at BaseBll,
            // so the base's helpers and defaults cannot be called by name.
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (named && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(BaseBll<>))
                {
                    break;
                }
                // Names match in any letter case. Special-name members such as property getters
                // are excluded, so get_Id cannot be called.
                MethodInfo m = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) && x.GetParameters().Length == 0 && !x.IsSpecialName
                        && (!named || IsAnswer(x.ReturnType)));
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        private static bool IsAnswer(Type type)
        {
            return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(TResult<>) || type.GetGenericTypeDefinition() == typeof(TSelectData<>));
        }

        private TaskParams CreateParams(NameValueCollection query, string body)
        {
            // Every request gets the one session, database settings and transaction mode the
            // dispatcher was built with.
            var prms = new TaskParams { Auth = auth, Database = database, UseTrans = useTrans };
            if (query != null)
            {
                prms.Qpm.Filter = query["q"];
                prms.Qpm.Sort = query["sort"];
                prms.Qpm.ExpandLevel = query["expand"];
                prms.Qpm.TSql = query["tsql"];
                if (!string.IsNullOrWhiteSpace(query["fields"]))
                {
                    // fields is a comma list; for example, "a, b,,c" gives a, b and c.
                    prms.Qpm.Fields = query["fields"].Split(',').Select(f => f.Trim()).Where(f => f.Length > 0).ToList();
                }
                if (query["limit"] != null)
                {
                    // A limit or offset that is not an integer throws here, and Handle answers
                    // that with 400.
                    prms.Qpm.Limit = int.Parse(query["limit"]);
                }
                if (query["offset"] != null)
                {
                    prms.Qpm.Offset = int.Parse(query["offset"]);
                }
            }
            if (!string.IsNullOrWhiteSpace(body))
            {
                // Invalid JSON throws here and becomes a 400 answer. The parsed token is also
                // stored as the dto parameter every time.
                JToken json = JToken.Parse(body);
                // A plain value (a number, a name) is only a parameter, never a model body.
                prms.Data = json is JValue ? null : json;
                prms.Params.Set("dto", json);
            }
            return prms;
        }

        private static RestResponse Error(int status, ErrorHelper.ErrorCode code, Exception ex)
        {
            return new RestResponse(status, new TResult<object>(code, ex));
        }

        private static Dictionary<string, Type> FindResources()
        {
            var map = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            foreach (Type t in typeof(BaseBll<>).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.IsPublic))
            {
                // Each public concrete class is checked along its whole base chain, so classes
                // that derive from BaseBll indirectly count too.
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                {
                    if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(BaseBll<>))
                    {
                        Type model = b.GetGenericArguments()[0];
                        // A class whose model is JObject is served as Query. When two classes
                        // share a model type name, the later one found replaces the earlier under
                        // that key.
                        map[model == typeof(JObject) ? "Query" : model.Name] = t;
                        break;
                    }
                }
            }
            return map;
        }
    }
}
