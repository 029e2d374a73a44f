/*
 * Edits the Windows Task Scheduler task behind one backup job from a dialog with Monthly, Weekly,
 * Once and Daily tabs. On Save, getData looks up the task name in tbl_jobs by the job name. The
 * form then may delete that task, replace its first trigger, or add a trigger beside the existing
 * ones, in that order. The caption of the selected tab, kept in cmbSchedule, chooses both the
 * validation in checkschedule and the trigger builder that setSchedule calls. Every builder hands
 * its trigger to ScheduleMain, which sets the task's program, arguments and account and saves it.
 * Closing re-enables the parent view.
 */
#region Modules

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Text ;
using TaskScheduler;
using B2Net;
using B2Net.Core;
#endregion

namespace B2Net
{
	/// <summary>
	/// Summary description for frmSchedule.
	/// </summary>
	public class frmSchedule : System.Windows.Forms.Form
	{
		
		#region Variable Declarations
		
		/// <summary>
		/// Re-enabled when this dialog closes. Nothing in this form disables it, so the caller owns
		/// that step and must assign the field before the form closes.
		/// </summary>
		public frmView ParentView;
		/// <summary>
		/// The array is static, so month choices are shared by every instance and are kept between
		/// openings of this dialog. A value of 1 marks a selected month.
		/// </summary>
		public static int[] monthsSelected = new int[12];
		/// <summary>
		/// Destination code that ScheduleMain turns into the second argument passed to Backup.exe,
		/// for example "W" gives the arguments "\"name\" W B".
		/// </summary>
		public string destin;
		/// <summary>
		/// Job name. getData uses it as the tbl_jobs key, and ScheduleMain writes it, quoted, as
		/// the first task argument.
		/// </summary>
		public string schName ="";
		/// <summary>
		/// Tab caption copied by tab_step3_SelectedIndexChanged. checkschedule and setSchedule both
		/// switch on this string.
		/// </summary>
		string cmbSchedule = "";
		// Set while Add to existing Schedule saves: the new trigger joins the task's triggers.
		bool addSchedule = false;
		/// <summary>
		/// Text shown in the Current Schedule box on load. The form never writes it back.
		/// </summary>
		public string jschedule="";
		/// <summary>
		/// Scheduler task name filled by getData on each Save. ScheduleMain and deleteSchedule look
		/// the task up by this value.
		/// </summary>
		public string systemSchedule ="";
		/// <summary>
		/// Add to existing Schedule box. It is read only in btnUpdate_Click, and neither Delete nor
		/// Re-Schedule disables it.
		/// </summary>
		private System.Windows.Forms.CheckBox chkScheduleApp;
		
		private System.Windows.Forms.TabControl tab_step3;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.GroupBox grpMonthly;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.DateTimePicker dtpStartTimeM;
		private System.Windows.Forms.DateTimePicker dtpMonthEnd;
		private System.Windows.Forms.CheckBox chkMonthEnd;
		private System.Windows.Forms.DateTimePicker dtpMonthStart;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Button btSelectMonths;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.NumericUpDown numMonthly;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.GroupBox grpWeekly;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.CheckBox chkWeek7;
		private System.Windows.Forms.CheckBox chkWeek6;
		private System.Windows.Forms.CheckBox chkWeek5;
		private System.Windows.Forms.CheckBox chkWeek4;
		private System.Windows.Forms.CheckBox chkWeek3;
		private System.Windows.Forms.CheckBox chkWeek2;
		private System.Windows.Forms.CheckBox chkWeek1;
		private System.Windows.Forms.CheckBox chkWeekEnd;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.NumericUpDown numWeekly;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.DateTimePicker dtpWeekStart;
		private System.Windows.Forms.DateTimePicker dtpWeekEnd;
		private System.Windows.Forms.DateTimePicker dtpStartTimeW;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.TabPage tabPage6;
		private System.Windows.Forms.GroupBox grpOnce;
		private System.Windows.Forms.DateTimePicker dtpStartTime;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.DateTimePicker dtpRunOnce;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.GroupBox grpDaily;
		private System.Windows.Forms.DateTimePicker dtpStartTimeD;
		private System.Windows.Forms.DateTimePicker dtpDailyEnd;
		private System.Windows.Forms.CheckBox chkDailyEnd;
		private System.Windows.Forms.DateTimePicker dtpDailyStart;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.NumericUpDown numDaily;
		private System.Windows.Forms.Label label12;
		private CheckBox chkDel;
		private VistaButton btnClose;
		private VistaButton btnUpdate;
		private TextBox txtSchedule;
		private CheckBox chkSchedule;
		private Label label1;
		private IContainer components = null;

		#endregion

		#region Constructors
		
