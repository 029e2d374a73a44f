/*
 * Lists active backup jobs from the database in a tree, lets the user pick one dated copy of a
 * job, and hands that copy to Backup.exe to be restored. Selecting a tree node fills lblJob,
 * lblVersion and bkjob, and checkbackuptype then sets the Local or Online radio button from the
 * job's detail rows. btnRestore_Click checks the choice, packs the overwrite and location choices
 * into strOptions, and asks for a key when the job is online and marked encrypted. It then runs
 * restoreLocalCopy on a worker thread, which checks the account with the web server for online
 * jobs, starts Backup.exe and leaves its result message in strOptions for the click handler to
 * show. Closing the window after confirmation exits the process.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Data.OleDb;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Resources;
using System.Net;
using System.Collections.Specialized;
using System.Threading;
using B2Net.Core;
using B2Net.Core.Themes;

namespace B2Net
{
	public class frmRestore : System.Windows.Forms.Form
	{
		/// <summary>
		/// Must be assigned by whoever opens this form, because vistaButton3_Click calls Show on
		/// it.
		/// </summary>
		public frmMain ParentForm;
		private  VistaButton vistaButton3;
		/// <summary>
		/// Carries the option string into restoreLocalCopy and its result message back out; the UI
		/// thread writes it before the worker starts and reads it only after the worker has ended.
		/// </summary>
		string strOptions="";
		/// <summary>
		/// Filled by isEncrypted; the key typed into frmGetkey must equal it exactly, compared as a
		/// plain string.
		/// </summary>
		public string privatekey;
		/// <summary>
		/// Job name of the last selected node, or of the parent job for a dated-copy node;
		/// checkbackuptype queries with its trimmed value.
		/// </summary>
		public string bkjob="";
		private  VistaButton btnRestore;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox grpStatus;
		private System.Windows.Forms.RadioButton rdOverwriteNo;
		private System.Windows.Forms.RadioButton rdOverwrite;
		private System.Windows.Forms.GroupBox grpLocation;
		private System.Windows.Forms.Button btBrowse;
		private System.Windows.Forms.TextBox txtCustom;
		private System.Windows.Forms.RadioButton rdCustom;
		private System.Windows.Forms.RadioButton rdOriginal;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.GroupBox grpDestType;
		private System.Windows.Forms.RadioButton rdWeb;
		private System.Windows.Forms.RadioButton rdLocal;
		/// <summary>
		/// Rebuilt on every right-click in treeJobs_MouseUp and left empty for any node other than
		/// a dated copy.
		/// </summary>
		ContextMenu mnuRestore = new ContextMenu();
		private System.Windows.Forms.TreeView treeJobs;
        private  VistaButton btnView;
		private System.Windows.Forms.CheckBox chkMaintainStructure;
        private System.Windows.Forms.Label lblJob;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblDet;
        private CustomTooltip.BalloonToolTip balloonToolTip1;
        private  VistaButton vistaButton1;
		private System.ComponentModel.IContainer components;

		public frmRestore()
		{
			InitializeComponent();
			// loadJobs fills treeJobs, so it has to come after InitializeComponent has created the
			// tree.
			loadJobs();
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmRestore));
			this.btnRestore = new VistaButton();
			this.btnView = new VistaButton();
			this.vistaButton3 = new VistaButton();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.lblJob = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.grpStatus = new System.Windows.Forms.GroupBox();
			this.rdOverwriteNo = new System.Windows.Forms.RadioButton();
			this.rdOverwrite = new System.Windows.Forms.RadioButton();
			this.grpDestType = new System.Windows.Forms.GroupBox();
			this.rdLocal = new System.Windows.Forms.RadioButton();
			this.rdWeb = new System.Windows.Forms.RadioButton();
			this.grpLocation = new System.Windows.Forms.GroupBox();
			this.txtCustom = new System.Windows.Forms.TextBox();
			this.chkMaintainStructure = new System.Windows.Forms.CheckBox();
			this.btBrowse = new System.Windows.Forms.Button();
			this.rdCustom = new System.Windows.Forms.RadioButton();
			this.rdOriginal = new System.Windows.Forms.RadioButton();
			this.panel3 = new System.Windows.Forms.Panel();
			this.lblDet = new System.Windows.Forms.Label();
			this.treeJobs = new System.Windows.Forms.TreeView();
            this.balloonToolTip1 = new CustomTooltip.BalloonToolTip();
            this.vistaButton1 = new VistaButton();
			this.panel1.SuspendLayout();
			this.grpStatus.SuspendLayout();
			this.grpDestType.SuspendLayout();
			this.grpLocation.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnRestore
			// 
			this.btnRestore.BackColor = System.Drawing.Color.Transparent;
			this.balloonToolTip1.SetBalloonText(this.btnRestore, "Please click here to Restore your data");
			this.btnRestore.BaseColor = System.Drawing.Color.Transparent;
			this.btnRestore.BTooltip = null;
			this.btnRestore.ButtonColor = System.Drawing.SystemColors.WindowText;
			this.btnRestore.ButtonText = "Restore";
			this.btnRestore.CornerRadius = 20;
			this.btnRestore.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnRestore.GlowColor = System.Drawing.Color.FromArgb(((System.Byte)(141)), ((System.Byte)(255)), ((System.Byte)(189)));
			this.btnRestore.Location = new System.Drawing.Point(216, 503);
			this.btnRestore.Name = "btnRestore";
			this.btnRestore.Size = new System.Drawing.Size(96, 40);
			this.btnRestore.TabIndex = 32;
			this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
			// 
			// btnView
			// 
			this.btnView.BackColor = System.Drawing.Color.Transparent;
			this.balloonToolTip1.SetBalloonText(this.btnView, "Please click here to see your active Backups");
			this.btnView.BaseColor = System.Drawing.Color.Transparent;
			this.btnView.BTooltip = null;
			this.btnView.ButtonColor = System.Drawing.SystemColors.WindowText;
			this.btnView.ButtonText = "View Backups";
			this.btnView.CornerRadius = 20;
			this.btnView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnView.GlowColor = System.Drawing.Color.FromArgb(((System.Byte)(141)), ((System.Byte)(255)), ((System.Byte)(189)));
			this.btnView.Location = new System.Drawing.Point(408, 501);
			this.btnView.Name = "btnView";
			this.btnView.Size = new System.Drawing.Size(96, 40);
			this.btnView.TabIndex = 33;
			this.btnView.Click += new System.EventHandler(this.btnView_Click);
			// 
			// vistaButton3
			// 
			this.vistaButton3.BackColor = System.Drawing.Color.Transparent;
			this.balloonToolTip1.SetBalloonText(this.vistaButton3, "Please click here to go to the home screen");
			this.vistaButton3.BaseColor = System.Drawing.Color.Transparent;
			this.vistaButton3.BTooltip = null;
			this.vistaButton3.ButtonColor = System.Drawing.SystemColors.WindowText;
			this.vistaButton3.ButtonText = "Main";
			this.vistaButton3.CornerRadius = 20;
			this.vistaButton3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.vistaButton3.GlowColor = System.Drawing.Color.FromArgb(((System.Byte)(141)), ((System.Byte)(255)), ((System.Byte)(189)));
			this.vistaButton3.Location = new System.Drawing.Point(312, 503);
			this.vistaButton3.Name = "vistaButton3";
			this.vistaButton3.Size = new System.Drawing.Size(96, 40);
			this.vistaButton3.TabIndex = 34;
			this.vistaButton3.Click += new System.EventHandler(this.vistaButton3_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lblJob
			// 
			this.lblJob.BackColor = System.Drawing.Color.White;
			this.balloonToolTip1.SetBalloonText(this.lblJob, null);
			this.lblJob.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblJob.Location = new System.Drawing.Point(40, 840);
			this.lblJob.Name = "lblJob";
			this.lblJob.Size = new System.Drawing.Size(160, 24);
			this.lblJob.TabIndex = 63;
			this.lblJob.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblJob.Visible = false;
			// 
			// lblVersion
			// 
			this.lblVersion.BackColor = System.Drawing.Color.IndianRed;
			this.balloonToolTip1.SetBalloonText(this.lblVersion, null);
			this.lblVersion.Location = new System.Drawing.Point(200, 872);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(160, 24);
			this.lblVersion.TabIndex = 64;
			this.lblVersion.Visible = false;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Gainsboro;
			this.balloonToolTip1.SetBalloonText(this.panel1, null);
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.grpStatus);
			this.panel1.Controls.Add(this.grpDestType);
			this.panel1.Location = new System.Drawing.Point(368, 374);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(288, 109);
			this.panel1.TabIndex = 65;
			// 
			// grpStatus
			// 
			this.grpStatus.BackColor = System.Drawing.Color.Transparent;
			this.balloonToolTip1.SetBalloonText(this.grpStatus, null);
			this.grpStatus.Controls.Add(this.rdOverwriteNo);
			this.grpStatus.Controls.Add(this.rdOverwrite);
			this.grpStatus.Location = new System.Drawing.Point(8, 45);
			this.grpStatus.Name = "grpStatus";
			this.grpStatus.Size = new System.Drawing.Size(272, 56);
			this.grpStatus.TabIndex = 6;
			this.grpStatus.TabStop = false;
			this.grpStatus.Text = "Option";
			// 
			// rdOverwriteNo
			// 
			this.balloonToolTip1.SetBalloonText(this.rdOverwriteNo, null);
			this.rdOverwriteNo.Location = new System.Drawing.Point(16, 16);
			this.rdOverwriteNo.Name = "rdOverwriteNo";
			this.rdOverwriteNo.Size = new System.Drawing.Size(200, 16);
			this.rdOverwriteNo.TabIndex = 1;
			this.rdOverwriteNo.Text = "DO NOT Overwrite";
			// 
			// rdOverwrite
			// 
			this.balloonToolTip1.SetBalloonText(this.rdOverwrite, null);
			this.rdOverwrite.Checked = true;
			this.rdOverwrite.Location = new System.Drawing.Point(16, 32);
			this.rdOverwrite.Name = "rdOverwrite";
			this.rdOverwrite.Size = new System.Drawing.Size(200, 16);
			this.rdOverwrite.TabIndex = 0;
			this.rdOverwrite.TabStop = true;
			this.rdOverwrite.Text = "Overwrite ";
			// 
			// grpDestType
			// 
			this.grpDestType.BackColor = System.Drawing.Color.Transparent;
			this.balloonToolTip1.SetBalloonText(this.grpDestType, null);
			this.grpDestType.Controls.Add(this.rdLocal);
			this.grpDestType.Controls.Add(this.rdWeb);
			this.grpDestType.Location = new System.Drawing.Point(8, 0);
			this.grpDestType.Name = "grpDestType";
			this.grpDestType.Size = new System.Drawing.Size(272, 40);
			this.grpDestType.TabIndex = 68;
			this.grpDestType.TabStop = false;
			// 
			// rdLocal
			// 
			this.balloonToolTip1.SetBalloonText(this.rdLocal, null);
			this.rdLocal.Checked = true;
			this.rdLocal.Enabled = false;
			this.rdLocal.Location = new System.Drawing.Point(8, 10);
			this.rdLocal.Name = "rdLocal";
			this.rdLocal.Size = new System.Drawing.Size(104, 21);
			this.rdLocal.TabIndex = 0;
			this.rdLocal.TabStop = true;
			this.rdLocal.Text = "Local Hard Disk";
			// 
			// rdWeb
			// 
			this.balloonToolTip1.SetBalloonText(this.rdWeb, null);
			this.rdWeb.Enabled = false;
			this.rdWeb.Location = new System.Drawing.Point(112, 8);
			this.rdWeb.Name = "rdWeb";
			this.rdWeb.Size = new System.Drawing.Size(168, 24);
			this.rdWeb.TabIndex = 1;
			this.rdWeb.Text = "Online Secure Server";
			// 
			// grpLocation
			// 
			this.grpLocation.BackColor = System.Drawing.Color.Transparent;
			this.balloonToolTip1.SetBalloonText(this.grpLocation, null);
			this.grpLocation.Controls.Add(this.txtCustom);
			this.grpLocation.Controls.Add(this.chkMaintainStructure);
			this.grpLocation.Controls.Add(this.btBrowse);
			this.grpLocation.Controls.Add(this.rdCustom);
			this.grpLocation.Controls.Add(this.rdOriginal);
			this.grpLocation.Location = new System.Drawing.Point(8, 37);
			this.grpLocation.Name = "grpLocation";
			this.grpLocation.Size = new System.Drawing.Size(272, 94);
			this.grpLocation.TabIndex = 66;
			this.grpLocation.TabStop = false;
			// 
			// txtCustom
			// 
			this.balloonToolTip1.SetBalloonText(this.txtCustom, null);
			this.txtCustom.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtCustom.Location = new System.Drawing.Point(8, 51);
			this.txtCustom.Name = "txtCustom";
			this.txtCustom.ReadOnly = true;
			this.txtCustom.Size = new System.Drawing.Size(256, 13);
			this.txtCustom.TabIndex = 2;
			this.txtCustom.Text = "";
			this.txtCustom.TextChanged += new System.EventHandler(this.txtCustom_TextChanged);
			// 
			// chkMaintainStructure
			// 
			this.balloonToolTip1.SetBalloonText(this.chkMaintainStructure, null);
			this.chkMaintainStructure.Checked = true;
			this.chkMaintainStructure.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkMaintainStructure.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkMaintainStructure.Location = new System.Drawing.Point(8, 70);
			this.chkMaintainStructure.Name = "chkMaintainStructure";
			this.chkMaintainStructure.Size = new System.Drawing.Size(192, 16);
			this.chkMaintainStructure.TabIndex = 68;
			this.chkMaintainStructure.Text = "Maintain Directory Structure";
			// 
			// btBrowse
			// 
			this.balloonToolTip1.SetBalloonText(this.btBrowse, "Click here to Select a Folder");
			this.btBrowse.Location = new System.Drawing.Point(107, 26);
			this.btBrowse.Name = "btBrowse";
			this.btBrowse.Size = new System.Drawing.Size(32, 20);
			this.btBrowse.TabIndex = 3;
			this.btBrowse.Text = "...";
			this.btBrowse.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
			// 
			// rdCustom
			// 
			this.balloonToolTip1.SetBalloonText(this.rdCustom, null);
			this.rdCustom.Location = new System.Drawing.Point(7, 31);
			this.rdCustom.Name = "rdCustom";
			this.rdCustom.Size = new System.Drawing.Size(112, 16);
			this.rdCustom.TabIndex = 1;
			this.rdCustom.Text = "Another Location";
			this.rdCustom.CheckedChanged += new System.EventHandler(this.rdCustom_CheckedChanged);
			// 
			// rdOriginal
			// 
			this.balloonToolTip1.SetBalloonText(this.rdOriginal, null);
			this.rdOriginal.Checked = true;
			this.rdOriginal.Location = new System.Drawing.Point(7, 11);
			this.rdOriginal.Name = "rdOriginal";
			this.rdOriginal.Size = new System.Drawing.Size(128, 16);
			this.rdOriginal.TabIndex = 0;
			this.rdOriginal.TabStop = true;
			this.rdOriginal.Text = "Original Location";
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.Gainsboro;
			this.balloonToolTip1.SetBalloonText(this.panel3, null);
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel3.Controls.Add(this.lblDet);
			this.panel3.Controls.Add(this.grpLocation);
			this.panel3.Location = new System.Drawing.Point(368, 222);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(288, 136);
			this.panel3.TabIndex = 67;
			// 
			// lblDet
			// 
			this.lblDet.BackColor = System.Drawing.SystemColors.Highlight;
			this.balloonToolTip1.SetBalloonText(this.lblDet, null);
			this.lblDet.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDet.ForeColor = System.Drawing.Color.White;
			this.lblDet.Location = new System.Drawing.Point(9, 4);
			this.lblDet.Name = "lblDet";
			this.lblDet.Size = new System.Drawing.Size(271, 36);
			this.lblDet.TabIndex = 69;
			this.lblDet.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblDet.Visible = false;
			// 
			// treeJobs
			// 
			this.treeJobs.BackColor = System.Drawing.Color.Gainsboro;
			this.balloonToolTip1.SetBalloonText(this.treeJobs, null);
			this.treeJobs.ImageList = this.imageList1;
			this.treeJobs.Location = new System.Drawing.Point(372, 65);
			this.treeJobs.Name = "treeJobs";
			this.treeJobs.Size = new System.Drawing.Size(286, 136);
			this.treeJobs.TabIndex = 62;
			this.treeJobs.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeJobs_MouseUp);
			this.treeJobs.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeJobs_AfterSelect);
			// 
			// balloonToolTip1
			// 
			this.balloonToolTip1.BackColor = System.Drawing.Color.SkyBlue;
			this.balloonToolTip1.ForeColor = System.Drawing.SystemColors.InfoText;
			this.balloonToolTip1.Title = "";
			// 
			// vistaButton1
			// 
			this.vistaButton1.BackColor = System.Drawing.Color.Transparent;
			this.balloonToolTip1.SetBalloonText(this.vistaButton1, null);
			this.vistaButton1.BaseColor = System.Drawing.Color.Transparent;
			this.vistaButton1.BTooltip = null;
			this.vistaButton1.ButtonColor = System.Drawing.SystemColors.ControlDark;
			this.vistaButton1.ButtonText = "?";
			this.vistaButton1.CornerRadius = 15;
			this.vistaButton1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.vistaButton1.ForeColor = System.Drawing.Color.Yellow;
			this.vistaButton1.GlowColor = System.Drawing.Color.FromArgb(((System.Byte)(141)), ((System.Byte)(255)), ((System.Byte)(189)));
			this.vistaButton1.Location = new System.Drawing.Point(648, 8);
			this.vistaButton1.Name = "vistaButton1";
			this.vistaButton1.Size = new System.Drawing.Size(32, 32);
			this.vistaButton1.TabIndex = 104;
			this.vistaButton1.Click += new System.EventHandler(this.vistaButton1_Click);
			// 
			// frmRestore
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(682, 551);
			this.Controls.Add(this.vistaButton1);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblJob);
			this.Controls.Add(this.vistaButton3);
			this.Controls.Add(this.btnView);
			this.Controls.Add(this.btnRestore);
			this.Controls.Add(this.treeJobs);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmRestore";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmRestore_Closing);
			this.Load += new System.EventHandler(this.frmRestore_Load);
			this.Closed += new System.EventHandler(this.frmRestore_Closed);
			this.Deactivate += new System.EventHandler(this.frmRestore_Deactivate);
			this.panel1.ResumeLayout(false);
			this.grpStatus.ResumeLayout(false);
			this.grpDestType.ResumeLayout(false);
			this.grpLocation.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Shows the main form again and disposes this one.
		/// </summary>
		private void vistaButton3_Click(object sender, System.EventArgs e)
		{
			ParentForm.Show();
			// If ParentForm is null, the Show call throws before this form is disposed.
			Dispose();
		}

		/// <summary>
		/// Trims the process working set whenever the form loses focus; failures are ignored.
		/// </summary>
		private void frmRestore_Deactivate(object sender, System.EventArgs e)
		{
			try
			{
				Settings.SetWorkingSet(750000,300000);
			}
			catch(Exception)
			{}
		}

		/// <summary>
		/// Runs on a worker thread started by btnRestore_Click. On entry strOptions holds the
		/// option string for Backup.exe; on exit it holds the message the caller shows, so every
		/// return path must set it.
		/// </summary>
		private void restoreLocalCopy()
		{
			// This endpoint is only contacted on the online path below.
			string url=Settings.WebUrl+"isuserpaid.php";

			// The connection is passed by ref to GetReader and is closed on every return path of
			// this method.
			OleDbConnection con= Utility.OpenConnection();
			OleDbParameter[] oleDbParameters = new OleDbParameter[1];
			// The lookup uses lblJob.Text as shown, while the Backup.exe arguments use the trimmed
			// text.
			oleDbParameters[0]= new OleDbParameter("@vname",lblJob.Text);
			string sqlQuery="Select njob_det_id,njob_id,vname,vsource,vsource_type,"+
				"vdestination,vdest_type,vactual_copy,voverwrite,vinit_status "+
				"from tbl_jobdetails where vname=?";
			
			OleDbDataReader dr	=Utility.GetReader(ref con,sqlQuery,oleDbParameters);
			// Only the first matching detail row is used.
			if(dr.Read())
			{
				Process p =new Process();
				p.EnableRaisingEvents =false;
				p.StartInfo.CreateNoWindow =true;
				p.StartInfo.UseShellExecute =false;
				p.StartInfo.RedirectStandardOutput =true;
				p.StartInfo.WindowStyle =ProcessWindowStyle.Hidden;
				p.StartInfo.FileName =Application.StartupPath+"\\Backup.exe";

				// Column 6 is vdest_type; "W" marks an online job that needs the account check,
				// anything else is restored as local.
				if(dr.GetString(6).Equals("W"))
				{
					dr.Close();
					// The first row of tbl_user_details supplies the account; column 1 is posted
					// as user and column 2 as p.
					dr=Utility.GetReader(ref con,"Select * from tbl_user_details",null);
					if(dr.Read())
					{
						// A false result ends the restore with the missing-configuration message
						// below.
						if(Utility.checkForFiles())
						{
							System.Net.WebClient wc=new System.Net.WebClient();
							NameValueCollection nvc=new NameValueCollection();
							nvc.Add("user",dr.GetString(1));
							// The stored password column goes through test.expandThis before it is
							// posted.
							nvc.Add("p",test.expandThis(dr.GetString(2)));
							dr.Close();
							string webResponse="";
							try
							{
								byte[] response=wc.UploadValues(url, "POST", nvc);
								// The reply is decoded as ASCII, and only its first character is
								// tested.
								webResponse=System.Text.Encoding.ASCII.GetString(response);
							}
							catch(System.Net.WebException)
							{
							}
							// Only a server reply whose first character is 'O' lets the online
							// restore go on; no reply (the server cannot be reached or fails) stops
							// it as a refusal does.
							if(!webResponse.StartsWith("O"))
							{
								strOptions="Cannot complete restoration process since user authentication could not be done in the server.";
								con.Close();
								return;
							}
						}
						else
						{
							strOptions="Cannot complete restoration process since some of the configuration files are missing. \n Try installing a new copy of the application and 'Reconfigure web account' from main menu.";
							dr.Close();
							con.Close();
							return;
						}
					}
					else
					{
						strOptions="Restoration process could not be completed since user details could not be validated";
						dr.Close();
						con.Close();
						return;
					}
					// The options are appended here, so strOptions must not be overwritten before
					// this line on the online path.
					p.StartInfo.Arguments ="\""+lblJob.Text.Trim()+"\" W R \""+lblVersion.Text+"\""+strOptions;
				}
				else
				{
					dr.Close();
					// For job Docs, copy text T and options " 1 0 ", the arguments read "Docs" L R
					// "T" 1 0 with the quotes kept.
					p.StartInfo.Arguments ="\""+lblJob.Text.Trim()+"\" L R \""+lblVersion.Text+"\""+strOptions;
				}
				p.Start();
				// Anything Backup.exe writes to standard output is treated as an error report;
				// empty output means success. It is read before the wait, so a long report
				// cannot fill the pipe and stop Backup.exe.
				strOptions=p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				if(strOptions.Length>0)
				{
					strOptions ="Restoration process completed with the following errors.\n"+strOptions;
				}
				else
				{
					strOptions="Restoration process completed.";
				}
			}
			else
			{
				// No detail row matched the job name, so Backup.exe is never started.
				strOptions="Job details not found";
				dr.Close();
			}
			con.Close();
		}

		/// <summary>
		/// Reads the job's vcomments column. Any value other than "Default" counts as encrypted and
		/// is expanded into privatekey. Any exception gives false, so no key is asked for.
		/// </summary>
		private bool isEncrypted()
		{
			string enkey="";
			try
			{
				OleDbConnection con=Utility.OpenConnection();
				// Matches on vjob_name in tbl_jobs, whereas restoreLocalCopy looks the job up by
				// vname in tbl_jobdetails.
				string query="SELECT vcomments FROM tbl_jobs where vjob_name=?;";
				OleDbParameter[] oleDbParameter =new OleDbParameter[1];
				oleDbParameter[0] =new OleDbParameter("@vjob_name",lblJob.Text);
				OleDbDataReader dr=Utility.GetReader(ref con,query,oleDbParameter);
				if(dr.Read())
				{
					if(!dr.IsDBNull(0))
					{
						enkey=dr.GetString(0);
					}
					
				}
				dr.Close();
				con.Close();


				if(enkey != "Default")
				{
					privatekey =test.expandThis(enkey);
                    return true;
				}
			}
			catch(Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// A version must be chosen, and a chosen custom folder must be non-empty and exist.
		/// Original Location needs no folder check.
		/// </summary>
		private bool isValidRestore()
		{
			if(lblVersion.Text=="")
			{
				MessageBox.Show("Please select a Valid Backup to Restore",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);
				return false;
			}
			if(rdCustom.Checked)
			{
				if(txtCustom.Text.Trim().Length>0)
				{
					DirectoryInfo di=new DirectoryInfo(@txtCustom.Text);
					if(!(di.Exists))
					{
						MessageBox.Show("Please select an existing folder to restore your data.",Settings.ProductName,MessageBoxButtons.OK);
						return false;
					}
				}
				else
				{
					MessageBox.Show("Please select a folder to restore when selecting the custom folder option.Else choose the Original location option.",Settings.ProductName,MessageBoxButtons.OK);
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Builds the option string passed to Backup.exe after the job name, mode and version. The
		/// fields are the overwrite flag, the location flag, and for another location the
		/// keep-structure flag and the quoted folder (a trailing backslash dropped, as it would
		/// escape the closing quote). Overwrite with Original Location gives " 1 0
		/// ". No overwrite, folder C:\Out and structure kept gives " 0 1 1 \"C:\Out\"".
		/// </summary>
		private void btnRestore_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(isValidRestore())
				{
					// Reset first, so options or a result message left from an earlier restore are
					// not carried into this one.
					strOptions="";
					if( rdOverwrite.Checked==true)
						strOptions+=" 1 ";
					else
						strOptions+=" 0 ";
					

					if(rdOriginal.Checked==true)
						strOptions+="0 ";
					else
					{
						strOptions+="1 ";
						if(chkMaintainStructure.Checked==true)
							strOptions+="1 ";
						else
							strOptions+="0 ";
						strOptions+="\""+txtCustom.Text.TrimEnd('\\')+"\"";
						
					}

					// rdWeb follows the job's vdest_type, which was set on selection, so a local
					// job never prompts for a key.
					if(rdWeb.Checked)
					{
						if(isEncrypted())
						{
							// Repeats the key prompt until the entered key equals privatekey or
							// the user picks Cancel, which abandons the restore.
							while(true)
							{
								string key=validateEnkey();
								if(key != privatekey)
								{
									DialogResult dr =MessageBox.Show("Invalid Key",Settings.ProductName,MessageBoxButtons.RetryCancel,MessageBoxIcon.Information);
									if(dr==DialogResult.Retry)
										continue;
									else
										return;
								}
								break;
							}
						}
					}
					// The progress window is shown and painted before the worker starts, so it is
					// visible during the DoEvents loop below.
					frmProgress progress=new frmProgress();
					progress.Show();
					progress.Update();
					progress.Update();
					// The restore runs on its own thread while this loop pumps messages, so the
					// progress window keeps painting. The form is disabled meanwhile, so the job,
					// the copy and strOptions stay as the thread reads them; strOptions is read
					// only after the thread has ended.
					Thread restore=new Thread(new ThreadStart(this.restoreLocalCopy));
						
					restore.Start();
					Enabled=false;
					while(restore.IsAlive)
						Application.DoEvents();
					Enabled=true;
					progress.Close(this,null);
					MessageBox.Show(strOptions,Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			catch(Exception)
			{
				// Exceptions from validation, the key prompt or starting the thread land here; an
				// exception thrown on the worker thread is not caught by this block.
				MessageBox.Show("Error in process.Restoration Failed",Settings.ProductName,MessageBoxButtons.OK);
		
			}
            // Runs after every click, including one that failed validation, so the selection
            // banner is always hidden afterwards.
            lblDet.Visible = false;
		}

		/// <summary>
		/// Blocks on the modal key dialog and returns whatever frmGetkey.getkey gives; the caller
		/// compares it with privatekey.
		/// </summary>
		private string  validateEnkey()
		{
			frmGetkey newform =new frmGetkey();
			newform.ShowDialog();
			return newform.getkey();
		}


		private void btBrowse_Click(object sender, System.EventArgs e)
		{
			// Checking rdCustom first enables chkMaintainStructure through
			// rdCustom_CheckedChanged.
			rdCustom.Checked=true;
			this.folderBrowserDialog1.ShowDialog();
			// Setting the text also raises txtCustom_TextChanged.
			this.txtCustom.Text=this.folderBrowserDialog1.SelectedPath.ToString();
		
		}

		private void txtCustom_TextChanged(object sender, System.EventArgs e)
		{
			// txtCustom is read-only, so in this form its text changes when btBrowse_Click writes
			// the chosen path.
			rdCustom.Checked=true;
		}

		/// <summary>
		/// Leaving Another Location clears and locks Maintain Directory Structure, so it never
		/// applies to an original-location restore.
		/// </summary>
		private void rdCustom_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rdCustom.Checked==true)
				this.chkMaintainStructure.Enabled=true;
			else
			{
				this.chkMaintainStructure.Enabled=false;
				this.chkMaintainStructure.Checked=false;
			}
		}

		/// <summary>
		/// Only jobs whose vdel_status is '0' are listed, newest first. Called from the
		/// constructor, so the tree is filled before Load.
		/// </summary>
		public void loadJobs()
		{
			TreeNode nodeCurrent=null;
			// Clearing first lets the root-node selection call this again without duplicating
			// nodes.
			treeJobs.Nodes.Clear();
			// Image index 0 on the root is what the selection and version handlers test to
			// recognise it.
			nodeCurrent=new TreeNode("Active Backups",0,0);
			TreeNodeCollection nodeCurrentCollection= nodeCurrent.Nodes;

			treeJobs.Nodes.Add(nodeCurrent);
			OleDbConnection con= Utility.OpenConnection();

			OleDbParameter [] oleDbParameter =null;
			OleDbDataReader dr	=Utility.GetReader(ref con,"Select vjob_name from tbl_jobs where vdel_status='0' Order BY ddate_created DESC",oleDbParameter);
			while(dr.Read())
			{
				// A SelectedImageIndex of 2 marks a job for the handlers that compare against 0
				// and 3.
				nodeCurrent =new TreeNode(dr.GetString(0),1,2);
				nodeCurrentCollection.Add(nodeCurrent);
			}
			dr.Close();
			con.Close();
			treeJobs.ExpandAll();
		}


		private void frmRestore_Load(object sender, System.EventArgs e)
		{
			setUserProfiles();
            // The themed background replaces the resource image set in InitializeComponent.
            this.BackgroundImage = B2Nthemes.setheme("Restore");
			try
			{
				Settings.SetWorkingSet(750000,300000);
			}
			catch(Exception)
			{}
		}
		/// <summary>
		/// SelectedImageIndex tells node kinds apart: 0 is the "Active Backups" root, 1/2 a job, 3
		/// a dated copy. The root gets no versions.
		/// </summary>
		public void PopulateVersions(TreeNode nodeCurrent,TreeNodeCollection nodeCurrentCollection)
		{
			if(nodeCurrent.SelectedImageIndex !=  0)
			{
				TreeNode nodeNew;
				OleDbConnection con= Utility.OpenConnection();
				OleDbParameter[] oleDbParameter =new OleDbParameter[1];
				oleDbParameter[0]=new OleDbParameter("@vname",nodeCurrent.Text);
				string  sqlQuery="Select distinct ddateofcopy from tbl_jobprocess where "+
					"vname=?";
				// Distinct gives one node per copy date even when that copy has several process
				// rows.
				OleDbDataReader dr	=Utility.GetReader(ref con,sqlQuery,oleDbParameter);
				while(dr.Read())
				{
					// The node text is the DateTime in the current culture's format. It becomes
					// lblVersion and is passed to Backup.exe as the version.
					nodeNew =new TreeNode(dr.GetDateTime(0).ToString(),3,3);
					nodeCurrentCollection.Add(nodeNew);
				}
				con.Close();
			}
		}

		/// <summary>
		/// Each selection clears and refills the node's children, so the tree always shows current
		/// database rows.
		/// </summary>
		private void treeJobs_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
            #region treenode selection
            lblDet.Visible = false;
            this.Cursor = Cursors.WaitCursor;
            // Cleared first, so selecting anything but a dated copy leaves lblVersion empty and
            // isValidRestore refuses the restore.
            lblJob.Text ="";
			lblVersion.Text="";
            lblDet.Text = "";
            TreeNode nodeCurrent = e.Node;

            // For a job node the node text is the job name; for a copy node the job is its parent.
            if (nodeCurrent.SelectedImageIndex != 3)
            {
                bkjob = nodeCurrent.Text;
            }
            if (nodeCurrent.SelectedImageIndex==3)
			{
                lblDet.Text = "";
                lblDet.Visible = true;
                bkjob = nodeCurrent.Parent.Text;
				lblJob.Text =nodeCurrent.Parent.Text;
				lblVersion.Text=nodeCurrent.Text  ;
                // Selecting copy T under job Docs shows "Your Selection is Docs(T)".
                lblDet.Text = "Your Selection is " + lblJob.Text + "(" + lblVersion.Text + ")";
			}
			nodeCurrent.Nodes.Clear();
			if(nodeCurrent.SelectedImageIndex==0) 
			{
				// Root selection rebuilds the whole tree from tbl_jobs, which replaces the root
				// node itself, so the new root is found again through Nodes[0].
				loadJobs();
				treeJobs.Nodes[0].Expand();
			}
			else
			{
				PopulateVersions(nodeCurrent,nodeCurrent.Nodes);
				nodeCurrent.Expand();
			}
            #endregion
            // An empty prefix (job not in tbl_jobdetails) leaves the destination radio buttons
            // unchanged.
            string prefix = checkbackuptype();
            if (prefix.Equals("W"))
            {
                rdWeb.Checked = true;
            }
            if (prefix.Equals("L"))
            {
                rdLocal.Checked = true;
            }
			this.Cursor=Cursors.Default;
		}
        /// <summary>
        /// When several detail rows match, the last one read decides the type.
        /// </summary>
        private string checkbackuptype()
        {
            OleDbConnection con;
            con = Utility.OpenConnection();
            OleDbDataReader dr;
            // Must run after bkjob has been set earlier in treeJobs_AfterSelect.
            dr = Utility.GetReader(ref con, "Select vdest_type from tbl_jobdetails where vname= ? ", new OleDbParameter[] { new OleDbParameter("@vname", bkjob.Trim()) });
            string prefix = string.Empty;
            while (dr.Read())
            {
                prefix = dr.GetString(0);
            }
            dr.Close();
            con.Close();
            return prefix;
        }

        /// <summary>
        /// frmView gets a reference back to this form through ResView before this form hides.
        /// </summary>
        private void btnView_Click(object sender, System.EventArgs e)
		{
			frmView view=new frmView();
			view.ResView=this;
		    view.Show();
			// The form is hidden, not closed, so the confirm prompt in Closing and the process
			// exit in Closed do not run.
			this.Hide();
		}

		private void MenuRestore(object sender, System.EventArgs e)
		{
			// Runs the same validation and option building as the button, using the selection and
			// radio state that treeJobs_MouseUp has just set.
			btnRestore_Click(sender,e);
		}
		/// <summary>
		/// The restore menu item is offered only on dated-copy nodes, and the right-clicked copy
		/// becomes the selection. Original Location is forced before the menu shows (its item can
		/// run while Show has not returned, as under Mono), so the menu restore writes that copy
		/// back to the source paths.
		/// </summary>
		private void treeJobs_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Right )
			{
				// Mouse coordinates are relative to the tree; they go through screen coordinates
				// to form coordinates because the menu is shown relative to the form.
				System.Drawing.Point ClickPoint = new System.Drawing.Point(e.X, e.Y);
				TreeNode nodeCurrent = treeJobs.GetNodeAt(ClickPoint);
				if(nodeCurrent == null) return;
				System.Drawing.Point ScreenPoint = treeJobs.PointToScreen(ClickPoint);
				System.Drawing.Point FormPoint = this.PointToClient(ScreenPoint);
				mnuRestore.MenuItems.Clear();
				if(nodeCurrent.SelectedImageIndex==3)
				{
					treeJobs.SelectedNode = nodeCurrent;
					mnuRestore.MenuItems.Add("Restore to Original Location",new System.EventHandler(this.MenuRestore));
				}
				this.rdOriginal.Checked=true;
				mnuRestore.Show(this,FormPoint);
			}
		}

		private void frmRestore_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Answering No cancels the close, so frmRestore_Closed and its process exit do not
			// run.
			if(MessageBox.Show("Are you sure you want to exit?",Settings.ProductName,MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.No)
			{
				e.Cancel=true;
			}
		}

		/// <summary>
		/// Closing this form ends the whole process with exit code 1, not just this window.
		/// </summary>
		private void frmRestore_Closed(object sender, System.EventArgs e)
		{
			try
			{
				Environment.Exit(1);
			}
			catch(Exception)
			{}
		}

		private void setUserProfiles()
		{
			// When present, the icon file replaces the resource icon set in InitializeComponent.
			if(File.Exists(Application.StartupPath+@"\support\images\icon.ico"))
			{
				Icon icon =new Icon(Application.StartupPath+@"\support\images\icon.ico");
				Icon =icon;
			}
			this.Text=Settings.ProductName+" --> Restore";
		}

		private void BtnHelp_Click(object sender, System.EventArgs e)
		{
			// Opens the same help file at its table of contents, as vistaButton1_Click does.
			Help.ShowHelp(this,Application.StartupPath+@"\Resources\help.chm",HelpNavigator.TableOfContents);
		}

		private void vistaButton1_Click(object sender, System.EventArgs e)
		{
			Help.ShowHelp(this,Application.StartupPath+@"\Resources\help.chm",HelpNavigator.TableOfContents);
		}
	}
}
