using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dorlevel.EFatura.DataObjects;
using Dorlevel.EFatura.DataObjects.Entity;
using Dorlevel.EFatura.DataObjects.Repository;
using Xunit;

namespace Program.Tests.DataObjects
{
    /// <summary>
    /// One test per repository job, run on the stand-in database through the Oracle branch.
    /// </summary>
    public class RepositoryJobTests : StandInDatabase
    {
        [Fact]
        public void InsertLog_WritesBothForms()
        {
            // Both InsertLog overloads write to TBLEFATURALOG: one from a bare message, one from a
            // full row.
            EFaturaRepository.InsertLog("ilk");
            EFaturaRepository.InsertLog(new TBLEFATURALOG { INFOLOG = "ikinci", TARIH = new DateTime(2026, 1, 2) });

            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM TBLEFATURALOG"));
            // The first ten characters of the stored TARIH come out as year-month-day, so the date
            // is stored as text.
            Assert.Equal("2026-01-02", Scalar("SELECT substr(TARIH,1,10) FROM TBLEFATURALOG WHERE INFOLOG='ikinci'"));
        }

        [Fact]
        public void FailedRead_IsLoggedUnderItsOwnName()
        {
            // The stand-in has no INFORMATION_SCHEMA, so the query fails and the list stays empty.
            Assert.Empty(BaseRepository.GetTableDefinition("TBLEFATZARF"));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM TBLEFATURALOG WHERE INFOLOG LIKE 'Error on GetTableDefinition:%'"));
        }

        [Fact]
        public void InsertEnvelope_StoresEnvelopeResponsesAndInvoicesOrNothing()
        {
            var zarf = Envelope("Z-IN", 2);
            // 1.5 and 2.25 are exact in binary floating point, so the round trip can be compared
            // exactly.
            zarf.YEDEK5 = 1.5f;
            var yanit = Response("Y-1", "Z-IN", null);
            yanit.YEDEK5 = 2.25f;
            EFaturaRepository.InsertEnvelope(zarf, new List<TBLEFATYANIT> { yanit }, new List<TBLEFATURA> { Invoice("U-1", "Z-IN") });

            // InsertEnvelope writes the generated key back into the envelope object.
            Assert.True(zarf.INCKEYNO > 0);
            Assert.Equal("Z-IN", EFaturaRepository.GetEnvelopeWithInckeyNo(zarf.INCKEYNO).ZARFID);
            Assert.Equal(zarf.INCKEYNO, EFaturaRepository.GetEnvelopeWithBranch("Z-IN", 0, 2).INCKEYNO);
            // The response was built with no reference, so InsertEnvelope is what links it to the
            // new envelope key that GetByYedek3 finds.
            Assert.Equal("Y-1", new EFatYanitRepository().GetByYedek3(zarf.INCKEYNO).YANITID);
            Assert.Equal(1.5f, EFaturaRepository.GetEnvelopeWithInckeyNo(zarf.INCKEYNO).YEDEK5);
            Assert.Equal(2.25f, new EFatYanitRepository().GetByYedek3(zarf.INCKEYNO).YEDEK5);
            Assert.True(EFaturaRepository.GetEFaturaInckeyNo("U-1").InckeyNo > 0);

            EFaturaRepository.UpdateEnvelopeResponseState("Z-IN", 3, 0);
            // UpdateEnvelopeResponseState stores the state in YEDEK3 of the envelope, found here
            // by its ZARFID.
            Assert.Equal(3, EFaturaRepository.GetEnvelopeWithInckeyNo(zarf.INCKEYNO).YEDEK3);

            // A failing invoice rolls back the envelope and its responses.
            Assert.ThrowsAny<Exception>(() => EFaturaRepository.InsertEnvelope(Envelope("Z-BAD", 2), new List<TBLEFATYANIT> { Response("Y-2", "Z-BAD", null) }, null));
            // The null invoice list makes the insert throw; Z-BAD is absent and only the first
            // response row remains, so Y-2 was undone along with its envelope.
            Assert.Null(EFaturaRepository.GetEnvelopeWithBranch("Z-BAD", 0, 2));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM TBLEFATYANIT"));
        }

        [Fact]
        public void SaveOutgoingEnvelope_ZipsXmlAndReadsItBack()
        {
            var repo = new EFatZarfRepository();
            // Save returns the new key and stores the XML zipped.
            int key = repo.Save(Envelope("Z-OUT", 1, xml: "<Zarf>Ğİ Şirket</Zarf>"));

            TBLEFATZARF read = repo.GetEnvelopeXml(key);
            // XMLVERI holds only blanks after the save; EndsWith is used because the unpacked text
            // carries an XML declaration in front.
            Assert.Equal(string.Empty, read.XMLVERI.Trim());
            Assert.EndsWith("<Zarf>Ğİ Şirket</Zarf>", read.ConvertXmlBytesToXmlVeri());
            Assert.EndsWith("<Zarf>Ğİ Şirket</Zarf>", repo.GetEnvelopeXmlByZarfId("Z-OUT").ConvertXmlBytesToXmlVeri());
        }

