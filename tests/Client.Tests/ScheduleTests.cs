/*
 * Tests frmSchedule against a task file in the ClientFolder's Tasks folder. The constructor adds
 * job docs, writes docs_task.job with a DailyTrigger and a RunOnceTrigger, and opens the dialog
 * over a disabled frmView with the job name, destination L and task name set by hand. Each test
 * chooses a tab and checkboxes, clicks Update, answers the confirmation and result boxes, then
 * reads the Trigger= lines back. frmSchedule.monthsSelected is static, so tests that depend on it
 * set or clear it themselves.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using B2Net;
using Xunit;

namespace Client.Tests
{
    /// <summary>The Edit Schedule dialog, opened over View Backups as its example opens it.</summary>
    public class ScheduleTests : IDisposable
    {
        readonly ClientFolder client = new ClientFolder();
        readonly string task;
        frmView view;
        frmSchedule schedule;

        public ScheduleTests()
        {
            client.AddJob("docs", "/tmp/dest", "L", "O", "D:/tmp/docs");
            task = Path.Combine(client.Tasks, "docs_task.job");
            // One Trigger= line per trigger, with fields split by '|'; the fourth field holds
            // numbers split by spaces.
            File.WriteAllText(task, "ApplicationName=old\nTrigger=DailyTrigger|2026-12-01 10:00:00||10 0 1\nTrigger=RunOnceTrigger|2027-01-01 10:00:00||\n");
            Ui.Run(() =>
            {
                view = new frmView();
                // The view starts disabled; the last test checks that closing the schedule enables
                // it again.
                view.Enabled = false;
                view.Show();
                schedule = new frmSchedule();
                schedule.ParentView = view;
                schedule.schName = "docs";
                schedule.destin = "L";
                schedule.jschedule = "Scheduled task docs_task";
                schedule.Show();
            });
        }

        public void Dispose()
        {
            Ui.CloseAll();
            client.Dispose();
        }

        /// <summary>Checks Re-Schedule and sets the start date of the tab's kind.</summary>
        void Reschedule(string startPicker, DateTime start)
        {
            Ui.Run(() =>
            {
                // The picker name chooses which tab's start date is set.
                Ui.Field<CheckBox>(schedule, "chkSchedule").Checked = true;
                Ui.Field<DateTimePicker>(schedule, startPicker).Value = start;
            });
        }

        static string[] Triggers(string file)
        {
            // Only the Trigger= lines, in file order.
            return File.ReadAllLines(file).Where(l => l.StartsWith("Trigger=")).ToArray();
        }

        [Fact]
        public void RescheduleOnTheShownMonthlyTabReplacesTheFirstTriggerOfTheTask()
        {
            // Starting tomorrow keeps the start date in the future.
            Reschedule("dtpMonthStart", DateTime.Today.AddDays(1));
            Ui.Click(schedule, "btSelectMonths");
            frmMonths months = Ui.WaitFor<frmMonths>();
            Ui.Run(() =>
            {
                CheckBox[] boxes = Ui.Field<CheckBox[]>(months, "chkMonths");
                // Boxes 0 and 6 give the saved month field 65 = 1 + 64 (bits 0 and 6).
                boxes[0].Checked = true;
                boxes[6].Checked = true;
                Ui.Field<Button>(months, "btnOK").PerformClick();
            });

            Ui.Click(schedule, "btnUpdate");
            Assert.Equal("Are you sure to want to update your backup schedule?", Ui.Answer("Yes"));
            Assert.Equal("Your Backup Schedule has been updated", Ui.Answer("OK"));

            string[] lines = File.ReadAllLines(task);
            // Substring(16) drops "ApplicationName=", and backslashes become slashes before
            // comparing with this folder's Backup.exe.
            Assert.Equal(Path.Combine(Application.StartupPath, "Backup.exe"), lines.Single(l => l.StartsWith("ApplicationName=")).Substring(16).Replace('\\', '/'));
            Assert.Contains("Parameters=\"docs\" L B", lines);
            string[] triggers = Triggers(task);
            // The Daily trigger is gone, RunOnce moves first and the new Monthly is appended after
            // it.
            Assert.Equal(2, triggers.Length);
            Assert.StartsWith("Trigger=RunOnceTrigger|", triggers[0]);
            Assert.StartsWith("Trigger=MonthlyTrigger|", triggers[1]);
            Assert.Equal("65", triggers[1].Split('|')[3].Split(' ')[2]);
        }

        [Fact]
        public void MonthlyWithNoMonthIsRefusedAndSavesNothing()
        {
            // Clears all 12 entries of the static selection, so no month is chosen.
            Array.Clear(frmSchedule.monthsSelected, 0, 12);
            string before = File.ReadAllText(task);
            Reschedule("dtpMonthStart", DateTime.Today.AddDays(1));

            Ui.Click(schedule, "btnUpdate");
            Ui.Answer("Yes");

            Assert.Equal("Please select minimum one month for scheduling your job monthly", Ui.Answer("OK"));
            // The task file is left exactly as it was.
            Assert.Equal(before, File.ReadAllText(task));
        }

        [Fact]
        public void WeeklyLaterTodayIsSavedWithItsDaysAndInterval()
        {
            // Two minutes from now, so that time today is still ahead.
            DateTime later = DateTime.Now.AddMinutes(2);
            // Tab 1 is the weekly tab.
            Ui.Run(() => Ui.Field<TabControl>(schedule, "tab_step3").SelectedIndex = 1);
            Reschedule("dtpWeekStart", later.Date);
            Ui.Run(() =>
            {
                Ui.Field<DateTimePicker>(schedule, "dtpStartTimeW").Value = later;
                Ui.Field<CheckBox>(schedule, "chkWeek1").Checked = true;
                Ui.Field<NumericUpDown>(schedule, "numWeekly").Value = 2;
            });

            Ui.Click(schedule, "btnUpdate");
            Ui.Answer("Yes");
            Assert.Equal("Your Backup Schedule has been updated", Ui.Answer("OK"));

            Assert.StartsWith("Trigger=WeeklyTrigger|", Triggers(task)[1]);
            // Hour and minute are unpadded, followed by 2 2; at 14:05 the field reads "14 5 2 2".
            Assert.Equal(later.Hour + " " + later.Minute + " 2 2", Triggers(task)[1].Split('|')[3]);
        }

        [Fact]
        public void DeleteScheduleRemovesTheTask()
        {
            Ui.Run(() => Ui.Field<CheckBox>(schedule, "chkDel").Checked = true);

            Ui.Click(schedule, "btnUpdate");
            Assert.Equal("Are you sure to want to remove this backup schedule?", Ui.Answer("Yes"));
            Assert.Equal("Backup schedule removed successfully!!", Ui.Answer("OK"));

            // Deleting removes the task file itself.
            Assert.False(File.Exists(task));
        }

        [Fact]
        public void AddToExistingScheduleKeepsTheTriggersOfTheTask()
        {
            // January is set directly in the static array instead of through frmMonths.
            frmSchedule.monthsSelected[0] = 1;
            Ui.Run(() =>
            {
                Ui.Field<CheckBox>(schedule, "chkScheduleApp").Checked = true;
                Ui.Field<DateTimePicker>(schedule, "dtpMonthStart").Value = DateTime.Today.AddDays(1);
            });

            Ui.Click(schedule, "btnUpdate");
            Assert.Equal("Are you sure to want to add this schedule to your existing backup schedule?", Ui.Answer("Yes"));
            Assert.Equal("Your Backup Schedule has been updated", Ui.Answer("OK"));

            string[] triggers = Triggers(task);
            // Add keeps both old triggers and appends Monthly as the third.
            Assert.Equal(3, triggers.Length);
            Assert.StartsWith("Trigger=DailyTrigger|", triggers[0]);
            Assert.StartsWith("Trigger=MonthlyTrigger|", triggers[2]);
        }

        [Fact]
        public void AMissingTaskIsReportedInsteadOfLookedForWithoutEnd()
        {
            // With the task file gone, an update reports failure, while deleting still reports
            // success.
            File.Delete(task);
            frmSchedule.monthsSelected[0] = 1;
            Reschedule("dtpMonthStart", DateTime.Today.AddDays(1));

            Ui.Click(schedule, "btnUpdate");
            Ui.Answer("Yes");
            Assert.Equal("Your Backup Schedule could not be updated", Ui.Answer("OK"));

            Ui.Run(() =>
            {
                Ui.Field<CheckBox>(schedule, "chkSchedule").Checked = false;
                Ui.Field<CheckBox>(schedule, "chkDel").Checked = true;
            });
            Ui.Click(schedule, "btnUpdate");
            Ui.Answer("Yes");
            Assert.Equal("Backup schedule removed successfully!!", Ui.Answer("OK"));
        }

        [Fact]
        public void ClosingReenablesTheView()
        {
            // Closing alone should enable the disabled view again.
            Ui.Run(() => schedule.Close());

            Assert.True(Ui.Run(() => view.Enabled));
        }
    }
}
