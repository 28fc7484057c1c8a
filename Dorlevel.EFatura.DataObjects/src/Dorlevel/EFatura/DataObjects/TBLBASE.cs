/*
 * Keeps a record's column values in a name-keyed dictionary that derived classes' properties read
 * and write through SetPropertyValue and GetPropertyValue, and turns those values into parameters
 * of a database command. CreateParameters walks every public property marked with TableType. It
 * makes the named identity column an output parameter and fills the rest from the dictionary,
 * rewriting a few names on the way: KAYITTARIHI gets the current time, XMLVERI is blanked unless
 * the caller asks to keep it, and an unset XMLBYTES is filled with a zip archive of the XML text,
 * built through temporary files. Values must be set before CreateParameters runs, since it reads
 * only the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Data;
using System.IO;
using System.Xml;
using Ionic.Zip;
using System.Reflection;
using Dorlevel.EFatura.DataObjects;
using System.Data.SqlClient;


namespace Dorlevel.EFatura.DataObjects
{
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TBLBASE
    {

        #region fields

        /// <summary>
        /// Holds one entry per property that has been set; a missing key and a stored null both
        /// read back as null.
        /// </summary>
        private readonly Dictionary<string, object> _backingStore = new Dictionary<string, object>();
        #endregion

        #region Methods

        /// <summary>
        /// Stores a value under a property name after a case-sensitive check that the runtime type
        /// has a public property of that name. An unknown name throws instead of being stored, and
        /// a later call with the same name overwrites the earlier value.
        /// </summary>
        public void SetPropertyValue(string propertyName, object value)
        {
            // DBNull from a data reader is stored as null, so readers see null and
            // CreateParameters later sends DBNull again.
            if (value == System.DBNull.Value)
                value = null;
            if (this.GetType().GetProperty(propertyName) == null)
                throw new Exception(string.Format("Field not found:{0}", propertyName));

            if (_backingStore.ContainsKey(propertyName))
                _backingStore[propertyName] = value;
            else
                _backingStore.Add(propertyName, value);
        }

        /// <summary>
        /// Returns the stored value, or null when the name was never set; the same name check as
        /// SetPropertyValue applies, so a misspelled name throws rather than returning null.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {

            if (this.GetType().GetProperty(propertyName) == null)
                throw new Exception(string.Format("Field not found:{0}", propertyName));

            return _backingStore.ContainsKey(propertyName) ? (_backingStore[propertyName]) : null;
        }


        /// <summary>
        /// Rebuilds the command's parameter list from this record and returns the output parameter
        /// for identityColumnName, or null when that name is empty or matches no marked property.
        /// Parameters are named exactly after the properties. For example, with identityColumnName
        /// "id", a marked ID property matches case-insensitively and becomes an Output parameter
        /// with no value, which can be read after execution.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public DbParameter CreateParameters(DbCommand cmd, string identityColumnName, params string[] extraParams)
        {
            // Clearing first lets the same command be reused for several records without leftover
            // parameters.
            cmd.Parameters.Clear();

            DbParameter outputParameter = null;

            foreach (var propInfo in this.GetType().GetProperties())
            {
                // Only properties carrying TableType become parameters; child lists and other
                // unmarked properties are skipped.
                if (propInfo.GetCustomAttributes(typeof(TableTypeAttribute), false).Length == 0)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(identityColumnName) && propInfo.Name.Equals(identityColumnName, StringComparison.InvariantCultureIgnoreCase))
                {
                    outputParameter = cmd.CreateParameter();
                    outputParameter.ParameterName = propInfo.Name;
                    outputParameter.DbType = TypeMapper.GetDbType(propInfo.PropertyType);
                    outputParameter.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(outputParameter);
                }
                else
                {
                    object value = GetPropertyValue(propInfo.Name);

                    DbParameter tempParameter = cmd.CreateParameter();

                    tempParameter.ParameterName = propInfo.Name;
                    tempParameter.DbType = TypeMapper.GetDbType(propInfo.PropertyType);
                    // A null or never-set value is sent as DBNull.
                    tempParameter.Value = value ?? DBNull.Value;

                    // KAYITTARIHI always gets the local time of this call, whatever was stored.
                    if (tempParameter.ParameterName.Equals("KAYITTARIHI", StringComparison.InvariantCultureIgnoreCase))
                        tempParameter.Value = DateTime.Now;
                    // XMLVERI is sent as a single space unless extraParams contains exactly
                    // "KeepXmlVeri". The match is ordinal and case-sensitive, so "keepxmlveri"
                    // still blanks it; the stored text stays untouched for XMLBYTES below.
                    if (tempParameter.ParameterName.Equals("XMLVERI", StringComparison.InvariantCultureIgnoreCase) &&
                        (extraParams == null || !extraParams.Any(t => t.Equals("KeepXmlVeri"))))
                        tempParameter.Value = " ";

                    // An XMLBYTES value already stored is sent as is; only when it is unset are
                    // bytes built from XMLVERI, read from the dictionary rather than from the
                    // blanked parameter.
                    if (tempParameter.ParameterName.Equals("XMLBYTES", StringComparison.InvariantCultureIgnoreCase)
                        && GetPropertyValue("XMLBYTES") == null)
                    {
                        var xmlStr = GetPropertyValue("XMLVERI");
                        if (xmlStr == null)
                        {
                            tempParameter.Value = DBNull.Value;
                        }
                        else
                        {
                            // Two placeholder files are reserved: the XML is written to the first
                            // and the zip archive to the second.
                            string xmlTempUtf = GetTempFileName("xml");
                            string xmlTempBinary = GetTempFileName("zip");
                            try
                            {
                            // UTF8Encoding(false) writes UTF-8 without a byte order mark.
                            using (var stream = new XmlTextWriter(xmlTempUtf, new UTF8Encoding(false)))
                            {
                                var xmlDocument = new XmlDocument();
                                // Whitespace is kept as loaded, and a null resolver stops external
                                // DTDs or entities from being fetched; malformed XML makes LoadXml
                                // throw out of CreateParameters.
                                xmlDocument.PreserveWhitespace = true;
                                xmlDocument.XmlResolver = null;
                                xmlDocument.LoadXml(xmlStr.ToString());
                                xmlDocument.Save(stream);
                            }
                            // Removes the empty placeholder made by GetTempFileName before the
                            // archive is created at that path.
                            if (File.Exists(xmlTempBinary))
                                File.Delete(xmlTempBinary);

                            using (var outputMemStream = new MemoryStream(File.ReadAllBytes(xmlTempUtf)))
                            {
                                using (var zipStream = new FileStream(xmlTempBinary, FileMode.Create))
                                {
                                    using (var zip = new ZipFile())
                                    {
                                        // The archive holds one entry named after the temporary
                                        // XML file, such as efatura_<guid>.xml, containing the
                                        // re-saved XML bytes.
                                        zip.AddEntry(new FileInfo(xmlTempUtf).Name, outputMemStream);
                                        zip.Save(zipStream);
                                    }
                                }
                            }
                            // The parameter value is the whole zip file's bytes, read after the
                            // archive stream has been closed.
                            tempParameter.Value = File.ReadAllBytes(xmlTempBinary);
                            }
                            finally
                            {
                                File.Delete(xmlTempUtf);
                                File.Delete(xmlTempBinary);
                            }

                        }
                    }

                        // For providers other than SqlCommand, the NOTE parameter of TBLEFATNOTES
                        // records gets its OracleType set through reflection. Only parameter types
                        // that expose such a property are changed, and no provider assembly is
                        // referenced here.
                        if (!(cmd is SqlCommand))
                            if (this.GetType() == typeof(TBLEFATNOTES))
                            {
                                if (tempParameter.ParameterName.Equals("NOTE"))
                                {
                                    PropertyInfo oracleTypeProperity = tempParameter.GetType().GetProperty("OracleType");
                                    if (oracleTypeProperity != null)
                                    {
                                        oracleTypeProperity.SetValue(tempParameter, 4, null); // OracleType.Clob
                                    }
                                }
                            }
                    cmd.Parameters.Add(tempParameter);
                }
        }
        return outputParameter;
        }

        /// <summary>
        /// Reserves a unique empty file in the temp directory named
        /// efatura_&lt;guid&gt;.&lt;extension&gt; and returns its path; CreateNew fails rather than
        /// reuse an existing file. On any error it falls back to Path.GetTempFileName, which
        /// returns a .tmp file whatever extension was asked for.
        /// </summary>
        private string GetTempFileName(string extension)
        {
            try
            {
                string tempFile = Path.Combine(Path.GetTempPath(), string.Format("efatura_{0}.{1}", Guid.NewGuid(), extension));
                if (File.Exists(tempFile))
                    File.Delete(tempFile);
                using (var stream = new FileStream(tempFile, FileMode.CreateNew))
                {

                }

                return tempFile;
            }
            catch (Exception)
            {
                return Path.GetTempFileName();
            }
        }
        #endregion
    }
}
