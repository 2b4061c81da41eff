// Replacement for the VirtualRouterClient library's IPInfo: reads this machine's neighbour (ARP)
// table with `arp -an` (net-tools).
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;

namespace VirtualRouterClient
{
    public class IPInfo
    {
        // "? (192.0.2.1) at 02:fc:00:00:00:05 [ether] on eth0"; "<incomplete>" entries do not match.
        private static readonly Regex Entry = new Regex(@"\((?<ip>[^)]+)\) at (?<mac>[0-9A-Fa-f]{2}(:[0-9A-Fa-f]{2}){5})");

        public IPInfo(string ipAddress, string macAddress)
        {
            IPAddress = ipAddress;
            MacAddress = macAddress;
        }

        public string IPAddress { get; private set; }
        public string MacAddress { get; private set; }

        public string HostName
        {
            get { return Dns.GetHostEntry(IPAddress).HostName; }
        }

        public static List<IPInfo> GetIPInfo()
        {
            List<IPInfo> list = new List<IPInfo>();
            ProcessStartInfo startInfo = new ProcessStartInfo("arp", "-an");
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            using (Process process = Process.Start(startInfo))
            {
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    Match match = Entry.Match(line);
                    if (match.Success)
                        list.Add(new IPInfo(match.Groups["ip"].Value, match.Groups["mac"].Value.Replace(':', '-')));
                }
                process.WaitForExit();
            }
            return list;
        }
    }
}
