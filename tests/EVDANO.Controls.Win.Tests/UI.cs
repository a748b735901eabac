using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EVDANO.Controls.Win.Tests
{
    /// <summary>
    /// Drives WinForms the way a user would: shows forms, pumps messages, raises the protected
    /// On... methods that input would reach, and answers modal dialogs.
    /// </summary>
    public static class UI
    {
        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
            }
        }

        public static T Show<T>(T form) where T : Form
        {
            form.Show();
            Pump();
            return form;
        }

        /// <summary>
        /// Calls a protected On... method, as the input that reaches it would.
        /// </summary>
        public static void Raise(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(x => x.Name == method && x.GetParameters().Length == args.Length
                    && x.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
            m.Invoke(target, args);
        }

        public static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T) yield return (T)c;
                foreach (T inner in All<T>(c)) yield return inner;
            }
        }

        /// <summary>
        /// Runs the action, which opens a modal dialog of type T, and hands the dialog, once shown,
        /// to the user's part.
        /// </summary>
        public static void OnDialog<T>(Action<T> user, Action action) where T : Form
        {
            bool done = false;
            Exception failure = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal && f.Visible);
                if (!done && dialog != null)
                {
                    done = true;
                    timer.Stop();
                    // A failing check closes the dialog, so that the failure ends the test.
                    try { user(dialog); }
                    catch (Exception ex) { failure = ex; dialog.Close(); }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
                if (failure != null) throw new Xunit.Sdk.XunitException(failure.Message);
            }
            Assert.True(done);
        }

        /// <summary>
        /// Runs the action, which opens a modal dialog, and answers the dialog with the result;
        /// returns the texts the dialogs showed.
        /// </summary>
        public static List<string> Answer(DialogResult result, Action action)
        {
            var seen = new List<string>();
            var before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!before.Contains(f) && f.Modal)
                    {
                        // Mono's message box draws its text itself and keeps it in a private field.
                        var fields = f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                            .Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f));
                        seen.Add(f.Text + "|" + string.Join("|", All<Control>(f).Select(c => c.Text).Concat(fields)));
                        f.DialogResult = result;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }
    }
}