        [Fact]
        public void SaveOutgoingEnvelope_RefusesAZipOfFiveMegabytes()
        {
            var bytes = new byte[5500000];
            // The fixed seed makes the data repeatable; 5,500,000 random bytes give a base64 text
            // of 7,333,336 characters, which compresses to about the size of the random bytes and
            // so stays above the limit.
            new Random(1).NextBytes(bytes);
            var zarf = Envelope("Z-BIG", 1, xml: "<Zarf>" + Convert.ToBase64String(bytes) + "</Zarf>");

            var ex = Assert.ThrowsAny<Exception>(() => new EFatZarfRepository().Save(zarf));
            Assert.Contains("5MB", ex.Message);
            // The refused envelope leaves no row behind.
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM TBLEFATZARF"));
        }

        [Fact]
        public void NotDownloadedEnvelopes_ListsIncomingOfTheBranchUntilMarked()
        {
            var repo = new EFatZarfRepository();
            int incoming = repo.Save(Envelope("Z-1", 2));
            repo.Save(Envelope("Z-2", 2, branch: 1));
            repo.Save(Envelope("Z-3", 1));

            // Only Z-1 is listed: Z-2 has branch 1 and Z-3 has type 1.
            Assert.Equal(new[] { incoming }, repo.GetNotDownloadedEnvelopes(0).Select(t => t.INCKEYNO));
            // UpdateAsDownloaded takes the envelope off the list.
            repo.UpdateAsDownloaded(incoming);
            Assert.Empty(repo.GetNotDownloadedEnvelopes(0));
        }

        [Fact]
        public void EnvelopeInvoicesAndPaths_JoinOnEnvelopeAndBranch()
        {
            var repo = new EFatZarfRepository();
            var zarf = Envelope("Z-F", 1);
            zarf.PROFILEID = 2;
            int key = repo.Save(zarf);
            var fatRepo = new EFatRepository();
            fatRepo.Save(Invoice("U-A", "Z-F"));
            // U-B differs from U-A only by its third argument and is left out, so the join matches
            // that value as well as the envelope.
            fatRepo.Save(Invoice("U-B", "Z-F", 1));

            byte profileId;
            TBLEFATURA[] invoices = repo.GetEnvelopeInvoices(key, out profileId);
            // The out parameter returns the PROFILEID saved on the envelope.
            Assert.Equal(2, profileId);
            Assert.Equal(new[] { "U-A" }, invoices.Select(t => t.UUID));
            Assert.Equal("/var/efatura/zarflar", repo.GetEnvelopePath(0));
            Assert.Equal(new[] { "/var/efatura/zarflar" }, repo.GetEnvelopePaths(0));
        }

