/*
 * Drives the dialogs that WindowMain opens from its menu or at start, working their controls by
 * designer name and checking the config text or the window state they leave behind. Each test
 * prepares a config and opens a WindowMain. It then registers a callback for the expected dialog
 * before clicking the menu item, and calls the returned Func afterwards.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace FVH.Tests
{
    /// <summary>The dialogs as the gear menu and the start of WindowMain open them.</summary>
    public class DialogTests
    {
        /// <summary>
        /// The callback is registered before the click, so it is in place when the item opens the
        /// dialog; callers invoke the returned Func only after the click.
        /// </summary>
        static Func<Form> OpenFromMenu<T>(WindowMain w, string item, Action<T> action) where T : Form
        {
            Func<Form> seen = Ui.WhenShown(action);
            Ui.Click(Ui.Get<ToolStripMenuItem>(w, item));
            return seen;
        }

        [Fact]
        public void Job11_Settings_writes_the_four_options_on_OK_and_none_on_Cancel()
        {
            string[] boxes = { "checkBoxNotice", "checkBoxMin", "checkBoxWifi", "checkBoxTop" };
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                Assert.NotNull(OpenFromMenu<frmSettings>(w, "ToolStripMenuItemSettings", f =>
                {
                    foreach (string box in boxes) Ui.Get<CheckBox>(f, box).Checked = true;
                    Ui.Get<Button>(f, "btnOK").PerformClick();
                })());
                // The keys appear in the order of the four calls in frmSettings.btnOK_Click. The
                // \n endings match File.WriteAllLines only where Environment.NewLine is \n.
                Assert.Equal("[SystemConfig]\nONotice=1\nOMin=1\nOWifi=1\nOTop=1\n", Ui.ReadConfig());

                Assert.NotNull(OpenFromMenu<frmSettings>(w, "ToolStripMenuItemSettings", f =>
                {
                    // This shows that the boxes reload as checked from the file written by the
                    // first OK.
                    foreach (string box in boxes) Assert.True(Ui.Get<CheckBox>(f, box).Checked);
                    foreach (string box in boxes) Ui.Get<CheckBox>(f, box).Checked = false;
                    Ui.Get<Button>(f, "btnCancel").PerformClick();
                })());
                // Cancel does not run btnOK_Click, so the text must equal what the first OK left.
                Assert.Equal("[SystemConfig]\nONotice=1\nOMin=1\nOWifi=1\nOTop=1\n", Ui.ReadConfig());
            }
        }

        [Fact]
        public void Job12_Welcome_writes_OIShow()
        {
            Ui.WriteConfig("OIShow=0");
            using (WindowMain w = Ui.Open())
            {
                Assert.NotNull(OpenFromMenu<frmNotice>(w, "welcomeToolStripMenuItem", f =>
                {
                    Ui.Get<CheckBox>(f, "checkBoxShow").Checked = true;
                    Ui.Get<Button>(f, "btnOK").PerformClick();
                })());
                // OIShow=1 stands where OIShow=0 was, because SetValueByKey replaces an existing
                // key's line instead of adding another.
                Assert.Equal("[SystemConfig]\nOIShow=1\n", Ui.ReadConfig());
            }
        }

        [Fact]
        public void Job13_Troubleshooter_lists_the_checks_and_closes()
        {
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                Form seen = OpenFromMenu<frmTroubleshooter>(w, "ToolStripMenuItemTroubleshooter", f =>
                {
                    // Only one word of the help text is checked, so the rest of the wording can
                    // change.
                    Assert.Contains("administrator", Ui.Get<Label>(f, "labelChecks").Text);
                    Ui.Get<Button>(f, "btnClose").PerformClick();
                })();
                // btnClose's DialogResult closes the dialog, so it is hidden once the callback
                // returns.
                Assert.False(seen.Visible);
            }
        }

        [Fact]
        public void Job14_About_shows_name_and_version()
        {
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                Assert.NotNull(OpenFromMenu<frmAbout>(w, "ToolStripMenuItemAbout", f =>
                {
                    Assembly program = typeof(WindowMain).Assembly;
                    Assert.Equal(program.GetCustomAttribute<AssemblyProductAttribute>().Product, Ui.Get<Label>(f, "labelProduct").Text);
                    Assert.Equal("Version " + program.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion,
                        Ui.Get<Label>(f, "labelVersion").Text);
                    Ui.Get<Button>(f, "btnOK").PerformClick();
                })());
            }
        }

        [Fact]
        public void Job16_Startup_options_welcome_minimize_start_and_keep_on_top()
        {
            // With all five keys at 1, the welcome window must appear at start and be closed by
            // its callback. The main window must then be out of the taskbar, show the hotspot as
            // ON and stay on top.
            Ui.WriteConfig("ONotice=1", "OIShow=1", "OMin=1", "OWifi=1", "OTop=1");
            Func<Form> welcome = Ui.WhenShown<frmNotice>(f => f.Close());
            using (WindowMain w = Ui.Open())
            {
                Assert.NotNull(welcome());
                Assert.False(w.ShowInTaskbar);
                Assert.Equal("ON", Ui.Get<Label>(w, "lbWifiStatus").Text);
                Assert.True(w.TopMost);
            }
        }
    }
}
