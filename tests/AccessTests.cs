/*
 * Drives LorveVan through its views as a user clicks through them, on OpenTime.mdb and copies
 * built from the schema script. Each test checks the texts of the message boxes, reads the
 * resulting rows back with sqlite3, and checks that no connection is left open on a database file.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Repair database and Transfer data on the stand-in Access database.
/// </summary>
public class AccessTests
{
	[Fact]
	public void RepairDatabaseSetsEachFaultRight()
	{
		// In the test host, Start runs this whole test in a new process in a fresh folder and
		// returns true; only that process goes on past this line.
		if (App.Start()) return;
		App.CreateDb("OpenTime.mdb");
		// The rows set up the cases the asserts check: an employee that is its own parent, project
		// 7 with a missing parent 99, Disposition row 1 with 0, times on day 1900-01-01, and cost
		// children whose projects differ from their parent 10.
		App.Sqlite("OpenTime.mdb",
			"INSERT INTO Mitarbeiter (ID, ParentID, Typ, Aktiv) VALUES (5, 5, 3, 1);" +
			"INSERT INTO Projekt (ID, ParentID, Typ) VALUES (7, 99, 1);" +
			"INSERT INTO Projekt (ID, ParentID, Typ) VALUES (8, 0, 1);" +
			"INSERT INTO Disposition VALUES (1, 0), (2, 1.5);" +
			"INSERT INTO Arbeitszeit VALUES (5, '2020-05-14 00:00:00', '1900-01-01 08:00:00', '1900-01-01 12:30:00');" +
			"INSERT INTO Arbeitszeit VALUES (5, '2020-05-15 00:00:00', '1899-12-30 09:00:00', '1899-12-30 17:00:00');" +
			"INSERT INTO Kosten (ID, ParentID, Typ, MitarbeiterID, ProjektID) VALUES (10, NULL, 2, NULL, 7), (11, 10, 3, NULL, 8), (12, 10, 3, NULL, 7);");

		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbRepairDb");
			// The message boxes that follow are answered by App's idle handler with their first
			// button.
			App.Click(main, "btnOK");
			App.Click(main, "btnOK");
			App.Click(main, "btnClose");
		}));

		Assert.Equal(2, App.Messages.Count);
		Assert.StartsWith("Es wurden 1 verlorene Elemente in der Projektstruktur gefunden.", App.Messages[0]);
		Assert.Equal("Die Datenbank wurde geprüft.", App.Messages[1]);
		Assert.Equal("0", App.Sqlite("OpenTime.mdb", "SELECT ParentID FROM Mitarbeiter WHERE ID = 5;"));
		// Project 7's missing parent 99 is reset to the root 0, the only lost element reported;
		// project 8 keeps its parent.
		Assert.Equal("7|0\n8|0", App.Sqlite("OpenTime.mdb", "SELECT ID, ParentID FROM Projekt WHERE ID > 0 ORDER BY ID;"));
		Assert.Equal("2", App.Sqlite("OpenTime.mdb", "SELECT ID FROM Disposition;"));
		// Times stored on 1900-01-01 move to 1899-12-30 with the same clock time, e.g. 08:00 stays
		// 08:00.
		Assert.Equal("1899-12-30 08:00:00|1899-12-30 12:30:00\n1899-12-30 09:00:00|1899-12-30 17:00:00",
			App.Sqlite("OpenTime.mdb", "SELECT Von, Bis FROM Arbeitszeit ORDER BY Datum;"));
		// Child 11 takes project 7 of its parent 10 in place of its own 8.
		Assert.Equal("10|7\n11|7\n12|7", App.Sqlite("OpenTime.mdb", "SELECT ID, ProjektID FROM Kosten ORDER BY ID;"));
		// App.InUse looks for the -wal file, which stays beside the database only while a
		// connection is open.
		Assert.False(App.InUse("OpenTime.mdb"));
	}

	[Fact]
	public void TransferDataCopiesRowsAndUserFieldsAndRefusesWrongDestinations()
	{
		if (App.Start()) return;
		App.CreateDb("OpenTime.mdb");
		// The source has user columns of several types, Cfg entries for user fields, and quotes
		// doubled inside literals, so the copy must keep both values and types.
		App.Sqlite("OpenTime.mdb",
			"ALTER TABLE Mitarbeiter ADD User1 VARCHAR(255); ALTER TABLE Mitarbeiter ADD User2 DATETIME;" +
			"ALTER TABLE Projekt ADD User1 FLOAT; ALTER TABLE Kosten ADD Betrag MONEY; ALTER TABLE Kosten ADD Menge REAL; ALTER TABLE Kosten ADD Beleg BIGINT;" +
			"INSERT INTO Kosten VALUES (1, NULL, 2, 5, 7, 12.5, 1.5, 9000000000);" +
			"INSERT INTO Cfg VALUES ('BenutzerdefMAFelder', '0Kürzel|5Eintritt|'), ('BenutzerdefProjektFelder', '1Budget|'), ('Firma', 'O''Brien & Co');" +
			"INSERT INTO Mitarbeiter (ID, ParentID, Typ, Aktiv, Sprache, PredID, User1, User2) VALUES (5, 0, 3, 1, 2, NULL, 'd''Arc', '2019-03-14 00:00:00');" +
			"INSERT INTO Projekt (ID, ParentID, Typ, SonderprojektTyp, Abgeschlossen, User1) VALUES (7, 0, 1, 0, 0, 1234.5);" +
			"INSERT INTO Arbeitszeit VALUES (5, '2020-05-14 00:00:00', '1899-12-30 08:00:00', '1899-12-30 12:30:45');" +
			"INSERT INTO Disposition VALUES (3, 2.25);" +
			"INSERT INTO RechnungPos VALUES (1, 1, NULL, NULL), (1, 2, 1, 1);");
		Directory.CreateDirectory("Ziel");
		string destination = Path.Combine(Environment.CurrentDirectory, "Ziel", "Kopie.mdb");
		App.CreateDb(destination);
		// The destination's User1 has another type, and it has an extra User7 column and rows 9
		// and 4 that the asserts below no longer find.
		App.Sqlite(destination, "ALTER TABLE Mitarbeiter ADD User1 FLOAT; ALTER TABLE Mitarbeiter ADD User7 VARCHAR(20);" +
			"ALTER TABLE Kosten ADD Betrag MONEY; ALTER TABLE Kosten ADD Menge REAL; ALTER TABLE Kosten ADD Beleg BIGINT;" +
			"INSERT INTO Mitarbeiter (ID, ParentID) VALUES (9, 0); INSERT INTO Disposition VALUES (4, 1);");
		// FPassword, when it shows, is answered with this text.
		App.Passwords.Enqueue("geheim");
		string protocol = null;

		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbReplicateDb");
			App.Click(main, "btnOK");
			// Confirming with an empty file name gives the first message, which names ''.
			App.Click(main, "btnOK");
			App.Type(main, "txtFile", Path.Combine(Environment.CurrentDirectory, "Fehlt.mdb"));
			App.Click(main, "btnOK");
			// The program's own database is refused as a destination.
			App.Type(main, "txtFile", Path.Combine(Environment.CurrentDirectory, "OpenTime.mdb"));
			App.Click(main, "btnOK");
			// This is set only now, so the protocol is read while the last message box shows.
			App.OnMessage = text => protocol = App.Find(main, "txtProtocol").Text;
			App.Type(main, "txtFile", destination);
			App.Click(main, "btnOK");
			App.Click(main, "btnClose");
		}));

		Assert.StartsWith("Die Datei '' konnte nicht gefunden werden.", App.Messages[0]);
		Assert.StartsWith("Die Datei '" + Path.Combine(Environment.CurrentDirectory, "Fehlt.mdb") + "' konnte nicht gefunden werden.", App.Messages[1]);
		Assert.StartsWith("Die Datei '" + Path.Combine(Environment.CurrentDirectory, "OpenTime.mdb") + "' verweist auf die aktuelle Datenbank.", App.Messages[2]);
		Assert.Equal("Die Daten wurden erfolgreich übertragen.", App.Messages[3]);
		// Exactly 40 tables must be reported as a name line followed by OK.
		Assert.Equal(40, Regex.Matches(protocol, @"\w+:\r\nOK").Count);
		Assert.Contains("RechnungPos:\r\nOK", protocol);
		Assert.Equal("BenutzerdefMAFelder|0Kürzel|5Eintritt|\nBenutzerdefProjektFelder|1Budget|\nFirma|O'Brien & Co",
			App.Sqlite(destination, "SELECT * FROM Cfg ORDER BY Name;"));
		Assert.Equal("0||0|0|1||||\n1|0|1|0|1||||\n5|0|3|1|2|||d'Arc|2019-03-14 00:00:00",
			App.Sqlite(destination, "SELECT * FROM Mitarbeiter ORDER BY ID;"));
		// The column set now follows the source: User7 is gone and User2 is added.
		Assert.Equal("ID,ParentID,Typ,Aktiv,Sprache,PredID,Wechsel,User1,User2",
			string.Join(",", App.Sqlite(destination, "SELECT name FROM pragma_table_info('Mitarbeiter');").Split('\n')));
		// User1 takes the source's VARCHAR(255) over the destination's FLOAT.
		Assert.Equal("VARCHAR(255)|DATETIME", App.Sqlite(destination, "SELECT group_concat(type, '|') FROM pragma_table_info('Mitarbeiter') WHERE name LIKE 'User%';"));
		Assert.Equal("0||0|0|0|\n7|0|1|0|0|1234.5", App.Sqlite(destination, "SELECT * FROM Projekt ORDER BY ID;"));
		Assert.Equal("5|2020-05-14 00:00:00|1899-12-30 08:00:00|1899-12-30 12:30:45", App.Sqlite(destination, "SELECT * FROM Arbeitszeit;"));
		Assert.Equal("3|2.25", App.Sqlite(destination, "SELECT * FROM Disposition;"));
		Assert.Equal("1|1||\n1|2|1|1", App.Sqlite(destination, "SELECT * FROM RechnungPos ORDER BY PosNr;"));
		// The BIGINT value 9000000000 exceeds Int32, so it must come through intact as Int64.
		Assert.Equal("1||2|5|7|12.5|1.5|9000000000", App.Sqlite(destination, "SELECT * FROM Kosten;"));
		Assert.False(App.InUse("OpenTime.mdb"));
		Assert.False(App.InUse(destination));
	}

	[Fact]
	public void TransferDataStopsAtTableThatDestinationLacks()
	{
		if (App.Start()) return;
		App.CreateDb("OpenTime.mdb");
		string destination = Path.Combine(Environment.CurrentDirectory, "Kopie.mdb");
		App.CreateDb(destination);
		// Without Leistung in the destination, the transfer must stop there; the rows in Kosten
		// and Arbeitszeit show which tables were touched before it stopped.
		App.Sqlite(destination, "DROP TABLE Leistung; INSERT INTO Kosten (ID) VALUES (1); INSERT INTO Arbeitszeit (MitarbeiterID) VALUES (1);");
		// One empty password is queued for each prompt, and each FPassword that shows takes the
		// next one.
		App.Passwords.Enqueue("");
		App.Passwords.Enqueue("");
		string protocol = null;

		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbReplicateDb");
			App.Click(main, "btnOK");
			App.OnMessage = text => protocol = App.Find(main, "txtProtocol").Text;
			App.Type(main, "txtFile", destination);
			App.Click(main, "btnOK");
			// After the failure the view stays open and marks the protocol box, so the user can
			// try again.
			Assert.Equal("Fehler bei der Datenübertragung", App.View(main).errProvider.GetError(App.Find(main, "txtProtocol")));
			Assert.StartsWith("Leistung:\r\n", protocol);
			Assert.Contains("no such table: Leistung", protocol);
			// Kosten was already emptied before the stop, while Arbeitszeit keeps its row.
			Assert.Equal("", App.Sqlite(destination, "SELECT * FROM Kosten;"));
			Assert.Equal("1|||", App.Sqlite(destination, "SELECT * FROM Arbeitszeit;"));

			// the destination gets a Leistung that lacks a column which a row of the source fills; the user tries again
			App.Sqlite(destination, "CREATE TABLE Leistung (MitarbeiterID INT, ProjektID INT, Datum DATETIME, Von DATETIME);");
			App.Sqlite("OpenTime.mdb", "INSERT INTO Leistung VALUES (1, 0, '2020-05-14 00:00:00', '1899-12-30 08:00:00', '1899-12-30 09:00:00');");
			App.Click(main, "btnOK");
			App.Click(main, "btnClose");
		}));

		// Both failed attempts show the same message.
		Assert.Equal(new[] {"Bei der Datenübertragung ist ein Fehler aufgetreten.", "Bei der Datenübertragung ist ein Fehler aufgetreten."}, App.Messages);
		Assert.Contains("table Leistung has no column named Bis", protocol);
		Assert.False(App.InUse("OpenTime.mdb"));
	}
}
