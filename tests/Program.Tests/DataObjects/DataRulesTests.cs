/*
 * Checks, without a database, the rules the repository layer depends on: how FixCommand rewrites
 * command text, parameters and timeout, the two-way mapping of six letters, clipping of invoice
 * line columns, and how CreateParameters moves XML text into a zip archive. A SqlCommand gets the
 * SQL Server form and an OdbcCommand the Oracle form in these assertions. Param builds parameters
 * on the concrete command so a test can hand it to FixCommand or read back what CreateParameters
 * added.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Linq;
using Dorlevel.EFatura.DataObjects;
using Dorlevel.EFatura.DataObjects.Repository;
using Xunit;

namespace Program.Tests.DataObjects
{
    /// <summary>
    /// Rules the repositories rest on that run without a database.
    /// </summary>
    public class DataRulesTests
    {
        private static DbParameter Param(DbCommand cmd, string name, object value, DbType type, ParameterDirection direction = ParameterDirection.Input)
        {
            // The command's own factory is used, so the parameter matches the provider of the
            // command (an SqlParameter for SqlCommand, an OdbcParameter for OdbcCommand).
            DbParameter p = cmd.CreateParameter();
            p.ParameterName = name;
            p.DbType = type;
            p.Value = value;
            p.Direction = direction;
            // Added before returning, so a test can look the parameter up by name or keep the
            // returned reference.
            cmd.Parameters.Add(p);
            return p;
        }

        [Fact]
        public void FixCommand_SqlServer_PrefixesDorlevelAppendsScopeIdentityAndStoresTurkishLetters()
        {
            // The {0} placeholder is where the schema prefix goes; the second argument of
            // FixCommand decides whether it is filled or dropped.
            var cmd = new SqlCommand("INSERT INTO {0}TBLX(A,B,C) VALUES(@A,@B,@C)");
            Param(cmd, "A", "ĞİŞ ğış Ü", DbType.String);
            Param(cmd, "C", DBNull.Value, DbType.String);
            // B is the only output parameter, and the expected text ends with SET
            // @B=SCOPE_IDENTITY(), so the identity clause is built for it even though it is added
            // after C.
            Param(cmd, "B", null, DbType.Int32, ParameterDirection.Output);

            BaseRepository.FixCommand(cmd, true);

            Assert.Equal("INSERT INTO DORLEVEL..TBLX(A,B,C) VALUES(@A,@B,@C) SET @B=SCOPE_IDENTITY()", cmd.CommandText);
            // Text values are mapped letter by letter: Ğ İ Ş ğ ı ş become Ð Ý Þ ð ý þ, while Ü and
            // the space stay; the DBNull value on C passes through untouched.
            Assert.Equal("ÐÝÞ ðýþ Ü", cmd.Parameters["A"].Value);
            Assert.Equal(DBNull.Value, cmd.Parameters["C"].Value);
            // CommandTimeout is in seconds, so FixCommand allows ten minutes.
            Assert.Equal(600, cmd.CommandTimeout);

            var plain = new SqlCommand("SELECT * FROM {0}TBLX WHERE A=@A");
            // Without the flag the placeholder is simply removed, and with no output parameter no
            // identity clause is added.
            BaseRepository.FixCommand(plain);
            Assert.Equal("SELECT * FROM TBLX WHERE A=@A", plain.CommandText);
        }

        [Fact]
        public void FixCommand_Oracle_UsesColonBindsAndReturningIntoWithoutConvertingText()
        {
            DbCommand cmd = new OdbcCommand("INSERT INTO {0}TBLX(A,B) VALUES(@A,@B)");
            Param(cmd, "A", "ĞİŞ", DbType.String);
            Param(cmd, "B", null, DbType.Int32, ParameterDirection.Output);

            BaseRepository.FixCommand(cmd, true);

            // On this branch the prefix takes one dot, @A and @B become :A and :B, the output
            // parameter becomes RETURNING B INTO :B, and the text value keeps its letters.
            Assert.Equal("INSERT INTO DORLEVEL.TBLX(A,B) VALUES(:A,:B) RETURNING B INTO :B", cmd.CommandText);
            Assert.Equal("ĞİŞ", cmd.Parameters[0].Value);
        }

        [Fact]
        public void TurkishMapping_SwapsExactlyTheSixLetters()
        {
            Assert.Equal("ĞİŞğış ÜÖÇüöç Ii", "ÐÝÞðýþ ÜÖÇüöç Ii".ConvertToTurkish());
            Assert.Equal("ÐÝÞðýþ ÜÖÇüöç Ii", "ĞİŞğış ÜÖÇüöç Ii".ConvertFromTurkish());
            Assert.Equal(string.Empty, string.Empty.ConvertToTurkish());
        }

        [Fact]
        public void InvoiceLine_ClipsLimitedColumnsAndKeepsNull()
        {
            var kalem = new TBLEFATKALEM { STOK_KODU = new string('S', 50), SIPARISNO = null, ISKACIK = "kısa" };
            // The setter clips the 50-character code to 35; a null stays null and a short value is
            // kept whole.
            Assert.Equal(35, kalem.STOK_KODU.Length);
            Assert.Null(kalem.SIPARISNO);
            Assert.Equal("kısa", kalem.ISKACIK);
        }

        [Fact]
        public void CreateParameters_ZipsXmlVeriIntoXmlBytesAndBlanksXmlVeri()
        {
            const string xml = "<Zarf><Unvan>Ğİ Şirket</Unvan></Zarf>";
            var zarf = new TBLEFATZARF { ZARFID = "Z-1", XMLVERI = xml, KAYITTARIHI = new DateTime(2000, 1, 1) };
            var cmd = new SqlCommand(SqlStrings.InsertEFatZarf);

            // The returned parameter is the identity named by the second argument, set up as
            // Output.
            DbParameter identity = zarf.CreateParameters(cmd, "INCKEYNO");

            Assert.Equal("INCKEYNO", identity.ParameterName);
            Assert.Equal(ParameterDirection.Output, identity.Direction);
            // One parameter per placeholder of the INSERT, plus the identity.
            int placeholders = SqlStrings.InsertEFatZarf.Count(c => c == '@');
            Assert.Equal(placeholders + 1, cmd.Parameters.Count);
            // After its content is zipped into XMLBYTES, XMLVERI is sent as a single space;
            // KAYITTARIHI is replaced rather than kept, and an unset CARI_KODU goes as DBNull.
            Assert.Equal(" ", cmd.Parameters["XMLVERI"].Value);
            Assert.NotEqual(new DateTime(2000, 1, 1), cmd.Parameters["KAYITTARIHI"].Value);
            Assert.Equal(DBNull.Value, cmd.Parameters["CARI_KODU"].Value);
            var bytes = (byte[])cmd.Parameters["XMLBYTES"].Value;
            // A zip archive starts with the bytes PK, so a leading 'P' shows the XML was packed.
            Assert.Equal((byte)'P', bytes[0]);

            var read = new TBLEFATZARF { XMLVERI = " ", XMLBYTES = bytes };
            // The archive holds the document as XmlDocument saved it, with its declaration.
            Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml, read.ConvertXmlBytesToXmlVeri());
            // When XMLVERI has content it is returned as it is, without looking at XMLBYTES.
            Assert.Equal("<a/>", new TBLEFATZARF { XMLVERI = "<a/>" }.ConvertXmlBytesToXmlVeri());

            var fatura = new TBLEFATURA { XMLVERI = xml };
            var keep = new SqlCommand(SqlStrings.InsertEFatura);
            // The third argument KeepXmlVeri leaves the XML text in the XMLVERI parameter.
            fatura.CreateParameters(keep, "INCKEYNO", "KeepXmlVeri");
            Assert.Equal(xml, keep.Parameters["XMLVERI"].Value);
        }
    }
}
