using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LorveVan
{
	/// <summary>
	/// Summary description for ViewBackupDbTiming.
	/// </summary>
	public class ViewBackupDbTiming : LorveVan.ViewGeneral
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private Session se;
	
		public ViewBackupDbTiming(Session Session)
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
			// The session must be stored before Localize, and Localize runs after
			// InitializeComponent because it writes to the controls.
			se = Session;
			Localize();
		}

		/// <summary> 
		/// Clean up any resources being used.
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
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// btnBack
			// 
			this.btnBack.Location = new System.Drawing.Point(119, 9);
			this.btnBack.Name = "btnBack";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(219, 9);
			this.btnOK.Name = "btnOK";
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(323, 9);
			this.btnClose.Name = "btnClose";
			// 
			// lblDescription
			// 
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(412, 70);
			// 
			// lblCaption
			// 
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(427, 32);
			// 
			// ViewBackupDbTiming
			// 
			this.Name = "ViewBackupDbTiming";
			this.Size = new System.Drawing.Size(427, 350);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The texts are fixed German whatever the session language. Caption and description stay
		/// empty.
		/// </summary>
		private void Localize()
		{
			lblCaption.Text = "";
			lblDescription.Text = "";
			btnBack.Text = "< Zurück";
			btnOK.Text = "Ausführen";
			btnClose.Text = "Abbrechen";
		}
	}
}
