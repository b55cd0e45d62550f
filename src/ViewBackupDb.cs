/*
 * Backs up the OpenTime database on SQL Server to a .bak file, as one page of the wizard built on
 * ViewGeneral. The user picks a target through the save dialog, whose FileOk handler copies the
 * chosen name into txtFile. OK then validates that name with CheckFileName, writes a BACKUP
 * DATABASE statement to a temporary script and runs it through sqlcmd with the sa login. The
 * server and password for that login come from the session. Only a successful run moves on via
 * FinishClick.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.IO;
using System.Diagnostics;

namespace LorveVan
{
	/// <summary>
	/// Zusammenfassung für ViewBackupDb.
	/// </summary>
	public class ViewBackupDb : LorveVan.ViewGeneral
	{
		private System.Windows.Forms.OpenFileDialog ofdOpenFile;
		private System.Windows.Forms.Button btnSelectFile;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Label lblFile;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
	
		/// <summary>
		/// Supplies the UI language, the connection whose DataSource names the server, and the
		/// database password.
		/// </summary>
		private Session se;
		/// <summary>
		/// mMsgText, mMsgErrText and mErrText hold the localized success message, the file-name
		/// warning and the errProvider marker text; they stay null until Localize runs.
		/// </summary>
		private string mMsgText;
		private string mMsgErrText;
		private System.Windows.Forms.SaveFileDialog sfdSaveFile;
		private string mErrText;

		public ViewBackupDb(Session session)
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();

			se = session;
			// Must follow InitializeComponent and the assignment of se, since it writes into the
			// created controls and reads se.Language.
			Localize();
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
			this.ofdOpenFile = new System.Windows.Forms.OpenFileDialog();
			this.btnSelectFile = new System.Windows.Forms.Button();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.lblFile = new System.Windows.Forms.Label();
			this.sfdSaveFile = new System.Windows.Forms.SaveFileDialog();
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
			this.btnSelectFile.Location = new System.Drawing.Point(388, 164);
			this.btnSelectFile.Name = "btnSelectFile";
			this.btnSelectFile.Size = new System.Drawing.Size(22, 22);
			this.btnSelectFile.TabIndex = 15;
			this.btnSelectFile.Text = "...";
			this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
			// 
			// txtFile
			// 
			this.txtFile.AutoSize = false;
			this.txtFile.BackColor = System.Drawing.Color.White;
			this.txtFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.txtFile.Location = new System.Drawing.Point(88, 164);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(300, 22);
			this.txtFile.TabIndex = 14;
			this.txtFile.Text = "";
			// 
			// lblFile
			// 
			this.lblFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.lblFile.Location = new System.Drawing.Point(16, 164);
			this.lblFile.Name = "lblFile";
			this.lblFile.Size = new System.Drawing.Size(72, 20);
			this.lblFile.TabIndex = 13;
			this.lblFile.Text = "File:";
			// 
			// sfdSaveFile
			// 
			this.sfdSaveFile.FileOk += new System.ComponentModel.CancelEventHandler(this.sfdSaveFile_FileOk);
			// 
			// ViewBackupDb
			// 
			this.Controls.Add(this.btnSelectFile);
			this.Controls.Add(this.txtFile);
			this.Controls.Add(this.lblFile);
			this.Name = "ViewBackupDb";
			this.Controls.SetChildIndex(this.gboDb, 0);
			this.Controls.SetChildIndex(this.lblCaption, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.lblFile, 0);
			this.Controls.SetChildIndex(this.txtFile, 0);
			this.Controls.SetChildIndex(this.btnSelectFile, 0);
			this.gboDb.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void Localize()
		{
			// Any language other than English falls through to the German texts.
			Language l = se.Language;	
			if (l == Language.English)
			{
				lblCaption.Text = "Backup database";
				lblDescription.Text = "For the OpenTime database will be created a backup file.\r\n\r\nFile Name:";
				lblFile.Text = "Backup:";
				btnBack.Text = "< Back";
				btnOK.Text = "Execute";
				mMsgText = "The backup of the OpenTime database has been completed successfully.";
				mMsgErrText = "The given file could not be created (replaced).\r\nPlease check the file name.";
				mErrText = "not found";
			}
			else
			{
				lblCaption.Text = "Datenbanksicherung erstellen";
				lblDescription.Text = "Für die OpenTime-Datenbank wird eine Sicherungsdatei erstellt.";
				lblFile.Text = "Sicherung:";
				btnBack.Text = "< Zurück";
				btnOK.Text = "Ausführen";
				btnClose.Text = "Abbrechen";				
				mMsgText = "Die Sicherung der OpenTime-Datenbank wurde erfolgreich abgeschlossen.";
				mMsgErrText = "Die angegebene Datei konnte nicht erstellt(ersetzt) werden."+"\r\n"+"Bitte überprüfen Sie, ob die Bezeichnung richtig ist.";
				mErrText = "nicht gefunden";
				
			}

		}


		/// <summary>
		/// Sichert die OpenTime-Datenbank
		/// </summary>
		private bool BackupDb()
		{
			bool r = false;
			// An invalid name has already shown its warning inside CheckFileName, so r stays false
			// and nothing more is reported here.
			if (CheckFileName(txtFile.Text))
			{
				this.Cursor = Cursors.WaitCursor;
				string com;
				// Single quotes are doubled for the T-SQL string literal, e.g.
				// C:\db's\OpenTime.bak becomes 'C:\db''s\OpenTime.bak'.
				com = "backup database OPENTIME TO DISK = '"+txtFile.Text.Replace("'", "''") + "'";
				string sPath;
				// The statement goes into a fixed temp file because sqlcmd reads it through -i;
				// the file is deleted after the run whatever its result.
				sPath = Path.Combine(Path.GetTempPath(), "backupdb.sql");
				TKLib.SaveTxtFile(sPath, com);
				// Logs in as sa with the session password; QuoteArg keeps a server name or
				// password containing spaces or quotes as one argument.
				com = "-S " + QuoteArg(se.DS.Connection.DataSource) + " -U sa -P " + QuoteArg(se.DatabasePassword) + " -i \"" + sPath + "\"";
				if (TKLib.sqlcmdExecute(com))
				{
					r = true;
				}
				File.Delete(sPath);
				this.Cursor = Cursors.Default;
				// Only success gets a message here.
				if (r)
				{
					MessageBox.Show(mMsgText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			return r;
		}

		/// <summary>
		/// Setzt einen Kommandozeilenparameter in Anführungszeichen.
		/// </summary>
		private static string QuoteArg(string s)
		{
			// Wraps s in double quotes and escapes inner quotes with a backslash, e.g. pa"ss
			// becomes "pa\"ss"; null yields "".
			return "\"" + (s == null ? "" : s.Replace("\"", "\\\"")) + "\"";
		}

		/// <summary>
		/// Führt die gespeicherte SQL-Datei über sqlcmd aus.
		/// </summary>
		/// <param name="sFileName">Name der SQL-Datei</param>
		/// <returns>True - SQL-Anweisungen fehlerfrei abgearbeitet</returns>
		private bool OSQLExecute(string sFileName)
		{
			// Runs the given script with sqlcmd under the sa login and returns true only for exit
			// code 0; otherwise the captured error output is shown as a warning.
			string sServer;
			string sUser = "sa";
			string sPwd;
			sServer = se.DS.Connection.DataSource;
			sPwd = se.DatabasePassword;
			Process sqlPs = new Process();
			sqlPs.StartInfo.FileName = "sqlcmd";
			sqlPs.StartInfo.Arguments = "-S " + QuoteArg(sServer) + " -U " + sUser + " -P " + QuoteArg(sPwd) + " -i \"" + sFileName + "\"";
			sqlPs.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			// UseShellExecute must be false for RedirectStandardError to be allowed.
			sqlPs.StartInfo.UseShellExecute = false;
			sqlPs.StartInfo.RedirectStandardError = true;
			sqlPs.Start();
			// Fehlerausgabe vor dem Warten lesen, sonst blockiert sqlcmd bei vollem Puffer
			string sErr = sqlPs.StandardError.ReadToEnd();
			sqlPs.WaitForExit();
			if (sqlPs.ExitCode == 0)
			{
				return true;
			}
			else
			{
				MessageBox.Show(sErr, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}			
		}

		private void btnSelectFile_Click(object sender, System.EventArgs e)
		{
			Language l = se.Language;
			if (l == Language.English)
			{
				sfdSaveFile.Filter = "Backup file (*.bak)|*.bak";
			}
			else
			{
				sfdSaveFile.Filter = "Sicherungsdatei (*.bak)|*.bak";
			}
			sfdSaveFile.FilterIndex = 1;
			// Starts the dialog at the UNC root of the server name, e.g. DataSource SRV01 gives
			// \\SRV01.
			sfdSaveFile.InitialDirectory = @"\\" + this.se.DS.Connection.DataSource;
			sfdSaveFile.FileName = "OpenTime.bak";
			// The dialog result is ignored; txtFile is filled only by the FileOk handler, so
			// Cancel leaves it unchanged.
			sfdSaveFile.ShowDialog();
		}

		private void sfdSaveFile_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			txtFile.Text = sfdSaveFile.FileName;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Clear();
			// FinishClick runs only after a completed backup; on any failure the page stays open.
			if (BackupDb())
			{
				FinishClick();
			}
		}

		private void Clear()
		{
			// Removes the marker set by CheckFileName, so each attempt starts without a stale
			// error.
			errProvider.SetError(btnSelectFile, "");
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			Clear();
			BackClick();
		}

		private bool CheckFileName(string sFile)
		{
			bool r = false;
			// Blank or whitespace-only names go straight to the warning.
			if (sFile.Trim() != "")
			{
				FileInfo fInfo;
				try
				{
					fInfo = new FileInfo(sFile);
					// Accepts the name only if its folder exists as seen from this machine and the
					// extension is .bak in any letter case, e.g. D:\Save\OpenTime.BAK passes when
					// D:\Save exists.
					if (fInfo.Directory.Exists && string.Compare(fInfo.Extension, ".bak", true) == 0)
					{
						r = true;
					}
				}
				catch (ArgumentException)
				{
					// Zeichen, die in Dateinamen nicht erlaubt sind
				}
				catch (NotSupportedException)
				{
					// Doppelpunkt innerhalb des Pfads
				}
			}
			// Also reached when FileInfo rejected the path, since both catch blocks leave r false.
			if (!r)
			{
				MessageBox.Show(mMsgErrText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				errProvider.SetError(btnSelectFile, mErrText);
			}
			return r;
		}
	}
}
