// Stand-in for the TaskScheduler library, which drives the Windows Task Scheduler (a host that
// Mono does not have): the members that the forms call. Each task is kept as a text file
// <name>.job in the folder $TASKS_FOLDER (default <temp>/tasks), one "Key=Value" line a setting
// and one "Trigger=<kind>|<begin>|<end>|<details>" line a trigger, so that a saved task can be
// read back, listed and deleted. Nothing runs the tasks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace TaskScheduler
{
    [Flags]
    public enum DaysOfTheWeek : short
    {
        Sunday = 0x1, Monday = 0x2, Tuesday = 0x4, Wednesday = 0x8, Thursday = 0x10, Friday = 0x20, Saturday = 0x40
    }

    [Flags]
    public enum MonthsOfTheYear : short
    {
        January = 0x1, February = 0x2, March = 0x4, April = 0x8, May = 0x10, June = 0x20,
        July = 0x40, August = 0x80, September = 0x100, October = 0x200, November = 0x400, December = 0x800
    }

    [Flags]
    public enum TaskFlags
    {
        Hidden = 0x200, RunOnlyIfLoggedOn = 0x2000
    }

    public abstract class Trigger
    {
        const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }

        /// <summary>What the trigger's kind keeps beside its dates (times, days, months).</summary>
        internal string details = "";

        internal string ToLine()
        {
            return GetType().Name + "|" + BeginDate.ToString(DateFormat, CultureInfo.InvariantCulture) + "|" +
                (EndDate == DateTime.MinValue ? "" : EndDate.ToString(DateFormat, CultureInfo.InvariantCulture)) + "|" + details;
        }

        internal static Trigger FromLine(string line)
        {
            string[] f = line.Split('|');
            string[] d = f[3].Split(' ');
            Trigger t;
            switch (f[0])
            {
                case "DailyTrigger": t = new DailyTrigger(short.Parse(d[0]), short.Parse(d[1]), short.Parse(d[2])); break;
                case "WeeklyTrigger": t = new WeeklyTrigger(short.Parse(d[0]), short.Parse(d[1]), (DaysOfTheWeek)short.Parse(d[2]), short.Parse(d[3])); break;
                case "MonthlyTrigger":
                    t = new MonthlyTrigger(short.Parse(d[0]), short.Parse(d[1]), Array.ConvertAll(d[3].Split(','), int.Parse), (MonthsOfTheYear)short.Parse(d[2]));
                    break;
                default: t = new RunOnceTrigger(DateTime.Parse(f[1], CultureInfo.InvariantCulture)); break;
            }
            t.BeginDate = DateTime.Parse(f[1], CultureInfo.InvariantCulture);
            if (f[2].Length > 0)
                t.EndDate = DateTime.Parse(f[2], CultureInfo.InvariantCulture);
            return t;
        }
    }

    public class DailyTrigger : Trigger
    {
        public DailyTrigger(short hour, short minutes, short daysInterval)
        {
            details = hour + " " + minutes + " " + daysInterval;
        }
    }

    public class WeeklyTrigger : Trigger
    {
        public WeeklyTrigger(short hour, short minutes, DaysOfTheWeek daysOfTheWeek, short weeksInterval)
        {
            details = hour + " " + minutes + " " + (short)daysOfTheWeek + " " + weeksInterval;
        }
    }

    public class MonthlyTrigger : Trigger
    {
        public MonthlyTrigger(short hour, short minutes, int[] days, MonthsOfTheYear months)
        {
            details = hour + " " + minutes + " " + (short)months + " " + string.Join(",", days);
        }
    }

    public class RunOnceTrigger : Trigger
    {
        public RunOnceTrigger(DateTime runDateTime)
        {
            BeginDate = runDateTime;
        }
    }

    public class TriggerList : IEnumerable
    {
        readonly List<Trigger> triggers = new List<Trigger>();

        public void Add(Trigger trigger)
        {
            triggers.Add(trigger);
        }

        public void RemoveAt(int index)
        {
            triggers.RemoveAt(index);
        }

        public IEnumerator GetEnumerator()
        {
            return triggers.GetEnumerator();
        }
    }

    public class Task : IDisposable
    {
        readonly string file;

        internal Task(string file)
        {
            this.file = file;
            Name = Path.GetFileNameWithoutExtension(file);
            Triggers = new TriggerList();
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq < 0)
                    continue;
                string key = line.Substring(0, eq), value = line.Substring(eq + 1);
                switch (key)
                {
                    case "ApplicationName": ApplicationName = value; break;
                    case "Parameters": Parameters = value; break;
                    case "WorkingDirectory": WorkingDirectory = value; break;
                    case "Comment": Comment = value; break;
                    case "Creator": Creator = value; break;
                    case "Flags": Flags = (TaskFlags)int.Parse(value); break;
                    case "Hidden": Hidden = bool.Parse(value); break;
                    case "IdleWaitMinutes": IdleWaitMinutes = short.Parse(value); break;
                    case "IdleWaitDeadlineMinutes": IdleWaitDeadlineMinutes = short.Parse(value); break;
                    case "MaxRunTime": MaxRunTime = TimeSpan.Parse(value, CultureInfo.InvariantCulture); break;
                    case "Priority": Priority = (ProcessPriorityClass)Enum.Parse(typeof(ProcessPriorityClass), value); break;
                    case "AccountName": AccountName = value; break;
                    case "Trigger": Triggers.Add(Trigger.FromLine(value)); break;
                }
            }
        }

        string Name { get; set; }
        public string ApplicationName { get; set; }
        public string Parameters { get; set; }
        public string WorkingDirectory { get; set; }
        public string Comment { get; set; }
        public string Creator { get; set; }
        public TaskFlags Flags { get; set; }
        public bool Hidden { get; set; }
        public short IdleWaitMinutes { get; set; }
        public short IdleWaitDeadlineMinutes { get; set; }
        public TimeSpan MaxRunTime { get; set; }
        public ProcessPriorityClass Priority { get; set; }
        string AccountName { get; set; }
        public TriggerList Triggers { get; private set; }

        /// <summary>The account the task runs under; the password is not kept.</summary>
        public void SetAccountInformation(string accountName, string password)
        {
            AccountName = accountName;
        }

        public void Save()
        {
            List<string> lines = new List<string>
            {
                "ApplicationName=" + ApplicationName, "Parameters=" + Parameters, "WorkingDirectory=" + WorkingDirectory,
                "Comment=" + Comment, "Creator=" + Creator, "Flags=" + (int)Flags, "Hidden=" + Hidden,
                "IdleWaitMinutes=" + IdleWaitMinutes, "IdleWaitDeadlineMinutes=" + IdleWaitDeadlineMinutes,
                "MaxRunTime=" + MaxRunTime.ToString("c"), "Priority=" + Priority, "AccountName=" + AccountName,
            };
            foreach (Trigger t in Triggers)
                lines.Add("Trigger=" + t.ToLine());
            // Save only writes this text file, which the Task constructor parses back key by key.
            // The library's Save instead hands the task to the Windows Task Scheduler, so in this
            // stub no task is ever registered with the system.
            File.WriteAllLines(file, lines.ToArray());
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Dispose does nothing in this stub because no handle is held; the library's Task releases
        /// its underlying scheduler object here.
        /// </summary>
        public void Dispose() { }
    }

    public class TaskList : IEnumerable
    {
        internal static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("TASKS_FOLDER");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "tasks");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        static string FileOf(string name)
        {
            return Path.Combine(Folder, name + ".job");
        }

        /// <summary>The saved task of that name, or null when there is none.</summary>
        public Task this[string name]
        {
            get { return File.Exists(FileOf(name)) ? new Task(FileOf(name)) : null; }
        }

        public void Delete(string name)
        {
            File.Delete(FileOf(name));
        }

        public IEnumerator GetEnumerator()
        {
            List<Task> tasks = new List<Task>();
            foreach (string file in Directory.GetFiles(Folder, "*.job"))
                tasks.Add(new Task(file));
            return tasks.GetEnumerator();
        }
    }

    public class Scheduler
    {
        readonly TaskList tasks = new TaskList();

        public TaskList Tasks { get { return tasks; } }
    }
}
