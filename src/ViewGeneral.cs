/*
 * Base user control for the step views, with a caption panel on top and a button bar at the
 * bottom. The caption panel holds a title, a description and a logo. The bar holds Back, OK and
 * Close. Subclasses set the texts, wire Back and OK themselves, and call FinishClick or BackClick
 * to raise the matching events. Only Close is wired here, and it goes straight to OnCloseClick.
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
		protected System.Windows.Forms.Panel pnlCaption;
		protected System.Windows.Forms.PictureBox picOpenTimeLogo;
		protected System.Windows.Forms.Label lblCaption;
		protected System.Windows.Forms.Label lblDescription;
		protected System.Windows.Forms.Panel pnlControls;
		protected System.Windows.Forms.Button btnBack;
		protected System.Windows.Forms.Button btnOK;
		protected System.Windows.Forms.Button btnClose;
		protected System.Windows.Forms.ErrorProvider errProvider;
    private System.ComponentModel.IContainer components;

    public event EventHandler OnCloseClick;
    public event EventHandler OnFinishClick;
    public event EventHandler OnBackClick;

    public ViewGeneral()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ViewGeneral));
			this.pnlCaption = new System.Windows.Forms.Panel();
			this.picOpenTimeLogo = new System.Windows.Forms.PictureBox();
			this.lblCaption = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.pnlControls = new System.Windows.Forms.Panel();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.errProvider = new System.Windows.Forms.ErrorProvider();
			this.pnlCaption.SuspendLayout();
			this.pnlControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlCaption
			// 
			this.pnlCaption.BackColor = System.Drawing.SystemColors.Info;
			this.pnlCaption.Controls.Add(this.picOpenTimeLogo);
			this.pnlCaption.Controls.Add(this.lblCaption);
			this.pnlCaption.Controls.Add(this.lblDescription);
			this.pnlCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCaption.Name = "pnlCaption";
			this.pnlCaption.Size = new System.Drawing.Size(428, 88);
			this.pnlCaption.TabIndex = 0;
			// 
			// picOpenTimeLogo
			// 
			this.picOpenTimeLogo.BackColor = System.Drawing.SystemColors.Info;
			this.picOpenTimeLogo.Image = ((System.Drawing.Bitmap)(resources.GetObject("picOpenTimeLogo.Image")));
			this.picOpenTimeLogo.Location = new System.Drawing.Point(348, 8);
			this.picOpenTimeLogo.Name = "picOpenTimeLogo";
			this.picOpenTimeLogo.Size = new System.Drawing.Size(72, 72);
			this.picOpenTimeLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picOpenTimeLogo.TabIndex = 3;
			this.picOpenTimeLogo.TabStop = false;
			// 
			// lblCaption
			// 
			this.lblCaption.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCaption.Location = new System.Drawing.Point(24, 16);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(296, 24);
			this.lblCaption.TabIndex = 1;
			this.lblCaption.Text = "lblCaption";
			this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(48, 48);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(352, 32);
			this.lblDescription.TabIndex = 2;
			this.lblDescription.Text = "lblDescription";
			this.lblDescription.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// pnlControls
			// 
			this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
			this.pnlControls.Controls.Add(this.btnBack);
			this.pnlControls.Controls.Add(this.btnOK);
			this.pnlControls.Controls.Add(this.btnClose);
			this.pnlControls.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(428, 40);
			this.pnlControls.TabIndex = 1;
			// 
			// btnBack
			// 
			this.btnBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(72, 24);
			this.btnBack.TabIndex = 2;
			this.btnBack.Text = "btnBack";
			this.btnBack.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnOK
			// 
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 24);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "btnOK";
			this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnClose
			// 
			this.btnClose.BackColor = System.Drawing.SystemColors.Control;
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(72, 24);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "btnClose";
			this.btnClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// errProvider
			// 
			this.errProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
			this.errProvider.ContainerControl = this;
			// 
			// ViewGeneral
			// 
			this.Controls.Add(this.pnlControls);
			this.Controls.Add(this.pnlCaption);
			this.Name = "ViewGeneral";
			this.Size = new System.Drawing.Size(428, 312);
			this.pnlCaption.ResumeLayout(false);
			this.pnlControls.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// Passes the close button itself on as the sender, so subscribers see the button
			// rather than this view.
			OnCloseClick(sender, e);
		}

		public void FinishClick()
		{
			// Subclasses call this once their step has succeeded. The sender is this view with
			// empty event arguments.
			OnFinishClick(this, new System.EventArgs());
		}

		public void BackClick()
		{
			OnBackClick(this, new System.EventArgs());
		}
	}
}
