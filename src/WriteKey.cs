/*
 * Step view that takes a licence key from a text box and stores it in OpenTime.ini in the working
 * directory. The constructor resolves the file path, keeps the shared Session and then localizes,
 * so the message texts already contain the path. On OK, Write rejects a blank or whitespace-only
 * key with a warning and an error marker. Otherwise it writes the key through IniFile and reports
 * the outcome, and only success raises the finish event.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LorveVan
{
	/// <summary>
	/// Summary description for ViewWriteKey.
	/// </summary>
	public class ViewWriteKey : LorveVan.ViewGeneral
	{
		private System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Label lblKey;

		private Session se;						// shared vars
		private string mIniFile;				// complete name/path of ini file
		private string mErpText;				// error provider texts
		private string mMsgKeyText, mMsgErrText, mMsgOKText;	// messagebox texts

		private System.ComponentModel.IContainer components = null;

		public ViewWriteKey(Session Session)
		{
			InitializeComponent();

      // The path depends on the process's current directory at construction time, not on where the
      // executable lives.
      mIniFile = System.Environment.CurrentDirectory + "\\OpenTime.ini";

			se = Session;

      // Must run after se is set, because it reads the language from the session.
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
			base.Dispose(disposing);
		}

		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtKey = new System.Windows.Forms.TextBox();
			this.lblKey = new System.Windows.Forms.Label();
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
			// txtKey
			// 
			this.txtKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtKey.Location = new System.Drawing.Point(72, 172);
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new System.Drawing.Size(340, 21);
			this.txtKey.TabIndex = 11;
			this.txtKey.Text = "";
			this.txtKey.TextChanged += new System.EventHandler(this.txtKey_TextChanged);
			// 
			// lblKey
			// 
			this.lblKey.Location = new System.Drawing.Point(12, 172);
			this.lblKey.Name = "lblKey";
			this.lblKey.Size = new System.Drawing.Size(60, 20);
			this.lblKey.TabIndex = 10;
			this.lblKey.Text = "lblKey";
			this.lblKey.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ViewWriteKey
			// 
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.lblKey);
			this.Name = "ViewWriteKey";
			this.Controls.SetChildIndex(this.lblCaption, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.lblKey, 0);
			this.Controls.SetChildIndex(this.txtKey, 0);
			this.ResumeLayout(false);

		}
		#endregion

    /// <summary>
    /// English is chosen only for Language.English. Any other value falls through to German, which
    /// also sets the Close button's text.
    /// </summary>
    private void Localize()
    {
      Language lang = se.Language;

			if(lang == Language.English)
			{
				lblCaption.Text = "Enter licence key";
				lblDescription.Text = "The licence key will be written in the file 'OpenTime.ini'.";
				lblKey.Text = "Licence Key:";
				btnBack.Text = "< Back";					
				btnOK.Text = "Execute";

        mErpText = "Empty key";
				mMsgErrText = "Error writing in " + mIniFile;
				mMsgKeyText = "You entered an empty key.";
        mMsgOKText = "The key has been written in the " + mIniFile + ".";
			}
			else
			{
				// German is default
				lblCaption.Text = "Freischaltungschlüssel eingeben";
				lblDescription.Text = "Der Schlüssel für die Freischaltung des lizensierten Leistungsumfangs wird in der Datei 'OpenTime.ini' hinterlegt.";
				lblKey.Text = "Schlüssel:";
				btnBack.Text = "< Zurück";
				btnOK.Text = "Ausführen";
        btnClose.Text = "Abbrechen";

        mErpText = "Leerer Schlüssel";
				mMsgErrText = "Fehler beim Schreiben in die " + mIniFile;
				mMsgKeyText = "Sie haben einen leeren Schlüssel eingegeben.";
        mMsgOKText = "Der Schlüssel wurde in der " + mIniFile + " hinterlegt.";
			}
    }

    private void btnBack_Click(object sender, System.EventArgs e)
    {
      errProvider.SetError(txtKey, "");

      BackClick();
    }

    private void btnOK_Click(object sender, System.EventArgs e)
    {
      if (Write())
      {
        errProvider.SetError(txtKey, "");
        
        FinishClick();
      }
    }

    public bool Write()
    {
      // Trim is used only for this check; the key is written as typed, surrounding spaces
      // included.
      if (txtKey.Text.Trim() == "")
      {
        MessageBox.Show(mMsgKeyText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        errProvider.SetError(txtKey, mErpText);

        return false;
      }

      IniFile ini = new IniFile(mIniFile);

      // Stores the key under section Database, entry Unlocked. A false return from IniFile leads
      // to the error message and keeps the user on this view.
      if(ini.WriteValue("Database", "Unlocked", txtKey.Text))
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

    /// <summary>
    /// Any edit removes the empty-key marker, so it shows only until the user starts typing again.
    /// </summary>
    private void txtKey_TextChanged(object sender, System.EventArgs e)
    {
      errProvider.SetError(txtKey, "");
    }
  }
}
