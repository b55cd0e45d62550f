/*
 * Holds static helpers used across the program. They turn the current row of an OleDbDataReader
 * into comma-separated SQL literals and column names, read and write per-user registry settings,
 * read and write whole text files, and run sqlcmd. Others build and test OLE DB connection strings
 * from a .mdb path or a .udl file. ConcatRecord and ConcatFieldNames walk the columns in the same
 * order, so their outputs line up column for column. The Jet connection string has the same form
 * as the one Session builds.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Data.OleDb;
using System.Text;
using System.Reflection;
using System.Resources;

namespace LorveVan
{
	public struct TKLib
	{
		/// <summary>
		/// Only whole numbers within int range count, so "1.5", "" and null all return false.
		/// </summary>
		public static bool IsNumeric(string s)
		{
			try
			{
				int.Parse(s);
				return true;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Each non-null column is turned into a literal by the CADO helper for its field type, so
		/// the output follows the current provider's formats.
		/// </summary>
		public static string ConcatRecord(CADO DS, OleDbDataReader dr)
		{
			int 	i;
			string  cond;
			string  s;
			System.Type type;

			cond = "";
			s = "";
			for (i = 0; i < dr.FieldCount; i++)
			{
				if (dr.IsDBNull(i)) {
					s = "NULL";
				}
				else {
					type = dr.GetFieldType(i);

					if (type == typeof(System.DateTime))
					{
						// A value in year 1900 or earlier becomes a time-only literal, and later
						// years keep the full date and time.
						if (dr.GetDateTime(i).Year > 1900)
						{
							s = DS.SQLDateTimeValue(dr.GetDateTime(i));
						}
						else
						{
							s = DS.SQLTimeValue(dr.GetDateTime(i));
						}

					}
					else if (type == typeof(string))
					{
						// An empty string becomes NULL through SQLCharValue.
						s = DS.SQLCharValue(dr.GetString(i));
					}
					else if (type == typeof(System.Int16))
					{
						s = DS.SQLNumValue(dr.GetInt16(i));
					}
					else if (type == typeof(System.Int32))
					{
						s = DS.SQLNumValue(dr.GetInt32(i));
					}
					else if (type == typeof(double))
					{
						s = DS.SQLNumValue(dr.GetDouble(i));
					}
					else if (type == typeof(float))
					{
						s = DS.SQLNumValue(dr.GetFloat(i));
					}
					else if (type == typeof(decimal))
					{
						s = DS.SQLNumValue(dr.GetDecimal(i));
					}
					else if (type == typeof(System.Int64))
					{
						s = DS.SQLNumValue(dr.GetInt64(i));
					}
					else if (type == typeof(Byte))
					{
						s = DS.SQLNumValue(dr.GetByte(i));
					}
					else if (type == typeof(bool))
					{
						// A bool goes through ToString and becomes True or False.
						s = DS.SQLNumValue(dr.GetBoolean(i));
					}
				}

				cond += "," + s;
			}
			// Each value is prefixed with a comma, and trimming drops the leading one; a row with
			// no columns gives an empty string.
			return cond.TrimStart(new char[] {','});
		}

		/// <summary>
		/// bBrackets wraps each name in [ ], the bracket quoting used by Access and SQL Server
		/// syntax.
		/// </summary>
		public static string ConcatFieldNames(OleDbDataReader dr, bool bBrackets) {
			int 	i;
			string  cond;
			string  name1;
			string  name2;

			cond = "";
			name1 = bBrackets	? "[" : "";
			name2 = bBrackets ? "]" : "";

			for (i = 0; i < dr.FieldCount; i++) {
				cond += "," + name1 + dr.GetName(i) + name2;
			}
			return cond.TrimStart(new char[] {','});
		}
		public static void SaveSetting(string AppName, string Section, string Key, string Setting)
		{
			Microsoft.Win32.RegistryKey key;

			// CreateSubKey opens the key or creates it under HKEY_CURRENT_USER, so writing works
			// on first use.
			key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Evlevel\" + AppName + @"\" + Section);
			key.SetValue(Key, Setting);
			key.Close();
		}
		public static string GetSetting(string AppName, string Section, string Key, string Default)
		{
			Microsoft.Win32.RegistryKey key;
			string result;

			key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Evlevel\" + AppName + @"\" + Section);
			// The key is created here too if it is absent. Default is returned for a missing
			// value, and a null Default makes ToString throw.
			result = key.GetValue(Key, Default).ToString();
			key.Close();
			return(result);
		}
		/// <summary>
		/// Trailing backslashes are trimmed and exactly one is added, so dir\\ and dir both give
		/// dir\file. A null or empty dir returns sFile alone.
		/// </summary>
		public static string FullPath(string sDir, string sFile) {
			if (sDir == null) {
				sDir = "";
			}
			if (sDir.Length > 0) {
				sDir = sDir.TrimEnd(new char[] {'\\'});
				sDir += @"\";
			}
			return sDir + sFile;
		}

		public static string GetResString(string ResName)
		{
			Assembly a;
			ResourceManager rm;

			a = System.Reflection.Assembly.GetExecutingAssembly();
			rm = new ResourceManager(a.GetName().Name + ".LorveVan", a);
			return rm.GetString(ResName);
		}
		/// <summary>
		/// File.CreateText replaces any existing file of that name.
		/// </summary>
		public static void SaveTxtFile(string FileName, string FileText)
		{
			StreamWriter sw;

			sw = File.CreateText(FileName);
			sw.Write(FileText);
			sw.Close();
			return;
		}
		public static string ReadTxtFile(string FileName)
		{
			string result;
			StreamReader sr;

			sr = File.OpenText(FileName);
			result = sr.ReadToEnd();
			sr.Close();
			return(result);
		}
		/// <summary>
		/// Runs sqlcmd through the search path with no window. Exit code 0 means success; otherwise
		/// the captured error text is shown and false is returned.
		/// </summary>
		public static bool sqlcmdExecute(string arguments) {
			System.Diagnostics.Process p;

			p = new System.Diagnostics.Process();
			p.StartInfo.FileName = "sqlcmd";
			p.StartInfo.Arguments = arguments;
			p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			p.StartInfo.UseShellExecute = false;
			p.StartInfo.RedirectStandardError = true;
			p.Start();
			// read the error output before waiting, else sqlcmd blocks on a full pipe
			string err = p.StandardError.ReadToEnd();
			p.WaitForExit();
			if (p.ExitCode == 0) {
				return true;
			}
			else {
				MessageBox.Show(err, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return false;
		}
		/// <summary>
		/// Skips lines up to and including the first one that contains the marker, then joins every
		/// later line without separators. IndexOf must be above 0, so the marker cannot start the
		/// line, as in ";Everything after...". A file without the marker gives an empty string.
		/// </summary>
		public static string UdlFileConnectionString(string FileName) {
			StreamReader sr;
			string s;
			bool b;
			string result;

			result = "";
			b = false;
			sr = File.OpenText(FileName);
			while ((s = sr.ReadLine()) != null) {
				if (!b) {
					b = s.IndexOf("Everything after this line is an OLE DB initstring") > 0;
				}
				else {
					result += s;
				}
			}
			sr.Close();
			return result;
		}
		/// <summary>
		/// Only OleDbException is caught and shown; other exceptions reach the caller after the
		/// finally closes the connection.
		/// </summary>
		public static bool CheckConnection(string FileName, string password) {
			OleDbConnection cnn;

			cnn = new OleDbConnection(ConnectionString(FileName, password));
			try {
				cnn.Open();
				return true;
			}
			catch (OleDbException exc) {
				MessageBox.Show(exc.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally {
				cnn.Close();
			}
			return false;
		}
		public static string ConnectionString(string FileName, string password) {
			FileInfo fi;

			fi = new FileInfo(FileName);
			// The extension test is case-sensitive, so only ".mdb" gives a Jet string, and ".MDB"
			// or any other extension is read as a .udl file.
			if (fi.Extension == ".mdb")
			{
				return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FileName + "; Jet OLEDB:Database Password=" + password;
			}
			else
			{
				return UdlFileConnectionString(FileName) + ";Password=" + password;
			}
		}
	} 
} 
