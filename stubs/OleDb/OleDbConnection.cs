// Stand-in for System.Data.OleDb.OleDbConnection: Mono has no OLE DB, and there is no Jet engine and no SQL Server here.
// The SQL goes to SQLite through Mono.Data.Sqlite:
//   Provider=Microsoft.Jet.OLEDB.4.0  the Access database at Data Source is an SQLite file;
//   Provider=SQLOLEDB.1               the server is the folder <SQLSERVER_DATA>/<Data Source> (default $HOME/.sqlserver),
//                                     each of its databases the SQLite file <Initial Catalog>.mdf in it.
// User, passwords and logins are not checked.
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		private const string Jet = "Microsoft.Jet.OLEDB.4.0";
		private const string SqlServer = "SQLOLEDB.1";

		private string mConnectionString;
		private DbConnectionStringBuilder mSettings;
		internal SqliteConnection mConnection;

		public OleDbConnection(string connectionString)
		{
			this.ConnectionString = connectionString;
		}

		public string ConnectionString
		{
			get
			{
				return this.mConnectionString;
			}
			set
			{
				this.mSettings = new DbConnectionStringBuilder();
				this.mSettings.ConnectionString = value;
				this.mConnectionString = value;
			}
		}

		public string Provider
		{
			get
			{
				return this.Setting("Provider");
			}
		}

		public string DataSource
		{
			get
			{
				return this.Setting("Data Source");
			}
		}

		public string Database
		{
			get
			{
				return this.Setting("Initial Catalog");
			}
		}

		public void Open()
		{
			string file;

			if (this.Provider == Jet)
			{
				file = this.DataSource.Replace('\\', Path.DirectorySeparatorChar);
				if (!File.Exists(file))
				{
					throw new OleDbException("Could not find file '" + this.DataSource + "'.", 0);
				}
			}
			else if (this.Provider == SqlServer)
			{
				file = this.ServerDatabaseFile();
			}
			else
			{
				throw new OleDbException("The '" + this.Provider + "' provider is not registered on the local machine.", 0);
			}
			// WAL: one connection may write while others still read, as Jet and SQL Server allow
			this.mConnection = new SqliteConnection("Data Source=" + file + ";Journal Mode=WAL");
			this.mConnection.Open();
		}

		public void Close()
		{
			if (this.mConnection != null)
			{
				this.mConnection.Close();
				this.mConnection = null;
			}
		}

		public OleDbCommand CreateCommand()
		{
			return new OleDbCommand("", this);
		}

		public OleDbTransaction BeginTransaction()
		{
			return new OleDbTransaction(this.mConnection.BeginTransaction());
		}

		private string Setting(string key)
		{
			object value;

			return this.mSettings.TryGetValue(key, out value) ? (string) value : "";
		}

		#region Server: the database file of SQLOLEDB's server and catalog
		private string ServerDatabaseFile()
		{
			string root = Environment.GetEnvironmentVariable("SQLSERVER_DATA");
			if (string.IsNullOrEmpty(root))
			{
				root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".sqlserver");
			}
			string server = Directory.Exists(root) ? FindIgnoringCase(Directory.GetDirectories(root), this.DataSource) : null;
			if (server == null)
			{
				throw new OleDbException("[DBNETLIB][ConnectionOpen (Connect()).]SQL Server does not exist or access denied.", 17);
			}
			string file = FindIgnoringCase(Directory.GetFiles(server), this.Database + ".mdf");
			if (file == null)
			{
				throw new OleDbException("Cannot open database \"" + this.Database + "\" requested by the login. The login failed.", 4060);
			}
			return file;
		}

		private static string FindIgnoringCase(string[] paths, string name)
		{
			foreach (string path in paths)
			{
				if (string.Compare(Path.GetFileName(path), name, true) == 0)
				{
					return path;
				}
			}
			return null;
		}
		#endregion

		#region Translate: the provider's SQL as SQLite's, null for a statement that SQLite can't run and that changes nothing here
		internal string Translate(string sql)
		{
			// SQLite enforces no foreign key here, and can neither drop nor add a constraint
			if (Regex.IsMatch(sql, @"^\s*ALTER\s+TABLE\s+\S+\s+(ADD|DROP)\s+CONSTRAINT\s", RegexOptions.IgnoreCase))
			{
				return null;
			}
			if (this.Provider == Jet)
			{
				// CDATE('text') reads its text in the current culture; a time alone lies on Access's day 1899-12-30
				return Regex.Replace(sql, @"CDATE\('([^']*)'\)", delegate(Match m)
				{
					DateTime value = DateTime.Parse(m.Groups[1].Value, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault);
					return DateLiteral(value.Date == DateTime.MinValue ? new DateTime(1899, 12, 30) + value.TimeOfDay : value);
				}, RegexOptions.IgnoreCase);
			}
			// SQL Server: 'dd/MM/yyyy', 'dd/MM/yyyy <long time>' and 'HH:mm:ss' (on SQL Server's day 1900-01-01)
			sql = sql.Replace("'+CHAR(39)+'", "''");
			return Regex.Replace(sql, @"'(?:[^']|'')*'", delegate(Match m)
			{
				Match date = Regex.Match(m.Value, @"^'(\d\d)/(\d\d)/(\d{4})(?: (.+))?'$");
				if (date.Success)
				{
					DateTime value = new DateTime(int.Parse(date.Groups[3].Value), int.Parse(date.Groups[2].Value), int.Parse(date.Groups[1].Value));
					if (date.Groups[4].Success)
					{
						value += DateTime.Parse(date.Groups[4].Value, CultureInfo.CurrentCulture).TimeOfDay;
					}
					return DateLiteral(value);
				}
				if (Regex.IsMatch(m.Value, @"^'\d\d:\d\d:\d\d'$"))
				{
					return DateLiteral(new DateTime(1900, 1, 1) + TimeSpan.Parse(m.Value.Trim('\'')));
				}
				return m.Value;
			});
		}

		private static string DateLiteral(DateTime value)
		{
			return "'" + value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
		}
		#endregion
	}
}
