// Stand-in for the Wi-Fi adapter's hosted network (a device), which is not on this machine.
// It keeps the settings it is given and an on/off state; no station joins it by itself.
using System;
using System.Collections.Generic;

namespace VirtualHotspot
{
    public class WlanStation
    {
        public WlanStation(string macAddress)
        {
            MacAddress = macAddress;
        }

        public string MacAddress { get; private set; }
    }

    public class WlanManager
    {
        private string ssid;
        private int maxClients;
        private string key;
        private bool started;
        private readonly Guid interfaceGuid = Guid.NewGuid();
        private readonly Dictionary<string, WlanStation> stations = new Dictionary<string, WlanStation>();

#pragma warning disable 67 // raised by the real adapter only
        public event EventHandler HostedNetworkAvailable;
        public event EventHandler StationJoin;
#pragma warning restore 67

        public void SetConnectionSettings(string ssid, int maxClients)
        {
            this.ssid = ssid;
            this.maxClients = maxClients;
        }

        public void SetSecondaryKey(string key)
        {
            this.key = key;
        }

        public void StartHostedNetwork()
        {
            started = true;
        }

        public void StopHostedNetwork()
        {
            started = false;
        }

        public Guid HostedNetworkInterfaceGuid
        {
            get { return interfaceGuid; }
        }

        public Dictionary<string, WlanStation> Stations
        {
            get { return stations; }
        }
    }
}
