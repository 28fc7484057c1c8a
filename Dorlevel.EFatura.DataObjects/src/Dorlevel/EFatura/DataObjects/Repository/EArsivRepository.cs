using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace Dorlevel.EFatura.DataObjects.Repository
{
    /// <summary>
    /// The class is exposed to COM. Members marked ComVisible(false) are hidden from COM clients
    /// but stay public to .NET callers.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class EArsivRepository : BaseRepository
    {
        /// <summary>
        /// Validates the invoice, inserts it, and returns the new key, which is also written back
        /// to earsiv.INCKEYNO.
        /// </summary>
        public int Save(TBLEARSIV earsiv)
        {
          

            // Validation runs before a connection is opened. Any validation exception stops the
            // save, so invalid XML never reaches the insert.
            ValidateBeforeSave(earsiv);

            using (var connection = CreateConnection())
            {
                connection.Open();

                try
                {
                    DbCommand cmd = connection.CreateCommand();
                    cmd.CommandText = SqlStrings.InsertEArsiv;
                    DbParameter idParam = earsiv.CreateParameters(cmd, "INCKEYNO");

                    FixCommand(cmd);
                    cmd.ExecuteNonQuery();

                    int value = 0;
                    // If the returned parameter holds DBNull or a non-numeric value, TryParse
                    // leaves 0, and 0 is stored in INCKEYNO and returned.
                    int.TryParse(idParam.Value.ToString(), out value);
                    earsiv.INCKEYNO = value;
                    return earsiv.INCKEYNO;
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                        connection.Close();
                }
            }
        }




        public TBLEARSIV GetEArsiv(int inckeyno)
        {
            int? nullId = null;
            float? nulltaxrate = null;

            DateTime? nullDate = null;
            TBLEARSIV tblearsiv = null;
            using (var connection = CreateConnection())
            {
                try
                {
                    connection.Open();

                    DbCommand cmd = connection.CreateCommand();
                    cmd.CommandText = SqlStrings.GetEArsiv;

                    DbParameter prmInckeyno = cmd.CreateParameter();
                    prmInckeyno.ParameterName = "INCKEYNO";
                    prmInckeyno.DbType = DbType.Int32;
                    prmInckeyno.Value = inckeyno;
                    cmd.Parameters.Add(prmInckeyno);

                    FixCommand(cmd);

                    // CloseConnection makes closing the reader also close the connection. The
                    // State check in finally keeps the connection from being closed a second time.
                    DbDataReader rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                    // If the query returns several rows, the last row wins. If it returns none,
                    // the method returns null.
                    while (rdr.Read())
                    {
                        tblearsiv = new TBLEARSIV();

                        tblearsiv.INCKEYNO = Convert.ToInt32(rdr["INCKEYNO"]);
                        tblearsiv.SUBE_KODU = Convert.ToInt16(rdr["SUBE_KODU"]);
                        tblearsiv.CARI_KODU = rdr["CARI_KODU"] == DBNull.Value ? null : rdr["CARI_KODU"].ToString().ConvertToTurkish();
                        tblearsiv.TARIH = (DateTime)rdr["TARIH"];
                        tblearsiv.GUNCELLEMETARIHI = rdr["GUNCELLEMETARIHI"] == DBNull.Value ? nullDate : (DateTime?)rdr["GUNCELLEMETARIHI"];
                        tblearsiv.FTIRSIP = rdr["FTIRSIP"].ToString();
                        tblearsiv.TIP = Convert.ToByte(rdr["TIP"]);
                        tblearsiv.EARSIVID = rdr["EARSIVID"] == DBNull.Value ? nullId : Convert.ToInt32(rdr["EARSIVID"]);
                        tblearsiv.DURUM = Convert.ToByte(rdr["DURUM"]);
                        tblearsiv.KAYITYAPANKUL = rdr["KAYITYAPANKUL"] == DBNull.Value ? null : rdr["KAYITYAPANKUL"].ToString().ConvertToTurkish();
                        // KAYITTARIHI differs from the other dates: a database NULL becomes
                        // DateTime.MinValue instead of null.
                        tblearsiv.KAYITTARIHI = new DateTime?(rdr["KAYITTARIHI"] == DBNull.Value ? DateTime.MinValue : (DateTime)rdr["KAYITTARIHI"]);
                        tblearsiv.DUZELTMEYAPANKUL = rdr["DUZELTMEYAPANKUL"] == DBNull.Value ? null : rdr["DUZELTMEYAPANKUL"].ToString().ConvertToTurkish();
                        tblearsiv.DUZELTMETARIHI = rdr["DUZELTMETARIHI"] == DBNull.Value ? nullDate : (DateTime?)rdr["DUZELTMETARIHI"];
                        tblearsiv.YEDEK1 = rdr["YEDEK1"] == DBNull.Value ? null : rdr["YEDEK1"].ToString().ConvertToTurkish();
                        tblearsiv.YEDEK2 = rdr["YEDEK2"] == DBNull.Value ? null : rdr["YEDEK2"].ToString().ConvertToTurkish();
                        tblearsiv.YEDEK3 = rdr["YEDEK3"] == DBNull.Value ? nullId : Convert.ToInt32(rdr["YEDEK3"]);
                        tblearsiv.YEDEK4 = rdr["YEDEK4"] == DBNull.Value ? nullId : Convert.ToInt32(rdr["YEDEK4"]);
                        tblearsiv.YEDEK5 = rdr["YEDEK5"] == DBNull.Value ? nulltaxrate : Convert.ToSingle(rdr["YEDEK5"]);
                        tblearsiv.YEDEK6 = rdr["YEDEK6"] == DBNull.Value ? nulltaxrate : Convert.ToSingle(rdr["YEDEK6"]);
                        tblearsiv.YEDEK7 = rdr["YEDEK7"] == DBNull.Value ? nullDate : (DateTime?)rdr["YEDEK7"];
                        tblearsiv.YEDEK8 = rdr["YEDEK8"] == DBNull.Value ? nullDate : (DateTime?)rdr["YEDEK8"];
                        tblearsiv.YEDEK9 = rdr["YEDEK9"] == DBNull.Value ? null : rdr["YEDEK9"].ToString().ConvertToTurkish();
                        tblearsiv.YEDEK10 = rdr["YEDEK10"] == DBNull.Value ? null : rdr["YEDEK10"].ToString().ConvertToTurkish();
                        tblearsiv.FATIRS_NO= rdr["FATIRS_NO"] == DBNull.Value ? null : rdr["FATIRS_NO"].ToString();
                        // GIB_FATIRS_NO is not checked for DBNull. A NULL column becomes an empty
                        // string here, never null. FTIRSIP above behaves the same way.
                        tblearsiv.GIB_FATIRS_NO = rdr["GIB_FATIRS_NO"].ToString();
                        tblearsiv.RESPONSECODE = rdr["RESPONSECODE"] == DBNull.Value ? nullId : Convert.ToInt32(rdr["RESPONSECODE"]);
                        tblearsiv.RESPONSEDESC = rdr["RESPONSEDESC"] == DBNull.Value ? null : rdr["RESPONSEDESC"].ToString().ConvertToTurkish();
                        tblearsiv.YEDEK11 = rdr["YEDEK11"] == DBNull.Value ? null : rdr["YEDEK11"].ToString().ConvertToTurkish();
                        tblearsiv.XMLBYTES = rdr["XMLBYTES"] == DBNull.Value ? null : (byte[])rdr["XMLBYTES"];
                        tblearsiv.UUID = rdr["UUID"] == DBNull.Value ? null : rdr["UUID"].ToString();
                        tblearsiv.YEDEK12 = rdr["YEDEK12"] == DBNull.Value ? null : rdr["YEDEK12"].ToString().ConvertToTurkish();

                    }

                    rdr.Close();

                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                        connection.Close();
                }

                // The text form is built only when bytes were read, after the connection is
                // closed. A row with NULL XMLBYTES leaves XMLVERI unset.
                if (tblearsiv != null && tblearsiv.XMLBYTES != null)
                    tblearsiv.XMLVERI= tblearsiv.ConvertXmlBytesToXmlVeri();

                return tblearsiv;
            }
        }


        public void UpdateEArsivId(int inckeyNo, int arsivId)
        {
            using (var connection = CreateConnection())
            {
                connection.Open();
                var cmd = connection.CreateCommand();
                try
                {
                    cmd.CommandText = SqlStrings.UpdateEArsivId;

                    DbParameter prmInckeyno = cmd.CreateParameter();
                    prmInckeyno.ParameterName = "INCKEYNO";
                    prmInckeyno.DbType = DbType.Int32;
                    prmInckeyno.Value = inckeyNo;
                    cmd.Parameters.Add(prmInckeyno);

                    DbParameter prmarsivid = cmd.CreateParameter();
                    prmarsivid.ParameterName = "EARSIVID";
                    prmarsivid.DbType = DbType.Int32;
                    prmarsivid.Value = arsivId;
                    cmd.Parameters.Add(prmarsivid);

                    FixCommand(cmd);
                    // The affected row count is ignored, so nothing here reports whether a row
                    // with this key was updated.
                    cmd.ExecuteNonQuery();

                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                        connection.Close();
                }
            }
        }


        public void UpdateResponseStatus(int inckeyNo, int responseCode, string responseCodeDesc)
        {
            using (var connection = CreateConnection())
            {
                connection.Open();
                var cmd = connection.CreateCommand();
                try
                {
                    cmd.CommandText = SqlStrings.UpdateResponseStatus;

                    DbParameter prmInckeyno = cmd.CreateParameter();
                    prmInckeyno.ParameterName = "INCKEYNO";
                    prmInckeyno.DbType = DbType.Int32;
                    prmInckeyno.Value = inckeyNo;
                    cmd.Parameters.Add(prmInckeyno);

                    DbParameter prmResponseCode = cmd.CreateParameter();
                    prmResponseCode.ParameterName = "RESPONSECODE";
                    prmResponseCode.DbType = DbType.Int32;
                    prmResponseCode.Value = responseCode;
                    cmd.Parameters.Add(prmResponseCode);

                    DbParameter prmResponseDesc = cmd.CreateParameter();
                    prmResponseDesc.ParameterName = "RESPONSEDESC";
                    prmResponseDesc.DbType = DbType.String;
                    prmResponseDesc.Value = responseCodeDesc;
                    cmd.Parameters.Add(prmResponseDesc);

                    FixCommand(cmd);
                    // The affected row count is ignored here too, so nothing reports whether a row
                    // with this key was updated.
                    cmd.ExecuteNonQuery();

                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                        connection.Close();
                }
            }
        }




        /// <summary>
        /// Exceptions are caught and not passed on, so the caller gets no error from this method
        /// when the update fails.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public void UpdateSignedXml(int inckeyNo, byte[] zippedBytes)
        {
            DbConnection connection = null;
            try
            {
                if ((connection = CreateConnection()) != null)
                {
                    connection.Open();
                    var cmd = connection.CreateCommand();

                    cmd.CommandText = SqlStrings.UpdateEArchiveSignedXml;

                    DbParameter prmInckeyno = cmd.CreateParameter();
                    prmInckeyno.ParameterName = "INCKEYNO";
                    prmInckeyno.DbType = DbType.Int32;
                    prmInckeyno.Value = inckeyNo;
                    cmd.Parameters.Add(prmInckeyno);

                    DbParameter prmXml = cmd.CreateParameter();
                    prmXml.ParameterName = "XMLBYTES";
                    prmXml.DbType = DbType.Binary;
                    // The bytes are stored exactly as given. GetEArsiv later turns them back into
                    // text through ConvertXmlBytesToXmlVeri.
                    prmXml.Value = zippedBytes;
                    cmd.Parameters.Add(prmXml);

                    FixCommand(cmd);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog($"Error on EArchive UpdateSignedXml:{ex}");
                }
            }
            finally
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }


        }


        /// <summary>
        /// This throws a plain Exception whose message lists every failed rule. It returns normally
        /// when nothing failed.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public void ValidateBeforeSave(TBLEARSIV earsiv)
        {
            var errorlist = new List<string>();


            // The EINVOICE reference check runs only when VALIDATE is exactly 1. A null VALIDATE
            // or any other value skips it.
            if (earsiv.VALIDATE.HasValue && earsiv.VALIDATE.Value == 1) {

                ValidateEInvoice(earsiv.XMLVERI);
            }

            var assembly = Assembly.GetExecutingAssembly();

            // The rule sheet is found by a case-insensitive suffix match over the embedded
            // resource names, and the first match is used.
            var resourceName = assembly.GetManifestResourceNames().Where(t => t.EndsWith("EArchiveSchematron.xml", StringComparison.InvariantCultureIgnoreCase));
            // If no such resource is embedded, the rule-sheet check is skipped and the method
            // returns without error. The EINVOICE check above has already run by then.
            if (!resourceName.Any())
                return;
            using (Stream stream = assembly.GetManifestResourceStream(resourceName.First()))
            {
                using (StreamReader sourceReader = new StreamReader(stream))
                {
                    using (StringReader sr = new StringReader(earsiv.XMLVERI))
                    {
                        var xpathDocument = new XPathDocument(XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null }));
                        var xslt = new XslCompiledTransform();
                        var settings = new XsltSettings();
                        settings.EnableScript = true;

                        // With a null resolver, the sheet's xsl:import, xsl:include and document()
                        // references are not resolved, so the embedded sheet has to be
                        // self-contained.
                        xslt.Load(XmlReader.Create(sourceReader), settings,null);
                        var writer = new StringBuilder();

                        var output = new StringWriter(writer);
                       
                        // Any text the rule sheet writes is read as failure output. A valid
                        // invoice must make the sheet emit nothing other than whitespace.
                        xslt.Transform((IXPathNavigable)xpathDocument, null, output);

                        if (writer.Length > 0)
                        {
                            // Newlines are removed before splitting so that a message the rule
                            // sheet wrote across several lines stays one entry. Only
                            // Environment.NewLine sequences are removed. For example,
                            // "#AssertionFail:begin#A#end#\r\n#AssertionFail:begin#B#end#" becomes
                            // "…#end##AssertionFail:begin#B#end#", and splitting on both markers
                            // gives ["A", "B"].
                            var originalErrorList = writer.ToString().Replace(Environment.NewLine, "").Split(new string[] { "#AssertionFail:begin#", "#end#" }, StringSplitOptions.RemoveEmptyEntries);
                            // Pieces that are only whitespace are dropped here. A rule sheet whose
                            // whole output is whitespace therefore produces no errors, even though
                            // writer.Length was above zero.
                            errorlist.AddRange(originalErrorList.Where(errorLine => !String.IsNullOrEmpty(errorLine) && !String.IsNullOrEmpty(errorLine.Trim())));
                        }

                    }
                }
            }

            // All assertion messages go into a single exception, one per line, so the caller sees
            // every failed rule at once.
            if (errorlist.Any())
                throw new Exception(String.Join(Environment.NewLine, errorlist));


        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public void ValidateEInvoice(string xml)
        {
            var doc = new XmlDocument();
            // Whitespace is preserved, so InnerText comparisons below include any surrounding
            // spaces or line breaks.
            doc.PreserveWhitespace = true;
            // With a null resolver, no external entity or DTD is fetched while loading.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("cac", "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2");
            nsmgr.AddNamespace("cbc", "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2");

            XmlNodeList xn = doc.SelectNodes("//cac:AdditionalDocumentReference", nsmgr);

            // With no AdditionalDocumentReference at all, this throws one general message instead
            // of the per-ID messages.
            if (xn == null || xn.Count == 0)
            {
                throw new Exception("E-Arşiv xml içerisinde cac:AdditionalDocumentReference bilgisi bulunamadı");
            }

            string error1 = CheckAdditionalDocumentReference("EINVOICE", doc, nsmgr);
            if (!String.IsNullOrEmpty(error1))
            {
                throw new Exception(error1);
            }

        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public void ValidateBeforeSavex(string xml)
        {
            var additionalDocumentRefernceNameList = new List<string>()
            {
                "internetSatisBilgi/webAdresi",
                "internetSatisBilgi/odemeSekli",
                "internetSatisBilgi/odemeAracisiAdi",
                "internetSatisBilgi/odemeTarihi",
                "internetSatisBilgi/gonderiBilgileri/gonderimTarihi",
                "EINVOICE"
            };
            var doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("cac", "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2");
            nsmgr.AddNamespace("cbc", "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2");

            XmlNodeList xn = doc.SelectNodes("//cac:AdditionalDocumentReference", nsmgr);

            if (xn == null || xn.Count == 0)
            {
                throw new Exception("E-Arşiv xml içerisinde cac:AdditionalDocumentReference bilgisi bulunamadı");
            }

            var errors = new StringBuilder();

            // Every listed reference is checked and all messages are gathered before throwing, so
            // one call reports every problem.
            foreach (var name in additionalDocumentRefernceNameList)
            {
                string error = CheckAdditionalDocumentReference(name, doc, nsmgr);
                if (String.IsNullOrEmpty(error)) continue;
                errors.Append(error);
                errors.Append(Environment.NewLine);
            }

            // gonderiTasiyan is matched by prefix, so several carrier references may exist, and
            // each one is checked for DocumentType and IssueDate.
            var gonderiTasiyanList = doc.SelectNodes(
                "//cac:AdditionalDocumentReference/cbc:ID[starts-with(.,'internetSatisBilgi/gonderiBilgileri/gonderiTasiyan')]",
                nsmgr);
            if (gonderiTasiyanList == null || gonderiTasiyanList.Count == 0)
            {
                errors.Append(string.Format("{0} değerini içeren {1} bilgisi bulunamadı",
                    "AdditionalDocumentReference",
                     "internetSatisBilgi/gonderiBilgileri/gonderiTasiyan"));
                errors.Append(Environment.NewLine);
            }

            // When the list is empty the error above has already been recorded, and the loop does
            // nothing.
            if (gonderiTasiyanList != null)
            {
                foreach (XmlNode node in gonderiTasiyanList)
                {
                    XmlNode gonderiTasiyanParentNode = node.ParentNode;
                    if (gonderiTasiyanParentNode != null)
                    {
                        XmlNode issueDateNode = gonderiTasiyanParentNode.SelectSingleNode("cbc:IssueDate", nsmgr);
                        XmlNode documentTypeNode = gonderiTasiyanParentNode.SelectSingleNode("cbc:DocumentType", nsmgr);
                        if (documentTypeNode == null)
                        {
                            errors.Append(string.Format("{0} değerini içeren AdditionalDocumentReference bilgisi altında DocumentType bilgisi bulunamadı",
                                "internetSatisBilgi/gonderiBilgileri/gonderiTasiyan"));
                        }
                        else if (string.IsNullOrEmpty(documentTypeNode.InnerText))
                        {
                            errors.Append(string.Format("{0} değerini içeren AdditionalDocumentReference bilgisi altındaki DocumentType bilgisi boş olamaz",
                                 "internetSatisBilgi/gonderiBilgileri/gonderiTasiyan"));
                        }

                        if (issueDateNode == null)
                        {
                            errors.Append(string.Format("{0} değerini içeren AdditionalDocumentReference bilgisi altında IssueDate bilgisi bulunamadı",
                                "internetSatisBilgi/gonderiBilgileri/gonderiTasiyan"));
                        }
                        else if (string.IsNullOrEmpty(issueDateNode.InnerText))
                        {
                            errors.Append(string.Format("{0} değerini içeren AdditionalDocumentReference bilgisi altındaki IssueDate bilgisi boş olamaz",
                                "internetSatisBilgi/gonderiBilgileri/gonderiTasiyan"));
                        }
                    }

                }
            }

            if (errors.Length > 0)
            {
                throw new Exception(errors.ToString());
            }
        }

        private string CheckAdditionalDocumentReference(string idValue, XmlDocument doc, XmlNamespaceManager nsmgr)
        {
            var errors = new StringBuilder();
            // Only an ID whose whole text equals idValue matches, compared case-sensitively, so
            // this check is stricter than the case-insensitive comparisons further down.
            XmlNodeList xn = doc.SelectNodes(string.Format("//cac:AdditionalDocumentReference/cbc:ID[text()='{0}']", idValue), nsmgr);

            // A missing reference yields a single "not found" message, and none of the child
            // checks below run.
            if (xn == null || xn.Count == 0)
            {
                errors.Append(string.Format("{0} değerini içeren {1} bilgisi bulunamadı",
                    idValue, "cac:AdditionalDocumentReference/cbc:ID"));
            }

            if (xn != null && xn.Count != 0)
            {
                // Only the first reference with this ID is checked. Later duplicates are neither
                // validated nor reported.
                XmlNode idNode = xn[0];
                var parentNode = idNode.ParentNode;
                if (parentNode != null)
                {
                    XmlNode issueDateNode = parentNode.SelectSingleNode("cbc:IssueDate", nsmgr);
                    XmlNode documentTypeNode = parentNode.SelectSingleNode("cbc:DocumentType", nsmgr);
                    if (documentTypeNode == null)
                    {
                        errors.Append(string.Format("{0} değerini içeren AdditionalDocumentReference bilgisi altında DocumentType bilgisi bulunamadı",
                            idValue));
                    }
                    else if (string.IsNullOrEmpty(documentTypeNode.InnerText))
                    {
                        errors.Append(string.Format("{0} değerini içeren AdditionalDocumentReference bilgisi altındaki DocumentType bilgisi boş olamaz",
                            idValue));
                    }


                    // Only odemeSekli has an allowed-value list. The four fixed values match
                    // case-insensitively. The "DIGER" prefix uses a case-sensitive StartsWith, so
                    // "DIGER-CEK" passes and "diger" fails.
                    if (documentTypeNode != null && !String.IsNullOrEmpty(documentTypeNode.InnerText) && idValue.Equals("internetSatisBilgi/odemeSekli", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!documentTypeNode.InnerText.Equals("KREDIKARTI/BANKAKARTI", StringComparison.InvariantCultureIgnoreCase) &&
                            !documentTypeNode.InnerText.Equals("EFT/HAVALE", StringComparison.InvariantCultureIgnoreCase) &&
                            !documentTypeNode.InnerText.Equals("KAPIDAODEME", StringComparison.InvariantCultureIgnoreCase) &&
                            !documentTypeNode.InnerText.Equals("ODEMEARACISI", StringComparison.InvariantCultureIgnoreCase) &&
                            !documentTypeNode.InnerText.StartsWith("DIGER"))
                        {
                            errors.Append(string.Format("{0} değerini içeren AdditionalDocumentReference bilgisi altındaki DocumentType degeri KREDIKARTI/BANKAKARTI, EFT/HAVALE, KAPIDAODEME, ODEMEARACISI, DIGER den biri olmalıdır",
                                idValue));

                        }

                    }

                    if (idValue.Equals("EINVOICE", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The EINVOICE DocumentType must be exactly "3", compared ordinally.
                        // Because whitespace is preserved on load, " 3" fails.
                        if (documentTypeNode != null && documentTypeNode.InnerText != "3")
                        {
                            errors.Append(string.Format("{0} değerini içeren AdditionalDocumentReference bilgisi altındaki DocumentType bilgisinin içeriği 3 olmalıdır",
                              idValue));
                        }

                    }

                    // EINVOICE returns here, so it needs no IssueDate. Every other ID continues to
                    // the IssueDate checks below.
                    if (idValue.Equals("EINVOICE", StringComparison.InvariantCultureIgnoreCase))
                        return errors.ToString();

                    if (issueDateNode == null)
                    {
                        errors.Append(string.Format("{0} değerini içeren AdditionalDocumentReference bilgisi altında IssueDate bilgisi bulunamadı",
                            idValue));
                    }
                    else if (string.IsNullOrEmpty(issueDateNode.InnerText))
                    {
                        errors.Append(string.Format("{0} değerini içeren AdditionalDocumentReference bilgisi altındaki IssueDate bilgisi boş olamaz",
                            idValue));
                    }

                }
            }


            return errors.ToString();
        }


        private bool ValidateWithNew(short branchCode)
        {
            DbConnection connection = null;
            string path = string.Empty;

            try
            {
                if ((connection = CreateConnection()) != null)
                {
                    connection.Open();
                    var cmd = connection.CreateCommand();
                    cmd.CommandText = SqlStrings.GetEArsivProfileId;

                    DbParameter prmBranchCode = cmd.CreateParameter();
                    prmBranchCode.ParameterName = "SUBE_KODU";
                    prmBranchCode.DbType = DbType.Int16;
                    prmBranchCode.Value = branchCode;
                    cmd.Parameters.Add(prmBranchCode);

                    FixCommand(cmd);
                    DbDataReader rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (rdr.Read()) {
                        path = rdr["PATH"] != DBNull.Value ? rdr["PATH"].ToString().ConvertToTurkish() : string.Empty;
                    }

                    rdr.Close();

                }

                // The result is true only when PATH, after ConvertToTurkish, equals "EARSIVFATURA"
                // exactly and case-sensitively. When several rows are returned, the last row's
                // PATH decides.
                return !string.IsNullOrEmpty(path) && path.Equals("EARSIVFATURA");
            }
            catch (Exception ex)
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog($"Error on ValidateWithNew:{ex}");
                }
            }
            finally
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }

            // This is reached only when the query throws, so every database error yields false.
            return false;
        }




        /// <summary>
        /// This runs the same query as GetEArsiv, but XMLVERI is never filled and YEDEK12 is not
        /// read. XMLBYTES is still loaded.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public  TBLEARSIV GetEArsivWithoutXmlText(int inckeyno)
        {
            int? nullId = null;
            float? nulltaxrate = null;

            DateTime? nullDate = null;
            TBLEARSIV tblearsiv = null;
            using (var connection = CreateConnection())
            {
                try
                {
                    connection.Open();

                    DbCommand cmd = connection.CreateCommand();
                    cmd.CommandText = SqlStrings.GetEArsiv;

                    DbParameter prmInckeyno = cmd.CreateParameter();
                    prmInckeyno.ParameterName = "INCKEYNO";
                    prmInckeyno.DbType = DbType.Int32;
                    prmInckeyno.Value = inckeyno;
                    cmd.Parameters.Add(prmInckeyno);

                    FixCommand(cmd);

                    DbDataReader rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                    while (rdr.Read())
                    {
                        tblearsiv = new TBLEARSIV();

                        tblearsiv.INCKEYNO = Convert.ToInt32(rdr["INCKEYNO"]);
                        tblearsiv.SUBE_KODU = Convert.ToInt16(rdr["SUBE_KODU"]);
                        tblearsiv.CARI_KODU = rdr["CARI_KODU"] == DBNull.Value ? null : rdr["CARI_KODU"].ToString().ConvertToTurkish();
                        tblearsiv.TARIH = (DateTime)rdr["TARIH"];
                        tblearsiv.GUNCELLEMETARIHI = rdr["GUNCELLEMETARIHI"] == DBNull.Value ? nullDate : (DateTime?)rdr["GUNCELLEMETARIHI"];
                        tblearsiv.FTIRSIP = rdr["FTIRSIP"].ToString();
                        tblearsiv.TIP = Convert.ToByte(rdr["TIP"]);
                        tblearsiv.EARSIVID = rdr["EARSIVID"] == DBNull.Value ? nullId : Convert.ToInt32(rdr["EARSIVID"]);
                        tblearsiv.DURUM = Convert.ToByte(rdr["DURUM"]);
                        tblearsiv.KAYITYAPANKUL = rdr["KAYITYAPANKUL"] == DBNull.Value ? null : rdr["KAYITYAPANKUL"].ToString().ConvertToTurkish();
                        tblearsiv.KAYITTARIHI = new DateTime?(rdr["KAYITTARIHI"] == DBNull.Value ? DateTime.MinValue : (DateTime)rdr["KAYITTARIHI"]);
                        tblearsiv.DUZELTMEYAPANKUL = rdr["DUZELTMEYAPANKUL"] == DBNull.Value ? null : rdr["DUZELTMEYAPANKUL"].ToString().ConvertToTurkish();
                        tblearsiv.DUZELTMETARIHI = rdr["DUZELTMETARIHI"] == DBNull.Value ? nullDate : (DateTime?)rdr["DUZELTMETARIHI"];
                        tblearsiv.YEDEK1 = rdr["YEDEK1"] == DBNull.Value ? null : rdr["YEDEK1"].ToString().ConvertToTurkish();
                        tblearsiv.YEDEK2 = rdr["YEDEK2"] == DBNull.Value ? null : rdr["YEDEK2"].ToString().ConvertToTurkish();
                        tblearsiv.YEDEK3 = rdr["YEDEK3"] == DBNull.Value ? nullId : Convert.ToInt32(rdr["YEDEK3"]);
                        tblearsiv.YEDEK4 = rdr["YEDEK4"] == DBNull.Value ? nullId : Convert.ToInt32(rdr["YEDEK4"]);
                        tblearsiv.YEDEK5 = rdr["YEDEK5"] == DBNull.Value ? nulltaxrate : Convert.ToSingle(rdr["YEDEK5"]);
                        tblearsiv.YEDEK6 = rdr["YEDEK6"] == DBNull.Value ? nulltaxrate : Convert.ToSingle(rdr["YEDEK6"]);
                        tblearsiv.YEDEK7 = rdr["YEDEK7"] == DBNull.Value ? nullDate : (DateTime?)rdr["YEDEK7"];
                        tblearsiv.YEDEK8 = rdr["YEDEK8"] == DBNull.Value ? nullDate : (DateTime?)rdr["YEDEK8"];
                        tblearsiv.YEDEK9 = rdr["YEDEK9"] == DBNull.Value ? null : rdr["YEDEK9"].ToString().ConvertToTurkish();
                        tblearsiv.YEDEK10 = rdr["YEDEK10"] == DBNull.Value ? null : rdr["YEDEK10"].ToString().ConvertToTurkish();
                        tblearsiv.FATIRS_NO = rdr["FATIRS_NO"] == DBNull.Value ? null : rdr["FATIRS_NO"].ToString();
                        tblearsiv.GIB_FATIRS_NO = rdr["GIB_FATIRS_NO"].ToString();
                        tblearsiv.RESPONSECODE = rdr["RESPONSECODE"] == DBNull.Value ? nullId : Convert.ToInt32(rdr["RESPONSECODE"]);
                        tblearsiv.RESPONSEDESC = rdr["RESPONSEDESC"] == DBNull.Value ? null : rdr["RESPONSEDESC"].ToString().ConvertToTurkish();
                        tblearsiv.YEDEK11 = rdr["YEDEK11"] == DBNull.Value ? null : rdr["YEDEK11"].ToString().ConvertToTurkish();
                        tblearsiv.XMLBYTES = rdr["XMLBYTES"] == DBNull.Value ? null : (byte[])rdr["XMLBYTES"];
                        tblearsiv.UUID = rdr["UUID"] == DBNull.Value ? null : rdr["UUID"].ToString();

                    }

                    rdr.Close();

                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                        connection.Close();
                }

           

                return tblearsiv;
            }
        }
    }
}
