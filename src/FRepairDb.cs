/*
 * Two wizard pages run maintenance on the database of the shared Session through its DS object.
 * The repair page runs a fixed series of UPDATE, DELETE and engine-dependent statements when
 * Execute is clicked. Some of these steps walk rows with readers and write back while the reader
 * is still open. The page then shows a message and finishes the wizard. The transfer page checks
 * the chosen .udl or .mdb target and asks for a password. It then checks the connection and passes
 * both data sources and the protocol box to ReplicateDb. Both pages reset their state before
 * calling the base BackClick or FinishClick.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
namespace LorveVan
{
	// -----------------------------------------------------------------------------
	public class ViewRepairDb : LorveVan.ViewGeneral
	{
		private System.Windows.Forms.Label lblRepairDbStatus;
		private System.Windows.Forms.ProgressBar pbrRepairDb;
		/// <summary>
		/// Supplies the language, the engine type and the DS object that every query here goes
		/// through.
		/// </summary>
		private Session se;
		private System.ComponentModel.IContainer components = null;
		// -------------------------------------------------------------------------
		public ViewRepairDb(Session Session) : base()
		{
			InitializeComponent();
			se = Session;
			// Must run last, because it writes to the controls created by InitializeComponent and
			// reads the session assigned just above.
			Localize();
		}
		// -------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		// -------------------------------------------------------------------------
		private void InitializeComponent()
		{
			this.lblRepairDbStatus = new System.Windows.Forms.Label();
			this.pbrRepairDb = new System.Windows.Forms.ProgressBar();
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
			// lblRepairDbStatus
			// 
			this.lblRepairDbStatus.Location = new System.Drawing.Point(16, 156);
			this.lblRepairDbStatus.Name = "lblRepairDbStatus";
			this.lblRepairDbStatus.Size = new System.Drawing.Size(128, 20);
			this.lblRepairDbStatus.TabIndex = 9;
			this.lblRepairDbStatus.Text = "lblRepairDbStatus";
			this.lblRepairDbStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pbrRepairDb
			// 
			this.pbrRepairDb.Location = new System.Drawing.Point(16, 184);
			this.pbrRepairDb.Name = "pbrRepairDb";
			this.pbrRepairDb.Size = new System.Drawing.Size(396, 24);
			this.pbrRepairDb.TabIndex = 8;
			// 
			// ViewRepairDb
			// 
			this.Controls.Add(this.lblRepairDbStatus);
			this.Controls.Add(this.pbrRepairDb);
			this.Name = "ViewRepairDb";
			this.Controls.SetChildIndex(this.lblCaption, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.pbrRepairDb, 0);
			this.Controls.SetChildIndex(this.lblRepairDbStatus, 0);
			this.ResumeLayout(false);
		}
		// -------------------------------------------------------------------------
		private void Localize()
		{
			// Any language other than English falls through to the German texts below.
			if(se.Language == Language.English)
			{
				lblCaption.Text = "Repair Database";
				lblDescription.Text = "The internal logic of the current database will be checked and restored if necessary.";
				lblRepairDbStatus.Text = "Status:";
				btnBack.Text = "< Back";
				btnOK.Text = "Execute";
				return;
			}
			lblCaption.Text = "Datenbank reparieren";
			lblDescription.Text = "Die innere Logik der aktuellen Datenbank wird geprüft und ggf. wiederhergestellt.";
			lblRepairDbStatus.Text = "Status:";
			btnBack.Text = "< Zurück";
			btnOK.Text = "Ausführen";
			btnClose.Text = "Abbrechen";
		}
		// -------------------------------------------------------------------------
		private bool Repair()
		{
			// The bar has a single step, and only one increment follows, right after the first
			// statement, so it shows full from then on.
			pbrRepairDb.Value = 0;
			pbrRepairDb.Maximum = 1;
			string MessageString;
			// The reset must come before the next update, so that the value 1 set for the
			// Zeitausgleich project survives when that project's Typ is not 5.
			string SQLString = "UPDATE Projekt SET SonderprojektTyp = 0 WHERE Typ <> 5";
			se.DS.Execute(SQLString);
			pbrRepairDb.Value++;
			SQLString = "UPDATE Projekt SET SonderprojektTyp = 1 "
				+ "WHERE ID = " + (int) SonderprojektID.Zeitausgleich;
			se.DS.Execute(SQLString);
			// Detaches rows that name themselves as parent by moving them under 0; longer parent
			// cycles are left as they are.
			SQLString = "UPDATE Mitarbeiter SET ParentID = 0 WHERE ParentID = ID";
			se.DS.Execute(SQLString);
			SQLString = "UPDATE Projekt SET ParentID = 0 WHERE ParentID = ID";
			se.DS.Execute(SQLString);
			SQLString = "UPDATE Mitarbeiter SET Aktiv = 0 WHERE ID IN (0, 1)";
			se.DS.Execute(SQLString);
			SQLString = "UPDATE Projekt SET Abgeschlossen = 0 WHERE ID = 0";
			se.DS.Execute(SQLString);
			// Access runs the per-row time repair on two tables, engines other than Access and
			// Oracle drop the address columns, and Oracle gets neither step.
			if(se.DatabaseEngine == DBMS.Access)
			{
				RepairDbTimeValues("Arbeitszeit");
				RepairDbTimeValues("Leistung");
			}
			else if(se.DatabaseEngine != DBMS.Oracle)
			{
				RepairDbDeleteAddressFields();
			}
			// Rewrites the stored value -1 to 1, and a zoom of 0 to 100, in the next statement.
			SQLString = "UPDATE DispoAnsicht SET MultiLine = 1 WHERE MultiLine = -1";
			se.DS.Execute(SQLString);
			SQLString = "UPDATE DispoAnsicht SET ZoomFactor = 100 WHERE ZoomFactor = 0";
			se.DS.Execute(SQLString);
			SQLString = "DELETE FROM Disposition WHERE Dauer = 0";
			se.DS.Execute(SQLString);
			// A type 1 cost row that holds both an employee and a project loses its project
			// reference.
			SQLString = "UPDATE Kosten SET ProjektID = NULL"
				+ " WHERE Typ = 1"
				+ " AND NOT MitarbeiterID IS NULL"
				+ " AND NOT ProjektID IS NULL";
			se.DS.Execute(SQLString);
			// Runs after the update above, so type 1 rows already cleared there are not seen as
			// children with a wrong project.
			RepairDbPrjKosten();
			// The lost-item repair runs only when DatabaseOfflinePath returns null.
			if(se.DatabaseOfflinePath() == null)
			{
				RepairDbRestoreLostPrjItems();
			}
			// The subquery collects PredIDs that point to no existing Mitarbeiter row, taken only
			// from rows with a null Wechsel. The outer update then clears that PredID in every row
			// carrying it, whatever its Wechsel.
			SQLString = "UPDATE Mitarbeiter SET PredID = Null WHERE PredID IN "
				+ "(SELECT PredID FROM Mitarbeiter "
				+ "WHERE NOT PredID IS NULL AND PredID NOT IN "
				+ "(SELECT ID FROM Mitarbeiter) AND Wechsel IS NULL)";
			se.DS.Execute(SQLString);
			// Removes all period rows of every employee whose Typ is not 3; the join only narrows
			// this to employees that have periods.
			SQLString = "DELETE FROM MitarbeiterZeitraum WHERE MitarbeiterID IN "
				+ "(SELECT Mitarbeiter.ID FROM Mitarbeiter"
				+ " INNER JOIN MitarbeiterZeitraum ON MitarbeiterZeitraum.MitarbeiterID = Mitarbeiter.ID"
				+ " WHERE Mitarbeiter.Typ <> 3)";
			se.DS.Execute(SQLString);
			MessageString = "Die Datenbank wurde geprüft.";
			MessageBox.Show(MessageString, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			// Repair has no false path, so btnOK_Click always goes on to FinishClick once no
			// exception is thrown.
			return true;
		}
		// -------------------------------------------------------------------------
		private void RepairDbDeleteAddressFields()
		{
			// Each column is dropped in its own statement, with true passed as the second
			// argument, unlike the other Execute calls in this file.
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Strasse", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN PLZ", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Ort", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Land", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Tel", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Fax", true);
			se.DS.Execute("ALTER TABLE Mitarbeiter DROP COLUMN Mobil", true);
		}
		// -------------------------------------------------------------------------
		private void RepairDbTimeValues(string sTable)
		{
			OleDbDataReader rdr;
			string WhereString;
			// Ordinals 0 to 3 are Von, Bis, MitarbeiterID and Datum; ProjektID is read at ordinal
			// 4 only for Leistung.
			string SQLString = "SELECT Von, Bis, MitarbeiterID, Datum"
				+ (sTable == "Leistung" ? ", ProjektID" : "")
				+ " FROM " + sTable;
			// When the result set cannot be opened, the table is left unchanged.
			if(se.DS.OpenResultset(SQLString, out rdr))
			{
				while(rdr.Read())
				{
					// Only rows whose Von date part equals the date parsed from "01.01.1900" under
					// the current culture are touched.
					if(rdr.GetDateTime(0).Date == DateTime.Parse("01.01.1900"))
					{
						// One WHERE clause serves both the update and the fallback delete, so both
						// hit the same rows. For example, employee 7 on Leistung gives "... AND
						// MitarbeiterID = 7 AND Datum = ... AND ProjektID = 12".
						WhereString = " WHERE Von = " + se.DS.SQLDateTimeValue(rdr.GetDateTime(0))
							+ " AND MitarbeiterID = " + rdr.GetInt32(2)
							+ " AND Datum = " + se.DS.SQLDateValue(rdr.GetDateTime(3));
						if(sTable == "Leistung")
						{
							WhereString += " AND ProjektID = " + rdr.GetInt32(4);
						}
						// Von and Bis are both rewritten with SQLTimeValue, even though only the
						// date part of Von was tested.
						SQLString = "UPDATE " + sTable
							+ " SET Von = " + se.DS.SQLTimeValue(rdr.GetDateTime(0))
							+ ", Bis = " + se.DS.SQLTimeValue(rdr.GetDateTime(1))
							+ WhereString;
						// If the update reports failure, the matching rows are deleted instead of
						// being kept with the old values.
						if(se.DS.Execute(SQLString) == false)
						{
							se.DS.Execute("DELETE FROM " + sTable + WhereString);
						}
					}
				}
				rdr.Close();
			}
		}
		// -------------------------------------------------------------------------
		private void RepairDbPrjKosten()
		{
			OleDbDataReader rdr;
			// The outer rows are type 2 costs without an employee, that is, the parent rows. Each
			// of their children (ParentID = parent ID) is given the parent's project.
			se.DS.OpenResultset("SELECT ID, ProjektID FROM Kosten"
				+ " WHERE MitarbeiterID IS NULL AND TYP = 2", out rdr);
			while(rdr.Read())
			{
				OleDbDataReader rdr1;
				// Example: parent 40 with ProjektID 9, and a child of 40 with ProjektID 5, becomes
				// a child with ProjektID 9. A child with a null ProjektID does not match the <>
				// test and stays null.
				se.DS.OpenResultset("SELECT ID FROM Kosten WHERE ParentID = " + rdr.GetInt32(0)
					+ " AND ProjektID <> " + rdr.GetInt32(1), out rdr1);
				// The update repeats this query's condition, so it runs only when at least one
				// mismatching child exists.
				if(rdr1.HasRows)
				{
					se.DS.Execute("UPDATE Kosten SET ProjektID = " + rdr.GetInt32(1)
						+ " WHERE ParentID = " + rdr.GetInt32(0)
						+ " AND ProjektID <> " + rdr.GetInt32(1));
				}
				rdr1.Close();
			}
			rdr.Close();
		}
		// -------------------------------------------------------------------------
		private void RepairDbRestoreLostPrjItems()
		{
			string[] LostItems;
			// Both forms keep every Projekt1 row and leave Projekt.ID null when no project matches
			// its ParentID. Each form ends so that the following condition can be appended
			// directly.
			string SelectProjectsLeftJoin = se.DatabaseEngine == DBMS.Oracle
				? ", Projekt Projekt1 WHERE Projekt.ID(+) = Projekt1.ParentID AND "
				: " RIGHT JOIN Projekt AS Projekt1 ON Projekt.ID = Projekt1.ParentID WHERE ";
			// Yields the IDs of projects whose parent does not exist, with ID 0 left out. For
			// example, project 15 with ParentID 99 and no project 99 yields "15".
			string SQLString = "SELECT S2 FROM"
				+ " (SELECT Projekt.ID AS S1, Projekt1.ID AS S2 FROM Projekt"
				+ SelectProjectsLeftJoin + "Projekt1.ID <> 0"
				+ ")DERIVEDTBL WHERE S1 IS NULL";
			// The IDs are joined into an IN list, so {15, 22} becomes "IN (15,22)", and those
			// projects are moved under 0.
			if(se.DS.FetchCol(SQLString, out LostItems))
			{
				se.DS.Execute("UPDATE Projekt"
					+ " SET ParentID = 0"
					+ " WHERE ID IN (" + string.Join(",", LostItems) + ")");
				string TheMessage;
				switch(se.Language)
				{
					case Language.English:
						TheMessage = LostItems.Length + " lost items are found in the project tree.\r\n\n"
							+ "They are placed beneath the project root. "
							+ "Please remove them to the appropriate projects.";
						break;
					default:
						TheMessage = "Es wurden " + LostItems.Length + " verlorene Elemente in der Projektstruktur gefunden.\r\n\n"
							+ "Sie befinden sich jetzt unter der Projektwurzel. "
							+ "Bitte ordnen Sie diese wieder in die Projektstruktur ein.";
						break;
				}
				MessageBox.Show(TheMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		// -------------------------------------------------------------------------
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if(Repair())
			{
				// Resets the bar so that a later visit to this page starts empty.
				pbrRepairDb.Value = 0;
				FinishClick();
			}
		}
		// -------------------------------------------------------------------------
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			pbrRepairDb.Value = 0;
			BackClick();
		}
	}
	// -----------------------------------------------------------------------------
	public class ViewReplicateDb : LorveVan.ViewGeneral
	{
		private Session se;
		private System.Windows.Forms.OpenFileDialog ofdOpenFile;
		private System.Windows.Forms.TextBox txtProtocol;
		private System.Windows.Forms.Button btnSelectFile;
		private System.Windows.Forms.Label lblDst;
		private System.Windows.Forms.TextBox txtFile;
		private System.ComponentModel.IContainer components = null;
		// -------------------------------------------------------------------------
		public ViewReplicateDb(Session Session) : base()
		{
			InitializeComponent();
			se = Session;
			Localize();
		}
		// -------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		// -------------------------------------------------------------------------
		private void InitializeComponent()
		{
			this.txtProtocol = new System.Windows.Forms.TextBox();
			this.btnSelectFile = new System.Windows.Forms.Button();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.lblDst = new System.Windows.Forms.Label();
			this.ofdOpenFile = new System.Windows.Forms.OpenFileDialog();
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
			this.lblDescription.Size = new System.Drawing.Size(412, 64);
			// 
			// lblCaption
			// 
			this.lblCaption.Name = "lblCaption";
			// 
			// txtProtocol
			// 
			this.txtProtocol.Location = new System.Drawing.Point(24, 144);
			this.txtProtocol.Multiline = true;
			this.txtProtocol.Name = "txtProtocol";
			this.txtProtocol.ReadOnly = true;
			this.txtProtocol.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtProtocol.Size = new System.Drawing.Size(384, 160);
			this.txtProtocol.TabIndex = 13;
			this.txtProtocol.Text = "";
			// 
			// btnSelectFile
			// 
			this.btnSelectFile.BackColor = System.Drawing.SystemColors.Control;
			this.btnSelectFile.Location = new System.Drawing.Point(384, 108);
			this.btnSelectFile.Name = "btnSelectFile";
			this.btnSelectFile.Size = new System.Drawing.Size(22, 22);
			this.btnSelectFile.TabIndex = 12;
			this.btnSelectFile.Text = "...";
			this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
			// 
			// txtFile
			// 
			this.txtFile.AutoSize = false;
			this.txtFile.BackColor = System.Drawing.Color.White;
			this.txtFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtFile.Location = new System.Drawing.Point(84, 108);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(300, 22);
			this.txtFile.TabIndex = 11;
			this.txtFile.Text = "";
			// 
			// lblDst
			// 
			this.lblDst.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDst.Location = new System.Drawing.Point(28, 108);
			this.lblDst.Name = "lblDst";
			this.lblDst.Size = new System.Drawing.Size(56, 20);
			this.lblDst.TabIndex = 10;
			this.lblDst.Text = "Dst:";
			// 
			// ViewReplicateDb
			// 
			this.Controls.Add(this.txtProtocol);
			this.Controls.Add(this.btnSelectFile);
			this.Controls.Add(this.txtFile);
			this.Controls.Add(this.lblDst);
			this.Name = "ViewReplicateDb";
			this.Controls.SetChildIndex(this.lblCaption, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.lblDst, 0);
			this.Controls.SetChildIndex(this.txtFile, 0);
			this.Controls.SetChildIndex(this.btnSelectFile, 0);
			this.Controls.SetChildIndex(this.txtProtocol, 0);
			this.ResumeLayout(false);
		}
		// -------------------------------------------------------------------------
		private void Localize()
		{
			if(se.Language == Language.English)
			{
				lblCaption.Text = "Transfer Data";
				lblDescription.Text = "The data of current database will be transferred in another database.\r\nPlease select the destination file (in case of a server database select the UDL-file):";
				lblDst.Text = "Destination:";
				btnBack.Text = "< Back";
				btnOK.Text = "Execute";
				return;
			}
			lblCaption.Text = "Daten übertragen";
			lblDescription.Text = "Die Daten der aktuellen Datenbank werden in eine andere übertragen.\r\nBitte wählen Sie die Zieldatei aus (Im Falle einer Serverdatenbank wählen Sie die UDL-Datei aus):";
			lblDst.Text = "Ziel:";
			btnBack.Text = "< Zurück";
			btnOK.Text = "Ausführen";
			btnClose.Text = "Abbrechen";
		}
		// -------------------------------------------------------------------------
		private bool ReplicateDb()
		{
			string Msg = "";
			// An empty MsgTitle means no error so far. Every check sets Msg and MsgTitle together,
			// and later steps run only while MsgTitle is still empty.
			string MsgTitle = "";
			string MsgReference, MsgReferenceTitle;
			string MsgNotFound, MsgNotFoundTitle, MsgConnect, MsgConnectTitle, MsgTransfer, MsgTransferTitle;
			// The control that the error provider marks: the file button by default, or the
			// protocol box after a failed transfer.
			Control prompt = this.btnSelectFile;
			if(se.Language == Language.English)
			{
				Msg = "The data has been successfully transferred.";
				MsgNotFound = "The file '" + txtFile.Text + "' is not found.\r\n" + "Please check the file name.";
				MsgNotFoundTitle = "Not found";
				MsgReference = "The file '" + txtFile.Text + "' references the current database.\r\n" + "Please select a different file.";
				MsgReferenceTitle = "references the current database.";
				MsgTransfer = "An error occurred transferring the data.";
				MsgTransferTitle = "Data Transfer Error";
				MsgConnect = "An error occurred connecting the database.";
				MsgConnectTitle = "Connect Error";
			}
			else
			{
				Msg = "Die Daten wurden erfolgreich übertragen.";
				MsgNotFound = "Die Datei '" + txtFile.Text + "' konnte nicht gefunden werden.\r\n" + "Bitte überprüfen Sie, ob der Dateiname richtig ist.";
				MsgNotFoundTitle = "Nicht gefunden";
				MsgReference = "Die Datei '" + txtFile.Text + "' verweist auf die aktuelle Datenbank.\r\n" + "Bitte wählen Sie eine andere Datei.";
				MsgReferenceTitle = "verweist auf die aktuelle Datenbank.";
				MsgTransfer = "Bei der Datenübertragung ist ein Fehler aufgetreten.";
				MsgTransferTitle = "Fehler bei der Datenübertragung";
				MsgConnect = "Bei der Datenbankverbindung ist ein Fehler aufgetreten.";
				MsgConnectTitle = "Fehler bei der Datenbankverbindung";
			}
			// A blank or whitespace-only path is reported as not found without touching the file
			// system.
			if(txtFile.Text.Trim() == "")
			{
				Msg = MsgNotFound;
				MsgTitle = MsgNotFoundTitle;
			}
			else
			{
				FileInfo fi = new FileInfo(txtFile.Text);
				if(fi.Exists)
				{
					// Rejects only OpenTime.mdb (Access) or OpenTime.udl (other engines) inside
					// the start-up directory; the same name anywhere else passes.
					if(fi.DirectoryName == Application.StartupPath)
					{
						string Ext = se.DatabaseEngine == DBMS.Access ? "mdb" : "udl";
						if(fi.Name == "OpenTime." + Ext)
						{
							Msg = MsgReference;
							MsgTitle = MsgReferenceTitle;
						}
					}
				}
				else
				{
					Msg = MsgNotFound;
					MsgTitle = MsgNotFoundTitle;
				}
			}
			// The password prompt and the connection happen only when the file checks above have
			// passed.
			if(MsgTitle == "")
			 {
				FPassword dlgPassword = new FPassword();
				dlgPassword.ShowDialog();
				if(dlgPassword.DialogResult == DialogResult.OK)
				{
					// The connection is tested before the destination CADO is built; ReplicateDb
					// writes its progress into txtProtocol.
					if(TKLib.CheckConnection(txtFile.Text, dlgPassword.Password))
					{
						CADO dsDest = new CADO(TKLib.ConnectionString(txtFile.Text, dlgPassword.Password));
						ReplicateDb Replication = new ReplicateDb(se.DS, dsDest, txtProtocol);
						if(Replication.Replicate() == false)
						{
							Msg = MsgTransfer;
							MsgTitle = MsgTransferTitle;
							prompt = txtProtocol;
						}
					}
					else
					{
						Msg = MsgConnect;
						MsgTitle = MsgConnectTitle;
						prompt = this.btnSelectFile;
					}
				}
				else
				{
					// Cancelling the password dialog returns false without a message or an error
					// marker.
					return false;
				}
			}
			if(MsgTitle == "")
			{
				MessageBox.Show(Msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return true;
			}
			else
			{
				MessageBox.Show(Msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Leaves the marker on the file button or the protocol box until Clear runs on
				// Back or after a later success.
				errProvider.SetError(prompt, MsgTitle);
				return false;
			}
		}
		// -------------------------------------------------------------------------
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// On failure the page stays open, with the protocol and error marker kept for the
			// user.
			if(this.ReplicateDb())
			{
				Clear();
				FinishClick();
			}
		}
		// -------------------------------------------------------------------------
		private void Clear()
		{
			txtProtocol.Text = "";
			// Clears both controls that prompt can point to.
			errProvider.SetError(btnSelectFile, "");
			errProvider.SetError(txtProtocol, "");
		}
		// -------------------------------------------------------------------------
		private void btnSelectFile_Click(object sender, System.EventArgs e)
		{
			string ProtocolText;
			switch(se.Language)
			{
				case Language.English:
					ofdOpenFile.Filter = "Data link files (*.udl)|*.udl|Microsoft Access (*.mdb)|*.mdb";
					ProtocolText = "Database:";
					break;
				default:
					ProtocolText = "Datenbank:";
					ofdOpenFile.Filter = "Datenverknüpfungsdateien (*.udl)|*.udl|Access-Datenbanken (*.mdb)|*.mdb";
					break;
			}
			// The .udl filter is listed first, so index 1 preselects it.
			ofdOpenFile.FilterIndex = 1;
			// On cancel, the path and the protocol keep their previous contents.
			if(ofdOpenFile.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			txtFile.Text = ofdOpenFile.FileName;
			ProtocolText += "\r\n";
			// The extension is compared exactly with ".udl"; any other extension, .mdb included,
			// is shown as Access.
			if(new FileInfo(txtFile.Text).Extension == ".udl")
			{
				ProtocolText += TKLib.UdlFileConnectionString(txtFile.Text);
			}
			else
			{
				ProtocolText += "Access";
			}
			// Replaces the whole protocol, so text from an earlier run is dropped before a new
			// transfer.
			txtProtocol.Text = ProtocolText + "\r\n";
		}
		// -------------------------------------------------------------------------
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			Clear();
			BackClick();
		}
		// -------------------------------------------------------------------------
	}
}
