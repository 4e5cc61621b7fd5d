using System;
using System.Collections.Generic;
using System.IO;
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

        // Closes the next message boxes with the given answers, one each; the returned list gets
        // their texts.
        public static List<string> Answer(params DialogResult[] answers)
        {
            var texts = new List<string>();
            int next = 0;
            Form last = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f != last);
                if (box == null) return;
                last = box;
                if (++next == answers.Length) timer.Stop();
                texts.AddRange(box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)).Where(t => t != null));
                box.DialogResult = answers[next - 1];
            };
            timer.Start();
            return texts;
        }

        // Puts a path into the file name box of the next file dialog of that title, where a user
        // types it, and confirms it with the dialog's default button; with no path it cancels
        // the dialog. (Keys sent from outside went now and then to the window that had the focus
        // before the dialog.)
        public static void TypeIntoFileDialog(string title, string path)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == title);
                if (dialog == null || dialog.ActiveControl == null) return;
                timer.Stop();
                if (path == null) ((IButtonControl)dialog.CancelButton).PerformClick();
                else
                {
                    dialog.ActiveControl.Text = path;
                    ((IButtonControl)dialog.AcceptButton).PerformClick();
                }
            };
            timer.Start();
        }

        // Runs a CH command list export, picking FSX.cmc in a folder of its own in the save dialog
        // as a user does; the lines written.
        public static string[] ExportCHList(string folder, System.Action export)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "FSX.cmc");
            File.Delete(file);
            TypeIntoFileDialog("Generate CHProducts Command List File", file);
            export();
            return File.ReadAllLines(file);
        }

        // The gauges are read once per process, and each main window reads its GhostMouse
        // bindings into them again: a test's window starts from none.
        public static void ClearBindings()
        {
            ConfigRoot.ReadConfig();
            foreach (MouseBox mb in GaugeModule.Gauges.SelectMany(m => m.GaugeHeaders).SelectMany(h => h.MouseRects))
                if (mb.Actions != null) mb.Clear();
        }

        // The node at the end of a path of texts from the tree's roots.
        public static TreeNode Node(TreeView tree, params string[] path)
        {
            TreeNodeCollection nodes = tree.Nodes;
            TreeNode n = null;
            foreach (string text in path)
                nodes = (n = nodes.Cast<TreeNode>().First(c => c.Text == text)).Nodes;
            return n;
        }

        // Runs a screen's own handler, as the event it is wired to would.
        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        // The form's thread keeps running the captures' polls while xdotool works.
        public static void Xdotool(string args)
        {
            using (var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
                while (!p.WaitForExit(10))
                    Application.DoEvents();
        }

        // Closes a main window, answering its questions about saving (by default declining to
        // save what a test left changed).
        public static void Close(FSXcontrols form, DialogResult answer = DialogResult.No)
        {
            Answering(answer, form.Close);
            form.Dispose();
        }

        // Does the work, closing every message box it shows with the answer.
        public static void Answering(DialogResult answer, System.Action work)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    box.DialogResult = answer;
            };
            timer.Start();
            work();
            timer.Stop();
        }
    }

    // Files a test changes, put back as they were (or deleted when there was none) on Dispose.
    sealed class KeptFiles : IDisposable
    {
        readonly Dictionary<string, byte[]> saved = new Dictionary<string, byte[]>();

        public KeptFiles(params string[] paths)
        {
            foreach (string p in paths)
                saved[p] = File.Exists(p) ? File.ReadAllBytes(p) : null;
        }

        public void Dispose()
        {
            foreach (var f in saved)
                if (f.Value != null) File.WriteAllBytes(f.Key, f.Value);
                else File.Delete(f.Key);
        }
    }
}
