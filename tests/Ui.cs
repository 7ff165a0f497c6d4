using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BririLor;
using Xunit;

// The tests share one display and one settings registry, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SnapView.Tests
{
    /// <summary>
    /// Helpers for driving the forms: private members, and answers to modal message boxes.
    /// </summary>
    static class Ui
    {
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        /// <summary>
        /// Runs the action while a timer presses the named button of any EzMessage it shows; returns
        /// that box's title and message, or nulls when none showed.
        /// </summary>
        public static string[] Answer(string button, Action action)
        {
            string[] seen = new string[2];
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                timer.Tick += (s, e) =>
                {
                    EzMessage box = Application.OpenForms.OfType<EzMessage>().FirstOrDefault();
                    if (box == null || !box.Visible) return;
                    timer.Stop();
                    seen[0] = box.Text;
                    seen[1] = box.Controls.OfType<Label>().First().Text;
                    box.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
                };
                timer.Start();
                action();
            }
            return seen;
        }

        /// <summary>
        /// Opens a file as the Open File button does once the dialog has named it.
        /// </summary>
        public static string[] Open(BririLor.SnapView viewer, string path)
        {
            return Answer("OK", () => Call(viewer, "OpenSnap", path));
        }

        public static BririLor.SnapView ShowViewer()
        {
            BririLor.SnapView viewer = new BririLor.SnapView();
            viewer.Show();
            Application.DoEvents();
            return viewer;
        }
    }
}
