-- OpenTime database, schema 1.6.0: the tables, columns and rows that LorveVan needs.
-- Plain SQL for SQL Server (sqlcmd) and SQLite (the stand-in Access database: sqlite3 OpenTime.mdb < SqlOT160.sql).

CREATE TABLE Cfg (Name VARCHAR(50), Txt VARCHAR(255));
CREATE TABLE Mitarbeiter (ID INT PRIMARY KEY, ParentID INT, Typ SMALLINT, Aktiv SMALLINT, Sprache SMALLINT, PredID INT, Wechsel DATETIME);
CREATE TABLE Projekt (ID INT PRIMARY KEY, ParentID INT, Typ SMALLINT, SonderprojektTyp SMALLINT, Abgeschlossen SMALLINT);
CREATE TABLE MitarbeiterZeitraum (MitarbeiterID INT);
CREATE TABLE Arbeitszeit (MitarbeiterID INT, Datum DATETIME, Von DATETIME, Bis DATETIME);
CREATE TABLE Leistung (MitarbeiterID INT, ProjektID INT, Datum DATETIME, Von DATETIME, Bis DATETIME);
CREATE TABLE Kosten (ID INT PRIMARY KEY, ParentID INT, Typ SMALLINT, MitarbeiterID INT, ProjektID INT);
CREATE TABLE Disposition (ID INT PRIMARY KEY, Dauer FLOAT);
CREATE TABLE DispoAnsicht (ID INT PRIMARY KEY, MultiLine SMALLINT, ZoomFactor SMALLINT);
CREATE TABLE RechnungPos (AufgabeID INT NOT NULL, PosNr INT NOT NULL, WVAufgabeID INT, WVPosNr INT,
	PRIMARY KEY (AufgabeID, PosNr),
	CONSTRAINT fkRechnungPosRechnungPos FOREIGN KEY (WVAufgabeID, WVPosNr) REFERENCES RechnungPos (AufgabeID, PosNr));

CREATE TABLE Kontakt (ID INT PRIMARY KEY);
CREATE TABLE RechteMitarbeiter (ID INT PRIMARY KEY);
CREATE TABLE RechteProjekt (ID INT PRIMARY KEY);
CREATE TABLE Arbeitszeitmodell (ID INT PRIMARY KEY);
CREATE TABLE Pausenmodell (ID INT PRIMARY KEY);
CREATE TABLE Kostenklasse (ID INT PRIMARY KEY);
CREATE TABLE Kostenart (ID INT PRIMARY KEY);
CREATE TABLE Zuschlag (ID INT PRIMARY KEY);
CREATE TABLE Feiertage (ID INT PRIMARY KEY);
CREATE TABLE Feiertag (ID INT PRIMARY KEY);
CREATE TABLE Sachkostenart (ID INT PRIMARY KEY);
CREATE TABLE ScanZeit (ID INT PRIMARY KEY);
CREATE TABLE Aufgabe (ID INT PRIMARY KEY);
CREATE TABLE AufgabeFilter (ID INT PRIMARY KEY);
CREATE TABLE AufgabeFilterFreigabe (ID INT PRIMARY KEY);
CREATE TABLE AufgabeSchritt (ID INT PRIMARY KEY);
CREATE TABLE RechnungSchritt (ID INT PRIMARY KEY);
CREATE TABLE RechnungInhalt (ID INT PRIMARY KEY);
CREATE TABLE Verrechnung (ID INT PRIMARY KEY);
CREATE TABLE DispoPrj (ID INT PRIMARY KEY);
CREATE TABLE DispoAnsichtFreigabe (ID INT PRIMARY KEY);
CREATE TABLE Ereignis (ID INT PRIMARY KEY);
CREATE TABLE DispoReihe (ID INT PRIMARY KEY);
CREATE TABLE DispoReiheEreignis (ID INT PRIMARY KEY);
CREATE TABLE ReportParam (ID INT PRIMARY KEY);
CREATE TABLE ReportParamFreigabe (ID INT PRIMARY KEY);
CREATE TABLE Nachricht (ID INT PRIMARY KEY);
CREATE TABLE Zutritt (ID INT PRIMARY KEY);
CREATE TABLE MitarbeiterZutritt (ID INT PRIMARY KEY);
CREATE TABLE ZEFavorit (ID INT PRIMARY KEY);

-- The roots of the staff and project trees, and the first user (Sprache 1: German, 2: English)
INSERT INTO Mitarbeiter (ID, ParentID, Typ, Aktiv, Sprache) VALUES (0, NULL, 0, 0, 1);
INSERT INTO Mitarbeiter (ID, ParentID, Typ, Aktiv, Sprache) VALUES (1, 0, 1, 0, 1);
INSERT INTO Projekt (ID, ParentID, Typ, SonderprojektTyp, Abgeschlossen) VALUES (0, NULL, 0, 0, 0);
