-- Schema of the stand-in database (SQLite dialect) for Dorlevel.EFatura.DataObjects: a company database read by CompanyRepository.GetIsletmeler (attached under the company name).
-- Column widths are not enforced by SQLite. Types are chosen so that Mono.Data.Sqlite returns the CLR
-- types the repositories unbox (DATETIME, BLOB, INT, DECIMAL); INCKEYNO INTEGER PRIMARY KEY is the identity.
CREATE TABLE TBLISLETMELER (ISLETME_KODU SMALLINT, ADI VARCHAR(50), AKTIF CHAR(1), C_YEDEK1 CHAR(1), C_YEDEK2 CHAR(1),
  F_YEDEK1 DECIMAL(28,8), F_YEDEK2 DECIMAL(28,8), S_YEDEK1 VARCHAR(50));
