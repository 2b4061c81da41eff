using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FVH;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FVH.Tests
{
    /// <summary>
    /// Opens WindowMain as Program does and reaches its controls by the names InitializeComponent
    /// gives them. Test scripts (arp, xdg-open, goup.exe) go into Bin, which comes first on PATH,
    /// then the stand-ins of stubs/.
    /// </summary>
    static class Ui
    {
        public static readonly string Bin = Path.Combine(Path.GetTempPath(), "fvh-tests-bin-" + Guid.NewGuid().ToString("N"));
        public static readonly string Config = Path.Combine(Application.StartupPath, "config.ini");

        static Ui()
        {
            Directory.CreateDirectory(Bin);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!System.IO.File.Exists(Path.Combine(dir, "stubs", "goup.exe"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            Environment.SetEnvironmentVariable("PATH", Bin + ":" + Path.Combine(dir, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
            // config.ini lies beside the test host, outside this checkout: it goes when the run ends.
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                System.IO.File.Delete(Config);
                Directory.Delete(Bin, true);
            };
        }

        public static void WriteConfig(params string[] lines)
        {
            System.IO.File.WriteAllLines(Config, new[] { "[SystemConfig]" }.Concat(lines).ToArray());
        }

        public static string ReadConfig()
        {
            return System.IO.File.Exists(Config) ? System.IO.File.ReadAllText(Config) : "";
        }

        public static void Script(string name, string body)
        {
            string path = Path.Combine(Bin, name);
            System.IO.File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + path).WaitForExit();
        }

        public static WindowMain Open()
        {
            WindowMain window = new WindowMain();
            window.Show();
            Pump(300);
            return window;
        }

        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            } while (DateTime.Now < end);
        }

        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public static void Set(object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
        }

        /// <summary>Raises the Click that the constructor wired, as a user's click does.</summary>
        public static void Click(object item)
        {
            if (item is ToolStripItem) ((ToolStripItem)item).PerformClick();
            else item.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Runs action on the first open form that matches while a modal loop runs, so that a
        /// ShowDialog or MessageBox started next is closed by the test. Returns what it saw.
        /// </summary>
        public static Func<Form> WhenShown(Func<Form, bool> match, Action<Form> action)
        {
            Form seen = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null) return;
                timer.Stop();
                seen = form;
                action(form);
            };
            timer.Start();
            return () => { timer.Stop(); return seen; };
        }

        public static Func<Form> WhenShown<T>(Action<T> action) where T : Form
        {
            return WhenShown(f => f is T, f => action((T)f));
        }
    }
}
