using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Client.Tests
{
    /// <summary>
    /// Runs the client's windows in this process, on one UI thread, as B2Net.exe does in the
    /// folder of the tests (which holds config.xml, support\setup.xml and Backup.exe like the
    /// install folder), and answers its dialogs.
    /// </summary>
    static class Ui
    {
        static readonly Control invoker;

        static Ui()
        {
            var ready = new ManualResetEvent(false);
            Control created = null;
            Exception failed = null;
            var thread = new Thread(() =>
            {
                try
                {
                    created = new Control();
                    created.CreateControl();
                }
                catch (Exception e)
                {
                    failed = e;
                }
                ready.Set();
                if (failed == null)
                    Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            if (failed != null)
                throw new InvalidOperationException("The windows need the display of the test command", failed);
            invoker = created;
        }

        public static T Run<T>(Func<T> f)
        {
            return (T)invoker.Invoke(f);
        }

        public static void Run(Action a)
        {
            invoker.Invoke(a);
        }

        /// <summary>Starts an action that may wait on a dialog; returns at once.</summary>
        static void Begin(Action a)
        {
            invoker.BeginInvoke(a);
        }

        /// <summary>Waits until the UI thread has handled everything posted before.</summary>
        public static void Settle()
        {
            Run(() => Application.DoEvents());
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        static object Call(object owner, string name, params object[] args)
        {
            return Run(() => owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args));
        }

        /// <summary>Clicks a button or a VistaButton of a form.</summary>
        public static void Click(Form form, string control)
        {
            Begin(() => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Field<Control>(form, control), new object[] { EventArgs.Empty }));
        }

        /// <summary>
        /// Right-clicks a node of a form's tree (its handler treeJobs_MouseUp shows the context
        /// menu of the field menuField) and picks an item, as a click on it does under Mono.
        /// </summary>
        public static void RightClick(Form form, Func<TreeNode> node, string menuField, string item)
        {
            TreeView tree = Field<TreeView>(form, "treeJobs");
            var at = Run(() => node().Bounds.Location);
            Begin(() => Call(form, "treeJobs_MouseUp", tree, new MouseEventArgs(MouseButtons.Right, 1, at.X + 2, at.Y + 2, 0)));
            ContextMenu menu = Field<ContextMenu>(form, menuField);
            Begin(() =>
            {
                object tracker = typeof(Menu).GetProperty("Tracker", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
                tracker.GetType().GetMethod("ExecFocusedItem", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(tracker, new object[] { menu, menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == item) });
            });
        }

        public static Form[] OpenForms()
        {
            return Run(() => Application.OpenForms.Cast<Form>().Where(f => f.Visible && !f.IsDisposed).ToArray());
        }

        public static T WaitFor<T>(Func<T, bool> match = null, int seconds = 60) where T : Form
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                T form = OpenForms().OfType<T>().FirstOrDefault(f => match == null || match(f));
                if (form != null)
                    return form;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no window " + typeof(T).Name);
        }

        /// <summary>Waits for a message box, clicks its button and returns its text.</summary>
        public static string Answer(string button, int seconds = 120)
        {
            Form box = WaitFor<Form>(f => f.GetType().Name == "MessageBoxForm", seconds);
            string text = Run(() => (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
            Button b = Run(() => box.Controls.OfType<Button>().First(c => c.Text.Replace("&", "") == button));
            Run(() => b.PerformClick());
            return text;
        }

        /// <summary>Closes every window that a test left open.</summary>
        public static void CloseAll()
        {
            Run(() =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    f.Dispose();
            });
        }
    }
}
