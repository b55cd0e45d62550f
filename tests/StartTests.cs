/*
 * Checks the start of the program and the tasks that write OpenTime.ini, using the same App
 * helpers. Each test prepares OpenTime.mdb, clicks inside App.Run, then checks the collected
 * messages and the ini lines. In two tests, a new Session then reads what the run wrote. App.Run
 * is true in runs that reach the start view and false in runs that end at the password prompt or
 * at a database error.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LorveVan;
using Xunit;

/// <summary>
/// The start, and the jobs that write OpenTime.ini: licence key, password, database selection.
/// </summary>
public class StartTests
{
	[Fact]
	public void StartShowsTasksInUsersLanguageAndOpensEach()
	{
		if (App.Start()) return;
		App.CreateDb("OpenTime.mdb");
		// Sprache 2 for user 1 makes the start view English, as the first caption shows.
		App.Sqlite("OpenTime.mdb", "UPDATE Mitarbeiter SET Sprache = 2 WHERE ID = 1;");

		bool opened = App.Run(main =>
		{
			Assert.Equal("Enter licence key", App.Find(main, "rdbWriteKey").Text);
			Assert.Equal("DataSource: OpenTime.mdb", App.Find(main, "lblDb").Text);
			// OK stays disabled until a task is chosen, and backup is unavailable with the Access
			// file.
			Assert.False(App.Find(main, "btnOK").Enabled);
			Assert.False(App.Find(main, "rdbBackupDb").Enabled);
			string[,] tasks = {{"rdbWriteKey", "ViewWriteKey"}, {"rdbWritePwd", "ViewWritePwd"}, {"rdbCreateDb", "ViewCreateDb"},
				{"rdbReplicateDb", "ViewReplicateDb"}, {"rdbSelectDb", "ViewSelectDb"}, {"rdbRepairDb", "ViewRepairDb"}};
			// Each radio button opens the view named beside it, and Back returns to ViewStart
			// every time.
			for (int i = 0; i < tasks.GetLength(0); i++)
			{
				App.Click(main, tasks[i, 0]);
				App.Click(main, "btnOK");
				Assert.Equal(tasks[i, 1], App.View(main).Name);
				App.Click(main, "btnBack");
				Assert.IsType<ViewStart>(App.View(main));
			}
			App.Click(main, "btnClose");
		});

		Assert.True(opened);
		Assert.Empty(Application.OpenForms);
	}

	[Fact]
	public void StartWithoutDatabaseAsksPasswordThenShowsErrorOrEndsOnCancel()
	{
		if (App.Start()) return;
		// The null cancels the first prompt, so that run ends silently; the second run gets a
		// password but finds no OpenTime.mdb, and that attempt does not create the file.
		App.Passwords.Enqueue(null);
		App.Passwords.Enqueue("geheim");

		Assert.False(App.Run(main => main.Close()));
		Assert.Empty(App.Messages);
		Assert.False(App.Run(main => main.Close()));

		Assert.Empty(App.Passwords);
		Assert.Equal(new[] {"Could not find file 'OpenTime.mdb'."}, App.Messages);
		Assert.False(File.Exists("OpenTime.mdb"));

		// a database that is not OpenTime's
		App.Sqlite("OpenTime.mdb", "CREATE TABLE Cfg (Name VARCHAR(50), Txt VARCHAR(255));");
		App.Passwords.Enqueue("geheim");
		Assert.False(App.Run(main => main.Close()));
		Assert.EndsWith("no such table: Mitarbeiter", App.Messages[1]);
		Assert.False(App.InUse("OpenTime.mdb"));
	}

	[Fact]
	public void EnterLicenceKeyWritesItToIniAndRefusesEmptyKey()
	{
		if (App.Start()) return;
		App.CreateDb("OpenTime.mdb");

		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbWriteKey");
			App.Click(main, "btnOK");
			// An empty key is refused before any ini is written.
			App.Click(main, "btnOK");
			Assert.Equal(new[] {"Sie haben einen leeren Schlüssel eingegeben."}, App.Messages);
			Assert.False(File.Exists("OpenTime.ini"));
			App.Type(main, "txtKey", "OT-4711-0815");
			// A folder named OpenTime.ini makes the write fail, and the message names the full
			// path; once the folder is deleted, the same key is written.
			Directory.CreateDirectory("OpenTime.ini");
			App.Click(main, "btnOK");
			Assert.Equal("Fehler beim Schreiben in die " + Environment.CurrentDirectory + "\\OpenTime.ini", App.Messages[1]);
			Directory.Delete("OpenTime.ini");
			App.Click(main, "btnOK");
			Assert.IsType<ViewStart>(App.View(main));
			App.Click(main, "btnClose");
		}));

		Assert.Equal("Der Schlüssel wurde in der " + Environment.CurrentDirectory + "\\OpenTime.ini hinterlegt.", App.Messages[2]);
		Assert.Equal(new[] {"[Database]", "Unlocked=OT-4711-0815"}, File.ReadAllLines("OpenTime.ini"));
	}

	[Fact]
	public void WritePasswordEncryptsItAndNextStartUsesItDecrypted()
	{
		if (App.Start()) return;
		App.CreateDb("OpenTime.mdb");
		// A comment, a blank line and a second section surround the Database entries, and all of
		// them must survive the write.
		File.WriteAllLines("OpenTime.ini", new[] {"; OpenTime", "[Database]", "Engine=Access", "", "[Other]", "Key=1"});

		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbWritePwd");
			App.Click(main, "btnOK");
			App.Type(main, "txtPwd", "Geheim");
			App.Type(main, "txtConfirmPwd", "geheim");
			App.Click(main, "btnOK");
			// The two entries differ only in case, so they count as different, and nothing is
			// written.
			Assert.Equal(new[] {"Die Kennwörter unterscheiden sich."}, App.Messages);
			Assert.DoesNotContain("Password", File.ReadAllText("OpenTime.ini"));
			App.Type(main, "txtConfirmPwd", "Geheim");
			App.Click(main, "btnOK");
			App.Click(main, "btnClose");
		}));

		// Password is inserted directly after the last Database entry and is not stored as typed;
		// the new Session restores Geheim into the Jet connection string.
		Assert.Equal(new[] {"; OpenTime", "[Database]", "Engine=Access", "Password=070036011011010002", "", "[Other]", "Key=1"},
			File.ReadAllLines("OpenTime.ini"));
		Session next = new Session();
		string error;
		Assert.True(next.Initialize(out error), error);
		Assert.EndsWith("Jet OLEDB:Database Password=Geheim", next.DS.Connection.ConnectionString);
	}

	[Fact]
	public void SelectDatabaseWritesEngineAndDirAndRefusesMissingFile()
	{
		if (App.Start()) return;
		App.CreateDb("OpenTime.mdb");
		string other = Path.Combine(Environment.CurrentDirectory, "Daten");
		Directory.CreateDirectory(other);
		App.CreateDb(Path.Combine(other, "OpenTime.mdb"));
		App.Sqlite(Path.Combine(other, "OpenTime.mdb"), "UPDATE Mitarbeiter SET Sprache = 2 WHERE ID = 1;");
		App.Passwords.Enqueue("geheim");

		Assert.True(App.Run(main =>
		{
			App.Click(main, "rdbSelectDb");
			App.Click(main, "btnOK");
			// The file field defaults to OpenTime.mdb in the program's folder.
			Assert.Equal(Application.StartupPath + "\\OpenTime.mdb", App.Find(main, "txtFile").Text);
			App.Click(main, "rdbAccess");
			App.Type(main, "txtFile", Path.Combine(other, "Fehlt.mdb"));
			App.Click(main, "btnOK");
			// A missing file is refused, and no ini is written for it.
			Assert.StartsWith("Die Datei '" + Path.Combine(other, "Fehlt.mdb") + "' konnte nicht gefunden werden.", App.Messages[0]);
			Assert.False(File.Exists("OpenTime.ini"));
			App.Type(main, "txtFile", Path.Combine(other, "OpenTime.mdb"));
			App.Click(main, "btnOK");
			App.Click(main, "btnClose");
		}));

		Assert.Empty(App.Passwords);
		Assert.Equal("Die Verbindungsdaten für OpenTime wurden geändert.", App.Messages[1]);
		// Both Dir and Engine are written, and the new Session opens the database in Daten, where
		// Sprache 2 gives English.
		Assert.Equal(new[] {"[Database]", "Dir=" + other, "Engine=Access"}, File.ReadAllLines("OpenTime.ini"));
		Session next = new Session();
		string error;
		Assert.True(next.Initialize(out error), error);
		Assert.Equal(Language.English, next.Language);
	}
}
