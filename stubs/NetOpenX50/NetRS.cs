// Stand-in for the ERP kernel COM library NetOpenX50: NetRS, the kernel's record set that runs any SQL on the
// company's database and walks the rows of a SELECT.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace NetOpenX50
{
    /// <summary>Runs SQL on the company's database; after a SELECT it walks the rows.</summary>
    public class NetRS
    {
        private readonly Sirket sirket;
        private DataTable tablo;
        private int konum;

        internal NetRS(Sirket sirket)
        {
            this.sirket = sirket;
        }

        /// <summary>Runs the SQL. A statement that gives rows opens them at the first row.</summary>
        public void Ac(string sql)
        {
            using (DbConnection cnn = sirket.Baglan())
            using (DbCommand cmd = sirket.Komut(cnn, sql))
            using (DbDataReader rdr = cmd.ExecuteReader())
            {
                tablo = new DataTable();
                if (rdr.FieldCount > 0)
                {
                    tablo.Load(rdr);
                }
            }
            konum = 0;
        }

        public bool EOF
        {
            get { return tablo == null || konum >= tablo.Rows.Count; }
        }

        public int FieldCount
        {
            get { return tablo == null ? 0 : tablo.Columns.Count; }
        }

        public NetRSField Fields(int index)
        {
            return new NetRSField(tablo.Columns[index].ColumnName, EOF ? null : tablo.Rows[konum][index]);
        }

        public void SonrakiK()
        {
            konum++;
        }
    }

    /// <summary>A field of the current row of a NetRS.</summary>
    public class NetRSField
    {
        internal NetRSField(string fieldName, object value)
        {
            FieldName = fieldName;
            Value = value is DBNull ? null : value;
        }

        public string FieldName { get; }

        public object Value { get; }

        public string AsString
        {
            get { return Convert.ToString(Value, CultureInfo.InvariantCulture) ?? ""; }
        }
    }
}
