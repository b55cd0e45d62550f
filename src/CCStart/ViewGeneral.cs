/*
 * Builds a reusable view panel with a large caption, a description, a hidden database status box
 * and a bottom strip of Back, OK and Close buttons. Close shuts the hosting form. Back and
 * FinishClick cast the hosting form to FMain1 and return it to the Start step, and FinishClick
 * clears the start state first. The designer wires no click handler to OK here.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LorveVan
{
	/// <summary>
	/// Summary description for ViewGeneral.
	/// </summary>
	public class ViewGeneral : System.Windows.Forms.UserControl
	{
		public System.Windows.Forms.Button btnBack;
		public System.Windows.Forms.Button btnOK;
		public System.Windows.Forms.Button btnClose;
		public System.Windows.Forms.Label lblDescription;
		public System.Windows.Forms.Label lblCaption;
		public System.Windows.Forms.ErrorProvider errProvider;
		public System.Windows.Forms.Label lblDb;
		/// <summary>
		/// Hidden by the designer; it only appears once code sets Visible to true.
		/// </summary>
		public System.Windows.Forms.GroupBox gboDb;
		private System.Windows.Forms.Panel pnlBottom;
		private System.ComponentModel.Container components = null;

		public ViewGeneral()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.lblCaption = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.errProvider = new System.Windows.Forms.ErrorProvider();
			this.gboDb = new System.Windows.Forms.GroupBox();
			this.lblDb = new System.Windows.Forms.Label();
			this.pnlBottom.SuspendLayout();
			this.gboDb.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBottom
			// 
			this.pnlBottom.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(221)), ((System.Byte)(136)));
			this.pnlBottom.Controls.Add(this.btnBack);
			this.pnlBottom.Controls.Add(this.btnOK);
			this.pnlBottom.Controls.Add(this.btnClose);
			this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBottom.Location = new System.Drawing.Point(0, 310);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new System.Drawing.Size(427, 40);
			this.pnlBottom.TabIndex = 2;
			// 
			// btnBack
			// 
			this.btnBack.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnBack.BackColor = System.Drawing.SystemColors.Control;
			this.btnBack.Location = new System.Drawing.Point(119, 9);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(96, 23);
			this.btnBack.TabIndex = 2;
			this.btnBack.Text = "Back";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.BackColor = System.Drawing.SystemColors.Control;
			this.btnOK.Location = new System.Drawing.Point(219, 9);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// btnClose
			// 
			this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnClose.BackColor = System.Drawing.SystemColors.Control;
			this.btnClose.Location = new System.Drawing.Point(323, 9);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(96, 23);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblCaption
			// 
			this.lblCaption.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(221)), ((System.Byte)(136)));
			this.lblCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCaption.Location = new System.Drawing.Point(0, 0);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(427, 32);
			this.lblCaption.TabIndex = 3;
			this.lblCaption.Text = "Top";
			this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblDescription
			// 
			this.lblDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDescription.Location = new System.Drawing.Point(8, 40);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(412, 70);
			this.lblDescription.TabIndex = 4;
			this.lblDescription.Text = "Description";
			// 
			// errProvider
			// 
			this.errProvider.ContainerControl = this;
			// 
			// gboDb
			// 
			this.gboDb.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(187)));
			this.gboDb.Controls.Add(this.lblDb);
			this.gboDb.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.gboDb.Location = new System.Drawing.Point(-1, 276);
			this.gboDb.Name = "gboDb";
			this.gboDb.Size = new System.Drawing.Size(430, 36);
			this.gboDb.TabIndex = 5;
			this.gboDb.TabStop = false;
			this.gboDb.Visible = false;
			// 
			// lblDb
			// 
			this.lblDb.BackColor = System.Drawing.Color.Transparent;
			this.lblDb.Location = new System.Drawing.Point(4, 12);
			this.lblDb.Name = "lblDb";
			this.lblDb.Size = new System.Drawing.Size(416, 20);
			this.lblDb.TabIndex = 0;
			this.lblDb.Text = "lblDb";
			this.lblDb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ViewGeneral
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(187)));
			this.Controls.Add(this.pnlBottom);
			this.Controls.Add(this.gboDb);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lblCaption);
			this.Name = "ViewGeneral";
			this.Size = new System.Drawing.Size(427, 350);
			this.pnlBottom.ResumeLayout(false);
			this.gboDb.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// Closes the whole hosting form, not just this view; ParentForm must be non-null once
			// the control is placed.
			ParentForm.Close();
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			BackClick();
		}
		/// <summary>
		/// Public so other code can trigger the same navigation as the Back button; the cast throws
		/// InvalidCastException unless the host form is an FMain1.
		/// </summary>
		public void BackClick()
		{
			((FMain1)ParentForm).ShowView(Steps.Start);
		}

		/// <summary>
		/// Clears the start state before showing the Start view, so that view opens with its state
		/// already reset.
		/// </summary>
		public void FinishClick()
		{
			((FMain1)ParentForm).ClearStart();
			((FMain1)ParentForm).ShowView(Steps.Start);
		}
	}
}
