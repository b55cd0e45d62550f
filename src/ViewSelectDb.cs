/*
 * Lets the user point the program at either an Access database file or the data link file
 * OpenTime.udl in the startup folder, test the connection with a password, and store the choice in
 * the profile settings. RefreshView preselects an option from the session's current engine and
 * fills in the .mdb path. Clicking an option runs EnableTools, which locks or unlocks the path
 * box. OK runs SelectDb, and only when that reports a change does the view clear itself and call
 * FinishClick; Back clears and calls BackClick.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace LorveVan
{
	/// <summary>
	/// Zusammenfassung für ViewSelectDb.
	/// </summary>
	public class ViewSelectDb : LorveVan.ViewGeneral
	{
		private System.Windows.Forms.RadioButton rdbAccess;
		private System.Windows.Forms.RadioButton rdbUdl;
		private System.Windows.Forms.OpenFileDialog ofdOpenFile;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button btnSelectFile;
		/// <summary>
		/// Session from the constructor; read for language and engine, and written through
		/// WriteProfileSetting.
		/// </summary>
		private Session se;
		#region Designer
		/// <summary> 
		/// Erforderliche Designervariable
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Disabled, multiline display of the connection string read from OpenTime.udl when the
		/// data link option is clicked; nothing reads it back.
		/// </summary>
		private System.Windows.Forms.TextBox txtUdl;
		#region Component Designer generated code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnSelectFile = new System.Windows.Forms.Button();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.rdbUdl = new System.Windows.Forms.RadioButton();
			this.rdbAccess = new System.Windows.Forms.RadioButton();
			this.ofdOpenFile = new System.Windows.Forms.OpenFileDialog();
			this.txtUdl = new System.Windows.Forms.TextBox();
			this.gboDb.SuspendLayout();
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
			// lblDb
			// 
			this.lblDb.Name = "lblDb";
			// 
			// gboDb
			// 
			this.gboDb.Name = "gboDb";
			// 
			// btnSelectFile
			// 
			this.btnSelectFile.BackColor = System.Drawing.SystemColors.Control;
			this.btnSelectFile.Location = new System.Drawing.Point(384, 176);
			this.btnSelectFile.Name = "btnSelectFile";
			this.btnSelectFile.Size = new System.Drawing.Size(22, 22);
			this.btnSelectFile.TabIndex = 14;
			this.btnSelectFile.Text = "...";
			this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
			// 
			// txtFile
			// 
			this.txtFile.AutoSize = false;
			this.txtFile.BackColor = System.Drawing.Color.White;
			this.txtFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtFile.Location = new System.Drawing.Point(24, 176);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(357, 22);
			this.txtFile.TabIndex = 13;
			this.txtFile.Text = "";
			// 
			// rdbUdl
			// 
			this.rdbUdl.Location = new System.Drawing.Point(24, 208);
			this.rdbUdl.Name = "rdbUdl";
			this.rdbUdl.Size = new System.Drawing.Size(300, 24);
			this.rdbUdl.TabIndex = 12;
			this.rdbUdl.Text = "rdbUdl";
			this.rdbUdl.Click += new System.EventHandler(this.rdbUdl_Click);
			// 
			// rdbAccess
			// 
			this.rdbAccess.Location = new System.Drawing.Point(24, 148);
			this.rdbAccess.Name = "rdbAccess";
			this.rdbAccess.Size = new System.Drawing.Size(184, 24);
			this.rdbAccess.TabIndex = 11;
			this.rdbAccess.Text = "rdbAccess";
			this.rdbAccess.Click += new System.EventHandler(this.rdbAccess_Click);
			// 
			// txtUdl
			// 
			this.txtUdl.Enabled = false;
			this.txtUdl.Location = new System.Drawing.Point(24, 236);
			this.txtUdl.Multiline = true;
			this.txtUdl.Name = "txtUdl";
			this.txtUdl.Size = new System.Drawing.Size(384, 36);
			this.txtUdl.TabIndex = 15;
			this.txtUdl.Text = "";
			// 
			// ViewSelectDb
			// 
			this.Controls.Add(this.txtUdl);
			this.Controls.Add(this.btnSelectFile);
			this.Controls.Add(this.txtFile);
			this.Controls.Add(this.rdbUdl);
			this.Controls.Add(this.rdbAccess);
			this.Name = "ViewSelectDb";
			this.Controls.SetChildIndex(this.gboDb, 0);
			this.Controls.SetChildIndex(this.lblCaption, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.rdbAccess, 0);
			this.Controls.SetChildIndex(this.rdbUdl, 0);
			this.Controls.SetChildIndex(this.txtFile, 0);
			this.Controls.SetChildIndex(this.btnSelectFile, 0);
			this.Controls.SetChildIndex(this.txtUdl, 0);
			this.gboDb.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		/// <summary>
		/// Order matters: the controls must exist and se must be assigned before Localize reads
		/// se.Language.
		/// </summary>
		public ViewSelectDb(Session session)
		{
			this.InitializeComponent();
			this.se = session;
			this.Localize();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void Localize()
		{
			// Any language other than English falls to the German default. The English branch
			// leaves btnClose's text as it was.
			switch (this.se.Language)
			{
				case Language.English:
					this.lblCaption.Text = "Select Database";
					this.lblDescription.Text = "The connection data will be written in the configuration files 'OpenTime.ini' and 'OpenTime.udl'.";
					this.rdbAccess.Text = "Microsoft Access";
					this.rdbUdl.Text = "Data Link File 'OpenTime.udl'";
					this.btnBack.Text = "< Back";
					this.btnOK.Text = "Execute";
					break;
				default:			// deutsch:
					this.lblCaption.Text = "Datenbankverbindung ändern";
					this.lblDescription.Text = "Die Verbindungsdaten werden in den Konfigurationsdateien 'OpenTime.ini' und 'OpenTime.udl' hinterlegt.";
					this.rdbAccess.Text = "Microsoft Access";
					this.rdbUdl.Text = "Datenverknüpfungsdatei 'OpenTime.udl'";
					this.btnBack.Text = "< Zurück";
					this.btnOK.Text = "Ausführen";
					this.btnClose.Text = "Abbrechen";
					break;
			}
		}

		#region SelectDb:			Datenbankverbindung ändern
		/// <summary>
		/// Returns true only when the chosen file exists, the password dialog ends with OK and
		/// TKLib.CheckConnection accepts file and password; only then are the profile settings
		/// written. A missing file shows a message and marks the control with an error. A cancelled
		/// dialog or failed check returns false with no message from this method.
		/// </summary>
		public bool SelectDb()
		{
			string strFileName;		//	Dateiname mit Pfad
			string strCaption;
			string strMsg;			//	Meldung: Verbindungsdaten geändert
			Control control;

			bool bChanged = false;		//	Änderungsindikator
			// If the data link option is not checked, including when neither option is checked,
			// the path comes from the text box.
			if (!this.rdbUdl.Checked)
				control = this.txtFile;
			else
				control = this.rdbUdl;

			// The source control's type picks the path. The radio button always means
			// StartupPath\OpenTime.udl. The text box means its trimmed text, or
			// StartupPath\OpenTime.mdb when that text is empty.
			if (control.GetType() == typeof(RadioButton))
			{
				strFileName = Application.StartupPath + "\\OpenTime.udl";
			}
			else
			{
				strFileName = control.Text.Trim();
				if (strFileName == "")
					strFileName = Application.StartupPath + "\\OpenTime.mdb";
			}

			if (this.se.Language == Language.English)
			{
				strMsg = "The connection data for OpenTime have been changed.";
				// Used only as the error provider text when the file is not found.
				strCaption = "Not found";
			}
			else
			{
				strMsg = "Die Verbindungsdaten für OpenTime wurden geändert.";
				strCaption = "Nicht gefunden";
			}
			FileInfo dbNew = new FileInfo(strFileName);
			if (dbNew.Exists)
			{
                FPassword fPassword = new FPassword();
				//	OpenTime-Passwort festlegen
				fPassword.ShowDialog();
				if (fPassword.DialogResult == DialogResult.OK)
				{
					if (TKLib.CheckConnection(strFileName, fPassword.Password))
					{
						// The comparison is ordinal, so only a lowercase ".mdb" counts as Access.
						// Any other extension clears the Engine setting.
						if (dbNew.Extension == ".mdb")
						{
							// Only the directory is stored, and it is stored as empty when it
							// equals StartupPath exactly; RefreshView later appends OpenTime.mdb
							// to it.
							string path = (dbNew.Directory.ToString() == Application.StartupPath) ? "" : dbNew.Directory.ToString();
							this.se.WriteProfileSetting("Database", "Dir", path);
							this.se.WriteProfileSetting("Database", "Engine", "Access");
						}
						else
                        {
							this.se.WriteProfileSetting("Database", "Engine", "");
                        }
						MessageBox.Show(strMsg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
						bChanged = true;
					}
				}
				// Reached whether the dialog was confirmed or not, so the form is released on both
				// paths.
				fPassword.Dispose();
			}
			else
			{
				if (this.se.Language == Language.English)
					strMsg = "The file '" + strFileName + "' is not found." + "\r\nPlease check the file name.";
				else
					strMsg = "Die Datei '" + strFileName + "' konnte nicht gefunden werden." + "\r\nBitte überprüfen Sie, ob der Dateiname richtig ist.";
				MessageBox.Show(strMsg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				// Flags the text box or the data link option; Clear and the option clicks remove
				// the flag again.
				this.errProvider.SetError(control, strCaption);
			}
			return bChanged;
		}
		#endregion

		#region Clear:			Eingabefelder löschen
		/// <summary>
		/// Called before leaving the view, via Back or a successful OK, so a later visit starts
		/// with an empty path and no error marks.
		/// </summary>
		private void Clear()
		{
			this.txtFile.Text = "";
			this.errProvider.SetError(this.txtFile, "");
			this.errProvider.SetError(this.btnSelectFile, "");
			this.errProvider.SetError(this.rdbUdl, "");
		}
		#endregion

		#region btnBack_Click:	Schaltfläche [Zurück]
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			this.Clear();
			this.BackClick();
		}
		#endregion

		#region rdbAccess_Click:	Option Microsoft Access
		private void rdbAccess_Click(System.Object sender, System.EventArgs e)
		{
			this.errProvider.SetError(this.btnSelectFile, "");
			this.errProvider.SetError(this.rdbUdl, "");
			this.EnableTools();
		}
		#endregion

		#region EnableTools:			Eingabebereiche aktivieren oder sperren
		/// <summary>
		/// The path box and the browse button are editable only while the Access option is checked;
		/// otherwise the box is read-only and grey.
		/// </summary>
		private void EnableTools()
		{
			if (this.rdbAccess.Checked)
			{
				this.txtFile.ReadOnly = false;
				this.txtFile.BackColor = Color.White;
			}
			else
			{
				this.txtFile.ReadOnly = true;
				this.txtFile.BackColor = Color.Gainsboro;
			}
			this.btnSelectFile.Enabled = !this.txtFile.ReadOnly;
		}
		#endregion

		#region RefreshView:	Fenster aktualisieren
		/// <summary>
		/// Example: Dir "D:\Data\" gives "D:\Data\OpenTime.mdb"; a null Dir gives
		/// StartupPath\OpenTime.mdb. Only Checked and the text are set here.
		/// </summary>
		public void RefreshView()
		{
			if (this.se.DatabaseEngine == DBMS.Access)
			{
				this.rdbAccess.Checked = true;
				string strDbDir = this.se.GetProfileSetting("Database", "Dir");
				strDbDir = (strDbDir == null) ? Application.StartupPath : strDbDir;
				strDbDir = strDbDir.TrimEnd('\\') + "\\OpenTime.mdb";
				this.txtFile.Text = strDbDir;
			}
			else
			{
				this.rdbUdl.Checked = true;
			}
		}
		#endregion

		#region btnOK_Click:	Schaltfläche [OK]
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (this.SelectDb())
			{
				this.Clear();
				this.FinishClick();
			}
		}
		#endregion

		#region btnFilesource_Click:	Auswahldialog für Dateiquelle öffnen
		private void btnSelectFile_Click(object sender, System.EventArgs e)
		{
			//	Auswahldialogfenster für Datenbankdatei öffnen
			ofdOpenFile.Filter = "Access-Datenbanken (*.mdb)|*.mdb";
			ofdOpenFile.FilterIndex = 1;
			// Only a confirmed choice replaces the text; cancelling keeps what was typed.
			if (ofdOpenFile.ShowDialog() == DialogResult.OK)
				this.txtFile.Text = ofdOpenFile.FileName;
		}
		#endregion

		#region rdbUdl_Click:			Option Datenverknüpfungsdatei
		private void rdbUdl_Click(System.Object sender, System.EventArgs e)
		{
			// Fixed location next to the executable; if the file is missing, txtUdl keeps its
			// previous text.
			string udlDir = Application.StartupPath + "\\OpenTime.udl";
			FileInfo udlNew = new FileInfo(udlDir);
			if (udlNew.Exists)
			{
				this.txtUdl.Text = TKLib.UdlFileConnectionString(udlNew.FullName);
			}
			this.errProvider.SetError(this.btnSelectFile, "");
			this.errProvider.SetError(this.rdbUdl, "");
			this.EnableTools();
		}
		#endregion
	}
}
