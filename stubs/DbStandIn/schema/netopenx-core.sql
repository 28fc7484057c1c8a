-- Schema of the stand-in database (SQLite dialect) for the REST service over the ERP kernel (NetOpenX50): companies and projects.
-- The REST model classes name these tables and columns (DbTable/DbField); the kernel stand-in's record objects use the same.
CREATE TABLE TBLSIRKET (SIRKET VARCHAR(30) NOT NULL PRIMARY KEY, ACIKLAMA VARCHAR(60), VT_TIPI INT);
INSERT INTO TBLSIRKET (SIRKET, ACIKLAMA, VT_TIPI) VALUES ('DEMO', 'Deneme şirketi', 0);
CREATE TABLE TBLPROJE (PROJE_KODU VARCHAR(15) NOT NULL PRIMARY KEY, PROJE_ACIKLAMA VARCHAR(50), BASTARIH DATETIME, BITTARIH DATETIME,
  KAYITYAPANKUL VARCHAR(12), KAYITTARIHI DATETIME);
