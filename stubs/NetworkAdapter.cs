// Replacement for the Echevil network-monitor library's NetworkAdapter: reads the byte-rate
// performance counters that its caller sets on it.
using System.Diagnostics;

namespace Echevil
{
    public class NetworkAdapter
    {
        public PerformanceCounter dlCounter;
        public PerformanceCounter ulCounter;
        private double dlSpeed;
        private double ulSpeed;

        public NetworkAdapter(string instanceName)
        {
            Name = instanceName;
        }

        public string Name { get; private set; }

        public void init()
        {
            dlCounter.NextValue();
            ulCounter.NextValue();
        }

        public void refresh()
        {
            dlSpeed = dlCounter.NextValue();
            ulSpeed = ulCounter.NextValue();
        }

        public double DownloadSpeedKbps
        {
            get { return dlSpeed * 8 / 1000; }
        }

        public double UploadSpeedKbps
        {
            get { return ulSpeed * 8 / 1000; }
        }
    }
}
