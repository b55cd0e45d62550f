/*
 * Creates the OpenTime database on a SQL Server named by the user and writes an OLE DB data link
 * file for it, as one page of the wizard built on ViewGeneral. The constructor fills server and
 * user from saved settings. On OK, CreateDb first calls CheckConnection, which opens a connection
 * to the OpenTime catalog and lets creation go ahead only for one specific failure. It then writes
 * two script resources to temporary files and runs them in order through sqlcmd with the entered
 * credentials, the second inside OpenTime. After both succeed the .udl file is saved and
 * FinishClick ends the page, while edits to the text boxes clear markers left by a failed check.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;

namespace LorveVan
{
	/// <summary>
	/// Beschreibung für ViewCreateDb.
	/// </summary>
	public class ViewCreateDb : LorveVan.ViewGeneral
	{
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.Label lblPwd;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.TextBox txtPwd;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Used only for its language in Localize.
		/// </summary>
		private Session se;
		/// <summary>
		/// Localized texts filled by Localize: markers for server and login errors, and the
		/// messages for success and for an existing database.
		/// </summary>
		private string mErrServerText;
		private string mErrLoginText;
		private string mMsgDbExistText;
		private string mMsgText;

		public ViewCreateDb(Session Session)
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();

			se = Session;
			Localize();
			// Runs after Localize; its assignments to the text boxes raise TextChanged, which only
			// clears error markers.
			InitDbSettings();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblServer = new System.Windows.Forms.Label();
			this.lblUser = new System.Windows.Forms.Label();
			this.lblPwd = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.txtPwd = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnBack
			// 
			this.btnBack.Name = "btnBack";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnOK
			// 
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnClose
			// 
			this.btnClose.Name = "btnClose";
			// 
			// lblDescription
			// 
			this.lblDescription.Name = "lblDescription";
			// 
			// lblCaption
			// 
			this.lblCaption.Name = "lblCaption";
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(68, 140);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(80, 20);
			this.lblServer.TabIndex = 5;
			this.lblServer.Text = "lblServer";
			this.lblServer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(68, 168);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(80, 20);
			this.lblUser.TabIndex = 10;
			this.lblUser.Text = "lblUser";
			this.lblUser.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblPwd
			// 
			this.lblPwd.Location = new System.Drawing.Point(68, 196);
			this.lblPwd.Name = "lblPwd";
			this.lblPwd.Size = new System.Drawing.Size(80, 20);
			this.lblPwd.TabIndex = 9;
			this.lblPwd.Text = "lblPwd";
			this.lblPwd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtServer
			// 
			this.txtServer.AutoSize = false;
			this.txtServer.Location = new System.Drawing.Point(148, 140);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(140, 21);
			this.txtServer.TabIndex = 8;
			this.txtServer.Text = "";
			this.txtServer.TextChanged += new System.EventHandler(this.txtServer_TextChanged);
			// 
			// txtUser
			// 
			this.txtUser.AutoSize = false;
			this.txtUser.Location = new System.Drawing.Point(148, 168);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(140, 21);
			this.txtUser.TabIndex = 6;
			this.txtUser.Text = "";
			this.txtUser.TextChanged += new System.EventHandler(this.txtUser_TextChanged);
			// 
			// txtPwd
			// 
			this.txtPwd.AutoSize = false;
			this.txtPwd.Location = new System.Drawing.Point(148, 196);
			this.txtPwd.Name = "txtPwd";
			this.txtPwd.PasswordChar = '*';
			this.txtPwd.Size = new System.Drawing.Size(140, 21);
			this.txtPwd.TabIndex = 5;
			this.txtPwd.Text = "";
			this.txtPwd.TextChanged += new System.EventHandler(this.txtUser_TextChanged);
			// 
			// ViewCreateDb
			// 
			this.Controls.Add(this.txtPwd);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.txtServer);
			this.Controls.Add(this.lblPwd);
			this.Controls.Add(this.lblUser);
			this.Controls.Add(this.lblServer);
			this.Name = "ViewCreateDb";
			this.Controls.SetChildIndex(this.lblServer, 0);
			this.Controls.SetChildIndex(this.lblUser, 0);
			this.Controls.SetChildIndex(this.lblPwd, 0);
			this.Controls.SetChildIndex(this.txtServer, 0);
			this.Controls.SetChildIndex(this.txtUser, 0);
			this.Controls.SetChildIndex(this.txtPwd, 0);
			this.Controls.SetChildIndex(this.lblCaption, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.ResumeLayout(false);

		}
		#endregion

		private void Localize()
		{
			Language l = se.Language;			
			if (l == Language.English)
			{
				lblCaption.Text = "Setup Server Database";
				lblDescription.Text = "The OpenTime database will be set up on a server DBMS and the data link file 'OpenTime.udl' will be created.";
				lblServer.Text = "Server:";
				lblUser.Text = "User name:";
				lblPwd.Text = "Password:";
				btnBack.Text = "< Back";
				btnOK.Text = "Execute";
				mErrServerText = "Server not found";
				mErrLoginText = "Login error";
				mMsgText = "The database 'OpenTime' is set up successfully.";
				mMsgDbExistText = "The database 'OpenTime' already exists on the server.";
			}
			else
			{
				lblCaption.Text = "Serverdatenbank erstellen";
				lblDescription.Text = "Die OpenTime-Datenbank wird auf einem SQL-Server erstellt und die die Verbindungsdatei 'OpenTime.udl' erzeugt.";
				lblServer.Text = "Server:";
				lblUser.Text = "Benutzer:";
				lblPwd.Text = "Kennwort:";
				btnBack.Text = "< Zurück";
				btnOK.Text = "Ausführen";
				btnClose.Text = "Abbrechen";
				mErrServerText = "Server nicht gefunden";
				mErrLoginText = "Fehler bei der Anmeldung";
				mMsgText = "Die Datenbank 'OpenTime' wurde erfolgreich erstellt.";
				mMsgDbExistText = "Die Datenbank 'OpenTime' existiert bereits auf dem Server!";
			}
		}

		/// <summary>
		/// Legt die Datenbank im Server an.
		/// </summary>
		private bool CreateDb()
		{
			bool r = false;
			string desc;
			// Both scripts go to the temp folder under fixed names and are removed in the finally
			// block even if a sqlcmd run throws.
			string sPath = Path.Combine(Path.GetTempPath(), "CreateDatabase.sql");
		    string sqlPath = Path.Combine(Path.GetTempPath(), "SqlOT160.sql");   
			
			this.Cursor = Cursors.WaitCursor;
			// A false result means the reason was already shown inside CheckConnection, so nothing
			// more is reported here.
			if (CheckConnection())
			{
				TKLib.SaveTxtFile(sPath, TKLib.GetResString("CreateDatabase"));
				TKLib.SaveTxtFile(sqlPath, TKLib.GetResString("SqlOT160"));
				// Shared login arguments, each quoted by QuoteArg, e.g. server MY SRV becomes -S
				// "MY SRV".
				desc = "-S " + QuoteArg(txtServer.Text) + " -U " + QuoteArg(txtUser.Text) + " -P " + QuoteArg(txtPwd.Text);
				try
				{
					// The && short-circuits, so the second script runs only after the first
					// succeeds; it runs with -d OpenTime, so that database must exist by then.
					if (TKLib.sqlcmdExecute(desc + " -i \"" + sPath + "\"") && TKLib.sqlcmdExecute( desc + " -d OpenTime -i \"" + sqlPath + "\""))
					{
						// The .udl file is written only after both scripts succeeded.
						this.SaveUdlFile();
						MessageBox.Show(mMsgText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
						r = true;
					}
				}
				finally
				{
					File.Delete(sPath);
					File.Delete(sqlPath);
				}
			}
			this.Cursor = Cursors.Default;
			return r;
		}

		/// <summary>
		/// Setzt einen Kommandozeilenparameter in Anführungszeichen.
		/// </summary>
		private static string QuoteArg(string s)
		{
			// Wraps s in double quotes and escapes inner quotes with a backslash; null gives an
			// empty quoted argument.
			return "\"" + (s == null ? "" : s.Replace("\"", "\\\"")) + "\"";
		}

		/// <summary>
		/// Returns true only when opening the OpenTime catalog fails with exactly one error whose
		/// native number is 4060; any other failure is shown, marks a text box and returns false.
		/// </summary>
		private bool CheckConnection()
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString());
			try
			{
				myConnection.Open();
			}
			catch (OleDbException e)
			{
				// This is the one failure that lets creation proceed.
				if (e.Errors.Count == 1 && e.Errors[0].NativeError == 4060)
				{
					return true;
				}
				MessageBox.Show(e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				switch (e.ErrorCode)
				{
					// The first error code marks the server box; for the second, native error
					// 18456 marks the password box and anything else the user box. Other codes
					// show the message without a marker.
					case -2147467259:
						errProvider.SetError(txtServer, mErrServerText);
						break;
					case -2147217843:
						if (e.Errors.Count == 1 &&  e.Errors[0].NativeError == 18456)
							errProvider.SetError(txtPwd, mErrLoginText);
						else
							errProvider.SetError(txtUser, mErrLoginText);
						break;
				}
				return false;
			}
			finally
			{
				// The finally block runs on every path, including the early returns, so server and
				// user are remembered even after a failed attempt; the password is never stored.
				TKLib.SaveSetting(Application.ProductName, "Database", "Server", txtServer.Text);
				TKLib.SaveSetting(Application.ProductName, "Database", "User", txtUser.Text);
			}
			// Reaching here means the connection opened, so an OpenTime database already exists
			// and creation is refused.
			myConnection.Close();
			MessageBox.Show(mMsgDbExistText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		private string ConnectionString()
		{
			// Targets the OpenTime catalog, so a successful open means that database exists; the
			// box values are inserted exactly as typed.
			return "Provider=SQLOLEDB.1;Persist Security Info=False;Initial Catalog=OpenTime;User ID="+txtUser.Text+";Pwd="+txtPwd.Text+";Data Source="+txtServer.Text;
		}
		
		private void InitDbSettings()
		{
			// Falls back to this machine's name and to sa when no setting was saved.
			txtServer.Text = TKLib.GetSetting(Application.ProductName, "Database", "Server", SystemInformation.ComputerName);
			txtUser.Text = TKLib.GetSetting(Application.ProductName, "Database", "User", "sa");
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Clear();
			if (this.CreateDb())
			{
				FinishClick();
			}
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			Clear();
			BackClick();
		}

		private void Clear()
		{
			errProvider.SetError(txtServer, "");
			errProvider.SetError(txtUser, "");
			errProvider.SetError(txtPwd, "");
		}

		private void txtServer_TextChanged(object sender, System.EventArgs e)
		{
			// A server change clears all three markers.
			this.Clear();
		}

		/// <summary>
		/// Also wired to txtPwd's TextChanged, so an edit to either credential clears the user and
		/// password markers but leaves the server marker.
		/// </summary>
		private void txtUser_TextChanged(object sender, System.EventArgs e)
		{
			errProvider.SetError(txtUser, "");
			errProvider.SetError(txtPwd, "");
		}

		private void SaveUdlFile()
		{
			string val;
			// The password is not written into the link string; only server, user and catalog are
			// stored, with Persist Security Info=False.
			val = "[oledb]" + "\r\n" +
							 "; Everything after this line is an OLE DB initstring" + "\r\n" +
							 "Provider=SQLOLEDB.1;" + 
							"Persist Security Info=False;" + 
							"User ID=" + txtUser.Text + ";"
			    + "Initial Catalog=OpenTime;" + 
							"Data Source=" + txtServer.Text;

			System.Text.Encoding e = System.Text.Encoding.Unicode;
			byte[] uniBytes = e.GetBytes(val);

			// Overwrites any existing OpenTime.udl in the application's startup folder.
			FileStream fs = File.Create(Application.StartupPath + "\\OpenTime.udl");
			// 255 then 254 is the UTF-16 little-endian byte order mark, matching Encoding.Unicode
			// used for the content that follows.
			fs.WriteByte(255);
			fs.WriteByte(254);
			for (int i = 0 ; i < uniBytes.Length ; i++)
			{
				fs.WriteByte(uniBytes[i]);
			}
			fs.Close();
		}
	}
}
