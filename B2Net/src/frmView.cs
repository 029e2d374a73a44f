/*
 * Lists the user's backup jobs in a tree, shows the selected job's sources, destination and
 * schedule, and fills a grid with backup log rows. It also lets the user delete a whole job or one
 * stored copy, or start a backup at once. Selecting or right-clicking a tree node writes the
 * chosen job and copy date into hidden labels and hidden radio buttons, and deleteJob, backupMain
 * and backupLocal read that state back. A deletion removes files either locally or on the web
 * server through batch files and ssh, deletes the job's scheduled task, removes the local rows in
 * one transaction, and after a web deletion pushes the local database file to the server with
 * rsync. Long work runs on a worker thread while the UI thread disables the form and pumps
 * messages until the thread ends.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Threading;
using B2Net.Core;
using B2Net.Core.Themes;
using System.Diagnostics;
using System.Net;

namespace B2Net
{
	/// <summary>
	/// Summary description for frmView.
	/// </summary>
	public class frmView : System.Windows.Forms.Form
	{
		/// <summary>
		/// Result of the last backupLocal run, shared by every frmView instance because it is
		/// static; backupMain shows success only when it reads "S" after the worker thread has
		/// ended.
		/// </summary>
		public static string threadStatus = "D";
		private System.Windows.Forms.DataGrid dgShowHistory;
		/// <summary>
		/// Optview, ParentView and ResView hold the form that opened this one; changeStati and the
		/// Back and Main buttons act on whichever one has both of the other two null.
		/// </summary>
		public frmOptions Optview;
		public frmBackup ParentView;
		public frmRestore ResView;
		
		/// <summary>
		/// Copied from frmMain's static fields when the form is constructed, so later changes to
		/// frmMain's values do not reach these copies.
		/// </summary>
		string pubusername = frmMain.pubUserName;
		string publinux = frmMain.pubLinux;		
		private System.Windows.Forms.TreeView treeJobs;
		private System.Windows.Forms.ListView lvSource;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblSchedule;
		private System.Windows.Forms.Label lblDestination;
		private B2Net.VistaButton vistaButton3;
		private B2Net.VistaButton btnBack;
		private B2Net.VistaButton btnDelete;
		private System.Windows.Forms.Label lblStatus;
		/// <summary>
		/// Hidden label that holds the selected job name; lblVersion holds the selected copy date,
		/// and both feed the delete and backup code.
		/// </summary>
		private System.Windows.Forms.Label lblJob;
		/// <summary>
		/// Hidden radio buttons that carry the delete mode: deleteJob removes the whole job when
		/// rdDelComplete is checked and one copy otherwise.
		/// </summary>
		private System.Windows.Forms.RadioButton rdDelData;
		private System.Windows.Forms.RadioButton rdDelComplete;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.ContextMenu mnuDelete;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.GroupBox groupBox1;
		private B2Net.VistaButton vistaButton1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The tree is filled here, before the Load event builds the history grid.
		/// </summary>
		public frmView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			loadJobs();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmView));
			this.dgShowHistory = new System.Windows.Forms.DataGrid();
			this.treeJobs = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.lvSource = new System.Windows.Forms.ListView();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblSchedule = new System.Windows.Forms.Label();
			this.lblDestination = new System.Windows.Forms.Label();
			this.vistaButton3 = new B2Net.VistaButton();
			this.btnBack = new B2Net.VistaButton();
			this.btnDelete = new B2Net.VistaButton();
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblJob = new System.Windows.Forms.Label();
			this.rdDelData = new System.Windows.Forms.RadioButton();
			this.rdDelComplete = new System.Windows.Forms.RadioButton();
			this.lblVersion = new System.Windows.Forms.Label();
			this.mnuDelete = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.vistaButton1 = new B2Net.VistaButton();
			((System.ComponentModel.ISupportInitialize)(this.dgShowHistory)).BeginInit();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgShowHistory
			// 
			this.dgShowHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dgShowHistory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dgShowHistory.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			this.dgShowHistory.CaptionText = "                                                                   View Backup History";
			this.dgShowHistory.DataMember = "";
			this.dgShowHistory.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgShowHistory.Location = new System.Drawing.Point(26, 258);
			this.dgShowHistory.Name = "dgShowHistory";
			this.dgShowHistory.ReadOnly = true;
			this.dgShowHistory.Size = new System.Drawing.Size(630, 224);
			this.dgShowHistory.TabIndex = 7;
			// 
			// treeJobs
			// 
			this.treeJobs.BackColor = System.Drawing.Color.Gainsboro;
			this.treeJobs.ImageList = this.imageList1;
			this.treeJobs.Location = new System.Drawing.Point(27, 64);
			this.treeJobs.Name = "treeJobs";
			this.treeJobs.Size = new System.Drawing.Size(344, 184);
			this.treeJobs.TabIndex = 63;
			this.treeJobs.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeJobs_MouseUp);
			this.treeJobs.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeJobs_AfterSelect);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lvSource
			// 
			this.lvSource.BackColor = System.Drawing.SystemColors.Window;
			this.lvSource.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lvSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lvSource.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvSource.Location = new System.Drawing.Point(370, 64);
			this.lvSource.Name = "lvSource";
			this.lvSource.Size = new System.Drawing.Size(288, 88);
			this.lvSource.TabIndex = 64;
			this.lvSource.View = System.Windows.Forms.View.Details;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Gainsboro;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.lblSchedule);
			this.panel1.Controls.Add(this.lblDestination);
			this.panel1.Location = new System.Drawing.Point(370, 152);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(288, 96);
			this.panel1.TabIndex = 67;
			// 
			// lblSchedule
			// 
			this.lblSchedule.BackColor = System.Drawing.Color.Transparent;
			this.lblSchedule.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lblSchedule.Location = new System.Drawing.Point(8, 40);
			this.lblSchedule.Name = "lblSchedule";
			this.lblSchedule.Size = new System.Drawing.Size(272, 40);
			this.lblSchedule.TabIndex = 68;
			// 
			// lblDestination
			// 
			this.lblDestination.BackColor = System.Drawing.Color.Transparent;
			this.lblDestination.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lblDestination.Location = new System.Drawing.Point(8, 12);
			this.lblDestination.Name = "lblDestination";
			this.lblDestination.Size = new System.Drawing.Size(264, 32);
			this.lblDestination.TabIndex = 67;
			// 
			// vistaButton3
			// 
			this.vistaButton3.BackColor = System.Drawing.Color.Transparent;
			this.vistaButton3.BaseColor = System.Drawing.Color.Transparent;
			this.vistaButton3.BTooltip = "Please click here to go to your home screen";
			this.vistaButton3.ButtonColor = System.Drawing.SystemColors.WindowText;
			this.vistaButton3.ButtonText = "Main";
			this.vistaButton3.CornerRadius = 20;
			this.vistaButton3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.vistaButton3.GlowColor = System.Drawing.Color.FromArgb(((System.Byte)(141)), ((System.Byte)(255)), ((System.Byte)(189)));
			this.vistaButton3.Location = new System.Drawing.Point(408, 504);
			this.vistaButton3.Name = "vistaButton3";
			this.vistaButton3.Size = new System.Drawing.Size(96, 40);
			this.vistaButton3.TabIndex = 70;
			this.vistaButton3.Click += new System.EventHandler(this.vistaButton3_Click);
			// 
			// btnBack
			// 
			this.btnBack.BackColor = System.Drawing.Color.Transparent;
			this.btnBack.BaseColor = System.Drawing.Color.Transparent;
			this.btnBack.BTooltip = "Please click here to go back to your previous screen";
			this.btnBack.ButtonColor = System.Drawing.SystemColors.WindowText;
			this.btnBack.ButtonText = "Back";
			this.btnBack.CornerRadius = 20;
			this.btnBack.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.btnBack.GlowColor = System.Drawing.Color.FromArgb(((System.Byte)(141)), ((System.Byte)(255)), ((System.Byte)(189)));
			this.btnBack.Location = new System.Drawing.Point(312, 504);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(96, 40);
			this.btnBack.TabIndex = 69;
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.BackColor = System.Drawing.Color.Transparent;
			this.btnDelete.BaseColor = System.Drawing.Color.Transparent;
			this.btnDelete.BTooltip = "Please click here to remove your Backup";
			this.btnDelete.ButtonColor = System.Drawing.SystemColors.WindowFrame;
			this.btnDelete.ButtonText = "Delete";
			this.btnDelete.CornerRadius = 20;
			this.btnDelete.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.btnDelete.GlowColor = System.Drawing.Color.FromArgb(((System.Byte)(141)), ((System.Byte)(255)), ((System.Byte)(189)));
			this.btnDelete.Location = new System.Drawing.Point(216, 504);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(96, 40);
			this.btnDelete.TabIndex = 68;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// lblStatus
			// 
			this.lblStatus.BackColor = System.Drawing.Color.Transparent;
			this.lblStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblStatus.ForeColor = System.Drawing.Color.Red;
			this.lblStatus.Location = new System.Drawing.Point(24, 552);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(152, 24);
			this.lblStatus.TabIndex = 71;
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblStatus.Visible = false;
			// 
			// lblJob
			// 
			this.lblJob.BackColor = System.Drawing.Color.White;
			this.lblJob.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.lblJob.Location = new System.Drawing.Point(96, 32);
			this.lblJob.Name = "lblJob";
			this.lblJob.Size = new System.Drawing.Size(264, 24);
			this.lblJob.TabIndex = 72;
			this.lblJob.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblJob.Visible = false;
			// 
			// rdDelData
			// 
			this.rdDelData.Location = new System.Drawing.Point(16, 32);
			this.rdDelData.Name = "rdDelData";
			this.rdDelData.Size = new System.Drawing.Size(88, 24);
			this.rdDelData.TabIndex = 74;
			this.rdDelData.Text = "Delete a copy of the job";
			this.rdDelData.Visible = false;
			// 
			// rdDelComplete
			// 
			this.rdDelComplete.Checked = true;
			this.rdDelComplete.Location = new System.Drawing.Point(16, 8);
			this.rdDelComplete.Name = "rdDelComplete";
			this.rdDelComplete.Size = new System.Drawing.Size(80, 24);
			this.rdDelComplete.TabIndex = 73;
			this.rdDelComplete.TabStop = true;
			this.rdDelComplete.Text = "Delete entire job along with data";
			this.rdDelComplete.Visible = false;
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(8, 40);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(56, 16);
			this.lblVersion.TabIndex = 75;
			this.lblVersion.Text = "label1";
			this.lblVersion.Visible = false;
			// 
			// mnuDelete
			// 
			this.mnuDelete.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1});
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2});
			this.menuItem1.Text = "";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Delete";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rdDelComplete);
			this.groupBox1.Controls.Add(this.rdDelData);
			this.groupBox1.Location = new System.Drawing.Point(392, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(104, 48);
			this.groupBox1.TabIndex = 77;
			this.groupBox1.TabStop = false;
			this.groupBox1.Visible = false;
			// 
			// vistaButton1
			// 
			this.vistaButton1.BackColor = System.Drawing.Color.Transparent;
			this.vistaButton1.BaseColor = System.Drawing.Color.Transparent;
			this.vistaButton1.BTooltip = null;
			this.vistaButton1.ButtonColor = System.Drawing.SystemColors.ControlDark;
			this.vistaButton1.ButtonText = "?";
			this.vistaButton1.CornerRadius = 15;
			this.vistaButton1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.vistaButton1.ForeColor = System.Drawing.Color.Yellow;
			this.vistaButton1.GlowColor = System.Drawing.Color.FromArgb(((System.Byte)(141)), ((System.Byte)(255)), ((System.Byte)(189)));
			this.vistaButton1.Location = new System.Drawing.Point(650, 9);
			this.vistaButton1.Name = "vistaButton1";
			this.vistaButton1.Size = new System.Drawing.Size(32, 32);
			this.vistaButton1.TabIndex = 104;
			this.vistaButton1.Click += new System.EventHandler(this.vistaButton1_Click);
			// 
			// frmView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(682, 551);
			this.Controls.Add(this.vistaButton1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblJob);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.vistaButton3);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lvSource);
			this.Controls.Add(this.treeJobs);
			this.Controls.Add(this.dgShowHistory);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmView";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.frmView_Load);
			this.Deactivate += new System.EventHandler(this.frmView_Deactivate);
			((System.ComponentModel.ISupportInitialize)(this.dgShowHistory)).EndInit();
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs once when the form first shows: applies the icon and title, adds the details
		/// column, applies the theme image, trims the working set and fills the history grid.
		/// </summary>
		private void frmView_Load(object sender, System.EventArgs e)
		{
			setUserProfiles();
			// lvSource has no columns from the designer, so the one column is added here;
			// loadValues adds it again because ListView.Clear removes columns as well as items.
			lvSource.Columns.Add("Backup details",387,HorizontalAlignment.Left);			
			this.BackgroundImage= B2Nthemes.setheme("View");
			try
			{
				// A failure to trim the working set is ignored so that it cannot stop the form
				// from loading.
				Settings.SetWorkingSet(750000,300000);
			}
			catch(Exception ex1)
			{
				
			}
			showHistory();
		}

		/// <summary>
		/// Rebuilds the tree from scratch: a single root node, with one child per job row returned
		/// by the query, newest first by creation date.
		/// </summary>
		public void loadJobs(){
			TreeNode tn;
			treeJobs.Nodes.Clear();

			// Image and selected image 0 mark the root; the selection, right-click and version
			// code tell node levels apart by SelectedImageIndex, so these indexes must stay in
			// step with those checks.
			tn = new TreeNode("Active Backups",0,0);
			TreeNodeCollection tncol = tn.Nodes;
			treeJobs.Nodes.Add(tn);

			OleDbConnection dbconn = Utility.OpenConnection();
			OleDbParameter[] parms = null;
			// Only jobs whose vdel_status is '0' are listed.
			OleDbDataReader dr = Utility.GetReader(ref dbconn,
				"Select vjob_name from tbl_jobs where vdel_status='0' Order BY ddate_created DESC", parms);
			
			while(dr.Read())
			{	
				// Job nodes use image 1 and selected image 2; a selected image of 2 is how the
				// handlers recognise a job node.
				tn = new TreeNode(dr.GetString(0),1,2);
				tncol.Add(tn);
			}
			dr.Close();
			dbconn.Close();
			// Expanded so that every job is visible straight after a reload.
			treeJobs.ExpandAll();
		}

		/// <summary>
		/// Checks that a backup of the job in lblJob may run, then runs backupLocal on a worker
		/// thread while this form is disabled, and reports the result. Jobs with a local
		/// destination pass the check at once; any other job needs a user-details row, the helper
		/// files from Utility.checkForFiles, and a server reply that starts with 'O'.
		/// </summary>
		private void backupMain()
		{	
			try
			{
				string strQ = Settings.WebUrl+"isuserpaid.php";
				string strMsg = "";
				bool blnCanProceed = true;

				OleDbConnection dbconn = Utility.OpenConnection();
				OleDbDataReader dr = Utility.GetReader(ref dbconn,
					"Select vdest_type from tbl_jobdetails where vname=?",
					new OleDbParameter[]{new OleDbParameter("@vname",lblJob.Text)});

				if(dr.Read())
				{
					if(dr.GetString(0).Equals("L"))
					{
						dr.Close();
						blnCanProceed = true;
					}
					else
					{
						dr.Close();
						// Only the first row of tbl_user_details is read; its second and third
						// columns (indexes 1 and 2) are sent as the user and, after
						// test.expandThis, as the p field.
						dr = Utility.GetReader(ref dbconn,"Select * from tbl_user_details",null);
						if(dr.Read())
						{
							if(Utility.checkForFiles())
							{
								WebClient wc = new WebClient();
								NameValueCollection col = new NameValueCollection();
								col.Add("user",dr.GetString(1));
								col.Add("p",test.expandThis(dr.GetString(2)));
								byte[] response = wc.UploadValues(strQ,"POST",col);
								string reply = System.Text.Encoding.ASCII.GetString(response);				

								// Only the first character of the server's reply is checked.
								if(reply[0]=='O')
								{
									blnCanProceed = true;
								}
								else
								{
									blnCanProceed = false;
									strMsg = "Web based backup cannot be completed since your account is not configured in the web server.";
								}
							}
							else
							{
								blnCanProceed = false;
								strMsg = "Configuration files missing from the system. Please install a new copy of the application and try 'Reconfigure web account'";
							}
						}
						else
						{
							blnCanProceed = false;
							strMsg = "User details not present.Please try the 'reconfigure' option.";
						}
						dr.Close();
					}
				}
				else
				{
					blnCanProceed = false;
					strMsg = "No details found!";
				}

				dbconn.Close();

				if(blnCanProceed)
				{
					frmProgress frp = new frmProgress();
					// The form is disabled and the loop keeps pumping messages until the thread
					// ends, so the progress form stays painted and the user cannot start a second
					// operation meanwhile.
					Enabled = false;
					frp.Show();
					frp.BringToFront();
					frp.Update();
						
					frp.Update();
					Thread th=new Thread(new ThreadStart(backupLocal));
					th.Start();
								
					while(th.IsAlive)
					{
						Application.DoEvents();
					}
														
					frp.Close(this,null);
					Enabled = true;
					BringToFront();
						
					// threadStatus is read only after the thread has ended, so it holds the value
					// that this run's backupLocal set.
					if(threadStatus.Equals("S"))
					{
						MessageBox.Show("Backup is Successful!",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						try
						{
							// Errors while refreshing the opener's statistics or the tree are
							// ignored, because the backup has already finished by then.
							changeStati();
							loadJobs();
						}
						catch(Exception ex1)
						{
						}
					}								
					else
						MessageBox.Show("There has been some error in the backup process!",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
					frp.Dispose();
				}
				else
				{
					MessageBox.Show(strMsg,Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				}
			}
			catch(Exception ex1)
			{
				MessageBox.Show("Error in process. One possible could be non-availability of internet connection.",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Runs on the worker thread started by backupMain. It looks up the job's details row,
		/// starts Backup.exe with the quoted job name, W or L, and B, and waits for the program to
		/// exit.
		/// </summary>
		private void backupLocal()
		{
			/*
				destination type
					W - Web
					L - Local
			*/

			OleDbConnection dbconn = Utility.OpenConnection();

			OleDbParameter[] parms = new OleDbParameter[1];
			string strQuery = "Select njob_det_id,njob_id,vname,vsource,vsource_type,\r\n" + 
				"								vdestination,vdest_type,vactual_copy,voverwrite,vinit_status \r\n"+
				"								from tbl_jobdetails where vname=?";
			parms[0] = new OleDbParameter("@vname",lblJob.Text);
			OleDbDataReader dr = Utility.GetReader(ref dbconn,strQuery,parms);
			if(dr.Read())
			{
				Process proc = new Process();
				proc.EnableRaisingEvents=false; 
				proc.StartInfo.CreateNoWindow = false;
				proc.StartInfo.UseShellExecute = true;
				proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;		
			
				proc.StartInfo.FileName = Application.StartupPath+"\\Backup.exe";
				// Column 6 is vdest_type; only "W" passes W to Backup.exe, and any other value
				// passes L.
				if(dr.GetString(6).Equals("W"))
				{					
					proc.StartInfo.Arguments = "\""+lblJob.Text.Trim()+"\" W B";					
				}
				else
				{					
					proc.StartInfo.Arguments = "\""+lblJob.Text.Trim()+"\" L B";	
								
				}
				proc.Start();
				proc.WaitForExit();

				// "S" is set once Backup.exe has exited, whatever its exit code; "F" is set only
				// when the job has no details row.
				threadStatus = "S";
			}
			else
			{
				threadStatus = "F";
			}
			dbconn.Close();
		}	
	
		/// <summary>
		/// Loads backup-action log rows dated from the user's activation date onward, gives each
		/// known column a header and width, and turns the stored one-letter codes into words before
		/// the grid is bound.
		/// </summary>
		public void showHistory()
		{
			try
			{

				OleDbConnection dbconn = Utility.OpenConnection();

				string strQ = "SELECT ddate_activation FROM tbl_user_details;";
				OleDbParameter[] parms = new OleDbParameter[0];
			
				OleDbDataReader dr = Utility.GetReader(ref dbconn, strQ, parms);
				// When there is no user-details row, or its activation date is null, the filter
				// starts from the current date instead.
				DateTime dt = DateTime.Now;
			
				if(dr.Read())
				{
					if(!dr.IsDBNull(0))
					{
						dt = dr.GetDateTime(0); 
					}
				}
			
				dr.Close(); 

				// The "/" in the format string is the culture's date separator, so a culture that
				// uses "." gives MM.dd.yyyy; the Replace turns that back into MM/dd/yyyy for the
				// #...# date literal in the query.
				string t = dt.ToString("MM/dd/yyyy"); 
				t = t.Replace('.', '/');

				string strq = "SELECT nlog_id, vjob_name, vschedule_status,vreason, ddate, vaction, vstart_status,";
				// The rows are sorted by the raw status code, before the codes are changed into
				// words below.
				strq = strq + " vend_status FROM tbl_schedule_log  WHERE ddate >= #"+t+"# and vaction='B' ORDER BY vschedule_status,vjob_name;";
				DataSet ds = Utility.GetReader(ref dbconn, strq);
				dbconn.Close();
			
				if(ds.Tables[0].Rows.Count > 0) 
				{
					// databind the grid to the DataTable
					dgShowHistory.DataSource = ds.Tables[0].DefaultView;
				}

				// define styles (optional)
				DataGridTableStyle dgTableStyle	= new DataGridTableStyle();
				dgTableStyle.HeaderForeColor			= System.Drawing.Color.WhiteSmoke;
				dgTableStyle.HeaderBackColor			= Color.Navy;
				dgTableStyle.HeaderFont					= new Font("Verdana", 10, FontStyle.Bold);
				dgTableStyle.AlternatingBackColor		= System.Drawing.Color.LightGray;
			
				// specify styles for each columns
				foreach(DataColumn dc in ds.Tables[0].Columns) 
				{
					// Every column gets a read-only text style; the if-blocks below only override
					// the header, alignment, colour and width of the eight selected columns.
					DataGridTextBoxColumn dgcs = new DataGridTextBoxColumn();
					dgcs.MappingName    = dc.ColumnName;
					dgcs.HeaderText     = dc.Caption;

					if(dc.ColumnName.ToString() == "nlog_id") 
					{
						dgcs.HeaderText = "Backup Id";
						dgcs.Alignment = HorizontalAlignment.Center;
						dgcs.TextBox.BackColor = Color.MistyRose;
						dgcs.Width = 100;
					}
					if(dc.ColumnName.ToString() == "vjob_name") 
					{
						dgcs.HeaderText = "Backup Label";
						dgcs.Alignment = HorizontalAlignment.Center;
						dgcs.TextBox.BackColor = Color.MistyRose;
						dgcs.Width = 125;
					}
					if(dc.ColumnName.ToString() == "vschedule_status") 
					{
						dgcs.HeaderText = "Schedule";
						dgcs.Alignment = HorizontalAlignment.Center;
						dgcs.TextBox.BackColor = Color.MistyRose;	
						dgcs.Width = 100;
					}
					if(dc.ColumnName.ToString() == "vreason") 
					{
						dgcs.HeaderText = "Status";
						dgcs.Alignment = HorizontalAlignment.Center;
						dgcs.TextBox.BackColor = Color.MistyRose;
						dgcs.Width = 120;
					}
					if(dc.ColumnName.ToString() == "ddate") 
					{
						dgcs.HeaderText = "Date";
						dgcs.Alignment = HorizontalAlignment.Center;
						dgcs.TextBox.BackColor = Color.MistyRose;
						dgcs.Width = 140;
					}
					if(dc.ColumnName.ToString() == "vaction") 
					{
						dgcs.HeaderText = "Action";
						dgcs.Alignment = HorizontalAlignment.Center;
						dgcs.TextBox.BackColor = Color.MistyRose;
						dgcs.Width = 140;
					}
					if(dc.ColumnName.ToString() == "vstart_status") 
					{
						dgcs.HeaderText = "Start Status";
						dgcs.Alignment = HorizontalAlignment.Center;
						dgcs.TextBox.BackColor = Color.MistyRose;
						dgcs.Width = 120;
					}
					if(dc.ColumnName.ToString() == "vend_status") 
					{
						dgcs.HeaderText = "End Status";
						dgcs.Alignment = HorizontalAlignment.Center;
						dgcs.TextBox.BackColor = Color.MistyRose;
						dgcs.Width = 120;
					}
					dgcs.ReadOnly = true;
					dgTableStyle.GridColumnStyles.Add(dgcs);
				}
 
				// The style applies only while its MappingName matches the bound table's name.
				dgTableStyle.MappingName = ds.Tables[0].TableName;
				dgShowHistory.TableStyles.Add(dgTableStyle);
			
				int totalRows = ds.Tables[0].Rows.Count;
			
				// Indexes follow the SELECT order: 2 is vschedule_status, 5 is vaction, 6 is
				// vstart_status and 7 is vend_status. For example, a row with S, B, N, F becomes
				// Success, Backup, Normal, Failure. Codes without a match are shown as they are.
				for(int i=0;i<totalRows;i++) 
				{
					// The checks run in sequence on the same cell, but no replacement word equals
					// a later code, so each cell changes at most once.
					if(ds.Tables[0].Rows[i][2].ToString()== "S") 
					{         
						ds.Tables[0].Rows[i][2] = "Success";
					                                                       
					}
					if(ds.Tables[0].Rows[i][2].ToString()== "F") 
					{
						ds.Tables[0].Rows[i][2] = "Failure";
					}
					if(ds.Tables[0].Rows[i][2].ToString()== "I") 
					{
						ds.Tables[0].Rows[i][2] = "In Process";
					}
					if(ds.Tables[0].Rows[i][5].ToString()== "B") 
					{
						ds.Tables[0].Rows[i][5] = "Backup";
					}
					if(ds.Tables[0].Rows[i][5].ToString()== "R") 
					{
						ds.Tables[0].Rows[i][5] = "Restore";
					}
					if(ds.Tables[0].Rows[i][6].ToString()== "O") 
					{
						ds.Tables[0].Rows[i][6] = "Default";
					}
					if(ds.Tables[0].Rows[i][6].ToString()== "N") 
					{
						ds.Tables[0].Rows[i][6] = "Normal";
					}
					if(ds.Tables[0].Rows[i][6].ToString()== "F") 
					{
						ds.Tables[0].Rows[i][6] = "Failure";
					}
					if(ds.Tables[0].Rows[i][7].ToString()== "O") 
					{
						ds.Tables[0].Rows[i][7] = "Default";
					}
					if(ds.Tables[0].Rows[i][7].ToString()== "N") 
					{
						ds.Tables[0].Rows[i][7] = "Normal";
					}
					if(ds.Tables[0].Rows[i][7].ToString()== "F") 
					{
						ds.Tables[0].Rows[i][7] = "Failure";
					}
				}
				dgShowHistory.DataSource = ds.Tables[0].DefaultView;
			}
			catch (FormatException ex)  
			{
				MessageBox.Show(ex.Message.ToString(),Settings.ProductName,MessageBoxButtons.OK);
			}

			catch(Exception ex)
			{
				MessageBox.Show(ex.Message.ToString(),Settings.ProductName,MessageBoxButtons.OK);
			}
		}
	
		private void dgShowHistory_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Tab) 
			{
				dgShowHistory.TableStyles.GetEnumerator();
			}
		}

		/// <summary>
		/// Fills the details list and the two description labels for the named job. Destination and
		/// overwrite text come from the first tbl_jobdetails row, each row adds one source entry,
		/// and the schedule text comes from tbl_jobs joined with tbl_schedule.
		/// </summary>
		private void loadValues(string strJob)
		{
			// strJob string is the parameter to fetch the values from main job 													  
			string[] itemText = new string[1];
			lvSource.Clear();
			lvSource.Columns.Add("Backup details",387,HorizontalAlignment.Left);

			OleDbConnection dbconn = Utility.OpenConnection();

			OleDbParameter[] parms = new OleDbParameter[1];
			string strQuery = "Select vsource,vsource_type,vdestination,vdest_type,voverwrite from tbl_jobdetails where vname=?";				
			string s1 = "";

			parms[0] = new OleDbParameter("@vname",strJob);
			OleDbDataReader dr = Utility.GetReader(ref dbconn,strQuery,parms);
			if(dr.Read())
			{
				// Column 3 is vdest_type; a local destination also shows the path from column 2.
				if(dr.GetString(3).Equals("L"))
				{					
					lblDestination.Text = "(1) My Options:Maintain Local Copy at \n"+dr.GetString(2)+"\n";				
				}
				else{					
					lblDestination.Text = "(1) My Options:To Maintain a Web Copy \n";					
				}

				// Column 4 is voverwrite; "N" gives the "new copy" wording, and any other value
				// gives the "replace" wording.
				if(dr.GetString(4).Equals("N"))
				{
					lblDestination.Text = lblDestination.Text+"(2) And to Create a new copy always";	
				}
				else{					
					lblDestination.Text = lblDestination.Text+"(2) And to Replace existing copy always";		
				}
				
				// A do-while loop, so the row already read above is also listed; a source type of
				// "D" gets image 0 and any other type gets image 1.
				do {

					itemText[0]  = dr.GetString(0);	

					if(dr.GetString(1).Equals("D"))
					{
						ListViewItem lvi = new ListViewItem(itemText,0);
						lvSource.Items.Add(lvi);
					}
					else
					{
						ListViewItem lvi = new ListViewItem(itemText,1);
						lvSource.Items.Add(lvi);
					}

				}while(dr.Read());
			}
			dr.Close();	

			parms = null;
			parms = new OleDbParameter[1];
			parms[0] = new OleDbParameter("@vname2",strJob);
			strQuery = "Select JB.ddate_created,JB.vcomments,JB.vsys_schedule_name,S.vbackup_type,S.vweekly_days,\r\n"+
					"					S.vmonthly_months,S.drun_date,S.ninterval,S.dstart_date,S.dend_date,S.vstart_time,S.vrun_type,\r\n"+
					"					S.vrun_user,S.vrun_password from tbl_jobs JB inner join tbl_schedule S on JB.njob_id = S.njob_id \r\n"+
					"					Where JB.vjob_name = ?";

			dr = Utility.GetReader(ref dbconn,strQuery,parms);
			
			if(dr.Read())
			{
				// The end-date phrase is built first and then appended to the D, M and W texts;
				// the R and N cases overwrite s1 and drop it.
				if(!dr.IsDBNull(9))
				{
					s1 = " and ending "+dr.GetDateTime(9).ToShortDateString();
				}
				// For example, type D with start time 10:00 and interval 2 gives "(3) My Schedule:
				// To Run At 10:00 every 2 day from <start date>", plus the end-date phrase when
				// column 9 is not null.
				switch(dr.GetString(3))
				{
					case "D":s1 = "(3) My Schedule: To Run At "+dr.GetString(10)+" every "+dr.GetInt32(7)
							+" day from "+dr.GetDateTime(8).ToShortDateString()+s1;
							break;
					case "M":s1 = "(3) My Schedule: To Run At "+dr.GetString(10)+" on day "+dr.GetInt32(7)+
							"  of "+dr.GetString(5)+" starting "+dr.GetDateTime(8).ToShortDateString()+s1;
							break;
					case "W":s1 = "(3) My Schedule: To Run At "+dr.GetString(10)+" every "+dr.GetInt32(7)+
							" weeks on "+dr.GetString(4)+" starting "+dr.GetDateTime(8).ToShortDateString()+s1;
							break;
					case "R":s1 = "(3) My Schedule: To Run At "+dr.GetString(10)+" on "+dr.GetDateTime(8).ToShortDateString();
							break;
					case "N":s1 = "(3) My Schedule :Run Now(Ran on "+dr.GetDateTime(8).ToShortDateString()+")";
							break;
				}
				// Any other type code leaves s1 as only the end-date phrase, or empty. When the
				// job has no schedule row, lblSchedule keeps its earlier text.
				lblSchedule.Text = s1;
			}
			dbconn.Close();
		}

		/// <summary>
		/// Adds one child per distinct copy date of the node's job. The date is shown with
		/// DateTime.ToString in the current culture, and deleteJob parses that text back with
		/// DateTime.Parse.
		/// </summary>
		public void PopulateVersions(TreeNode nodeCurrent, TreeNodeCollection nodeCurrentCollection)
		{		
			// The root node is skipped. For a copy node the query uses the date text as vname.
			if(nodeCurrent.SelectedImageIndex!=0)
			{
				TreeNode tn;
				OleDbConnection dbconn = Utility.OpenConnection();

				OleDbParameter[] parms = new OleDbParameter[1];
				string strQuery = "Select distinct ddateofcopy from tbl_jobprocess where \r\n"+
									"							vname=?";				
				
				parms[0] = new OleDbParameter("@vname",nodeCurrent.Text);
				OleDbDataReader dr = Utility.GetReader(ref dbconn,strQuery,parms);
			
				while(dr.Read())
				{
					// Image 3 marks a copy node for the selection and right-click handlers.
					tn = new TreeNode(dr.GetDateTime(0).ToString(),3,3);
					nodeCurrentCollection.Add(tn);
				}
				dbconn.Close();
			}
		}

		/// <summary>
		/// Records what the user selected in the hidden labels and radio buttons, then refreshes
		/// the node's children, so a job's copy list is reloaded on every selection.
		/// </summary>
		private void treeJobs_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{

			this.Cursor = Cursors.WaitCursor;
			lblJob.Text = "";
			lblVersion.Text = "";
			TreeNode treeNode= e.Node;
						
			// A job node clears lblVersion (set empty above) and switches to whole-job deletion.
			if(treeNode.SelectedImageIndex == 2)
			{
				rdDelComplete.Checked=true;
				lblJob.Text = treeNode.Text;
				loadValues(treeNode.Text);
			}
			
			// A copy node takes its job name from the parent node and its date text for
			// lblVersion, and switches to single-copy deletion.
			if(treeNode.SelectedImageIndex == 3)
			{
				rdDelComplete.Checked=false;
				rdDelData.Checked = true;
				lblJob.Text = treeNode.Parent.Text;
				lblVersion.Text = treeNode.Text;
			}
			
			treeNode.Nodes.Clear();
			
			// Selecting the root rebuilds the whole tree, which also replaces the root node that
			// was just selected.
			if(treeNode.SelectedImageIndex==0)
			{
				loadJobs();
				treeJobs.Nodes[0].Expand();
			}
			else
			{
				PopulateVersions(treeNode,treeNode.Nodes);
				treeNode.Expand();
			}
			this.Cursor = Cursors.Default;

		}

		/// <summary>
		/// Passes whenever lblJob has text. Which delete path then runs depends on the radio
		/// buttons, which the tree handlers set together with lblVersion.
		/// </summary>
		private bool validateDelete()
		{
			if(lblJob.Text=="")
			{ 
				MessageBox.Show("Please select a valid backup to delete",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				return false;
			}
			else if(lblJob.Text.Length>0)
			{
				return true;
			}
			else
			{
				if(lblVersion.Text.Length>0)
				{
					return true;
				}
				else
				{
					MessageBox.Show("There should be one selected copy to delete.",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
					return false;
				}
			}
		}
		
		/// <summary>
		/// Deletes either the whole job in lblJob or the copy dated lblVersion, depending on
		/// rdDelComplete. Each path confirms with the user, removes the files on the server or on
		/// disk, removes the matching local rows in a transaction, and after a server-side removal
		/// pushes the database file with backupDatabase. Failures in the server connection test end
		/// the method early, after the reader and connection are closed.
		/// </summary>
		private void deleteJob()
		{
			string sshdir = Settings.SSHPath+"\\";
			string strJob = "";
			string strdel = "";
			string strover="";
			// Set only after a server-side removal has run; it is what later makes the method push
			// the local database to the server.
			bool blnError = false;

			OleDbConnection dbconn = Utility.OpenConnection();
			OleDbTransaction dbtran = null;
			DialogResult result1;
			OleDbParameter[] parms;
			string strSchedule,strQuery;
			OleDbDataReader dr;
			WebClient wc;
			NameValueCollection col;
                    
			/*
				Case I*******************************************************
				User requests to delete entire job and data
				Delete all template entries as well as all stored version
				corresponding to this job.
			*/

			if(rdDelComplete.Checked)
			{
			
				result1 = MessageBox.Show("Are you sure you want to delete this Backup?",Settings.ProductName+"::Delete Job",
					MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button2);

				if(result1 == DialogResult.Yes)
				{

					lblStatus.Text = "Operational Status :   Deletion of Backup in process...";
					Update();
					Cursor = Cursors.WaitCursor;

					/* get the scheduled task of the job */					
					parms = new OleDbParameter[1];
					strSchedule = "";
					// strSchedule (the system task name) and strJob (njob_id as text) stay empty
					// when no tbl_jobs row matches; an empty strJob then makes the tbl_schedule
					// delete below match nothing.
					strQuery = "Select vsys_schedule_name,vdel_status,njob_id from tbl_jobs where \r\n" +
						"							vjob_name=?";
					parms[0] = new OleDbParameter("@vname",lblJob.Text.Trim());
					dr = Utility.GetReader(ref dbconn,strQuery,parms);
					if(dr.Read())
					{
						strSchedule = dr.GetString(0).Trim();
						strJob = dr.GetInt32(2).ToString();
					}
					dr.Close();

					/* 
					  check for the connection of the web server */
					// only test conenction of the web server for cleaning up the remote server.
					try
					{
						/* check how should we delete files */
						parms = new OleDbParameter[1];
						parms[0] = new OleDbParameter("@vname",lblJob.Text.Trim());
						strQuery = "Select vdest_type,voverwrite from tbl_jobdetails where vname=?";
						dr = Utility.GetReader(ref dbconn,strQuery,parms);
						if(dr.Read())
						{
							/* to delete from remote server */
							if(dr.GetString(0).Equals("W"))
							{

								if(Utility.checkForFiles()){
									// test connection
									wc = new WebClient();
									col = new NameValueCollection();
									col.Add("user",frmMain.pubUserName);
									try{
										// The server must answer this POST with exactly "test",
										// ignoring surrounding white space; any other reply or an
										// exception stops the deletion before anything is removed.
										byte[] response = wc.UploadValues(Settings.WebUrl+"testConnection.php","POST",col);
										string reply = System.Text.Encoding.ASCII.GetString(response);						
				
										if(!reply.Trim().Equals("test"))
										{
											MessageBox.Show("Connection to the server could not be established.",Settings.ProductName,MessageBoxButtons.OK);
											dr.Close();
											dbconn.Close();
											lblStatus.Text = "Operational Status :   Connection to the server could not be established.";
											Cursor = Cursors.Default;								
											return;
										}
									}catch(Exception ex)
									{
										MessageBox.Show("Connection to the server could not be established.",Settings.ProductName,MessageBoxButtons.OK);
										dr.Close();
										dbconn.Close();
										lblStatus.Text = "Operational Status :   Connection to the server could not be established.";
										Cursor = Cursors.Default;								
										return;
									}

									lblStatus.Text = "Operational Status :   Deleting data from web server...";
									// delete remotely
									Process proc = new Process();
									proc.StartInfo.CreateNoWindow = true;
									proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
									proc.EnableRaisingEvents=false; 
									proc.StartInfo.UseShellExecute = false;
									proc.StartInfo.RedirectStandardOutput = true;
									proc.StartInfo.FileName = sshdir+"ssh-execute.bat";																		
									// Runs through ssh-execute.bat on the server. It removes the
									// job's _single and _multiple folders in the home directory,
									// then pipes SQL into mysql that totals the job's stored sizes
									// into @var, deletes the job's web rows, and subtracts @var
									// from the user's nactual_space. shellQuote and sqlText keep
									// quotes in the job and user names inside their words and
									// strings.
									proc.StartInfo.Arguments = "\"rm -rf ~/"+shellQuote(lblJob.Text.Trim()+"_single")+" && rm -rf ~/"
										+shellQuote(lblJob.Text.Trim()+"_multiple")+
										" && echo "+shellQuote("use "+Settings.MdbName+"; Select (@var:=COALESCE(sum(wjd.isize),0))  from "+
										"tbl_webjobs wj inner join tbl_web_job_details wjd on wj.nwj_id = wjd.iwj_id where wj.vjob_name='"+
										sqlText(lblJob.Text.Trim())+"' AND vuser_name='"+sqlText(frmMain.pubUserName)+
										"'; Select (@id:= nwj_id) from tbl_webjobs where "+
										" vjob_name='"+sqlText(lblJob.Text.Trim())+"' AND vuser_name='"+sqlText(frmMain.pubUserName)+
										"'; Delete from tbl_web_job_details where iwj_id = @id; Delete from tbl_webjobs where nwj_id=@id; "+
										" Update tbl_user_mast set nactual_space = nactual_space - @var where vuser_name='"+
										sqlText(frmMain.pubUserName)+"';")+" | mysql -u "+Settings.MdbUser+" --password="+shellQuote(Settings.MdbPass)+"\"";																
									proc.Start();
									// Waits in 500 ms steps and repaints between them, so the form
									// keeps drawing while the remote command runs.
									while(!proc.HasExited)
										{
											Update();
											proc.WaitForExit(500);
										}								
									blnError = true;
									lblStatus.Text = "";
								}
								else
								{
									MessageBox.Show("Configuration files missing. Please intsall a new copy of the application and 'Reconfigure web account' from main menu.",Settings.ProductName,MessageBoxButtons.OK);
									dr.Close();
									dbconn.Close();
									lblStatus.Text = "";
									
									Cursor = Cursors.Default;
									return;
								}

							}
							else
							{

								strdel = "";
								// Column 1 is voverwrite and decides, below, how many folder
								// levels to cut from the stored copy path.
								strover = dr.GetString(1);							
								dr.Close();
								parms = new OleDbParameter[1];
								parms[0] = new OleDbParameter("@vname",lblJob.Text.Trim());
								strQuery = "Select vactual_copy from tbl_jobprocess where vname=?";							
								dr = Utility.GetReader(ref dbconn,strQuery,parms);							
								if(dr.Read())
								{
									strdel = dr.GetString(0).Trim();															
								}
								dr.Close();							
								/* to delete locally */
							
								// cut off the last folder if it is the original name
								if(strdel.EndsWith("\\"))
								{
									// Cuts the last folder. For example, C:\B\Job1\copy\ and
									// C:\B\Job1\copy both become C:\B\Job1; with voverwrite "N"
									// the next step cuts one more level, to C:\B.
									strdel = strdel.Substring(0,strdel.LastIndexOf('\\',strdel.Length-2));							
								}
								else if(!strdel.Equals(""))
								{
									strdel = strdel.Substring(0,strdel.LastIndexOf('\\',strdel.Length-1));							
								}

								if(strover.Equals("N")&&strdel.Length>0)
								{
									strdel = strdel.Substring(0,strdel.LastIndexOf('\\',strdel.Length-1));	
								}							

								try
								{					
									// An empty path deletes nothing, and errors while deleting the
									// folder are ignored so the local rows are still removed.
									if(strdel.Length>0) 
									{
										System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(strdel);
										if(di.Exists)
										{
											di.Delete(true);
										}
									}													
								}
								catch(Exception ex11)
								{	
								}
							}
						}
						if(!dr.IsClosed)
						{
							dr.Close();
						}
					}
					catch(Exception ex6)
					{	
						// Any other error in the file-removal step ends the method before the
						// scheduled task or the local rows are touched.
						MessageBox.Show("Error in communicating with the server.Please make sure your connection is intact.",Settings.ProductName,MessageBoxButtons.OK);
						if(!dr.IsClosed)
						{
							dr.Close();
						}
						if(dbconn.State == ConnectionState.Open)
						{
							dbconn.Close();
						}
						lblStatus.Text="";
						return;
					}

					// if everything else is over delete the scheduled job
					if(strSchedule.Length>0)
					{
						try
						{		
							lblStatus.Text = "Operational Status :   Deleting associated scheduled tasks...";
							Update();
							// The task is removed only after the files; errors here are ignored,
							// so the local rows are deleted even when the task cannot be removed.
							TaskScheduler.Scheduler myscheduler = new TaskScheduler.Scheduler() ; 
							myscheduler.Tasks.Delete(strSchedule);
							lblStatus.Text = "Operational Status :   Scheduled tasks associated with the jobs deleted.";
							Update();
							
						}
						catch(Exception e1)
						{
						}
					}
						
						
					// update the local database 
					lblStatus.Text = "Operational Status :   Updating local database...";
					Update();	
					// The four deletes share one transaction and are committed together.
					dbtran = dbconn.BeginTransaction();
					parms = null;
					parms = new OleDbParameter[1];
					strQuery = "Delete from tbl_jobs where vjob_name=?";
					parms[0] = new OleDbParameter("@vname",lblJob.Text.Trim());
					Utility.ExecuteSql(ref dbconn,ref dbtran,strQuery,ref parms);

					strQuery = "Delete from tbl_jobdetails where vname=?";
					parms[0] = new OleDbParameter("@vname",lblJob.Text.Trim());
					Utility.ExecuteSql(ref dbconn,ref dbtran,strQuery,ref parms);

					strQuery = "Delete from tbl_jobprocess where vname=?";
					parms[0] = new OleDbParameter("@vname",lblJob.Text.Trim());
					Utility.ExecuteSql(ref dbconn,ref dbtran,strQuery,ref parms);

					strQuery = "Delete from tbl_schedule where njob_id=?";
					parms[0] = new OleDbParameter("@jid",strJob);
					Utility.ExecuteSql(ref dbconn,ref dbtran,strQuery,ref parms);
												
					dbtran.Commit();
					dbconn.Close();
					lblStatus.Text = "Operational Status :   Local updation over.";
					Update();
					if(blnError)
					{
						
						/*
							dump the database to the remote server.
						*/
						try
						{
							lblStatus.Text = "Operational Status :   Updating web database...";
							Update();
							// The database push runs on a thread while the form is disabled and
							// messages are pumped, in the same way as backupMain.
							Thread th1 = new Thread(new ThreadStart(this.backupDatabase));
							th1.Start();
							Enabled = false;
							while(th1.IsAlive)
							{
								Application.DoEvents();
							}
							Enabled = true;
							lblStatus.Text = "";
						}
						catch(Exception ex0)
						{

						}
					}
					lblStatus.Text = "";

					MessageBox.Show("The deletion process is complete",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						
					if(dbconn.State==ConnectionState.Open)
						dbconn.Close();
					Cursor = Cursors.Default;
				}
			}
			else
			{
				result1 = MessageBox.Show("Are you sure you want to delete this copy?",Settings.ProductName+"::Delete Job",
					MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button2);

				if(result1 == DialogResult.Yes)
				{
				
					lblStatus.Text = "Operational Status :   Deletion of Backup copy in process...";
					Update();
					Cursor = Cursors.WaitCursor;
				
					/* 
						get the version from the database and delete it.
					*/

					strQuery = "Select vactual_copy from tbl_jobprocess where vname=? AND ddateofcopy=?";				
					parms = new OleDbParameter[2];
					parms[0] = new OleDbParameter("@vname",lblJob.Text.Trim());					
					// lblVersion holds the date text written by PopulateVersions; it is parsed and
					// turned back into text with the current culture to match ddateofcopy.
					DateTime dateval = DateTime.Parse(lblVersion.Text.Trim());
					parms[1] = new OleDbParameter("@dcopy",dateval.ToString());
					dr = Utility.GetReader(ref dbconn,strQuery,parms);							
					if(dr.Read())
					{		
						strdel = dr.GetString(0);

						dr.Close();
						/* 
							check for the connection of the web server 
						*/
						// only test conenction of the web server for cleaning up the remote server.
						parms = null;
						string strdelete = "";
						strQuery = "Select vdest_type,voverwrite from tbl_jobdetails where vname=?";
						parms = new OleDbParameter[1];
						parms[0] = new OleDbParameter("@vname",lblJob.Text.Trim());
						dr = Utility.GetReader(ref dbconn,strQuery,parms);
						if(dr.Read())
						{
						
							try
							{
								// Column 1 (voverwrite) is kept in strdelete; "O" makes the server
								// path recreate the job's _single folder after the copy is
								// removed.
								strdelete = dr.GetString(1);
								/* to delete from remote server */
								if(dr.GetString(0).Equals("W"))
								{								
									// test connection
									wc = new WebClient();
									col = new NameValueCollection();
									col.Add("user",frmMain.pubUserName);
									try{
										byte[] response = wc.UploadValues(Settings.WebUrl+"testConnection.php","POST",col);
										string reply = System.Text.Encoding.ASCII.GetString(response);						
				
										if(!reply.Trim().Equals("test"))
										{
											MessageBox.Show("Connection to the server could not be established.",Settings.ProductName,MessageBoxButtons.OK);
											dr.Close();
											dbconn.Close();
											lblStatus.Text = "";
											Cursor = Cursors.Default;								
											return;
										}
									}catch(Exception ex7)
									{
										MessageBox.Show("Connection to the server could not be established.",Settings.ProductName,MessageBoxButtons.OK);
										dr.Close();
										dbconn.Close();
										lblStatus.Text = "";
										Cursor = Cursors.Default;								
										return;
									}

									/* delete remote directory here */
								
									if(strdel.EndsWith("/"))
										strdel = strdel.Substring(0,strdel.LastIndexOf("/",strdel.Length-2));
									else
										strdel = strdel.Substring(0,strdel.LastIndexOf("/",strdel.Length-1));							
									// With the trim above, this turns the stored remote path into
									// the copy's parent folder without its host prefix; for
									// example, host:/data/Job1/copy/ becomes host:/data/Job1 and
									// then /data/Job1.
									strdel = strdel.Substring(strdel.IndexOf(':',0)+1,strdel.Length-(strdel.IndexOf(':',0)+1));							

									// check the date and job name and delete
									
									//delete remote directory
									lblStatus.Text = "Operational Status :   Deleting data from web server...";
									Process proc = new Process();
									proc.StartInfo.CreateNoWindow = true;
									proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
									proc.EnableRaisingEvents=false; 
									proc.StartInfo.UseShellExecute = false;
									proc.StartInfo.RedirectStandardOutput = true;
									proc.StartInfo.FileName = sshdir+"ssh-execute.bat";
									// The SQL matches the detail row by job, user and dldate.
									// dldate is written as year/month/day hour:minute:second with
									// no zero padding, so a one-digit value appears as a single
									// digit. The copy's size is then subtracted from the user's
									// nactual_space.
									proc.StartInfo.Arguments = "\"rm -rf "+shellQuote(strdel)+" &&  echo "+shellQuote("use "+Settings.MdbName+"; Select (@var:=COALESCE(wjd.isize,0)),(@id:=wjd.iwjd_id)  from "+
										"tbl_webjobs wj inner join tbl_web_job_details wjd on wj.nwj_id = wjd.iwj_id where wj.vjob_name='"+
										sqlText(lblJob.Text.Trim())+
										"' AND vuser_name='"+sqlText(frmMain.pubUserName)+
										"' AND wjd.dldate='"+dateval.Year+"/"+dateval.Month+"/"+dateval.Day+" "+dateval.Hour+":"+dateval.Minute+":"+dateval.Second+"'; Delete from tbl_web_job_details where iwjd_id = @id; "+
										" Update tbl_user_mast set nactual_space = nactual_space - @var where vuser_name='"+
										sqlText(frmMain.pubUserName)+"';")+" | mysql -u "+Settings.MdbUser+" --password="+shellQuote(Settings.MdbPass)+"\"";
									proc.Start();
									while(!proc.HasExited)
									{
										Update();
										proc.WaitForExit(500);
									}
								
									// The same removal and SQL as above, built for deleteRoutine,
									// which wraps it in sh -c over ssh.exe; this form doubles the
									// inner double quotes instead of calling shellQuote.
									string strCommand = "\"rm -rf "+strdel+" &&  echo \"\"use "+Settings.MdbName+"; Select (@var:=COALESCE(wjd.isize,0)),(@id:=wjd.iwjd_id)  from "+
										"tbl_webjobs wj inner join tbl_web_job_details wjd on wj.nwj_id = wjd.iwj_id where wj.vjob_name='"+
										lblJob.Text.Trim()+
										"' AND vuser_name='"+frmMain.pubUserName+
										"' AND wjd.dldate='"+dateval.Year+"/"+dateval.Month+"/"+dateval.Day+" "+dateval.Hour+":"+dateval.Minute+":"+dateval.Second+"'; Delete from tbl_web_job_details where iwjd_id = @id; "+
										" Update tbl_user_mast set nactual_space = nactual_space - @var where vuser_name='"+
										frmMain.pubUserName+"';\"\" | mysql -u "+Settings.MdbUser+" --password='"+Settings.MdbPass+"'\"";
									// The same command over ssh.exe runs only when the first one failed, so the
									// copy and its space are not taken off twice.
									if(proc.ExitCode != 0)
										deleteRoutine(frmMain.pubUserName,Settings.WebServer,strCommand);																								
									// Marks that the server changed, so the local database is
									// pushed after the local row is deleted.
									blnError = blnError|true;	
									// Reuses the same Process object with new arguments to
									// recreate the job's _single folder.
									if(strdelete.Equals("O"))
									{
										proc.StartInfo.Arguments = "\"mkdir ~/"+shellQuote(lblJob.Text.Trim()+"_single")+"\"";										
										proc.Start();
										while(!proc.HasExited)
										{
											Update();
											proc.WaitForExit(500);
										}
									}
									strdelete="";
									
									lblStatus.Text = "";
								}
								else
								{
									/* to delete locally */
									
									strdel="";
									strover = dr.GetString(1);							
									dr.Close();
									parms = new OleDbParameter[2];
									parms[0] = new OleDbParameter("@vname",lblJob.Text.Trim());
									parms[1] = new OleDbParameter("@dcopy",dateval.ToString());
									strQuery = "Select vactual_copy from tbl_jobprocess where vname=? AND ddateofcopy=?";							
									dr = Utility.GetReader(ref dbconn,strQuery,parms);							
									if(dr.Read())
									{
										strdel = dr.GetString(0).Trim();															
									}
									dr.Close();							

									// cut off the last folder if it is the original name
									if(strdel.EndsWith("\\"))
									{
										// Only the last folder is cut on this path, whatever the
										// voverwrite value; for example, C:\B\Job1\copy becomes
										// C:\B\Job1.
										strdel = strdel.Substring(0,strdel.LastIndexOf('\\',strdel.Length-2));							
									}
									else
									{
										strdel = strdel.Substring(0,strdel.LastIndexOf('\\',strdel.Length-1));							
									}
									

									try
									{
										System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(strdel);
										if(di.Exists)
										{
											di.Delete(true);
										}
									}
									catch(Exception ex11)
									{	
									}
								}
							
								if(!dr.IsClosed)
								{
									dr.Close();
								}

							}
							catch(Exception ex5)
							{					
								MessageBox.Show("Error in process.",Settings.ProductName,MessageBoxButtons.OK);	
								if(!dr.IsClosed)
								{
									dr.Close();
								}
								if(dbconn.State == ConnectionState.Open)
								{
									dbconn.Close();
								}
								lblStatus.Text = "";
								Cursor = Cursors.Default;
								return;
							}
						
							// update the local database 
							lblStatus.Text = "Operational Status :   Updating local database...";
						
							this.Update();
							// Only the one tbl_jobprocess row for this job and copy date is
							// deleted; the job's template rows stay.
							dbtran = dbconn.BeginTransaction();
							parms = null;
						
							parms = new OleDbParameter[2];						
							strQuery = "Delete from tbl_jobprocess where vname=? AND ddateofcopy=?";
							parms[0] = new OleDbParameter("@vname",lblJob.Text.Trim());
							parms[1] = new OleDbParameter("dcopy",dateval.ToString());
							Utility.ExecuteSql(ref dbconn,ref dbtran,strQuery,ref parms);

							dbtran.Commit();
							dbconn.Close();
							lblStatus.Text = "Operational Status :   Local database updation complete.";
							this.Update();

							if(blnError)
							{
								/*
									dump the database to the remote server.
								*/
 
								try
								{
									lblStatus.Text = "Operational Status :   Updating web database...";
									this.Update();
									Enabled = false;
									Thread th2 = new Thread(new ThreadStart(this.backupDatabase));
									th2.Start();							
									while(th2.IsAlive)
									{
										Application.DoEvents();
									}
									Enabled = true;
									lblStatus.Text = "";
								}
								catch(Exception ex0)
								{

								}
							}
		

							if(dbconn.State==ConnectionState.Open)
								dbconn.Close();

							lblStatus.Text = "";
							MessageBox.Show("The deletion process is complete",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);																							
							Cursor = Cursors.Default;
								
						}
					}
					else
					{
						dr.Close();
						if(dbconn.State==ConnectionState.Open)
							dbconn.Close();
					}
				}
			}
			// Both paths end here, and a "No" answer ends here too. The labels are cleared so that
			// a new tree selection is needed before the next delete.
			if(dbconn.State==ConnectionState.Open)
				dbconn.Close();

			lblJob.Text = "";
			lblVersion.Text = "";
		}

		/// <summary>
		/// Asks the form that opened this one to redraw its graph; when that is Optview, its
		/// statistics and user state are also refreshed first.
		/// </summary>
		private void changeStati()
		{
			if(ParentView == null && Optview==null) { ResView.ParentForm.drawGraph(); }
			if(ResView == null && Optview==null) { ParentView.ParentForm.drawGraph(); }
			if(ResView == null && ParentView==null) { Optview.setStatistics();Optview.setUserstate();Optview.ParentForm.drawGraph(); }
		}

		#region delete the remote webserver files
		/// <summary>A value as one word of the server's shell: in single quotes, each ' closed and reopened.</summary>
		private static string shellQuote(string value)
		{
			// For example, it's becomes 'it'\''s', so a quote in a job name cannot end the shell
			// word early.
			return "'"+value.Replace("'","'\\''")+"'";
		}

		/// <summary>A value inside a quoted SQL string of the server's database: each ' doubled.</summary>
		private static string sqlText(string value)
		{
			// For example, it's becomes it''s inside a quoted SQL string.
			return value.Replace("'","''");
		}

		/// <summary>
		/// Runs a command on the server with the bundled ssh.exe, as LUser at activeserver, and
		/// blocks until ssh exits. deleteJob calls it only when the batch-file attempt returned a
		/// nonzero exit code.
		/// </summary>
		private void deleteRoutine(string LUser,string activeserver,string strCommand)
		{								
			System.Diagnostics.Process proc = new System.Diagnostics.Process();
			// The command is passed to the remote sh -c inside single quotes.
			string Sswitchs = LUser+"@"+activeserver+" 'sh -c "+strCommand+"'";
			string SsshApp = System.Windows.Forms.Application.StartupPath+"\\rsync\\ssh.exe";

			string rsyncdir = System.Windows.Forms.Application.StartupPath+"\\rsync\\";
			System.Diagnostics.ProcessStartInfo prc = new System.Diagnostics.ProcessStartInfo(SsshApp);
			prc.UseShellExecute = false;			
			string spath;			
			// A new Process's StartInfo starts with this process's environment, so PATH is the
			// current one with the rsync folder added.
			spath = proc.StartInfo.EnvironmentVariables["PATH"];
			spath += ";"+rsyncdir;
			
			prc.EnvironmentVariables["path"] = spath;			
			prc.EnvironmentVariables["CYGWIN"] = "binmode tty";			
			prc.EnvironmentVariables["TERM"] = "ansi";			
			prc.EnvironmentVariables["USERNAME"] = LUser;			
			// HOME points at the rsync folder, so ssh looks for its home-relative files there.
			prc.EnvironmentVariables["HOME"] = rsyncdir;			
			prc.EnvironmentVariables["RSYNC_RSH"] = "ssh.exe";
			prc.CreateNoWindow = false;
			prc.Arguments = Sswitchs;
			prc.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
			proc = System.Diagnostics.Process.Start(prc);
			proc.WaitForExit();
		}
		#endregion
		#region backup dabase in the main directory
		/// <summary>
		/// Copies the local database file to the data folder under the pubLinux user's home on the
		/// web server. It runs rsync-backupDB.bat with archive, verbose and --delete options over
		/// ssh, and blocks until the batch file exits. It is started on a worker thread by
		/// deleteJob.
		/// </summary>
		private void backupDatabase(){
			System.Diagnostics.Process proc = new System.Diagnostics.Process();
			// The source is the database path as converted by Utility.getSourceTransNew, placed
			// under /cygdrive/; the remote user is the trimmed frmMain.pubLinux.
			string Sswitchs = "-e ssh -av --delete /\"cygdrive\"/"+Utility.getSourceTransNew(Settings.Database)+" "+frmMain.pubLinux.Trim()+"@"+
				Settings.WebServer+":/home/"+frmMain.pubLinux.Trim()+"/data/";

			string rsyncdir = System.Windows.Forms.Application.StartupPath+"\\rsync\\";

			string SAPP = rsyncdir+"rsync-backupDB.bat";
			proc.StartInfo.FileName = SAPP;
			proc.StartInfo.CreateNoWindow = false;			
			proc.StartInfo.Arguments = Sswitchs;
			proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
			proc.Start();
			proc.WaitForExit();						
		}
		#endregion
		#region buttons

		/// <summary>
		/// After a delete, even one the user declined, the opener's statistics, the tree and the
		/// details pane are all refreshed.
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
		
			// validations
			if(validateDelete())
			{
				deleteJob();
				Cursor = Cursors.Default;
				changeStati();
				loadJobs();
				lvSource.Clear();
				lblDestination.Text = "";
				lblSchedule.Text="";
				Refresh();
			}
		}

		/// <summary>
		/// Trims the working set each time the form loses focus; errors are ignored.
		/// </summary>
		private void frmView_Deactivate(object sender, System.EventArgs e)
		{
			try
			{
				Settings.SetWorkingSet(750000,300000);
			}
			catch(Exception ex1)
			{
				
			}
		}

		/// <summary>
		/// Shows the opener chosen by the same null checks as changeStati, then disposes this form.
		/// </summary>
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			if(ParentView == null && Optview==null) { ResView.Show(); }
			if(ResView == null && Optview==null) { ParentView.Show(); }
			if(ResView == null && ParentView==null) { Optview.Show(); }
			Dispose();
		
		}

		/// <summary>
		/// Shows the opener's own ParentForm, then disposes both the opener and this form.
		/// </summary>
		private void vistaButton3_Click(object sender, System.EventArgs e)
		{
			if(ParentView == null && Optview==null) { ResView.ParentForm.Show(); ResView.Dispose(); }
			if(ResView == null && Optview==null) { ParentView.ParentForm.Show(); ParentView.Dispose(); }
			if(ResView == null && ParentView==null) { Optview.ParentForm.Show(); Optview.Dispose(); }
			Dispose();
		}

		/// <summary>
		/// Handler for the right-click menu entries built in treeJobs_MouseUp.
		/// </summary>
		private void MenuDelete(object sender, System.EventArgs e)
		{
			btnDelete_Click(sender,e);
		}

		private void MenuBackup(object sender, System.EventArgs e)
		{
			backupMain();	
		}

		/// <summary>
		/// On a right-click, selects the node under the mouse in the hidden state labels and shows
		/// a menu that fits the node's level. The root gets no menu; a job node gets delete and
		/// "Backup Now"; a copy node gets delete-copy.
		/// </summary>
		private void treeJobs_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				// Point where the mouse is clicked.
				System.Drawing.Point p = new System.Drawing.Point(e.X, e.Y);

				// Get the node at the current mouse pointer location.
				TreeNode theNode = treeJobs.GetNodeAt(p);
				// Verify that the user clicked on a node, not on the control.
				if (theNode == null) return;
				// Convert the pointer's coordinates to the screen coordinates by 
				// passing the client coordinates to the tree's PointToScreen method.
				System.Drawing.Point ScreenPoint = treeJobs.PointToScreen(p);
				// Convert the retrieved screen coordinates to the coordinates
				// relative to the form.
				System.Drawing.Point FormPoint = this.PointToClient(ScreenPoint);
			
				// Clear all items on the menu.
				mnuDelete.MenuItems.Clear();
				// Add the commands to the menu and display it on the form at the mouse position.
				
				if(theNode.SelectedImageIndex==0)
				{
					// The menu was cleared above, so nothing is shown for the root.
					return;
				}
				if(theNode.SelectedImageIndex==2)
				{
					lblVersion.Text ="";
					lblJob.Text = theNode.Text;
					rdDelComplete.Checked = true;
					rdDelData.Checked=false;
					mnuDelete.MenuItems.Add("Delete this Backup",new System.EventHandler(this.MenuDelete));						
					mnuDelete.MenuItems.Add("Backup Now",new System.EventHandler(this.MenuBackup));
				}
				else
				{
					// Any node other than the root or a job node is treated as a copy node; its
					// parent supplies the job name.
					rdDelData.Checked = true;
					rdDelComplete.Checked=false;
					lblJob.Text = theNode.Parent.Text;
					lblVersion.Text = theNode.Text;						
					mnuDelete.MenuItems.Add("Delete this Backup Copy",new System.EventHandler(this.MenuDelete));						
				}

				// GetNodeAt needs tree coordinates, while the menu is shown relative to the form,
				// which is why the point was converted through screen coordinates above.
				mnuDelete.Show(this,FormPoint);				
			}		
		}

		/// <summary>
		/// An icon file under support\images replaces the designer icon when it exists.
		/// </summary>
		private void setUserProfiles()
		{
			if(System.IO.File.Exists(Application.StartupPath+"\\support\\images\\icon.ico"))
			{
				System.Drawing.Icon ic = new System.Drawing.Icon(Application.StartupPath+"\\support\\images\\icon.ico");
				this.Icon = ic;
			}
			this.Text = Settings.ProductName+"-->View Your Backups";
		}

		private void BtnHelp_Click(object sender, System.EventArgs e)
		{			
			Help.ShowHelp(this,Application.StartupPath+"\\Resources\\help.chm",HelpNavigator.TableOfContents);
		}
		#endregion

		private void vistaButton1_Click(object sender, System.EventArgs e)
		{
			//open up help file
			Help.ShowHelp(this,Application.StartupPath+"\\Resources\\help.chm",HelpNavigator.TableOfContents);
						
		}

		#region a pair of old threads
		/// <summary>
		/// Its thread, once started, repaints the form stored in the static frp every 500 ms and
		/// ends only through an exception; the constructor creates the thread but does not start
		/// it.
		/// </summary>
		private class clsMainUpdate
		{
			public Thread m_thread;
			/// <summary>
			/// Static, so every instance shares the form passed to the most recent constructor
			/// call.
			/// </summary>
			public static frmView frp;

			public clsMainUpdate(frmView frp2)
			{
				frp = frp2;
				m_thread = new Thread(new ThreadStart(updateScreen));
			}
			private static void updateScreen()
			{
				try
				{
					while(true)
					{
						frp.Update();
						Thread.Sleep(500);
					}
				}
				catch(Exception ex)
				{
				}
				
			}
		}
		/// <summary>
		/// Its thread, once started, sleeps in 500 ms steps without end; the constructor only
		/// creates it.
		/// </summary>
		private class clsDeleteUpdate{
			public Thread m_thread;
			public static frmView frp;

			public clsDeleteUpdate(frmView frp2)
			{
				frp = frp2;
				m_thread = new Thread(new ThreadStart(updateScreen));
			}
			private static void updateScreen()
			{
				try
				{
					while(true)
					{					
						Thread.Sleep(500);
					}
				}
				catch(Exception ex)
				{
				}
				
			}
		}
		#endregion 
	}
}
