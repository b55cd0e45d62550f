/*
 * Start page of the wizard, offering one radio button per administrative task; OK asks the parent
 * FMain1 to show the view for the chosen step. Each option click runs SetNextStep and then
 * EnableTools, which turns the selection into the Steps value kept in mNextStep. OK is enabled
 * only for a step beyond Start. The constructor hides the timed backup option and the Back button,
 * then shows the current data source taken from the Session. Clear unchecks every option and
 * returns to Start.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LorveVan
{
	/// <summary>
	/// Summary description for ViewStart.
	/// </summary>
	public class ViewStart : LorveVan.ViewGeneral
	{
		#region Designer
		private System.Windows.Forms.RadioButton rdbReplicateDb;
		private System.Windows.Forms.RadioButton rdbCreateDb;
		private System.Windows.Forms.RadioButton rdbBackupDb;
		private System.Windows.Forms.RadioButton rdbSelectDb;
		private System.Windows.Forms.RadioButton rdbRepairDb;
		private System.Windows.Forms.RadioButton rdbBackupDbTiming;
		private Session se;
		/// <summary>
		/// Holds the enum's default value until SetNextStep first runs; it is the step passed to
		/// ShowView.
		/// </summary>
		private Steps mNextStep;
		private System.Windows.Forms.RadioButton rdbWriteKey;
		private System.Windows.Forms.RadioButton rdbWritePwd;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.rdbWritePwd = new System.Windows.Forms.RadioButton();
			this.rdbRepairDb = new System.Windows.Forms.RadioButton();
			this.rdbSelectDb = new System.Windows.Forms.RadioButton();
			this.rdbBackupDbTiming = new System.Windows.Forms.RadioButton();
			this.rdbBackupDb = new System.Windows.Forms.RadioButton();
			this.rdbCreateDb = new System.Windows.Forms.RadioButton();
			this.rdbReplicateDb = new System.Windows.Forms.RadioButton();
			this.rdbWriteKey = new System.Windows.Forms.RadioButton();
			this.gboDb.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnBack
			// 
			this.btnBack.Name = "btnBack";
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
			this.lblDescription.Size = new System.Drawing.Size(412, 52);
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
			// rdbWritePwd
			// 
			this.rdbWritePwd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbWritePwd.Location = new System.Drawing.Point(64, 120);
			this.rdbWritePwd.Name = "rdbWritePwd";
			this.rdbWritePwd.Size = new System.Drawing.Size(320, 20);
			this.rdbWritePwd.TabIndex = 9;
			this.rdbWritePwd.Text = "rdbWritePwd";
			this.rdbWritePwd.Click += new System.EventHandler(this.rdbStep_Click);
			// 
			// rdbRepairDb
			// 
			this.rdbRepairDb.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbRepairDb.Location = new System.Drawing.Point(64, 264);
			this.rdbRepairDb.Name = "rdbRepairDb";
			this.rdbRepairDb.Size = new System.Drawing.Size(320, 20);
			this.rdbRepairDb.TabIndex = 16;
			this.rdbRepairDb.Text = "rdbRepairDb";
			this.rdbRepairDb.Click += new System.EventHandler(this.rdbStep_Click);
			// 
			// rdbSelectDb
			// 
			this.rdbSelectDb.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbSelectDb.Location = new System.Drawing.Point(64, 240);
			this.rdbSelectDb.Name = "rdbSelectDb";
			this.rdbSelectDb.Size = new System.Drawing.Size(320, 20);
			this.rdbSelectDb.TabIndex = 15;
			this.rdbSelectDb.Text = "rdbSelectDb";
			this.rdbSelectDb.Click += new System.EventHandler(this.rdbStep_Click);
			// 
			// rdbBackupDbTiming
			// 
			this.rdbBackupDbTiming.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbBackupDbTiming.Location = new System.Drawing.Point(64, 192);
			this.rdbBackupDbTiming.Name = "rdbBackupDbTiming";
			this.rdbBackupDbTiming.Size = new System.Drawing.Size(320, 20);
			this.rdbBackupDbTiming.TabIndex = 13;
			this.rdbBackupDbTiming.Text = "rdbBackupDbTiming";
			this.rdbBackupDbTiming.Click += new System.EventHandler(this.rdbStep_Click);
			// 
			// rdbBackupDb
			// 
			this.rdbBackupDb.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbBackupDb.Location = new System.Drawing.Point(64, 168);
			this.rdbBackupDb.Name = "rdbBackupDb";
			this.rdbBackupDb.Size = new System.Drawing.Size(320, 20);
			this.rdbBackupDb.TabIndex = 12;
			this.rdbBackupDb.Text = "rdbBackupDb";
			this.rdbBackupDb.Click += new System.EventHandler(this.rdbStep_Click);
			// 
			// rdbCreateDb
			// 
			this.rdbCreateDb.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbCreateDb.Location = new System.Drawing.Point(64, 144);
			this.rdbCreateDb.Name = "rdbCreateDb";
			this.rdbCreateDb.Size = new System.Drawing.Size(320, 20);
			this.rdbCreateDb.TabIndex = 11;
			this.rdbCreateDb.Text = "rdbCreateDb";
			this.rdbCreateDb.Click += new System.EventHandler(this.rdbStep_Click);
			// 
			// rdbReplicateDb
			// 
			this.rdbReplicateDb.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbReplicateDb.Location = new System.Drawing.Point(64, 216);
			this.rdbReplicateDb.Name = "rdbReplicateDb";
			this.rdbReplicateDb.Size = new System.Drawing.Size(320, 20);
			this.rdbReplicateDb.TabIndex = 10;
			this.rdbReplicateDb.Text = "rdbReplicateDb";
			this.rdbReplicateDb.Click += new System.EventHandler(this.rdbStep_Click);
			// 
			// rdbWriteKey
			// 
			this.rdbWriteKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbWriteKey.Location = new System.Drawing.Point(64, 96);
			this.rdbWriteKey.Name = "rdbWriteKey";
			this.rdbWriteKey.Size = new System.Drawing.Size(320, 20);
			this.rdbWriteKey.TabIndex = 14;
			this.rdbWriteKey.Text = "rdbWriteKey";
			this.rdbWriteKey.Click += new System.EventHandler(this.rdbStep_Click);
			// 
			// ViewStart
			// 
			this.Controls.Add(this.rdbWritePwd);
			this.Controls.Add(this.rdbRepairDb);
			this.Controls.Add(this.rdbSelectDb);
			this.Controls.Add(this.rdbBackupDbTiming);
			this.Controls.Add(this.rdbBackupDb);
			this.Controls.Add(this.rdbCreateDb);
			this.Controls.Add(this.rdbReplicateDb);
			this.Controls.Add(this.rdbWriteKey);
			this.Name = "ViewStart";
			this.Controls.SetChildIndex(this.gboDb, 0);
			this.Controls.SetChildIndex(this.lblCaption, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.rdbWriteKey, 0);
			this.Controls.SetChildIndex(this.rdbReplicateDb, 0);
			this.Controls.SetChildIndex(this.rdbCreateDb, 0);
			this.Controls.SetChildIndex(this.rdbBackupDb, 0);
			this.Controls.SetChildIndex(this.rdbBackupDbTiming, 0);
			this.Controls.SetChildIndex(this.rdbSelectDb, 0);
			this.Controls.SetChildIndex(this.rdbRepairDb, 0);
			this.Controls.SetChildIndex(this.rdbWritePwd, 0);
			this.gboDb.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
        
		/// <summary>
		/// Constructor
		/// </summary>
		public ViewStart(Session Session)
		{
			InitializeComponent();
			// Moves the repair option up into the slot of the hidden timed backup option, from 264
			// to 192.
			this.rdbRepairDb.Top = this.rdbBackupDbTiming.Top;
			this.rdbBackupDbTiming.Visible = false;
			this.btnBack.Visible = false;
			// Must be assigned before Localize, EnableTools and PrintComment, which all read the
			// session.
			this.se = Session;
			this.Localize();
			this.EnableTools();
            this.PrintComment();
		}


		/// <summary> 
		/// Clean up any resources being used.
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
			switch (this.se.Language)
			{
				case Language.English:
					this.lblCaption.Text = Application.ProductName;
					this.lblDescription.Text = "With " + Application.ProductName + " you can execute one of the following administrative tasks:";
					this.rdbWriteKey.Text = "Enter licence key";
					this.rdbWritePwd.Text = "Write password in the INI-file";
					this.rdbCreateDb.Text = "Setup server database";
					this.rdbReplicateDb.Text = "Transfer data to another database";
					this.rdbBackupDb.Text = "Backup database";
					this.rdbBackupDbTiming.Text = "Sicherungs-Task einrichten";
					this.rdbSelectDb.Text = "Select database";
					this.rdbRepairDb.Text = "Repair database";
					this.btnOK.Text = "Next >";
					this.btnClose.Text = "Exit";
					break;
				default:
					this.lblCaption.Text = Application.ProductName;
					this.lblDescription.Text = "Mit " + Application.ProductName + " können Sie eine der folgenden administrativen Aufgaben ausführen:";
					this.rdbWriteKey.Text = "Freischaltungsschlüssel eingeben";
					this.rdbWritePwd.Text = "Kennwort in INI-Datei hinterlegen";
					this.rdbCreateDb.Text = "Serverdatenbank erstellen";
					this.rdbReplicateDb.Text = "Daten in eine andere Datenbank übertragen";
					this.rdbBackupDb.Text = "Datenbanksicherung erstellen";
					this.rdbBackupDbTiming.Text = "Sicherungs-Task einrichten";
					this.rdbSelectDb.Text = "Datenbankverbindung ändern";
					this.rdbRepairDb.Text = "Datenbank reparieren";
					this.btnOK.Text = "Weiter >";
					this.btnClose.Text = "Beenden";
					break;
			}

        }

		#region SetNextStep:	Nächsten Arbeitsschritt festlegen
		/// <summary>
		/// The first checked option in this order wins; with none checked the step is Start.
		/// </summary>
		private void SetNextStep()
		{
			if (rdbWriteKey.Checked)
				mNextStep = Steps.WriteKey;
			else if (rdbWritePwd.Checked)
				mNextStep = Steps.WritePwd;
			else if (rdbReplicateDb.Checked)
				mNextStep = Steps.ReplicateDb;
			else if (rdbCreateDb.Checked)
				mNextStep = Steps.CreateDb;
			else if (rdbBackupDb.Checked)
				mNextStep = Steps.BackupDb;
			else if (rdbBackupDbTiming.Checked)
				mNextStep = Steps.BackupDbTiming;
			else if (rdbSelectDb.Checked)
				mNextStep = Steps.SelectDb;
			else if (rdbRepairDb.Checked)
				mNextStep = Steps.RepairDb;
			else
				mNextStep = Steps.Start;	// Direktstart
		}
		#endregion

		#region EnableTools:	Freischalten von Funktionen
		private void EnableTools()
		{
			// Relies on the order of Steps: each task step must compare greater than Start to
			// enable OK.
			btnOK.Enabled = (mNextStep > Steps.Start);
			// Backup is offered only for MSSQL; if it was checked while disabled, the next line
			// unchecks it.
			rdbBackupDb.Enabled = (this.se.DatabaseEngine == DBMS.MSSQL);
			rdbBackupDb.Checked = (rdbBackupDb.Checked && rdbBackupDb.Enabled);
		}
		#endregion
		/// <summary>
		/// Shared Click handler for all eight task options.
		/// </summary>
		private void rdbStep_Click(object sender, System.EventArgs e)
		{
			this.SetNextStep();
			this.EnableTools();
		}

		// Umschalten in ein anderes View-Fenster
		#region btnOK_Click:		Schaltfläche [OK]
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			((FMain1)(this.ParentForm)).ShowView(this.mNextStep);
		}
		#endregion

		#region Clear:			Checkboxen löschen
		/// <summary>
		/// Only direct children whose type is exactly RadioButton are unchecked. The following
		/// calls then reset mNextStep to Start and disable OK.
		/// </summary>
		public void Clear()
		{
			foreach (Control c in this.Controls)
			{
				if (c.GetType() == typeof(RadioButton))
				{
					((RadioButton)c).Checked = false;
				}
			}
			this.SetNextStep();
			this.EnableTools();
		}
		#endregion

		#region Comment:			Angabe der Datenbankquelle
		private void PrintComment()
		{
			this.gboDb.Visible = true;
			this.gboDb.Text = "";
			// Any engine other than Access is shown SQL Server style, with the database name
			// added.
			switch (this.se.DatabaseEngine)
			{
				case DBMS.Access:
					this.lblDb.Text = "DataSource: " + this.se.DS.Connection.DataSource;
					break;
				default:			// MSSQL:
					this.lblDb.Text = "DataSource: " + this.se.DS.Connection.DataSource + "; Database: " + this.se.DS.Connection.Database;
					break;
			}
		}
		#endregion

	}
}
