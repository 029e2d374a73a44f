using System;
using System.Data.OleDb;
using System.Windows.Forms;
using B2Net.Core;

namespace B2Net
{
	/// <summary>
	/// The Options screen: the account's cloud space figures and whether the web account is set
	/// up, the way to View Backups and back to the main window.
	/// </summary>
	public class frmOptions : frmScreen
	{
		private System.Windows.Forms.Label lblStatistics;
		private System.Windows.Forms.Label lblUserstate;

		public frmOptions()
		{
			this.lblStatistics = new System.Windows.Forms.Label();
			this.lblUserstate = new System.Windows.Forms.Label();
			this.lblStatistics.Location = new System.Drawing.Point(24, 20);
			this.lblStatistics.Name = "lblStatistics";
			this.lblStatistics.Size = new System.Drawing.Size(400, 48);
			this.lblUserstate.Location = new System.Drawing.Point(24, 68);
			this.lblUserstate.Name = "lblUserstate";
			this.lblUserstate.Size = new System.Drawing.Size(400, 20);
			this.Controls.Add(this.lblStatistics);
			this.Controls.Add(this.lblUserstate);
			this.Name = "frmOptions";
			this.Text = Settings.ProductName + " --> Options";
			setStatistics();
			setUserstate();
		}

		protected override void setOpener(frmView view)
		{
			view.Optview = this;
		}

		/// <summary>The account's cloud space: used, quota and free, as the web server gives them.</summary>
		public void setStatistics()
		{
			string[] usage = test.getUsage(frmMain.pubUserName);
			if (usage.Length >= 3 && usage[2] != null)
				lblStatistics.Text = "Used space: " + usage[0] + " bytes\nTotal space: " + usage[1] + " bytes\nFree space: " + usage[2].Trim() + " bytes";
			else
				lblStatistics.Text = "Cloud space figures are not available.";
		}

		/// <summary>Whether the web account is set up (a row of tbl_user_details with vstatus I).</summary>
		public void setUserstate()
		{
			OleDbConnection con = Utility.OpenConnection();
			OleDbDataReader dr = Utility.GetReader(ref con, "Select vstatus from tbl_user_details where vstatus='I'", null);
			lblUserstate.Text = dr.Read() ? "Web account: set up" : "Web account: not set up";
			dr.Close();
			con.Close();
		}
	}
}
