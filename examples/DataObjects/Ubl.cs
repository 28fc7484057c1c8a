/*
 * Reads the values the example stores from a UBL-TR document (invoice or application response) that
 * the user gives as a file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Dorlevel.EFatura.DataObjects;
using Dorlevel.EFatura.DataObjects.Entity;

namespace DataObjectsExample
{
    /// <summary>
    /// A UBL-TR document and the entities the example fills from it.
    /// </summary>
    public sealed class Ubl
    {
        private readonly XmlDocument _doc = new XmlDocument();
        /// <summary>
        /// _ns binds the cac and cbc prefixes that every path in this class uses. The root
        /// element's own namespace is never needed, because every path starts below DocumentElement
        /// at cac or cbc children.
        /// </summary>
        private readonly XmlNamespaceManager _ns;

        public Ubl(string file)
        {
            // The raw text is kept unchanged in Xml so that ToInvoice and ToResponse can store the
            // whole document. LoadXml throws if the file is not well-formed XML.
            Xml = File.ReadAllText(file);
            _doc.LoadXml(Xml);
            _ns = new XmlNamespaceManager(_doc.NameTable);
            _ns.AddNamespace("cac", "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2");
            _ns.AddNamespace("cbc", "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2");
        }

        public string Xml { get; private set; }

        public bool IsResponse
        {
            // Any root element other than ApplicationResponse is treated as an invoice.
            get { return _doc.DocumentElement.LocalName == "ApplicationResponse"; }
        }

        public DateTime IssueDate
        {
            // The date must match yyyy-MM-dd exactly, so a value carrying a time or a zone offset
            // throws FormatException. A missing cbc:IssueDate makes Text return null, and
            // ParseExact then throws.
            get { return DateTime.ParseExact(Text("cbc:IssueDate"), "yyyy-MM-dd", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The path is XPath, resolved against the root or against the given context node, and only
        /// the first match counts. It returns null when nothing matches, so callers can tell an
        /// absent element from an empty one; otherwise the text is trimmed.
        /// </summary>
        public string Text(string path, XmlNode context = null)
        {
            XmlNode node = (context ?? _doc.DocumentElement).SelectSingleNode(path, _ns);
            return node == null ? null : node.InnerText.Trim();
        }

        /// <summary>
        /// An absent element gives null, not zero. The text is parsed with the invariant culture,
        /// so "1234.50" reads as 1234.50 whatever the machine's culture is; non-numeric text throws
        /// FormatException.
        /// </summary>
        public decimal? Amount(string path, XmlNode context = null)
        {
            string text = Text(path, context);
            return text == null ? (decimal?)null : decimal.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The invoice number, UUID and supplier name and ID come from document-level elements. The
        /// branch, envelope ID and ftirsip are passed through, DURUM starts at 0, and the recording
        /// user is the current process user.
        /// </summary>
        public TBLEFATURA ToInvoice(short branch, string zarfId, string ftirsip)
        {
            return new TBLEFATURA
            {
                SUBE_KODU = branch, GIB_FATIRS_NO = Text("cbc:ID"), FTIRSIP = ftirsip, TARIH = IssueDate, XMLVERI = Xml, DURUM = 0, ZARFID = zarfId,
                UUID = Text("cbc:UUID"), SENDERNAME = Text("cac:AccountingSupplierParty/cac:Party/cac:PartyName/cbc:Name"),
                SENDERVNO = Text("cac:AccountingSupplierParty/cac:Party/cac:PartyIdentification/cbc:ID"), KAYITYAPANKUL = Environment.UserName
            };
        }

        /// <summary>
        /// The response's own UUID becomes YANITID, and the first response code found under
        /// DocumentResponse goes into YEDEK1.
        /// </summary>
        public TBLEFATYANIT ToResponse(string zarfId, string refZarfId)
        {
            return new TBLEFATYANIT
            {
                YANITID = Text("cbc:UUID"), TARIH = IssueDate, XMLVERI = Xml, DURUM = 0, ZARFID = zarfId, REFZARFID = refZarfId,
                YEDEK1 = Text("cac:DocumentResponse/cac:Response/cbc:ResponseCode"), KAYITYAPANKUL = Environment.UserName
            };
        }

        /// <summary>
        /// The invoice header with its lines (and their taxes, notes and deliveries), taxes and notes.
        /// </summary>
        public TBLEFATMAS ToHeader(short branch)
        {
            // Each customer field joins this prefix to a party path, for example customer +
            // "cac:PartyName/cbc:Name".
            const string customer = "cac:AccountingCustomerParty/cac:Party/";
            // CARIKOD and CARI_VERGINUMARASI read the same path, so both get the first
            // PartyIdentification ID. The country code is fixed to TR and FTIRSIP to "1".
            var mas = new TBLEFATMAS
            {
                FATIRS_NO = Text("cbc:ID"), FTIRSIP = "1", TARIH = IssueDate, UUID = Text("cbc:UUID"), SUBE_KODU = branch, DURUM = 0,
                CARIKOD = Text(customer + "cac:PartyIdentification/cbc:ID"), CARI_ISIM = Text(customer + "cac:PartyName/cbc:Name"),
                CARI_VERGINUMARASI = Text(customer + "cac:PartyIdentification/cbc:ID"), CARI_VERGIDAIRESI = Text(customer + "cac:PartyTaxScheme/cac:TaxScheme/cbc:Name"),
                CARI_ADRES = Text(customer + "cac:PostalAddress/cbc:StreetName"), CARI_IL = Text(customer + "cac:PostalAddress/cbc:CityName"),
                CARI_ILCE = Text(customer + "cac:PostalAddress/cbc:CitySubdivisionName"), CARI_ULKEKODU = "TR",
                BRUTTUTAR = Amount("cac:LegalMonetaryTotal/cbc:LineExtensionAmount"), GENELTOPLAM = Amount("cac:LegalMonetaryTotal/cbc:PayableAmount"),
                KDV = Amount("cac:TaxTotal/cbc:TaxAmount"), SENDERNAME = Text("cac:AccountingSupplierParty/cac:Party/cac:PartyName/cbc:Name"),
                SENDERVNO = Text("cac:AccountingSupplierParty/cac:Party/cac:PartyIdentification/cbc:ID")
            };
            // These are document-level tax subtotals. Each field path is resolved relative to the
            // subtotal node passed as context.
            foreach (XmlNode sub in _doc.DocumentElement.SelectNodes("cac:TaxTotal/cac:TaxSubtotal", _ns))
            {
                mas.AddTax(new TBLEFATMASTAX
                {
                    TAXABLEAMOUNT = Amount("cbc:TaxableAmount", sub), TAXAMOUNT = Amount("cbc:TaxAmount", sub), TAXPERCENT = Amount("cbc:Percent", sub),
                    NAME = Text("cac:TaxCategory/cac:TaxScheme/cbc:Name", sub), TAXTYPECODE = Text("cac:TaxCategory/cac:TaxScheme/cbc:TaxTypeCode", sub)
                });
            }
            // Notes keep their InnerText as is, without the trimming that Text applies.
            foreach (XmlNode note in _doc.DocumentElement.SelectNodes("cbc:Note", _ns))
                mas.AddNote(new TBLEFATNOTES { NOTE = note.InnerText });
            // lineId ties each line's taxes, notes and deliveries to that line.
            foreach (XmlNode line in _doc.DocumentElement.SelectNodes("cac:InvoiceLine", _ns))
            {
                // int.Parse throws when the line has no cbc:ID (null) or when the ID is not an
                // integer.
                int lineId = int.Parse(Text("cbc:ID", line));
                // OLCUBR reads the unitCode attribute directly, so a line without InvoicedQuantity
                // or unitCode throws NullReferenceException. KDV takes the percent of the line's
                // first tax subtotal only.
                var kalem = new TBLEFATKALEM
                {
                    STOK_KODU = Text("cac:Item/cac:SellersItemIdentification/cbc:ID", line), STOK_ADI = Text("cac:Item/cbc:Name", line),
                    STRA_GCMIK = Amount("cbc:InvoicedQuantity", line), STRA_BF = Amount("cac:Price/cbc:PriceAmount", line),
                    OLCUBR = line.SelectSingleNode("cbc:InvoicedQuantity", _ns).Attributes["unitCode"].Value,
                    KDV = Amount("cac:TaxTotal/cac:TaxSubtotal/cbc:Percent", line)
                };
                // Every tax subtotal of the line is kept, not just the first one used for KDV
                // above.
                foreach (XmlNode sub in line.SelectNodes("cac:TaxTotal/cac:TaxSubtotal", _ns))
                {
                    kalem.AddTax(new TBLEFATKALEMTAX
                    {
                        INVOICELINEID = lineId, TAXABLEAMOUNT = Amount("cbc:TaxableAmount", sub), TAXAMOUNT = Amount("cbc:TaxAmount", sub),
                        TAXPERCENT = Amount("cbc:Percent", sub), NAME = Text("cac:TaxCategory/cac:TaxScheme/cbc:Name", sub),
                        TAXTYPECODE = Text("cac:TaxCategory/cac:TaxScheme/cbc:TaxTypeCode", sub)
                    });
                }
                foreach (XmlNode note in line.SelectNodes("cbc:Note", _ns))
                    kalem.AddNote(new TBLEFATKALEMNOTES { INVOICELINEID = lineId, NOTE = note.InnerText });
                // Each ActualPackage under the line's delivery becomes one delivery record, and a
                // missing quantity is stored as 0.
                foreach (XmlNode package in line.SelectNodes("cac:Delivery/cac:Shipment/cac:TransportHandlingUnit/cac:ActualPackage", _ns))
                {
                    kalem.AddDelivery(new TBLEFATKALEMDELIVERY
                    {
                        INVOICELINEID = lineId, DLVSHPTRAHNDACTID = Text("cbc:ID", package), DLVSHPTRAHNDACTQUANTITY = Amount("cbc:Quantity", package) ?? 0,
                        DLVSHPTRAHNDACTPCKTYPCODE = Text("cbc:PackagingTypeCode", package)
                    });
                }
                // The line is added only after its taxes, notes and deliveries are attached.
                mas.AddKalem(kalem);
            }
            return mas;
        }
    }
}
