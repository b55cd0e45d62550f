/*
 * Holds the database state for one run: the CADO instance, the engine kind, the offline path, an
 * optional prompted password and the language stored in the database. Initialize builds the
 * connection string and creates DS, then reads the engine and offline path, and then queries the
 * language. It returns false with the exception text only when that last query fails. Settings
 * come from the INI file in the startup folder when it exists and otherwise from the config
 * section, and each reader method repeats that check. DatabasePassword has to be set before
 * Initialize to take effect.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Resources;

namespace LorveVan {
	public class Session
	{
		public CADO DS;
		private DBMS mDbEngine;
		private string mDbPassword;
		private string mDbOfflinePath;
		private Language mLanguage;

		public bool Initialize(out string ErrorDescription)
		{
			// ConnectionString reads the settings itself, because mDbEngine is only set by
			// ReadProfileSettings afterwards.
			DS = new CADO(ConnectionString());
			ReadProfileSettings();
			try
			{
				// Only this step is guarded, so an exception while building the connection string
				// or reading the settings leaves Initialize uncaught.
				ReadLanguage();
			}
			catch (Exception exc)
			{
				ErrorDescription = exc.Message;
				return(false);
			}
			ErrorDescription = "";
			return(true);
		}

		/// <summary>
		/// Engine "access" in any case gives a Jet string for the .mdb file in Dir, which is the
		/// startup folder when the INI has no Dir. Any other engine uses the text after the marker
		/// line of the .udl file in the startup folder, with the password appended.
		/// </summary>
		private string ConnectionString() {
			NameValueCollection cnn;

			if (File.Exists(Application.StartupPath + @"\OpenTime.ini"))
			{
				cnn = new NameValueCollection();
				cnn.Add("Engine", GetProfileSetting("Database", "Engine"));
				cnn.Add("Password", GetProfileSetting("Database", "Password"));
				// The INI password is stored in Encrypt's three-digit form and is decoded here,
				// while a config-file password is used as given.
				if (cnn["Password"] != null) {
					cnn["Password"] = Decrypt(cnn["Password"]);
				}
				cnn.Add("Dir", GetProfileSetting("Database", "Dir"));
				if (cnn["Dir"] == null) {
					cnn["Dir"] = Application.StartupPath;
				}
			}
			else
			{
				cnn = GetProfileSettings("Database");
			}
			// Use also password entered on prompt
			if (mDbPassword != null) {
				cnn["Password"] = mDbPassword;
			}
			// Connection string
			if (cnn["Engine"] == null) {
				// An empty string here keeps ToLower below from failing on a missing Engine.
				cnn["Engine"] = "";
			}
			if (cnn["Engine"].ToLower() == "access")
			{
				return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + TKLib.FullPath(cnn["Dir"], "OpenTime.mdb") + "; Jet OLEDB:Database Password=" + cnn["Password"];
			}
			else
			{
				return TKLib.UdlFileConnectionString(Application.StartupPath + @"\OpenTime.udl") + ";Password=" + cnn["Password"];
			}
		}

		/// <summary>
		/// Reverses Encrypt by XORing each three-digit group with the running key. The next key is
		/// the recovered byte XOR the character count (sValue.Length / 3), the same value Encrypt
		/// used. A length that is not a multiple of three makes Substring throw.
		/// </summary>
		internal string Decrypt(string sValue) {
			byte bKey;
			byte bCrypted;
			string sResult;
			int i;
			ASCIIEncoding asciiEncoding;
			byte [] 	byteArr;

			bKey = 1;
			sResult = "";
			// Instantiate an ASCII encoding object.
			asciiEncoding = new ASCIIEncoding();
			for (i = 0; i < sValue.Length; i = i + 3) {
				bCrypted = byte.Parse(sValue.Substring(i, 3));
				byteArr = new byte[1] { (byte) (bCrypted ^ bKey) };
				sResult = sResult + asciiEncoding.GetString(byteArr);
				bKey = (byte) (bCrypted ^ bKey ^ (sValue.Length / 3));
			}
			return sResult;
		}
		/// <summary>
		/// Writes each ASCII character as three decimal digits: its byte XOR a key that starts at 1
		/// and then becomes the previous plain byte XOR the string length. For example, a lone "A"
		/// (65) gives 65 XOR 1 = 64, written as 064.
		/// </summary>
		public static string Encrypt(string sValue) {
			byte 	bKey;
			string 	sResult;
			byte 	bCrypted;
			byte [] byteArr = new byte[] {};
			string	sDigits;
			int 	i;
			ASCIIEncoding asciiEncoding;

			bKey = 1;
			sResult = "";
			// Instantiate an ASCII encoding object.
			asciiEncoding = new ASCIIEncoding();
			for (i = 0; i < sValue.Length; i++) {
				// Compile byte array containing ASCII characters.
				byteArr = asciiEncoding.GetBytes(sValue.Substring(i, 1));
				// Calculate check value.
				bCrypted = byteArr[0];
				bCrypted ^= bKey;
				// Build new crypted string.
				sDigits = "00" + bCrypted.ToString();
				sResult += sDigits.Substring(sDigits.Length - 3, 3);
				bKey = (byte) (byteArr[0] ^ sValue.Length);
			}
			return sResult;
		}

		/// <summary>
		/// A config section that does not exist makes sections null, and the indexer then throws.
		/// </summary>
		public string GetProfileSetting(string section, string key) {
			IniFile ini;
			string filePath;
			NameValueCollection sections;

			if (File.Exists(Application.StartupPath + @"\OpenTime.ini"))
			{
				filePath = Application.StartupPath + @"\OpenTime.ini";
				ini = new IniFile(filePath);
				return(ini.GetValue(section, key));
			}
			else
			{
				sections = (NameValueCollection) ConfigurationSettings.GetConfig(section);
				return(sections[key]);
			}
		}
		/// <summary>
		/// Always writes to the INI path, even when the settings were read from the config file,
		/// and returns IniFile.WriteValue's result.
		/// </summary>
		public bool WriteProfileSetting(string section, string key, string text) {
			string filePath;
			IniFile  ini;

			filePath = Application.StartupPath + @"\OpenTime.ini";
			ini = new IniFile(filePath);
			if (ini.WriteValue(section, key, text)) {
				return(true);
			}
			return(false);
		}

		/// <summary>
		/// A missing or unknown Engine falls back to MSSQL.
		/// </summary>
		private void ReadProfileSettings()
		{
			NameValueCollection cnn;
			string sEngine;

			cnn = GetProfileSettings("Database");
			sEngine = cnn["Engine"];
			if (sEngine != null)
			{
				sEngine = sEngine.ToLower();
			}
			else
			{
				sEngine = "";
			}
			if (sEngine == "access")
			{
				mDbEngine = DBMS.Access;
			}
			else if (sEngine.ToLower() == "oracle")
			{
				mDbEngine = DBMS.Oracle;
			}
			else
			{
				mDbEngine = DBMS.MSSQL;
			}
			mDbOfflinePath = cnn["OfflinePath"];
		}

		/// <summary>
		/// From the INI only Engine and OfflinePath are read, and only for section Database, so any
		/// other section gives an empty collection.
		/// </summary>
		private NameValueCollection GetProfileSettings(string section) {
			IniFile ini;
			NameValueCollection nvc;

			if (File.Exists(Application.StartupPath + @"\OpenTime.ini"))
			{
				// Read from INI file
				ini = new IniFile(Application.StartupPath + @"\OpenTime.ini");
				nvc = new NameValueCollection();
				if (section == "Database") {
					nvc.Add("Engine", ini.GetValue(section, "Engine"));
					nvc.Add("OfflinePath", ini.GetValue(section, "OfflinePath"));
				}
			}
			else
			{
				// Read from config file
				nvc = (NameValueCollection) ConfigurationSettings.GetConfig(section);
			}
			return nvc;
		}
		public string DatabasePassword {
			get {
				return(mDbPassword);
			}
			set {
				mDbPassword = value;
			}
		}
		public DBMS DatabaseEngine {
			get {
				return(mDbEngine);
			}
		}
		/// <summary>
		/// Null when no offline path is configured, which RepairDb checks before restoring project
		/// items.
		/// </summary>
		public string DatabaseOfflinePath() {
			return(mDbOfflinePath);
		}
		public void ReadLanguage() {
			string SQL;

			SQL = "SELECT Sprache FROM Mitarbeiter WHERE ID = 1";
			// The result is unboxed as short, so a column of another type, DBNull or a missing row
			// throws, and Initialize catches that.
			mLanguage = (Language) (short) DS.FetchValue(SQL);
		}

		public Language Language {
			get {
				return(mLanguage);
			}
		}
	}
}
