/*
 * Runs the server tasks end to end through the App helper. Each test prepares an OpenTime database
 * and, where needed, a data link file or OpenTime.ini, then clicks through the task views inside
 * App.Run. It then checks the texts gathered in App.Messages and the rows read back with
 * App.Sqlite. A folder under the current directory, named after this machine, is the server, so
 * whether that folder exists decides whether a connection succeeds. Entries queued in
 * App.Passwords answer password prompts in order.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The server jobs on the SQL Server and sqlcmd stand-ins, with a server folder named as this machine.
/// </summary>
public class ServerTests
{
	/// <summary>
	/// Its name matches the Data Source written into OpenTime.udl and the default shown in
	/// txtServer, which is how the server name resolves to this folder.
	/// </summary>
	private static readonly string Server = Path.Combine(Environment.CurrentDirectory, "sqlserver", Environment.MachineName);

	/// <summary>An OpenTime database on the server, and the data link file beside the program that names it.</summary>
	private static string ServerDb()
	{
		// Creating the folder first makes the server reachable for every test that calls ServerDb.
		Directory.CreateDirectory(Server);
		string file = Path.Combine(Server, "OpenTime.mdf");
		App.CreateDb(file);
		// The file is written as Unicode, and the first test reads it back the same way to compare
		// the exact text.
		File.WriteAllText("OpenTime.udl", "[oledb]\r\n; Everything after this line is an OLE DB initstring\r\n" +
			"Provider=SQLOLEDB.1;Persist Security Info=False;User ID=sa;Initial Catalog=OpenTime;Data Source=" + Environment.MachineName, Encoding.Unicode);
		return file;
	}

	[Fact]
	public void SetupServerDatabaseCreatesItFromSchemaAndWritesDataLinkFile()
	{
		// When App.Start returns true, the test returns before any setup; every test opens with
		// this guard.
		if (App.Start()) return;
		App.CreateDb("OpenTime.mdb");

		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbCreateDb");
			App.Click(main, "btnOK");
			// The server field defaults to this machine's name.
			Assert.Equal(Environment.MachineName, App.Find(main, "txtServer").Text);
			// The server folder does not exist yet, so this first OK fails: the connection message
			// is collected and the error provider marks txtServer.
			App.Click(main, "btnOK");
			Assert.Equal("[DBNETLIB][ConnectionOpen (Connect()).]SQL Server does not exist or access denied.", App.Messages[0]);
			Assert.Equal("Server nicht gefunden", App.View(main).errProvider.GetError(App.Find(main, "txtServer")));
			// Once the folder exists, the same OK succeeds and creates the database.
			Directory.CreateDirectory(Server);
			App.Type(main, "txtPwd", "geheim");
			App.Click(main, "btnOK");
			Assert.Equal("Die Datenbank 'OpenTime' wurde erfolgreich erstellt.", App.Messages[1]);
			// Choosing create a second time on a server that already has the database gives the
			// message checked after the run.
			App.Click(main, "rdbCreateDb");
			App.Click(main, "btnOK");
			App.Click(main, "btnOK");
			App.Click(main, "btnBack");
			App.Click(main, "btnClose");
		}));

		Assert.Equal("Die Datenbank 'OpenTime' existiert bereits auf dem Server!", App.Messages[2]);
		// App.Sqlite returns rows as lines and columns joined by a pipe, so this is two rows, ID 0
		// and ID 1, both with Sprache 1.
		Assert.Equal("0|1\n1|1", App.Sqlite(Path.Combine(Server, "OpenTime.mdf"), "SELECT ID, Sprache FROM Mitarbeiter;"));
		Assert.Equal("[oledb]\r\n; Everything after this line is an OLE DB initstring\r\n" +
			"Provider=SQLOLEDB.1;Persist Security Info=False;User ID=sa;Initial Catalog=OpenTime;Data Source=" + Environment.MachineName,
			File.ReadAllText("OpenTime.udl", Encoding.Unicode));
	}

	[Fact]
	public void TransferDataIntoServerDatabaseKeepsDatesTimesAndApostrophes()
	{
		if (App.Start()) return;
		App.CreateDb("OpenTime.mdb");
		// The doubled apostrophe is SQL quoting, so Cfg holds O'Brien & Co; the two working times
		// carry the date 1899-12-30.
		App.Sqlite("OpenTime.mdb", "INSERT INTO Cfg VALUES ('Firma', 'O''Brien & Co');" +
			"INSERT INTO Arbeitszeit VALUES (1, '2020-05-14 00:00:00', '1899-12-30 08:00:00', '1899-12-30 12:30:45');" +
			"INSERT INTO Mitarbeiter (ID, ParentID, Wechsel) VALUES (5, 0, '2021-11-23 16:05:09');");
		string server = ServerDb();
		App.Passwords.Enqueue("geheim");

		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbReplicateDb");
			App.Click(main, "btnOK");
			App.Type(main, "txtFile", Path.Combine(Environment.CurrentDirectory, "OpenTime.udl"));
			App.Click(main, "btnOK");
			App.Click(main, "btnClose");
		}));

		// Exactly one message, so the transfer asked for no more than the one queued password.
		Assert.Equal(new[] {"Die Daten wurden erfolgreich übertragen."}, App.Messages);
		Assert.Equal("Firma|O'Brien & Co", App.Sqlite(server, "SELECT * FROM Cfg;"));
		// The times arrive on 1900-01-01 with their seconds intact, while the date-only value and
		// the timestamp checked next keep their exact values.
		Assert.Equal("1|2020-05-14 00:00:00|1900-01-01 08:00:00|1900-01-01 12:30:45", App.Sqlite(server, "SELECT * FROM Arbeitszeit;"));
		Assert.Equal("5|2021-11-23 16:05:09", App.Sqlite(server, "SELECT ID, Wechsel FROM Mitarbeiter WHERE ID > 1;"));
	}

	[Fact]
	public void SelectDataLinkFileAndNextStartRunsOnServer()
	{
		if (App.Start()) return;
		App.CreateDb("OpenTime.mdb");
		// Sprache 2 is set only on the server, so the English caption in the second run shows that
		// this start reads the server database.
		App.Sqlite(ServerDb(), "UPDATE Mitarbeiter SET Sprache = 2 WHERE ID = 1;");
		App.Passwords.Enqueue("geheim");

		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbSelectDb");
			App.Click(main, "btnOK");
			App.Click(main, "rdbUdl");
			App.Click(main, "btnOK");
			App.Click(main, "btnClose");
		}));
		Assert.Equal(new[] {"Die Verbindungsdaten für OpenTime wurden geändert."}, App.Messages);
		// Choosing the data link file leaves an empty Engine under [Database]; the later tests
		// write these same two lines to start directly on the server.
		Assert.Equal(new[] {"[Database]", "Engine="}, File.ReadAllLines("OpenTime.ini"));

		Assert.True(App.Run(main =>
		{
			Assert.Equal("Backup database", App.Find(main, "rdbBackupDb").Text);
			Assert.True(App.Find(main, "rdbBackupDb").Enabled);
			// On the server, lblDb names the data source and the catalog instead of a file.
			Assert.Equal("DataSource: " + Environment.MachineName + "; Database: OpenTime", App.Find(main, "lblDb").Text);
			App.Click(main, "btnClose");
		}));
	}

	[Fact]
	public void BackupDatabaseWritesBakFileAndRefusesWrongNames()
	{
		if (App.Start()) return;
		string server = ServerDb();
		App.Sqlite(server, "INSERT INTO Projekt (ID, ParentID) VALUES (7, 0);");
		File.WriteAllLines("OpenTime.ini", new[] {"[Database]", "Engine="});
		string backup = Path.Combine(Environment.CurrentDirectory, "OpenTime.bak");

		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbBackupDb");
			App.Click(main, "btnOK");
			// A name ending in .sik and, next, a path inside a missing folder Fehlt both fail with
			// the same message.
			App.Type(main, "txtFile", Path.Combine(Environment.CurrentDirectory, "OpenTime.sik"));
			App.Click(main, "btnOK");
			App.Type(main, "txtFile", Path.Combine(Environment.CurrentDirectory, "Fehlt", "OpenTime.bak"));
			App.Click(main, "btnOK");
			App.Type(main, "txtFile", backup);
			App.Click(main, "btnOK");
			App.Click(main, "btnClose");
		}));

		// Three messages: the two refusals and the success.
		Assert.Equal(3, App.Messages.Count);
		Assert.StartsWith("Die angegebene Datei konnte nicht erstellt(ersetzt) werden.", App.Messages[0]);
		Assert.Equal(App.Messages[0], App.Messages[1]);
		Assert.Equal("Die Sicherung der OpenTime-Datenbank wurde erfolgreich abgeschlossen.", App.Messages[2]);
		// The backup file reads as a database holding both Projekt rows.
		Assert.Equal("0\n7", App.Sqlite(backup, "SELECT ID FROM Projekt ORDER BY ID;"));

		// Switching the user to English makes the second run's texts English.
		App.Sqlite(server, "UPDATE Mitarbeiter SET Sprache = 2 WHERE ID = 1;");
		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbBackupDb");
			App.Click(main, "btnOK");
			App.Type(main, "txtFile", Path.Combine(Environment.CurrentDirectory, "OpenTime.sik"));
			App.Click(main, "btnOK");
			// For the .sik name, the error provider marks the file selection button.
			Assert.Equal("not found", App.View(main).errProvider.GetError(App.Find(main, "btnSelectFile")));
			App.Type(main, "txtFile", backup);
			App.Click(main, "btnOK");
			App.Click(main, "btnClose");
		}));

		Assert.StartsWith("The given file could not be created (replaced).", App.Messages[3]);
		Assert.Equal("The backup of the OpenTime database has been completed successfully.", App.Messages[4]);
	}

	[Fact]
	public void RepairDatabaseRunsOnServerAndDropsOldAddressColumns()
	{
		if (App.Start()) return;
		string server = ServerDb();
		// Adds the address columns Strasse and Ort, an employee that is its own parent, and a
		// project whose parent 99 does not exist.
		App.Sqlite(server, "ALTER TABLE Mitarbeiter ADD Strasse VARCHAR(50); ALTER TABLE Mitarbeiter ADD Ort VARCHAR(50);" +
			"INSERT INTO Mitarbeiter (ID, ParentID) VALUES (5, 5); INSERT INTO Projekt (ID, ParentID) VALUES (7, 99);");
		File.WriteAllLines("OpenTime.ini", new[] {"[Database]", "Engine="});

		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbRepairDb");
			App.Click(main, "btnOK");
			App.Click(main, "btnOK");
			App.Click(main, "btnClose");
		}));

		// The result is the second message, so one message comes before it.
		Assert.Equal("Die Datenbank wurde geprüft.", App.Messages[1]);
		Assert.Equal("0", App.Sqlite(server, "SELECT ParentID FROM Mitarbeiter WHERE ID = 5;"));
		Assert.Equal("0", App.Sqlite(server, "SELECT ParentID FROM Projekt WHERE ID = 7;"));
		// After repair, both orphans hang under 0 and the column list no longer holds Strasse or
		// Ort.
		Assert.Equal("ID,ParentID,Typ,Aktiv,Sprache,PredID,Wechsel",
			App.Sqlite(server, "SELECT group_concat(name) FROM pragma_table_info('Mitarbeiter');"));
	}
}