		/// <summary>
		/// Only builds the controls. Callers set jschedule, schName, destin and ParentView before
		/// showing the form, because Load reads jschedule right away.
		/// </summary>
		public frmSchedule()
		{
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion

		#region Dispose Code
		
		/// <summary>
		/// Disposes the designer container when called from Dispose() rather than from a finalizer,
		/// then lets the base form release its controls.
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
		#endregion

		#region Designer Code
		
		/// <summary>
		/// Lays out the dialog. The tab captions "Monthly", "Weekly", "Once" and "Daily" are the
		/// exact strings the switches in this class match. Monthly is tab 0 and selected, so it is
		/// the default kind. The designer's start and end dates are overwritten by setDates on
		/// load, except the Once date, which keeps the picker's own default.
		/// </summary>
		private void InitializeComponent()
		{
            this.chkScheduleApp = new System.Windows.Forms.CheckBox();
            this.btnClose = new B2Net.VistaButton();
            this.btnUpdate = new B2Net.VistaButton();
            this.tab_step3 = new System.Windows.Forms.TabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.grpMonthly = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.dtpStartTimeM = new System.Windows.Forms.DateTimePicker();
            this.dtpMonthEnd = new System.Windows.Forms.DateTimePicker();
            this.chkMonthEnd = new System.Windows.Forms.CheckBox();
            this.dtpMonthStart = new System.Windows.Forms.DateTimePicker();
            this.label11 = new System.Windows.Forms.Label();
            this.btSelectMonths = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.numMonthly = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.grpWeekly = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chkWeek7 = new System.Windows.Forms.CheckBox();
            this.chkWeek6 = new System.Windows.Forms.CheckBox();
            this.chkWeek5 = new System.Windows.Forms.CheckBox();
            this.chkWeek4 = new System.Windows.Forms.CheckBox();
            this.chkWeek3 = new System.Windows.Forms.CheckBox();
            this.chkWeek2 = new System.Windows.Forms.CheckBox();
            this.chkWeek1 = new System.Windows.Forms.CheckBox();
            this.chkWeekEnd = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.numWeekly = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.dtpWeekStart = new System.Windows.Forms.DateTimePicker();
            this.dtpWeekEnd = new System.Windows.Forms.DateTimePicker();
            this.dtpStartTimeW = new System.Windows.Forms.DateTimePicker();
            this.label15 = new System.Windows.Forms.Label();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.grpOnce = new System.Windows.Forms.GroupBox();
            this.dtpStartTime = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.dtpRunOnce = new System.Windows.Forms.DateTimePicker();
            this.label14 = new System.Windows.Forms.Label();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.grpDaily = new System.Windows.Forms.GroupBox();
            this.dtpStartTimeD = new System.Windows.Forms.DateTimePicker();
            this.dtpDailyEnd = new System.Windows.Forms.DateTimePicker();
            this.chkDailyEnd = new System.Windows.Forms.CheckBox();
            this.dtpDailyStart = new System.Windows.Forms.DateTimePicker();
            this.label13 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.numDaily = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.chkDel = new System.Windows.Forms.CheckBox();
            this.txtSchedule = new System.Windows.Forms.TextBox();
            this.chkSchedule = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tab_step3.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.grpMonthly.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMonthly)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.grpWeekly.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numWeekly)).BeginInit();
            this.tabPage6.SuspendLayout();
            this.grpOnce.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.grpDaily.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDaily)).BeginInit();
            this.SuspendLayout();
            // 
            // chkScheduleApp
            // 
            this.chkScheduleApp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkScheduleApp.Location = new System.Drawing.Point(94, 624);
            this.chkScheduleApp.Name = "chkScheduleApp";
            this.chkScheduleApp.Size = new System.Drawing.Size(148, 24);
            this.chkScheduleApp.TabIndex = 63;
            this.chkScheduleApp.Text = "Add to existing Schedule";
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.BaseColor = System.Drawing.Color.Transparent;
            this.btnClose.BTooltip = "Click here to Start your Backup ";
            this.btnClose.ButtonColor = System.Drawing.SystemColors.WindowFrame;
            this.btnClose.ButtonText = "Close";
            this.btnClose.CornerRadius = 10;
            this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.GlowColor = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(255)))), ((int)(((byte)(189)))));
            this.btnClose.Location = new System.Drawing.Point(195, 272);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(64, 32);
            this.btnClose.TabIndex = 67;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.BackColor = System.Drawing.Color.Transparent;
            this.btnUpdate.BaseColor = System.Drawing.Color.Transparent;
            this.btnUpdate.BTooltip = "Click here to update your settings";
            this.btnUpdate.ButtonColor = System.Drawing.SystemColors.WindowFrame;
            this.btnUpdate.ButtonText = "Save";
            this.btnUpdate.CornerRadius = 10;
            this.btnUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnUpdate.GlowColor = System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(255)))), ((int)(((byte)(189)))));
            this.btnUpdate.Location = new System.Drawing.Point(128, 272);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(64, 32);
            this.btnUpdate.TabIndex = 66;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // tab_step3
            // 
            this.tab_step3.Controls.Add(this.tabPage3);
            this.tab_step3.Controls.Add(this.tabPage4);
            this.tab_step3.Controls.Add(this.tabPage6);
            this.tab_step3.Controls.Add(this.tabPage5);
            this.tab_step3.Location = new System.Drawing.Point(8, 96);
            this.tab_step3.Name = "tab_step3";
            this.tab_step3.SelectedIndex = 0;
            this.tab_step3.Size = new System.Drawing.Size(352, 160);
            this.tab_step3.TabIndex = 69;
            this.tab_step3.SelectedIndexChanged += new System.EventHandler(this.tab_step3_SelectedIndexChanged);
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.Color.Gainsboro;
            this.tabPage3.Controls.Add(this.grpMonthly);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(344, 134);
            this.tabPage3.TabIndex = 0;
            this.tabPage3.Text = "Monthly";
            // 
            // grpMonthly
            // 
            this.grpMonthly.BackColor = System.Drawing.Color.Gainsboro;
            this.grpMonthly.Controls.Add(this.label3);
            this.grpMonthly.Controls.Add(this.dtpStartTimeM);
            this.grpMonthly.Controls.Add(this.dtpMonthEnd);
            this.grpMonthly.Controls.Add(this.chkMonthEnd);
            this.grpMonthly.Controls.Add(this.dtpMonthStart);
            this.grpMonthly.Controls.Add(this.label11);
            this.grpMonthly.Controls.Add(this.btSelectMonths);
            this.grpMonthly.Controls.Add(this.label10);
            this.grpMonthly.Controls.Add(this.numMonthly);
            this.grpMonthly.Controls.Add(this.label9);
            this.grpMonthly.Location = new System.Drawing.Point(22, 0);
            this.grpMonthly.Name = "grpMonthly";
            this.grpMonthly.Size = new System.Drawing.Size(296, 128);
            this.grpMonthly.TabIndex = 29;
            this.grpMonthly.TabStop = false;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 21);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 16);
            this.label3.TabIndex = 34;
            this.label3.Text = "Start at";
            // 
            // dtpStartTimeM
            // 
            this.dtpStartTimeM.CustomFormat = "hh:mm tt";
            this.dtpStartTimeM.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartTimeM.Location = new System.Drawing.Point(56, 16);
            this.dtpStartTimeM.Name = "dtpStartTimeM";
            this.dtpStartTimeM.ShowUpDown = true;
            this.dtpStartTimeM.Size = new System.Drawing.Size(88, 20);
            this.dtpStartTimeM.TabIndex = 33;
            // 
            // dtpMonthEnd
            // 
            this.dtpMonthEnd.Enabled = false;
            this.dtpMonthEnd.Location = new System.Drawing.Point(91, 101);
            this.dtpMonthEnd.Name = "dtpMonthEnd";
            this.dtpMonthEnd.Size = new System.Drawing.Size(184, 20);
            this.dtpMonthEnd.TabIndex = 7;
            this.dtpMonthEnd.Value = new System.DateTime(2008, 7, 2, 15, 12, 25, 46);
            // 
            // chkMonthEnd
            // 
            this.chkMonthEnd.Location = new System.Drawing.Point(10, 104);
            this.chkMonthEnd.Name = "chkMonthEnd";
            this.chkMonthEnd.Size = new System.Drawing.Size(78, 16);
            this.chkMonthEnd.TabIndex = 6;
            this.chkMonthEnd.Text = "End - Date";
            this.chkMonthEnd.Click += new System.EventHandler(this.chkMonthEnd_Click);
            // 
            // dtpMonthStart
            // 
            this.dtpMonthStart.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpMonthStart.Location = new System.Drawing.Point(91, 74);
            this.dtpMonthStart.Name = "dtpMonthStart";
            this.dtpMonthStart.Size = new System.Drawing.Size(184, 20);
            this.dtpMonthStart.TabIndex = 5;
            this.dtpMonthStart.Value = new System.DateTime(2008, 7, 2, 15, 12, 25, 78);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(10, 79);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(64, 16);
            this.label11.TabIndex = 4;
            this.label11.Text = "Start - Date";
            // 
            // btSelectMonths
            // 
            this.btSelectMonths.BackColor = System.Drawing.Color.White;
            this.btSelectMonths.ForeColor = System.Drawing.Color.Navy;
            this.btSelectMonths.Location = new System.Drawing.Point(185, 45);
            this.btSelectMonths.Name = "btSelectMonths";
            this.btSelectMonths.Size = new System.Drawing.Size(88, 24);
            this.btSelectMonths.TabIndex = 3;
            this.btSelectMonths.Text = "Select Month";
            this.btSelectMonths.Click += new System.EventHandler(this.btSelectMonths_Click);
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(97, 44);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(87, 28);
            this.label10.TabIndex = 2;
            this.label10.Text = "of the       month / months";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // numMonthly
            // 
            this.numMonthly.Location = new System.Drawing.Point(57, 47);
            this.numMonthly.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.numMonthly.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numMonthly.Name = "numMonthly";
            this.numMonthly.Size = new System.Drawing.Size(40, 20);
            this.numMonthly.TabIndex = 1;
            this.numMonthly.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(10, 49);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(32, 16);
            this.label9.TabIndex = 0;
            this.label9.Text = "Day";
            // 
            // tabPage4
            // 
            this.tabPage4.BackColor = System.Drawing.Color.Gainsboro;
            this.tabPage4.Controls.Add(this.grpWeekly);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(344, 134);
            this.tabPage4.TabIndex = 1;
            this.tabPage4.Text = "Weekly";
            this.tabPage4.Visible = false;
            // 
            // grpWeekly
            // 
            this.grpWeekly.BackColor = System.Drawing.Color.Gainsboro;
            this.grpWeekly.Controls.Add(this.panel2);
            this.grpWeekly.Controls.Add(this.chkWeekEnd);
            this.grpWeekly.Controls.Add(this.label8);
            this.grpWeekly.Controls.Add(this.label7);
            this.grpWeekly.Controls.Add(this.numWeekly);
            this.grpWeekly.Controls.Add(this.label6);
            this.grpWeekly.Controls.Add(this.dtpWeekStart);
            this.grpWeekly.Controls.Add(this.dtpWeekEnd);
            this.grpWeekly.Controls.Add(this.dtpStartTimeW);
            this.grpWeekly.Controls.Add(this.label15);
            this.grpWeekly.Location = new System.Drawing.Point(4, -1);
            this.grpWeekly.Name = "grpWeekly";
            this.grpWeekly.Size = new System.Drawing.Size(340, 129);
            this.grpWeekly.TabIndex = 28;
            this.grpWeekly.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.chkWeek7);
            this.panel2.Controls.Add(this.chkWeek6);
            this.panel2.Controls.Add(this.chkWeek5);
            this.panel2.Controls.Add(this.chkWeek4);
            this.panel2.Controls.Add(this.chkWeek3);
            this.panel2.Controls.Add(this.chkWeek2);
            this.panel2.Controls.Add(this.chkWeek1);
            this.panel2.Location = new System.Drawing.Point(0, 37);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(144, 88);
            this.panel2.TabIndex = 13;
            // 
            // chkWeek7
            // 
            this.chkWeek7.Location = new System.Drawing.Point(5, 2);
            this.chkWeek7.Name = "chkWeek7";
            this.chkWeek7.Size = new System.Drawing.Size(66, 24);
            this.chkWeek7.TabIndex = 16;
            this.chkWeek7.Text = "Sunday";
            // 
            // chkWeek6
            // 
            this.chkWeek6.Location = new System.Drawing.Point(75, 44);
            this.chkWeek6.Name = "chkWeek6";
            this.chkWeek6.Size = new System.Drawing.Size(72, 24);
            this.chkWeek6.TabIndex = 15;
            this.chkWeek6.Text = "Saturday";
            // 
            // chkWeek5
            // 
            this.chkWeek5.Location = new System.Drawing.Point(75, 23);
            this.chkWeek5.Name = "chkWeek5";
            this.chkWeek5.Size = new System.Drawing.Size(61, 24);
            this.chkWeek5.TabIndex = 14;
            this.chkWeek5.Text = "Friday";
            // 
            // chkWeek4
            // 
            this.chkWeek4.Location = new System.Drawing.Point(75, 2);
            this.chkWeek4.Name = "chkWeek4";
            this.chkWeek4.Size = new System.Drawing.Size(72, 24);
            this.chkWeek4.TabIndex = 13;
            this.chkWeek4.Text = "Thursday";
            // 
            // chkWeek3
            // 
            this.chkWeek3.Location = new System.Drawing.Point(5, 67);
            this.chkWeek3.Name = "chkWeek3";
            this.chkWeek3.Size = new System.Drawing.Size(83, 16);
            this.chkWeek3.TabIndex = 12;
            this.chkWeek3.Text = "Wednesday";
            // 
            // chkWeek2
            // 
            this.chkWeek2.Location = new System.Drawing.Point(5, 43);
            this.chkWeek2.Name = "chkWeek2";
            this.chkWeek2.Size = new System.Drawing.Size(72, 24);
            this.chkWeek2.TabIndex = 11;
            this.chkWeek2.Text = "Tuesday";
            // 
            // chkWeek1
            // 
            this.chkWeek1.Location = new System.Drawing.Point(5, 23);
            this.chkWeek1.Name = "chkWeek1";
            this.chkWeek1.Size = new System.Drawing.Size(70, 24);
            this.chkWeek1.TabIndex = 10;
            this.chkWeek1.Text = "Monday";
            // 
            // chkWeekEnd
            // 
            this.chkWeekEnd.Location = new System.Drawing.Point(153, 61);
            this.chkWeekEnd.Name = "chkWeekEnd";
            this.chkWeekEnd.Size = new System.Drawing.Size(72, 16);
            this.chkWeekEnd.TabIndex = 12;
            this.chkWeekEnd.Text = "End Date";
            this.chkWeekEnd.Click += new System.EventHandler(this.chkWeekEnd_Click);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(154, 16);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(58, 11);
            this.label8.TabIndex = 10;
            this.label8.Text = "Start Date";
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(73, 16);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(64, 16);
            this.label7.TabIndex = 2;
            this.label7.Text = "Week(s) on";
            // 
            // numWeekly
            // 
            this.numWeekly.Location = new System.Drawing.Point(38, 12);
            this.numWeekly.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numWeekly.Name = "numWeekly";
            this.numWeekly.Size = new System.Drawing.Size(34, 20);
            this.numWeekly.TabIndex = 1;
            this.numWeekly.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(3, 15);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(40, 16);
            this.label6.TabIndex = 0;
            this.label6.Text = "Every";
            // 
            // dtpWeekStart
            // 
            this.dtpWeekStart.CalendarTitleForeColor = System.Drawing.Color.Transparent;
            this.dtpWeekStart.Location = new System.Drawing.Point(154, 32);
            this.dtpWeekStart.Name = "dtpWeekStart";
            this.dtpWeekStart.Size = new System.Drawing.Size(184, 20);
            this.dtpWeekStart.TabIndex = 11;
            this.dtpWeekStart.Value = new System.DateTime(2008, 7, 2, 15, 12, 27, 281);
            // 
            // dtpWeekEnd
            // 
            this.dtpWeekEnd.Enabled = false;
            this.dtpWeekEnd.Location = new System.Drawing.Point(152, 76);
            this.dtpWeekEnd.Name = "dtpWeekEnd";
            this.dtpWeekEnd.Size = new System.Drawing.Size(184, 20);
            this.dtpWeekEnd.TabIndex = 13;
            this.dtpWeekEnd.Value = new System.DateTime(2008, 7, 2, 15, 12, 27, 265);
            // 
            // dtpStartTimeW
            // 
            this.dtpStartTimeW.CustomFormat = "hh:mm tt";
            this.dtpStartTimeW.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartTimeW.Location = new System.Drawing.Point(246, 100);
            this.dtpStartTimeW.Name = "dtpStartTimeW";
            this.dtpStartTimeW.ShowUpDown = true;
            this.dtpStartTimeW.Size = new System.Drawing.Size(88, 20);
            this.dtpStartTimeW.TabIndex = 33;
            // 
            // label15
            // 
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.Location = new System.Drawing.Point(192, 104);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(56, 16);
            this.label15.TabIndex = 34;
            this.label15.Text = "Start Time";
            // 
            // tabPage6
            // 
            this.tabPage6.BackColor = System.Drawing.Color.Gainsboro;
            this.tabPage6.Controls.Add(this.grpOnce);
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Size = new System.Drawing.Size(344, 134);
            this.tabPage6.TabIndex = 3;
            this.tabPage6.Text = "Once";
            this.tabPage6.Visible = false;
            // 
            // grpOnce
            // 
            this.grpOnce.BackColor = System.Drawing.Color.Transparent;
            this.grpOnce.Controls.Add(this.dtpStartTime);
            this.grpOnce.Controls.Add(this.label4);
            this.grpOnce.Controls.Add(this.dtpRunOnce);
            this.grpOnce.Controls.Add(this.label14);
            this.grpOnce.Location = new System.Drawing.Point(48, 8);
            this.grpOnce.Name = "grpOnce";
            this.grpOnce.Size = new System.Drawing.Size(256, 104);
            this.grpOnce.TabIndex = 31;
            this.grpOnce.TabStop = false;
            // 
            // dtpStartTime
            // 
            this.dtpStartTime.CustomFormat = "hh:mm tt";
            this.dtpStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartTime.Location = new System.Drawing.Point(65, 68);
            this.dtpStartTime.Name = "dtpStartTime";
            this.dtpStartTime.ShowUpDown = true;
            this.dtpStartTime.Size = new System.Drawing.Size(88, 20);
            this.dtpStartTime.TabIndex = 32;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(8, 72);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 16);
            this.label4.TabIndex = 31;
            this.label4.Text = "Start Time";
            // 
            // dtpRunOnce
            // 
            this.dtpRunOnce.Location = new System.Drawing.Point(62, 35);
            this.dtpRunOnce.Name = "dtpRunOnce";
            this.dtpRunOnce.Size = new System.Drawing.Size(184, 20);
            this.dtpRunOnce.TabIndex = 1;
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(8, 40);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(64, 24);
            this.label14.TabIndex = 0;
            this.label14.Text = "Run On";
            // 
            // tabPage5
            // 
            this.tabPage5.BackColor = System.Drawing.Color.Gainsboro;
            this.tabPage5.Controls.Add(this.grpDaily);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(344, 134);
            this.tabPage5.TabIndex = 2;
            this.tabPage5.Text = "Daily";
            this.tabPage5.Visible = false;
            // 
            // grpDaily
            // 
            this.grpDaily.BackColor = System.Drawing.Color.Transparent;
            this.grpDaily.Controls.Add(this.dtpStartTimeD);
            this.grpDaily.Controls.Add(this.dtpDailyEnd);
            this.grpDaily.Controls.Add(this.chkDailyEnd);
            this.grpDaily.Controls.Add(this.dtpDailyStart);
            this.grpDaily.Controls.Add(this.label13);
            this.grpDaily.Controls.Add(this.label5);
            this.grpDaily.Controls.Add(this.numDaily);
            this.grpDaily.Controls.Add(this.label12);
            this.grpDaily.Location = new System.Drawing.Point(32, 8);
            this.grpDaily.Name = "grpDaily";
            this.grpDaily.Size = new System.Drawing.Size(280, 112);
            this.grpDaily.TabIndex = 31;
            this.grpDaily.TabStop = false;
            // 
            // dtpStartTimeD
            // 
            this.dtpStartTimeD.CustomFormat = "hh:mm tt";
            this.dtpStartTimeD.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartTimeD.Location = new System.Drawing.Point(176, 16);
            this.dtpStartTimeD.Name = "dtpStartTimeD";
            this.dtpStartTimeD.ShowUpDown = true;
            this.dtpStartTimeD.Size = new System.Drawing.Size(88, 20);
            this.dtpStartTimeD.TabIndex = 7;
            // 
            // dtpDailyEnd
            // 
            this.dtpDailyEnd.Enabled = false;
            this.dtpDailyEnd.Location = new System.Drawing.Point(80, 72);
            this.dtpDailyEnd.Name = "dtpDailyEnd";
            this.dtpDailyEnd.Size = new System.Drawing.Size(184, 20);
            this.dtpDailyEnd.TabIndex = 6;
            // 
            // chkDailyEnd
            // 
            this.chkDailyEnd.Location = new System.Drawing.Point(8, 72);
            this.chkDailyEnd.Name = "chkDailyEnd";
            this.chkDailyEnd.Size = new System.Drawing.Size(80, 16);
            this.chkDailyEnd.TabIndex = 5;
            this.chkDailyEnd.Text = "End Date";
            this.chkDailyEnd.Click += new System.EventHandler(this.chkDailyEnd_Click);
            // 
            // dtpDailyStart
            // 
            this.dtpDailyStart.Location = new System.Drawing.Point(80, 48);
            this.dtpDailyStart.Name = "dtpDailyStart";
            this.dtpDailyStart.Size = new System.Drawing.Size(184, 20);
            this.dtpDailyStart.TabIndex = 4;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(8, 51);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(64, 16);
            this.label13.TabIndex = 3;
            this.label13.Text = "Start Date";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(96, 20);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(72, 16);
            this.label5.TabIndex = 2;
            this.label5.Text = "day(s)        at";
            // 
            // numDaily
            // 
            this.numDaily.Location = new System.Drawing.Point(40, 16);
            this.numDaily.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numDaily.Name = "numDaily";
            this.numDaily.Size = new System.Drawing.Size(53, 20);
            this.numDaily.TabIndex = 1;
            this.numDaily.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(8, 19);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(40, 16);
            this.label12.TabIndex = 0;
            this.label12.Text = "Every";
            // 
            // chkDel
            // 
            this.chkDel.BackColor = System.Drawing.Color.Transparent;
            this.chkDel.Location = new System.Drawing.Point(232, 64);
            this.chkDel.Name = "chkDel";
            this.chkDel.Size = new System.Drawing.Size(128, 24);
            this.chkDel.TabIndex = 68;
            this.chkDel.Text = "Delete this Schedule";
            this.chkDel.CheckedChanged += new System.EventHandler(this.chkDel_CheckedChanged);
            // 
            // txtSchedule
            // 
            this.txtSchedule.Location = new System.Drawing.Point(104, 32);
            this.txtSchedule.Name = "txtSchedule";
            this.txtSchedule.Size = new System.Drawing.Size(256, 20);
            this.txtSchedule.TabIndex = 64;
            this.txtSchedule.Text = "";
            // 
            // chkSchedule
            // 
            this.chkSchedule.BackColor = System.Drawing.Color.Transparent;
            this.chkSchedule.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSchedule.Location = new System.Drawing.Point(64, 64);
            this.chkSchedule.Name = "chkSchedule";
            this.chkSchedule.Size = new System.Drawing.Size(94, 24);
            this.chkSchedule.TabIndex = 65;
            this.chkSchedule.Text = "Re-Schedule";
            this.chkSchedule.CheckedChanged += new System.EventHandler(this.chkSchedule_CheckedChanged);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(8, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 16);
            this.label1.TabIndex = 63;
            this.label1.Text = "Current Schedule";
            // 
            // frmSchedule
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.ClientSize = new System.Drawing.Size(368, 325);
            this.Controls.Add(this.chkScheduleApp);
            this.Controls.Add(this.tab_step3);
            this.Controls.Add(this.txtSchedule);
            this.Controls.Add(this.chkSchedule);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkDel);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnUpdate);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSchedule";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit Schedule";
            this.Load += new System.EventHandler(this.frmSchedule_Load);
            this.Closed += new System.EventHandler(this.frmSchedule_Closed);
            this.Deactivate += new System.EventHandler(this.frmSchedule_Deactivate);
            this.tab_step3.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.grpMonthly.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numMonthly)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.grpWeekly.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numWeekly)).EndInit();
            this.tabPage6.ResumeLayout(false);
            this.grpOnce.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.grpDaily.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numDaily)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		
		#region Private Methods
		
		/// <summary>
		/// Assigns the placed icon
		/// Displays the current schedule
		/// Sets the default working set size
		/// </summary>
		private void frmSchedule_Load(object sender, System.EventArgs e)
		{
			// Fill the text box before anything else, so the current schedule shows even if a
			// later step fails.
			displaySchedule();
			setDates();
			// The schedule kind follows the tab that is shown when the dialog opens.
			tab_step3_SelectedIndexChanged(this, EventArgs.Empty);
			// The icon is optional. If the file is missing, the form keeps its default icon.
			if(System.IO.File.Exists(Application.StartupPath+"\\support\\images\\icon.ico"))
			{
				Icon ic = new Icon(Application.StartupPath+"\\support\\images\\icon.ico");
				this.Icon = ic;
			}
			// Any failure to trim the working set is ignored, so the form still loads.
			try
		    {
				//Set initial working set
				Settings.SetWorkingSet(750000,300000);
			}
			catch(Exception)
			{
			}
			
		}
		
		/// <summary>
		/// Checks for valid Date/Time, if the schedule is editted by the user
		/// </summary>
		/// <returns>Bool</returns>
		bool checkschedule()
		{
			// The three DateTime locals are reused by every case. dt2 always holds the picked date
			// joined to the picked time of day.
			DateTime dtTime;
			DateTime dtd;
			DateTime dt2;
			// Shared by the Monthly and Weekly cases to record whether at least one month or day
			// is chosen.
			bool flag = false;
			// cmbSchedule is the caption of the shown tab, set when the dialog opens and on each
			// tab change.
			switch(cmbSchedule)
			{
				case "Daily":
					// Each branch checks the time of day that its save method uses.
					dtTime=dtpStartTimeD.Value;
					dtd = dtpDailyStart.Value;
					// Date parts come from the date picker and time parts from the time picker.
					// For example, a start date of the 5th with a time of 14:30 gives the 5th at
					// 14:30.
					dt2 = new DateTime(dtd.Year, dtd.Month, dtd.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
					// The combined date and time must not be earlier than now. An equal end date
					// passes, because only an end that comes before the start is rejected.
					if(dt2.CompareTo(DateTime.Now)<0)
					{
						MessageBox.Show("Select a date/time larger than system date",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);
						return false;
					}
					if(chkDailyEnd.Checked)
					{
						dtd = dtpDailyEnd.Value;
						// The end date is given the same time of day as the start, so the check
						// compares whole dates. An end on the same day as the start passes.
						DateTime dt3 =new DateTime(dtd.Year, dtd.Month, dtd.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
						if(dt2.CompareTo(dt3) > 0)
						{
							MessageBox.Show("End date must be larger than start date",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);
							return false;
						}
					}
					break;
				case "Monthly":
					dtTime=dtpStartTimeM.Value;
					dtd = dtpMonthStart.Value;
					dt2 = new DateTime(dtd.Year, dtd.Month, dtd.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
					
					if(dt2.CompareTo(DateTime.Now)<0)
					{
						MessageBox.Show("Select a date/time larger than system date",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);
						return false;
					}
					if(chkMonthEnd.Checked)
					{
						dtd = dtpMonthEnd.Value;
						DateTime dt3 =new DateTime(dtd.Year, dtd.Month, dtd.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
						if(dt2.CompareTo(dt3) > 0)
						{
							MessageBox.Show("End date must be larger than start date",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);
							return false;
						}
					}
					// Any slot of the static month array equal to 1 is enough. An array left all
					// zero fails here with a message.
					flag = false;
					for(int i=0;i<12;i++)
						if(monthsSelected[i] == 1)
							flag = true;
					if(!flag)
					{
						MessageBox.Show("Please select minimum one month for scheduling your job monthly",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);						
						return false;
					}
					break;
				case "Weekly":
					dtTime=dtpStartTimeW.Value;
					dtd = dtpWeekStart.Value;
					dt2 = new DateTime(dtd.Year, dtd.Month, dtd.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
					
					if(dt2.CompareTo(DateTime.Now)<0)
					{
						MessageBox.Show("Select a date/time larger than system date");
						return false;
					}
					if(chkWeekEnd.Checked)
					{
						dtd = dtpWeekEnd.Value;
						DateTime dt3 =new DateTime(dtd.Year, dtd.Month, dtd.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
						if(dt2.CompareTo(dt3) > 0)
						{
							MessageBox.Show("End date must be larger than start date",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);
							return false;
						}
					}
					flag = false;
					// The weekday boxes are inside panel2.
					foreach(Control c in panel2.Controls)
					{
						// Only panel2 is scanned, and chkWeekEnd sits in grpWeekly, so only the
						// seven weekday boxes count. The loop stops at the first checked one.
						if(c is CheckBox && ((CheckBox)c).Checked && c.Name != "chkWeekEnd")
						{
							flag = true;
							break;
						}
					}
					if(!flag)
					{
						MessageBox.Show("Please select minimum one day for scheduling your job weekly",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);						
						return false;
					}
					break;
				// A one-time run has no end date, so only the past-time check applies.
				case "Once":
					dtTime=dtpStartTime.Value;
					dtd = dtpRunOnce.Value;
					dt2 = new DateTime(dtd.Year, dtd.Month, dtd.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
					if(dt2.CompareTo(DateTime.Now)<0)
					{
						MessageBox.Show("Select a date/time larger than system date",Settings.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);
						return false;
					}
					break;
				// These captions pass without any check, and setSchedule then does nothing for
				// them.
				case "Now":
				default:
					break;
			}
			return true;
		}
		
		void changeSchedule(string ScheduleName)
		{
		}
		
		//Get information from database for selected job
		void getData()
		{
			// Only OleDbException is caught and written to the console. On that path
			// systemSchedule keeps its previous value, and delete or reschedule then use that old
			// name.
			try
			{
				// schName is the lookup key in tbl_jobs. A null value is searched for as an empty
				// name.
				OleDbParameter[] p = { new OleDbParameter("@vjob_name", schName ?? "") };

				// The connection is passed by reference to GetReader, and this method closes it on
				// both branches below.
				OleDbConnection DBConn = Utility.OpenConnection();
				// OleDb binds parameters by position, not by name, so the single ? receives p[0]
				// whatever it is called.
				OleDbDataReader reader = Utility.GetReader(ref  DBConn,"Select * from tbl_jobs where vjob_name=?", p);			

				// Only the first row read is used. If several rows share the job name, the rest
				// are ignored.
				if (reader.Read())
				{
					// Column index 2 of tbl_jobs is read as the scheduler task name. If no row
					// matches, systemSchedule keeps whatever value it had before.
					systemSchedule = reader.GetString(2);
					reader.Close();
					DBConn.Close();
				}
				else
				{
					reader.Close();
					DBConn.Close();
				}
		  }
		  catch (OleDbException sqlError)
		  { Console.WriteLine(sqlError.ToString());  }
		}
		
		/// <summary>
		/// Description: Displays the schedule associated with the current backup job
		/// </summary>
		private void displaySchedule()
		{
			// Display only. Editing this box changes nothing that is saved.
			txtSchedule.Text  = jschedule;
		}
		
		/// <summary>
		/// Description: Sets start,end dates for scheduling 
		/// </summary>
		private void setDates()
		{
			// All start and end dates default to today at midnight, so an unchanged start date
			// combined with a time earlier than now fails the checks in checkschedule.
			dtpWeekStart.Value = DateTime.Today;
			// The Once date picker is not reset here and keeps the default it got when the
			// controls were created.
			dtpWeekEnd.Value = DateTime.Today;

			dtpMonthStart.Value  = DateTime.Today;
			dtpMonthEnd.Value  = DateTime.Today;
			        
			dtpDailyStart.Value = DateTime.Today;
			dtpDailyEnd.Value = DateTime.Today;
		}
		
		/// <summary>
		/// Description: Self explanatory
		/// </summary>
		private void chkSchedule_CheckedChanged(object sender, System.EventArgs e)
		{
			// Re-Schedule and Delete are mutually exclusive. Checking one disables the other.
			if(chkSchedule.Checked)
			{
				tab_step3.Enabled = true;
				chkDel.Enabled = false;
			}
			else
			{
				// Disabling the tab control only locks the inputs. Their values remain and are
				// still read by the Add to existing path in btnUpdate_Click.
				tab_step3.Enabled = false;
				chkDel.Enabled = true;
			}
		}
		
		/// <summary>
		/// Description: Self explanatory
		/// </summary>
		private void chkDel_CheckedChanged(object sender, System.EventArgs e)
		{
			// The two boxes disable each other, so through the UI at most one of delete and
			// reschedule can be checked at a time.
			if(chkDel.Checked)
				chkSchedule.Enabled = false;
			else
				chkSchedule.Enabled = true;
		}
		
		/// <summary>
		/// Clears the schedule text box. Nothing in the shown methods calls it.
		/// </summary>
		private void getSchedule()
		{
			txtSchedule.Text = "";
		} 
		
		/// <summary>
		/// Description: Sets the Schedule selected by the user.
		/// </summary>
		private void setSchedule()
		{
			// Which builder runs depends only on cmbSchedule. The builders read the controls of
			// the matching tab regardless of whether the tab control is enabled.
			try
			{
				// An unknown type schedules nothing. Any exception from the Schedule
				// methods is caught here, written to the console and shown to the user.
				switch(cmbSchedule)
				{
					case "Daily":
					{
						ScheduleDaily();
						break;
					}
						
					case "Weekly":
					{
						ScheduleWeekly();
						break;
					}
		
					case "Monthly":
					{
						 ScheduleMonthly();
						 break;
					}
						
					case "Once":
					{
						ScheduleOnce();
						break;
						
					}
					
					// Matched but deliberately empty, so no trigger is built and no message is
					// shown.
					case "Now":
					{
						break;
					}
				}
			}

			catch(Exception ex)
			{
				Console.WriteLine(ex.ToString());
				MessageBox.Show("Your Backup Schedule could not be updated", Settings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		
		/// <summary>
		/// Description: Schedules the Daily job
		/// </summary>
		private void  ScheduleDaily()
		{
			// Only the hour and minute of the time picker reach the trigger's start time. Seconds
			// and milliseconds go only into BeginDate.
			DateTime dtTime = dtpStartTimeD.Value ;
			DateTime dtd = dtpDailyStart.Value;
			// Each value is formatted with a trailing space before parsing, for example 9 becomes
			// "9 ". short.Parse accepts this because trailing white space is allowed by default.
			DailyTrigger dtr = new DailyTrigger(short.Parse(dtTime.Hour + " "),short.Parse(dtTime.Minute + " "),short.Parse(numDaily.Value + " "));
			// BeginDate carries both the first day and the time of day. EndDate reuses the same
			// time, so the last run can still fall on the end day.
			dtr.BeginDate = new DateTime(dtd.Year, dtd.Month, dtd.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
			if(chkDailyEnd.Checked)
				dtr.EndDate = new DateTime(dtpDailyEnd.Value.Year, dtpDailyEnd.Value.Month, dtpDailyEnd.Value.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
			// ScheduleMain either replaces the task's first trigger or adds this one, depending on
			// addSchedule.
			ScheduleMain(dtr);
		}
		
		/// <summary>
		/// Description: Schedules the Weekly job
		/// </summary>		
		private void ScheduleWeekly()
		{
			
			// new DaysOfTheWeek() is the zero value, so DOW starts with no days and gains one flag
			// per checked box.
			DateTime dtTime=dtpStartTimeW.Value ;
			DaysOfTheWeek DOW = new DaysOfTheWeek();
			foreach(Control c in panel2.Controls)
			{
				// For example, with Monday and Friday checked, DOW ends as Monday|Friday, and the
				// trigger fires on both days.
				if(c is CheckBox && ((CheckBox)c).Checked)
				{
					// Days are matched by checkbox caption, so caption text must stay in English
					// day names. A box with any other caption is ignored.
					switch(c.Text)
					{
						case "Monday":
							DOW = DOW|DaysOfTheWeek.Monday;
							break;
						case "Tuesday":
							DOW = DOW|DaysOfTheWeek.Tuesday;
							break;
						case "Wednesday":
							DOW = DOW|DaysOfTheWeek.Wednesday;
							break;
						case "Thursday":
							DOW = DOW|DaysOfTheWeek.Thursday;
							break;
						case "Friday":
							DOW = DOW|DaysOfTheWeek.Friday;
							break;
						case "Saturday":
							DOW = DOW|DaysOfTheWeek.Saturday;
							break;
						case "Sunday":
							DOW = DOW|DaysOfTheWeek.Sunday;
							break;
						default:
							break;
					}
				}
			}
			// numWeekly is the week interval. Its Maximum is not set in the designer, so the
			// NumericUpDown default of 100 applies, which fits in a short.
			WeeklyTrigger wklyTrigger = new WeeklyTrigger(short.Parse(dtTime.Hour+" "),short.Parse(dtTime.Minute+" "),DOW,short.Parse(numWeekly.Value+" ")); 
			wklyTrigger.BeginDate = new DateTime(dtpWeekStart.Value.Year,dtpWeekStart.Value.Month,dtpWeekStart.Value.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
			if(chkWeekEnd.Checked)
				wklyTrigger.EndDate = new DateTime(dtpWeekEnd.Value.Year,dtpWeekEnd.Value.Month,dtpWeekEnd.Value.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
			ScheduleMain(wklyTrigger);
		}
		
		/// <summary>
		/// Description: Schedules the Monthly job		
		/// </summary>
		private void ScheduleMonthly()
		{
			DateTime dtTime=dtpStartTimeM.Value ;
			// Starts with no months. Each array slot equal to 1 ORs in one month below.
			MonthsOfTheYear MOY = new MonthsOfTheYear();
			// monthsSelected is indexed in reverse calendar order: 0 is December and 11 is
			// January. A month picker that writes to this array has to use the same order.
			for(int i=0;i<12;i++)
			{
				if(monthsSelected[i] == 1)
				{
					// Reverse mapping, for example monthsSelected[11] == 1 adds January and
					// monthsSelected[0] == 1 adds December.
					switch(i)
					{
						case 11:
							MOY = MOY|MonthsOfTheYear.January;
							break;
						case 10:
							MOY = MOY|MonthsOfTheYear.February;
							break;
						case 9:
							MOY = MOY|MonthsOfTheYear.March;
							break;
						case 8:
							MOY = MOY|MonthsOfTheYear.April;
							break;
						case 7:
							MOY = MOY|MonthsOfTheYear.May;
							break;
						case 6:
							MOY = MOY|MonthsOfTheYear.June;
							break;
						case 5:
							MOY = MOY|MonthsOfTheYear.July;
							break;
						case 4:
							MOY = MOY|MonthsOfTheYear.August;
							break;
						case 3:
							MOY = MOY|MonthsOfTheYear.September;
							break;
						case 2:
							MOY = MOY|MonthsOfTheYear.October;
							break;
						case 1:
							MOY = MOY|MonthsOfTheYear.November;
							break;
						case 0:
							MOY = MOY|MonthsOfTheYear.December;
							break;
						default:
							break;
						}
				}
			}
			// Only one day of the month is passed. numMonthly ranges from 1 to 31, so a value such
			// as 31 has no matching date in shorter months.
			int[] days = new int[1];
			// For example, a value of 15 is formatted as "15 " and parsed back to 15.
			days[0] = int.Parse(numMonthly.Value + " ");
			// The hour and minute go into the trigger itself. The date range is set separately as
			// BeginDate and EndDate.
			MonthlyTrigger mthlytrigger = new MonthlyTrigger(short.Parse(dtTime.Hour+" "),short.Parse(dtTime.Minute+" "),days,MOY); 
			mthlytrigger.BeginDate = new DateTime(dtpMonthStart.Value.Year,dtpMonthStart.Value.Month,dtpMonthStart.Value.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
			if(chkMonthEnd.Checked)
				mthlytrigger.EndDate = new DateTime(dtpMonthEnd.Value.Year,dtpMonthEnd.Value.Month,dtpMonthEnd.Value.Day, dtTime.Hour, dtTime.Minute, dtTime.Second, dtTime.Millisecond);
			ScheduleMain(mthlytrigger);
		}
		
		/// <summary>
		/// Description: Schedules the Once executable 		
		/// </summary>
		private void ScheduleOnce()
		{
			// No end date and no repeat. Only checkschedule's past-time check has guarded these
			// values.
			DateTime dtrun = dtpRunOnce.Value;
			DateTime dttime = dtpStartTime.Value;
			// Combines the run-on date with the start-time picker's time of day, the same way the
			// other builders do.
			DateTime dtRun = new DateTime(dtrun.Year, dtrun.Month, dtrun.Day, dttime.Hour, dttime.Minute, dttime.Second, dttime.Millisecond);
			RunOnceTrigger rnOnceTrigger = new RunOnceTrigger(dtRun); 
			ScheduleMain(rnOnceTrigger);
		}
		
		/// <summary>
		/// Description: Self explanatory
		/// </summary>
		private void ScheduleMain(Trigger dtr)
		{
			// A new Scheduler handle is created on each call. Nothing is kept between saves.
			Scheduler sh = new Scheduler();
			Task tsk = null;
			bool Flag = true;
			// The body runs exactly once, because success clears Flag and failure rethrows.
			while(Flag)
			{
				try
				{
					// The loop exits after the lookup and the removal of the first trigger (none is
					// removed when a schedule is added) succeed. A failure, such as a missing task
					// or one with no triggers, is passed on to setSchedule, which shows it.
					tsk = sh.Tasks[systemSchedule.ToString()]; //Taskname
					if(!addSchedule)
		  				tsk.Triggers.RemoveAt(0);
		   			Flag = false;
				}
				catch(Exception)
				{
					Console.WriteLine("An Exception has occured");
					throw;
				}	
			}
			// Writes every task on the machine to the console. Nothing here affects the save.
			foreach(Task tswrite in sh.Tasks)
			{
				Console.WriteLine(tswrite.ToString());
			}
			// From here on, tsk is assumed to be non-null. The loop above is the only thing that
			// guarantees this.
			tsk.ApplicationName = Application.StartupPath + @"\Backup.exe";
			// Both the Flags value and the Hidden property mark the task as hidden. The
			// scheduleflag branch below can overwrite Flags.
			tsk.Flags = TaskFlags.Hidden ;
			tsk.Comment = "Backup Data";
			tsk.Creator = Environment.UserName;
			tsk.Hidden = true;
			// The idle settings are stored with the task. Each run is limited to one day by
			// MaxRunTime.
			tsk.IdleWaitDeadlineMinutes = 20;
			tsk.IdleWaitMinutes = 10; 
			tsk.MaxRunTime = new TimeSpan(1,0,0,0);
			// Only "W" and "L" set Parameters. Any other value of destin leaves the task's
			// existing arguments unchanged, and a null destin throws here.
			if(destin.ToString()=="W")
				tsk.Parameters = "\"" +schName.ToString() + "\" W B";
			else if(destin.ToString()=="L")
				tsk.Parameters = "\"" +schName.ToString() + "\" L B";
			// Backup.exe runs at high priority from the application folder, so relative paths it
			// uses resolve there.
			tsk.Priority = System.Diagnostics.ProcessPriorityClass.High;
			tsk.WorkingDirectory = Application.StartupPath;
			// The new trigger is added only after the first old one has been removed, so a
			// reschedule replaces that trigger instead of piling up a second one; an added
			// schedule keeps the old ones.
			tsk.Triggers.Add(dtr);
			// scheduleflag runs the task as the current user with no password, and then replaces
			// the Hidden flag set above with RunOnlyIfLoggedOn. Otherwise the stored account and
			// password are used, and Hidden is kept.
			if(Settings.scheduleflag)
			{
				tsk.SetAccountInformation(System.Environment.UserName, null);
				tsk.Flags = TaskFlags.RunOnlyIfLoggedOn;
			}
			else
				tsk.SetAccountInformation(Settings.schUser.ToString(),Settings.schPass.ToString());
			
			// Nothing is written to the Task Scheduler until Save, so a failure before this point
			// leaves the existing task unchanged.
			tsk.Save();
			// Shown only after Save returns. Any exception from here up goes to setSchedule's
			// catch and its failure message.
			MessageBox.Show("Your Backup Schedule has been updated", Settings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);


		}
		
		/// <summary>
		/// Description: Self explanatory
		/// </summary>
		private void tab_step3_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The schedule type is taken from the tab caption, so renaming a tab's Text changes
			// which branch runs here and in setSchedule.
			cmbSchedule = tab_step3.SelectedTab.Text;
			// Each schedule kind shows only its own group and restores its end-date picker's
			// Enabled state from the matching checkbox, the same rule the chk*End_Click handlers
			// apply.
			switch(cmbSchedule)
			{
				
				case "Weekly":
				{
					grpDaily.Visible = false;
					grpMonthly.Visible = false;
					grpOnce.Visible = false;
					grpWeekly.Visible = true;
					dtpStartTime.Enabled = true;
					if(chkWeekEnd.Checked)
						dtpWeekEnd.Enabled = true;
					else
						dtpWeekEnd.Enabled = false;
					break;
				}
					
				case "Monthly":
				{
					grpDaily.Visible = false;
					grpMonthly.Visible = true;
					grpOnce.Visible = false;
					grpWeekly.Visible = false;
					dtpStartTime.Enabled = true;
					if(chkMonthEnd.Checked)
						dtpMonthEnd.Enabled = true;
					else
						dtpMonthEnd.Enabled = false;
					break;
				}
					
				case "Daily":
				{
					grpDaily.Visible = true;
					grpMonthly.Visible = false;
					grpOnce.Visible = false;
					grpWeekly.Visible = false;
					dtpStartTime.Enabled = true;
					if(chkDailyEnd.Checked)
						dtpDailyEnd.Enabled = true;
					else
						dtpDailyEnd.Enabled = false;
					break;
				}
					
				case "Once":
				{
					grpDaily.Visible = false;
					grpMonthly.Visible = false;
					grpOnce.Visible = true;
					grpWeekly.Visible = false;
					dtpStartTime.Enabled = true;
					break;		
				}
					
				// An unrecognised caption leaves every group's visibility unchanged.
				default:
				{
					break;
				}
			}
		}
		
		/// <summary>
		/// Sets default working set size
		/// </summary>
		private void frmSchedule_Deactivate(object sender, System.EventArgs e)
		{
			// Runs every time the form loses activation, for example when one of its message boxes
			// or the month dialog opens, so the same call as in Load can repeat many times in one
			// session.
			try
	        {
				//Set initial working set
				Settings.SetWorkingSet(750000,300000);
	        }
	        catch(Exception ex)
	        {
				Console.Write(ex.ToString());
	        }

		}
		
		/// <summary>
		/// Description: Self Explanatory
		/// </summary>
		void deleteSchedule()
		{
			// The loop runs once. Unlike ScheduleMain, a failed lookup is only logged, and
			// deletion still goes ahead.
			Scheduler sch = new Scheduler();
			Task t = null ;
			bool Flag = true;
			while(Flag)
			{
				
				try
				{
					// A failed lookup ends the loop as a found task does, with no task.
					t = sch.Tasks[systemSchedule.ToString()];
					Flag = false;
				}
				catch  (Exception ex)
				{
					Console.WriteLine(ex.ToString());
					Flag = false;
				}	
			}
			// The task object, when one is found, is disposed, and the task is removed from the
			// scheduler, as frmView's delete does.
			if(t != null)
				t.Dispose();            
			// Delete runs by name whether or not the lookup found the task. Any exception it
			// throws reaches btnUpdate_Click, which does not catch it.
			sch.Tasks.Delete(systemSchedule.ToString());
			MessageBox.Show("Backup schedule removed successfully!!", Settings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);

		}
		
		/// <summary>
		/// Description: Self Explanatory
		/// </summary>
		private void btSelectMonths_Click(object sender, System.EventArgs e)
		{
			// Modal month picker. When it returns, this form only reads the static monthsSelected
			// array when it validates or saves a monthly schedule.
			frmMonths frm = new frmMonths();
			frm.ShowDialog();
		}
		
		/// <summary>
		/// Description: Self explanatory
		/// </summary>
		private void chkMonthEnd_Click(object sender, System.EventArgs e)
		{
			// A CheckBox with AutoCheck toggles Checked before raising Click, so this reads the
			// new state.
			if(chkMonthEnd.Checked)
				dtpMonthEnd.Enabled = true;
			else
				dtpMonthEnd.Enabled = false;
		}
		
		/// <summary>
		/// Description: Self explanatory
		/// </summary>
		private void chkWeekEnd_Click(object sender, System.EventArgs e)
		{
			// Same rule as chkMonthEnd_Click for the weekly end date.
			if(chkWeekEnd.Checked)
				dtpWeekEnd.Enabled = true;
			else
				dtpWeekEnd.Enabled = false;
		}
		
		/// <summary> 
		/// Description: Self explanatory
		/// </summary>
		private void chkDailyEnd_Click(object sender, System.EventArgs e)
		{
			// Same rule as chkMonthEnd_Click for the daily end date.
			if(chkDailyEnd.Checked)
				dtpDailyEnd.Enabled = true;
			else
				dtpDailyEnd.Enabled = false;
		}
		
		/// <summary>
		/// Description: Self explanatory
		/// </summary>
		private void btnUpdate_Click(object sender, System.EventArgs e)
		{
			// systemSchedule must be loaded before delete or reschedule, because both look up the
			// task by this name.
			getData();
			// If the user declines any confirmation, or checkschedule refuses the input (it shows
			// why), nothing is saved and the method returns without running the later steps. When
			// delete is confirmed, the method continues to the checks below.
			if(chkDel.Checked)
			{
				DialogResult dr = MessageBox.Show("Are you sure to want to remove this backup schedule?",Settings.ProductName,MessageBoxButtons.YesNo,MessageBoxIcon.Question);
				if(dr == DialogResult.Yes)
					deleteSchedule();
				else 
				{
					Console.WriteLine("Not deleting anything");
					return;
				}
			}
			if(chkSchedule.Checked)
			{
				DialogResult dr = MessageBox.Show("Are you sure to want to update your backup schedule?",Settings.ProductName,MessageBoxButtons.YesNo,MessageBoxIcon.Question);
				// The && short-circuits, so validation messages appear only after the user answers
				// Yes.
				if(dr == DialogResult.Yes && checkschedule())
					setSchedule();
				else
				{
					Console.WriteLine("Nothing is there to schedule,exiting..");
					return;
				}
			}
			// This runs setSchedule again and adds the new trigger beside the task's triggers, so
			// if both Re-Schedule and this box are checked, the trigger is replaced and then added.
			if(chkScheduleApp.Checked)
			{
				DialogResult dr = MessageBox.Show("Are you sure to want to add this schedule to your existing backup schedule?",Settings.ProductName,MessageBoxButtons.YesNo,MessageBoxIcon.Question);
				// Declining here only skips this last step. There is nothing after it to return
				// from.
				if(dr == DialogResult.Yes && checkschedule())
				{
					// setSchedule catches every exception, so addSchedule is always cleared again,
					// and a later reschedule replaces a trigger instead of adding one.
					addSchedule = true;
					setSchedule();
					addSchedule = false;
				}
			}
		}

		private void frmSchedule_Closed(object sender, EventArgs e)
		{
			// ParentView is expected to be set by the caller before the form closes, because it is
			// re-enabled here without a null check.
			ParentView.Enabled = true;
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			// Closing raises the Closed event, whose handler re-enables ParentView. Save does not
			// close the form.
			Close();
		}
		#endregion
	}
}
