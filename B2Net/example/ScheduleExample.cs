using System;
using System.Windows.Forms;
using B2Net;
using B2Net.Core;

// Example: opens the Edit Schedule dialog (frmSchedule, which nothing in the client opens) for the
// job named on the command line, over View Backups, setting what a caller sets. Run it in the
// install folder: ScheduleExample "<job>"
class ScheduleExample
{
    [STAThread]
    static void Main(string[] args)
    {
        string job = args[0], destin = "", task = "";
        var conn = Utility.OpenConnection();
        var dr = Utility.GetReader(ref conn, "Select vname,vdest_type from tbl_jobdetails", null);
        while (dr.Read())
            if (dr.GetString(0) == job)
                destin = dr.GetString(1);
        dr.Close();
        dr = Utility.GetReader(ref conn, "Select vjob_name,vsys_schedule_name from tbl_jobs", null);
        while (dr.Read())
            if (dr.GetString(0) == job)
                task = dr.GetString(1);
        dr.Close();
        conn.Close();

        // The view is disabled while the dialog is open (the dialog enables it when it closes), and
        // before it shows: under Mono an empty history grid that takes the focus fails.
        frmView view = new frmView();
        view.Enabled = false;
        view.Show();
        frmSchedule schedule = new frmSchedule();
        schedule.ParentView = view;
        schedule.schName = job;
        schedule.destin = destin;
        schedule.jschedule = "Scheduled task " + task;
        Application.Run(schedule);
    }
}
