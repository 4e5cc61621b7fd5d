using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace FSXcontrols.Tests
{
    // Finds the named parts of a screen and answers the message boxes the program shows.
    static class Ui
    {
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static T Item<T>(ToolStrip strip, string name) where T : ToolStripItem
        {
            return (T)strip.Items.Find(name, true).Single();
        }

        // Lets this thread run the forms' events until the condition holds or the time is up.
        public static bool WaitFor(System.Func<bool> condition, int ms = 5000)
        {
            for (var w = System.Diagnostics.Stopwatch.StartNew(); w.ElapsedMilliseconds < ms; )
            {
                if (condition()) return true;
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        // Closes the next message box with the given answer; the returned list gets its texts.
        public static List<string> Answer(DialogResult answer)
        {
            var texts = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null) return;
                timer.Stop();
                texts.AddRange(box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)).Where(t => t != null));
                box.DialogResult = answer;
            };
            timer.Start();
            return texts;
        }
    }
}
