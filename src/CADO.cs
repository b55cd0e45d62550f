/*
 * Wraps one OLE DB connection string and builds and runs SQL text against it for the rest of the
 * program. Most calls open the shared Connection, run one command, close it in a finally block and
 * write the saved connection string back. OpenResultset instead opens a new connection for each
 * reader, which closes with the reader. OpenConnection only picks the SQL dialect, so SQL's static
 * fields stay null until it runs. The SQL...Value helpers turn .NET values into literal text for
 * the current provider, and callers splice that text into statements.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Globalization;

namespace LorveVan {
	public class CADO
	{
		/// <summary>
		/// Shared by Execute, FetchValue, FetchCol, ExecuteScalar and the transaction overload; its
		/// Provider string also picks the literal formats below.
		/// </summary>
		public OleDbConnection Connection;

		public CADO(string sConnect) {
			Connection = new OleDbConnection(sConnect);
		}
		/// <summary>
		/// Does not open Connection: it sets the SQL fields to the Oracle dialect for provider
		/// MSDAORA.1 and to the bracketed dialect for any other provider, then returns true.
		/// </summary>
		public bool OpenConnection() {
			if (Connection.Provider == "MSDAORA.1")
			{
				// Oracle
				SQL.Init(true);
			}
			else
			{
				// MS Access, SQL Server
				SQL.Init(false);
			}
			return(true); 
		}

		public bool OpenResultset(string sSQL, out OleDbDataReader dr) {

			// Each reader gets its own connection, so several readers can stay open at once, as in
			// RepairDbPrjKosten, without tying up the shared Connection.
			OleDbConnection Conn = new OleDbConnection(Connection.ConnectionString);
			Conn.Open();

			OleDbCommand cmd = Conn.CreateCommand();
			cmd.CommandText = sSQL;
			// closing the reader closes its connection
			dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
			return(true);
		}
		public bool Execute(string sSQL) {
			// Opening can drop the password from ConnectionString when Persist Security Info is
			// false; writing the saved text back keeps the next Open working.
			string s = Connection.ConnectionString;
			Connection.Open();
			OleDbCommand cmd = new OleDbCommand(sSQL, Connection);
			// A failing statement throws to the caller after the finally closes the connection, so
			// a returned value is always true.
			try {
				cmd.ExecuteNonQuery();
			}
			finally {
				Connection.Close();
				Connection.ConnectionString = s;
			}
			return(true);
		}
		/// <summary>
		/// With HideMsg true, any error from the statement is swallowed and true is returned. With
		/// HideMsg false, it runs Execute(sSQL), and errors propagate from there.
		/// </summary>
		public bool Execute(string sSQL, bool HideMsg) {
			// Use this function only, when parameter HideMsg is true!
			if (HideMsg) {
				Connection.Open();
				OleDbCommand cmd = new OleDbCommand(sSQL, Connection);
				try {
					cmd.ExecuteNonQuery();
				}
				catch {
				}
				finally {
					Connection.Close();
				}
				return(true);
			}
			return Execute(sSQL);
		}
		/// <summary>
		/// Uses Connection as it is, so the caller must already have opened it and begun
		/// transaction on it.
		/// </summary>
		public bool Execute(string sSQL, OleDbTransaction transaction) {
			OleDbCommand cmd = new OleDbCommand(sSQL, Connection, transaction);
			cmd.ExecuteNonQuery();
			return(true);
		}
		/// <summary>
		/// Neither opens nor closes Connection, so it needs a connection the caller has already
		/// opened.
		/// </summary>
		public object ExecuteScalar(string sSQL) {
			OleDbCommand cmd = new OleDbCommand(sSQL, Connection);
			return(cmd.ExecuteScalar());
		}
		public object FetchValue(string sSQL) {
			object obj;
			string s = Connection.ConnectionString;
			Connection.Open();
			OleDbCommand cmd = new OleDbCommand(sSQL, Connection);
			try {
				obj = cmd.ExecuteScalar();
			}
			finally {
				Connection.Close();
				Connection.ConnectionString = s;
			}
			return(obj);
		}
		/// <summary>
		/// Copies the first column of each row as text, and a DBNull cell becomes an empty string.
		/// No rows gives an empty array and false.
		/// </summary>
		public bool FetchCol(string sSQL, out string[] sValues) {
			string s;
			OleDbDataAdapter adapter = new OleDbDataAdapter();
			s = Connection.ConnectionString;
			Connection.Open();
			OleDbCommand cmd = new OleDbCommand(sSQL, Connection);
			adapter.SelectCommand = cmd;
			DataSet dataset = new DataSet();			
			try {
				adapter.Fill(dataset);
			}
			finally {
				Connection.Close();
				Connection.ConnectionString = s;
			}
			if (dataset.Tables[0].Rows.Count > 0)
			{
				sValues = new string[dataset.Tables[0].Rows.Count];
				for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
				{
					sValues[i] = dataset.Tables[0].Rows[i].ItemArray[0].ToString();
				}
				return true;
			}
			else
			{
				sValues = new string[0];
				return false;
			}
		}
		/// <summary>
		/// Access uses the current culture's short date pattern, Oracle a fixed dd.MM.yyyy with a
		/// matching TO_DATE mask, and other providers a quoted day-first dd/MM/yyyy string.
		/// </summary>
		public string SQLDateValue(DateTime dDate) {
			if (Connection.Provider == "Microsoft.Jet.OLEDB.4.0") {
				// MS Access
				return "CDATE('" + dDate.ToString("d") + "')";
			}
			else if (Connection.Provider == "MSDAORA.1") {
				// Oracle
				return "TO_DATE('" + dDate.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) + "', 'DD.MM.YYYY')";
			}
			else {
				// SQL Server
				return "'" + string.Format("{0:dd}/{0:MM}/{0:yyyy}", dDate) + "'";
			}
		}
		public string SQLDateTimeValue(DateTime dDate) {
			if (Connection.Provider == "Microsoft.Jet.OLEDB.4.0") {
				// MS Access
				return "CDATE('" + dDate.ToString("G") + "')";
			}
			else if (Connection.Provider == "MSDAORA.1") {
				// Oracle
				return "TO_DATE('" + dDate.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "', 'DD.MM.YYYY HH24:MI:SS')";
			}
			else {
				// SQL Server
				return "'" + string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:T}", dDate) + "'";
			}
		}
		public string SQLTimeValue(DateTime dDate) {
			if (Connection.Provider == "Microsoft.Jet.OLEDB.4.0") {
				// MS Access
				return "CDATE('" + dDate.ToString("HH:mm:ss") + "')";
			}
			else if (Connection.Provider == "MSDAORA.1") {
				// Oracle
				return "TO_DATE('" + dDate.ToString("HH:mm:ss") + "', 'HH24:MI:SS')";
			}
			else {
				// SQL Server
				return "'" + dDate.ToString("HH:mm:ss") + "'";
			}
		}
		/// <summary>
		/// A value formatted with a decimal comma becomes SQL syntax, so 12,5 is written as 12.5,
		/// and null becomes NULL.
		/// </summary>
		public string SQLNumValue(object Value) {
			if (Value == null) {
				return("NULL");
			}
			return(Value.ToString().Replace(',', '.'));
		}
		/// <summary>
		/// Zero maps to NULL, so this helper cannot write a literal 0.
		/// </summary>
		public string SQLNumNullValue(double Value) {
			if (Value == 0) {
				return("NULL");
			}
			return(Value.ToString().Replace(',', '.'));
		}
		/// <summary>
		/// Null and empty text both become NULL. Quotes are doubled for Jet and Oracle, and for
		/// other providers "it's" becomes 'it'+CHAR(39)+'s'.
		/// </summary>
		public string SQLCharValue(object s) {
			string sq;

			if (s == null || s.ToString().Length == 0) {
				return("NULL");
			}
			else {
				if (Connection.Provider == "Microsoft.Jet.OLEDB.4.0" || Connection.Provider == "MSDAORA.1") {
					sq = "''";
				}
				else {
					// MS SQL Server
					sq = "'+CHAR(39)+'";
				}
				return("'" + s.ToString().Replace("'", sq) + "'");
			}
		}
		/// <summary>
		/// DBNull gives an empty string. Any other value is cast to string, so a non-string throws
		/// InvalidCastException and null throws NullReferenceException.
		/// </summary>
		public static string CString(object oValue) {
			if (oValue.GetType() == typeof(System.DBNull)) {
				return("");
			}
			return((string) oValue);
		}
	}
}
