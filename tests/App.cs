using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using LorveVan;
using Xunit;

/// <summary>
/// Runs a test the way a user runs LorveVan: in a process of its own, started from the program's folder
/// (Application.StartupPath and the current directory) with MONO_IOMAP=all and stubs/ on PATH; there the
/// test starts the program through FMain1.Main and answers its dialogs as a user does, while Application.Idle fires.
/// </summary>
public static class App
{
	/// <summary>
	/// Set only in Main, which runs only in the program's own process; Start reads it to tell the
	/// test host and that process apart.
	/// </summary>
	private static bool mInProgram;
	private static Action<FMain1> mScript;
	private static Exception mScriptFailure;

	/// <summary>The repository: src/ and stubs/.</summary>
	public static string Repository;
	/// <summary>The passwords that the user types into FPassword, in order; null cancels it.</summary>
	public static readonly Queue<string> Passwords = new Queue<string>();
	/// <summary>The texts of the message boxes that the user has answered with their first button.</summary>
	public static readonly List<string> Messages = new List<string>();
	/// <summary>What the user does while a message box shows, before answering it.</summary>
	public static Action<string> OnMessage;

	/// <summary>
	/// In the test host: runs the calling test again in the program's own process and folder, and gives true.
	/// In that process: gives false, and the test goes on.
	/// </summary>
	public static bool Start([CallerMemberName] string test = null)
	{
		if (mInProgram)
		{
			return false;
		}
		string output = AppDomain.CurrentDomain.BaseDirectory;
		// A fresh folder per run, such as LorveVan-<test>-<32 hex digits>, so no two runs share
		// OpenTime.ini or database files.
		string folder = Path.Combine(Path.GetTempPath(), "LorveVan-" + test + "-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		// The copied build becomes Application.StartupPath and the working directory, so whatever
		// the program writes beside itself lands in this folder.
		foreach (string file in Directory.GetFiles(output))
		{
			File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
		}
		string repository = Path.GetFullPath(Path.Combine(output, "..", "..", "..", ".."));
		// args[0] names the test method and args[1] the repository, the order in which Main reads
		// them.
		ProcessStartInfo start = new ProcessStartInfo("mono", "--debug LorveVan.Tests.exe " + test + " \"" + repository + "\"");
		start.WorkingDirectory = folder;
		start.UseShellExecute = false;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		start.EnvironmentVariables["MONO_IOMAP"] = "all";
		// stubs comes first, so its commands shadow any of the same name further along PATH.
		start.EnvironmentVariables["PATH"] = Path.Combine(repository, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH");
		start.EnvironmentVariables["HOME"] = folder;
		start.EnvironmentVariables["TMPDIR"] = folder;
		start.EnvironmentVariables["SQLSERVER_DATA"] = Path.Combine(folder, "sqlserver");
		using (Process program = Process.Start(start))
		{
			// Stderr is read in the background while stdout is read here; reading them one after
			// the other could stall once the unread pipe fills.
			var error = program.StandardError.ReadToEndAsync();
			string printed = program.StandardOutput.ReadToEnd();
			if (!program.WaitForExit(120000))
			{
				program.Kill();
			}
			program.WaitForExit();
			Assert.True(program.ExitCode == 0, printed + error.Result);
		}
		// Reached only when the assertion passed, so a failing run leaves its folder behind.
		Directory.Delete(folder, true);
		return true;
	}

	[STAThread]
	private static int Main(string[] args)
	{
		mInProgram = true;
		Repository = args[1];
		// An exception in an event handler then ends the run instead of opening a dialog that
		// nobody answers.
		Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
		Application.Idle += new EventHandler(OnIdle);
		// keeps the message loop busy, so that Idle comes again while a dialog waits
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Start();
		// Public methods of every type are searched, so a test name must be unique across the
		// assembly.
		MethodInfo test = typeof(App).Assembly.GetTypes().SelectMany(t => t.GetMethods()).Single(m => m.Name == args[0]);
		try
		{
			test.Invoke(Activator.CreateInstance(test.DeclaringType), null);
			return 0;
		}
		catch (TargetInvocationException e)
		{
			Console.Error.WriteLine(e.InnerException);
			return 1;
		}
	}

	/// <summary>
	/// Starts the program as its user does (FMain1.Main) and, once its main window shows, runs the script,
	/// which ends the program; gives false when the main window did not open.
	/// </summary>
	public static bool Run(Action<FMain1> script)
	{
		mScript = script;
		// Clears a failure left by an earlier Run in the same process.
		mScriptFailure = null;
		// Blocks until the program's message loop ends.
		typeof(FMain1).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		if (mScriptFailure != null)
		{
			ExceptionDispatchInfo.Capture(mScriptFailure).Throw();
		}
		// mScript is cleared only once a visible main window was handed to the script.
		return mScript == null;
	}

	private static void OnIdle(object sender, EventArgs e)
	{
		// Taken as a snapshot, since a click closes forms and changes OpenForms.
		foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
		{
			if (form is FPassword)
			{
				// Dequeue throws on an empty queue, so each FPassword shown needs one entry
				// queued.
				string password = Passwords.Dequeue();
				form.Controls["txtPassword"].Text = password;
				((Button) form.Controls[password == null ? "btnCancel" : "btnOK"]).PerformClick();
				// One dialog per Idle; the next Idle sees whatever the answer opened or closed.
				return;
			}
			// The message box form is not a public type, so it is matched by name and its text is
			// read from a private field.
			if (form.GetType().Name == "MessageBoxForm")
			{
				Messages.Add((string) form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
				if (OnMessage != null)
				{
					OnMessage(Messages[Messages.Count - 1]);
				}
				form.Controls.OfType<Button>().First().PerformClick();
				return;
			}
		}
		FMain1 main = Application.OpenForms.OfType<FMain1>().FirstOrDefault(f => f.Visible);
		if (main != null && mScript != null)
		{
			Action<FMain1> script = mScript;
			// Cleared before the call: a message box shown by the script runs a nested loop in
			// which Idle fires again, and the script must not start a second time there.
			mScript = null;
			try
			{
				script(main);
			}
			catch (Exception failure)
			{
				// Closing the window ends FMain1.Main, and Run then rethrows the failure.
				mScriptFailure = failure;
				main.Close();
			}
		}
	}

	#region The user's hands
	/// <summary>The view that the main window shows.</summary>
	public static ViewGeneral View(FMain1 main)
	{
		return main.Controls.OfType<ViewGeneral>().Single(v => v.Visible);
	}

	public static Control Find(FMain1 main, string name)
	{
		return View(main).Controls.Find(name, true).Single();
	}

	/// <summary>Clicks a button or option of the view shown.</summary>
	public static void Click(FMain1 main, string name)
	{
		Control control = Find(main, name);
		// A click on a disabled control fails the test instead of passing unnoticed.
		Assert.True(control.Enabled, name + " is disabled");
		if (control is RadioButton)
		{
			((RadioButton) control).PerformClick();
		}
		else
		{
			((Button) control).PerformClick();
		}
	}

	public static void Type(FMain1 main, string name, string text)
	{
		Find(main, name).Text = text;
	}
	#endregion

	#region Files in the program's folder
	/// <summary>Runs SQL with sqlite3 on a database file and gives what it prints.</summary>
	public static string Sqlite(string file, string sql)
	{
		ProcessStartInfo start = new ProcessStartInfo("sqlite3", "-bail \"" + file + "\"");
		start.UseShellExecute = false;
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		using (Process sqlite = Process.Start(start))
		{
			sqlite.StandardInput.Write(sql);
			// sqlite3 reads SQL until end of input, so stdin is closed before the output is read.
			sqlite.StandardInput.Close();
			var error = sqlite.StandardError.ReadToEndAsync();
			string printed = sqlite.StandardOutput.ReadToEnd();
			sqlite.WaitForExit();
			Assert.True(sqlite.ExitCode == 0, error.Result);
			// Columns are separated by | and rows by \n; two rows of two columns give "0|1\n1|1".
			return printed.Trim();
		}
	}

	/// <summary>
	/// Whether the program still holds a connection open on a database file: the stand-in opens it in WAL mode,
	/// and SQLite removes the file's -wal beside it when its last connection closes.
	/// </summary>
	public static bool InUse(string file)
	{
		return File.Exists(file + "-wal");
	}

	/// <summary>Makes an OpenTime database from src/SqlOT160.sql, as the README does.</summary>
	public static void CreateDb(string file)
	{
		Sqlite(file, File.ReadAllText(Path.Combine(Repository, "src", "SqlOT160.sql")));
	}
	#endregion
}
