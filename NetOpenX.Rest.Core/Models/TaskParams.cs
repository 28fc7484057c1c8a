using NetOpenX.Rest.Core.Data;
using NetOpenX.Rest.Core.Models.OAuth;

namespace NetOpenX.Rest.Core.Models
{
    /// <summary>
    /// Everything a business class gets for one call: the session, the record id, the body, the named parameters,
    /// the query parameters, the transaction mode and the database to read from.
    /// </summary>
    public class TaskParams
    {
        public TaskParams()
        {
            Qpm = new QueryParameters();
            Params = new ParamCollection();
        }

        public JLogin Auth { get; set; }

        public string Id { get; set; }

        /// <summary>The body: an object of the class's model type, or JSON (a JToken or a string) that becomes one.</summary>
        public object Data { get; set; }

        public ParamCollection Params { get; set; }

        public QueryParameters Qpm { get; set; }

        /// <summary>True when the caller runs an outer transaction, so the kernel objects run none of their own.</summary>
        public bool UseTrans { get; set; }

        public DbSettings Database { get; set; }
    }
}
