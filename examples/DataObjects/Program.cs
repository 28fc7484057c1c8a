/*
 * Example caller of Dorlevel.EFatura.DataObjects: configures the repositories once, then runs one
 * repository job per command on the files, codes and keys given on the command line, and prints what
 * the repositories return. The database server is the SQLite stand-in (stubs/DbStandIn), registered in
 * App.config under "Oracle.DataAccess.Client", so the repositories take their Oracle branches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dorlevel.EFatura.DataObjects;
using Dorlevel.EFatura.DataObjects.Entity;
using Dorlevel.EFatura.DataObjects.Repository;

namespace DataObjectsExample
{
    /// <summary>
    /// Command line: DataObjectsExample.exe &lt;data folder&gt; &lt;command&gt; [arguments].
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The company database attached beside DORLEVEL; its name is the SQL prefix GetIsletmeler uses.
        /// </summary>
        public const string Company = "DEMO";

        /// <summary>
        /// This text is printed when fewer than two arguments are given. It is also printed when
        /// Run meets an unknown command, or a known one whose argument count fails its when guard.
        /// </summary>
        private const string Usage = @"Kullanım: DataObjectsExample.exe <veri klasörü> <komut> [değerler]
  create                                         veritabanlarını şemadan kurar, sample/settings.sql ayarlarını yükler
  test                                           bağlantıyı dener
  log <mesaj>                                    log satırı yazar
  receive <şube> <zarfId> <zarf.xml> [fatura.xml|yanit.xml ...]   gelen zarfı yanıt ve faturalarıyla kaydeder
  send <şube> <zarfId> <zarf.xml>                giden zarfı kaydeder (zip, 5 MB kontrolü)
  envelope <anahtar> | envelope-id <zarfId>      zarfı ve XML'ini okur
  pending <şube> | downloaded <anahtar>          indirilmemiş gelen zarflar / indirildi işareti
  invoices <anahtar> | paths <şube>              zarfın faturaları / zarf klasörleri
  resend <anahtar>                               zarfı yeniden gönderime hazırlar
  response <zarfId> <refZarfId> <yanit.xml> | responses <yanitId>   yanıt kaydeder / okur
  invoice <şube> <zarfId> <fatura.xml> | invoice-get <anahtar>      faturayı başlık ve kalemleriyle kaydeder / okur
  earchive <şube> <earsiv.xml> | earchive-get <anahtar> | earchive-update <anahtar> <earsivId> <kod> <açıklama>
  esign-save <bilgisayar> <şirket> <işletme> <pkcs11 kütüphanesi> <slot> <entegratör kullanıcısı>
  esign-get <bilgisayar> <şirket> <işletme> | esign-list [bilgisayar] | esign-delete <bilgisayar> <şirket> <işletme>
  companies | units <şirket> | users <vkn> [etiket] | users-alias <etiket> | document <kayıtNo> <çıktı dosyası>
  service-poll | service-status <anahtar> <kod> <açıklama> | service-unanswered
  currency <kod>                                 döviz kodunun iç karşılığı";

        /// <summary>
        /// The exit code is 2 for too few arguments or a command that Run rejects. It is 1 for any
        /// exception, including parse errors such as a non-numeric key, and 0 otherwise.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine(Usage);
                return 2;
            }
            // The data folder is made absolute first, so the database paths built from it do not
            // depend on the working directory.
            string dir = Path.GetFullPath(args[0]);
            try
            {
                // For create, the databases are built before the shared configuration below. Run
                // then only reports this through its own create case.
                if (args[1] == "create")
                    Create(dir, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample", "settings.sql"));
                // The configuration is set before Run for every command, create included.
                BaseRepository.Configure(ConnectionString(dir), "main", ProviderType.OracleDataAccessClient);
                // Skip(2) leaves only the command's own values, so inside Run a[0] is the first
                // value after the command name.
                return Run(dir, args[1], args.Skip(2).ToArray(), Console.Out) ? 0 : 2;
            }
            catch (Exception ex)
            {
                // Only the message is printed, so the stack trace and any inner exception are not
                // shown.
                Console.WriteLine("Hata: " + ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// The stand-in's connection string: the e-invoice tables in efatura.db, with DORLEVEL and the
        /// company database attached.
        /// </summary>
        public static string ConnectionString(string dir)
        {
            // With dir C:\d this gives "Data
            // Source=C:\d\efatura.db;Attach=DORLEVEL:C:\d\dorlevel.db|DEMO:C:\d\demo.db". The
            // company file is named after Company in lower case.
            return string.Format("Data Source={0};Attach=DORLEVEL:{1}|{2}:{3}", Path.Combine(dir, "efatura.db"),
                Path.Combine(dir, "dorlevel.db"), Company, Path.Combine(dir, Company.ToLowerInvariant() + ".db"));
        }

        /// <summary>
        /// Makes the three database files from the stand-in's schema scripts and loads the settings.
        /// </summary>
        public static void Create(string dir, string schemaDir, string settingsFile)
        {
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(dir);
            // Each database file is built from its own schema script in schemaDir. The company
            // file name uses the same lowercasing as ConnectionString, so both point at the same
            // file.
            DbStandIn.DbStandInDatabase.Create(Path.Combine(dir, "efatura.db"), Path.Combine(schemaDir, "dataobjects-main.sql"));
            DbStandIn.DbStandInDatabase.Create(Path.Combine(dir, "dorlevel.db"), Path.Combine(schemaDir, "dataobjects-dorlevel.sql"));
            DbStandIn.DbStandInDatabase.Create(Path.Combine(dir, Company.ToLowerInvariant() + ".db"), Path.Combine(schemaDir, "dataobjects-company.sql"));
            // The settings script runs through a connection made from this configuration. Main
            // configures again with the same values after Create returns.
            BaseRepository.Configure(ConnectionString(dir), "main", ProviderType.OracleDataAccessClient);
            using (var connection = BaseRepository.CreateConnection())
            {
                connection.Open();
                var cmd = connection.CreateCommand();
                // The whole settings file is sent as one command text and is not split into
                // statements.
                cmd.CommandText = File.ReadAllText(settingsFile);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs one command; false for an unknown command or missing values.
        /// </summary>
        public static bool Run(string dir, string command, string[] a, TextWriter o)
        {
            // This repository is made before the switch for every command, even for commands that
            // never use it.
            var zarfRepo = new EFatZarfRepository();
            switch (command)
            {
                // By this point Main has already built the databases, so this case only reports
                // the folder.
                case "create":
                    o.WriteLine("Veritabanları kuruldu: " + dir);
                    return true;
                case "test":
                    var testRepo = new TestRepository();
                    // TestRepository is configured on its own instance with the same values before
                    // the connection is tried. A failing connection throws, and Main turns that
                    // into exit code 1.
                    testRepo.Configure(ConnectionString(dir), "main", ProviderType.OracleDataAccessClient);
                    testRepo.TestConnection();
                    o.WriteLine("Bağlantı başarılı ({0})", testRepo.GetProviderType());
                    return true;
                case "log" when a.Length == 1:
                    // The log is written twice: once from the bare message, and once as a
                    // TBLEFATURALOG entry with " (kayıt)" appended and the current time.
                    EFaturaRepository.InsertLog(a[0]);
                    EFaturaRepository.InsertLog(new TBLEFATURALOG { INFOLOG = a[0] + " (kayıt)", TARIH = DateTime.Now });
                    o.WriteLine("Log yazıldı.");
                    return true;
                case "receive" when a.Length >= 3:
                    {
                        // The branch must parse as a short. For example "70000" overflows, and
                        // Main reports it as an error.
                        short branch = short.Parse(a[0]);
                        // Incoming envelopes get tip 2, while send uses 1. The envelope XML is
                        // read whole from the file in a[2].
                        var zarf = NewEnvelope(branch, a[1], 2, File.ReadAllText(a[2]));
                        var yanitlar = new List<TBLEFATYANIT>();
                        var faturalar = new List<TBLEFATURA>();
                        // Files after the envelope XML are sorted by Ubl.IsResponse. Responses get
                        // this envelope id and no reference id, and all others become invoices for
                        // this branch with "2" as the third value. With no extra files, both lists
                        // are passed empty.
                        foreach (string file in a.Skip(3))
                        {
                            var doc = new Ubl(file);
                            if (doc.IsResponse)
                                yanitlar.Add(doc.ToResponse(a[1], null));
                            else
                                faturalar.Add(doc.ToInvoice(branch, a[1], "2"));
                        }
                        // The envelope, its responses and its invoices are handed over in one
                        // InsertEnvelope call.
                        EFaturaRepository.InsertEnvelope(zarf, yanitlar, faturalar);
                        // The keys are read from the same objects after InsertEnvelope, so the
                        // output shows whatever INCKEYNO values that call left in them.
                        o.WriteLine("Gelen zarf {0}: anahtar {1}; yanıt anahtarları [{2}]; fatura anahtarları [{3}]", zarf.ZARFID, zarf.INCKEYNO,
                            string.Join(",", yanitlar.Select(t => t.INCKEYNO)), string.Join(",", faturalar.Select(t => t.INCKEYNO)));
                        return true;
                    }
                case "send" when a.Length == 3:
                    {
                        // Outgoing envelopes use tip 1 and go through the instance repository,
                        // whose Save returns the key printed below.
                        var zarf = NewEnvelope(short.Parse(a[0]), a[1], 1, File.ReadAllText(a[2]));
                        int key = zarfRepo.Save(zarf);
                        o.WriteLine("Giden zarf {0}: anahtar {1}", zarf.ZARFID, key);
                        return true;
                    }
                case "envelope" when a.Length == 1:
                    {
                        // int.Parse throws on a non-numeric key, and Main turns that into exit
                        // code 1. A missing envelope is not a failure and still returns true.
                        var zarf = EFaturaRepository.GetEnvelopeWithInckeyNo(int.Parse(a[0]));
                        if (zarf == null)
                        {
                            o.WriteLine("Zarf bulunamadı.");
                            return true;
                        }
                        PrintEnvelope(o, zarf);
                        // The stored XML is fetched again by key and turned into text with
                        // ConvertXmlBytesToXmlVeri before printing.
                        o.WriteLine(zarfRepo.GetEnvelopeXml(zarf.INCKEYNO).ConvertXmlBytesToXmlVeri());
                        // The envelope is read a second time by ZARFID, branch and tip, to show
                        // which key that lookup finds. "-" is printed when it finds none.
                        var same = EFaturaRepository.GetEnvelopeWithBranch(zarf.ZARFID, zarf.SUBE_KODU, zarf.TIP);
                        o.WriteLine("Şube ve tiple okunan zarf anahtarı: {0}", same == null ? "-" : same.INCKEYNO.ToString());
                        return true;
                    }
                case "envelope-id" when a.Length == 1:
                    {
                        // A null or empty result from the conversion counts as not found.
                        var xml = zarfRepo.GetEnvelopeXmlByZarfId(a[0]).ConvertXmlBytesToXmlVeri();
                        o.WriteLine(string.IsNullOrEmpty(xml) ? "Zarf bulunamadı." : xml);
                        return true;
                    }
                case "pending" when a.Length == 1:
                    // Each envelope prints as one tab-separated line: key, envelope id, and record
                    // time to the minute.
                    foreach (var zarf in zarfRepo.GetNotDownloadedEnvelopes(short.Parse(a[0])))
                        o.WriteLine("{0}\t{1}\t{2:yyyy-MM-dd HH:mm}", zarf.INCKEYNO, zarf.ZARFID, zarf.KAYITTARIHI);
                    return true;
                case "downloaded" when a.Length == 1:
                    zarfRepo.UpdateAsDownloaded(int.Parse(a[0]));
                    // The message repeats the key as typed, not a value read back from the
                    // database.
                    o.WriteLine("Zarf {0} indirildi olarak işaretlendi.", a[0]);
                    return true;
                case "invoices" when a.Length == 1:
                    {
                        byte profileId;
                        // profileId is filled through the out parameter, alongside the returned
                        // array of invoices.
                        var faturalar = zarfRepo.GetEnvelopeInvoices(int.Parse(a[0]), out profileId);
                        o.WriteLine("Profil: {0}, fatura sayısı: {1}", profileId, faturalar.Length);
                        foreach (var f in faturalar)
                            PrintInvoice(o, f);
                        return true;
                    }
                case "paths" when a.Length == 1:
                    o.WriteLine("Şube klasörü: {0}", zarfRepo.GetEnvelopePath(short.Parse(a[0])));
                    // The branch is parsed a second time here. The first line shows one folder for
                    // it, and this line shows every folder the repository returns.
                    o.WriteLine("Tüm klasörler: {0}", string.Join(", ", zarfRepo.GetEnvelopePaths(short.Parse(a[0]))));
                    return true;
                case "resend" when a.Length == 1:
                    {
                        byte profileId;
                        // The invoices are read before PrepareResendEnvelope and handed to it. The
                        // count in the message comes from this earlier read, so an envelope with
                        // no invoices still goes through PrepareResendEnvelope and only the
                        // message differs.
                        var faturalar = zarfRepo.GetEnvelopeInvoices(int.Parse(a[0]), out profileId);
                        zarfRepo.PrepareResendEnvelope(int.Parse(a[0]), faturalar);
                        if (faturalar.Length == 0)
                            o.WriteLine("Zarf {0}: yeniden gönderilecek fatura yok.", a[0]);
                        else
                            o.WriteLine("Zarf {0} silindi, {1} fatura yeniden gönderime hazır.", a[0], faturalar.Length);
                        return true;
                    }
                case "response" when a.Length == 3:
                    {
                        // a[0] is the response's own envelope id and a[1] the envelope it refers
                        // to. The response is saved first, and then UpdateYanitRefZarfId is called
                        // with its YANITID and a[1].
                        var yanit = new Ubl(a[2]).ToResponse(a[0], a[1]);
                        int key = new EFatYanitRepository().Save(yanit);
                        EFaturaRepository.UpdateYanitRefZarfId(yanit.YANITID, a[1]);
                        o.WriteLine("Yanıt {0}: anahtar {1}", yanit.YANITID, key);
                        return true;
                    }
                case "responses" when a.Length == 1:
                    {
                        var repo = new EFatYanitRepository();
                        var yanit = repo.GetByYanitId(a[0]);
                        if (yanit == null)
                        {
                            o.WriteLine("Yanıt bulunamadı.");
                            return true;
                        }
                        o.WriteLine("{0}\t{1}\tzarf {2}\treferans {3}\tdurum {4}", yanit.INCKEYNO, yanit.YANITID, yanit.ZARFID, yanit.REFZARFID, yanit.DURUM);
                        // The REFZARFID of the response found by id is used to list every response
                        // with that same reference.
                        o.WriteLine("Aynı zarfa verilen yanıtlar: {0}", string.Join(",", repo.GetByRefZarfId(yanit.REFZARFID).Select(t => t.YANITID)));
                        return true;
                    }
                case "invoice" when a.Length == 3:
                    {
                        // One Ubl supplies both the invoice and its header. The invoice gets "1"
                        // as its third value, where receive passes "2".
                        var ubl = new Ubl(a[2]);
                        var fatura = ubl.ToInvoice(short.Parse(a[0]), a[1], "1");
                        // SaveWithMas takes the invoice and the header together and returns the
                        // key printed below.
                        int key = new EFatRepository().SaveWithMas(fatura, ubl.ToHeader(short.Parse(a[0])));
                        o.WriteLine("Fatura {0}: anahtar {1}", fatura.UUID, key);
                        // The invoice is looked up again by UUID, and the output shows the key
                        // found together with the ResultType returned with it.
                        var found = EFaturaRepository.GetEFaturaInckeyNo(fatura.UUID);
                        o.WriteLine("UUID ile bulunan anahtar: {0} ({1})", found.InckeyNo, found.ResultType);
                        return true;
                    }
                case "invoice-get" when a.Length == 1:
                    {
                        var fatura = new EFatRepository().GetInvoice(int.Parse(a[0]));
                        if (fatura == null)
                            o.WriteLine("Fatura bulunamadı.");
                        else
                            PrintInvoice(o, fatura);
                        return true;
                    }
                case "earchive" when a.Length == 2:
                    {
                        var ubl = new Ubl(a[1]);
                        // Number, UUID, issue date and XML come from the UBL file, and the branch
                        // comes from a[0]. FTIRSIP, TIP, DURUM and VALIDATE are fixed values set
                        // here.
                        var earsiv = new TBLEARSIV
                        {
                            SUBE_KODU = short.Parse(a[0]), GIB_FATIRS_NO = ubl.Text("cbc:ID"), FTIRSIP = "1", TIP = 1, TARIH = ubl.IssueDate,
                            UUID = ubl.Text("cbc:UUID"), DURUM = 0, XMLVERI = ubl.Xml, VALIDATE = 1
                        };
                        int key = new EArsivRepository().Save(earsiv);
                        o.WriteLine("E-arşiv fatura {0}: anahtar {1}", earsiv.GIB_FATIRS_NO, key);
                        return true;
                    }
                case "earchive-get" when a.Length == 1:
                    {
                        var earsiv = new EArsivRepository().GetEArsiv(int.Parse(a[0]));
                        if (earsiv == null)
                        {
                            o.WriteLine("E-arşiv fatura bulunamadı.");
                            return true;
                        }
                        o.WriteLine("{0}\t{1}\t{2}\tdurum {3}\tearsivId {4}\tyanıt {5} {6}", earsiv.INCKEYNO, earsiv.GIB_FATIRS_NO, earsiv.UUID, earsiv.DURUM,
                            earsiv.EARSIVID, earsiv.RESPONSECODE, earsiv.RESPONSEDESC);
                        o.WriteLine(earsiv.XMLVERI);
                        return true;
                    }
                case "earchive-update" when a.Length == 4:
                    {
                        var repo = new EArsivRepository();
                        // a[0] is the record key for both updates. The first update stores the
                        // e-archive id from a[1], and the second stores the response code from
                        // a[2] with the text in a[3].
                        repo.UpdateEArsivId(int.Parse(a[0]), int.Parse(a[1]));
                        repo.UpdateResponseStatus(int.Parse(a[0]), int.Parse(a[2]), a[3]);
                        o.WriteLine("E-arşiv fatura {0} güncellendi.", a[0]);
                        return true;
                    }
                case "esign-save" when a.Length == 6:
                    // ISLETME_KODU and INTEGRATOR_BRANCH both take a[2]. TEST and SEAL_USAGE are
                    // always true for records made here.
                    new EImzaRepository().Save(new TBLEIMZAREG
                    {
                        COMPUTERNAME = a[0], SIRKET = a[1], ISLETME_KODU = short.Parse(a[2]), TEST = true, SEAL_USAGE = true,
                        SEAL_LIBRARY = a[3], SLOTID = int.Parse(a[4]), INTEGRATOR_USER = a[5], INTEGRATOR_BRANCH = short.Parse(a[2])
                    });
                    o.WriteLine("E-imza ayarı kaydedildi.");
                    return true;
                case "esign-get" when a.Length == 3:
                    {
                        // A setting is looked up by computer name, company and a unit code that
                        // must parse as an int.
                        var reg = new EImzaRepository().Get(a[0], a[1], int.Parse(a[2]));
                        if (reg == null)
                            o.WriteLine("E-imza ayarı bulunamadı.");
                        else
                            PrintSign(o, reg);
                        return true;
                    }
                // This case has no when guard. With exactly one value, the list is filtered by
                // that computer name; with none or more than one, every record is printed.
                case "esign-list":
                    {
                        var repo = new EImzaRepository();
                        foreach (var reg in a.Length == 1 ? repo.GetAllByComputer(a[0]) : repo.GetAll())
                            PrintSign(o, reg);
                        return true;
                    }
                case "esign-delete" when a.Length == 3:
                    new EImzaRepository().Delete(a[0], a[1], int.Parse(a[2]));
                    o.WriteLine("E-imza ayarı silindi.");
                    return true;
                case "companies":
                    foreach (var s in new CompanyRepository().GetSirketler30())
                        o.WriteLine("{0}\t{1}", s.SIRKET, s.SIRKETYILI);
                    return true;
                case "units" when a.Length == 1:
                    foreach (var i in new CompanyRepository().GetIsletmeler(a[0]))
                        o.WriteLine("{0}\t{1}", i.ISLETME_KODU, i.ADI);
                    return true;
                // With only a VKN, users calls GetTblEfatCari(a[0]). With a VKN and an alias,
                // "users 123 X" calls GetTblEfatCari("X", "123"), alias first. With three or more
                // values the extras are dropped, because only Length == 2 selects the two-argument
                // call. users-alias asks by alias alone.
                case "users" when a.Length >= 1:
                case "users-alias" when a.Length == 1:
                    {
                        var repo = new CompanyRepository();
                        var list = command == "users-alias" ? repo.GetTblEfatCariByAlias(a[0]) : a.Length == 2 ? repo.GetTblEfatCari(a[1], a[0]) : repo.GetTblEfatCari(a[0]);
                        foreach (var c in list)
                            o.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}", c.IDENTIFIER, c.ALIAS, c.TITLE, c.EFATTYPE, c.PROFILEID);
                        return true;
                    }
                case "document" when a.Length == 2:
                    {
                        var evrak = new CompanyRepository().GetDocument(int.Parse(a[0]));
                        // A missing document is detected through a null BILGI, not a null result.
                        if (evrak.BILGI == null)
                        {
                            o.WriteLine("Evrak bulunamadı.");
                            return true;
                        }
                        // WriteAllBytes replaces any existing file at a[1]. The size printed is
                        // the length of BILGI.
                        File.WriteAllBytes(a[1], evrak.BILGI);
                        o.WriteLine("{0} ({1} bayt) -> {2}", evrak.DOSYAADI, evrak.BILGI.Length, a[1]);
                        return true;
                    }
                case "service-poll":
                    // ServiceRepository is configured on its own, with the same values, before
                    // each service command. This is separate from the BaseRepository setup in
                    // Main.
                    ServiceRepository.Configure(ConnectionString(dir), "main", ProviderType.OracleDataAccessClient);
                    foreach (var zarf in ServiceRepository.GetToBeQueriedEnvelopes())
                        o.WriteLine("{0}\t{1}", zarf.INCKEYNO, zarf.ZARFID);
                    return true;
                case "service-status" when a.Length == 3:
                    ServiceRepository.Configure(ConnectionString(dir), "main", ProviderType.OracleDataAccessClient);
                    // a[0] is the envelope key, a[1] the status code and a[2] its text. The
                    // current time is passed as the status time.
                    ServiceRepository.UpdateZarfDurum(int.Parse(a[0]), int.Parse(a[1]), a[2], DateTime.Now);
                    o.WriteLine("Zarf {0} durumu {1} yapıldı.", a[0], a[1]);
                    return true;
                case "service-unanswered":
                    ServiceRepository.Configure(ConnectionString(dir), "main", ProviderType.OracleDataAccessClient);
                    // The envelope values returned are joined with commas inside the brackets. An
                    // empty result prints "[]".
                    o.WriteLine("Sistem yanıtı gelmemiş zarflar: [{0}]", string.Join(",", ServiceRepository.GetEnvelopesNotHaveSystemResponse()));
                    return true;
                case "currency" when a.Length == 1:
                    // Prints the code as given, followed by the internal code the repository
                    // returns for it.
                    o.WriteLine("{0} -> {1}", a[0], EFaturaRepository.GetDorlevelCurrencyCode(a[0]));
                    return true;
            }
            // Reached for unknown commands and for known ones whose when guard fails, such as send
            // with only two values. Main then returns 2.
            o.WriteLine(Usage);
            return false;
        }

        /// <summary>
        /// Incoming (tip 2) and outgoing (tip 1) envelopes share everything else here: the current
        /// time, ZARFTIP 1, DURUM 0, and the user name from Environment.UserName.
        /// </summary>
        private static TBLEFATZARF NewEnvelope(short branch, string zarfId, byte tip, string xml)
        {
            return new TBLEFATZARF
            {
                SUBE_KODU = branch, ZARFID = zarfId, TARIH = DateTime.Now, ZARFTIP = 1, TIP = tip, XMLVERI = xml, DURUM = 0,
                KAYITYAPANKUL = Environment.UserName
            };
        }

        private static void PrintEnvelope(TextWriter o, TBLEFATZARF zarf)
        {
            // A null XMLBYTES is shown as 0 bytes rather than causing an error.
            o.WriteLine("{0}\t{1}\tşube {2}\ttip {3}/{4}\tdurum {5}\t{6:yyyy-MM-dd HH:mm}\t{7} bayt zip", zarf.INCKEYNO, zarf.ZARFID, zarf.SUBE_KODU, zarf.TIP,
                zarf.ZARFTIP, zarf.DURUM, zarf.KAYITTARIHI, zarf.XMLBYTES == null ? 0 : zarf.XMLBYTES.Length);
        }

        private static void PrintInvoice(TextWriter o, TBLEFATURA f)
        {
            // One tab-separated line per invoice: key, GIB number, UUID, branch, envelope, status
            // and sender name.
            o.WriteLine("{0}\t{1}\t{2}\tşube {3}\tzarf {4}\tdurum {5}\t{6}", f.INCKEYNO, f.GIB_FATIRS_NO, f.UUID, f.SUBE_KODU, f.ZARFID, f.DURUM, f.SENDERNAME);
        }

        private static void PrintSign(TextWriter o, TBLEIMZAREG reg)
        {
            // One tab-separated line per e-signature setting, giving computer, company, unit,
            // library, slot and integrator user.
            o.WriteLine("{0}\t{1}\t{2}\t{3}\tslot {4}\t{5}", reg.COMPUTERNAME, reg.SIRKET, reg.ISLETME_KODU, reg.SEAL_LIBRARY, reg.SLOTID, reg.INTEGRATOR_USER);
        }
    }
}
