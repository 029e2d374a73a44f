using System;
using System.Drawing;
using System.Windows.Forms;
using B2Net.Core;

namespace B2Net
{
	/// <summary>
	/// The month picker of the schedule dialog: OK sets frmSchedule.monthsSelected to 1 for each
	/// chosen month and 0 for the others, in that array's order (index 0 is December, 11 January).
	/// </summary>
	public class frmMonths : System.Windows.Forms.Form
	{
		private static readonly string[] monthNames = { "January", "February", "March", "April", "May", "June",
			"July", "August", "September", "October", "November", "December" };
		private System.Windows.Forms.CheckBox[] chkMonths = new System.Windows.Forms.CheckBox[12];
		private System.Windows.Forms.Button btnOK;

		public frmMonths()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			for (int m = 0; m < 12; m++)
			{
				this.chkMonths[m] = new System.Windows.Forms.CheckBox();
				this.chkMonths[m].Location = new System.Drawing.Point(12 + (m / 6) * 120, 12 + (m % 6) * 24);
				this.chkMonths[m].Name = "chk" + monthNames[m];
				this.chkMonths[m].Size = new System.Drawing.Size(110, 20);
				this.chkMonths[m].Text = monthNames[m];
				this.chkMonths[m].Checked = frmSchedule.monthsSelected[11 - m] == 1;
				this.Controls.Add(this.chkMonths[m]);
			}
			this.btnOK = new System.Windows.Forms.Button();
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(165, 160);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 24);
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.AcceptButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(252, 196);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmMonths";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Settings.ProductName + " --> Select Months";
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			for (int m = 0; m < 12; m++)
				frmSchedule.monthsSelected[11 - m] = chkMonths[m].Checked ? 1 : 0;
		}
	}
}
