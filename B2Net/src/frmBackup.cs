using B2Net.Core;

namespace B2Net
{
	/// <summary>The Backup screen: the way to View Backups and back to the main window.</summary>
	public class frmBackup : frmScreen
	{
		public frmBackup()
		{
			this.Name = "frmBackup";
			this.Text = Settings.ProductName + " --> Backup";
		}

		protected override void setOpener(frmView view)
		{
			view.ParentView = this;
		}
	}
}
