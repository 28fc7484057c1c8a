-- Schema of the stand-in database (SQLite dialect) for the REST service's print group: workflow objects (TBLISAKIS).
-- A workflow has ADIM_SAYISI steps; ADIM is the last step run and DURUM its state (B waiting, D under way, T done).
-- Two demo workflows ship with it, as workflows are defined in the ERP, not through the service.
CREATE TABLE TBLISAKIS (ISAKIS_KODU VARCHAR(15) NOT NULL PRIMARY KEY, ACIKLAMA VARCHAR(50), ADIM_SAYISI INT NOT NULL,
  ADIM INT NOT NULL DEFAULT 0, DURUM CHAR(1) NOT NULL DEFAULT 'B', SON_CALISMA DATETIME, CALISTIRAN VARCHAR(12));
INSERT INTO TBLISAKIS (ISAKIS_KODU, ACIKLAMA, ADIM_SAYISI) VALUES ('SATINALMA', 'Satınalma onayı', 2);
INSERT INTO TBLISAKIS (ISAKIS_KODU, ACIKLAMA, ADIM_SAYISI) VALUES ('FATURAKONTROL', 'Fatura kontrolü', 1);
