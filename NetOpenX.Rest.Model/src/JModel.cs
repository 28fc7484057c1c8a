using System.Data;
using NetOpenX.Rest.Utils;

namespace NetOpenX.Rest.Model
{
    /// <summary>
    /// Base of the model classes that are read from a table: fills the columns from a row read with the class's
    /// metadata (DbTable, DbField, DbIgnore).
    /// </summary>
    public abstract class JModel
    {
        public void ToJson(DataRow row)
        {
            ModelCommon.FromRow(this, row);
        }
    }
}