        [Fact]
        public void PrepareResendEnvelope_ResetsInvoicesAndRemovesEnvelopeAndResponses()
        {
            var repo = new EFatZarfRepository();
            int key = repo.Save(Envelope("Z-R", 1));
            var fatura = Invoice("U-R", "Z-R");
            new EFatRepository().SaveWithMas(fatura, new TBLEFATMAS { FATIRS_NO = "F1" });
            // The response's REFZARFID points at Z-R, which is what makes PrepareResendEnvelope
            // remove it.
            new EFatYanitRepository().Save(Response("Y-R", "Z-Y", "Z-R"));

            repo.PrepareResendEnvelope(key, repo.GetEnvelopeInvoices(key, out _));

            Assert.Null(EFaturaRepository.GetEnvelopeWithInckeyNo(key));
            TBLEFATURA reset = new EFatRepository().GetInvoice(fatura.INCKEYNO);
            // The invoice is detached from the envelope (ZARFID null) and marked 'R' in YEDEK12;
            // its DURUM and that of its header row are set back to 1.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM TBLEFATURA WHERE ZARFID IS NULL AND YEDEK12='R'"));
            Assert.Equal(1, reset.DURUM);
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT DURUM FROM TBLEFATMAS")));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM TBLEFATYANIT"));
        }

        [Fact]
        public void Responses_AreSavedAndReadWithTheirReference()
        {
            var repo = new EFatYanitRepository();
            int key = repo.Save(Response("Y-A", "Z-Y", "Z-REF"));
            repo.Save(Response("Y-B", "Z-Y2", "Z-OTHER"));

            TBLEFATYANIT read = repo.GetByYanitId("Y-A");
            Assert.Equal(key, read.INCKEYNO);
            Assert.Equal("Z-Y", read.ZARFID);
            Assert.Equal("Z-REF", read.REFZARFID);
            Assert.Equal("<ApplicationResponse/>", read.XMLVERI);

            EFaturaRepository.UpdateYanitRefZarfId("Y-B", "Z-REF");
            // Y-B now refers to Z-REF too; the expected order puts the later saved Y-B first.
            Assert.Equal(new[] { "Y-B", "Y-A" }, repo.GetByRefZarfId("Z-REF").Select(t => t.YANITID));
        }

        [Fact]
        public void SaveWithMas_StoresHeaderLinesTaxesNotesAndDeliveries()
        {
            var ubl = new DataObjectsExample.Ubl(Sample("fatura.xml"));
            var fatura = ubl.ToInvoice(0, "Z-M", "1");
            var repo = new EFatRepository();
            // The external statement is run by SaveWithMas with its parameters bound from
            // properties of the saved invoice, so :ID gets the new key.
            var external = new EfExternalSql { SqlText = "UPDATE TBLEFATURA SET YEDEK1='dış:NOTE' WHERE INCKEYNO=:ID" };
            external.AddParameter(new EfSqlParameter { ParameterName = ":ID", ParameterPropertyName = "INCKEYNO" });
            external.AddParameter(new EfSqlParameter { ParameterName = ":NOTE", ParameterPropertyName = "YEDEK2" });
            repo.AddExternalSql(external);

            int key = repo.SaveWithMas(fatura, ubl.ToHeader(0));

            // The header row holds the invoice key, and each child table has exactly one row tied
            // to the header through EFATMASINC.
            Assert.Equal(key, Convert.ToInt32(Scalar("SELECT EFATINCKEYNO FROM TBLEFATMAS")));
            foreach (string table in new[] { "TBLEFATKALEM", "TBLEFATKALEMTAX", "TBLEFATKALEMNOTES", "TBLEFATKALEMDELIVERY", "TBLEFATMASTAX", "TBLEFATNOTES" })
                Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM " + table + " WHERE EFATMASINC=(SELECT INCKEYNO FROM TBLEFATMAS)"));
            TBLEFATURA read = repo.GetInvoiceByUUIDAndBranchCode(fatura.UUID, 0);
            Assert.Equal(key, read.INCKEYNO);
            Assert.Equal("dış", read.YEDEK1);
            // The XML reads back equal to the sample with surrounding whitespace trimmed.
            Assert.Equal(ubl.Xml.Trim(), repo.GetInvoice(key).XMLVERI);
        }

        [Fact]
        public void EArsiv_IsValidatedSavedReadAndUpdated()
        {
            var repo = new EArsivRepository();
            string xml = File.ReadAllText(Sample("earsiv.xml"));
            // VALIDATE=1 makes Save check the XML before storing it.
            var earsiv = new TBLEARSIV { SUBE_KODU = 0, TIP = 1, TARIH = DateTime.Now, DURUM = 0, UUID = "E-1", XMLVERI = xml, VALIDATE = 1 };
            int key = repo.Save(earsiv);

            repo.UpdateEArsivId(key, 555);
            repo.UpdateResponseStatus(key, 100, "Başarılı");
            TBLEARSIV read = repo.GetEArsiv(key);
            Assert.Equal(555, read.EARSIVID);
            Assert.Equal("Başarılı", read.RESPONSEDESC);
            Assert.Contains("<cbc:ID>EINVOICE</cbc:ID>", read.XMLVERI);

            repo.UpdateSignedXml(key, read.XMLBYTES);
            // Storing the signed XML moves DURUM to 2.
            Assert.Equal(2, repo.GetEArsivWithoutXmlText(key).DURUM);

            var missing = new TBLEARSIV { SUBE_KODU = 0, TIP = 1, TARIH = DateTime.Now, DURUM = 0, XMLVERI = "<Invoice/>", VALIDATE = 1 };
            var ex = Assert.ThrowsAny<Exception>(() => repo.Save(missing));
            Assert.Contains("AdditionalDocumentReference", ex.Message);
            // The invalid record fails validation with a message naming the missing element and is
            // not stored.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM TBLEARSIV"));
        }

        [Fact]
        public void EImzaSettings_AreSavedUpdatedListedAndDeleted()
        {
            var repo = new EImzaRepository();
            repo.Save(new TBLEIMZAREG { COMPUTERNAME = "PC1", SIRKET = "DEMO", ISLETME_KODU = 0, TEST = true, SEAL_USAGE = true, SLOTID = 1, CERTIFICATE_HANDLE = 70000, I_YEDEK1 = 5, F_YEDEK1 = 1.5m });
            // A second save for the same computer, company and unit replaces the first, so PC1
            // keeps slot 2 and GetAll counts two rows.
            repo.Save(new TBLEIMZAREG { COMPUTERNAME = "PC1", SIRKET = "DEMO", ISLETME_KODU = 0, TEST = false, SEAL_USAGE = true, SLOTID = 2 });
            repo.Save(new TBLEIMZAREG { COMPUTERNAME = "PC2", SIRKET = "DEMO", ISLETME_KODU = 1, TEST = true, SEAL_USAGE = false });

            TBLEIMZAREG read = repo.Get("PC1", "DEMO", 0);
            Assert.Equal(2, read.SLOTID);
            Assert.False(read.TEST);
            Assert.Equal(2, repo.GetAll().Count);
            Assert.Single(repo.GetAllByComputer("PC2"));

            repo.Delete("PC1", "DEMO", 0);
            Assert.Null(repo.Get("PC1", "DEMO", 0));
        }

        [Fact]
        public void CompanyLookups_ReadCompaniesUnitsUsersAndDocuments()
        {
            var repo = new CompanyRepository();

            // Company years come newest first.
            Assert.Equal(new short?[] { 2026, 2025 }, repo.GetSirketler30().Select(t => t.SIRKETYILI));
            Assert.Equal(new[] { "Merkez", "İzmir Şube" }, repo.GetIsletmeler("DEMO").Select(t => t.ADI));
            Assert.Equal("ÖRNEK TİCARET A.Ş.", repo.GetTblEfatCari("1234567890").Single().TITLE);
            Assert.Single(repo.GetTblEfatCariByAlias("urn:mail:defaultpk@ornek.com.tr"));
            // The two-argument lookup also matches its second value, and a value with no match
            // gives an empty result.
            Assert.Empty(repo.GetTblEfatCari("urn:mail:defaultpk@ornek.com.tr", "999"));
            TBLEVRAK doc = repo.GetDocument(1);
            Assert.Equal("sozlesme.txt", doc.DOSYAADI);
            // GetDocument returns the file name and its content bytes.
            Assert.Equal("Sozlesme", Encoding.ASCII.GetString(doc.BILGI));
        }

        [Fact]
        public void ServiceQueries_PollUpdateAndFindUnanswered()
        {
            var repo = new EFatZarfRepository();
            int outgoing = repo.Save(Envelope("Z-S", 1));
            int incoming = repo.Save(Envelope("Z-G", 2));
            repo.Save(Envelope("Z-H", 2));
            new EFatYanitRepository().Save(Response("Y-H", "Z-SYS", "Z-H"));

            // Only the type-1 envelope is due for polling, and UpdateZarfDurum with status 1300
            // takes it off the list.
            Assert.Equal(new[] { outgoing }, ServiceRepository.GetToBeQueriedEnvelopes().Select(t => t.INCKEYNO));
            ServiceRepository.UpdateZarfDurum(outgoing, 1300, "Tamamlandı", DateTime.Now);
            Assert.Empty(ServiceRepository.GetToBeQueriedEnvelopes());
            Assert.Equal((short)1300, EFaturaRepository.GetEnvelopeWithInckeyNo(outgoing).DURUM);

            // Freshly saved envelopes are not yet reported; after every KAYITTARIHI is set to an
            // earlier fixed time, Z-G is reported, while Z-H is not, because Y-H refers to it.
            Assert.Empty(ServiceRepository.GetEnvelopesNotHaveSystemResponse());
            Scalar("UPDATE TBLEFATZARF SET KAYITTARIHI='2026-01-01 00:00:00'");
            Assert.Equal(new[] { incoming }, ServiceRepository.GetEnvelopesNotHaveSystemResponse());
        }

        [Fact]
        public void TestConnection_OpensTheConfiguredDatabase()
        {
            var repo = new TestRepository();
            // Configure takes a connection string, a name and a provider; the provider is reported
            // back unchanged.
            repo.Configure(DataObjectsExample.Program.ConnectionString(Dir), "main", ProviderType.OracleDataAccessClient);
            repo.TestConnection();
            Assert.Equal(ProviderType.OracleDataAccessClient, repo.GetProviderType());
            Assert.True(BaseRepository.XmlBytesColumnsExists());
        }

        [Fact]
        public void CurrencyCode_MapsKnownCodesAndGives255ForOthers()
        {
            Assert.Equal(1, EFaturaRepository.GetDorlevelCurrencyCode("USD"));
            // Any currency code not mapped gives 255.
            Assert.Equal(255, EFaturaRepository.GetDorlevelCurrencyCode("XXX"));
            Assert.True(EFaturaRepository.BranchExists(0));
            Assert.False(EFaturaRepository.BranchExists(9));
        }
    }
}
