using System;
using System.Drawing;
using System.Windows.Forms;
using B2Net.Core;

namespace B2Net
{
	/// <summary>
	/// Asks for the encryption key of a backup; getkey() returns what the user typed.
	/// </summary>
	public class frmGetkey : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblKey;
		private System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Button btnOK;

		public frmGetkey()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblKey = new System.Windows.Forms.Label();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.lblKey.Location = new System.Drawing.Point(12, 12);
			this.lblKey.Size = new System.Drawing.Size(300, 20);
			this.lblKey.Text = "Please enter the encryption key of this backup:";
			this.txtKey.Location = new System.Drawing.Point(12, 36);
			this.txtKey.Name = "txtKey";
			this.txtKey.PasswordChar = '*';
			this.txtKey.Size = new System.Drawing.Size(300, 20);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(237, 66);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 24);
			this.btnOK.Text = "OK";
			this.AcceptButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(324, 100);
			this.Controls.Add(this.lblKey);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmGetkey";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Settings.ProductName + " --> Encryption Key";
		}

		public string getkey()
		{
			return txtKey.Text;
		}
	}
}
