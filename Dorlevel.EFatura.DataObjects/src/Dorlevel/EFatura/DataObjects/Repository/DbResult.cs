namespace Dorlevel.EFatura.DataObjects.Repository
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class DbResult
    {
        public string Message { get; set; }
        public DbResultType ResultType { get; set; }
    }

    /// <summary>
    /// One row from GetTableDefinition. Length is 0 when the column has no character length.
    /// </summary>
    [ComVisible(false)]
    public class ColumnDefinition
    {
        public string ColumnName { get; set; }
        public string DataType { get; set; }
        public int Length { get; set; }
    }
}
