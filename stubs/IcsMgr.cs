// Stand-in for Windows Internet Connection Sharing (an OS service), which is not on this machine.
// It lists the machine's real network interfaces and only records which one is shared.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace IcsMgr
{
    public class IcsConnection
    {
        public IcsConnection(NetworkInterface nic)
        {
            Name = nic.Name;
            DeviceName = nic.Description;
            IsConnected = nic.OperationalStatus == OperationalStatus.Up;
            IsSupported = nic.NetworkInterfaceType != NetworkInterfaceType.Loopback;
            Guid guid;
            if (!Guid.TryParse(nic.Id, out guid))
            {
                using (MD5 md5 = MD5.Create())
                    guid = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(nic.Name)));
            }
            Guid = guid;
        }

        public string Name { get; private set; }
        public string DeviceName { get; private set; }
        public bool IsConnected { get; private set; }
        public bool IsSupported { get; private set; }
        public Guid Guid { get; private set; }
    }

    public class IcsManager
    {
        private Guid sharedGuid = Guid.Empty;
        private Guid homeGuid = Guid.Empty;

        public IEnumerable<IcsConnection> Connections
        {
            get { return NetworkInterface.GetAllNetworkInterfaces().Select(nic => new IcsConnection(nic)).ToList(); }
        }

        public bool SharingInstalled
        {
            // Fixed to true in this stub, whereas Windows' sharing manager reports whether
            // Internet Connection Sharing is actually installed.
            get { return true; }
        }

        public void EnableIcs(Guid shared, Guid home)
        {
            sharedGuid = shared;
            homeGuid = home;
        }

        public void DisableIcsOnAll()
        {
            sharedGuid = Guid.Empty;
            homeGuid = Guid.Empty;
        }
    }
}
