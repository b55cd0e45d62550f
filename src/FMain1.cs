/*
 * Hosts the program's main window. Main opens a Session and, when the first Initialize fails, asks
 * for the database password through FPassword before one more try, then runs the window with that
 * session. The constructor builds one view per work step, all sharing the session and all placed
 * in the window at once. ShowView makes just one of them visible by its position in mViews.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LorveVan
{
	/// <summary>
	/// Hauptfenster: hält für jeden Arbeitsschritt eine Ansicht und zeigt jeweils eine davon.
	/// </summary>
	public class FMain1 : System.Windows.Forms.Form
	{
		private LorveVan.ViewStart mViewStart;
		private LorveVan.ViewWritePwd mViewWritePwd;
		private LorveVan.ViewWriteKey mViewWriteKey;
		private LorveVan.ViewSelectDb mViewSelectDb;
		private LorveVan.ViewReplicateDb mViewReplicateDb;
		private LorveVan.ViewCreateDb mViewCreateDb;
		private LorveVan.ViewBackupDb mViewBackupDb;
		private LorveVan.ViewBackupDbTiming mViewBackupDbTiming;
		private LorveVan.ViewRepairDb mViewRepairDb;
		/// <summary>
		/// ShowView indexes this by the integer value of Steps, so its order must follow that
		/// enumeration; a step whose value lies outside the array leaves every view hidden.
		/// </summary>
		private LorveVan.ViewGeneral[] mViews;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FMain1(Session session)
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent(session);
			this.Text = Application.ProductName;
			// Reihenfolge wie in der Aufzählung Steps
			this.mViews = new ViewGeneral[] {this.mViewStart, this.mViewWritePwd, this.mViewWriteKey, this.mViewSelectDb,
				this.mViewReplicateDb, this.mViewCreateDb, this.mViewBackupDb, this.mViewBackupDbTiming, this.mViewRepairDb};
			// mViews must be filled before this call, since ShowView reads it.
			this.ShowView(Steps.Start);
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent(Session session)
		{
			this.mViewStart = new LorveVan.ViewStart(session);
			this.mViewWritePwd = new LorveVan.ViewWritePwd(session);
			this.mViewWriteKey = new LorveVan.ViewWriteKey(session);
			this.mViewSelectDb = new LorveVan.ViewSelectDb(session);
			this.mViewReplicateDb = new LorveVan.ViewReplicateDb(session);
			this.mViewCreateDb = new LorveVan.ViewCreateDb(session);
			this.mViewBackupDb = new LorveVan.ViewBackupDb(session);
			this.mViewBackupDbTiming = new LorveVan.ViewBackupDbTiming(session);
			this.mViewRepairDb = new LorveVan.ViewRepairDb(session);
			this.SuspendLayout();
			// 
			// FMain1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(427, 350);
			this.Controls.Add(this.mViewStart);
			this.Controls.Add(this.mViewWritePwd);
			this.Controls.Add(this.mViewWriteKey);
			this.Controls.Add(this.mViewSelectDb);
			this.Controls.Add(this.mViewReplicateDb);
			this.Controls.Add(this.mViewCreateDb);
			this.Controls.Add(this.mViewBackupDb);
			this.Controls.Add(this.mViewBackupDbTiming);
			this.Controls.Add(this.mViewRepairDb);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "FMain1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion

		#region Main:			Programmstart
		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		[STAThread]
		static void Main()
		{
			string error;

			Session session = new Session();
			// Any failure here leads to the password prompt; the first error text is dropped, and
			// only a failure of the second try is shown.
			if (!session.Initialize(out error))
			{
				// Kennwort der Datenbank abfragen
				FPassword fPassword = new FPassword();
				if (fPassword.ShowDialog() != DialogResult.OK)
				{
					// Cancelling the prompt ends the program without any message.
					return;
				}
				session.DatabasePassword = fPassword.Password;
				fPassword.Dispose();
				if (!session.Initialize(out error))
				{
					MessageBox.Show(error, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			Application.Run(new FMain1(session));
		}
		#endregion

		#region ShowView:		Ansicht eines Arbeitsschritts zeigen
		public void ShowView(Steps step)
		{
			for (int i = 0; i < this.mViews.Length; i++)
			{
				// Example: with mViewSelectDb as the fourth entry, Steps.SelectDb must have the
				// value 3 to make that view the only visible one.
				this.mViews[i].Visible = (i == (int) step);
			}
			if (step == Steps.SelectDb)
			{
				// Only the database selection view is refreshed each time it is shown.
				this.mViewSelectDb.RefreshView();
			}
		}
		#endregion

		#region ClearStart:		Startansicht zurücksetzen
		public void ClearStart()
		{
			this.mViewStart.Clear();
		}
		#endregion
	}
}
