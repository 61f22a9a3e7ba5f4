// Stand-in for the clients' SDK (namespace VideoOS.Platform.License): a licence request that a
// plug-in hands the client.
using System;

namespace VideoOS.Platform.License
{
    public class LicenseInformation
    {
        public Guid PluginId { get; set; }
        public string Name { get; set; }
        public string LicenseId { get; set; }
    }
}
