/*
 * Drives the main window through each numbered job and checks its controls and fields. Each test
 * writes a config file through the Ui helper, opens a WindowMain, and acts through clicks and
 * control values. It then reads private fields of the window, its WlanManager and its IcsManager
 * by name. Some tests first place small scripts in Ui.Bin under the names of programs the window
 * runs, such as goup.exe, arp and xdg-open, and then check the files or output those scripts
 * leave. ConnectedNames gives the expected list of connections, and CanHandOnUrls picks which
 * branch of the URL test runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows.Forms;
using IcsMgr;
using VirtualHotspot;
using Xunit;

namespace FVH.Tests
{
    /// <summary>One test for each job of the main window, numbered as in JOBS.md.</summary>
    public class JobsTests
    {
        /// <summary>
        /// Gives the expected contents of the shared-connection combo box, in the order the system
        /// reports the interfaces.
        /// </summary>
        static string[] ConnectedNames()
        {
            // Keeps only interfaces that are up and are not loopback, so the comparisons expect
            // the window to list exactly these names in this same order.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.Name).ToArray();
        }

        [Fact]
        public void Job01_Start_reads_config_lists_connections_and_runs_the_updater()
        {
            // The fake goup.exe creates this file, so the file existing after Open shows that the
            // window ran the updater.
            string ran = Path.Combine(Ui.Bin, "goup.ran");
            Ui.Script("goup.exe", "touch " + ran);
            Ui.WriteConfig("OLeftP=40", "OTopP=30", "SSID=Cafe", "Password=secret123");
            // Position, fields and list are all checked in one window, so each must already be set
            // when Ui.Open returns.
            using (WindowMain w = Ui.Open())
            {
                Assert.Equal(40, w.Left);
                Assert.Equal(30, w.Top);
                Assert.Equal("Cafe", Ui.Get<TextBox>(w, "txtSSID").Text);
                Assert.Equal("secret123", Ui.Get<TextBox>(w, "txtPassword").Text);
                ComboBox cb = Ui.Get<ComboBox>(w, "cbSharedConnection");
                // Compares whole arrays, so an extra, missing or reordered connection fails, not
                // just a wrong first entry.
                Assert.Equal(ConnectedNames(), cb.Items.Cast<IcsConnection>().Select(c => c.Name).ToArray());
                // Opening the window must also select the first connection, which a later Start
                // click then shares.
                Assert.Equal(0, cb.SelectedIndex);
                Assert.Equal("OFF", Ui.Get<Label>(w, "lbWifiStatus").Text);
                Assert.False(Ui.Get<Button>(w, "btnStopToggleHostedNetwork").Enabled);
                Assert.True(System.IO.File.Exists(ran));
            }
        }

        [Fact]
        public void Job02_Start_Hotspot_starts_the_hosted_network_shares_the_connection_and_monitors_it()
        {
            Ui.WriteConfig("SSID=Cafe", "Password=secret123");
            using (WindowMain w = Ui.Open())
            {
                Ui.Get<NumericUpDown>(w, "numClient").Value = 4;
                Ui.Click(Ui.Get<Button>(w, "btnStartToggleHostedNetwork"));

                WlanManager wlan = Ui.Get<WlanManager>(w, "wlanManager");
                Assert.Equal("Cafe", Ui.Get<string>(wlan, "ssid"));
                Assert.Equal(4, Ui.Get<int>(wlan, "maxClients"));
                Assert.Equal("secret123", Ui.Get<string>(wlan, "key"));
                Assert.True(Ui.Get<bool>(wlan, "started"));
                IcsConnection selected = (IcsConnection)Ui.Get<ComboBox>(w, "cbSharedConnection").SelectedItem;
                IcsManager ics = Ui.Get<IcsManager>(w, "icsManager");
                // The shared side of ICS must be the connection picked in the combo box.
                Assert.Equal(selected.Guid, Ui.Get<Guid>(ics, "sharedGuid"));
                // The home side must be the hosted network's own interface.
                Assert.Equal(wlan.HostedNetworkInterfaceGuid, Ui.Get<Guid>(ics, "homeGuid"));
                Assert.Equal("ON", Ui.Get<Label>(w, "lbWifiStatus").Text);
                Assert.False(Ui.Get<TextBox>(w, "txtSSID").Enabled);
                Assert.True(Ui.Get<Button>(w, "btnStopToggleHostedNetwork").Enabled);
                // Only the selected connection's device is monitored, so a second start that added
                // it again would fail this exact one-element match.
                Assert.Equal(new[] { selected.DeviceName },
                    Ui.Get<ArrayList>(w, "monitoredAdapters").Cast<Echevil.NetworkAdapter>().Select(a => a.Name).ToArray());
            }
        }

        [Fact]
        public void Job02_Start_Hotspot_with_no_connection_opens_the_troubleshooter()
        {
            // With no keys given, the window opens on its default fields, which are valid, so only
            // the missing connection can stop the start.
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                // Empties the list after Open so that Start finds no connection to share.
                Ui.Get<ComboBox>(w, "cbSharedConnection").Items.Clear();
                // The handler is registered before the click, and it closes the troubleshooter as
                // soon as it appears; seen() returns that form, or null if none was shown.
                Func<Form> seen = Ui.WhenShown<frmTroubleshooter>(f => f.Close());
                Ui.Click(Ui.Get<Button>(w, "btnStartToggleHostedNetwork"));
                Assert.NotNull(seen());
                Assert.Equal("OFF", Ui.Get<Label>(w, "lbWifiStatus").Text);
            }
        }

        /// <summary>
        /// Each row is one boundary: an empty name, a 33-character name, a 7-character password and
        /// a 65-character password, each paired with the field that must carry the error.
        /// </summary>
        [Theory]
        [InlineData("", "12345678", "txtSSID", "Hotspot name is required")]
        [InlineData("123456789012345678901234567890123", "12345678", "txtSSID", "Hotspot name should be less than 32 characters")]
        [InlineData("Cafe", "1234567", "txtPassword", "Password must be a minimum of 8 characters")]
        [InlineData("Cafe", "12345678901234567890123456789012345678901234567890123456789012345", "txtPassword", "Hotspot password should be less than 64 characters")]
        public void Job02_ValidateFields_marks_the_field_and_starts_nothing(string ssid, string password, string field, string error)
        {
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                Ui.Get<TextBox>(w, "txtSSID").Text = ssid;
                Ui.Get<TextBox>(w, "txtPassword").Text = password;
                Ui.Click(Ui.Get<Button>(w, "btnStartToggleHostedNetwork"));
                // The error must be on the named field, so a message set on the wrong box fails.
                Assert.Equal(error, w.errorProvider.GetError(Ui.Get<TextBox>(w, field)));
                // A failed check must return before the WlanManager is started.
                Assert.False(Ui.Get<bool>(Ui.Get<WlanManager>(w, "wlanManager"), "started"));
                Assert.Equal("OFF", Ui.Get<Label>(w, "lbWifiStatus").Text);
            }
        }

        [Fact]
        public void Job03_Stop_Hotspot_stops_sharing_and_a_failing_stop_says_so()
        {
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                Button stop = Ui.Get<Button>(w, "btnStopToggleHostedNetwork");
                // Starts first so that the stop really has sharing to undo.
                Ui.Click(Ui.Get<Button>(w, "btnStartToggleHostedNetwork"));
                Ui.Click(stop);
                Assert.False(Ui.Get<bool>(Ui.Get<WlanManager>(w, "wlanManager"), "started"));
                IcsManager ics = Ui.Get<IcsManager>(w, "icsManager");
                // Stopping resets the shared GUID to Guid.Empty rather than keeping the last
                // connection.
                Assert.Equal(Guid.Empty, Ui.Get<Guid>(ics, "sharedGuid"));
                Assert.Equal("OFF", Ui.Get<Label>(w, "lbWifiStatus").Text);
                Assert.False(stop.Enabled);

                // With no ICS manager, the next stop fails inside the window, which must report it
                // in a form titled "Error".
                Ui.Set(w, "icsManager", null);
                Func<Form> seen = Ui.WhenShown(f => f.Text == "Error", f => f.Close());
                Ui.Click(stop);
                Assert.NotNull(seen());
                // Puts the real manager back before the using block disposes the window.
                Ui.Set(w, "icsManager", ics);
            }
        }

        [Fact]
        public void Job04_Show_Password_toggles_the_mask_and_the_link()
        {
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                TextBox password = Ui.Get<TextBox>(w, "txtPassword");
                LinkLabel link = Ui.Get<LinkLabel>(w, "LinkLabelShowPassword");
                Ui.Click(link);
                // '\0' means the box shows the password without a mask.
                Assert.Equal('\0', password.PasswordChar);
                Assert.Equal("Hide Password", link.Text);
                Ui.Click(link);
                // A second click must restore '*' as the mask, so the link is a toggle and not a
                // one-way switch.
                Assert.Equal('*', password.PasswordChar);
                Assert.Equal("Show Password", link.Text);
            }
        }

        [Fact]
        public void Job05_Clear_Fields_empties_name_and_password()
        {
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                Ui.Click(Ui.Get<LinkLabel>(w, "LinkLabelClearFields"));
                Assert.Equal("", Ui.Get<TextBox>(w, "txtSSID").Text);
                Assert.Equal("", Ui.Get<TextBox>(w, "txtPassword").Text);
            }
        }

        [Fact]
        public void Job06_Refresh_icon_lists_the_connections_again()
        {
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                ComboBox cb = Ui.Get<ComboBox>(w, "cbSharedConnection");
                // Empties the list so that only the refresh click can fill it again.
                cb.Items.Clear();
                Ui.Click(Ui.Get<PictureBox>(w, "pictureBoxRefresh"));
                Assert.Equal(ConnectedNames(), cb.Items.Cast<IcsConnection>().Select(c => c.Name).ToArray());
                Assert.Equal(0, cb.SelectedIndex);
            }
        }

        [Fact]
        public void Job07_Refresh_Clients_lists_the_stations_that_the_neighbour_table_knows()
        {
            // The fake arp prints one resolved entry and one incomplete one with no MAC address.
            Ui.Script("arp", "echo '? (192.0.2.50) at aa:bb:cc:dd:ee:01 [ether] on eth0'; echo '? (192.0.2.51) at <incomplete> on eth0'");
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                WlanManager wlan = Ui.Get<WlanManager>(w, "wlanManager");
                // Station 01 is in the neighbour table and station 02 is not, so exactly one row
                // is expected.
                wlan.Stations["AA:BB:CC:DD:EE:01"] = new WlanStation("AA:BB:CC:DD:EE:01");
                wlan.Stations["AA:BB:CC:DD:EE:02"] = new WlanStation("AA:BB:CC:DD:EE:02");
                Ui.Click(Ui.Get<LinkLabel>(w, "LinkLabelRefreshClient"));
                DataGridView grid = Ui.Get<DataGridView>(w, "dataGridViewClients");
                Assert.Equal(1, grid.Rows.Count);
                Assert.Equal("192.0.2.50", grid.Rows[0].Cells["ip"].Value);
                // The station key uses upper case and colons, but the grid shows the table's MAC
                // in lower case with hyphens.
                Assert.Equal("aa-bb-cc-dd-ee-01", grid.Rows[0].Cells["Mac"].Value);
                Assert.False(string.IsNullOrEmpty((string)grid.Rows[0].Cells["name"].Value));
            }
            // Removes the fake arp once the window is gone, so later tests do not read this table.
            System.IO.File.Delete(Path.Combine(Ui.Bin, "arp"));
        }

        [Fact]
        public void Job08_Figures_update_every_two_seconds_while_the_hotspot_runs()
        {
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                // A station is listed before the start to show that the figures ignore it while
                // the hotspot is off.
                Ui.Get<WlanManager>(w, "wlanManager").Stations["AA:BB:CC:DD:EE:01"] = new WlanStation("AA:BB:CC:DD:EE:01");
                // 2500 ms of message pumping covers one two-second tick with some spare time.
                Ui.Pump(2500);
                Assert.Equal("0", Ui.Get<Label>(w, "lblinkclients").Text);
                Assert.Equal("0", Ui.Get<Label>(w, "lbup").Text);

                Ui.Click(Ui.Get<Button>(w, "btnStartToggleHostedNetwork"));
                Ui.Pump(2500);
                Assert.Equal("1", Ui.Get<Label>(w, "lblinkclients").Text);
                // The traffic figures are shown with exactly two decimals.
                Assert.Matches(@"^\d+\.\d\d$", Ui.Get<Label>(w, "lbup").Text);
                Assert.Matches(@"^\d+\.\d\d$", Ui.Get<Label>(w, "lbdown").Text);
            }
        }

        [Fact]
        public void Job09_Tray_minimizes_opens_again_and_exits()
        {
            // Xvfb has no window manager to iconify the window, so WindowState stays Normal here;
            // the taskbar entry shows each step.
            Ui.WriteConfig();
            // Not wrapped in using, because the Exit item is expected to dispose the window
            // itself.
            WindowMain w = Ui.Open();
            NotifyIcon icon = Ui.Get<NotifyIcon>(w, "notifyIcon");
            Ui.Click(Ui.Get<ToolStripMenuItem>(w, "minimizeToTrayToolStripMenuItem"));
            Assert.False(w.ShowInTaskbar);
            Assert.True(icon.Visible);
            Ui.Click(Ui.Get<ToolStripMenuItem>(w, "ToolStripMenuItemMiniOpenApp"));
            Assert.True(w.ShowInTaskbar);
            Ui.Click(Ui.Get<ToolStripMenuItem>(w, "ToolStripMenuItemMini"));
            Assert.False(w.ShowInTaskbar);
            // NotifyIcon has no public way to raise DoubleClick, so its non-public OnDoubleClick
            // is invoked by reflection.
            icon.GetType().GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(icon, new object[] { EventArgs.Empty });
            Assert.True(w.ShowInTaskbar);
            Assert.Equal(FormWindowState.Normal, w.WindowState);

            Ui.Click(Ui.Get<ToolStripMenuItem>(w, "ToolStripMenuItemExit"));
            // Lets the message loop handle the close before IsDisposed is checked.
            Ui.Pump(100);
            Assert.True(w.IsDisposed);
            // The config was written with no keys, so this saved name shows that exiting saves the
            // fields, which still hold their default name.
            Assert.Contains("SSID=FreeWiFiHotspot", Ui.ReadConfig());
        }

        [Fact]
        public void Job10_Gear_menu_hands_on_the_URLs_and_opens_the_dialogs()
        {
            string urls = Path.Combine(Ui.Bin, "urls");
            // The fake xdg-open appends each URL it receives as one line of this file.
            Ui.Script("xdg-open", "echo \"$1\" >> " + urls);
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                ContextMenuStrip menu = Ui.Get<ContextMenuStrip>(w, "contextMenuStripHelp");
                Ui.Click(Ui.Get<PictureBox>(w, "pictureBoxSettings"));
                Assert.True(menu.Visible);
                menu.Close();

                ToolStripMenuItem help = Ui.Get<ToolStripMenuItem>(w, "toolStripMenuItemHelp");
                ToolStripMenuItem page = Ui.Get<ToolStripMenuItem>(w, "toolStripMenuItemPage");
                // On some machines Process.Start cannot pass a URL on, so the test checks the URL
                // hand-off in whichever way this machine supports.
                if (CanHandOnUrls(urls))
                {
                    Ui.Click(help);
                    Ui.Click(page);
                    Ui.Pump(500);
                    // Order matters: help first, then the site page, matching the click order.
                    Assert.Equal(new[] { "http://www.product-site.example/help.html", "http://www.product-site.example/" },
                        System.IO.File.ReadAllLines(urls));
                }
                else
                {
                    // This machine's Mono gives no URL to xdg-open (README): its own error shows
                    // that the click still handed the URL to Process.Start.
                    Assert.Throws<Win32Exception>(() => Ui.Click(help));
                    // Here the same exception from each item shows that it still called
                    // Process.Start.
                    Assert.Throws<Win32Exception>(() => Ui.Click(page));
                }

                foreach (var item in new[] { Tuple.Create("welcomeToolStripMenuItem", typeof(frmNotice)),
                    Tuple.Create("ToolStripMenuItemTroubleshooter", typeof(frmTroubleshooter)),
                    Tuple.Create("ToolStripMenuItemSettings", typeof(frmSettings)),
                    Tuple.Create("ToolStripMenuItemAbout", typeof(frmAbout)) })
                {
                    Func<Form> seen = Ui.WhenShown(f => f.GetType() == item.Item2, f => f.Close());
                    Ui.Click(Ui.Get<ToolStripMenuItem>(w, item.Item1));
                    Assert.NotNull(seen());
                }
            }
        }

        /// <summary>
        /// Probes whether opening a URL through Process.Start works here, and returns false when it
        /// throws Win32Exception.
        /// </summary>
        static bool CanHandOnUrls(string urls)
        {
            try
            {
                // Process.Start may return null when no new process is created, so it is only
                // waited on when there is one.
                Process process = Process.Start("http://localhost/");
                if (process != null) process.WaitForExit();
                // Deletes the line that the probe's URL left, so the file later holds only the two
                // menu URLs.
                System.IO.File.Delete(urls);
                return true;
            }
            catch (Win32Exception)
            {
                return false;
            }
        }

        [Fact]
        public void Job15_Closing_saves_the_fields_and_position_and_the_next_start_reads_them()
        {
            Ui.WriteConfig();
            // Not wrapped in using, because w.Close() ends this first window and the variable is
            // reused for the second.
            WindowMain w = Ui.Open();
            Ui.Get<TextBox>(w, "txtSSID").Text = "Cafe";
            Ui.Get<TextBox>(w, "txtPassword").Text = "secret123";
            w.Left = 50;
            w.Top = 60;
            // Read before closing, because the saved config must hold exactly the text the combo
            // box shows.
            string connection = Ui.Get<ComboBox>(w, "cbSharedConnection").Text;
            w.Close();
            string config = Ui.ReadConfig();
            // Checks each saved key, including the moved position of 50 and 60, since the next
            // start must read them all.
            foreach (string line in new[] { "SSID=Cafe", "Password=secret123", "Connection=" + connection, "OTopP=60", "OLeftP=50" })
                Assert.Contains(line, config);

            // A fresh window must read back what the first one saved.
            using (w = Ui.Open())
            {
                Assert.Equal("Cafe", Ui.Get<TextBox>(w, "txtSSID").Text);
                Assert.Equal(50, w.Left);
                Assert.Equal(60, w.Top);
            }
        }

        [Fact]
        public void Job15_Closing_with_an_empty_field_saves_nothing()
        {
            Ui.WriteConfig("SSID=Old");
            WindowMain w = Ui.Open();
            Ui.Get<TextBox>(w, "txtPassword").Text = "";
            w.Close();
            // The file must match exactly what was written before the close, so any save at all,
            // even of unchanged values, fails.
            Assert.Equal("[SystemConfig]\nSSID=Old\n", Ui.ReadConfig());
        }

        [Fact]
        public void Job17_Execute_returns_output_and_GetIPInfo_finds_the_MAC_in_either_case()
        {
            Ui.Script("arp", "echo '? (192.0.2.60) at aa:bb:cc:dd:ee:0f [ether] on eth0'");
            Ui.WriteConfig();
            using (WindowMain w = Ui.Open())
            {
                // Execute returns the command's output, including its trailing newline.
                Assert.Equal("hello\n", w.Execute("echo hello"));
                // The table holds the MAC in lower case, so the upper-case query shows that the
                // match ignores case.
                Assert.Equal("192.0.2.60", w.GetIPInfo("AA-BB-CC-DD-EE-0F").IPAddress);
                Assert.Equal("192.0.2.60", w.GetIPInfo("aa-bb-cc-dd-ee-0f").IPAddress);
                // A MAC address absent from the table gives null rather than an empty result.
                Assert.Null(w.GetIPInfo("aa-bb-cc-dd-ee-10"));
            }
            // Removes the fake arp after the window is disposed.
            System.IO.File.Delete(Path.Combine(Ui.Bin, "arp"));
        }
    }
}
