/*
 * Step view that asks for a password twice and stores it in OpenTime.ini under the working
 * directory, encrypted via Session.Encrypt, when both entries match exactly. The constructor
 * resolves the path, keeps the Session and localizes, in that order: the message texts embed the
 * path, and the language comes from the session. A mismatch shows a warning and marks the
 * confirmation box, and editing either box removes that mark. Success clears both boxes before
 * raising the finish event, and going back clears them too.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LorveVan
{
	/// <summary>
	/// Summary description for ViewWritePwd.
	/// </summary>
	public class ViewWritePwd : LorveVan.ViewGeneral
	{
		private System.Windows.Forms.TextBox txtConfirmPwd;
		private System.Windows.Forms.Label lblConfirmPwd;
		private System.Windows.Forms.TextBox txtPwd;
		private System.Windows.Forms.Label lblPwd;

    private Session se;						// shared vars
		private string mIniFile;				// complete name/path of ini file
		private string mErpText;				// error provider texts
    private string mMsgPwdText, mMsgErrText, mMsgOKText;	// messagebox texts
		
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
		private System.ComponentModel.IContainer components = null;

    public ViewWritePwd(Session Session)
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

      mIniFile = System.Environment.CurrentDirectory + "\\OpenTime.ini";
			

			//
      // Initialisieren der Shared Variables
			//
			se = Session;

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
			base.Dispose(disposing);
		}

		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
      this.txtConfirmPwd = new System.Windows.Forms.TextBox();
			this.lblConfirmPwd = new System.Windows.Forms.Label();
			this.txtPwd = new System.Windows.Forms.TextBox();
			this.lblPwd = new System.Windows.Forms.Label();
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
			// txtConfirmPwd
			// 
			this.txtConfirmPwd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtConfirmPwd.Location = new System.Drawing.Point(200, 181);
			this.txtConfirmPwd.Name = "txtConfirmPwd";
			this.txtConfirmPwd.PasswordChar = '*';
			this.txtConfirmPwd.Size = new System.Drawing.Size(144, 21);
			this.txtConfirmPwd.TabIndex = 13;
			this.txtConfirmPwd.Text = "";
			this.txtConfirmPwd.TextChanged += new System.EventHandler(this.txtPwd_TextChanged);
			// 
			// lblConfirmPwd
			// 
			this.lblConfirmPwd.Location = new System.Drawing.Point(84, 181);
			this.lblConfirmPwd.Name = "lblConfirmPwd";
			this.lblConfirmPwd.Size = new System.Drawing.Size(112, 20);
			this.lblConfirmPwd.TabIndex = 12;
			this.lblConfirmPwd.Text = "lblConfirmPwd";
			this.lblConfirmPwd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtPwd
			// 
			this.txtPwd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtPwd.Location = new System.Drawing.Point(200, 149);
			this.txtPwd.Name = "txtPwd";
			this.txtPwd.PasswordChar = '*';
			this.txtPwd.Size = new System.Drawing.Size(144, 21);
			this.txtPwd.TabIndex = 11;
			this.txtPwd.Text = "";
			this.txtPwd.TextChanged += new System.EventHandler(this.txtPwd_TextChanged);
			// 
			// lblPwd
			// 
			this.lblPwd.Location = new System.Drawing.Point(84, 149);
			this.lblPwd.Name = "lblPwd";
			this.lblPwd.Size = new System.Drawing.Size(112, 20);
			this.lblPwd.TabIndex = 10;
			this.lblPwd.Text = "lblPwd";
			this.lblPwd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ViewWritePwd
			// 
			this.Controls.Add(this.txtConfirmPwd);
			this.Controls.Add(this.lblConfirmPwd);
			this.Controls.Add(this.txtPwd);
			this.Controls.Add(this.lblPwd);
			this.Name = "ViewWritePwd";
			this.Controls.SetChildIndex(this.lblCaption, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.lblPwd, 0);
			this.Controls.SetChildIndex(this.txtPwd, 0);
			this.Controls.SetChildIndex(this.lblConfirmPwd, 0);
			this.Controls.SetChildIndex(this.txtConfirmPwd, 0);
			this.ResumeLayout(false);

		}
		#endregion

		private void Localize()
		{
			//
			// language processing --> english or german (default)
			Language lang = se.Language;

			if(lang == Language.English)
			{
				lblCaption.Text = "Write password";
				lblDescription.Text = "The password for the connection to the OpenTime database will be written encodedly in the file 'OpenTime.ini'.";
				lblPwd.Text = "Password:";
				lblConfirmPwd.Text = "Confirm password:";
				btnBack.Text = "< Back";					
				btnOK.Text = "Execute";

        mMsgOKText = "The password has been written encodedly in the file '" + mIniFile + "'.";
        mMsgErrText = "Error writing in the file '" + mIniFile + "'";
        mMsgPwdText = "The passwords are different.";
        // The error marker on the confirmation box reuses the mismatch message.
        mErpText = mMsgPwdText;
        
        
			}
			else
			{
				// German is default
				lblCaption.Text = "Kennwort hinterlegen";
				lblDescription.Text = "Das Kennwort für die Verbindung zur OpenTime-Datenbank wird verschlüsselt in der Datei 'OpenTime.ini' hinterlegt.";
				lblPwd.Text = "Kennwort:";
				lblConfirmPwd.Text = "Kennwort bestätigen:";
				btnBack.Text = "< Zurück";
				btnOK.Text = "Ausführen";
        btnClose.Text = "Abbrechen";

        mMsgOKText = "Das Kennwort wurde in der Datei '" + mIniFile + "' verschlüsselt hinterlegt.";
				mMsgErrText = "Fehler beim Schreiben in die Datei '" + mIniFile + "'";
				mMsgPwdText = "Die Kennwörter unterscheiden sich.";
				mErpText = mMsgPwdText;
			}
		}

    public bool Write()
		{
			// password processing ok?
			if(txtPwd.Text.Equals(txtConfirmPwd.Text))
			{
        // get Filename	of ini-file
        
        IniFile ini = new IniFile(mIniFile);

        // Only the encrypted form is stored, under section Database, entry Password.
        if (ini.WriteValue("Database", "Password", Session.Encrypt(txtPwd.Text)))
        {
          MessageBox.Show(mMsgOKText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
          return true;
        }
        else
        {
          MessageBox.Show(mMsgErrText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return false;
        }
      }
      else
      {
        MessageBox.Show(mMsgPwdText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				errProvider.SetError(txtConfirmPwd, mErpText);
				return false;
      }
        
    }

    private void btnOK_Click(object sender, System.EventArgs e)
    {
      if (Write())
      {
        // Clearing happens before FinishClick so the typed password does not stay in the boxes
        // once the step is left.
        Clear();

        FinishClick();
      }
      
     
    }

    private void Clear()
		{
      // Clear the values
      txtPwd.Text = "";
			txtConfirmPwd.Text = "";
      errProvider.SetError(txtConfirmPwd, "");
		}

    /// <summary>
    /// Performs the same sequence as btnBack_Click: clear the fields, then raise the back event.
    /// </summary>
    private void Back()
		{
      Clear();
      BackClick();
		}

    /// <summary>
    /// Both password boxes share this handler, and the marker always sits on the confirmation box,
    /// so either edit clears it.
    /// </summary>
    private void txtPwd_TextChanged(object sender, System.EventArgs e)
    {
      errProvider.SetError(txtConfirmPwd, "");
    }

    private void btnBack_Click(object sender, System.EventArgs e)
    {
      // Clearing before BackClick means a return to this step starts with empty boxes and no
      // marker.
      Clear();

      BackClick();
    }
	}
}
