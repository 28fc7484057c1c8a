/*
 * Holds the parts of one call for a business class and turns the body into the model type T once,
 * at construction. The dispatcher builds one instance per request and calls one parameterless
 * method on it. When a subclass declares none of the IBaseBll operations, the dispatcher reaches
 * the not-supported answers here.
 */
using System.Runtime.InteropServices;
using NetOpenX.Rest.Core;
using NetOpenX.Rest.Core.BLL;
using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Core.Models.OAuth;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NetOpenX.Rest.Dorlevel
{
    /// <summary>
    /// Base of the business classes: the call's session, id, body, parameters and query, the database connection,
    /// and the not-supported answers of the IBaseBll operations a class does not offer.
    /// </summary>
    public class BaseBll<T>
    {
        /// <summary>
        /// Kept whole so GetConnection can read the database settings, which have no property of
        /// their own.
        /// </summary>
        private readonly TaskParams prms;

        public BaseBll(TaskParams prms)
        {
            this.prms = prms;
            Auth = prms.Auth;
            Id = prms.Id;
            Params = prms.Params ?? new ParamCollection();
            Query = new QueryManager(prms.Qpm);
            UseTrans = prms.UseTrans;
            // The conversion runs here, so a body that does not fit T makes the constructor throw
            // before any operation is called.
            Data = ToModel(prms.Data);
        }

        public JLogin Auth { get; }

        public string Id { get; set; }

        public T Data { get; }

        public ParamCollection Params { get; }

        public QueryManager Query { get; }

        public bool UseTrans { get; }

        /// <summary>Opens a connection to the company's database.</summary>
        public Conn GetConnection()
        {
            return new Conn(prms.Database);
        }

        /// <summary>Releases a kernel object when it is a COM object; plain objects are left to the collector.</summary>
        public void DisposeComObject(object obj)
        {
            // Only COM objects are released; null and managed objects are skipped, so any kernel
            // or plain object can be passed in.
            if (obj != null && Marshal.IsComObject(obj))
            {
                Marshal.ReleaseComObject(obj);
            }
        }

        public TSelectData<T> GetInternal()
        {
            // This is the default answer for a resource with no list read; the five methods below
            // do the same for their verbs.
            return new TSelectData<T>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED);
        }

        public TResult<T> GetInternalById()
        {
            return new TResult<T>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED);
        }

        public TResult<T> PostInternal()
        {
            return new TResult<T>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED);
        }

        public TResult<T> PutInternal()
        {
            return new TResult<T>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED);
        }

        public TResult<T> PatchInternal()
        {
            return new TResult<T>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED);
        }

        public TResult<string> DeleteInternal()
        {
            return new TResult<string>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED);
        }

        private static T ToModel(object data)
        {
            // Cases are tried in order. A value already of type T is kept as is, so when T is
            // string or JObject the body is not parsed again. Other strings are read as JSON text,
            // tokens are converted directly, and any other object is round-tripped through a
            // JToken, all with the shared JSON settings.
            switch (data)
            {
                case null:
                    return default(T);
                case T model:
                    return model;
                case string json:
                    return JsonConvert.DeserializeObject<T>(json, JsonSettings.Default);
                case JToken token:
                    return token.ToObject<T>(JsonSerializer.Create(JsonSettings.Default));
                default:
                    return JToken.FromObject(data).ToObject<T>(JsonSerializer.Create(JsonSettings.Default));
            }
        }
    }
}
