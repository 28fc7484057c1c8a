namespace Dorlevel.EFatura.DataObjects
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds fixed statement texts. "{0}" receives the table prefix at run time, while values
    /// travel as @ parameters.
    /// </summary>
    [ComVisible(false)]
    public static class SqlStrings
    {
        public static readonly string InsertEFaturaLog = "INSERT INTO {0}TBLEFATURALOG(INFOLOG,TARIH) VALUES(@INFOLOG,@TARIH)";

        /// <summary>
        /// Column and VALUES lists must stay the same length and order. ADO.NET binds by parameter
        /// name, but a missing @ name fails at execution.
        /// </summary>
        public static readonly string InsertEFatZarf = "INSERT INTO {0}TBLEFATZARF\n                            (SUBE_KODU,ZARFID,CARI_KODU,TARIH,GUNCELLEMETARIHI,ZARFTIP,TIP,XMLVERI,DURUM,ACIKLAMA\n                            ,KAYITYAPANKUL,KAYITTARIHI,DUZELTMEYAPANKUL ,DUZELTMETARIHI,YEDEK1,YEDEK2,YEDEK3,YEDEK4,\n                            YEDEK5,YEDEK6,YEDEK7,YEDEK8,YEDEK9,YEDEK10,PROFILEID,XSLTVERI,XMLBYTES)\n                            VALUES\n                            (@SUBE_KODU,@ZARFID,@CARI_KODU,@TARIH,@GUNCELLEMETARIHI,@ZARFTIP,@TIP,@XMLVERI,@DURUM,@ACIKLAMA\n                            ,@KAYITYAPANKUL,@KAYITTARIHI,@DUZELTMEYAPANKUL ,@DUZELTMETARIHI,@YEDEK1,@YEDEK2,@YEDEK3,@YEDEK4,\n                            @YEDEK5,@YEDEK6,@YEDEK7,@YEDEK8,@YEDEK9,@YEDEK10,@PROFILEID,@XSLTVERI,@XMLBYTES)";

        public static readonly string InsertEFatYanit = "INSERT INTO {0}TBLEFATYANIT\n                            (YANITID,TARIH,XMLVERI,DURUM,ZARFID,REFZARFID,KAYITYAPANKUL,KAYITTARIHI,DUZELTMEYAPANKUL,\n                            DUZELTMETARIHI,YEDEK1,YEDEK2,YEDEK3,YEDEK4,YEDEK5,YEDEK6,YEDEK7,YEDEK8,YEDEK9,YEDEK10)\n                            VALUES\n                           (@YANITID,@TARIH,@XMLVERI,@DURUM,@ZARFID,@REFZARFID,@KAYITYAPANKUL,@KAYITTARIHI,@DUZELTMEYAPANKUL,\n                            @DUZELTMETARIHI,@YEDEK1,@YEDEK2,@YEDEK3,@YEDEK4,@YEDEK5,@YEDEK6,@YEDEK7,@YEDEK8,@YEDEK9,@YEDEK10)";

        public static readonly string InsertEFatura = "INSERT INTO {0}TBLEFATURA\n                            (SUBE_KODU,GIB_FATIRS_NO,FTIRSIP,FATIRS_NO,CARI_KODU,TARIH,GUNCELLEMETARIHI,XMLVERI,DURUM,ZARFID\n                           ,YANITZARFID,KAYITYAPANKUL,KAYITTARIHI,DUZELTMEYAPANKUL,DUZELTMETARIHI,YEDEK1,YEDEK2,YEDEK3,YEDEK4,YEDEK5,YEDEK6\n                           ,YEDEK7,YEDEK8,YEDEK9,YEDEK10,UUID,SENDERNAME,SENDERVNO,RESPONSECODE,YEDEK11,YEDEK12)\n                            VALUES\n                            (@SUBE_KODU,@GIB_FATIRS_NO,@FTIRSIP,@FATIRS_NO,@CARI_KODU,@TARIH,@GUNCELLEMETARIHI,@XMLVERI,@DURUM,@ZARFID\n                           ,@YANITZARFID,@KAYITYAPANKUL,@KAYITTARIHI,@DUZELTMEYAPANKUL,@DUZELTMETARIHI,@YEDEK1,@YEDEK2,@YEDEK3,@YEDEK4,@YEDEK5,@YEDEK6\n                           ,@YEDEK7,@YEDEK8,@YEDEK9,@YEDEK10,@UUID,@SENDERNAME,@SENDERVNO,@RESPONSECODE,@YEDEK11,@YEDEK12)";

        /// <summary>
        /// TIP is part of the key because this class reads TIP=1 and TIP=2 rows separately, and the
        /// same ZARFID and branch can appear under more than one TIP.
        /// </summary>
        public static readonly string GetEnvelopeWithBranch = "SELECT * FROM {0}TBLEFATZARF WHERE ZARFID=@ZARFID AND SUBE_KODU=@SUBE_KODU AND TIP=@TIP";

        public static readonly string GetEnvelopeWithInckeyNo = "SELECT * FROM {0}TBLEFATZARF WHERE INCKEYNO=@INCKEYNO";

        /// <summary>
        /// Matches every row with this ZARFID on the branch, whatever its TIP.
        /// </summary>
        public static readonly string UpdateEnvelopeResponseState = "UPDATE {0}TBLEFATZARF SET YEDEK3=@YEDEK3 WHERE ZARFID=@ZARFID AND SUBE_KODU=@SUBE_KODU";

        /// <summary>
        /// Filters on ZARFID only, with no ORDER BY. If several rows share the ZARFID, which
        /// INCKEYNO comes first is unspecified.
        /// </summary>
        public static readonly string GetZarfInckeyNo = "SELECT INCKEYNO FROM {0}TBLEFATZARF WHERE ZARFID=@ZARFID";

        public static readonly string GetEFaturaInckeyNo = "SELECT INCKEYNO FROM {0}TBLEFATURA WHERE UUID=@UUID";

        public static readonly string GetInvoiceByUUIDAndBranchCode = "SELECT * FROM {0}TBLEFATURA WHERE UUID=@UUID AND SUBE_KODU=@SUBE_KODU";

        /// <summary>
        /// EFATINCKEYNO is supplied by the caller, so the invoice row must exist and its key be
        /// read back first. The tax, line, note and delivery inserts then take EFATMASINC from this
        /// header row, so the header must be written before them.
        /// </summary>
        public static readonly string InsertEFatMas = "INSERT INTO {0}TBLEFATMAS\n                            (EFATINCKEYNO,FATIRS_NO,CARIKOD,FTIRSIP,CARI_ISIM,TARIH,DOVIZTIP,DOVIZTUTAR,GENELTOPLAM,BRUTTUTAR,DOVIZBRUTTUTAR,KDV,DOVIZKDV,OTV,DOVIZOTV,KDV1O\n                            ,KDV1T,KDV2O,KDV2T,KDV3O,KDV3T,KDV4O,KDV4T,KDV5O,KDV5T,KDV6O,KDV6T,KDV7O,KDV7T,CARI_VERGINUMARASI,CARI_TCKIMLIKNO,CARI_VERGIDAIRESI,CARI_ADRES\n                            ,CARI_ULKEKODU,CARI_IL,CARI_ILCE,DURUM,UUID,SENDERNAME,SENDERVNO,RESPONSECODE,YEDEK11,YEDEK12,PROFILEID,SUBE_KODU,SIPARISNO,SIPARIS_TARIH,TIPI,OTVTIP\n                            ,C_YEDEK1,C_YEDEK2,D_YEDEK1,D_YEDEK2,F_YEDEK1,F_YEDEK2,I_YEDEK1,I_YEDEK2,S_YEDEK1,S_YEDEK2,TAXEXEMPTIONREASON,TAXEXEMPTIONREASONCODE,PAYMENTMEANSCODE,DLVTERMSID) \n                            VALUES\n                            (@EFATINCKEYNO,@FATIRS_NO,@CARIKOD,@FTIRSIP,@CARI_ISIM,@TARIH,@DOVIZTIP,@DOVIZTUTAR,@GENELTOPLAM,@BRUTTUTAR,@DOVIZBRUTTUTAR,@KDV,@DOVIZKDV,@OTV,@DOVIZOTV,@KDV1O\n                            ,@KDV1T,@KDV2O,@KDV2T,@KDV3O,@KDV3T,@KDV4O,@KDV4T,@KDV5O,@KDV5T,@KDV6O,@KDV6T,@KDV7O,@KDV7T,@CARI_VERGINUMARASI,@CARI_TCKIMLIKNO,@CARI_VERGIDAIRESI,@CARI_ADRES\n                            ,@CARI_ULKEKODU,@CARI_IL,@CARI_ILCE,@DURUM,@UUID,@SENDERNAME,@SENDERVNO,@RESPONSECODE,@YEDEK11,@YEDEK12,@PROFILEID,@SUBE_KODU,@SIPARISNO,@SIPARIS_TARIH,@TIPI,@OTVTIP\n                            ,@C_YEDEK1,@C_YEDEK2,@D_YEDEK1,@D_YEDEK2,@F_YEDEK1,@F_YEDEK2,@I_YEDEK1,@I_YEDEK2,@S_YEDEK1,@S_YEDEK2,@TAXEXEMPTIONREASON,@TAXEXEMPTIONREASONCODE,@PAYMENTMEANSCODE,@DLVTERMSID)";

        public static readonly string InserEFatKalem = "INSERT INTO {0}TBLEFATKALEM \n                            (EFATMASINC,STOK_KODU,STOK_ADI,STRA_BF,STRA_DOVTIP,STRA_GCMIK,STRA_DOVFIAT,OLCUBR,KDV,IRSALIYENO,IRSALIYE_TARIH,\n\t\t\t\t\t\t    ISKTUT,ISKACIK,ACIKLAMA,C_YEDEK1,C_YEDEK2,D_YEDEK1,D_YEDEK2,F_YEDEK1,F_YEDEK2,I_YEDEK1,I_YEDEK2,S_YEDEK1,S_YEDEK2,URETICI_KODU,ALICI_STOK_KODU,OIVORAN,OIVTUTAR,TAXEXEMPTIONREASON,TAXEXEMPTIONREASONCODE,\n                            IRSKONT,SIPARISNO,SIPKONT,SIPARIS_TARIH,DLVADDSTREET,DLVADDBUILDNAME,DLVADDBUILDNUMBER,DLVADDCITYNAME,DLVADDCOUNTRY,DLVSHPGOODCUSTOMID,DLVSHPTRAMODECODE,DLVADDPOSTALZONE) \n                            VALUES\n                            (@EFATMASINC,@STOK_KODU,@STOK_ADI,@STRA_BF,@STRA_DOVTIP,@STRA_GCMIK,@STRA_DOVFIAT,@OLCUBR,@KDV,@IRSALIYENO,@IRSALIYE_TARIH,\n                            @ISKTUT,@ISKACIK,@ACIKLAMA,@C_YEDEK1,@C_YEDEK2,@D_YEDEK1,@D_YEDEK2,@F_YEDEK1,@F_YEDEK2,@I_YEDEK1,@I_YEDEK2,@S_YEDEK1,@S_YEDEK2,@URETICI_KODU,@ALICI_STOK_KODU,@OIVORAN,@OIVTUTAR,@TAXEXEMPTIONREASON,@TAXEXEMPTIONREASONCODE,\n                            @IRSKONT,@SIPARISNO,@SIPKONT,@SIPARIS_TARIH,@DLVADDSTREET,@DLVADDBUILDNAME,@DLVADDBUILDNUMBER,@DLVADDCITYNAME,@DLVADDCOUNTRY,@DLVSHPGOODCUSTOMID,@DLVSHPTRAMODECODE,@DLVADDPOSTALZONE)";

        public static readonly string InserEfatNote = "INSERT INTO {0}TBLEFATNOTES(EFATMASINC,TAG,CAPTION,DESCRIPTION,NOTE) VALUES (@EFATMASINC,@TAG,@CAPTION,@DESCRIPTION,@NOTE)";

        /// <summary>
        /// The IS NULL branch is needed because YEDEK4&lt;&gt;1 is unknown, not true, for NULL, so
        /// rows never marked would be skipped. UpdateZarfAsDownloaded sets YEDEK4=1, which removes
        /// a row from this list.
        /// </summary>
        public static readonly string GetNotDownloadedEnvelopes = "SELECT INCKEYNO,KAYITTARIHI,ZARFID FROM {0}TBLEFATZARF WHERE TIP=2 AND (YEDEK4 IS NULL OR YEDEK4<>1) AND SUBE_KODU=@SUBE_KODU";

        /// <summary>
        /// Both columns come back because either may hold the document. Rows run through
        /// MigrateZarf keep it in XMLBYTES and have ' ' in XMLVERI, while unmigrated rows have
        /// XMLBYTES NULL, so the reader must check which one is filled.
        /// </summary>
        public static readonly string GetEnvelopeXml = "SELECT XMLVERI,XMLBYTES FROM {0}TBLEFATZARF WHERE INCKEYNO=@INCKEYNO";

        public static readonly string GetEnvelopeXmlByZarfId = "SELECT XMLVERI,XMLBYTES FROM {0}TBLEFATZARF WHERE ZARFID=@ZARFID";

        public static readonly string UpdateZarfAsDownloaded = "UPDATE {0}TBLEFATZARF SET YEDEK4=1 WHERE INCKEYNO=@INCKEYNO";

        public static readonly string GetEnvelopePath = "SELECT PATH FROM {0}TBLEFATPRM WHERE SUBE_KODU=@SUBE_KODU";

        public static readonly string GetEnvelopePaths = "SELECT PATH FROM {0}TBLEFATPRM";

        public static readonly string GetCollation = "SELECT collation_name,@@version Version FROM sys.databases WHERE name = @DATABASENAME";

        public static readonly string BranchExist = "SELECT COUNT(*) FROM {0}TBLSUBELER WHERE SUBE_KODU=@SUBE_KODU";
        /// <summary>
        /// The join matches both ZARFID and SUBE_KODU, so invoices of another branch carrying the
        /// same envelope id are not attached.
        /// </summary>
        public static readonly string GetEnvelopeInvoices = @"SELECT    Z.PROFILEID,F.*
                                                                        FROM    {0}TBLEFATZARF Z
                                                                                INNER JOIN {0}TBLEFATURA F ON Z.ZARFID = F.ZARFID
                                                                                                            AND Z.SUBE_KODU = F.SUBE_KODU
                                                                        WHERE   Z.INCKEYNO = @INCKEYNO";

        public static readonly string InsertEImzaReg = "INSERT INTO {0}TBLEIMZAREG\n                            (COMPUTERNAME,SIRKET,ISLETME_KODU,TEST,SEAL_USAGE,SEAL_LIBRARY,SEAL_PASSWORD,SLOTID,CERTIFICATE_HANDLE,PUBLICKEY_HANDLE,PRIVATEKEY_HANDLE,\n\t\t\t\t\t\t\tINTEGRATOR_USER,INTEGRATOR_PASSWORD,INTEGRATOR_VERSION,INTEGRATOR_BRANCH,INTEGRATOR_OLDDATA,C_YEDEK1,C_YEDEK2,D_YEDEK1,D_YEDEK2,F_YEDEK1,F_YEDEK2,\n                            I_YEDEK1,I_YEDEK2,S_YEDEK1,S_YEDEK2) \n                            VALUES\n                            (@COMPUTERNAME,@SIRKET,@ISLETME_KODU,@TEST,@SEAL_USAGE,@SEAL_LIBRARY,@SEAL_PASSWORD,@SLOTID,@CERTIFICATE_HANDLE,@PUBLICKEY_HANDLE,@PRIVATEKEY_HANDLE,\n\t\t\t\t\t\t\t@INTEGRATOR_USER,@INTEGRATOR_PASSWORD,@INTEGRATOR_VERSION,@INTEGRATOR_BRANCH,@INTEGRATOR_OLDDATA,@C_YEDEK1,@C_YEDEK2,@D_YEDEK1,@D_YEDEK2,@F_YEDEK1,@F_YEDEK2,\n                            @I_YEDEK1,@I_YEDEK2,@S_YEDEK1,@S_YEDEK2)";

        public static readonly string DeleteEImzaReg = "DELETE FROM {0}TBLEIMZAREG WHERE COMPUTERNAME=@COMPUTERNAME AND SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU";

        public static readonly string GetEImzaReg = "SELECT * FROM {0}TBLEIMZAREG WHERE COMPUTERNAME=@COMPUTERNAME AND SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU";

        public static readonly string GetTimeStampSettings = "SELECT * FROM {0}TBLEIMZAREG WHERE COMPUTERNAME=@COMPUTERNAME";

        public static readonly string GetAllEImzaRegByComputer = "SELECT * FROM {0}TBLEIMZAREG WHERE COMPUTERNAME=@COMPUTERNAME";

        public static readonly string GetAllEImzaReg = "SELECT * FROM {0}TBLEIMZAREG";

        /// <summary>
        /// Uses the fixed schema rather than the {0} prefix, and the ".." form takes the default
        /// schema. The unique key matches the WHERE of GetEImzaReg and DeleteEImzaReg, so inserting
        /// an existing (COMPUTERNAME, SIRKET, ISLETME_KODU) fails unless that row is deleted first.
        /// Any column change must be mirrored in CreateEImzaRegOra and InsertEImzaReg.
        /// </summary>
        public static readonly string CreateEImzaRegSql = @"
                                                            CREATE TABLE DORLEVEL..TBLEIMZAREG
                                                            (
	                                                              CONSTRAINT TBLEIMZAREG_UKEY UNIQUE (COMPUTERNAME,SIRKET,ISLETME_KODU),
                                                                  COMPUTERNAME VARCHAR(50) NOT NULL,
                                                                  SIRKET VARCHAR(30) NOT NULL,
                                                                  ISLETME_KODU SMALLINT NOT NULL ,
                                                                  TEST BIT NOT NULL ,
                                                                  SEAL_USAGE BIT NOT NULL ,
                                                                  SEAL_LIBRARY VARCHAR(255) ,
                                                                  SEAL_PASSWORD VARCHAR(255) ,
                                                                  SLOTID INT NULL ,
                                                                  CERTIFICATE_HANDLE INT NULL ,
                                                                  PUBLICKEY_HANDLE INT NULL ,
                                                                  PRIVATEKEY_HANDLE INT NULL ,
                                                                  INTEGRATOR_USER VARCHAR(50) ,
                                                                  INTEGRATOR_PASSWORD VARCHAR(255) ,
                                                                  INTEGRATOR_VERSION VARCHAR(50) ,
                                                                  INTEGRATOR_BRANCH SMALLINT NULL ,
                                                                  INTEGRATOR_OLDDATA VARCHAR(30),
                                                                  C_YEDEK1 CHAR(1) ,
                                                                  C_YEDEK2 CHAR(1) ,
                                                                  D_YEDEK1 DATETIME NULL ,
                                                                  D_YEDEK2 DATETIME NULL ,
                                                                  F_YEDEK1 DECIMAL(28, 8) NULL ,
                                                                  F_YEDEK2 DECIMAL(28, 8) NULL ,
                                                                  I_YEDEK1 INT NULL ,
                                                                  I_YEDEK2 INT NULL ,
                                                                  S_YEDEK1 VARCHAR(50) ,
                                                                  S_YEDEK2 VARCHAR(50)
                                                                )";

        /// <summary>
        /// Oracle twin of CreateEImzaRegSql. BIT becomes NUMBER(1), DATETIME becomes DATE, and the
        /// handle columns are NUMBER without precision, which CheckTblEImzaRegOra reports as
        /// "NUMBER".
        /// </summary>
        public static readonly string CreateEImzaRegOra = @"
                                                            CREATE TABLE DORLEVEL.TBLEIMZAREG
                                                            (
                                                                  CONSTRAINT TBLEIMZAREG_UKEY UNIQUE (COMPUTERNAME,SIRKET,ISLETME_KODU),
                                                                  COMPUTERNAME VARCHAR2(50) NOT NULL,
                                                                  SIRKET VARCHAR2(30) NOT NULL,
                                                                  ISLETME_KODU NUMBER(5) NOT NULL ,
                                                                  TEST NUMBER(1) NOT NULL ,
                                                                  SEAL_USAGE NUMBER(1) NOT NULL ,
                                                                  SEAL_LIBRARY VARCHAR2(255) ,
                                                                  SEAL_PASSWORD VARCHAR2(255) ,
                                                                  SLOTID NUMBER NULL ,
                                                                  CERTIFICATE_HANDLE NUMBER NULL ,
                                                                  PUBLICKEY_HANDLE NUMBER NULL ,
                                                                  PRIVATEKEY_HANDLE NUMBER NULL ,
                                                                  INTEGRATOR_USER VARCHAR2(50) ,
                                                                  INTEGRATOR_PASSWORD VARCHAR2(255) ,
                                                                  INTEGRATOR_VERSION VARCHAR2(50) ,
                                                                  INTEGRATOR_BRANCH NUMBER(5) NULL ,
                                                                  INTEGRATOR_OLDDATA VARCHAR2(30),
                                                                  C_YEDEK1 CHAR(1) ,
                                                                  C_YEDEK2 CHAR(1) ,
                                                                  D_YEDEK1 DATE NULL ,
                                                                  D_YEDEK2 DATE NULL ,
                                                                  F_YEDEK1 NUMBER(28, 8) NULL ,
                                                                  F_YEDEK2 NUMBER(28, 8) NULL ,
                                                                  I_YEDEK1 NUMBER NULL ,
                                                                  I_YEDEK2 NUMBER NULL ,
                                                                  S_YEDEK1 VARCHAR2(50) ,
                                                                  S_YEDEK2 VARCHAR2(50)
                                                                ) ";

        /// <summary>
        /// Reads the type that the existing table gave CERTIFICATE_HANDLE, using the fixed schema
        /// name rather than the {0} prefix.
        /// </summary>
        public static readonly string CheckTblEImzaRegSql = @"SELECT TY.name CTYPE FROM
	          DORLEVEL.SYS.tables T INNER JOIN DORLEVEL.SYS.columns C ON T.object_id=C.object_id
	          INNER JOIN DORLEVEL.sys.types TY ON TY.system_type_id=C.system_type_id
	          WHERE T.name='TBLEIMZAREG' AND C.name='CERTIFICATE_HANDLE'";

        /// <summary>
        /// Returns DATA_TYPE followed by the precision. Oracle treats NULL as empty in ||, so
        /// NUMBER without precision yields "NUMBER" and NUMBER(10) yields "NUMBER10". The SQL
        /// Server twin returns only the type name, such as "int", so callers compare different
        /// shapes per database.
        /// </summary>
        public static readonly string CheckTblEImzaRegOra = "SELECT DATA_TYPE || TO_CHAR(DATA_PRECISION) CTYPE from ALL_TAB_COLUMNS WHERE table_name='TBLEIMZAREG' AND COLUMN_NAME='CERTIFICATE_HANDLE' AND OWNER='DORLEVEL'";

        /// <summary>
        /// Newest SIRKETYILI first.
        /// </summary>
        public static readonly string GetSirketler30 = "SELECT SIRKET,SIRKETYILI FROM {0}SIRKETLER30 ORDER BY SIRKETYILI DESC";

        /// <summary>
        /// Only active rows with non-negative codes, in ascending code order.
        /// </summary>
        public static readonly string GetTblIsletmeler = "SELECT ISLETME_KODU,ADI FROM {0}TBLISLETMELER WHERE ISLETME_KODU>=0 AND AKTIF='E' ORDER BY ISLETME_KODU";

        public static readonly string InsertEFatMasTax = "INSERT INTO {0}TBLEFATMASTAX \n                                                        (EFATMASINC,TAXABLEAMOUNT,TAXAMOUNT,CALCULATIONSEQUENCENUMERIC,TRANSACTIONCURRENCYTAXAMOUNT,TAXPERCENT,BASEUNITMEASURE,\n                                                         PERUNITAMOUNT,TAXEXEMPTIONREASON,TAXEXEMPTIONREASONCODE,NAME,TAXTYPECODE)\n                                                        VALUES\n                                                        (@EFATMASINC,@TAXABLEAMOUNT,@TAXAMOUNT,@CALCULATIONSEQUENCENUMERIC,@TRANSACTIONCURRENCYTAXAMOUNT,@TAXPERCENT,@BASEUNITMEASURE,\n                                                         @PERUNITAMOUNT,@TAXEXEMPTIONREASON,@TAXEXEMPTIONREASONCODE,@NAME,@TAXTYPECODE)";

        public static readonly string InsertEFatKalemTax = "INSERT INTO {0}TBLEFATKALEMTAX \n                                                        (EFATMASINC,INVOICELINEID,TAXABLEAMOUNT,TAXAMOUNT,CALCULATIONSEQUENCENUMERIC,TRANSACTIONCURRENCYTAXAMOUNT,TAXPERCENT,BASEUNITMEASURE,\n                                                         PERUNITAMOUNT,TAXEXEMPTIONREASON,TAXEXEMPTIONREASONCODE,NAME,TAXTYPECODE)\n                                                        VALUES\n                                                        (@EFATMASINC,@INVOICELINEID,@TAXABLEAMOUNT,@TAXAMOUNT,@CALCULATIONSEQUENCENUMERIC,@TRANSACTIONCURRENCYTAXAMOUNT,@TAXPERCENT,@BASEUNITMEASURE,\n                                                         @PERUNITAMOUNT,@TAXEXEMPTIONREASON,@TAXEXEMPTIONREASONCODE,@NAME,@TAXTYPECODE)";

        /// <summary>
        /// Checks the name only, with no schema and no prefix, so a same-named table in any schema
        /// of the current database counts.
        /// </summary>
        public static readonly string CheckTblEFatMasTax = "SELECT COUNT(*) FROM SYS.TABLES WHERE NAME ='TBLEFATMASTAX'";

        /// <summary>
        /// ALL_TABLES covers every owner visible to the session, and stored names are uppercase.
        /// </summary>
        public static readonly string CheckTblEFatMasTaxOra = "SELECT COUNT(*) FROM ALL_TABLES WHERE TABLE_NAME='TBLEFATMASTAX'";

        public static readonly string CheckTblEFatKalemTax = "SELECT COUNT(*) FROM SYS.TABLES WHERE NAME ='TBLEFATKALEMTAX'";

        public static readonly string CheckTblEFatKalemTaxOra = "SELECT COUNT(*) FROM ALL_TABLES WHERE TABLE_NAME='TBLEFATKALEMTAX'";

        public static readonly string GetInvoice = "SELECT * FROM {0}TBLEFATURA WHERE INCKEYNO=@INCKEYNO";

        /// <summary>
        /// ROWNUM=1 and TOP 1 in the SQL twin both pick an unspecified match when several rows
        /// share CURRENCYCODE.
        /// </summary>
        public static readonly string GetDorlevelCurrencyCodeOra = "SELECT NETSISCURRENCYCODE FROM DORLEVEL.TBLEFATDOV WHERE CURRENCYCODE=@CURRENCYCODE AND ROWNUM=1";

        public static readonly string GetDorlevelCurrencyCodeSql = "SELECT TOP 1 NETSISCURRENCYCODE FROM DORLEVEL..TBLEFATDOV WHERE CURRENCYCODE=@CURRENCYCODE";

        /// <summary>
        /// The type list covers scalar, inline table, table-valued and CLR scalar/table functions,
        /// so a procedure or view with the same name is not counted.
        /// </summary>
        public static readonly string CheckFunctionExistsSql = "SELECT COUNT(*) FROM sys.objects WHERE  object_id = OBJECT_ID(@FUNCTIONNAME) AND type IN ( N'FN', N'IF', N'TF', N'FS', N'FT' )";

        /// <summary>
        /// Creates the EFENG function under dbo. Each REPLACE uses the binary Latin1_General_BIN
        /// collation, so matching is exact by code point and case: 'I', 'ı', 'i' and 'İ' stay four
        /// separate targets. Under a case- or accent-insensitive collation, one REPLACE could also
        /// catch the others. CHAR(n) gives a single-byte character in the database's default code
        /// page, so the output depends on that code page. The statement is SQL Server only and
        /// fails if the function exists, so check first with CheckFunctionExistsSql.
        /// </summary>
        public static readonly string CreateEFENGFunction = @"CREATE FUNCTION [dbo].[EFENG] ( @A NVARCHAR(MAX) )
                                                                RETURNS NVARCHAR(MAX)
                                                                AS
                                                                    BEGIN
                                                                        DECLARE @TMP NVARCHAR(MAX) 
                                                                        SET @TMP = REPLACE(@A COLLATE LATIN1_GENERAL_BIN, N'Ğ', CHAR(208))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'Ü', CHAR(220))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'Ş', CHAR(222))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'İ', CHAR(221))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'Ö', CHAR(214))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'Ç', CHAR(199))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'I', CHAR(73))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'ğ', CHAR(240))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'ü', CHAR(252))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'ş', CHAR(254))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'i', CHAR(105))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'ö', CHAR(246))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'ç', CHAR(231))
                                                                        SET @TMP = REPLACE(@TMP COLLATE LATIN1_GENERAL_BIN, N'ı', CHAR(253))
                                                                        RETURN @TMP
                                                                    END";

        /// <summary>
        /// Rows with NULL length are dropped, leaving character and binary columns. MAX types
        /// report -1. The table is matched by name alone, so same-named tables in several schemas
        /// all contribute rows.
        /// </summary>
        public static readonly string GetColumnDefinition = "SELECT COLUMN_NAME, DATA_TYPE,CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME=@TABLENAME AND CHARACTER_MAXIMUM_LENGTH IS NOT NULL";

        public static readonly string GetEfatCari = "SELECT * FROM {0}TBLEFATCARI WHERE IDENTIFIER=@IDENTIFIER";

        public static readonly string GetEfatCariByAlias = "SELECT * FROM {0}TBLEFATCARI WHERE ALIAS=@ALIAS";

        public static readonly string GetEfatCariByAliasAndIdentifier = "SELECT * FROM {0}TBLEFATCARI WHERE ALIAS=@ALIAS AND IDENTIFIER=@IDENTIFIER";

        public static readonly string GetEFatYanitByYedek3 = "SELECT * FROM {0}TBLEFATYANIT WHERE YEDEK3=@YEDEK3";

        public static readonly string GetEFatYanitByYanitId = "SELECT * FROM {0}TBLEFATYANIT WHERE YANITID=@YANITID ORDER BY INCKEYNO";

        /// <summary>
        /// OBJECT_ID without a schema resolves against the caller's default schema, not the {0}
        /// prefix.
        /// </summary>
        public static readonly string CheckXmlBytesColumn = "SELECT COUNT(*) FROM sys.columns WHERE name = 'XMLBYTES' AND object_id = OBJECT_ID('TBLEFATZARF')";

        /// <summary>
        /// Here {0} is compared as text against OWNER, not used as a table prefix. It must match
        /// the owner as Oracle stores it, which is uppercase for unquoted names, or the count is 0.
        /// </summary>
        public static readonly string CheckXmlBytesColumnOra = "SELECT COUNT(*) from ALL_TAB_COLUMNS WHERE table_name='TBLEFATZARF' AND COLUMN_NAME='XMLBYTES' and OWNER='{0}'";

        /// <summary>
        /// Run only when CheckXmlBytesColumn returns 0; adding an existing column fails.
        /// </summary>
        public static readonly string AlterZarfForXmlBytes = "ALTER TABLE {0}TBLEFATZARF ADD XMLBYTES VARBINARY(MAX)";

        public static readonly string AlterZarfForXmlBytesOra = "ALTER TABLE {0}TBLEFATZARF ADD XMLBYTES BLOB";

        public static readonly string GetToBeMigratedEnvelopes = "SELECT INCKEYNO,ZARFID,ZARFTIP,TIP FROM {0}TBLEFATZARF WHERE XMLBYTES IS NULL AND SUBE_KODU=@SUBEKODU AND TARIH BETWEEN @STARTDATE AND @ENDDATE ORDER BY INCKEYNO";

        /// <summary>
        /// Writes the bytes and sets XMLVERI to a single space, so the row drops out of
        /// GetToBeMigratedEnvelopes and its text column no longer holds the document. It matches on
        /// ZARFID alone, so every row sharing that ZARFID, on any branch or TIP, receives the same
        /// bytes.
        /// </summary>
        public static readonly string MigrateZarf = "UPDATE {0}TBLEFATZARF SET XMLBYTES=@XMLBYTES,XMLVERI=' ' WHERE ZARFID=@ZARFID";

        public static readonly string GetEArsiv = "SELECT * FROM {0}TBLEARSIV WHERE INCKEYNO=@INCKEYNO";

        public static readonly string InsertEArsiv = "INSERT INTO {0}TBLEARSIV\n                            (SUBE_KODU,GIB_FATIRS_NO,FTIRSIP,TIP,FATIRS_NO,CARI_KODU,TARIH,GUNCELLEMETARIHI,XMLBYTES,DURUM,\n                            KAYITYAPANKUL,KAYITTARIHI,DUZELTMEYAPANKUL,DUZELTMETARIHI,YEDEK1,YEDEK2,YEDEK3,YEDEK4,YEDEK5,YEDEK6\n                           ,YEDEK7,YEDEK8,YEDEK9,YEDEK10,UUID,RESPONSECODE,RESPONSEDESC,EARSIVID,YEDEK11,YEDEK12)\n                            VALUES\n                            (@SUBE_KODU,@GIB_FATIRS_NO,@FTIRSIP,@TIP,@FATIRS_NO,@CARI_KODU,@TARIH,@GUNCELLEMETARIHI,@XMLBYTES,@DURUM,\n                            @KAYITYAPANKUL,@KAYITTARIHI,@DUZELTMEYAPANKUL,@DUZELTMETARIHI,@YEDEK1,@YEDEK2,@YEDEK3,@YEDEK4,@YEDEK5,@YEDEK6\n                           ,@YEDEK7,@YEDEK8,@YEDEK9,@YEDEK10,@UUID,@RESPONSECODE,@RESPONSEDESC,@EARSIVID,@YEDEK11,@YEDEK12)";

        public static readonly string UpdateEArsivId = "UPDATE {0}TBLEARSIV SET EARSIVID=@EARSIVID WHERE INCKEYNO=@INCKEYNO";

        public static readonly string UpdateResponseStatus = "UPDATE {0}TBLEARSIV SET RESPONSECODE=@RESPONSECODE,RESPONSEDESC=@RESPONSEDESC WHERE INCKEYNO=@INCKEYNO";

        public static readonly string GetEnvelopeInsertDateByUuid = "SELECT ZARF.KAYITTARIHI,ZARF.GUNCELLEMETARIHI FROM {0}TBLEFATURA FAT INNER JOIN {0}TBLEFATZARF ZARF\n                                                                    ON ZARF.ZARFID=FAT.ZARFID\n                                                                    WHERE FAT.UUID=@UUID\n                                                                    AND ZARF.TIP=@TIP";

        public static readonly string GetToBeQueriedEnvelopes = @"SELECT ZARFID,INCKEYNO FROM {0}TBLEFATZARF
                                                                    WHERE TIP=1 AND ZARFTIP=1 AND GUNCELLEMETARIHI IS NULL
                                                                    AND DURUM NOT IN (1300,1220,1230,1141) AND KAYITTARIHI>=@QDATE";

        public static readonly string UpdateZarfForInternalService = "UPDATE {0}TBLEFATZARF SET DURUM=@DURUM,ACIKLAMA=@ACIKLAMA,GUNCELLEMETARIHI=@GUNCELLEMETARIHI WHERE INCKEYNO=@INCKEYNO AND GUNCELLEMETARIHI IS NULL";

        /// <summary>
        /// Descending order puts the highest INCKEYNO first, while GetEFatYanitByYanitId orders
        /// ascending.
        /// </summary>
        public static readonly string GetEFatYanitByRefZarfId = "SELECT * FROM {0}TBLEFATYANIT WHERE REFZARFID=@REFZARFID ORDER BY INCKEYNO DESC";

        public static readonly string GetEnvelopesNotHaveSystemResponse = @"SELECT ZARF.INCKEYNO FROM {0}TBLEFATZARF ZARF 
            LEFT OUTER JOIN {0}TBLEFATYANIT YANIT ON ZARF.ZARFID=YANIT.REFZARFID
            WHERE ZARF.TIP=2 AND ZARF.ZARFTIP<>3 AND ZARF.DURUM<>1300 AND YANIT.REFZARFID IS NULL AND ZARF.KAYITTARIHI<=@DATE ORDER BY ZARF.TARIH DESC";

        public static readonly string GetDocument = "SELECT DOSYAADI,BILGI FROM {0}TBLEVRAK WHERE KAYITNO=@KAYITNO";

        /// <summary>
        /// Stores the signed bytes and sets DURUM to 2 in one statement, so the two cannot drift
        /// apart.
        /// </summary>
        public static readonly string UpdateEArchiveSignedXml = "UPDATE {0}TBLEARSIV SET XMLBYTES=@XMLBYTES,DURUM=2 WHERE INCKEYNO=@INCKEYNO";

        public static readonly string CheckTblEFatYanitKalem = "SELECT COUNT(*) FROM SYS.TABLES WHERE NAME ='TBLEFATYANITKALEM'";

        public static readonly string CheckTblEFatYanitKalemOra = "SELECT COUNT(*) FROM ALL_TABLES WHERE TABLE_NAME='TBLEFATYANITKALEM'";

        public static readonly string InsertEFatYanitKalem = "INSERT INTO {0}TBLEFATYANITKALEM\n                            (EFATYANITINC,LINE_ID,LINE_EX_AMOUNT,LINE_DESCRIPTION,LINE_RESPONSE)\n                            VALUES\n                            (@EFATYANITINC,@LINE_ID,@LINE_EX_AMOUNT,@LINE_DESCRIPTION,@LINE_RESPONSE)";

        public static readonly string CheckTblEfatKalemDelivery = "SELECT COUNT(*) FROM SYS.TABLES WHERE NAME ='TBLEFATKALEMDELIVERY'";

        public static readonly string CheckTblEfatKalemDeliveryOra = "SELECT COUNT(*) FROM ALL_TABLES WHERE TABLE_NAME='TBLEFATKALEMDELIVERY'";

        public static readonly string CheckTblEfatKalemNotes = "SELECT COUNT(*) FROM SYS.TABLES WHERE NAME ='TBLEFATKALEMNOTES'";

        public static readonly string CheckTblEfatKalemNotesOra = "SELECT COUNT(*) FROM ALL_TABLES WHERE TABLE_NAME='TBLEFATKALEMNOTES'";

        /// <summary>
        /// NULL lets the column be added to a table that already has rows.
        /// </summary>
        public static readonly string AlterEFatMasForPaymentMeans = "ALTER TABLE {0}TBLEFATMAS ADD PAYMENTMEANSCODE VARCHAR(5) NULL";

        public static readonly string AlterEFatMasForPaymentMeansOra = "ALTER TABLE {0}TBLEFATMAS ADD PAYMENTMEANSCODE VARCHAR2(5) NULL";

        public static readonly string InsertKalemDelivery = "INSERT INTO {0}TBLEFATKALEMDELIVERY \n                            (EFATMASINC,INVOICELINEID,DLVSHPTRAHNDACTID ,DLVSHPTRAHNDACTQUANTITY ,DLVSHPTRAHNDACTPCKTYPCODE) \n                            VALUES\n                            (@EFATMASINC,@INVOICELINEID,@DLVSHPTRAHNDACTID ,@DLVSHPTRAHNDACTQUANTITY ,@DLVSHPTRAHNDACTPCKTYPCODE) ";

        public static readonly string InserEfatKalemNote = "INSERT INTO {0}TBLEFATKALEMNOTES(EFATMASINC,INVOICELINEID,TAG,CAPTION,DESCRIPTION,NOTE) VALUES (@EFATMASINC,@INVOICELINEID,@TAG,@CAPTION,@DESCRIPTION,@NOTE)";

        public static readonly string GetEArsivProfileId = "SELECT PATH FROM {0}TBLEARSIVPRM WHERE SUBE_KODU=@SUBE_KODU";

        /// <summary>
        /// Updates every reply row with this YANITID.
        /// </summary>
        public static readonly string UpdateYanitRefZarfId = "UPDATE {0}TBLEFATYANIT SET REFZARFID=@REFZARFID WHERE YANITID=@YANITID";
    }
}
