using System;
using System.Drawing;
using System.Windows.Forms;

namespace B2Net
{
	/// <summary>
	/// A screen opened from the main window (its ParentForm): View Backups opens frmView with this
	/// screen as the opener it goes back to, Main (or closing) returns to the main window.
	/// </summary>
	public class frmScreen : System.Windows.Forms.Form
	{
		public frmMain ParentForm;
		protected VistaButton btnView;
		protected VistaButton btnMain;

		public frmScreen()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.btnView = new VistaButton();
			this.btnMain = new VistaButton();
			this.btnView.ButtonText = "View Backups";
			this.btnView.Location = new System.Drawing.Point(24, 120);
			this.btnView.Name = "btnView";
			this.btnView.Size = new System.Drawing.Size(96, 40);
			this.btnView.Click += new System.EventHandler(this.btnView_Click);
			this.btnMain.ButtonText = "Main";
			this.btnMain.Location = new System.Drawing.Point(328, 120);
			this.btnMain.Name = "btnMain";
			this.btnMain.Size = new System.Drawing.Size(96, 40);
			this.btnMain.Click += new System.EventHandler(this.btnMain_Click);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(448, 184);
			this.Controls.Add(this.btnView);
			this.Controls.Add(this.btnMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Closed += new System.EventHandler(this.frmScreen_Closed);
		}

		/// <summary>Makes this screen the opener that frmView goes back to.</summary>
		protected virtual void setOpener(frmView view)
		{
		}

		private void btnView_Click(object sender, System.EventArgs e)
		{
			frmView view = new frmView();
			setOpener(view);
			view.Show();
			Hide();
		}

		private void btnMain_Click(object sender, System.EventArgs e)
		{
			ParentForm.Show();
			Dispose();
		}

		private void frmScreen_Closed(object sender, System.EventArgs e)
		{
			ParentForm.Show();
		}
	}
}
