/*
 * Shows a fixed-size window with an image, a progress bar and a waiting message during data
 * transfer. On load, one 40 ms timer drives both the image repaint and the bar: the bar advances
 * one step every fifth tick and wraps back on reaching 1000, so it loops as an activity indicator
 * and does not track real progress. Close, shaped as an event handler, fills the bar, pauses
 * briefly and disposes the form, which also stops the timer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using B2Net.Core;

namespace B2Net
{
	public class frmProgress : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer timer = new Timer();
        private System.Windows.Forms.Timer progressTimer = new Timer();

		private System.Windows.Forms.PictureBox pictureBox1;
        public System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Counts timer ticks so progressTimer_Tick acts only on every fifth one.
        /// </summary>
        private int divider = 0;

        public frmProgress()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Double buffering limits flicker from repainting the image on every tick.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		//	Events
		// ------


		private void OnFrameChanged(object o, EventArgs e) 
		{
			this.pictureBox1.Refresh();
		}

        private void progressTimer_Tick(object o, System.EventArgs e)
        {
            divider++;

            // With the 40 ms interval the bar moves every 200 ms, so a full 0 to 1000 sweep takes
            // about 200 seconds.
            if (divider % 5 != 0)
                return;

            // At Maximum the bar resets to Minimum before the increment, so after 1000 it shows 1,
            // not 0.
            if (!(this.progressBar1.Value < this.progressBar1.Maximum)) 
            {
                this.progressBar1.Value = this.progressBar1.Minimum; 
            }
            
                this.progressBar1.Value += 1;
                this.Update();
        }

        public void Close(object sender, System.EventArgs e)
        {
            progressBar1.Value = progressBar1.Maximum;
            this.Update();
            // Holds the full bar on screen for 200 ms on the calling thread before the form goes
            // away.
            System.Threading.Thread.Sleep(200);
            this.Dispose(true);
        }

		protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
				
				// Stopping the timer here keeps further ticks from touching disposed controls.
				this.timer.Stop();
				this.timer.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmProgress));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(21, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(296, 64);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(20, 88);
            this.progressBar1.Maximum = 1000;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(300, 16);
            this.progressBar1.Step = 1;
            this.progressBar1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 120);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(296, 24);
            this.label1.TabIndex = 2;
            this.label1.Text = "Please be Patient..Data Transfer in Progress...";
            // 
            // frmProgress
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(346, 159);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmProgress";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = B2Net.Core.Settings.ProductName + "::Data transfer in progress ";
            this.Load += new System.EventHandler(this.frmProgress_Load);
            this.ResumeLayout(false);

		}
		#endregion
        
        private void frmProgress_Load(object sender, EventArgs e)
        {
            this.timer.Interval = 40;
            this.timer.Tick += new System.EventHandler(OnFrameChanged);
            this.timer.Tick += new System.EventHandler(this.progressTimer_Tick);
            this.timer.Start();
        }
	}
}
