using System;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
using B2Net.Core;

namespace B2Net
{
	/// <summary>
	/// The home window: the web account and its cloud space, and the ways into Backup, Restore and
	/// Options, each opened with this window as its ParentForm while this window hides.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		/// <summary>The web account's user name and Linux login (tbl_user_details), read at start.</summary>
		public static string pubUserName = "";
		public static string pubLinux = "";

		private string[] usage = new string[3];
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.Label lblSpace;
		private System.Windows.Forms.Panel pnlGraph;
		private VistaButton btnBackup;
		private VistaButton btnRestore;
		private VistaButton btnOptions;

		[STAThread]
		static void Main()
		{
			Application.Run(new frmMain());
		}

		public frmMain()
		{
			InitializeComponent();
			readAccount();
		}

		private void InitializeComponent()
		{
			this.lblUser = new System.Windows.Forms.Label();
			this.lblSpace = new System.Windows.Forms.Label();
			this.pnlGraph = new System.Windows.Forms.Panel();
			this.btnBackup = new VistaButton();
			this.btnRestore = new VistaButton();
			this.btnOptions = new VistaButton();
			this.lblUser.Location = new System.Drawing.Point(24, 20);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(400, 20);
			this.lblSpace.Location = new System.Drawing.Point(24, 48);
			this.lblSpace.Name = "lblSpace";
			this.lblSpace.Size = new System.Drawing.Size(400, 20);
			this.pnlGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlGraph.Location = new System.Drawing.Point(24, 72);
			this.pnlGraph.Name = "pnlGraph";
			this.pnlGraph.Size = new System.Drawing.Size(400, 24);
			this.pnlGraph.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlGraph_Paint);
			this.btnBackup.ButtonText = "Backup";
			this.btnBackup.Location = new System.Drawing.Point(24, 120);
			this.btnBackup.Name = "btnBackup";
			this.btnBackup.Size = new System.Drawing.Size(96, 40);
			this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
			this.btnRestore.ButtonText = "Restore";
			this.btnRestore.Location = new System.Drawing.Point(176, 120);
			this.btnRestore.Name = "btnRestore";
			this.btnRestore.Size = new System.Drawing.Size(96, 40);
			this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
			this.btnOptions.ButtonText = "Options";
			this.btnOptions.Location = new System.Drawing.Point(328, 120);
			this.btnOptions.Name = "btnOptions";
			this.btnOptions.Size = new System.Drawing.Size(96, 40);
			this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(448, 184);
			this.Controls.Add(this.lblUser);
			this.Controls.Add(this.lblSpace);
			this.Controls.Add(this.pnlGraph);
			this.Controls.Add(this.btnBackup);
			this.Controls.Add(this.btnRestore);
			this.Controls.Add(this.btnOptions);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Settings.ProductName;
			this.Load += new System.EventHandler(this.frmMain_Load);
		}

		private void readAccount()
		{
			OleDbConnection con = Utility.OpenConnection();
			OleDbDataReader dr = Utility.GetReader(ref con, "Select vuser_name,vlinux_login from tbl_user_details", null);
			if (dr.Read())
			{
				pubUserName = dr.IsDBNull(0) ? "" : dr.GetString(0);
				pubLinux = dr.IsDBNull(1) ? "" : dr.GetString(1);
			}
			dr.Close();
			con.Close();
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			lblUser.Text = pubUserName.Length > 0 ? "Web account: " + pubUserName : "No web account is set up.";
			drawGraph();
		}

		/// <summary>
		/// Draws the account's cloud space, used against quota, from the web server's figures; with
		/// no answer from the server it shows none.
		/// </summary>
		public void drawGraph()
		{
			usage = test.getUsage(pubUserName);
			long used, quota;
			if (usage.Length >= 2 && long.TryParse(usage[0], out used) && long.TryParse(usage[1], out quota))
				lblSpace.Text = "Cloud space: " + used + " of " + quota + " bytes used";
			else
				lblSpace.Text = "Cloud space: not available";
			pnlGraph.Invalidate();
		}

		private void pnlGraph_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			long used, quota;
			if (usage.Length < 2 || !long.TryParse(usage[0], out used) || !long.TryParse(usage[1], out quota) || quota <= 0)
				return;
			int width = (int)Math.Min(pnlGraph.ClientSize.Width, pnlGraph.ClientSize.Width * used / quota);
			e.Graphics.FillRectangle(Brushes.SteelBlue, 0, 0, width, pnlGraph.ClientSize.Height);
		}

		private void btnBackup_Click(object sender, System.EventArgs e)
		{
			frmBackup backup = new frmBackup();
			backup.ParentForm = this;
			backup.Show();
			Hide();
		}

		private void btnRestore_Click(object sender, System.EventArgs e)
		{
			frmRestore restore = new frmRestore();
			restore.ParentForm = this;
			restore.Show();
			Hide();
		}

		private void btnOptions_Click(object sender, System.EventArgs e)
		{
			frmOptions options = new frmOptions();
			options.ParentForm = this;
			options.Show();
			Hide();
		}
	}
}
