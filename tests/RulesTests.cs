/*
 * Tests INIFiles, StringCompute and the first start without going through any dialog, comparing
 * results with exact expected values. The settings tests either delete config.ini or write its
 * text directly.
 */
using System.Windows.Forms;
using FVH.File;
using Xunit;

namespace FVH.Tests
{
    /// <summary>The rules beneath the jobs: settings file, adapter matching, defaults.</summary>
    public class RulesTests
    {
        [Fact]
        public void Start_without_config_centres_the_window_and_fills_the_defaults()
        {
            System.IO.File.Delete(Ui.Config);
            using (WindowMain w = Ui.Open())
            {
                System.Drawing.Rectangle area = Screen.GetWorkingArea(w);
                // These are integer halves of the spare space: a 1920 by 1040 working area and a
                // 600 by 400 window give 660 and 320.
                Assert.Equal((area.Width - w.Width) / 2, w.Left);
                Assert.Equal((area.Height - w.Height) / 2, w.Top);
                Assert.Equal("FreeWiFiHotspot", Ui.Get<TextBox>(w, "txtSSID").Text);
                Assert.Equal("12345678", Ui.Get<TextBox>(w, "txtPassword").Text);
            }
        }

        [Fact]
        public void INIFiles_gives_defaults_for_what_is_missing_and_replaces_in_place()
        {
            System.IO.File.Delete(Ui.Config);
            INIFiles ini = new INIFiles();
            Assert.Equal("d", ini.GetValueByKey("SystemConfig", "SSID", "d"));

            // FindKey searches only from the matched header to the next one, so SSID=x under
            // [Other] never answers for SystemConfig.
            System.IO.File.WriteAllText(Ui.Config, "; kept\n[Other]\nSSID=x\n[SystemConfig]\nSSID=a\nOMin=1\n");
            Assert.Equal("d", ini.GetValueByKey("SystemConfig", "OTop", "d"));
            Assert.Equal("d", ini.GetValueByKey("Missing", "SSID", "d"));
            ini.SetValueByKey("SystemConfig", "SSID", "b");
            // OTop is new to [Other], so it is inserted after SSID=x and before [SystemConfig],
            // and the comment line stays first.
            ini.SetValueByKey("Other", "OTop", "1");
            Assert.Equal("b", ini.GetValueByKey("SystemConfig", "SSID", "d"));
            Assert.Equal("; kept\n[Other]\nSSID=x\nOTop=1\n[SystemConfig]\nSSID=b\nOMin=1\n", Ui.ReadConfig());
        }

        [Theory]
        [InlineData("eth0", "eth0", 1)]
        [InlineData("eth0", "eth1", 0.75)]
        [InlineData("wlan0", "wlan", 0.8)]
        [InlineData("", "", 1)]
        public void StringCompute_rate_is_one_less_the_edit_distance_over_the_longer_length(string a, string b, double rate)
        {
            // eth0 against eth1 is one substitution over 4 characters, giving 1 - 1/4 = 0.75.
            // wlan0 against wlan is one deletion over 5 characters, giving 1 - 1/5 = 0.8. Two
            // empty strings take the early return of 1.
            StringCompute compute = new StringCompute();
            compute.SpeedyCompute(a, b);
            // The expected rate arrives as a double because attribute arguments cannot be decimal,
            // so it is cast before comparing.
            Assert.Equal((decimal)rate, compute.ComputeResult.Rate);
        }
    }
}
